/*
 * AutoMapper value resolver that fills a site's country in the publisher view by fetching
 * IdCountry from the country service and waiting on the result.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;
using System;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class SiteCountryResolverPublisher : IValueResolver<Site, SiteDTO.Result.Publisher, CountryDTO.Result>
    {
        ICountryService CountryService;
        public SiteCountryResolverPublisher(ICountryService countryService)
        {
            CountryService = countryService;
        }

        public CountryDTO.Result Resolve(Site source, SiteDTO.Result.Publisher destination, CountryDTO.Result destMember, ResolutionContext context)
        {
            CountryDTO.Result Country = null;

            // A null site or an empty IdCountry gives a null country and makes no service call.
            if (source != null && !String.IsNullOrEmpty(source.IdCountry))
            {
                // This blocks on Get; an exception from the task is wrapped in an
                // AggregateException.
                Country = CountryService.Get(source.IdCountry).Result;
            }

            return Country;
        }
    }
}
