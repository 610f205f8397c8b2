/*
 * Registers AutoMapper maps between the AggregatedAdDisplay model and its administrator request
 * and result DTOs, in both directions. Only the model-to-result map adds extra work: it fills
 * display names through the resolver classes.
 */
using AutoMapper;
using Biding.Database.Models;
using AggregatedAdDisplayDTORequest = Biding.Database.DTO.AggregatedAdDisplayDTO.Request;
using AggregatedAdDisplayDTOResult = Biding.Database.DTO.AggregatedAdDisplayDTO.Result;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class AggregatedAdDisplayProfile : Profile
    {
        public AggregatedAdDisplayProfile()
        {
            CreateMap<AggregatedAdDisplay, AggregatedAdDisplayDTORequest.Administrator>();
            CreateMap<AggregatedAdDisplayDTORequest.Administrator, AggregatedAdDisplay>();
            // Six name fields come from resolvers, and each resolver does its own service lookup
            // when its id is set. A single mapped display can therefore cost up to six lookups,
            // and a list of 100 displays up to 600.
            CreateMap<AggregatedAdDisplay, AggregatedAdDisplayDTOResult.Administrator>()
                .ForMember(dest => dest.AdvertiserName, opt => opt.MapFrom<AggregatedAdDisplayAdvertiserResolverAdministrator>())
                .ForMember(dest => dest.BidderName, opt => opt.MapFrom<AggregatedAdDisplayBidderResolverAdministrator>())
                .ForMember(dest => dest.CommercialName, opt => opt.MapFrom<AggregatedAdDisplayCommercialResolverAdministrator>())
                .ForMember(dest => dest.FormatName, opt => opt.MapFrom<AggregatedAdDisplayFormatResolverAdministrator>())
                .ForMember(dest => dest.SiteName, opt => opt.MapFrom<AggregatedAdDisplaySiteResolverAdministrator>())
                .ForMember(dest => dest.PublisherName, opt => opt.MapFrom<AggregatedAdDisplayPublisherResolverAdministrator>());
            // No resolver runs in this direction; members are matched by name only, so the
            // looked-up names are not turned back into ids.
            CreateMap<AggregatedAdDisplayDTOResult.Administrator, AggregatedAdDisplay>();
        }
    }
}
