/*
 * Maps Parameter two ways against request and result DTOs for the administrator and publisher
 * roles only. ReverseMap provides the second direction, and all members match by name.
 */
using AutoMapper;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class ParameterProfile : Profile
    {
        public ParameterProfile()
        {
            CreateMap<Parameter, ParameterDTO.Request.Administrator>().ReverseMap();
            CreateMap<Parameter, ParameterDTO.Result.Administrator>().ReverseMap();
            CreateMap<Parameter, ParameterDTO.Request.Publisher>().ReverseMap();
            CreateMap<Parameter, ParameterDTO.Result.Publisher>().ReverseMap();
        }
    }
}
