/*
 * Maps SiteProspectStatus to its request and result views and back, copying members by matching
 * names with no custom rules.
 */
using AutoMapper;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class SiteProspectStatusProfile : Profile
    {
        public SiteProspectStatusProfile() 
        {
            CreateMap<Models.SiteProspectStatus, SiteProspectStatusDTO.Request>().ReverseMap();
            CreateMap<Models.SiteProspectStatus, SiteProspectStatusDTO.Result>().ReverseMap();
        }

    }
}
