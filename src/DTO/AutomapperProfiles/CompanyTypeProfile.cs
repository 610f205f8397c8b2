/*
 * Maps CompanyType to CompanyTypeDTO and, through ReverseMap, back again by matching member names.
 */
using AutoMapper;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class CompanyTypeProfile : Profile
    {
        public CompanyTypeProfile()
        {
            CreateMap<CompanyType, CompanyTypeDTO>().ReverseMap();
        }
    }
}
