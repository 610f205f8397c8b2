/*
 * Declares links between bidders and sites: reads by site, by bidder or by the pair, and Generate
 * and Delete operations scoped to one bidder or one site.
 */
using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public interface IBidderSiteRepository : IRepository<BidderSite>, IDisposable
    {
        Task<List<BidderSite>> GetByIdSite(string idSite);
        Task<List<BidderSite>> GetByIdBidder(string idBidder);
        Task<BidderSite> GetBySiteAndBidder(string idSite, string idBidder);
        Task<List<BidderSite>> GenerateForABidder(string idBidder);
        Task<List<BidderSite>> GenerateForASite(string idSite);
        Task DeleteForABidder(string idBidder);
        Task DeleteForASite(string idSite);
    }
}
