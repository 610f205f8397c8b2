/*
 * Pairs a required site format with a size and records the GarraVo format name id for that
 * pairing.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class SiteFormatSize : Entity
    {
        [ForeignKey("SiteFormat")]
        [Required]
        public string IdSiteFormat { get; set; }
        [ForeignKey("Size")]
        public string IdSize { get; set; }
        public string IdGarraVoFormatName { get; set; }
    }
}
