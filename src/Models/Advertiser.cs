/*
 * Entity row for an advertiser that must belong to a company, with a margin percentage,
 * AdsTxtContent in a text column and IdDSP; the three name properties exist in memory only.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class Advertiser : Entity
    {
        [ForeignKey("Company")]
        [Required]
        public string IdCompany { get; set; }

        public decimal MargePercentage { get; set; }
        [Column(TypeName = "text")]
        public string AdsTxtContent { get; set; }

        public string IdDSP { get; set; }

        [NotMapped]
        public string CountryName { get; set; }

        [NotMapped]
        public string CompanyName { get; set; }

        [NotMapped]
        public string ParentCompanyName { get; set; }

    }
}
