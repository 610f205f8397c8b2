using System;
using System.Collections.Generic;

namespace Biding.Database.Models
{
    /// <summary>
    /// Payment filter for the administrator role, which can also narrow by commercial.
    /// </summary>
    public class PublisherPaymentFilterAdministrator
    {
        public DateTime BeginDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public string IdSite { get; set; }
        public List<string> IdSites { get; set; }
        public string IdPublisher { get; set; }
        public string IdCommercial { get; set; }
    }
}
