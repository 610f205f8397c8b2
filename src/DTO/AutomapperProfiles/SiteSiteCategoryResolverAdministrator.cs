/*
 * AutoMapper resolver that fills a site's category in the administrator view by looking up
 * IdSiteCategory through the category service and waiting on it.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;
using System;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class SiteSiteCategoryResolverAdministrator : IValueResolver<Site, SiteDTO.Result.Administrator, SiteCategoryDTO>
    {
        ISiteCategoryService SiteCategoryService;
        public SiteSiteCategoryResolverAdministrator(ISiteCategoryService siteCategoryService)
        {
            SiteCategoryService = siteCategoryService;
        }

        public SiteCategoryDTO Resolve(Site source, SiteDTO.Result.Administrator destination, SiteCategoryDTO destMember, ResolutionContext context)
        {
            SiteCategoryDTO SiteCategory = null;

            // A null site or an empty IdSiteCategory gives a null category without calling the
            // service.
            if (source != null && !String.IsNullOrEmpty(source.IdSiteCategory))
            {
                // Result waits synchronously for Get, and failures are wrapped in an
                // AggregateException.
                SiteCategory = SiteCategoryService.Get(source.IdSiteCategory).Result;
            }

            return SiteCategory;
        }
    }
}
