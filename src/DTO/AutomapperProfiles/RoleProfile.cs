/*
 * Maps Role to RoleDTO and back by matching member names, with no custom rules.
 */
using AutoMapper;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class RoleProfile : Profile
    {
        public RoleProfile() 
        {
            CreateMap<Models.Role, RoleDTO>().ReverseMap();
        }

    }
}
