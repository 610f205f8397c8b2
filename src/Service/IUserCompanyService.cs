/*
 * Declares asynchronous operations on user and company links. They exchange the nested Request and
 * Result types of UserCompanyDTO.
 */
using Biding.Database.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    /// <summary>
    /// Links between users and companies.
    /// </summary>
    public interface IUserCompanyService
    {
        Task<UserCompanyDTO.Result> Create(UserCompanyDTO.Request userCompanyDTORequest);
        Task<UserCompanyDTO.Result> Update(UserCompanyDTO.Request userCompanyDTO);
        Task Delete(string id);
        Task<UserCompanyDTO.Result> Get(string id);
        Task<List<UserCompanyDTO.Result>> GetAll();
        Task<bool> Exist(string idUser, string idCompany);
        /// <summary>
        /// Delete is overloaded. Besides the link id, it can take the user id and company id, the
        /// same pair that Exist takes.
        /// </summary>
        Task Delete(string idUser, string idCompany);
    }
}
