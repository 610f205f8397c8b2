/*
 * Places a format on a site: it joins a required site and an optional format, each with its
 * navigation property, and keeps that placement's margin, active and demo flags, integration and
 * tag text, ad unit names, bid floor, sizes, currency, passback, refresh delay and automatic bid
 * floor settings. The Yesterday figures and HaveAlert are NotMapped, so they read as zero or false
 * until code fills them.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class SiteFormat : Entity
    {
        public string Name { get; set; }
        [ForeignKey("Site")]
        [Required]
        public string IdSite { get; set; }
        public Site Site { get; set; }
        [ForeignKey("Format")]
        public string IdFormat { get; set; }
        public Format Format { get; set; }
        /// <summary>
        /// MargePercentage here is kept per placement, apart from the Format's own MargePercentage;
        /// this class does not combine them.
        /// </summary>
        public decimal MargePercentage { get; set; }
        public bool Active { get; set; }
        [Column(TypeName = "text")]
        public string AdServerIntegration { get; set; }
        [Column(TypeName = "text")]
        public string HardIntegration { get; set; }
        [Column(TypeName = "text")]
        public string Informations { get; set; }
        public string AdUnit { get; set; }
        public string GarraVoAdUnit { get; set; }
        public string GarraVoTag { get; set; }
        public string DirectTag { get; set; }
        public decimal BidFloor { get; set; }
        /// <summary>
        /// Sizes separated by ';', and the currency code of the format.
        /// </summary>
        public string AdSizes { get; set; }
        public string Currency { get; set; }
        public string Passback { get; set; }
        public bool DemoMode { get; set; }
        public bool BidFloorAutoActive { get; set; }
        public decimal BidFloorAutoReferenceFillrate { get; set; }
        public decimal BidFloorAutoAmountIncrement { get; set; }
        /// <summary>
        /// YesterdayFillrate and YesterdayECPM are set values in their own right and are not
        /// computed here from the bid request and impression fields.
        /// </summary>
        [NotMapped]
        public decimal YesterdayBidRequests { get; set; }
        [NotMapped]
        public decimal YesterdayImpressions { get; set; }
        [NotMapped]
        public decimal YesterdayFillrate { get; set; }
        [NotMapped]
        public decimal YesterdayECPM { get; set; }
        public int TagRefreshDelaySeconds { get; set; }
        [NotMapped]
        public bool HaveAlert { get; set; }
    }
}
