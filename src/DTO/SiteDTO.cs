/*
 * Describes a site in role-specific Request and Result shapes for publishers, commercials and
 * administrators, each nested in a struct used only as a container. Requests carry plain ids.
 * Results pair each id with a nested country, category or status object, and the commercial and
 * administrator results also embed that role's publisher view. The administrator shapes add
 * status, visitor-number, margin, refresh delay, automatic bid floor and alert settings that the
 * other roles cannot send or see.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Biding.Database.Models;

namespace Biding.Database.DTO
{
    public class SiteDTO : DTO
    {
        public struct Request
        {
            public class Publisher : DTO
            {
                public string IdCountry { get; set; }
                public string IdSiteCategory { get; set; }

                /// <summary>
                /// StringLength(150) makes validation reject longer names. Null passes, because the
                /// property is not Required.
                /// </summary>
                [StringLength(150)]
                public string Name { get; set; }

                /// <summary>
                /// Required rejects null and empty strings, and 253 characters is the longest a DNS
                /// domain name can be written.
                /// </summary>
                [Required]
                [StringLength(253)]
                public string Domain { get; set; }
                public int AdsTxt { get; set; }
                public string AdScript { get; set; }

                /// <summary>
                /// This request has only the company id; unlike the administrator request, it has
                /// no IdPublisher or IdSiteStatus.
                /// </summary>
                public string IdCompany { get; set; }
                public bool Cmp { get; set; }
            }

            /// <summary>
            /// The commercial request carries only the margin and the Cmp flag, so no other site
            /// field can come through this shape.
            /// </summary>
            public class Commercial : DTO
            {
                public decimal CommercialMarge { set; get; }
                public bool Cmp { get; set; }
            }


            public class Administrator : DTO
            {
                public string IdCompany { get; set; }
                public string IdPublisher { get; set; }
                public string IdCountry { get; set; }
                public string IdSiteCategory { get; set; }
                public string Name { get; set; }

                /// <summary>
                /// Required, but with no StringLength limit, unlike the publisher request's
                /// 253-character cap.
                /// </summary>
                [Required]
                public string Domain { get; set; }
                public string IdSiteStatus { get; set; }
                public string Informations { get; set; }
                public int AdsTxt { get; set; }
                public string IdGarraVoVisitorsNumber { get; set; }

                public decimal CommercialMarge { set; get; }
                public int TagRefreshDelaySeconds { get; set; }
                public bool Cmp { get; set; }

                /// <summary>
                /// Automatic bid floor settings. The DTO only carries them and applies no range
                /// check to the fill rate or the increment.
                /// </summary>
                public bool BidFloorAutoActive { get; set; }
                public decimal BidFloorAutoReferenceFillrate { get; set; }
                public decimal BidFloorAutoAmountIncrement { get; set; }
                public bool HaveAlert { get; set; }
                public string AdsTxtContent { get; set; }
            }

        }

        public struct Result
        {
            public class Publisher : DTO
            {
                public string IdCountry { get; set; }
                /// <summary>
                /// Nested country view alongside IdCountry. Nothing here keeps the two in step, so
                /// both must be set together.
                /// </summary>
                public CountryDTO.Result Country { get; set; }
                public string IdSiteCategory { get; set; }
                public SiteCategoryDTO SiteCategory { get; set; }
                public string Name { get; set; }
                public string Domain { get; set; }
                public string IdSiteStatus { get; set; }
                public SiteStatusDTO.Result SiteStatus { get; set; }
                public int AdsTxt { get; set; }
                public string AdScript { get; set; }
                public bool Deletable { get; set; }
                public decimal CommercialMarge { set; get; }
                public bool Cmp { get; set; }
                public string AdsTxtContent { get; set; }
                public string AdsTxtMissingContent { get; set; }
            }

            public class Commercial : DTO
            {
                public string IdPublisher { get; set; }
                /// <summary>
                /// Role-matched nested publisher view: the commercial result embeds the commercial
                /// publisher shape, and the administrator result embeds the administrator one.
                /// </summary>
                public PublisherDTO.Result.Commercial Publisher { get; set; }
                public string IdCountry { get; set; }
                public CountryDTO.Result Country { get; set; }
                public string IdSiteCategory { get; set; }
                public SiteCategoryDTO SiteCategory { get; set; }
                public string Name { get; set; }
                public string Domain { get; set; }
                public string IdSiteStatus { get; set; }
                public SiteStatusDTO.Result SiteStatus { get; set; }
                public bool Active { get; set; }
                public decimal CommercialMarge { set; get; }
                public bool Cmp { get; set; }
                public string AdsTxtContent { get; set; }
                public string AdsTxtMissingContent { get; set; }
            }

            public class Administrator : DTO
            {
                public string IdPublisher { get; set; }
                public PublisherDTO.Result.Administrator Publisher { get; set; }
                public string IdCountry { get; set; }
                public CountryDTO.Result Country { get; set; }
                public string IdSiteCategory { get; set; }
                public SiteCategoryDTO SiteCategory { get; set; }
                public string Name { get; set; }
                public string Domain { get; set; }
                public string IdSiteStatus { get; set; }
                public SiteStatusDTO.Result SiteStatus { get; set; }
                public bool Active { get; set; }
                public string Informations { get; set; }
                public int AdsTxt { get; set; }
                public string IdGarraVoVisitorsNumber { get; set; }
                /// <summary>
                /// Lower-case name, unlike its sibling properties. It pairs with
                /// IdGarraVoVisitorsNumber above.
                /// </summary>
                public GarraVoVisitorsNumberDTO garraVoVisitorsNumber { get; set; }
                public bool Deletable { get; set; }
                public int TagRefreshDelaySeconds { get; set; }
                public decimal CommercialMarge { set; get; }
                public bool Cmp { get; set; }

                public bool BidFloorAutoActive { get; set; }
                public decimal BidFloorAutoReferenceFillrate { get; set; }
                public decimal BidFloorAutoAmountIncrement { get; set; }
                public bool HaveAlert { get; set; }
                /// <summary>
                /// Not initialized, so it is null until assigned, even when HaveAlert is true.
                /// Nothing here ties the flag to the list.
                /// </summary>
                public List<AlertDTO> Alerts { get; set; }
                public string AdsTxtContent { get; set; }
                public string AdsTxtMissingContent { get; set; }
            }
        }
    }
}
