/*
 * A JavaScript format entity with a name of up to 100 characters, free-text information and a demo
 * link.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class FormatJs : Entity
    {
        [Column(TypeName = "varchar(100)")]
        public string Name { get; set; }
        [Column(TypeName = "text")]
        public string Informations { get; set; }
        public string DemoLink { get; set; }
    }
}
