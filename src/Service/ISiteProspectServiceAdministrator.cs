/*
 * Declares asynchronous administrator operations on prospect sites, using the nested Administrator
 * types of SiteProspectDTO. Filtered reads and counts take a SiteProspectFilterAdministrator.
 */
using Biding.Database.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    /// <summary>
    /// Administrator service for prospect sites.
    /// </summary>
    public interface ISiteProspectServiceAdministrator
    {
        Task<DTO.SiteProspectDTO.Result.Administrator> Create(DTO.SiteProspectDTO.Request.Administrator siteProspectDTO);
        Task<DTO.SiteProspectDTO.Result.Administrator> Update(DTO.SiteProspectDTO.Request.Administrator siteProspectDTO);
        Task Delete(string id);
        Task<DTO.SiteProspectDTO.Result.Administrator> Get(string id);
        Task<List<DTO.SiteProspectDTO.Result.Administrator>> GetAll();
        Task<List<DTO.SiteProspectDTO.Result.Administrator>> GetByFilter(SiteProspectFilterAdministrator filter);
        /// <summary>
        /// Takes the same filter type as GetByFilter and returns an int rather than a list.
        /// </summary>
        Task<int> CountByFilter(SiteProspectFilterAdministrator filter);
        Task<bool> ExistByDomainName(string domainName);
        /// <summary>
        /// Both arguments default to empty strings, so a caller may pass only one of them.
        /// </summary>
        Task<bool> ExistByDomainNameOrName(string domainName = "", string name = "");
    }
}
