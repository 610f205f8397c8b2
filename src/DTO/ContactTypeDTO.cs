/*
 * Names a contact type, with the name stored as varchar(50).
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.DTO
{
    public class ContactTypeDTO : DTO
    {
        [Column(TypeName = "varchar(50)")]
        public string Name { get; set; }

        public ContactTypeDTO() : base()
        {

        }
    }
}
