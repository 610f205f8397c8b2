/*
 * Links a user to a company; both ids are required foreign keys, so a user with several companies
 * needs one row per company.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class UserCompany : Entity
    {
        [ForeignKey("User")]
        [Required]
        public string IdUser { get; set; }
        [ForeignKey("Company")]
        [Required]
        public string IdCompany { get; set; }
    }
}
