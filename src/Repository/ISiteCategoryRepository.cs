/*
 * Declares site category saving through a DTO beside the inherited entity Save, and async
 * conversions in both directions between SiteCategory and SiteCategoryDTO.
 */
using Biding.Database.DTO;
using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    /// <summary>
    /// Works through DTOs and adds a lookup by GarraVo id.
    /// </summary>
    public interface ISiteCategoryRepository : IRepository<SiteCategory>, IDisposable
    {
        Task<SiteCategoryDTO> Save(SiteCategoryDTO siteCategory);
        Task<SiteCategory> SiteCategoryDTOToSiteCategory(SiteCategoryDTO siteCategoryDTO);
        Task<SiteCategoryDTO> SiteCategoryToSiteCategoryDTO(SiteCategory siteCategory);
        /// <summary>
        /// Returns a list rather than a single category, so callers must handle zero or several
        /// matches.
        /// </summary>
        Task<List<SiteCategory>> GetByGarraVoId(string Id);

    }
}
