/*
 * AutoMapper resolver that fills a site's publisher in the administrator view by fetching
 * IdPublisher from the publisher service, blocking on the task.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;
using System;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class SitePublisherResolverAdministrator : IValueResolver<Site, SiteDTO.Result.Administrator, PublisherDTO.Result.Administrator>
    {
        IPublisherService PublisherService;
        public SitePublisherResolverAdministrator(IPublisherService publisherService)
        {
            PublisherService = publisherService;
        }

        public PublisherDTO.Result.Administrator Resolve(Site source, SiteDTO.Result.Administrator destination, PublisherDTO.Result.Administrator destMember, ResolutionContext context)
        {
            PublisherDTO.Result.Administrator Publisher = null;

            // A null site or an empty IdPublisher leaves the publisher null, with no service call.
            if (source != null && !String.IsNullOrEmpty(source.IdPublisher))
            {
                // Result blocks the mapping thread until Get finishes; errors arrive wrapped in an
                // AggregateException.
                Publisher = PublisherService.Get(source.IdPublisher).Result;
            }

            return Publisher;
        }
    }
}
