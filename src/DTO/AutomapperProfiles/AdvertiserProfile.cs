using AutoMapper;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    /// <summary>
    /// Maps advertisers to and from the administrator request and result objects.
    /// </summary>
    public class AdvertiserProfile : Profile
    {
        public AdvertiserProfile()
        {
            // The stored company id is taken from the nested company's Id.
            CreateMap<AdvertiserDTO.Request.Administrator, Advertiser>()
                .ForMember(dest => dest.IdCompany, opt => opt.MapFrom(src => src.Company.Id));
            // The company is looked up through its service rather than read from the record.
            CreateMap<Advertiser, AdvertiserDTO.Result.Administrator>()
                .ForMember(dest => dest.Company, opt => opt.MapFrom<AdvertiserCompanyResolverAdministrator>());
        }
    }
}
