
/*
 * Name-only lookup for format type. The outer class is a plain container, and its nested Request
 * and Result derive from DTO.
 */
namespace Biding.Database.DTO
{
    public class FormatTypeDTO
    {
        public FormatTypeDTO()
        {

        }

        /// <summary>
        /// No validation applies, so an empty or null Name is accepted.
        /// </summary>
        public class Request : DTO
        {
            public string Name { get; set; }
        }

        public class Result : DTO
        {
            public string Name { get; set; }
        }
    }
}
