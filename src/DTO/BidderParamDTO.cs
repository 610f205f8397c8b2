namespace Biding.Database.DTO
{
    using System;
    using Biding.Database.DTO;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    /// <summary>
    /// Represents a BidderParemtersDTO.
    /// </summary>
    public class BidderParamDTO
    {
        /// <summary>
        /// BidderParamDTO does not derive from DTO itself; only its nested profile classes do.
        /// </summary>
        public BidderParamDTO()
        { }

        /// <summary>
        /// Request variants by caller role. Publisher and Commercial are empty, so only
        /// Administrator carries parameter data.
        /// </summary>
        public struct Request
        {
            /// <summary>
            /// Represents a Request for publisher.
            /// </summary>
            public class Publisher : DTO
            {
                /// <summary>
                /// Empty; this role has no settable fields yet, and any request of this type maps
                /// to an object with no data.
                /// </summary>
                public Publisher()
                {

                }
            }

            /// <summary>
            /// Represents a Request for commercials.
            /// </summary>
            public class Commercial : DTO
            {
                /// <summary>
                /// Empty, like Publisher.
                /// </summary>
                public Commercial()
                {

                }
            }

            /// <summary>
            /// Represents a Request for administrators.
            /// </summary>
            public class Administrator : DTO
            {
                /// <summary>
                /// Gets or sets the bidder id.
                /// </summary>
                [ForeignKey("Bidder")]
                [Required]
                public string IdBidder { get; set; }

                /// <summary>
                /// Gets or sets the site id.
                /// </summary>
                [ForeignKey("Site")]
                public string IdSite { get; set; }

                /// <summary>
                /// Gets or sets the ids site of GalnoRel.
                /// </summary>
                public string IdGarraVoSite{ get; set; }


                /// <summary>
                /// Gets or sets the advertiser id.
                /// </summary>
                [ForeignKey("Advertiser")]
                public string IdAdvertiser { get; set; }


                /// <summary>
                /// Gets or sets the ids format of GalnoRel.
                /// </summary>
                public string IdGarraVoFormatName{ get; set; }

                /// <summary>
                /// Gets or sets the Param that is the right value for the format.
                /// </summary>
                public string Param { get; set; }

                /// <summary>
                /// Gets or sets the default value of demand type (Single Advertiser = 0, Open Market = 1).
                /// </summary>
                public int DemandType { get; set; }

                /// <summary>
                /// Gets or sets the Format URL.
                /// </summary>
                public string IdFormatDiffusion { get; set; }

                /// <summary>
                /// Gets or sets the Height. 
                /// </summary>
                public decimal Height { get; set; }

                /// <summary>
                /// Gets or sets the Width. 
                /// </summary>
                public decimal Width { get; set; }

                /// <summary>
                /// Gets a bool value on whether or not the bidder should be considered for an auction.
                /// </summary>
                public bool Active { get; set; }
            }
        }

        /// <summary>
        /// Result variants by role, in the same layout as Request.
        /// </summary>
        public struct Result
        {
            /// <summary>
            /// Represents a Result for publisher.
            /// </summary>
            public class Publisher : DTO
            {
                /// <summary>
                /// Empty result type for publishers.
                /// </summary>
                public Publisher()
                {

                }
            }

            /// <summary>
            /// Represents a Result for commercials.
            /// </summary>
            public class Commercial : DTO
            {
                /// <summary>
                /// Empty result type for commercials.
                /// </summary>
                public Commercial()
                {

                }
            }

            /// <summary>
            /// Represents a Result for administrators.
            /// </summary>
            public class Administrator : DTO
            {
                /// <summary>
                /// Only IdBidder is Required on the request side, so IdSite, IdAdvertiser and their
                /// names below may be null in a result.
                /// </summary>
                public string IdBidder { get; set; }

                /// <summary>
                /// Display name filled on read; no request field matches it.
                /// </summary>
                public string BidderName { get; set; }

                public string IdSite { get; set; }

                /// <summary>
                /// Site and advertiser names are returned alongside their ids, so clients need no
                /// second lookup.
                /// </summary>
                public string SiteName { get; set; }

                /// <summary>
                /// IdSiteFormat appears only in the result; the request has no matching field, so
                /// it cannot be set through this DTO.
                /// </summary>
                public string IdSiteFormat { get; set; }

                public string IdAdvertiser { get; set; }

                public string AdvertiserName { get; set; }
                
                /// <summary>
                /// Gets or sets the ids format of GalnoRel.
                /// </summary>
                public string IdGarraVoFormatName{ get; set; }

                /// <summary>
                /// Gets or sets the format of GalnoRel.
                /// </summary>
                public GarraVoFormatNameDTO.Result.Administrator GarraVoFormatName{ get; set; }


                /// <summary>
                /// Gets or sets the Param that is the right value for the format.
                /// </summary>
                public string Param { get; set; }



                /// <summary>
                /// Gets or sets the Format URL.
                /// </summary>
                public string IdFormatDiffusion { get; set; }

                /// <summary>
                /// Represents a FormatDiffusionDTO.Result.
                /// </summary>
                public FormatDiffusionDTO.Result FormatDiffusion { get; set; }

                /// <summary>
                /// Gets or sets the Height. 
                /// </summary>
                public decimal Height { get; set; }

                /// <summary>
                /// Gets or sets the Width. 
                /// </summary>
                public decimal Width { get; set; }

                /// <summary>
                /// Gets a bool value on whether or not the bidder should be considered for an auction.
                /// </summary>
                public bool Active { get; set; }

            }
        }


    }
}
