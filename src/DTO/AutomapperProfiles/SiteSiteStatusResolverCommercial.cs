/*
 * AutoMapper resolver that fills a site's status in the commercial view from IdSiteStatus through
 * the status service, waiting on the result.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;
using System;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class SiteSiteStatusResolverCommercial : IValueResolver<Site, SiteDTO.Result.Commercial, SiteStatusDTO.Result>
    {
        ISiteStatusService SiteStatusService;
        public SiteSiteStatusResolverCommercial(ISiteStatusService siteStatusService)
        {
            SiteStatusService = siteStatusService;
        }

        public SiteStatusDTO.Result Resolve(Site source, SiteDTO.Result.Commercial destination, SiteStatusDTO.Result destMember, ResolutionContext context)
        {
            SiteStatusDTO.Result SiteStatus = null;

            // A null site or an empty IdSiteStatus returns null without calling the service.
            if (source != null && !String.IsNullOrEmpty(source.IdSiteStatus))
            {
                // Blocks on Get; a failed task surfaces as an AggregateException from the mapping
                // call.
                SiteStatus = SiteStatusService.Get(source.IdSiteStatus).Result;
            }

            return SiteStatus;
        }
    }
}
