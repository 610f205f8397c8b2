/*
 * Entity row linking a bidder to a site with an Active flag; the site and bidder names are not
 * stored and stay null unless set.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class BidderSite : Entity
    {
        [ForeignKey("Site")]
        public string IdSite { get; set; }
        [NotMapped]
        public string SiteName { get; set; }
        [ForeignKey("Bidder")]
        public string IdBidder { get; set; }
        [NotMapped]
        public string BidderName { get; set; }
        public bool Active { get; set; }
    }
}
