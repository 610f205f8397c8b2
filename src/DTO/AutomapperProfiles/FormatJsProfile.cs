/*
 * Builds two-way name-based maps between FormatJs and its administrator request and result DTOs.
 * The result DTO is the type that FormatFormatJsResolverAdministrator returns.
 */
using AutoMapper;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class FormatJsProfile : Profile
    {
        public FormatJsProfile()
        {
            CreateMap<FormatJs, FormatJsDTO.Request.Administrator>().ReverseMap();
            CreateMap<FormatJs, FormatJsDTO.Result.Administrator>().ReverseMap();
        }
    } 
}
