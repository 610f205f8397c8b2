/*
 * Nests Request and Result structs, each wrapping its own Administrator class that derives from
 * DTO and carries an Id and a Name; the two Administrator classes are separate types.
 */
namespace Biding.Database.DTO
{
    public class GarraVoFormatNameDTO
    {
        public struct Request
        {
            public class Administrator : DTO
            {
                public string Id { get; set; }

                public string Name { get; set; }

            }
        }
        public struct Result
        {
            public class Administrator : DTO
            {
                public string Id { get; set; }

                public string Name { get; set; }
            }
        }
    }
}
