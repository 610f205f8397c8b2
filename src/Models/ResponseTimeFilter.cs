/*
 * Holds the criteria for response time queries: a date range, flags to group by site, bidder code
 * or day, and site and bidder code keys each given as one value or as a list.
 */
using System;
using System.Collections.Generic;

namespace Biding.Database.Models
{
    public class ResponseTimeFilter
    {
        public DateTime BeginDateTime { get; set; }
        public DateTime EndDateTime { get; set; }

        public bool GroupBySite { get; set; }
        public bool GroupByBidderCode { get; set; }
        public bool GroupByDay { get; set; }

        public string IdSite { get; set; }
        public List<string> IdSites { get; set; }
        public string BidderCode { get; set; }
        public List<string> BidderCodes { get; set; }
    }
}
