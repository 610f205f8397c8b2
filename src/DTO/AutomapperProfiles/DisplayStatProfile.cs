/*
 * Maps DisplayStat to and from three role-specific DTOs by matching member names. ReverseMap makes
 * each pair two-way, with no custom rules.
 */
using AutoMapper;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class DisplayStatProfile : Profile
    {
        public DisplayStatProfile()
        {
            CreateMap<DisplayStat, DisplayStatDTOAdministrator>().ReverseMap();
            CreateMap<DisplayStat, DisplayStatDTOPublisher>().ReverseMap();
            CreateMap<DisplayStat, DisplayStatDTOCommercial>().ReverseMap();
        }
    }
}
