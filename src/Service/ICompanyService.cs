/*
 * Administrator company service on the CRUD contract. It adds bool role checks by company id and
 * user-scoped listing.
 */
using Biding.Database.DTO;
using static Biding.Database.DTO.CompanyDTO.Request;
using System.Collections.Generic;
using System.Threading.Tasks;
using Result = Biding.Database.DTO.CompanyDTO.Result.Administrator;

namespace Biding.Database.Service
{
    public interface ICompanyService : IService<Administrator, Result>
    {
        /// <summary>
        /// The three Is* checks each take an id and answer with a bool.
        /// </summary>
        Task<bool> IsPublisher(string Id);
        Task<bool> IsAdvertiser(string id);
        Task<bool> IsBidder(string id);
        /// <summary>
        /// Takes no arguments and returns a list.
        /// </summary>
        Task<List<Result>> GetCompaniesOthers();

        Task<List<Result>> GetByUserId(string idUser);
    }
}
