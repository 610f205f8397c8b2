/*
 * AutoMapper resolver that fills a site's status in the administrator view by fetching
 * IdSiteStatus from the status service, blocking on the task.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;
using System;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class SiteSiteStatusResolverAdministrator : IValueResolver<Site, SiteDTO.Result.Administrator, SiteStatusDTO.Result>
    {
        ISiteStatusService SiteStatusService;
        public SiteSiteStatusResolverAdministrator(ISiteStatusService siteStatusService)
        {
            SiteStatusService = siteStatusService;
        }

        public SiteStatusDTO.Result Resolve(Site source, SiteDTO.Result.Administrator destination, SiteStatusDTO.Result destMember, ResolutionContext context)
        {
            SiteStatusDTO.Result SiteStatus = null;

            // A null site or an empty IdSiteStatus leaves the status null, with no service call.
            if (source != null && !String.IsNullOrEmpty(source.IdSiteStatus))
            {
                // Result waits synchronously for Get, and an exception from it is wrapped in an
                // AggregateException.
                SiteStatus = SiteStatusService.Get(source.IdSiteStatus).Result;
            }

            return SiteStatus;
        }
    }
}
