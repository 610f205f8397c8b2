/*
 * Maps Currency to and from its administrator request and result DTOs by matching member names,
 * and ReverseMap supplies the opposite direction.
 */
using AutoMapper;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class CurrencyProfile : Profile
    {
        public CurrencyProfile()
        {
            CreateMap<Currency, CurrencyDTO.Request.Administrator>().ReverseMap();
            CreateMap<Currency, CurrencyDTO.Result.Administrator>().ReverseMap();
        }
    }
}
