/*
 * Describes a site format, linking a site id and a format id, in role-specific Request and Result
 * shapes plus a TagParam shape. The publisher and administrator requests require a name, site and
 * format, with custom validation messages. The commercial request requires only site and format.
 * Results embed the role-matched site and format views, and the administrator result adds sizes,
 * format names, yesterday's figures and automatic bid floor settings. TagParam flattens format,
 * site and demo settings into one object and keeps ad unit data as parsed JSON objects rather than
 * strings.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using Biding.Database.Models;
using Newtonsoft.Json.Linq;

namespace Biding.Database.DTO
{
    /// <summary>
    /// Unlike SiteDTO, this outer class does not derive from DTO. It only scopes the nested Request
    /// and Result structs.
    /// </summary>
    public class SiteFormatDTO
    {
        public struct Request
        {
            public class Publisher : DTO
            {
                /// <summary>
                /// Required rejects null and empty names and reports the given French message
                /// instead of the default one.
                /// </summary>
                [Required(ErrorMessage = "Veuillez renseigner le nom du format")]
                public string Name { get; set; }

                [Required(ErrorMessage = "Erreur, veuillez sélectionner un site")]
                public string IdSite { get; set; }

                [Required(ErrorMessage = "Veuillez sélectionner un format")]
                public string IdFormat { get; set; }
                public bool Active { get; set; }

                /// <summary>
                /// Plain decimal, so an omitted bid floor arrives as 0 rather than null.
                /// </summary>
                public decimal BidFloor { get; set; }
            }

            /// <summary>
            /// Commercial request: Name is not required here, and the Required ids use the default
            /// messages. There is no margin, tag or integration field.
            /// </summary>
            public class Commercial : DTO
            {
                public string Name { get; set; }

                [Required]
                public string IdSite { get; set; }

                [Required]
                public string IdFormat { get; set; }
                public bool Active { get; set; }
                public decimal BidFloor { get; set; }
            }

            public class Administrator : DTO
            {
                [Required(ErrorMessage = "Veuillez renseigner le nom du format")]
                public string Name { get; set; }

                [Required(ErrorMessage = "Erreur, veuillez sélectionner un site")]
                public string IdSite { get; set; }

                [Required(ErrorMessage = "Veuillez sélectionner un format")]
                public string IdFormat { get; set; }
                public string IdDedicatedBidderParam { get; set; }
                /// <summary>
                /// Only the administrator shapes carry the margin percentage, and nothing here
                /// bounds it.
                /// </summary>
                public decimal MargePercentage { get; set; }
                public bool Active { get; set; }
                public string AdServerIntegration { get; set; }
                public string HardIntegration { get; set; }
                public string Informations { get; set; }
                public decimal BidFloor { get; set; }
                public string Passback { get; set; }
                public bool DemoMode { get; set; }
                public string GarraVoTag { get; set; }
                public string DirectTag { get; set; }

                public bool BidFloorAutoActive { get; set; }
                public decimal BidFloorAutoReferenceFillrate { get; set; }
                public decimal BidFloorAutoAmountIncrement { get; set; }
                /// <summary>
                /// Plain int with no range attribute, so 0 or negative values pass validation here.
                /// </summary>
                public int TagRefreshDelaySeconds { get; set; }
            }
        }

        public struct Result
        {
            /// <summary>
            /// The publisher result omits Passback, Deletable and the administrator-only tag,
            /// margin and bid floor automation fields.
            /// </summary>
            public class Publisher : DTO
            {
                public string Name { get; set; }
                public string IdSite { get; set; }
                public SiteDTO.Result.Publisher Site { get; set; }
                public string IdFormat { get; set; }
                public FormatDTO.Result.Publisher Format { get; set; }
                public bool Active { get; set; }
                public string AdServerIntegration { get; set; }
                public string HardIntegration { get; set; }
                public decimal BidFloor { get; set; }
                public bool DemoMode { get; set; }
            }

            public class Commercial : DTO
            {
                public string Name { get; set; }
                public SiteDTO.Result.Commercial Site { get; set; }
                public string IdSite { get; set; }
                public FormatDTO.Result.Commercial Format { get; set; }
                public string IdFormat { get; set; }
                public bool Active { get; set; }
                public string AdServerIntegration { get; set; }
                public string HardIntegration { get; set; }
                public string Passback { get; set; }
                public bool Deletable { get; set; }
                public decimal BidFloor { get; set; }
                public bool DemoMode { get; set; }
            }

            public class Administrator : DTO
            {
                public string Name { get; set; }
                public string IdSite { get; set; }
                public SiteDTO.Result.Administrator Site { get; set; }
                public string IdFormat { get; set; }
                public FormatDTO.Result.Administrator Format { get; set; }
                public string IdDedicatedBidderParam { get; set; }
                public decimal MargePercentage { get; set; }
                public bool Active { get; set; }
                public string AdServerIntegration { get; set; }
                public string HardIntegration { get; set; }
                public string Informations { get; set; }
                /// <summary>
                /// A string here, whereas TagParam holds AdUnit as a JObject. This class does no
                /// conversion between the two.
                /// </summary>
                public string AdUnit { get; set; }
                public string GarraVoAdUnit { get; set; }
                public string GarraVoTag { get; set; }
                public string DirectTag { get; set; }
                public bool Deletable { get; set; }
                public decimal BidFloor { get; set; }
                public string Passback { get; set; }
                public bool DemoMode { get; set; }
                /// <summary>
                /// Not initialized, so it and GarraVoFormatNames stay null until assigned.
                /// </summary>
                public List<SizeDTO.Result.Administrator> Sizes { get; set; }

                public bool BidFloorAutoActive { get; set; }
                public decimal BidFloorAutoReferenceFillrate { get; set; }
                public decimal BidFloorAutoAmountIncrement { get; set; }
                /// <summary>
                /// The yesterday figures are decimal even for counts, so request and impression
                /// totals can hold fractional values.
                /// </summary>
                public decimal YesterdayBidRequests { get; set; }
                public decimal YesterdayImpressions { get; set; }
                public decimal YesterdayFillrate { get; set; }
                public decimal YesterdayECPM { get; set; }
                public int TagRefreshDelaySeconds { get; set; }
                public List<GarraVoFormatNameDTO.Result.Administrator> GarraVoFormatNames { get; set; }
            }

            /// <summary>
            /// Flattened tag settings: format, site and demo values sit side by side, with no
            /// nested site or format objects.
            /// </summary>
            public class TagParam : DTO
            {
                /// <summary>
                /// A Newtonsoft JObject, so the ad unit is kept as a JSON object tree and
                /// serializes as nested JSON rather than a quoted string.
                /// </summary>
                public JObject AdUnit { get; set; }
                public JObject GarraVoAdUnit { get; set; }
                public string IdFormatDiffusion { get; set; }
                public string FormatJsName { get; set; }
                public decimal BidFloor { get; set; }
                public string Passback { get; set; }
                public bool DemoMode { get; set; }
                /// <summary>
                /// Demo size as plain ints, read together with DemoMode. Nothing here enforces
                /// positive values.
                /// </summary>
                public int DemoWidth { get; set; }
                public int DemoHeight { get; set; }
                public int TagRefreshDelaySeconds { get; set; }
                public string IdGarraVoFormatName { get; set; }
                public string GarraVoTag { get; set; }
                public string DirectTag { get; set; }
                public bool Cmp { get; set; }
                public bool IsMobile { get; set; }
                public string Category { get; set; }
                public string FormatType { get; set; }
                public string VideoContext { get; set; }
            }
        }
    }
}
