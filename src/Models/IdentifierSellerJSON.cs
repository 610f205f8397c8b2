/*
 * A name and value pair stored as an Entity.
 */
namespace Biding.Database.Models
{
    public class IdentifierSellerJSON : Entity
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
