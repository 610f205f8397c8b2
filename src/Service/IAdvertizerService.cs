/*
 * Administrator advertiser service that adds a company-id lookup to the generic CRUD contract.
 */
using Biding.Database.DTO;
using static Biding.Database.DTO.AdvertiserDTO;
using Request = Biding.Database.DTO.AdvertiserDTO.Request.Administrator;
using Result = Biding.Database.DTO.AdvertiserDTO.Result.Administrator;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
   public interface IAdvertizerService: IService<Request, Result>
    {
        
        /// <summary>
        /// Returns one Result rather than a list.
        /// </summary>
        Task<Result> GetByCompanyId(string companyId);
    }
}
