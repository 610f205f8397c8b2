/*
 * Maps SiteCategory to SiteCategoryDTO and back by matching member names only.
 */
using AutoMapper;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class SiteCategoryProfile : Profile
    {
        public SiteCategoryProfile() 
        {
            CreateMap<Models.SiteCategory, SiteCategoryDTO>().ReverseMap();
        }

    }
}
