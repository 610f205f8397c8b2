using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    /// <summary>
    /// Bidder parameters, optionally scoped to a site and an advertiser. The Id fields without
    /// [ForeignKey] are plain strings with no relation declared. The name fields are [NotMapped].
    /// </summary>
    public class BidderParam : Entity
    {
        [ForeignKey("Bidder")]
        [Required]
        public string IdBidder { get; set; }
        [NotMapped]
        public string BidderName { get; set; }
        [ForeignKey("Site")]
        public string IdSite { get; set; }
        [NotMapped]
        public string SiteName { get; set; }
        public string IdGarraVoSite { get; set; }
        [ForeignKey("Advertiser")]
        public string IdAdvertiser { get; set; }
        [NotMapped]
        public string AdvertiserName { get; set; }
        public string IdGarraVoFormatName { get; set; }
        [Column(TypeName = "text")]
        public string Param { get; set; }
        public string IdFormatDiffusion { get; set; }
        public bool Active { get; set; }
        /// <summary>
        /// Site domain, prebid bidder name and format name the parameter was imported for.
        /// </summary>
        public string DomainName { get; set; }
        public string PrebidBidderName { get; set; }
        public string GarraVoFormatName { get; set; }
        /// <summary>
        /// Ask for the size and currency markers of the format links to be added.
        /// </summary>
        public bool DynamicAdSize { get; set; }
        public bool DynamicCurrency { get; set; }

    }
}
