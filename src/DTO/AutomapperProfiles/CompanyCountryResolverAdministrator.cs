/*
 * Fills a country member of the administrator company result with the country DTO that the country
 * service returns for IdCountry.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class CompanyCountryResolverAdministrator : IValueResolver<Company, CompanyDTO.Result.Administrator, CountryDTO.Result>
    {
        private ICountryService CountryService;

        public CompanyCountryResolverAdministrator(ICountryService countryService)
        {
            CountryService = countryService;
        }

        public CountryDTO.Result Resolve(Company source, CompanyDTO.Result.Administrator destination, CountryDTO.Result destMember, ResolutionContext context)
        {
            CountryDTO.Result member = null;
            // With no source or no IdCountry, no lookup runs and the country stays null.
            if (source != null && !string.IsNullOrEmpty(source.IdCountry))
            {
                // The Result of Get is used as is for the nested country.
                member = CountryService.Get(source.IdCountry).Result;
            }
            return member;
        }
    }
}
