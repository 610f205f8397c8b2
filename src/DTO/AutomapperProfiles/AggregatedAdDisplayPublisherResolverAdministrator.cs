/*
 * Supplies the publisher name for the administrator view of an aggregated ad display. Resolve
 * looks up the publisher through the injected service and returns that publisher's company name.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class AggregatedAdDisplayPublisherResolverAdministrator : IValueResolver<AggregatedAdDisplay, AggregatedAdDisplayDTO.Result.Administrator, string>
    {
        private IPublisherService PublisherService;

        public AggregatedAdDisplayPublisherResolverAdministrator(IPublisherService publisherService)
        {
            PublisherService = publisherService;
        }

        public string Resolve(AggregatedAdDisplay source, AggregatedAdDisplayDTO.Result.Administrator destination, string destMember, ResolutionContext context)
        {
            string member = null;
            // A null source or a null or empty IdPublisher skips the lookup, and PublisherName
            // stays null.
            if (source != null && !string.IsNullOrEmpty(source.IdPublisher))
            {
                // A missing publisher or a publisher with no company gives null.
                member = PublisherService.Get(source.IdPublisher).Result?.Company?.Name;
            }
            return member;
        }
    }
}
