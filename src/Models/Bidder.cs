/*
 * Entity row for a bidder that must belong to a company and may link to an advertiser. It stores a
 * tag model as text, a Prebid name of up to 100 characters, a margin percentage, ads.txt content,
 * and active and deleted flags, while the names are held in memory only.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class Bidder : Entity
    {
        [ForeignKey("Company")]
        [Required]
        public string IdCompany { get; set; }

        [NotMapped]
        public string CountryName { get; set; }

        [NotMapped]
        public string CompanyName { get; set; }

        [NotMapped]
        public string ParentCompanyName { get; set; }

        [ForeignKey("Advertiser")]
        public string IdAdvertiser { get; set; }

        [Column(TypeName = "text")]
        public string TagModel { get; set; }
        [Column(TypeName = "varchar(100)")]
        public string PrebidName { get; set; }
        public decimal MargePercentage { get; set; }
        public bool active { get; set; }
        [Column(TypeName = "text")]
        public string AdsTxtContent { get; set; }
        /// <summary>
        /// Deleted is its own stored flag, separate from active.
        /// </summary>
        public bool Deleted { get; set; }
        /// <summary>
        /// Formats the bidder has parameters for, set by the repository and never stored.
        /// </summary>
        [NotMapped]
        public List<Format> AdFormatBidder { get; set; }
    }
}
