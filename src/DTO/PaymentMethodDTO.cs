/*
 * Name-only lookup for payment methods; only the Request shape validates the name. CompanyDTO
 * links payment methods through IdPaymentMethod and PaymentMethodDTO.Result.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.DTO
{
    public class PaymentMethodDTO
    {
        public PaymentMethodDTO()
        {

        }

        public class Request : DTO
        {
            /// <summary>
            /// The 100-character StringLength matches the varchar(100) column, so a name that
            /// passes validation fits the column.
            /// </summary>
            [Column(TypeName = "varchar(100)")]
            [StringLength(100, ErrorMessage = "Le nom ne doit pas dépasser 100 caractères")]
            [Required(ErrorMessage = "Veuillez saisir le nom")]
            public string Name { get; set; }
        }

        /// <summary>
        /// The Result shape has no validation attributes.
        /// </summary>
        public class Result : DTO
        {
            [Column(TypeName = "varchar(100)")]
            public string Name { get; set; }
        }
    }
}
