/*
 * Pairs a format with a size and records the GarraVo format name id for that pairing.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class FormatSize : Entity
    {
        [ForeignKey("Format")]
        public string IdFormat { get; set; }
        [ForeignKey("Size")]
        public string IdSize { get; set; }
        public string IdGarraVoFormatName { get; set; }
    }
}
