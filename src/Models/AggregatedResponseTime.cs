/*
 * Entity row holding a Delay for a bidder code on a site, with the Site navigation object paired
 * to IdSite.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class AggregatedResponseTime : Entity
    {

        public string BidderCode { get; set; }
        public decimal Delay { get; set; }

        [ForeignKey("Site")]
        public string IdSite { get; set; }
        public Site Site { get; set; }
    }
}
