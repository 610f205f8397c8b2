namespace Biding.Database.DTO
{
    using Biding.Database.DTO;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Represents a BidderSiteDTO.
    /// </summary>
    public class BidderSiteDTO : DTO
    {
        /// <summary>
        /// Empty constructor; Active defaults to false, so a bidder-site link built without setting
        /// it starts inactive.
        /// </summary>
        public BidderSiteDTO()
        {

        } 

        /// <summary>
        /// Represents a struct for Request.
        /// </summary>
        public struct Request
        {
            /// <summary>
            /// Represents a Request for administrators.
            /// </summary>
            public class Administrator : DTO
            {
                /// <summary>
                /// Gets or sets the site id.
                /// </summary>
                public string IdSite { get; set; }

                /// <summary>
                /// Gets or sets the bidder id.
                /// </summary>
                public string IdBidder { get; set; }

                /// <summary>
                /// Gets or sets a value indicating whether the bidder is active on the site.
                /// </summary>
                public bool Active { get; set; }
            }
        }

        /// <summary>
        /// Represents a struct for Results.
        /// </summary>
        public struct Result
        {
            /// <summary>
            /// Represents a Result for administrators.
            /// </summary>
            public class Administrator : DTO
            {
                /// <summary>
                /// Gets or sets the site id.
                /// </summary>
                public string IdSite { get; set; }

                /// <summary>
                /// Gets or sets the site name.
                /// </summary>
                public string SiteName { get; set; }

                /// <summary>
                /// Gets or sets the bidder id.
                /// </summary>
                public string IdBidder { get; set; }

                /// <summary>
                /// Gets or sets the bidder name.
                /// </summary>
                public string BidderName { get; set; }

                /// <summary>
                /// Gets or sets a value indicating whether the bidder is active on the site.
                /// </summary>
                public bool Active { get; set; }
            }
        }
    }
}
