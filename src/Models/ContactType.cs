/*
 * Entity row naming a contact type, up to 50 characters.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class ContactType : Entity
    {
        [Column(TypeName = "varchar(50)")]
        public string Name { get; set; }
    }
}
