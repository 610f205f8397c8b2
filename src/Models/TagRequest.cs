/*
 * Stores an integer Count against one site format id.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class TagRequest : Entity
    {
        [ForeignKey("SiteFormat")]
        public string IdSiteFormat { get; set; }
        public int Count { get; set; }
    }
}
