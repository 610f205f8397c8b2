/*
 * Entity row of aggregated ad display figures for one site format, keyed to the commercial,
 * advertiser, bidder, site and publisher involved. Alongside the descriptive fields shared with
 * single displays, it stores impression, bid request and tag request counts, eCPM and total CPM
 * values in net, dollar, euro and publisher-side forms, a fill rate, and per-party revenue and
 * commission amounts. Only the site and format names are kept out of the table.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class AggregatedAdDisplay : Entity
    {
        [ForeignKey("SiteFormat")]
        public string IdSiteFormat { get; set; }


        /// <summary>
        /// Not stored as columns; null unless set in memory after a read.
        /// </summary>
        [NotMapped]
        public string SiteName { get; set; }
        [NotMapped]
        public string FormatName { get; set; }

        /// <summary>
        /// Each of these five keys is a plain string column with no navigation object declared
        /// here, so related data has to be looked up separately.
        /// </summary>
        [ForeignKey("Commercial")]
        public string IdCommercial { get; set; }
        [ForeignKey("Advertiser")]
        public string IdAdvertiser { get; set; }
        [ForeignKey("Bidder")]
        public string IdBidder { get; set; }
        [ForeignKey("Site")]
        public string IdSite { get; set; }
        [ForeignKey("Publisher")]
        public string IdPublisher { get; set; }

        public string BidderCode { get; set; }
        public string Currency { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public decimal BidFloor { get; set; }
        public string Mediatype { get; set; }
        public bool NetRevenue { get; set; }
        public string StatusMessage { get; set; }
        public int Impressions { get; set; }
        public int PrebidImpressions { get; set; }
        /// <summary>
        /// Each eCPM comes in a total and a Prebid version, and in net, dollar, euro and publisher
        /// forms; these are plain stored values, and nothing in the class derives them from the
        /// counts.
        /// </summary>
        public decimal ECpm { get; set; }
        public decimal PrebidECpm { get; set; }
        public decimal ECpmNet { get; set; }
        public decimal PrebidECpmNet { get; set; }
        public decimal ECpmNetDollars { get; set; }
        public decimal PrebidECpmNetDollars { get; set; }
        public decimal ECpmNetEuros { get; set; }
        public decimal PrebidECpmNetEuros { get; set; }
        public decimal TotalCPM { get; set; }
        public decimal TotalCPMNet { get; set; }
        public decimal TotalCPMNetDollars { get; set; }
        public decimal TotalCPMNetEuros { get; set; }
        public int BidRequests { get; set; }
        public int PrebidBidRequests { get; set; }
        public decimal ECpmNetPublisher { get; set; }
        public decimal PrebidECpmNetPublisher { get; set; }
        public decimal ECpmNetDollarsPublisher { get; set; }
        public decimal PrebidECpmNetDollarsPublisher { get; set; }
        public decimal ECpmNetEurosPublisher { get; set; }
        public decimal PrebidECpmNetEurosPublisher { get; set; }
        public decimal TotalCPMNetDollarsPublisher { get; set; }
        public decimal TotalCPMNetEurosPublisher { get; set; }
        /// <summary>
        /// TagRequests has no Prebid counterpart, unlike the bid request and impression counts.
        /// </summary>
        public int TagRequests { get; set; }
        /// <summary>
        /// Stored as given; not computed here from tag requests and impressions.
        /// </summary>
        public decimal FillRate { get; set; }

        /// <summary>
        /// Revenue is split per party (advertiser, EvlaVo, publisher, commercial), each kept in
        /// separate euro and dollar columns.
        /// </summary>
        public decimal CAEuros { get; set; }
        public decimal CADollars { get; set; }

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

        /// <summary>
        /// Commissions exist for advertiser, EvlaVo and commercial; there is none for the
        /// publisher.
        /// </summary>
        public decimal CommissionAdvertiser { get; set; }
        public decimal CommissionEvlaVo { get; set; }
        public decimal CommissionCommercial { get; set; }

    }
}
