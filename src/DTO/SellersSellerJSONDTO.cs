/*
 * Describes one seller entry for administrators in Request and Result shapes with the same
 * members. Only the result serializes SellerType by its enum name.
 */
using Biding.Database.Enumerations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Biding.Database.DTO
{
    public class SellersSellerJSONDTO : DTO
    {
        public struct Request
        {
            public class Administrator : DTO
            {
                public string SellerId { get; set; }
                /// <summary>
                /// An int rather than a bool, so the flag travels in JSON as a number, not true or
                /// false. IsPassthrough follows the same rule.
                /// </summary>
                public int IsConfidential { get; set; }
                public SellerTypeEnum SellerType { get; set; }
                public int IsPassthrough { get; set; }
                public string Name { get; set; }
                public string Domain { get; set; }
                public string Comment { get; set; }
                public string Ext { get; set; }

            }
        }
        public struct Result
        {
            public class Administrator : DTO
            {
                public string SellerId { get; set; }
                public int IsConfidential { get; set; }

                /// <summary>
                /// Newtonsoft writes this enum as its member name. The request property has no
                /// converter, so its form follows the serializer's default settings.
                /// </summary>
                [JsonConverter(typeof(StringEnumConverter))]
                public SellerTypeEnum SellerType { get; set; }
                public int IsPassthrough { get; set; }
                public string Name { get; set; }
                public string Domain { get; set; }
                public string Comment { get; set; }
                public string Ext { get; set; }
            }
        }
    }
}
