/*
 * Selects seller entries by lists of seller ids, names and domains.
 */
using System.Collections.Generic;

namespace Biding.Database.Models
{
    public class SellersSellerJSONFilter
    {
        public List<string> SellerIds { get; set; }
        public List<string> SellerNames { get; set; }
        public List<string> SellerDomains { get; set; }
    }
}
