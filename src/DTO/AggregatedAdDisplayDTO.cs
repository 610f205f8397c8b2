namespace Biding.Database.DTO
{
    using System;
    using Biding.Database.DTO;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    /// <summary>
    /// Represents a domain AggregatedAdDisplayDTO.
    /// </summary>
    public class AggregatedAdDisplayDTO
    {
        /// <summary>
        /// Represent Request for presentation layer
        /// </summary>
        public struct Request
        {
            /// <summary>
            /// Administrator user profile request.
            /// </summary>
            public class Administrator : DTO
            {
                /// <summary>
                /// Gets or sets the id site format. NOT NULL.
                /// </summary>
                [Required]
                public string IdSiteFormat { get; set; }

                /// <summary>
                /// Gets or sets the site name.
                /// </summary>
                [NotMapped]
                public string SiteName { get; set; }

                /// <summary>
                /// Gets or sets the format name.
                /// </summary>
                [NotMapped]
                public string FormatName { get; set; }

                /// <summary>
                /// Gets or sets the id commercial. NOT NULL.
                /// </summary>
                public string IdCommercial { get; set; }

                /// <summary>
                /// Gets or sets the id advertiser. NOT NULL.
                /// </summary>
                public string IdAdvertiser { get; set; }
                
                /// <summary>
                /// Gets or sets the id bidder. NOT NULL.
                /// </summary>
                public string IdBidder { get; set; }

                /// <summary>
                /// Gets or sets the bidder name.
                /// </summary>
                [NotMapped]
                public string BidderName { get; set; }

                /// <summary>
                /// Gets or sets the bidder code. EX: Ninthdecimal.
                /// </summary>
                public string BidderCode { get; set; }

                /// <summary>
                /// Gets or sets the Cpm. CPM in dollars.
                /// </summary>
                public decimal ECpm { get; set; }

                /// <summary>
                /// Gets or sets the currency. EX: USD, EUR.
                /// </summary>
                public string Currency { get; set; }

                /// <summary>
                /// Gets or sets the width in pixel.
                /// </summary>
                public int Width { get; set; }

                /// <summary>
                /// Gets or sets the height in pixel.
                /// </summary>
                public int Height { get; set; }

                /// <summary>
                /// Gets or sets the media type.
                /// </summary>
                public string Mediatype { get; set; }

                /// <summary>
                /// Gets or sets the net revenue. (NAN)
                /// </summary>
                public bool NetRevenue { get; set; }

                /// <summary>
                /// Gets or sets the status message. (NAN)
                /// </summary>
                public string StatusMessage { get; set; }

                /// <summary>
                /// Gets or sets the number of requests sent by format.
                /// </summary>
                public int Impressions { get; set; }

                /// <summary>
                /// Gets or sets the total Cpm. CPM in dollars.
                /// </summary>
                public decimal TotalCPM { get; set; }

                /// <summary>
                /// Gets or sets the number of bid sends to bidders.
                /// </summary>
                public int BidRequests { get; set; }

                /// <summary>
                /// Gets or sets the minimum bid threshold. 
                /// </summary>
                public decimal BidFloor { get; set; }

                /// <summary>
                /// Gets or sets the Cpm DOLLARS.
                /// </summary>
                public decimal ECpmDollars { get; set; }

                /// <summary>
                /// Gets or sets the Cpm Euros.
                /// </summary>
                public decimal ECpmEuros { get; set; }

                /// <summary>
                /// Gets or sets the Revenu Euros.
                /// </summary>
                public decimal RevenuEuros { get; set; }

                /// <summary>
                /// Gets or sets the Revenu DOLLARS.
                /// </summary>
                public decimal RevenuDollars { get; set; }
                  
                /// <summary>
                /// Gets or sets the Creation Date.
                /// </summary>
                public DateTime CreationDate { get; set; }
            }

            /// <summary>
            /// Publisher user profile request.
            /// </summary>
            public class Publisher : DTO
            {

            }
        }

        /// <summary>
        /// Represent Result for presentation layer
        /// </summary>
        public struct Result
        {
            /// <summary>
            /// Administrator user profile result.
            /// </summary>
            public class Administrator : DTO
            {
                /// <summary>
                /// Gets or sets the id siteformat. NOT NULL.
                /// </summary>
                public string IdSiteFormat { get; set; }

                /// <summary>
                /// Gets or sets the siteName.
                /// </summary>
                public string SiteName { get; set; }

                /// <summary>
                /// Gets or sets the formatName.
                /// </summary>
                public string FormatName { get; set; }

                /// <summary>
                /// Gets or sets the id commercial. NOT NULL.
                /// </summary>
                public string IdCommercial { get; set; }

                /// <summary>
                /// Gets or sets the id advertiser. NOT NULL.
                /// </summary>
                public string IdAdvertiser { get; set; }
                
                /// <summary>
                /// Gets or sets the id bidder. NOT NULL.
                /// </summary>
                public string IdBidder { get; set; }
                
                /// <summary>
                /// Gets or sets the id site name. NOT NULL.
                /// </summary>
                public string IdSite { get; set; }
                
                /// <summary>
                /// Gets or sets the id id publisher. NOT NULL.
                /// </summary>
                public string IdPublisher { get; set; }

                /// <summary>
                /// Gets or sets the Publisher name.
                /// </summary>
                public string PublisherName { get; set; }

                /// <summary>
                /// Gets or sets the Commercial name.
                /// </summary>
                public string CommercialName { get; set; }

                /// <summary>
                /// Gets or sets the Advertiser name.
                /// </summary>
                public string AdvertiserName { get; set; }

                /// <summary>
                /// Gets or sets the bidder name.
                /// </summary>
                public string BidderName { get; set; }

                /// <summary>
                /// Gets or sets the bidder code. EX: Ninthdecimal.
                /// </summary>
                public string BidderCode { get; set; }

                /// <summary>
                /// Gets or sets the currency. EX: USD, EUR.
                /// </summary>
                public string Currency { get; set; }

                /// <summary>
                /// Gets or sets the width in pixel.
                /// </summary>
                public int Width { get; set; }

                /// <summary>
                /// Gets or sets the height in pixel.
                /// </summary>
                public int Height { get; set; }

                /// <summary>
                /// Gets or sets the minimum bid threshold. 
                /// </summary>
                public decimal BidFloor { get; set; }

                /// <summary>
                /// Gets or sets the media type.
                /// </summary>
                public string Mediatype { get; set; }

                /// <summary>
                /// Gets or sets the net revenue. (LEGACY)
                /// </summary>
                public bool NetRevenue { get; set; }

                /// <summary>
                /// Gets or sets the status message. (NAN)
                /// </summary>
                public string StatusMessage { get; set; }

                /// <summary>
                /// Gets or sets the number of requests sent by format.
                /// </summary>
                public int Impressions { get; set; }

                /// <summary>
                /// Gets or sets the Cpm in dollars. 
                /// </summary>
                public decimal ECpm { get; set; }

                /// <summary>
                /// Gets or sets the net Cpm.
                /// </summary>
                public decimal ECpmNet { get; set; }  

                /// <summary>
                /// Gets or sets the Cpm net in dollars.
                /// </summary>
                public decimal ECpmNetDollars { get; set; }

                /// <summary>
                /// Gets or sets the Cpm net in euros.
                /// </summary>
                public decimal ECpmNetEuros { get; set; }

                /// <summary>
                /// Gets or sets the Total Cpm in dollars.
                /// </summary>
                public decimal TotalCPM { get; set; }

                /// <summary>
                /// Gets or sets the total net Cpm.
                /// </summary>
                public decimal TotalCPMNet { get; set; }

                /// <summary>
                /// Gets or sets the total net Cpm in dollars.
                /// </summary>
                public decimal TotalCPMNetDollars { get; set; }

                /// <summary>
                /// Gets or sets the total Cpm net in Euros.
                /// </summary>
                public decimal TotalCPMNetEuros { get; set; }

                /// <summary>
                /// Gets or sets the number of bid sends to bidders.
                /// </summary>
                public int BidRequests { get; set; }

                /// <summary>
                /// Gets or sets the ECpmNet related to publisher.
                /// </summary>
                public decimal ECpmNetPublisher { get; set; }

                /// <summary>
                /// Gets or sets ECpmNet dollars related to publisher.
                /// </summary>
                public decimal ECpmNetDollarsPublisher { get; set; }

                /// <summary>
                /// Gets or sets the ECpmNet euros related to publisher.
                /// </summary>
                public decimal ECpmNetEurosPublisher { get; set; }

                /// <summary>
                /// Gets or sets the Revenu EURO
                /// </summary>
                public decimal CAEuros { get; set; }

                /// <summary>
                /// Gets or sets the Revenu DOLLARS
                /// </summary>
                public decimal CADollars { get; set; }

                /// <summary>
                /// Gets or sets the revenu net for an advertiser in euros.
                /// </summary>
                public decimal AdvertiserRevenuNetEuros { get; set; }

                /// <summary>
                /// Gets or sets the revenu net for an advertiser in dollars.
                /// </summary>
                public decimal AdvertiserRevenuNetDollars { get; set; }

                /// <summary>
                /// Gets or sets the revenu net advertiser in euros.
                /// </summary>
                public decimal CANetEuros { get; set; }

                /// <summary>
                /// Gets or sets the revenu net advertiser in dollars.
                /// </summary>
                public decimal CANetDollars { get; set; }

                /// <summary>
                /// Gets or sets the revenue net Dev for an publisher in euros.
                /// </summary>
                public decimal EvlaVoRevenuNetEuros { get; set; }

                /// <summary>
                /// Gets or sets the revenu net Dev for an publisher in dollars.
                /// </summary>
                public decimal EvlaVoRevenuNetDollars { get; set; }

                /// <summary>
                /// Gets or sets the revenu net for an publisher in euros.
                /// </summary>
                public decimal PublisherRevenuNetEuros { get; set; }

                /// <summary>
                /// Gets or sets the revenu net for an publisher in dollars.
                /// </summary>
                public decimal PublisherRevenuNetDollars { get; set; }

                /// <summary>
                /// Gets or sets the revenue net for a commercial in euros.
                /// </summary>
                public decimal CommercialRevenuNetEuros { get; set; }

                /// <summary>
                /// Gets or sets the revenue net commercial in dollars.
                /// </summary>
                public decimal CommercialRevenuNetDollars { get; set; }

                /// <summary>
                /// Gets or sets the commision advertiser.
                /// </summary>
                public decimal CommissionAdvertiser { get; set; }

                /// <summary>
                /// Gets or sets the commission dev to publisher.
                /// </summary>
                public decimal CommissionEvlaVo { get; set; }

                /// <summary>
                /// Gets or sets the CommissionCommercial.
                /// </summary>
                public decimal CommissionCommercial { get; set; }
                
                /// <summary>
                /// Gets or sets the Creation Date.
                /// </summary>
                public DateTime CreationDate { get; set; }
            }

            /// <summary>
            /// Publisher user profile result.
            /// </summary>
            public class Publisher : DTO
            {

                /// <summary>
                /// Gets or sets the Creation Date.
                /// </summary>
                public DateTime CreationDate { get; set; }


                /// <summary>
                /// Gets or sets the site name.
                /// </summary>
                public string SiteName { get; set; }

                /// <summary>
                /// Gets or sets the format name.
                /// </summary>
                public string FormatName { get; set; }

                /// <summary>
                /// Gets or sets the number of bid sends to bidders.
                /// </summary>
                public int BidRequests { get; set; }
                                
                /// <summary>
                /// Gets or sets the number of requests sent by format.
                /// </summary>
                public int Impressions { get; set; }

                /// <summary>
                /// Gets or sets the minimum bid threshold. 
                /// </summary>
                public decimal BidFloor { get; set; }

                //ECPMDOLLARS
                public decimal ECPMDollars { get; set; }

                //ECPMEUROS
                public decimal ECPMEuros { get; set; }


                //FillRate
                public decimal FillRate { get; set; }


                //RevenuDollars
                public decimal RevenuDollars { get; set; }

                //RevenuEuros
                public decimal RevenuEuros { get; set; }

            }
        }
    }
}
