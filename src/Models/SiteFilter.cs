/*
 * Selects sites by lists of site, publisher, commercial and site status ids.
 */
using System.Collections.Generic;

namespace Biding.Database.Models
{
    public class SiteFilter
    {
        public List<string> IdSites { get; set; }
        public List<string> IdPublishers { get; set; }
        public List<string> IdCommercials { get; set; }
        public List<string> IdSiteStatus { get; set; }
    }
}
