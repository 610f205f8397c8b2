/*
 * Holds one company's bank account details. Each text field maps to a fixed-width varchar column,
 * and ForeignKey ties IdCompany to a navigation named Company.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.DTO
{
    public class RibDTO : DTO
    {
        [ForeignKey("Company")]
        public string IdCompany { get; set; }

        [Column(TypeName = "varchar(50)")]
        public string IBAN { get; set; }

        /// <summary>
        /// varchar(11) fits the longest BIC form of 11 characters, and 8-character codes also fit.
        /// </summary>
        [Column(TypeName = "varchar(11)")]
        public string BIC { get; set; }

        [Column(TypeName = "varchar(5)")]
        public string CodeBanque { get; set; }

        [Column(TypeName = "varchar(5)")]
        public string CodeGuichet { get; set; }

        [Column(TypeName = "varchar(21)")]
        public string NumeroCompte { get; set; }

        [Column(TypeName = "varchar(2)")]
        public string Cle { get; set; }

        [Column(TypeName = "varchar(100)")]
        public string Domiciliation { get; set; }

        [Column(TypeName = "varchar(150)")]
        public string NomTitulaire { get; set; }
    }
}
