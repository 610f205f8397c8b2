/*
 * A named site prospect status stored as an Entity.
 */
namespace Biding.Database.Models
{
    public class SiteProspectStatus : Entity
    {
        public string Name { get; set; }
    }
}
