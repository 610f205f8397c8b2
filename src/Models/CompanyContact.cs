/*
 * Join row linking a company to a contact; both keys are required, so a row cannot be saved with
 * either one missing.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class CompanyContact : Entity
    {
        [ForeignKey("Company")]
        [Required]
        public string IdCompany { get; set; }

        [ForeignKey("Contact")]
        [Required]
        public string IdContact { get; set; }
    }
}
