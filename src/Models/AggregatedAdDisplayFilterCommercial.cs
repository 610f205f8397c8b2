/*
 * A narrower form of AggregatedAdDisplayFilter with the same dates, grouping switches, site,
 * publisher, format and site-format criteria, company, user and name fields and bid floor flag. It
 * has no commercial or bidder lists, no bidder grouping and no manual input flag.
 */
using System;
using System.Collections.Generic;

namespace Biding.Database.Models
{
    public class AggregatedAdDisplayFilterCommercial
    {
        public DateTime BeginDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public bool GroupBySite { get; set; }
        public bool GroupByFormat { get; set; }
        public bool GroupByDay { get; set; }
        public bool GroupBySiteFormat { get; set; }
        public string IdSite { get; set; }
        public List<string> IdSites { get; set; }
        public List<string> IdPublishers { get; set; }
        public string IdFormat { get; set; }
        public string IdSiteFormat { get; set; }
        public string IdCompany { get; set; }
        public string IdUser { get; set; }
        public string PublisherName { get; set; }
        public string SiteName { get; set; }
        public bool DisplayBidFloor { get; set; }
    }
}
