/*
 * Maps SiteStatus to its request and result views and back by matching member names, with no
 * custom rules.
 */
using AutoMapper;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class SiteStatusProfile : Profile
    {
        public SiteStatusProfile() 
        {
            CreateMap<Models.SiteStatus, SiteStatusDTO.Request>().ReverseMap();
            CreateMap<Models.SiteStatus, SiteStatusDTO.Result>().ReverseMap();
        }

    }
}
