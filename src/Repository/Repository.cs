/*
 * Generic base for entity repositories. Exist, GetAll and IsInit query the context injected at
 * construction, while Save, Delete and GetById each open a short-lived context from the factory
 * and dispose it when done. Save chooses between insert and update from the entity's Id and stamps
 * its dates, and Delete loads the entity with GetById before removing it. Subclasses can override
 * IsValid and CanDelete to refuse a save or a delete.
 */
using Biding.Database.ApplicationException;
using Biding.Database.Models;

using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public abstract class Repository<EntityType> : IRepository<EntityType>, IDisposable
        where EntityType : Entity
    {
        protected readonly IServiceProvider provider;
        public Repository(BidingContext _context, IDbContextFactory<BidingContext> contextFactory)
        {
            // The provider is built at construction time from a new, empty ServiceCollection.
            Services = new ServiceCollection();
            provider = Services.BuildServiceProvider();
            Context = _context;
            ContextFactory = contextFactory;
        }
        public ServiceCollection Services { get; set; }

        protected BidingContext Context { get; set; }
        protected IDbContextFactory<BidingContext> ContextFactory { get; set; }
        protected DbSet<EntityType> dbSet => Context.Set<EntityType>();

        public virtual bool Exist(string id)
        {
            // AsNoTracking keeps this lookup from attaching the row to the shared context; the
            // query only runs when Any is called below.
            var result = Context.Set<EntityType>().Where(e => e.Id == id).AsNoTracking();
            if (result == null || (!result.Any()))
                return false;
            return true;
        }
        public virtual bool IsValid(EntityType entity)
        {
            return true;
        }
        public virtual async Task<EntityType> Save(EntityType entity)
        {
            // Each save uses its own context, so its change tracker starts empty and is released
            // when the using block ends.
            using (BidingContext _context = ContextFactory.CreateDbContext())
            {
                if (IsValid(entity))
                {
                    if (entity.CreationDate == DateTime.MinValue)
                        entity.CreationDate = DateTime.UtcNow;

                    Microsoft.EntityFrameworkCore.ChangeTracking.EntityEntry result = null;
                    // An empty Id means a new entity: a Guid string becomes its key and both dates
                    // are set to now, replacing whatever the check above set.
                    if (string.IsNullOrEmpty(entity.Id))
                    {
                        entity.Id = Guid.NewGuid().ToString();
                        entity.CreationDate = DateTime.UtcNow;
                        entity.ModificationDate = DateTime.UtcNow;
                        result = await _context.AddAsync<EntityType>(entity);
                    }
                    else if (Exist(entity.Id))
                    {
                        // An Id that Exist finds is treated as an update; Update attaches the
                        // entity and marks it modified, so it need not come from this context.
                        entity.ModificationDate = DateTime.UtcNow;
                        result = _context.Update(entity);
                    }
                    else
                    {
                        // An Id that is set but not found in the database is inserted with that Id
                        // kept as is.
                        result = await _context.AddAsync<EntityType>(entity);
                    }
                    int retValue = await _context.SaveChangesAsync();

                    // Zero affected rows is reported as a save failure instead of being returned.
                    if (retValue == 0)
                        throw new CommonException(ErrorCodes.DB_SAVE_CHANGE);
                    return (EntityType)result.Entity;
                }
                throw new CommonException(ErrorCodes.DB_NOT_VALID_PARAMETER);
            }

        }

        public virtual async Task<bool> CanDelete(string Id)
        {
            if (string.IsNullOrEmpty(Id))
                throw new CommonException(ErrorCodes.ID_IS_EMPTY);

            return true;
        }
        public virtual async Task Delete(string id)
        {
            if (id == null || id == "")
                throw new CommonException(ErrorCodes.PARAMETER_NULL);

            using (BidingContext _context = ContextFactory.CreateDbContext())
            {
                // GetById reads through a separate context, so the entity is untracked here and
                // Remove attaches it as deleted; a missing entity makes Delete return without
                // doing anything.
                EntityType entity = await GetById(id);
                if (entity != null)
                {
                    // A false result from CanDelete raises CANT_DELETE.
                    if (await CanDelete(id))
                    {
                        _context.Remove(entity);
                        await _context.SaveChangesAsync();
                    }
                    else
                        throw new CommonException(ErrorCodes.CANT_DELETE);
                }
            }
        }
        public virtual async Task<List<EntityType>> GetAll()
        {
            return await Context.Set<EntityType>().ToListAsync();
        }

        public virtual async Task<bool> IsInit()
        {
            if (Context.Set<EntityType>().Any())
                return true;
            return false;
        }
        public virtual async Task<EntityType> GetById(string id)
        {
            using (BidingContext _context = ContextFactory.CreateDbContext())
            {
                // Returns null when no row has this Id.
                return await _context.Set<EntityType>().FirstOrDefaultAsync(e => e.Id == id);
            }
        }

        public void Dispose()
        {
            this.Context.DisposeAsync();
        }
    }
}
