/*
 * Maps Alert to AlertDTO and back by matching member names.
 */
using AutoMapper;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class AlertProfile : Profile
    {
        public AlertProfile()
        {
            CreateMap<Alert, AlertDTO>().ReverseMap();
        }
    }
}
