using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    /// <summary>
    /// Bidder statements by bidder, site and day, with bulk create, update and delete.
    /// </summary>
    public interface IBidderStatementRepository : IRepository<BidderStatement>, IDisposable
    {
        Task CreateRange(List<BidderStatement> bidderStatements);
        Task UpdateRange(List<BidderStatement> bidderStatements);
        Task<BidderStatement> GetByIdBidderAndDay(string idBidder, DateTime day);
        Task<BidderStatement> GetByIdBidderAndIdSiteAndDay(string idBidder, string idSite, DateTime day);
        Task<List<BidderStatement>> GetByFilter(BidderStatementFilter filter);
        Task DeleteByDay(DateTime day);
    }
}
