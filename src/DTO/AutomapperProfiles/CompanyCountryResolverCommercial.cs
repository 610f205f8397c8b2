/*
 * Fills a country member of the commercial company result with the country DTO that the country
 * service returns for IdCountry.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class CompanyCountryResolverCommercial : IValueResolver<Company, CompanyDTO.Result.Commercial, CountryDTO.Result>
    {
        private ICountryService CountryService;

        public CompanyCountryResolverCommercial(ICountryService countryService)
        {
            CountryService = countryService;
        }

        public CountryDTO.Result Resolve(Company source, CompanyDTO.Result.Commercial destination, CountryDTO.Result destMember, ResolutionContext context)
        {
            CountryDTO.Result member = null;
            // A null source or a null or empty IdCountry skips the lookup, leaving the country
            // null.
            if (source != null && !string.IsNullOrEmpty(source.IdCountry))
            {
                // The service Result becomes the nested country unchanged.
                member = CountryService.Get(source.IdCountry).Result;
            }
            return member;
        }
    }
}
