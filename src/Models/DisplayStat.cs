/*
 * Entity row of display statistics for one date, keyed to site, format, site format, bidder and
 * aggregated ad display, with a ManualInput flag. Unlike most models here, it stores names as real
 * columns, and its counts are 64-bit. It carries request and impression counts with Prebid
 * variants, fill rates, CPM and eCPM in dollars and euros, per-party revenue, two commissions, and
 * the publisher and commercial companies.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class DisplayStat : Entity
    {
        [ForeignKey("Site")]
        public string IdSite { get; set; }

        [ForeignKey("Format")]
        public string IdFormat { get; set; }

        [ForeignKey("SiteFormat")]
        public string IdSiteFormat { get; set; }

        [ForeignKey("Bidder")]
        public string IdBidder { get; set; }

        [ForeignKey("AggregatedAdDisplay")]
        public string IdAggregatedAdDisplay { get; set; }

        public DateTime Date { get; set; }
        public bool ManualInput { get; set; }

        /// <summary>
        /// Names are real columns here, so they keep the value written with the row rather than
        /// following later renames.
        /// </summary>
        public string SiteName { get; set; }
        public string BidderName { get; set; }

        public string FormatName { get; set; }
        public string SiteFormatName { get; set; }
        public Int64 BidRequests { get; set; }
        public Int64 TagRequests { get; set; }
        /// <summary>
        /// A stored decimal; nothing in the class derives it from BidRequests and TagRequests.
        /// </summary>
        public decimal TagBidRequestsDifference { get; set; }
        public Int64 PrebidBidRequests { get; set; }
        public Int64 Impressions { get; set; }
        public Int64 PrebidImpressions { get; set; }
        public decimal FillRate { get; set; }
        public decimal PrebidFillRate { get; set; }

        public decimal TotalCPMNetDollars { get; set; }
        public decimal TotalCPMNetEuros { get; set; }

        public decimal TotalCPMNetDollarsPublisher { get; set; }
        public decimal TotalCPMNetEurosPublisher { get; set; }
        public decimal BidFloor { get; set; }
        public decimal ECPMDollars { get; set; }
        public decimal PrebidECPMDollars { get; set; }
        public decimal ECPMEuros { get; set; }
        public decimal PrebidECPMEuros { get; set; }

        public decimal CADollars { get; set; }
        public decimal CAEuros { get; set; }

        public decimal AdvertiserRevenuNetEuros { get; set; }
        public decimal AdvertiserRevenuNetDollars { get; set; }

        public decimal CANetEuros { get; set; }
        public decimal CANetDollars { get; set; }

        public decimal EvlaVoRevenuNetEuros { get; set; }
        public decimal EvlaVoRevenuNetDollars { get; set; }

        public decimal PublisherRevenuNetEuros { get; set; }
        public decimal PublisherRevenuNetDollars { get; set; }

        public decimal CommercialRevenuNetEuros { get; set; }
        public decimal CommercialRevenuNetDollars { get; set; }

        public decimal CommissionAdvertiser { get; set; }
        public decimal CommissionEvlaVo { get; set; }

        /// <summary>
        /// Both company keys point at the Company table, one for the commercial side and one for
        /// the publisher side.
        /// </summary>
        [ForeignKey("Company")]
        public string IdCompanyCommercial { get; set; }
        [ForeignKey("Company")]
        public string IdCompanyPublisher { get; set; }
        public string PublisherCompanyName { get; set; }
        public string CommercialCompanyName { get; set; }
    }
}
