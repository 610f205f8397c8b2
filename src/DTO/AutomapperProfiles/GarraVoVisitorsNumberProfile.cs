/*
 * Registers AutoMapper maps in both directions between GarraVoVisitorsNumber and its DTO. The
 * second CreateMap, with its ReverseMap, declares the same two maps again.
 */
using AutoMapper;
using Biding.Database.DTO;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class GarraVoVisitorsNumberProfile : Profile
    {
        public GarraVoVisitorsNumberProfile()
        {
            CreateMap<GarraVoVisitorsNumber, GarraVoVisitorsNumberDTO>()
                .ReverseMap();

            CreateMap<GarraVoVisitorsNumberDTO, GarraVoVisitorsNumber>()
               .ReverseMap();
        }
    }
}
