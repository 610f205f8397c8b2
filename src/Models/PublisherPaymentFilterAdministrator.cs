/*
 * Holds publisher payment filter criteria: a begin and end date, single site, publisher and
 * commercial ids, nullable start and end pairs for launch, sign, launch-sign and payment-threshold
 * dates, and lists of statuses, publishers, commercials, commission types, payment methods,
 * bundles and countries.
 */
using System;
using System.Collections.Generic;

namespace Biding.Database.Models
{
    public class PublisherPaymentFilterAdministrator
    {
        public DateTime BeginDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public string IdSite { get; set; }
        /// <summary>
        /// IdSite with IdSites, IdPublisher with PublisherId, and IdCommercial with CommercialId
        /// each give one id and a list side by side; the class does not link them, so either or
        /// both may be set.
        /// </summary>
        public List<string> IdSites { get; set; }
        public string IdPublisher { get; set; }
        public string IdCommercial { get; set; }
        /// <summary>
        /// Each criterion applies only when set; date ranges need both bounds.
        /// </summary>
        public DateTime? LaunchDateStart { get; set; }
        public DateTime? LaunchDateEnd { get; set; }
        public DateTime? SignDateStart { get; set; }
        public DateTime? SignDateEnd { get; set; }
        public DateTime? LaunchSignDateStart { get; set; }
        public DateTime? LaunchSignDateEnd { get; set; }
        public DateTime? PaymentThresholdDateStart { get; set; }
        public DateTime? PaymentThresholdDateEnd { get; set; }
        public List<string> Status { get; set; }
        public List<string> PublisherId { get; set; }
        public List<string> CommercialId { get; set; }
        public List<string> CommissionType { get; set; }
        public List<string> PaymentMethodId { get; set; }
        public List<string> BundleId { get; set; }
        public List<string> Country { get; set; }
    }
}
