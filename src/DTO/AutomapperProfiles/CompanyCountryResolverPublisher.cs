/*
 * Fills a country member of the publisher company result with the country DTO that the country
 * service returns for IdCountry.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class CompanyCountryResolverPublisher : IValueResolver<Company, CompanyDTO.Result.Publisher, CountryDTO.Result>
    {
        private ICountryService CountryService;

        public CompanyCountryResolverPublisher(ICountryService countryService)
        {
            CountryService = countryService;
        }

        public CountryDTO.Result Resolve(Company source, CompanyDTO.Result.Publisher destination, CountryDTO.Result destMember, ResolutionContext context)
        {
            CountryDTO.Result member = null;
            // Without a source or an IdCountry, the resolver returns null and makes no call.
            if (source != null && !string.IsNullOrEmpty(source.IdCountry))
            {
                // The Result of Get is passed through as the nested country.
                member = CountryService.Get(source.IdCountry).Result;
            }
            return member;
        }
    }
}
