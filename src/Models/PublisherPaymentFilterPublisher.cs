using System;
using System.Collections.Generic;

namespace Biding.Database.Models
{
    /// <summary>
    /// Payment filter for the publisher role; it carries no publisher id, only IdUser.
    /// </summary>
    public class PublisherPaymentFilterPublisher
    {
        public DateTime BeginDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public string IdSite { get; set; }
        public List<string> IdSites { get; set; }
        public string IdUser { get; set; }
    }
}
