/*
 * Supplies the bidder name for the administrator view of an aggregated ad display. Resolve looks
 * up the bidder through the injected service and returns that bidder's company name.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class AggregatedAdDisplayBidderResolverAdministrator : IValueResolver<AggregatedAdDisplay, AggregatedAdDisplayDTO.Result.Administrator, string>
    {
        private IBidderService BidderService;

        public AggregatedAdDisplayBidderResolverAdministrator(IBidderService bidderService)
        {
            BidderService = bidderService;
        }

        public string Resolve(AggregatedAdDisplay source, AggregatedAdDisplayDTO.Result.Administrator destination, string destMember, ResolutionContext context)
        {
            string member = null;
            // Without a source or an IdBidder, no lookup runs and null is returned.
            if (source != null && !string.IsNullOrEmpty(source.IdBidder))
            {
                // A missing bidder or a bidder with no company yields null here.
                member = BidderService.Get(source.IdBidder).Result?.Company?.Name;
            }
            return member;
        }
    }
}
