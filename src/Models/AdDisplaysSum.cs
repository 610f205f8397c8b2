/*
 * Entity row of per-site-format totals for bid requests and impressions, each with a Prebid
 * counterpart, plus TotalCPM. They are keyed by the descriptive fields an ad display also carries,
 * such as bidder code, currency, size and bid floor.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class AdDisplaysSum : Entity
    {
        [ForeignKey("SiteFormat")]
        public string IdSiteFormat { get; set; }
        public string BidderCode { get; set; }
        public string Currency { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public decimal BidFloor { get; set; }
        public string Mediatype { get; set; }
        public bool NetRevenue { get; set; }
        public string StatusMessage { get; set; }
        public int BidRequests { get; set; }
        public int PrebidBidRequests { get; set; }
        public int Impressions { get; set; }
        public int PrebidImpressions { get; set; }
        public decimal TotalCPM { get; set; }
        public bool Failed { get; set; }
    }
}
