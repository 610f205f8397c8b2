/*
 * Entity row for an alert, with a code, a message in a text column, and the id and name of the
 * entity it concerns.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class Alert : Entity
    {
        public string Code { get; set; }
        [Column(TypeName = "text")]
        public string Message { get; set; }
        public string IdEntity { get; set; }
        public string NameEntity { get; set; }
    }
}
