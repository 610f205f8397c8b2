/*
 * Declares data access for advertiser adjustment percentages on top of the base repository. It
 * offers existence checks and reads keyed by day, advertiser and site, with or without a bidder,
 * plus reads and deletes by filter, and a save that returns a list.
 */
using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    /// <summary>
    /// Adjustment percentages by day, advertiser, site and bidder.
    /// </summary>
    public interface IAdvertiserAdjustementPercentageRepository : IRepository<AdvertiserAdjustementPercentage>, IDisposable
    {
        Task<List<AdvertiserAdjustementPercentage>> SaveForAllSites(AdvertiserAdjustementPercentage entity);
        /// <summary>
        /// Each existence check pairs with the Get method on the same keys. That method returns a
        /// list, so several rows may share one key.
        /// </summary>
        Task<bool> ExistByDayAndIdAdvertiserAndIdSiteAndIdBidder(DateTime day, string idAdvertiser, string idSite, string idBidder);
        Task<bool> ExistByDayAndIdAdvertiserAndIdSite(DateTime day, string idAdvertiser, string idSite);
        Task<List<AdvertiserAdjustementPercentage>> GetByDayAndIdAdvertiserAndIdSiteAndIdBidder(DateTime day, string idAdvertiser, string idSite, string idBidder);
        Task<List<AdvertiserAdjustementPercentage>> GetByDayAndIdAdvertiserAndIdSite(DateTime day, string idAdvertiser, string idSite);
        Task<List<AdvertiserAdjustementPercentage>> GetByFilter(AdvertiserAdjustementPercentageFilter filter);
        Task DeleteByFilter(AdvertiserAdjustementPercentageFilter filter);
    }
}
