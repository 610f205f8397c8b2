/*
 * Entity row for a commercial that must belong to a company. It carries an active flag, a margin
 * percentage and a RecordType from the DTO namespace; the company object and the names are held in
 * memory only.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Biding.Database.Models.Dtos;

namespace Biding.Database.Models
{
    public class Commercial : Entity
    {
        [ForeignKey("Company")]
        [Required]
        public string IdCompany { get; set; }

        public bool Active { get; set; }

        public decimal MargePercentage { get; set; }

        public RecordType RecordType { get; set; }

        /// <summary>
        /// Read in memory only; not mapped, so it stays null unless set.
        /// </summary>
        [NotMapped]
        public Company Company { get; set; }

        [NotMapped]
        public string CountryName { get; set; }

        [NotMapped]
        public string CompanyName { get; set; }

        [NotMapped]
        public string ParentCompanyName { get; set; }
    }
}
