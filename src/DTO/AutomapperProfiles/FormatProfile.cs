/*
 * Registers the Format mappings. Request DTOs for each role map both ways by name. Each role's
 * result view fills related objects through per-role value resolvers keyed on the format's ids.
 * The result views get no reverse map here.
 */
using AutoMapper;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class FormatProfile : Profile
    {
        public FormatProfile()
        {
            // Request maps carry no custom members, so fields copy by name in either direction.
            CreateMap<Format, FormatDTO.Request.Publisher>();
            CreateMap<FormatDTO.Request.Publisher, Format>();
            CreateMap<Format, FormatDTO.Request.Commercial>();
            CreateMap<FormatDTO.Request.Commercial, Format>();
            CreateMap<Format, FormatDTO.Request.Administrator>();
            CreateMap<FormatDTO.Request.Administrator, Format>();
            // The publisher and commercial views resolve only FormatDiffusion and FormatType.
            CreateMap<Format, FormatDTO.Result.Publisher>()
                .ForMember(dest => dest.FormatDiffusion, opt => opt.MapFrom<FormatFormatDiffusionResolverPublisher>())
                .ForMember(dest => dest.FormatType, opt => opt.MapFrom<FormatFormatTypeResolverPublisher>())
                ;
            CreateMap<Format, FormatDTO.Result.Commercial>()
                                .ForMember(dest => dest.FormatDiffusion, opt => opt.MapFrom<FormatFormatDiffusionResolverCommercial>())
                .ForMember(dest => dest.FormatType, opt => opt.MapFrom<FormatFormatTypeResolverCommercial>())
                ;
            // The administrator view adds FormatJs and GarraVoFormatName, so mapping one format
            // here can trigger up to four service lookups.
            CreateMap<Format, FormatDTO.Result.Administrator>()
                .ForMember(dest => dest.FormatDiffusion, opt => opt.MapFrom<FormatFormatDiffusionResolverAdministrator>())
                .ForMember(dest => dest.FormatType, opt => opt.MapFrom<FormatFormatTypeResolverAdministrator>())
                .ForMember(dest => dest.FormatJs, opt => opt.MapFrom<FormatFormatJsResolverAdministrator>())
                .ForMember(dest => dest.GarraVoFormatName, opt => opt.MapFrom<FormatGarraVoFormatNameAdministrator>())
                ;
        }
    }
}
