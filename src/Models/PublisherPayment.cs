/*
 * Records one payment line for a site, publisher and commercial on a given date: the impression
 * count, incomes, commercial commission, the commercial's and publisher's shares, and a paid flag.
 * Contract dates, a status, the commercial's company, a commission model and a country sit beside
 * these. The site, commercial and publisher names are NotMapped and hold values only when code
 * sets them.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class PublisherPayment : Entity
    {
        [ForeignKey("Site")]
        public string IdSite { get; set; }
        [NotMapped]
        public string SiteName { get; set; }
        [ForeignKey("Commercial")]
        public string IdCommercial { get; set; }
        [NotMapped]
        public string CommercialName { get; set; }
        [ForeignKey("Publisher")]
        public string IdPublisher { get; set; }
        [NotMapped]
        public string PublisherName { get; set; }
        public int Impressions { get; set; }
        /// <summary>
        /// Every amount is stored in both euros and dollars side by side; this class does no
        /// conversion between the two.
        /// </summary>
        public decimal IncomesEuros { get; set; }
        public decimal IncomesDollars { get; set; }
        public decimal CommissionCommercial { get; set; }
        public decimal CommercialIncomesEuros { get; set; }
        public decimal CommercialIncomesDollars { get; set; }
        public decimal PublisherIncomesEuros { get; set; }
        public decimal PublisherIncomesDollars { get; set; }
        public DateTime Date { get; set; }
        public bool Paid { get; set; }
        /// <summary>
        /// Contract dates, status, commission type and country used by the payment filters.
        /// </summary>
        public DateTime? StartDate { get; set; }
        /// <summary>
        /// These dates are nullable and stay null when unknown, unlike Date, which always holds a
        /// value.
        /// </summary>
        public DateTime? FormatSignatureDate { get; set; }
        public DateTime? InvoiceSentDate { get; set; }
        public string Status { get; set; }
        [ForeignKey("Company")]
        public string IdCompanyCommercial { get; set; }
        public string ModelPaymentType { get; set; }
        public string Country { get; set; }
    }
}
