/*
 * Commercial-role company service that uses Commercial DTOs for both request and result. It adds
 * lookups scoped to a user id.
 */
using Biding.Database.DTO;
using static Biding.Database.DTO.CompanyDTO.Request;
using System.Collections.Generic;
using System.Threading.Tasks;
using Result = Biding.Database.DTO.CompanyDTO.Result.Commercial;

namespace Biding.Database.Service
{
    public interface ICompanyServiceCommercial  : IService<Commercial, Result>
    {
        /// <summary>
        /// Pairs the company id with a user id and returns a single result.
        /// </summary>
        Task<Result> GetByIdAndUserId(string idCompany, string idUser);

        Task<List<Result>> GetByUserId(string idUser);
    }
}
