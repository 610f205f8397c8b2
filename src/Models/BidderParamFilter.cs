/*
 * Selects bidder parameters by a list of bidder ids, a list of GarraVo format name ids and one
 * site-format id.
 */
using System.Collections.Generic;

namespace Biding.Database.Models
{
    public class BidderParamFilter
    {
        public List<string> IdBidders { get; set; }
        public List<string> IdGarraVoFormatNames { get; set; }
        public string IdSiteFormat { get; set; }
    }
}
