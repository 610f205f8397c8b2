/*
 * Declares asynchronous administrator operations on site formats. Requests and results are written
 * out as the nested Administrator types of SiteFormatDTO, and besides CRUD it has lookups by site
 * id and by format id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    /// <summary>
    /// Administrator service for site formats, their ad units and tags.
    /// </summary>
    public interface ISiteFormatService
    {
        Task<DTO.SiteFormatDTO.Result.Administrator> Create(DTO.SiteFormatDTO.Request.Administrator siteFormatDTORequest);
        /// <summary>
        /// Takes no argument and returns no value. A variant for a single site format id is
        /// declared further down.
        /// </summary>
        Task GenerateMissingBidderParamsAlerts();
        Task<DTO.SiteFormatDTO.Result.Administrator> Update(DTO.SiteFormatDTO.Request.Administrator siteFormatDTORequest);
        Task Delete(string id);
        Task<DTO.SiteFormatDTO.Result.Administrator> Get(string id);
        Task<List<DTO.SiteFormatDTO.Result.Administrator>> GetAll();
        Task<List<DTO.SiteFormatDTO.Result.Administrator>> GetBySiteId(string idSite);
        Task<List<DTO.SiteFormatDTO.Result.Administrator>> GetByFormatId(string idFormat);
        /// <summary>
        /// Returns a string for the given site format id, while UpdateAdUnitBySiteFormatId returns
        /// the updated site format result.
        /// </summary>
        Task<string> GenerateAdUnitStringBySiteFormatId(string id);
        Task<DTO.SiteFormatDTO.Result.Administrator> UpdateAdUnitBySiteFormatId(string id);
        Task InitAdUnits();
        /// <summary>
        /// Takes the tag list as GarraVoTagsDTO, written with its full namespace, and returns no
        /// value.
        /// </summary>
        Task SynchronizeGarraVoTags(List<Biding.Database.DTO.GarraVoTagsDTO> garraVoTags);
        Task<string> GetHardIntegrationTag(string idSiteFormat, string domainName);
        Task AdjustAllBidFloors();
        Task GenerateMissingBidderParamsAlertsBySiteFormatId(string id);
    }
}
