/*
 * AutoMapper resolver that fills a site's status in the publisher view by looking up IdSiteStatus
 * through the status service and blocking on the task.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;
using System;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class SiteSiteStatusResolverPublisher : IValueResolver<Site, SiteDTO.Result.Publisher, SiteStatusDTO.Result>
    {
        ISiteStatusService SiteStatusService;
        public SiteSiteStatusResolverPublisher(ISiteStatusService siteStatusService)
        {
            SiteStatusService = siteStatusService;
        }

        public SiteStatusDTO.Result Resolve(Site source, SiteDTO.Result.Publisher destination, SiteStatusDTO.Result destMember, ResolutionContext context)
        {
            SiteStatusDTO.Result SiteStatus = null;

            // If the site is null or IdSiteStatus is empty, the status stays null and the service
            // is skipped.
            if (source != null && !String.IsNullOrEmpty(source.IdSiteStatus))
            {
                // Result waits for Get to finish, and errors are wrapped in an AggregateException.
                SiteStatus = SiteStatusService.Get(source.IdSiteStatus).Result;
            }

            return SiteStatus;
        }
    }
}
