using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    /// <summary>
    /// Publisher owned by a required company, optionally assigned to a commercial.
    /// </summary>
    public class Publisher : Entity
    {
        [ForeignKey("Company")]
        [Required]
        public string IdCompany { get; set; }
        /// <summary>
        /// The not mapped names are filled in for display and are never stored.
        /// </summary>
        [NotMapped]
        public string CompanyName { get; set; }
        [NotMapped]
        public string ParentCompanyName { get; set; }
        [NotMapped]
        public string CountryName { get; set; }
        [ForeignKey("Commercial")]
        public string IdCommercial { get; set; }
        /// <summary>
        /// Margin and malus percentages are stored as decimals with no range enforced here.
        /// </summary>
        public decimal MargePercentage { get; set; }
        public decimal MalusPercentage { get; set; }
        public bool Active { get; set; }
    }
}
