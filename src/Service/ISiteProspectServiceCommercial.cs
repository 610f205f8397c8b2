/*
 * Declares asynchronous commercial operations on prospect sites, with aliases for the nested
 * Administrator types of SiteProspectDTO. Reads take an idUser, while Create, Update and Delete do
 * not.
 */
using Biding.Database.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using AdministratorRequest = Biding.Database.DTO.SiteProspectDTO.Request.Administrator;
using AdministratorResult = Biding.Database.DTO.SiteProspectDTO.Result.Administrator;

namespace Biding.Database.Service
{
    /// <summary>
    /// Commercial service for prospect sites; reads are scoped to a user id.
    /// </summary>
    public interface ISiteProspectServiceCommercial
    {
        Task<AdministratorResult> Create(AdministratorRequest siteProspectDTO);
        Task<AdministratorResult> Update(AdministratorRequest siteProspectDTO);
        Task Delete(string id);
        /// <summary>
        /// Compared with the administrator service, Get, GetAll, GetByFilter and CountByFilter each
        /// take an extra idUser.
        /// </summary>
        Task<AdministratorResult> Get(string id, string idUser);
        Task<List<AdministratorResult>> GetAll(string idUser);
        Task<List<AdministratorResult>> GetByFilter(SiteProspectFilterAdministrator filter, string idUser);
        Task<int> CountByFilter(SiteProspectFilterAdministrator filter, string idUser);
        Task<bool> ExistByDomainName(string domainName);
        /// <summary>
        /// Both arguments default to empty strings, so either may be omitted.
        /// </summary>
        Task<bool> ExistByDomainNameOrName(string domainName = "", string name = "");
    }
}
