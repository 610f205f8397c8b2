/*
 * Administrator commercial service on the CRUD contract. It adds single-result lookups by company
 * id and by publisher id.
 */
using Biding.Database.DTO;

using static Biding.Database.DTO.CommercialDTO.Request;
using System.Threading.Tasks;
using Result = Biding.Database.DTO.CommercialDTO.Result.Administrator;





namespace Biding.Database.Service
{
    public interface ICommercialService : IService<Administrator, Result>
    {
        Task<Result> GetByCompanyId(string companyId);
        /// <summary>
        /// Maps a publisher id to one commercial Result.
        /// </summary>
        Task<Result> GetByIdPublisher(string idPublisher);


    }
}
