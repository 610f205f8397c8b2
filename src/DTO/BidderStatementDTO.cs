namespace Biding.Database.DTO
{
    using System;
    using Biding.Database.DTO;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Represents BidderStatementDTO.
    /// </summary>
    public class BidderStatementDTO : DTO
    {
        /// <summary>
        /// Represents a constructor for BidderStatementDTO.
        /// </summary>
        public BidderStatementDTO()
        {

        }

        /// <summary>
        /// Represents BidderStatementDTO.Request.
        /// </summary>
        public struct Request
        {
            /// <summary>
            /// Represents BidderStatementDTO.Request.Administrator.
            /// </summary>
            public class Administrator : DTO
            {
                 /// <summary>
                /// Gets or sets the id bidder.
                /// </summary>
                public string IdBidder { get; set; }

                /// <summary>
                /// Gets or sets the bidder Name.
                /// </summary>
                public string BidderName { get; set; }

                /// <summary>
                /// Gets or sets the id advertiser.
                /// </summary>
                public string IdAdvertiser { get; set; }

                /// <summary>
                /// Gets or sets the Advertiser Name.
                /// </summary>
                public string AdvertiserName { get; set; }

                /// <summary>
                /// Gets or sets the site id.
                /// </summary>
                public string IdSite { get; set; }

                /// <summary>
                /// Gets or sets the site name.
                /// </summary>
                public string SiteName { get; set; }

                /// <summary>
                /// Gets or sets the Day.
                /// </summary>
                public DateTime Day { get; set; }

                /// <summary>
                /// Gets or sets the Impressions sent to the bidder.
                /// </summary>
                public long BidderImpressions { get; set; }

                /// <summary>
                /// Gets or sets the Impressions sent to the platform.
                /// </summary>
                public long EvlaVoImpressions { get; set; }

                /// <summary>
                /// Gets or sets the Difference between the bidder impressions and the platform impressions.
                /// </summary>
                public decimal ImpressionsDifference { get; set; }

                /// <summary>
                /// Gets or sets the Net Revenu - EURO - for advertiser.
                /// </summary>
                public decimal BidderCANetEuros { get; set; }

                /// <summary>
                /// Gets or sets the Net Income - DOLLARS - for advertiser.
                /// </summary>
                public decimal BidderCANetDollars { get; set; }

                /// <summary>
                /// Gets or sets Net Income - EUROS - for Dev.
                /// </summary>
                public decimal EvlaVoCANetEuros { get; set; }

                /// <summary>
                /// Gets or sets the Net Revenu - DOLLARS - for Dev.
                /// </summary>
                public decimal EvlaVoCANetDollars { get; set; }

                /// <summary>
                /// Gets or sets the Difference between the revenue of Bidder and evlavo.
                /// </summary>
                public decimal CANetDifference { get; set; }

                /// <summary>
                /// Gets or sets the Net Revenu - EURO - for Publisher.
                /// </summary>
                public decimal PublisherRevenuNetEuros { get; set; }

                /// <summary>
                /// Gets or sets the Net Revenu - DOLLARS - for Publisher.
                /// </summary>
                public decimal PublisherRevenuNetDollars { get; set; }

                /// <summary>
                /// Gets or sets the Net Revenu - EURO - for dev to publisher.
                /// </summary>
                public decimal EvlaVoRevenuNetEuros { get; set; }

                /// <summary>
                /// Gets or sets the Net Revenu - DOLLARS - for dev to publisher.
                /// </summary>
                public decimal EvlaVoRevenuNetDollars { get; set; }
            }
        }

        /// <summary>
        /// Represents BidderStatementDTO.Result.
        /// </summary>
        public struct Result
        {
            /// <summary>
            /// Represents BidderStatementDTO.Result.Administrator.
            /// </summary>
            public class Administrator : DTO
            {
                /// <summary>
                /// Gets or sets the id bidder.
                /// </summary>
                public string IdBidder { get; set; }

                /// <summary>
                /// Gets or sets the bidder Name.
                /// </summary>
                public string BidderName { get; set; }

                /// <summary>
                /// Gets or sets the id advertiser.
                /// </summary>
                public string IdAdvertiser { get; set; }

                /// <summary>
                /// Gets or sets the Advertiser Name.
                /// </summary>
                public string AdvertiserName { get; set; }

                /// <summary>
                /// Gets or sets the site id.
                /// </summary>
                public string IdSite { get; set; }

                /// <summary>
                /// Gets or sets the site name.
                /// </summary>
                public string SiteName { get; set; }

                /// <summary>
                /// Gets or sets the Day.
                /// </summary>
                public DateTime Day { get; set; }

                /// <summary>
                /// Gets or sets the Impressions sent to the bidder.
                /// </summary>
                public long BidderImpressions { get; set; }

                /// <summary>
                /// Gets or sets the Impressions sent to the platform.
                /// </summary>
                public long EvlaVoImpressions { get; set; }

                /// <summary>
                /// Gets or sets the Difference between the bidder impressions and the platform impressions.
                /// </summary>
                public decimal ImpressionsDifference { get; set; }

                /// <summary>
                /// Gets or sets the Net Revenu - EURO - for advertiser.
                /// </summary>
                public decimal BidderCANetEuros { get; set; }

                /// <summary>
                /// Gets or sets the Net Income - DOLLARS - for advertiser.
                /// </summary>
                public decimal BidderCANetDollars { get; set; }

                /// <summary>
                /// Gets or sets Net Income - EUROS - for Dev.
                /// </summary>
                public decimal EvlaVoCANetEuros { get; set; }

                /// <summary>
                /// Gets or sets the Net Revenu - DOLLARS - for Dev.
                /// </summary>
                public decimal EvlaVoCANetDollars { get; set; }

                /// <summary>
                /// Gets or sets the Difference between the revenue of Bidder and evlavo.
                /// </summary>
                public decimal CANetDifference { get; set; }

                /// <summary>
                /// Gets or sets the Net Revenu - EURO - for Publisher.
                /// </summary>
                public decimal PublisherRevenuNetEuros { get; set; }

                /// <summary>
                /// Gets or sets the Net Revenu - DOLLARS - for Publisher.
                /// </summary>
                public decimal PublisherRevenuNetDollars { get; set; }

                /// <summary>
                /// Gets or sets the Net Revenu - EURO - for dev to publisher.
                /// </summary>
                public decimal EvlaVoRevenuNetEuros { get; set; }

                /// <summary>
                /// Gets or sets the Net Revenu - DOLLARS - for dev to publisher.
                /// </summary>
                public decimal EvlaVoRevenuNetDollars { get; set; }
            }
        }
    }
}
