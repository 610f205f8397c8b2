using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    /// <summary>
    /// Publisher company followed by a commercial company, through one of its users.
    /// </summary>
    public class CommercialCompanyPublisher : Entity
    {
        /// <summary>
        /// Id of the publisher.
        /// </summary>
        [Required]
        public string IdPublisher { get; set; }
        [ForeignKey("Company")]
        [Required]
        public string IdCommercialCompany { get; set; }
        [ForeignKey("User")]
        public string IdUser { get; set; }
    }
}
