/*
 * Declares asynchronous site operations for sales staff, with aliases for the nested Commercial
 * types of SiteDTO. Each lookup takes the commercial user's id alongside the site, publisher or
 * company id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CommercialRequest = Biding.Database.DTO.SiteDTO.Request.Commercial;
using CommercialResult = Biding.Database.DTO.SiteDTO.Result.Commercial;

namespace Biding.Database.Service
{
    /// <summary>
    /// Site operations for sales staff, scoped to the sales user's id.
    /// </summary>
    public interface ISiteServiceCommercial
    {
        Task<CommercialResult> Update(CommercialRequest siteDTO);
        Task<List<CommercialResult>> GetAllByPublisherIdAndCommercialUserId(string idPublisher, string idCommercialUser);
        Task<CommercialResult> GetByIdAndCommercialUserId(string id, string idCommercialUser);
        /// <summary>
        /// Takes a domain string and returns only a bool.
        /// </summary>
        Task<bool> DomainContains(string domain);
        Task<List<CommercialResult>> GetByCommercialCompanyIdAndCommercialUserId(string idCommercialCompany, string idCommercialUser);
        Task CheckAdsTxt(string idSite);
    }
}
