/*
 * An immutable id and name pair: the constructor sets both once and neither has a setter.
 */
namespace Biding.Database.Models
{
    public class GarraVoSiteCategory
    {
        public GarraVoSiteCategory(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }
        public string Name { get; }
    }
}
