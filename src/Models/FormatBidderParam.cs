/*
 * Links a required format to an optional bidder parameter and stores that pairing's parameter tags
 * and value as unbounded text.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class FormatBidderParam : Entity
    {
        [ForeignKey("Format")]
        [Required]
        public string IdFormat { get; set; }
        [ForeignKey("BidderParam")]
        public string IdBidderParam { get; set; }
        [Column(TypeName = "text")]
        public string ParameterTags { get; set; }
        [Column(TypeName = "text")]
        public string Value { get; set; }
    }
}
