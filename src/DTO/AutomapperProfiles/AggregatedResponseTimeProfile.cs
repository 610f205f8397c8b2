/*
 * Maps aggregated response times to the administrator result DTO and back, taking SiteName from
 * the Site navigation.
 */
using AutoMapper;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class AggregatedResponseTimeProfile : Profile
    {
        public AggregatedResponseTimeProfile()
        {
            // A null Site leaves SiteName null, because AutoMapper's expression mapping does not
            // throw on it.
            CreateMap<AggregatedResponseTime, AggregatedResponseTimeDTO.Result.Administrator>()
                .ForMember(a => a.SiteName, opt => opt.MapFrom(a => a.Site.Name));
            CreateMap<AggregatedResponseTimeDTO.Result.Administrator, AggregatedResponseTime>();
        }
    }
}
