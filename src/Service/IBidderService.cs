/*
 * Administrator bidder service that re-declares the CRUD members and adds lookups by company and
 * prebid name.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Biding.Database.DTO;
using static Biding.Database.DTO.BidderDTO;

using Request=Biding.Database.DTO.BidderDTO.Request.Administrator;
using Result=Biding.Database.DTO.BidderDTO.Result.Administrator;

namespace Biding.Database.Service
{
    public interface IBidderService : IService<Request,Result>
    {

       
        /// <summary>
        /// Each new member has the same signature as the IService member it hides, so one public
        /// method in an implementing class satisfies both.
        /// </summary>
        new Task<Result> Create(Request bidderDTO);
        new Task<Result> Update(Request bidderDTO);
        new Task Delete(string id);
        new Task<Result> Get(string id);
        new Task<List<Result>> GetAll();
        Task<Result> GetByCompanyId(string companyId);
        /// <summary>
        /// Returns a bool, while GetByPrebidName returns the bidder itself.
        /// </summary>
        Task<bool> ExistByPrebidName(string prebidName);
        Task<Result> GetByPrebidName(string prebidName);

        /// <summary>
        /// Narrows the prebid-name lookup with an advertiser id.
        /// </summary>
        Task<Result> GetByPrebidNameAndIdAdvertiser(string prebidName, string idAdvertiser);

    }
}
