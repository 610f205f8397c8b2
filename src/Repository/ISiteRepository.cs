using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    /// <summary>
    /// Sites by publisher, domain, user or commercial user, plus the ads.txt check.
    /// </summary>
    public interface ISiteRepository : IRepository<Site>, IDisposable
    {
        /// <summary>
        /// A site can be deleted while no site format stands on it.
        /// </summary>
        Task<bool> CanBeDelete(string id);
        /// <summary>
        /// Reads http://domain/ads.txt and records in AdsTxt (1 = every line of AdsTxtContent
        /// stands in it, 0 = not) and AdsTxtMissingContent the lines that are missing.
        /// </summary>
        Task CheckAdsTxt(string idSite);
        Task<bool> DomainContains(string domain);
        Task<bool> DomainExist(string domain);
        Task<List<Site>> GetAllActives();
        Task<List<Site>> GetAllByPublisherIdAndCommercialUserId(string idPublisher, string idCommercialUser);
        /// <summary>
        /// Sites that have a site format named "Partner 2", the target of the Adsplus import.
        /// </summary>
        Task<List<Site>> GetAllForAdsplusImport();
        Task<List<Site>> GetByCommercialCompanyIdAndCommercialUserId(string idCommercialCompany, string idCommercialUser);
        Task<Site> GetByDomainName(string domainName);
        Task<List<Site>> GetByFilter(SiteFilter filter);
        Task<Site> GetByIdAndCommercialUserId(string id, string idCommercialUser);
        /// <summary>
        /// Returns the site only when the user belongs to its publisher's company.
        /// </summary>
        Task<Site> GetById(string id, string idUser);
        Task<Site> GetByPartialDomainName(string domain);
        Task<List<Site>> GetByPublisherId(string idPublisher);
        Task<List<Site>> GetByUserIdAndCompanyId(string idUser, string idCompany);
        /// <summary>
        /// True when the user belongs to the company of the site's publisher, or is a commercial
        /// user of it.
        /// </summary>
        Task<bool> UserHaveSite(string idUser, string idSite);
    }
}
