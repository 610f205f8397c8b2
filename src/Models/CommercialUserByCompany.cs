using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    /// <summary>
    /// Commercial user assigned to a company; both ids are required.
    /// </summary>
    public class CommercialUserByCompany : Entity
    {
        [ForeignKey("Company")]
        [Required]
        public string IdCompany { get; set; }
        [ForeignKey("User")]
        [Required]
        public string IdUser { get; set; }
    }
}
