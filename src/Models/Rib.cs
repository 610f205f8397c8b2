/*
 * Holds bank details for a company: IBAN, BIC, CodeBanque, CodeGuichet, NumeroCompte, Cle,
 * Domiciliation and NomTitulaire.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class Rib : Entity
    {
        [ForeignKey("Company")]
        public string IdCompany { get; set; }
        /// <summary>
        /// Each string maps to a varchar of fixed maximum length, from 2 characters for Cle up to
        /// 150 for NomTitulaire, so a longer value does not fit its column.
        /// </summary>
        [Column(TypeName = "varchar(50)")]
        public string IBAN { get; set; }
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
