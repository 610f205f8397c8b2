/*
 * Holds the company data exchanged for each role. Request and Result are structs with no fields,
 * so they serve only as namespaces for per-role classes such as CompanyDTO.Request.Administrator.
 * Request classes carry the DataAnnotations limits that validation enforces. Result classes drop
 * those limits and add loaded related objects, such as Country and PaymentMethod, next to their
 * ids. Each role class also inherits Id and the timestamps from DTO.
 */
using System.ComponentModel.DataAnnotations;

namespace Biding.Database.DTO
{
    /// <summary>
    /// The outer class adds nothing to DTO; callers use its nested role classes.
    /// </summary>
    public class CompanyDTO : DTO
    {
        public CompanyDTO() : base()
        {

        }

        /// <summary>
        /// Groups the input shapes; the struct itself is never filled.
        /// </summary>
        public struct Request
        {
            /// <summary>
            /// Publisher input has no Required on Name, so a missing name passes validation, unlike
            /// the Commercial and Administrator inputs.
            /// </summary>
            public class Publisher : DTO
            {
                public string IdParentCompany { get; set; }
                public string IdCountry { get; set; }

                /// <summary>
                /// StringLength only fails validation when a value is too long; it does not
                /// truncate. For example, a 101-character name fails this check.
                /// </summary>
                [StringLength(100)]
                public string Name { get; set; }
                [StringLength(200)]
                public string Address1 { get; set; }
                [StringLength(200)]
                public string Address2 { get; set; }
                [StringLength(200)]
                public string Address3 { get; set; }
                [StringLength(50)]
                public string PostalCode { get; set; }
                [StringLength(100)]
                public string City { get; set; }
                [StringLength(50)]
                public string SIREN { get; set; }
                [StringLength(50)]
                public string SIRET { get; set; }
                [StringLength(50)]
                public string NumeroTVA { get; set; }

                /// <summary>
                /// Because PaymentPeriod is a non-nullable int, a request that omits it binds to 0
                /// rather than null.
                /// </summary>
                public int PaymentPeriod { get; set; }
                public string IdPaymentMethod { get; set; }
            }

            /// <summary>
            /// Commercial input has no IdParentCompany, so this role cannot set a parent company
            /// through it.
            /// </summary>
            public class Commercial : DTO
            {
                public string IdCountry { get; set; }

                /// <summary>
                /// With default settings, Required rejects null, empty and whitespace-only names
                /// and reports this French message.
                /// </summary>
                [Required(ErrorMessage = "Veuillez saisir un nom")]
                [StringLength(100)]
                public string Name { get; set; }
                [StringLength(200)]
                public string Address1 { get; set; }
                [StringLength(200)]
                public string Address2 { get; set; }
                [StringLength(200)]
                public string Address3 { get; set; }
                [StringLength(50)]
                public string PostalCode { get; set; }
                [StringLength(100)]
                public string City { get; set; }
                [StringLength(50)]
                public string SIREN { get; set; }
                [StringLength(50)]
                public string SIRET { get; set; }
                [StringLength(50)]
                public string NumeroTVA { get; set; }

                public int PaymentPeriod { get; set; }
                public string IdPaymentMethod { get; set; }
            }

            /// <summary>
            /// Administrator input is the only shape with Status, the TVA flag and the company
            /// type.
            /// </summary>
            public class Administrator : DTO
            {
                public string IdParentCompany { get; set; }
                public string IdCountry { get; set; }

                [Required(ErrorMessage = "Veuillez saisir un nom")]
                [StringLength(100)]
                public string Name { get; set; }
                [StringLength(200)]
                public string Address1 { get; set; }
                [StringLength(200)]
                public string Address2 { get; set; }
                [StringLength(200)]
                public string Address3 { get; set; }
                [StringLength(50)]
                public string PostalCode { get; set; }
                [StringLength(100)]
                public string City { get; set; }
                [StringLength(50)]
                public string SIREN { get; set; }
                [StringLength(50)]
                public string SIRET { get; set; }
                [StringLength(50)]
                public string NumeroTVA { get; set; }
                /// <summary>
                /// Status is free text, limited only to 50 characters.
                /// </summary>
                [StringLength(50)]
                public string Status { get; set; }

                public int PaymentPeriod { get; set; }
                public string IdPaymentMethod { get; set; }
                /// <summary>
                /// TVA defaults to false when it is absent from the request.
                /// </summary>
                public bool TVA { get; set; }

                public string IdCompanyType { get; set; }
            }
        }

        /// <summary>
        /// Groups the output shapes; none of them carry validation attributes.
        /// </summary>
        public struct Result
        {
            public class Publisher : DTO
            {
                public string IdParentCompany { get; set; }

                public string IdCountry { get; set; }
                /// <summary>
                /// Country is the full nested record, kept alongside IdCountry; it may be null if
                /// it was not loaded.
                /// </summary>
                public CountryDTO.Result Country { get; set; }
                public string Name { get; set; }
                public string Address1 { get; set; }
                public string Address2 { get; set; }
                public string Address3 { get; set; }
                public string PostalCode { get; set; }
                public string City { get; set; }
                public string SIREN { get; set; }
                public string SIRET { get; set; }
                public string NumeroTVA { get; set; }
                public int PaymentPeriod { get; set; }
                public string IdPaymentMethod { get; set; }
                /// <summary>
                /// PaymentMethod is the nested record matching IdPaymentMethod.
                /// </summary>
                public PaymentMethodDTO.Result PaymentMethod { get; set; }
            }

            /// <summary>
            /// The Commercial result includes IdParentCompany even though the Commercial request
            /// cannot set it.
            /// </summary>
            public class Commercial : DTO
            {
                public string IdParentCompany { get; set; }

                public string IdCountry { get; set; }
                public CountryDTO.Result Country { get; set; }
                public string Name { get; set; }
                public string Address1 { get; set; }
                public string Address2 { get; set; }
                public string Address3 { get; set; }
                public string PostalCode { get; set; }
                public string City { get; set; }
                public string SIREN { get; set; }
                public string SIRET { get; set; }
                public string NumeroTVA { get; set; }
                public int PaymentPeriod { get; set; }
                public string IdPaymentMethod { get; set; }
                public PaymentMethodDTO.Result PaymentMethod { get; set; }
            }

            public class Administrator : DTO
            {
                public string IdParentCompany { get; set; }

                public string IdCountry { get; set; }
                public CountryDTO.Result Country { get; set; }
                public string Name { get; set; }
                public string Address1 { get; set; }
                public string Address2 { get; set; }
                public string Address3 { get; set; }
                public string PostalCode { get; set; }
                public string City { get; set; }
                public string SIREN { get; set; }
                public string SIRET { get; set; }
                public string NumeroTVA { get; set; }
                public string Status { get; set; }

                public int PaymentPeriod { get; set; }
                public string IdPaymentMethod { get; set; }
                public PaymentMethodDTO.Result PaymentMethod { get; set; }

                /// <summary>
                /// Only the Administrator result exposes these three role flags, and more than one
                /// can be true at once.
                /// </summary>
                public bool IsPublisher { get; set; }
                public bool IsBidder { get; set; }
                public bool IsAdvertiser { get; set; }

                public string IdCompanyType { get; set; }
                /// <summary>
                /// CompanyTypeName is a flattened copy of the type's name, so showing it needs no
                /// separate lookup.
                /// </summary>
                public string CompanyTypeName { get; set; }
            }
        }
    }
}
