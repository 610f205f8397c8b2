/*
 * Builds two-way name-based maps between FormatType and its request and result DTOs. The
 * FormatType resolvers return the result type.
 */
using AutoMapper;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class FormatTypeProfile : Profile
    {
        public FormatTypeProfile()
        {
            CreateMap<FormatType, FormatTypeDTO.Request>().ReverseMap();
            CreateMap<FormatType, FormatTypeDTO.Result>().ReverseMap();
        }
    }
}
