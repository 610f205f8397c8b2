using System;
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    /// <summary>
    /// Loads the country view for a site's IdCountry. It is null when the id is empty or no record
    /// is found.
    /// </summary>
    public class SiteCountryResolverCommercial : IValueResolver<Site, SiteDTO.Result.Commercial, CountryDTO.Result>
    {
        private ICountryService CountryService;
        public SiteCountryResolverCommercial(ICountryService countryService)
        {
            CountryService = countryService;
        }
        public CountryDTO.Result Resolve(Site source, SiteDTO.Result.Commercial destination, CountryDTO.Result destMember, ResolutionContext context)
        {
            CountryDTO.Result res = null;
            if (source != null && !String.IsNullOrEmpty(source.IdCountry))
            {
                res = CountryService.Get(source.IdCountry).Result;
            }

            return res;
        }
    }

    /// <summary>
    /// Loads the commercial view of the site's publisher. This may in turn run the publisher
    /// company resolver.
    /// </summary>
    public class SitePublisherResolverCommercial : IValueResolver<Site, SiteDTO.Result.Commercial, PublisherDTO.Result.Commercial>
    {
        private IPublisherServiceCommercial PublisherService;
        public SitePublisherResolverCommercial(IPublisherServiceCommercial publisherService)
        {
            PublisherService = publisherService;
        }
        public PublisherDTO.Result.Commercial Resolve(Site source, SiteDTO.Result.Commercial destination, PublisherDTO.Result.Commercial destMember, ResolutionContext context)
        {
            PublisherDTO.Result.Commercial res = null;
            if (source != null && !String.IsNullOrEmpty(source.IdPublisher))
            {
                // Blocks synchronously. A missing publisher leaves the member null without
                // throwing.
                res = PublisherService.Get(source.IdPublisher).Result;
            }

            return res;
        }
    }

    /// <summary>
    /// Resolves the site category from IdSiteCategory. An empty id skips the lookup and gives null.
    /// </summary>
    public class SiteSiteCategoryResolverCommercial : IValueResolver<Site, SiteDTO.Result.Commercial, SiteCategoryDTO>
    {
        private ISiteCategoryService SiteCategoryService;
        public SiteSiteCategoryResolverCommercial(ISiteCategoryService siteCategoryService)
        {
            SiteCategoryService = siteCategoryService;
        }
        public SiteCategoryDTO Resolve(Site source, SiteDTO.Result.Commercial destination, SiteCategoryDTO destMember, ResolutionContext context)
        {
            SiteCategoryDTO res = null;
            if (source != null && !String.IsNullOrEmpty(source.IdSiteCategory))
            {
                res = SiteCategoryService.Get(source.IdSiteCategory).Result;
            }

            return res;
        }
    }

}
