/*
 * Carries per-day, per-site adjustment figures for an advertiser between layers, as an
 * administrator request shape and an administrator result shape nested in two structs. The request
 * adds BeginDate and EndDate, which the result lacks, while the result adds site and advertiser
 * names. Both shapes hold paired revenue and impressions figures beside the two percentages.
 */
namespace Biding.Database.DTO
{
    using System;
    using Biding.Database.DTO;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Represents an AdvertiserAdjustementPercentageDTO.
    /// </summary>
    public class AdvertiserAdjustementPercentageDTO
    {
        /// <summary>
        /// Represents a struct for Request.
        /// </summary>
        public struct Request
        {
            /// <summary>
            /// Only administrator shapes are declared here; there are no publisher or commercial
            /// variants.
            /// </summary>
            public class Administrator : DTO
            {
                public decimal Percentage { get; set; }

                public decimal ImpressionsPercentage { get; set; }

                public DateTime Day { get; set; }

                public string IdAdvertiser { get; set; }

                public string IdSite { get; set; }

                /// <summary>
                /// Revenue for the advertiser side, set beside CANetEvlaVo so the two figures for
                /// the same day and site can be compared.
                /// </summary>
                public decimal CANetAdvertiser { get; set; }

                public decimal CANetEvlaVo { get; set; }

                /// <summary>
                /// Impression counts are int, while the percentages and revenue figures are
                /// decimal.
                /// </summary>
                public int impressionsAdvertiser { get; set; }

                public int impressionsEvlaVo { get; set; }

                /// <summary>
                /// BeginDate and EndDate exist only on the request; each result row carries just
                /// Day.
                /// </summary>
                public DateTime BeginDate { get; set; }

                public DateTime EndDate { get; set; }

                public string IdBidder { get; set; }
            }
        } 
        public struct Result
        {
            public class Administrator : DTO
            {
                public decimal Percentage { get; set; }

                public decimal ImpressionsPercentage { get; set; }

                public DateTime Day { get; set; }

                public string IdAdvertiser { get; set; }

                public string IdSite { get; set; }

                /// <summary>
                /// These names appear only on the result, for display next to the ids.
                /// </summary>
                public string NameSite { get; set; }

                public string NameAdvertiser { get; set; }

                public decimal CANetAdvertiser { get; set; }

                public decimal CANetEvlaVo { get; set; }

                public int impressionsAdvertiser { get; set; }

                public int impressionsEvlaVo { get; set; }

                public string IdBidder { get; set; }
            }
        }  
    }
}
