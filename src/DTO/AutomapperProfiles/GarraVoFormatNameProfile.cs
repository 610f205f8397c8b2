using AutoMapper;
using Biding.Database.DTO;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    /// <summary>
    /// Maps GarraVoFormatName to and from the administrator request and result views.
    /// </summary>
    public class GarraVoFormatNameProfile : Profile
    {
        public GarraVoFormatNameProfile()
        {
            CreateMap<GarraVoFormatName, GarraVoFormatNameDTO.Request.Administrator>()
                .ReverseMap();

            CreateMap<GarraVoFormatName, GarraVoFormatNameDTO.Result.Administrator>()
               .ReverseMap();
        }
    }
}
