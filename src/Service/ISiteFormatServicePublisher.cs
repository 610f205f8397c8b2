/*
 * Declares asynchronous publisher operations on site formats, exchanging the nested Publisher
 * types of SiteFormatDTO. Every write takes a user id, and the id lookups also take one.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using static Biding.Database.DTO.SiteFormatDTO.Result;

namespace Biding.Database.Service
{
    /// <summary>
    /// Publisher service for site formats; writes are scoped to the user's sites.
    /// </summary>
    public interface ISiteFormatServicePublisher
    {
        Task<DTO.SiteFormatDTO.Result.Publisher> Save(DTO.SiteFormatDTO.Request.Publisher siteFormatDTORequest, string userId, string domainName);
        /// <summary>
        /// Create is overloaded. This form takes only the user id, and the next one also takes a
        /// domain name, matching the parameters of Save.
        /// </summary>
        Task<DTO.SiteFormatDTO.Result.Publisher> Create(DTO.SiteFormatDTO.Request.Publisher siteFormatDTORequest, string userId);
        Task<DTO.SiteFormatDTO.Result.Publisher> Create(DTO.SiteFormatDTO.Request.Publisher siteFormatDTORequest, string userId, string domainName);
        Task<DTO.SiteFormatDTO.Result.Publisher> Update(DTO.SiteFormatDTO.Request.Publisher siteFormatDTORequest, string userId);
        /// <summary>
        /// Delete takes the site format id together with a user id, which is named idUser here,
        /// unlike the userId used by the other members.
        /// </summary>
        Task Delete(string id, string idUser);
        Task<DTO.SiteFormatDTO.Result.Publisher> GetAllByIdAndUserId(string id, string userId);
        Task<List<DTO.SiteFormatDTO.Result.Publisher>> GetAllBySiteIdAndUserId(string siteId, string userId);
        Task<bool> Deletable(string id);
        /// <summary>
        /// Returns a TagParam for a single site format id.
        /// </summary>
        Task<TagParam> GetTagParamBySiteFormatId(string id);
        Task<string> GetHardIntegrationTag(string idSiteFormat, string domainName);
    }
}
