using AutoMapper;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    /// <summary>
    /// Request maps copy matching members onto the site format. Publisher and administrator results
    /// resolve their format through services, which throw when it is missing; the commercial
    /// result takes site and format from the loaded navigations.
    /// </summary>
    public class SiteFormatProfile : Profile
    {
        public SiteFormatProfile()
        {
            CreateMap<SiteFormatDTO.Request.Publisher, SiteFormat>();
            CreateMap<SiteFormatDTO.Request.Commercial, SiteFormat>();
            CreateMap<SiteFormatDTO.Request.Administrator, SiteFormat>();
            CreateMap<SiteFormat, SiteFormatDTO.Result.Publisher>()
                .ForMember(dest => dest.Site, opt => opt.MapFrom<SiteFormatSiteResolverPublisher>())
                .ForMember(dest => dest.Format, opt => opt.MapFrom<SiteFormatFormatResolverPublisher>())
                ;
            // Deletable has no resolver for these views and stays false; nothing holds
            // IdDedicatedBidderParam.
            CreateMap<SiteFormat, SiteFormatDTO.Result.Commercial>()
                .ForMember(dest => dest.Deletable, opt => opt.Ignore())
                ;
            CreateMap<SiteFormat, SiteFormatDTO.Result.Administrator>()
                .ForMember(dest => dest.Format, opt => opt.MapFrom<SiteFormatFormatResolverAdministrator>())
                .ForMember(dest => dest.Sizes, opt => opt.MapFrom<SiteFormatSizeResolverAdministrator>())
                .ForMember(dest => dest.GarraVoFormatNames, opt => opt.MapFrom<SiteFormatGarraVoFormatNameResolverAdministrator>())
                .ForMember(dest => dest.Deletable, opt => opt.Ignore())
                .ForMember(dest => dest.IdDedicatedBidderParam, opt => opt.Ignore())
                ;
        }
    }
}
