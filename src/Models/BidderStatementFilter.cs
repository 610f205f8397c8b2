/*
 * Holds the criteria for a bidder statement query: a begin and end date, flags to group by day,
 * bidder, advertiser or site, and lists of bidder and site ids.
 */
using System;
using System.Collections.Generic;

namespace Biding.Database.Models
{
    public class BidderStatementFilter
    {
        public DateTime BeginDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public bool GroupByDay { get; set; }
        public bool GroupByBidder { get; set; }
        public bool GroupByAdvertiser { get; set; }
        public bool GroupBySite { get; set; }
        public List<string> IdBidders { get; set; }
        public List<string> IdSites { get; set; }
    }
}
