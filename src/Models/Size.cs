/*
 * An ad size given as an integer width and height.
 */
namespace Biding.Database.Models
{
    public class Size : Entity
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
