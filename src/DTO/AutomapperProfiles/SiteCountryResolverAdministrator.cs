/*
 * AutoMapper value resolver that fills a site's country in the administrator view. It looks up
 * IdCountry through the country service and waits on the task.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;
using System;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class SiteCountryResolverAdministrator : IValueResolver<Site, SiteDTO.Result.Administrator, CountryDTO.Result>
    {
        ICountryService CountryService;
        public SiteCountryResolverAdministrator(ICountryService countryService)
        {
            CountryService = countryService;
        }

        public CountryDTO.Result Resolve(Site source, SiteDTO.Result.Administrator destination, CountryDTO.Result destMember, ResolutionContext context)
        {
            CountryDTO.Result Country = null;

            // If the site is null or IdCountry is empty, the member is left null and the service
            // is not called.
            if (source != null && !String.IsNullOrEmpty(source.IdCountry))
            {
                // Result blocks until Get completes, and a faulted task surfaces as an
                // AggregateException during mapping.
                Country = CountryService.Get(source.IdCountry).Result;
            }

            return Country;
        }
    }
}
