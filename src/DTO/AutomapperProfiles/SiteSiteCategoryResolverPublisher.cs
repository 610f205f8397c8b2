/*
 * AutoMapper resolver that fills a site's category in the publisher view from IdSiteCategory via
 * the category service, waiting on the async result.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;
using System;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class SiteSiteCategoryResolverPublisher : IValueResolver<Site, SiteDTO.Result.Publisher, SiteCategoryDTO>
    {
        ISiteCategoryService SiteCategoryService;
        public SiteSiteCategoryResolverPublisher(ISiteCategoryService siteCategoryService)
        {
            SiteCategoryService = siteCategoryService;
        }

        public SiteCategoryDTO Resolve(Site source, SiteDTO.Result.Publisher destination, SiteCategoryDTO destMember, ResolutionContext context)
        {
            SiteCategoryDTO SiteCategory = null;

            // If the site is null or has no IdSiteCategory, null is returned and the service is
            // not called.
            if (source != null && !String.IsNullOrEmpty(source.IdSiteCategory))
            {
                // This blocks until Get completes; a faulted task throws an AggregateException
                // during mapping.
                SiteCategory = SiteCategoryService.Get(source.IdSiteCategory).Result;
            }

            return SiteCategory;
        }
    }
}
