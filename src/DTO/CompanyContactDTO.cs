namespace Biding.Database.DTO
{
    using Biding.Database.DTO;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Represents a company contact join table.
    /// </summary>
    public class CompanyContactDTO : DTO
    {
        /// <summary>
        /// Gets or sets the company id.
        /// </summary>
        [ForeignKey("Company")]
        [Required]
        public string IdCompany { get; set; }

        /// <summary>
        /// Gets or sets the contact id.
        /// </summary>
        [ForeignKey("Contact")]
        [Required]
        public string IdContact { get; set; }
    }
}
