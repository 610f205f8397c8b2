using System;

namespace Biding.Database.Models
{
    /// <summary>
    /// Filter for advertiser adjustment percentages between two dates, narrowed by site,
    /// advertiser, publisher or bidder.
    /// </summary>
    public class AdvertiserAdjustementPercentageFilter
    {
        public DateTime BeginDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public string IdSite { get; set; }
        public string IdAdvertiser { get; set; }
        public string IdPublisher { get; set; }
        public string IdBidder { get; set; }
    }
}
