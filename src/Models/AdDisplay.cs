/*
 * Entity row for one ad display of a site format, linked by IdAggregatedAdDisplay to an aggregated
 * row. It holds bid data such as bidder code, CPM, currency, size, media type, status and
 * parameters, along with Archived and Failed flags.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class AdDisplay : Entity
    {
        [ForeignKey("SiteFormat")]
        public string IdSiteFormat { get; set; }

        [ForeignKey("AggregatedAdDisplay")]
        public string IdAggregatedAdDisplay { get; set; }

        public bool Archived { get; set; }

        /// <summary>
        /// SiteName and FormatName are not stored as columns; they stay null unless code sets them
        /// after a read.
        /// </summary>
        [NotMapped]
        public string SiteName { get; set; }
        [NotMapped]
        public string FormatName { get; set; }

        public int NumberOfRequests { get; set; }
        public int NumberOfImpressions { get; set; }
        public string BidderCode { get; set; }
        public decimal Cpm { get; set; }
        public string Currency { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string Mediatype { get; set; }
        public bool NetRevenue { get; set; }
        public string Size { get; set; }
        public string StatusMessage { get; set; }
        public string Status { get; set; }
        public string Params { get; set; }

        public string AdId { get; set; }

        public string AuctionId { get; set; }

        public string AdUnitCode { get; set; }

        public bool Failed { get; set; }

        public decimal BidFloor { get; set; }
    }
}
