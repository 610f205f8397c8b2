/*
 * Holds the criteria for an aggregated ad display query: a date range, grouping switches for site,
 * format, day, site-format pair and bidder, single ids and id lists for sites, publishers,
 * commercials and bidders, plus company, user and display name fields.
 */
using System;
using System.Collections.Generic;

namespace Biding.Database.Models
{
    public class AggregatedAdDisplayFilter
    {
        public DateTime BeginDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public bool GroupBySite { get; set; }
        public bool GroupByFormat { get; set; }
        public bool GroupByDay { get; set; }
        public bool GroupBySiteFormat { get; set; }
        /// <summary>
        /// IdSite holds one site id and IdSites a list; the class does not tie the two together, so
        /// either or both may be set.
        /// </summary>
        public string IdSite { get; set; }
        public List<string> IdSites { get; set; }
        public List<string> IdPublishers { get; set; }
        public List<string> IdCommercials { get; set; }
        public List<string> IdBidders { get; set; }
        public string IdFormat { get; set; }
        public string IdSiteFormat { get; set; }
        public string IdCompany { get; set; }
        public string IdUser { get; set; }
        /// <summary>
        /// DisplayBidFloor and ManualInput are plain switches that default to false when a request
        /// leaves them out.
        /// </summary>
        public bool DisplayBidFloor { get; set; }
        public bool GroupByBidder { get; set; }
        public bool ManualInput { get; set; }
        public string PublisherName { get; set; }
        public string SiteName { get; set; }
    }
}
