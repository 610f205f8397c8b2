/*
 * Holds publisher payment filter criteria: a date range, a site id and site id list, a publisher
 * id, a user id, and publisher and commercial ids given as single strings rather than lists.
 */
using System;
using System.Collections.Generic;

namespace Biding.Database.Models
{
    public class PublisherPaymentFilterCommercial
    {
        public DateTime BeginDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public string IdSite { get; set; }
        public List<string> IdSites { get; set; }
        public string IdPublisher { get; set; }
        public string IdUser { get; set; }
        public string PublisherId { get; set; }
        public string CommercialId { get; set; }
    }
}
