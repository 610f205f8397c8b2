/*
 * Administrator service for bidder-site records on the CRUD contract. It adds list lookups from
 * either side of the site-bidder pairing.
 */
using Biding.Database.DTO;
using static Biding.Database.DTO.BidderSiteDTO;
using static Biding.Database.DTO.BidderSiteDTO.Request;
using System.Collections.Generic;
using System.Threading.Tasks;
using Result = Biding.Database.DTO.BidderSiteDTO.Result.Administrator;

namespace Biding.Database.Service
{
    public interface IBidderSiteServiceAdministrator: IService<Administrator,Result>
    {
        /// <summary>
        /// Both lookups return lists, so one site or bidder can match many records.
        /// </summary>
        Task<List<Result>> GetByIdSite(string idSite);
        Task<List<Result>> GetByIdBidder(string idBidder);
    }
}
