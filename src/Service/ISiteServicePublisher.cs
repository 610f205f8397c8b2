/*
 * Declares asynchronous publisher site operations, with aliases for the nested Publisher types of
 * SiteDTO. Create and Update take an idUser, and the existence checks return bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PublisherRequest = Biding.Database.DTO.SiteDTO.Request.Publisher;
using PublisherResult = Biding.Database.DTO.SiteDTO.Result.Publisher;

namespace Biding.Database.Service
{
    /// <summary>
    /// Site operations for publishers, scoped to the user's company.
    /// </summary>
    public interface ISiteServicePublisher
    {
        Task<bool> Exist(string id);
        Task<bool> DomainExist(string domain);
        Task<bool> Deletable(string id);
        Task<PublisherResult> Create(PublisherRequest siteDTORequest, string idUser);
        Task<PublisherResult> Update(PublisherRequest siteDTORequest, string idUser);
        /// <summary>
        /// Delete is overloaded. This form takes only the id, and the one further down also takes
        /// idUser.
        /// </summary>
        Task Delete(string id);
        Task<List<PublisherResult>> GetAllByUserIdAndCompanyId(string idUser, string idCompany);
        Task<PublisherResult> GetByIdAndUserId(string id, string userId);
        Task Delete(string id, string idUser);
        Task<PublisherResult> Get(string id);
        Task CheckAdsTxt(string idSite);
    }
}
