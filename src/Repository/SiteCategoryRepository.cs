/*
 * Converts site categories between entity and DTO and saves them inside a transaction opened on
 * the injected context. Save turns the DTO into an entity, loading the stored row by Id so a known
 * Id updates it and an unknown one creates a new entity. It then saves that entity through the
 * base class, commits, and returns a DTO built from the saved entity. A null save result or any
 * exception rolls the transaction back and rethrows.
 */
using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using Biding.Database.Models;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Internal;

using System.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public class SiteCategoryRepository : Repository<SiteCategory>, ISiteCategoryRepository
    {
        public SiteCategoryRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory)
            : base(context, contextFactory) { }

        public async Task<SiteCategoryDTO> Save(SiteCategoryDTO siteCategoryDTO)
        {
            if (siteCategoryDTO == null)
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }

            var newSiteCategory = await SiteCategoryDTOToSiteCategory(siteCategoryDTO);

            using (var transaction = await Context.Database.BeginTransactionAsync())
            {
                try
                {               
                    // The argument is a SiteCategory, so this binds to the base entity overload,
                    // not back to this DTO method.
                    var saveSiteCategory = await Save(newSiteCategory);
                    if (saveSiteCategory != null)
                    {
                        await transaction.CommitAsync();
                        return await SiteCategoryToSiteCategoryDTO(saveSiteCategory);
                    }
                    else
                    {
                        // A null save result is treated as a failure; the catch just below rolls
                        // back and rethrows it.
                        throw new CommonException(ErrorCodes.DB_SAVE_CHANGE);
                    }
                }
                catch (CommonException ex)
                {
                    await transaction.RollbackAsync();
                    throw ex;
                }
                catch (Exception ex)
                {
                    await transaction.RollbackAsync();
                    throw ex;
                }
            }
        }
        /// <summary>
        /// Returns every category with the given IdGarraVo, or an empty list when none match; an
        /// empty or null id throws ID_IS_EMPTY.
        /// </summary>
        public async Task<List<SiteCategory>> GetByGarraVoId(string Id)
        {
            if (string.IsNullOrEmpty(Id))
            {
                throw new CommonException(ErrorCodes.ID_IS_EMPTY);
            }
            // The query runs on the injected context and is read synchronously by ToList, although
            // the method is async.
            var request = Context.SiteCategories.Where(sc => sc.IdGarraVo == Id);
            if (request != null)
            {
                return request.ToList();
            }
            return null;
        }
        public async Task<SiteCategory> SiteCategoryDTOToSiteCategory(SiteCategoryDTO siteCategoryDTO)
        {
            if (siteCategoryDTO != null)
            {
                // When no row has this Id a new entity is made, and its Id is left for the store
                // to assign rather than copied from the DTO.
                var siteCategory = await GetById(siteCategoryDTO.Id);
                if(siteCategory == null)
                {
                    siteCategory = new SiteCategory();
                }

                siteCategory.Name = siteCategoryDTO.Name;
                siteCategory.IdGarraVo = siteCategoryDTO.IdGarraVo;
                return siteCategory;
            }

            throw new CommonException(ErrorCodes.PARAMETER_NULL);
        }
        /// <summary>
        /// Only Id, Name and IdGarraVo are copied; a null argument throws a NullReferenceException.
        /// </summary>
        public async Task<SiteCategoryDTO> SiteCategoryToSiteCategoryDTO(SiteCategory siteCategory)
        {
            SiteCategoryDTO siteCategoryDTO = new SiteCategoryDTO()
            {
                Id = siteCategory.Id,
                Name = siteCategory.Name,
                IdGarraVo = siteCategory.IdGarraVo,
            };

            return siteCategoryDTO;
        }
    }

}
