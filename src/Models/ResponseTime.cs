/*
 * Records a bidder code's delay, as a decimal, for a site id.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class ResponseTime : Entity
    {
        public string BidderCode { get; set; }
        public decimal Delay { get; set; }
        public string IdSite { get; set; }
    }
}
