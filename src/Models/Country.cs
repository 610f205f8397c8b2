/*
 * Entity row for a country with a name and a French name of up to 200 characters each, and ISO
 * codes limited to 2 and 3 characters.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class Country : Entity
    {
        [Column(TypeName = "varchar(200)")]
        public string Name { get; set; }
        [Column(TypeName = "varchar(200)")]
        public string FrenchName { get; set; }
        [Column(TypeName = "varchar(2)")]
        public string Alpha2ISOCode { get; set; }
        [Column(TypeName = "varchar(3)")]
        public string Alpha3ISOCode { get; set; }
    }
}
