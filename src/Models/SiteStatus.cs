/*
 * A named site status stored as an Entity.
 */
namespace Biding.Database.Models
{
    public class SiteStatus : Entity
    {
        public string Name { get; set; }
    }
}
