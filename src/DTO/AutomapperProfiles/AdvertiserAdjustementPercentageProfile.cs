using AutoMapper;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    /// <summary>
    /// Maps advertiser adjustment percentages from the administrator request and to its result;
    /// all members match by name.
    /// </summary>
    public class AdvertiserAdjustementPercentageProfile : Profile
    {
        public AdvertiserAdjustementPercentageProfile()
        {
            CreateMap<AdvertiserAdjustementPercentageDTO.Request.Administrator, AdvertiserAdjustementPercentage>();
            CreateMap<AdvertiserAdjustementPercentage, AdvertiserAdjustementPercentageDTO.Result.Administrator>();
        }
    }
}
