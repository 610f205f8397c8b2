using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    /// <summary>
    /// Daily comparison of bidder-reported and EvlaVo-side impressions and CANet for a bidder,
    /// advertiser and site. Names are stored here, unlike the [NotMapped] names elsewhere, so they
    /// keep the value saved with the row. Impression counts are long.
    /// </summary>
    public class BidderStatement : Entity
    {
        [ForeignKey("Bidder")]
        public string IdBidder { get; set; }
        public string BidderName { get; set; }
        [ForeignKey("Advertiser")]
        public string IdAdvertiser { get; set; }
        public string AdvertiserName { get; set; }

        [ForeignKey("Site")]
        public string IdSite { get; set; }

        public string SiteName { get; set; }
        public DateTime Day { get; set; }
        public long BidderImpressions { get; set; }
        public long EvlaVoImpressions { get; set; }
        public decimal ImpressionsDifference { get; set; }
        public decimal BidderCANetEuros { get; set; }
        public decimal BidderCANetDollars { get; set; }
        public decimal EvlaVoCANetEuros { get; set; }
        public decimal EvlaVoCANetDollars { get; set; }
        public decimal CANetDifference { get; set; }
        public decimal PublisherRevenuNetEuros { get; set; }
        public decimal PublisherRevenuNetDollars { get; set; }
        public decimal EvlaVoRevenuNetEuros { get; set; }
        public decimal EvlaVoRevenuNetDollars { get; set; }
    }

}
