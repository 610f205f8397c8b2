namespace Biding.Database.DTO
{
    using Biding.Database.DTO;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Represents a AdvertiserDTO.
    /// </summary>
    public class AdvertiserDTO
    {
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
                /// Gets or sets commercial company id.
                /// </summary>
                [Required]
                public CompanyDTO.Request.Administrator Company { get; set; }

                /// <summary>
                /// Gets or sets Margin. (For the GalnoRel only).
                /// </summary>
                public decimal MargePercentage { get; set; }

                /// <summary>
                /// Gets or sets the ads.txt content of this advertiser. .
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
                /// Gets or sets the company.
                /// </summary>
                [Required]
                public CompanyDTO.Result.Administrator Company { get; set; }

                /// <summary>
                /// Gets or sets Margin. (For the GalnoRel only).
                /// </summary>
                public decimal MargePercentage { get; set; }

                /// <summary>
                /// Gets or sets the Country name.
                /// </summary>
                public string CountryName { get; set; }

                /// <summary>
                /// Gets or sets the company name.
                /// </summary>
                public string CompanyName { get; set; }

                /// <summary>
                /// Gets or sets the Parent company name.
                /// </summary>
                public string ParentCompanyName { get; set; }

                /// <summary>
                /// Gets or sets the ads.txt content of this advertiser. .
                /// </summary>
                public string AdsTxtContent { get; set; }
            }
        }
    }
}
