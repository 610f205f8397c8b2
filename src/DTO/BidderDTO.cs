namespace Biding.Database.DTO
{
    using Biding.Database.DTO;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    /// <summary>
    /// Represents a BidderDTO.
    /// </summary>
    public class BidderDTO : DTO
    {
        /// <summary>
        /// Empty constructor; all members keep their defaults (null strings, 0 margin, Active
        /// false).
        /// </summary>
        public BidderDTO()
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
                /// Gets or sets the tag model.
                /// </summary>
                [Column(TypeName = "text")]
                public string TagModel { get; set; }
                
                /// <summary>
                /// Gets or sets the Prebid adapter.
                /// </summary>
                [Column(TypeName = "varchar(100)")]
                public string PrebidName { get; set; }

                /// <summary>
                /// Unlike Company, this is not marked Required, so a bidder request may carry no
                /// advertiser id.
                /// </summary>
                public string IdAdvertiser { get; set; }

                /// <summary>
                /// Gets or sets commercial company id.
                /// </summary>
                [Required]
                public CompanyDTO.Request.Administrator Company { get; set; }


                /// <summary>
                /// Gets or sets margin percentage.
                /// </summary>
                public decimal MargePercentage { get; set; }

                /// <summary>
                /// Gets a bool value on whether or not the bidder should be considered for an auction.
                /// </summary>
                public bool Active { get; set; }

                /// <summary>
                /// Gets or sets the ads.txt content of this bidder. .
                /// </summary>
                public string AdsTxtContent { get; set; }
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
                /// Gets or sets the tag model.
                /// </summary>
                [Column(TypeName = "text")]
                public string TagModel { get; set; }
                
                /// <summary>
                /// Gets or sets the Prebid adapter.
                /// </summary>
                [Column(TypeName = "varchar(100)")]
                public string PrebidName { get; set; }

                /// <summary>
                /// Gets or sets the company name.
                /// </summary>
                public string CompanyName { get; set; }
                
                /// <summary>
                /// Gets or sets Advertiser company name.
                /// </summary>
                public string ParentCompanyName { get; set; }

                /// <summary>
                /// Gets or sets Country company name.
                /// </summary>
                public string CountryName { get; set; }

                /// <summary>
                /// Gets or sets the company.
                /// </summary>
                public CompanyDTO.Result.Administrator Company { get; set; }

                /// <summary>
                /// The advertiser id and name are returned as flat fields next to the nested
                /// Company, so clients can show them without walking the company graph.
                /// </summary>
                public string IdAdvertiser { get; set; }

                /// <summary>
                /// The name is filled at read time and has no counterpart in the request.
                /// </summary>
                public string AdvertiserName { get; set; }


                /// <summary>
                /// Gets or sets margin percentage.
                /// </summary>
                public decimal MargePercentage { get; set; }

                /// <summary>
                /// Gets a bool value on whether or not the bidder should be considered for an auction.
                /// </summary>
                public bool Active { get; set; }

                /// <summary>
                /// Gets or sets the ads.txt content of this bidder. .
                /// </summary>
                public string AdsTxtContent { get; set; }
            }
        }
    }
}
