/*
 * Pairs a size with a GarraVo format name id; only the size id is declared as a foreign key.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class GarraVoFormatNameSize : Entity
    {
        [ForeignKey("Size")]
        public string IdSize { get; set; }
        public string IdGarraVoFormatName { get; set; }
    }
}
