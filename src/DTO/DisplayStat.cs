/*
 * Holds one row of display statistics in two role-specific shapes: an administrator view with
 * bidder, prebid, CPM, per-party net revenue and id fields, and a narrower commercial view. Both
 * are plain property bags with no logic, so every rate, difference and revenue figure is whatever
 * the code filling them assigns. Counts are long, while money and rates are decimal, which avoids
 * binary floating-point rounding on amounts.
 */
using System;

namespace Biding.Database.DTO
{
    #region administrateur
    /// <summary>
    /// Administrator view. Unlike the commercial one, it derives from DTO and adds bidder, prebid
    /// and per-party revenue figures.
    /// </summary>
    public class DisplayStatDTOAdministrator : DTO
    {
        public DateTime Date { get; set; }
        public string SiteName { get; set; }
        public string BidderName { get; set; }
        public string FormatName { get; set; }
        public string SiteFormatName { get; set; }
        public bool ManualInput { get; set; }

        public long BidRequests { get; set; }
        public long PrebidBidRequests { get; set; }
        public long TagRequests { get; set; }
        /// <summary>
        /// Stored as given. Nothing here computes it from TagRequests and BidRequests, so a caller
        /// that changes either count must reset it too.
        /// </summary>
        public decimal TagBidRequestsDifference { get; set; }
        public long Impressions { get; set; }
        public long PrebidImpressions { get; set; }
        public decimal FillRate { get; set; }
        public decimal PrebidFillRate { get; set; }

        //CPM
        public decimal TotalCPMNetDollars { get; set; }
        public decimal PublisherTotalCPMNetDollars { get; set; }

        public decimal TotalCPMNetEuros { get; set; }
        public decimal PublisherTotalCPMNetEuros { get; set; }

        public decimal BidFloor { get; set; }
        public decimal ECPMDollars { get; set; }
        public decimal PrebidECPMDollars { get; set; }
        public decimal PublisherECPMDollars { get; set; }
        public decimal ECPMEuros { get; set; }
        public decimal PrebidECPMEuros { get; set; }
        public decimal PublisherECPMEuros { get; set; }

        //CA
        public decimal CADollars { get; set; }
        public decimal CAEuros { get; set; }

        //Revenu net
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

        public string IdSite { get; set; }
        public string IdFormat { get; set; }
        public string IdSiteFormat { get; set; }
        public int regroupCount { get; set; }
        public string IdBidder { get; set; }

    }

    #endregion
    #region commercial

    /// <summary>
    /// Commercial view: it drops the bidder, prebid, publisher and CA fields and carries
    /// RevenuDollars and RevenuEuros instead. Unlike the administrator view, it does not derive
    /// from DTO.
    /// </summary>
    public class DisplayStatDTOCommercial
    {
        public DateTime Date { get; set; }
        public string SiteName { get; set; }
        public string FormatName { get; set; }
        public string SiteFormatName { get; set; }

        public long BidRequests { get; set; }
        public long TagRequests { get; set; }
        public decimal TagBidRequestsDifference { get; set; }
        public long Impressions { get; set; }
        public decimal BidFloor { get; set; }
        public decimal ECPMDollars { get; set; }
        public decimal ECPMEuros { get; set; }
        public decimal FillRate { get; set; }
        public decimal RevenuDollars { get; set; }
        public decimal RevenuEuros { get; set; }
        public decimal CommercialRevenuNetDollars { get; set; }
        public decimal CommercialRevenuNetEuros { get; set; }
        public string IdSite { get; set; }
        public string IdFormat { get; set; }
        public string IdSiteFormat { get; set; }
        public int regroupCount { get; set; }
        public decimal TotalCPMNetDollars { get; set; }
        public decimal TotalCPMNetEuros { get; set; }
    }
    #endregion
}
