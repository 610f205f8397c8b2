namespace Biding.Database.DTO
{
    using Biding.Database.DTO;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Represents AdDisplayDTO.
    /// </summary>
    public class AdDisplayDTO : DTO
    {
        /// <summary>
        /// Represents AdDisplayDTO.Request.
        /// </summary>
        public struct Request
        {
            /// <summary>
            /// Represents AdDisplayDTO.Request.Administrator .
            /// </summary>
            public class Administrator : DTO
            {
                /// <summary>
                /// Gets or sets the IdSiteFormat.
                /// </summary>
                [Required]
                public string IdSiteFormat { get; set; }

                 /// <summary>
                /// Gets or sets the BidderCode.
                /// </summary>
                public string BidderCode { get; set; }

                /// <summary>
                /// Gets or sets the Cpm.
                /// </summary>
                public decimal Cpm { get; set; }

                /// <summary>
                /// Gets or sets the Currency.
                /// </summary>
                public string Currency { get; set; }

                /// <summary>
                /// Gets or sets the Width.
                /// </summary>
                public int Width { get; set; }

                /// <summary>
                /// Gets or sets the Height.
                /// </summary>
                public int Height { get; set; }

                /// <summary>
                /// Gets or sets the Mediatype.
                /// </summary>
                public string Mediatype { get; set; }

                /// <summary>
                /// Gets or sets the NetRevenue.
                /// </summary>
                public bool NetRevenue { get; set; }

                /// <summary>
                /// Gets or sets the Size.
                /// </summary>
                public string Size { get; set; }

                /// <summary>
                /// Gets or sets the StatusMessage.
                /// </summary>
                public string StatusMessage { get; set; }

                /// <summary>
                /// Gets or sets the NumberOfRequests.
                /// </summary>
                public int NumberOfRequests { get; set; }

                /// <summary>
                /// Gets or sets the NumberOfImpressions.
                /// </summary>
                public int NumberOfImpressions { get; set; }

                /// <summary>
                /// Gets or sets the Status.
                /// </summary>
                public string Status { get; set; }

                /// <summary>
                /// Gets or sets the Params.
                /// </summary>
                public string Params { get; set; }

                /// <summary>
                /// Gets or sets the AdId.
                /// </summary>
                public string AdId { get; set; }

                /// <summary>
                /// Gets or sets the AuctionId.
                /// </summary>
                public string AuctionId { get; set; }

                /// <summary>
                /// Gets or sets the AdUnitCode.
                /// </summary>
                public string AdUnitCode { get; set; }

                /// <summary>
                /// Gets or sets the Failed.
                /// </summary>
                public bool Failed { get; set; }

                /// <summary>
                /// Gets or sets the Archived.
                /// </summary>
                public bool archived { get; set; }

                /// <summary>
                /// Gets or sets the BidFloor.
                /// </summary>
                public decimal BidFloor { get; set; }
            }
        }
        /// <summary>
        /// Represents AdDisplayDTO.Result.
        /// </summary>
        public struct Result
        {
            /// <summary>
            /// Represents AdDisplayDTO.Result.Administrator .
            /// </summary>
            public class Administrator : DTO
            {
                /// <summary>
                /// Gets or sets the IdSiteFormat.
                /// </summary>
                public string IdSiteFormat { get; set; }

                /// <summary>
                /// Gets or sets the id siteName.
                /// </summary>
                public string siteName { get; set; }

                /// <summary>
                /// Gets or sets the id formatName.
                /// </summary>
                public string formatName { get; set; }

                /// <summary>
                /// Gets or sets the UnitPrice.
                /// </summary>
                public decimal UnitPrice { get; set; }

                /// <summary>
                /// Gets or sets the BidderCode.
                /// </summary>
                public string BidderCode { get; set; }

                /// <summary>
                /// Gets or sets the Cpm.
                /// </summary>
                public decimal Cpm { get; set; }

                /// <summary>
                /// Gets or sets the Currency.
                /// </summary>
                public string Currency { get; set; }

                /// <summary>
                /// Gets or sets the Width.
                /// </summary>
                public int Width { get; set; }

                /// <summary>
                /// Gets or sets the Height.
                /// </summary>
                public int Height { get; set; }

                /// <summary>
                /// Gets or sets the Mediatype.
                /// </summary>
                public string Mediatype { get; set; }

                /// <summary>
                /// Gets or sets the NetRevenue.
                /// </summary>
                public bool NetRevenue { get; set; }

                /// <summary>
                /// Gets or sets the Size.
                /// </summary>
                public string Size { get; set; }

                /// <summary>
                /// Gets or sets the NumberOfRequests.
                /// </summary>
                public int NumberOfRequests { get; set; }

                /// <summary>
                /// Gets or sets the NumberOfImpressions.
                /// </summary>
                public int NumberOfImpressions { get; set; }

                /// <summary>
                /// Gets or sets the StatusMessage.
                /// </summary>
                public string StatusMessage { get; set; }

                /// <summary>
                /// Gets or sets the Status.
                /// </summary>
                public string Status { get; set; }

                /// <summary>
                /// Gets or sets the Params.
                /// </summary>
                public string Params { get; set; }

                /// <summary>
                /// Gets or sets the AdId.
                /// </summary>
                public string AdId { get; set; }

                /// <summary>
                /// Gets or sets the AuctionId.
                /// </summary>
                public string AuctionId { get; set; }

                /// <summary>
                /// Gets or sets the AdUnitCode.
                /// </summary>
                public string AdUnitCode { get; set; }

                /// <summary>
                /// Gets or sets the Failed.
                /// </summary>
                public bool Failed { get; set; }

                /// <summary>
                /// Gets or sets the Archived.
                /// </summary>
                public bool Archived { get; set; }

                /// <summary>
                /// Gets or sets the BidFloor.
                /// </summary>
                public decimal BidFloor { get; set; }
            }
        }
    }
}
