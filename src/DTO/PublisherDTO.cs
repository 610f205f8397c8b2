/*
 * Describes a publisher for the commercial and administrator roles. Each shape wraps a CompanyDTO
 * of the same role and direction, such as Request.Commercial wrapping
 * CompanyDTO.Request.Commercial. Result shapes add flattened names for display next to the nested
 * company. Only the Administrator shapes carry the margin and malus percentages.
 */
using System.ComponentModel.DataAnnotations;

namespace Biding.Database.DTO
{
    public class PublisherDTO
    {
        public PublisherDTO()
        {

        }

        public struct Request
        {
            /// <summary>
            /// Commercial input cannot set the margin or the malus.
            /// </summary>
            public class Commercial : DTO
            {
                public bool Active { get; set; }
                public string IdCommercial { get; set; }

                /// <summary>
                /// Required here only demands that a Company object is present; its fields are
                /// checked by their own attributes.
                /// </summary>
                [Required]
                public CompanyDTO.Request.Commercial Company { get; set; }
            }

            public class Administrator : DTO
            {
                /// <summary>
                /// Both percentages default to 0 when omitted, and no range is enforced.
                /// </summary>
                public decimal MargePercentage { get; set; }
                public decimal MalusPercentage { get; set; }
                public bool Active { get; set; }


                [Required]
                public CompanyDTO.Request.Administrator Company { get; set; }
                /// <summary>
                /// IdCommercial links the publisher to a commercial by id.
                /// </summary>
                public string IdCommercial { get; set; }
            }
        }

        public struct Result
        {
            public class Commercial : DTO
            {
                public bool Active { get; set; }
                public string IdCommercial { get; set; }

                /// <summary>
                /// Required has no effect when this object is built for output; it matters only if
                /// the object is validated.
                /// </summary>
                [Required]
                public CompanyDTO.Result.Commercial Company { get; set; }
                /// <summary>
                /// CompanyName, ParentCompanyName and CountryName are flat copies, so a caller can
                /// display them without walking the nested company.
                /// </summary>
                public string CompanyName { get; set; }
                public string ParentCompanyName { get; set; }
                public string CountryName { get; set; }
            }

            public class Administrator : DTO
            {
                public decimal MargePercentage { get; set; }
                public decimal MalusPercentage { get; set; }
                public bool Active { get; set; }

                [Required]
                public CompanyDTO.Result.Administrator Company { get; set; }
                public string CompanyName { get; set; }
                public string ParentCompanyName { get; set; }
                public string CountryName { get; set; }
                public string IdCommercial { get; set; }
                /// <summary>
                /// CommercialName appears only in the Administrator result, next to IdCommercial.
                /// </summary>
                public string CommercialName { get; set; }
            }
        }
    }
}
