/*
 * Entity row holding a Count of tag requests for one site format.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class AggregatedTagRequest : Entity
    {
        [ForeignKey("SiteFormat")]
        public string IdSiteFormat { get; set; }

        public int Count { get; set; }
    }
}
