namespace Biding.Database.DTO
{
    using Biding.Database.DTO;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Represents a CommercialDTO.
    /// </summary>
    public class CommercialDTO
    {
        /// <summary>
        /// CommercialDTO does not derive from DTO; only the nested role classes do.
        /// </summary>
        public CommercialDTO()
        { }

        /// <summary>
        /// The Administrator request can set Active. The Commercial request carries only Company,
        /// so a commercial cannot change its own Active flag through this DTO.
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
                /// Gets a bool value on whether or not the commercial should be considered for an auction.
                /// </summary>
                public bool Active { get; set; }

                /// <summary>
                /// Gets or sets the commercial's commission, in percent of the publisher's revenue.
                /// </summary>
                public decimal MargePercentage { get; set; }
            }

            /// <summary>
            /// Represents a Request for commercials.
            /// </summary>
            public class Commercial : DTO
            {
                /// <summary>
                /// Gets or sets commercial company id.
                /// </summary>
                [Required]
                public CompanyDTO.Request.Commercial Company { get; set; }

            }
        }

        /// <summary>
        /// Both result roles return Active and the flat country, company and parent company names.
        /// The Administrator variant gets the fuller CompanyDTO.Result.Administrator, and the
        /// Commercial variant gets CompanyDTO.Result.Commercial.
        /// </summary>
        public struct Result
        {
            /// <summary>
            /// Represents a Result for administrators.
            /// </summary>
            public class Administrator : DTO
            {
                /// <summary>
                /// Gets commercial company id.
                /// </summary>
                public CompanyDTO.Result.Administrator Company { get; set; }

                /// <summary>
                /// Gets or sets the Country name.
                /// </summary>
                public string CountryName { get; set; }

                /// <summary>
                /// Gets the Commercial Company Name. (In JSON only).
                /// </summary>
                public string CompanyName { get; set; }

                /// <summary>
                /// Gets the Advertiser Company name. (In JSON only).
                /// </summary>
                public string ParentCompanyName { get; set; }

                /// <summary>
                /// Gets a bool value on whether or not the advertiser should be considered for an auction.
                /// </summary>
                public bool Active { get; set; }

                /// <summary>
                /// Gets or sets the commercial's commission, in percent of the publisher's revenue.
                /// </summary>
                public decimal MargePercentage { get; set; }
            }

            /// <summary>
            /// Represents a Result for commercials.
            /// </summary>
            public class Commercial : DTO
            {
                /// <summary>
                /// Gets or sets commercial company id.
                /// </summary>
                public CompanyDTO.Result.Commercial Company { get; set; }

                /// <summary>
                /// Gets a bool value on whether or not the commercial should be considered for an auction.
                /// </summary>
                public bool Active { get; set; }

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
            }
        }
    }
}
