using AutoMapper;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    /// <summary>
    /// The administrator result resolves GarraVoFormatName and Size through services. The
    /// reverse map created by ReverseMap carries neither resolver.
    /// </summary>
    public class FormatSizeProfile : Profile
    {
        public FormatSizeProfile()
        {
            CreateMap<FormatSize, FormatSizeDTO.Request.Administrator>().ReverseMap();
            CreateMap<FormatSize, FormatSizeDTO.Result.Administrator>()
                .ForMember(dest => dest.GarraVoFormatName, opt => opt.MapFrom<FormatSizeGarraVoFormatNameResolverAdministrator>())
                .ForMember(dest => dest.Size, opt => opt.MapFrom<FormatSizeSizeResolverAdministrator>())
                .ReverseMap();
        }
    }
}
