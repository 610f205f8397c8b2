/*
 * Maps SiteProspect to and from the administrator and commercial request and result views. Each
 * pair is reversible and copies members by name only.
 */
using AutoMapper;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class SiteProspectProfile : Profile
    {
        public SiteProspectProfile() 
        {
            CreateMap<SiteProspect, SiteProspectDTO.Request.Administrator>().ReverseMap();
            CreateMap<SiteProspect, SiteProspectDTO.Request.Commercial>().ReverseMap();

            CreateMap<SiteProspect, SiteProspectDTO.Result.Administrator>().ReverseMap();
            CreateMap<SiteProspect, SiteProspectDTO.Result.Commercial>().ReverseMap();
            
        }

    }
}
