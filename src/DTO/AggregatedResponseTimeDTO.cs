namespace Biding.Database.DTO
{
    using Biding.Database.DTO;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Represents an AggregatedResponseTimeDTO.
    /// </summary>
    public class AggregatedResponseTimeDTO : DTO
    {
        /// <summary>
        /// The request side holds no fields; it keeps the Request/Result pairing used by the other
        /// DTOs.
        /// </summary>
        public struct Request
        {
            public class Administrator : DTO
            {

            }

        }

        /// <summary>
        /// One row per bidder code and site.
        /// </summary>
        public struct Result
        {
            /// <summary>
            /// Represents an AggregatedResponseTimeDTO.Result.Administrator.
            /// </summary>
            public class Administrator : DTO
            {   
                /// <summary>
                /// Gets or sets the bidder code.
                /// </summary>
                public string BidderCode { get; set; }

                /// <summary>
                /// Gets or sets the IdSite code.
                /// </summary>
                public string IdSite{ get; set; }

                /// <summary>
                /// Gets or sets the siteName.
                /// </summary>
                public string SiteName { get; set; }

                /// <summary>
                /// Gets or sets the averages bid times.
                /// </summary>
                public decimal Delay{ get; set; }
            }
        }
    }
}
