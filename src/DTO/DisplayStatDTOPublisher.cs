/*
 * Holds one row of publisher display statistics, keyed by date, site, format and their ids. It
 * carries request, impression and tag counts, plus bid floor, eCPM, fill rate, revenue and net CPM
 * in dollars and euros. There is no logic: no value is derived from another, so whoever fills the
 * object sets every one.
 */
using System;

namespace Biding.Database.DTO
{
    public class DisplayStatDTOPublisher
    {
        public DateTime Date { get; set; }
        public string SiteName { get; set; }
        public string FormatName { get; set; }
        public string SiteFormatName { get; set; }
        public long BidRequests { get; set; }
        public long Impressions { get; set; }
        public long TagRequests { get; set; }

        public decimal TagBidRequestsDifference { get; set; }

        public decimal BidFloor { get; set; }

        public decimal ECPMDollars { get; set; }

        public decimal ECPMEuros { get; set; }


        public decimal FillRate { get; set; }


        public decimal RevenuDollars { get; set; }

        public decimal RevenuEuros { get; set; }

        public string IdSite { get; set; }

        public string IdFormat { get; set; }

        public string IdSiteFormat { get; set; }
        public int regroupCount { get; set; }

        public decimal TotalCPMNetEuros { get; set; }

        public decimal TotalCPMNetDollars { get; set; }


    }
}
