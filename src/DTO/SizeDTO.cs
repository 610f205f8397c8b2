/*
 * Describes a size as an integer height and width, with one administrator request shape and three
 * result shapes with identical members.
 */
namespace Biding.Database.DTO
{
    public class SizeDTO : DTO
    {
        public struct Request
        {
            public class Administrator : DTO
            {
                /// <summary>
                /// Plain int with no range attribute, so zero or negative dimensions are not
                /// rejected here.
                /// </summary>
                public int Height { get; set; }

                public int Width { get; set; }
            }
        }

        public struct Result
        {
            public class Publisher : DTO
            {
                public int Height { get; set; }
                public int Width { get; set; }
            }

            public class Commercial : DTO
            {
                public int Height { get; set; }
                public int Width { get; set; }
            }

            public class Administrator : DTO
            {
                public int Height { get; set; }
                public int Width { get; set; }
            }
        }
    }
}
