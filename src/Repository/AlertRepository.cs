/*
 * Stores and queries Alert rows. Save and the single-item lookups and deletes work on the shared
 * Context, while the list lookups open their own factory context. Save picks between insert and
 * update by Id. An empty Id gets a new GUID and is inserted. An Id already present is updated. An
 * unknown Id is inserted unless another alert already has the same Code, IdEntity and NameEntity.
 */
using Biding.Database.ApplicationException;
using Biding.Database.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Biding.Database.Repository
{
    public class AlertRepository : Repository<Alert>, IAlertRepository
    {
        public AlertRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
        }

        public virtual async Task<Alert> Save(Alert entity)
        {
            // IsValid comes from the base repository; when it returns false, Save throws
            // DB_NOT_VALID_PARAMETER without touching the context.
            if (IsValid(entity))
            {
                EntityEntry result;
                // If string is Empty, It means that the entity is new
                if (string.IsNullOrEmpty(entity.Id))
                {
                    // Create a new id for the entity that is going to be created
                    entity.Id = Guid.NewGuid().ToString();
                    result = await Context.AddAsync(entity);
                }
                else
                {
                    // Update the entity if one with this id already exists
                    if (Exist(entity.Id))
                    {
                        result = Context.Update(entity);
                    }
                    else
                    {
                        // The duplicate check on Code, IdEntity and NameEntity runs only on this
                        // branch, for a caller-supplied Id that is not yet stored. Entities given
                        // a fresh GUID above skip it.
                        if(await ExistByCodeAndIdEntityAndNameEntity(entity.Code, entity.IdEntity, entity.NameEntity))
                        {
                            throw new CommonException(ErrorCodes.ALREADY_EXIST);
                        }

                        result = await Context.AddAsync(entity);
                    }
                }

                // Save changes into database
                if (await Context.SaveChangesAsync() == 0)
                {
                    // It means no row where updated or created
                    throw new CommonException(ErrorCodes.DB_SAVE_CHANGE);
                }

                // Return entity from database (fill with database property)
                return (Alert)result.Entity;
            }

            throw new CommonException(ErrorCodes.DB_NOT_VALID_PARAMETER);
        }

        /// <summary>
        /// Returns true when at least one alert matches all three values exactly, by fetching the
        /// first match and testing it against null.
        /// </summary>
        public async Task<bool> ExistByCodeAndIdEntityAndNameEntity(string code, string idEntity,string nameEntity)
        {
            return await Context.Alerts.Where(a => a.Code == code)
                .Where(a => a.IdEntity == idEntity)
                .Where(a => a.NameEntity == nameEntity)
                .FirstOrDefaultAsync() != null;
        }

        public async Task<Alert> GetByCodeAndIdEntityAndNameEntity(string code, string idEntity, string nameEntity)
        {
            return await Context.Alerts.Where(a => a.Code == code)
                .Where(a => a.IdEntity == idEntity)
                .Where(a => a.NameEntity == nameEntity)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Removes every alert whose Message equals the argument. SaveChangesAsync is called only
        /// when something was found, so an unmatched message costs just the one query.
        /// </summary>
        public async Task DeleteMessage(string message)
        {
            var alertsToDelete = await Context.Alerts.Where(a => a.Message == message).ToListAsync();

            if (alertsToDelete.Any())
            {
                Context.Alerts.RemoveRange(alertsToDelete);

                await Context.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Works the same way as DeleteMessage, but matches on Code.
        /// </summary>
        public async Task DeleteByCode(string code)
        {
            var alertsToDelete = await Context.Alerts.Where(a => a.Code == code).ToListAsync();

            if (alertsToDelete.Any())
            {
                Context.Alerts.RemoveRange(alertsToDelete);

                await Context.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Uses a separate context per call, so the loaded alerts are not tracked by the shared
        /// Context. An empty list matches nothing and returns an empty result.
        /// </summary>
        public async Task<List<Alert>> GetByEntityIds(List<string> entityIds)
        {
            using (var _context = ContextFactory.CreateDbContext())
            {
                return await _context.Alerts.Where(a => entityIds.Contains(a.IdEntity)).ToListAsync();
            }
        }

        /// <summary>
        /// Selects alerts whose Code appears in the list, with the same per-call context as
        /// GetByEntityIds.
        /// </summary>
        public async Task<List<Alert>> GetByCodes(List<string> codes)
        {
            using (var _context = ContextFactory.CreateDbContext())
            {
                return await _context.Alerts.Where(a => codes.Contains(a.Code)   ).ToListAsync();
            }
        }
    }
}
