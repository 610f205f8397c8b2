/*
 * Holds the application-wide settings, split by role. The Administrator shapes carry both exchange
 * rates, the CMP and the default margin. The Publisher result exposes only CMP, and the Publisher
 * request carries nothing beyond the base DTO fields.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.DTO
{
    public class ParameterDTO
    {
        public ParameterDTO()
        {

        }

        public struct Request
        {
            public class Administrator : DTO
            {
                /// <summary>
                /// The two rates are stored separately, and nothing here keeps one the reciprocal
                /// of the other.
                /// </summary>
                public decimal DollarToEuroExchangeRate { get; set; }
                public decimal EuroToDollarExchangeRate { get; set; }
                public string CMP { get; set; }
                /// <summary>
                /// DefaultMargePercentage is a decimal whose scale, fraction or whole percent, is
                /// set by whatever code uses it.
                /// </summary>
                public decimal DefaultMargePercentage { get; set; }
            }

            /// <summary>
            /// Publisher input is empty, so a publisher cannot change any setting through it.
            /// </summary>
            public class Publisher : DTO
            {

            }
        }

        public struct Result
        {
            public class Administrator : DTO
            {
                public decimal DollarToEuroExchangeRate { get; set; }
                public decimal EuroToDollarExchangeRate { get; set; }
                public string CMP { get; set; }
                public decimal DefaultMargePercentage { get; set; }
            }

            public class Publisher : DTO
            {
                /// <summary>
                /// CMP is the only setting returned to publishers.
                /// </summary>
                public string CMP { get; set; }
            }
        }
    }
}
