using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    /// <summary>
    /// Advertiser behind an ad display; both ids are required.
    /// </summary>
    public class InternalAdvertiser : Entity
    {
        [ForeignKey("AdDisplay")]
        [Required]
        public string IdAd { get; set; }
        [ForeignKey("Advertiser")]
        [Required]
        public string IdAdvertiser { get; set; }
    }
}
