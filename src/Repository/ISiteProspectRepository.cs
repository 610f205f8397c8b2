using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    /// <summary>
    /// Most queries have a second form that takes a user id to limit results to that user.
    /// </summary>
    public interface ISiteProspectRepository : IRepository<SiteProspect>, IDisposable
    {
        Task<bool> ExistByDomainName(string domainName);

        Task<SiteProspect> GetByIdAndIdUser(string id, string idUser);
        /// <summary>
        /// Overloads GetAll from the base interface by adding a user id.
        /// </summary>
        Task<List<SiteProspect>> GetAll(string idUser);
        Task<List<SiteProspect>> GetByFilter(SiteProspectFilterAdministrator filter);
        Task<List<SiteProspect>> GetByFilter(SiteProspectFilterAdministrator filter, string idUser);

        /// <summary>
        /// Get value of pagination
        /// </summary>
        /// <param name="filter">a filter parametre</param>
        /// <returns>total count of SiteProspect by filter</returns>
        Task<int> CountByFilter(SiteProspectFilterAdministrator filter);
        /// <summary>
        /// Get value of pagination by userid
        /// </summary>
        /// <returns>total count of SiteProspect by filter and userid</returns>
        Task<int> CountByFilter(SiteProspectFilterAdministrator filter, string idUser);
        /// <summary>
        /// Verify if the SiteProspect's domain name or name exist
        /// </summary>
        /// <param name="domainName">Site's domain name</param>
        /// <param name="name">Site's name</param>
        /// <returns>Exist or Not</returns>
        Task<bool> ExistByDomainNameOrName(string domainName = "", string name = "");
    }
}
