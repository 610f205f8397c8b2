/*
 * Commercial site-format service on the CRUD contract. Most members take a user id that scopes the
 * work to that user. It also covers deletability checks, tag parameters and hard integration tag
 * text.
 */
using Biding.Database.Models;
using System.Collections.Generic;
using System.Threading.Tasks;


using RequestCommercial= Biding.Database.DTO.SiteFormatDTO.Request.Commercial;
using ResultCommercial = Biding.Database.DTO.SiteFormatDTO.Result.Commercial;
using ResultTagParam= Biding.Database.DTO.SiteFormatDTO.Result.TagParam;

namespace Biding.Database.Service
{
    public interface ISiteFormatServiceCommercial: IService<RequestCommercial,ResultCommercial>
    {
        Task<List<ResultCommercial>> GetAllBySiteIdAndUserId(string siteId, string userId);
        /// <summary>
        /// This has a different signature from the inherited Update(dto), so it adds an overload
        /// and the base Update still has to be implemented.
        /// </summary>
        new Task<ResultCommercial> Update(RequestCommercial siteFormatDTORequest,string userId);
        /// <summary>
        /// Create now has three overloads: the inherited one, this one and the one with a domain
        /// name.
        /// </summary>
        new Task<ResultCommercial> Create(RequestCommercial siteFormatDTORequest, string userId);
        Task<ResultCommercial> Create(RequestCommercial siteFormatDTORequest, string userId, string domainName);
        Task<ResultCommercial> GetAllByIdAndUserId(string id, string userId);

        /// <summary>
        /// Answers with a bool for a site-format id.
        /// </summary>
        Task<bool> Deletable(string id);

        /// <summary>
        /// Overloads the inherited one-argument Delete instead of replacing it.
        /// </summary>
        new Task Delete(string id, string idUser);

        Task<ResultTagParam> GetTagParamBySiteFormatId(string id);

        /// <summary>
        /// Returns the tag as a string built for the given site format and domain name.
        /// </summary>
        Task<string> GetHardIntegrationTag(string idSiteFormat, string domainName);

        /// <summary>
        /// Takes both ids and returns a list.
        /// </summary>
        Task<List<ResultCommercial>> GetBySiteIdAndFormatId(string idSite, string idFormat);
    }
}
