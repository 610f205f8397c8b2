/*
 * Registers plain maps in both directions between Country and its request and result DTOs, with no
 * custom member rules.
 */
using AutoMapper;
using Biding.Database.Models;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class CountryProfile : Profile
    {
        public CountryProfile()
        {
            CreateMap<Country, CountryDTO.Request>();
            CreateMap<CountryDTO.Request, Country>();
            CreateMap<Country, CountryDTO.Result>();
            CreateMap<CountryDTO.Result, Country>();
        }
    }
}
