/*
 * Supplies the advertiser name for the administrator view of a bidder. Resolve looks up the
 * bidder's advertiser through the injected service and returns that advertiser's company name,
 * which BidderProfile writes into AdvertiserName.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class BidderAdvertiserResolverAdministrator : IValueResolver<Bidder, BidderDTO.Result.Administrator, string>
    {
        private IAdvertizerService AdvertiserService;

        public BidderAdvertiserResolverAdministrator(IAdvertizerService advertiserService)
        {
            AdvertiserService = advertiserService;
        }

        public string Resolve(Bidder source, BidderDTO.Result.Administrator destination, string destMember, ResolutionContext context)
        {
            string member = null;
            // A null bidder or a null or empty IdAdvertiser skips the lookup, and the resolver
            // returns null.
            if (source != null && !string.IsNullOrEmpty(source.IdAdvertiser))
            {
                // A missing advertiser or an advertiser without a company gives null
                // here.
                member = AdvertiserService.Get(source.IdAdvertiser).Result?.Company?.Name;
            }
            return member;
        }
    }
}
