/*
 * Stores a named value for the administrator, as a generic name and value pair of strings. The
 * Request and Result shapes have the same fields, and Id and timestamps come from DTO.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.DTO
{
    public class IdentifierSellerJSONDTO : DTO
    {
        public IdentifierSellerJSONDTO() : base()
        {

        }

        public struct Request
        {
            public class Administrator : DTO
            {
                /// <summary>
                /// Name and Value are both unconstrained strings; no rule here stops the same name
                /// from being used twice.
                /// </summary>
                public string Name { get; set; }
                public string Value { get; set; }
            }
        }

        public struct Result
        {
            public class Administrator : DTO
            {
                public string Name { get; set; }
                public string Value { get; set; }
            }
        }
    }
}
