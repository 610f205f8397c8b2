/*
 * A payment method entity with a name of up to 100 characters.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class PaymentMethod : Entity
    {
        [Column(TypeName = "varchar(100)")]
        public string Name { get; set; }
    }
}
