using Biding.Database.DTO;
using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    /// <summary>
    /// Site formats hold the AdUnit strings and integration tags. The regeneration methods rewrite
    /// the stored adUnit column from the current bidder params.
    /// </summary>
    public interface ISiteFormatRepository : IRepository<SiteFormat>, IDisposable
    {
        /// <summary>
        /// Takes the domain name separately from the entity.
        /// </summary>
        Task<SiteFormat> Save(SiteFormat entity, string domainName);
        /// <summary>
        /// Takes the user id to limit results to that user's site formats.
        /// </summary>
        Task<List<SiteFormat>> GetAllBySiteIdAndUserId(string siteId, string userId);
        /// <summary>
        /// Returns the JS file as a string.
        /// </summary>
        Task<string> GetJsFileByIdSiteFormat(string id);
        Task<SiteFormat> GetByIdAndUserId(string id, string userId);

        /// <summary>
        /// Check if the site format is not used in a tag
        /// </summary>
        /// <param name="id">id of the site format</param>
        /// <returns>can this site format be deleted</returns>
        Task<bool> CanBeDelete(string id);

        Task<List<SiteFormat>> GetBySiteId(string idSite);
        /// <summary>
        /// A method to generate the AdUnit string of a SiteFormat without external entities. (Err, f...)
        /// </summary>
        /// <param name="siteFormat">The siteFormat object</param>
        /// <returns>A string of the AdUnit value : {"code": "#TM_POS_1234","mediaTypes": {"banner": {"sizes": [[300, 250], [300, 600]]}}}</returns>
        Task<string> GenerateAdUnitStringBySiteFormatId(SiteFormat siteFormat);

        /// <summary>
        /// Update the adUnit column with the new value depending the actual data from all bidders param
        /// </summary>
        /// <param name="id">The unique id of the site format</param>
        /// <returns>The updated site format object</returns>
        Task<SiteFormat> UpdateAdUnitBySiteFormatId(string id);

        /// <summary>
        /// A method that will regenerate all the AdUnit. You can imagine that this is a very heavy method. 
        /// </summary>
        /// <returns>A loop of SiteFormat, not Collection of SiteFormat, so no value is return. Only AdUnit value will be updated</returns>
        Task InitAdUnits();

        /// <summary>
        /// Get a tag param by a siteFormat id
        /// </summary>
        /// <param name="id">The unique id of the site format</param>
        /// <returns>A TagParam object that contains the sizes attribute for the tag parameter</returns>
        Task<SiteFormatDTO.Result.TagParam> GetTagParamBySiteFormatId(string id);
        /// <summary>
        /// The GarraVo counterpart of GenerateAdUnitStringBySiteFormatId.
        /// </summary>
        Task<string> GenerateGarraVoAdUnitStringBySiteFormatId(SiteFormat siteFormat);

        /// <summary>
        /// Builds a string from the site format id and a domain name.
        /// </summary>
        Task<string> GetHardIntegrationTag(string idSiteFormat, string domainName);

        Task<List<SiteFormat>> GetGarraVoSiteFormats();

        Task<List<SiteFormat>> GetAllWithoutExternalEntities();

        Task<List<SiteFormat>> GetAllWithoutExternalEntitiesByIdSite(string idSite);

        Task<List<SiteFormat>> GetByFormatId(string idFormat);

        /// <summary>
        /// idSite defaults to an empty string. How a call behaves when the argument is left out
        /// depends on the implementation.
        /// </summary>
        Task<List<SiteFormat>> GetByPartialNameAndIdSite(string name, string idSite = "");

        /// <summary>
        /// idSite defaults to an empty string here as well.
        /// </summary>
        Task<List<SiteFormat>> GetByIdGarraVoFormatNameAndIdSite(string idGarraVoFormatName,string idSite = "");
        Task<List<SiteFormat>> GetBySiteIdAndFormatId(string idSite, string idFormat);

        /// <summary>
        /// A method that generate all the missing bidder params alert on all site formats
        /// </summary>
        /// <returns>A Task that not return anything</returns>
        Task GenerateMissingBidderParamsAlerts();

        /// <summary>
        /// A method that generate all the missing bidder params alert on an site format
        /// </summary>
        /// <param name="id">The unique id of the site format</param>
        /// <returns>A Task that not return anything</returns>
        Task GenerateMissingBidderParamsAlertsBySiteFormatId(string id);

        /// <summary>
        /// Runs the given query over the site formats.
        /// </summary>
        Task<List<SiteFormat>> Query(Func<IQueryable<SiteFormat>, IQueryable<SiteFormat>> query);
    }
}
