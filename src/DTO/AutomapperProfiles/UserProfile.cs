/*
 * Registers AutoMapper maps in both directions between User and its request and result views for
 * publisher, commercial and administrator.
 */
using AutoMapper;
using Biding.Database.DTO;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class UserProfile : Profile
    {
        public UserProfile()
        {
            CreateMap<User, UserDTO.Request.Publisher>()
                .ReverseMap();

            CreateMap<User, UserDTO.Request.Commercial>()
               .ReverseMap();

            CreateMap<User, UserDTO.Request.Administrator>()
               .ReverseMap();

            CreateMap<User, UserDTO.Result.Publisher>()
                .ReverseMap();

            CreateMap<User, UserDTO.Result.Commercial>()
              .ReverseMap();

            // The administrator result view fills Roles and Companies through resolvers. Each
            // resolver calls a service once per mapped user and throws a CommonException when its
            // list is null.
            CreateMap<User, UserDTO.Result.Administrator>()
                .ForMember(dest => dest.Roles, opt => opt.MapFrom<UserRoleResolver>())
                .ForMember(dest => dest.Companies, opt => opt.MapFrom<UserCompanyResolver>())
                .ReverseMap();
        }
    }
}
