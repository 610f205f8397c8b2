/*
 * Describes a publisher's site as an Entity: its required publisher and domain, its company,
 * country, category and status ids, name, notes, commercial margin, ads.txt state and content, tag
 * refresh delay, visitors number id, CMP flag and automatic bid floor settings. Company is the
 * navigation property for IdCompany. HaveAlert and Alerts are NotMapped, so they read false and
 * null until code fills them.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Biding.Database.Attribute;

namespace Biding.Database.Models
{
    public class Site : Entity
    {
        [ForeignKey("Publisher")]
        [Required]
        public string IdPublisher { get; set; }
        /// <summary>
        /// Company of the publisher, as given by the site request.
        /// </summary>
        [ForeignKey("Company")]
        public string IdCompany { get; set; }
        public Company Company { get; set; }
        [ForeignKey("Country")]
        public string IdCountry { get; set; }
        [ForeignKey("SiteCategory")]
        public string IdSiteCategory { get; set; }
        [Column(TypeName = "varchar(150)")]
        public string Name { get; set; }
        /// <summary>
        /// Domain is required and limited to 253 characters, the longest full DNS name.
        /// </summary>
        [Required]
        [Column(TypeName = "varchar(253)")]
        public string Domain { get; set; }
        public string IdSiteStatus { get; set; }
        [Column(TypeName = "Text")]
        public string Informations { get; set; }
        public decimal CommercialMarge { get; set; }
        /// <summary>
        /// AdsTxt is an int, not a flag, so it can hold more than two states.
        /// </summary>
        public int AdsTxt { get; set; }
        [Column(TypeName = "text")]
        public string AdsTxtContent { get; set; }
        [Column(TypeName = "text")]
        public string AdsTxtMissingContent { get; set; }
        public int TagRefreshDelaySeconds { get; set; }
        /// <summary>
        /// Capped at 10 characters; it holds a GarraVoVisitorsNumber id, though no foreign key is
        /// declared for it.
        /// </summary>
        [Column(TypeName = "varchar(10)")]
        public string IdGarraVoVisitorsNumber { get; set; }
        public bool Cmp { get; set; }
        public bool BidFloorAutoActive { get; set; }
        public decimal BidFloorAutoReferenceFillrate { get; set; }
        public decimal BidFloorAutoAmountIncrement { get; set; }
        [NotMapped]
        public bool HaveAlert { get; set; }
        [NotMapped]
        public List<Alert> Alerts { get; set; }
    }
}
