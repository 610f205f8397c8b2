/*
 * Stores a publisher as an Entity linked to a required company and an optional commercial, with
 * margin and malus percentages, an active flag, a currency and invoice text. Further string and
 * flag fields describe export settings, a stage, an export or import type and postback event
 * types. The NotMapped company name, parent company name and id, and country name are not columns
 * and stay null until code that reads publishers fills them.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class Publisher : Entity
    {
        [ForeignKey("Company")]
        [Required]
        public string IdCompany { get; set; }
        [NotMapped]
        public string CompanyName { get; set; }
        [NotMapped]
        public string ParentCompanyName { get; set; }
        [NotMapped]
        public string IdParentCompany { get; set; }
        [NotMapped]
        public string CountryName { get; set; }
        [ForeignKey("Commercial")]
        public string IdCommercial { get; set; }
        /// <summary>
        /// MargePercentage and MalusPercentage are plain decimals with no range check in this
        /// class.
        /// </summary>
        public decimal MargePercentage { get; set; }
        public decimal MalusPercentage { get; set; }
        public bool Active { get; set; }
        public string Currency { get; set; }
        [Column(TypeName = "text")]
        public string InvoiceInfo { get; set; }
        /// <summary>
        /// Export settings: a first full export, then incremental exports.
        /// </summary>
        public string FirstExportFtp { get; set; }
        public string FirstExportDomains { get; set; }
        public string FirstExportBuyer { get; set; }
        public string FirstExportBuyerTransactionId { get; set; }
        public string IncrementalExportFtp { get; set; }
        public string IncrementalExportUrl { get; set; }
        public string IncrementalExportFormat { get; set; }
        public string IncrementalExportSAS { get; set; }
        /// <summary>
        /// IncrementalExportUseFTP and IncrementalExportUseFTPS are independent flags, so both can
        /// be true at once; this class does not choose between them.
        /// </summary>
        public bool IncrementalExportUseFTP { get; set; }
        public string IncrementalExportHandler { get; set; }
        public string IncrementalExportMappings { get; set; }
        public bool IncrementalExportUseFTPS { get; set; }
        public bool IncrementalExportHaveHeader { get; set; }
        public string IncrementalExportCredentials { get; set; }
        public string Stage { get; set; }
        public string ExportImportType { get; set; }
        /// <summary>
        /// Postback event types, with one flag per kind.
        /// </summary>
        public string PostbackEventTypes { get; set; }
        /// <summary>
        /// The three postback flags sit beside the PostbackEventTypes string and are not derived
        /// from it, so each is only as current as the code that last wrote it.
        /// </summary>
        public bool PostbackEventTypeClick { get; set; }
        public bool PostbackEventTypePixel { get; set; }
        public bool PostbackEventTypeIframe { get; set; }
    }
}
