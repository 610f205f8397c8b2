/*
 * Supplies the advertiser name for the administrator view of an aggregated ad display. AutoMapper
 * calls Resolve while mapping that member, and Resolve looks up the advertiser through the
 * injected service and returns the advertiser's company name.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class AggregatedAdDisplayAdvertiserResolverAdministrator : IValueResolver<AggregatedAdDisplay, AggregatedAdDisplayDTO.Result.Administrator, string>
    {
        private IAdvertizerService AdvertiserService;

        public AggregatedAdDisplayAdvertiserResolverAdministrator(IAdvertizerService advertiserService)
        {
            AdvertiserService = advertiserService;
        }

        public string Resolve(AggregatedAdDisplay source, AggregatedAdDisplayDTO.Result.Administrator destination, string destMember, ResolutionContext context)
        {
            string member = null;
            // A null source or a null or empty IdAdvertiser skips the lookup, so AdvertiserName
            // stays null.
            if (source != null && !string.IsNullOrEmpty(source.IdAdvertiser))
            {
                // Each ?. step turns a missing advertiser, or an advertiser with no company, into
                // null rather than an exception.
                member = AdvertiserService.Get(source.IdAdvertiser).Result?.Company?.Name;
            }
            return member;
        }
    }
}
