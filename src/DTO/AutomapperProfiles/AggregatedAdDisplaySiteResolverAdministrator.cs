/*
 * Supplies the site name for the administrator view of an aggregated ad display. Resolve looks up
 * the site by IdSite and returns the site's own Name.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class AggregatedAdDisplaySiteResolverAdministrator : IValueResolver<AggregatedAdDisplay, AggregatedAdDisplayDTO.Result.Administrator, string>
    {
        private ISiteService SiteService;

        public AggregatedAdDisplaySiteResolverAdministrator(ISiteService siteService)
        {
            SiteService = siteService;
        }

        public string Resolve(AggregatedAdDisplay source, AggregatedAdDisplayDTO.Result.Administrator destination, string destMember, ResolutionContext context)
        {
            string member = null;
            // With no source or no IdSite, no lookup runs and null is returned.
            if (source != null && !string.IsNullOrEmpty(source.IdSite))
            {
                // If the site is not found, ?. gives null instead of throwing.
                member = SiteService.Get(source.IdSite).Result?.Name;
            }
            return member;
        }
    }
}
