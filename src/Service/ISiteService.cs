/*
 * Declares asynchronous administrator operations on sites, with aliases for the nested
 * Administrator types of SiteDTO. Besides CRUD, it offers lookups by publisher id, by domain name
 * and by SiteFilter.
 */
using Biding.Database.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using AdministratorRequest = Biding.Database.DTO.SiteDTO.Request.Administrator;
using AdministratorResult = Biding.Database.DTO.SiteDTO.Result.Administrator;

namespace Biding.Database.Service
{
    /// <summary>
    /// Administrator service for publisher sites.
    /// </summary>
    public interface ISiteService
    {
        Task<AdministratorResult> Create(AdministratorRequest siteDTO);
        Task<AdministratorResult> Update(AdministratorRequest siteDTO);
        Task Delete(string id);
        Task<AdministratorResult> Get(string id);
        Task<List<AdministratorResult>> GetAll();
        Task<List<AdministratorResult>> GetByPublisherId(string idPublisher);
        Task<bool> DomainNameExist(string domainName);
        Task<AdministratorResult> GetByDomainName(string domainName);
        /// <summary>
        /// Takes no argument and returns a list of site results.
        /// </summary>
        Task<List<AdministratorResult>> GetAllForAdsplusImport();
        Task<List<AdministratorResult>> GetByFilter(SiteFilter filter);
        Task CheckAdsTxt(string idSite);
        /// <summary>
        /// CheckAdsTxt works on one site id, while UpdateAllAdsTxtContent takes no argument. Both
        /// return no value.
        /// </summary>
        Task UpdateAllAdsTxtContent();
    }
}
