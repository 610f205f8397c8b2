/*
 * Entity row for a company with a required name of up to 100 characters, address and registration
 * fields of fixed varchar lengths, payment terms, a country and a TVA flag. The commercial,
 * publisher and user list objects are held in memory only.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class Company : Entity
    {
        /// <summary>
        /// Keyed to the Company type itself, so the parent is another row of this same table.
        /// </summary>
        [ForeignKey("Company")]
        public string IdParentCompany { get; set; }

        [ForeignKey("Country")]
        public string IdCountry { get; set; }

        [Column(TypeName = "varchar(100)")]
        [Required]
        public string Name { get; set; }
        [Column(TypeName = "varchar(200)")]
        public string Address1 { get; set; }
        [Column(TypeName = "varchar(200)")]
        public string Address2 { get; set; }
        [Column(TypeName = "varchar(200)")]
        public string Address3 { get; set; }
        [Column(TypeName = "varchar(50)")]
        public string PostalCode { get; set; }
        [Column(TypeName = "varchar(100)")]
        public string City { get; set; }
        [Column(TypeName = "varchar(50)")]
        public string SIREN { get; set; }
        [Column(TypeName = "varchar(50)")]
        public string SIRET { get; set; }
        [Column(TypeName = "varchar(100)")]
        public string NumeroTVA { get; set; }
        /// <summary>
        /// This column type applies to Status below despite the blank line, capping it at 50
        /// characters.
        /// </summary>
        [Column(TypeName = "varchar(50)")]

        public string Status { get; set; }
        public int PaymentPeriod { get; set; }
        [ForeignKey("PaymentMethod")]
        public string IdPaymentMethod { get; set; }
        public bool TVA { get; set; }
        /// <summary>
        /// There is no foreign key attribute here; CompanyType is a NotMapped class, so there is no
        /// table to point at.
        /// </summary>
        public string IdCompanyType { get; set; }
        /// <summary>
        /// Related rows read in memory only; not mapped, so they stay null unless set.
        /// </summary>
        [NotMapped]
        public Commercial Commercial { get; set; }
        [NotMapped]
        public Publisher Publisher { get; set; }
        [NotMapped]
        public List<User> Users { get; set; }
    }
}
