using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    /// <summary>
    /// Per-day comparison of advertiser-side and EvlaVo-side CANet and impressions for an
    /// advertiser, bidder and site. NameBidder is stored, unlike NameSite and NameAdvertiser.
    /// </summary>
    public class AdvertiserAdjustementPercentage : Entity
    {
        public decimal Percentage { get; set; }
        public decimal ImpressionsPercentage { get; set; }
        public DateTime Day { get; set; }
        [ForeignKey("Advertiser")]
        public string IdAdvertiser { get; set; }
        [ForeignKey("Bidder")]
        public string IdBidder { get; set; }
        public decimal CANetAdvertiser { get; set; }
        public decimal CANetEvlaVo { get; set; }
        public int impressionsAdvertiser { get; set; }
        public int impressionsEvlaVo { get; set; }
        [ForeignKey("Site")]
        public string IdSite { get; set; }
        [NotMapped]
        public string NameSite { get; set; }
        [NotMapped]
        public string NameAdvertiser { get; set; }
        public string NameBidder { get; set; }
    }
}
