/*
 * Resolver that sets a publisher site view's deletable flag by asking the site repository whether
 * the site's Id can be deleted, waiting on that result.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Repository;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class SiteProfileDeletableResolver : IValueResolver<Site, SiteDTO.Result.Publisher, bool>
    {
        ISiteRepository SiteRepository;
        public SiteProfileDeletableResolver(ISiteRepository siteRepository)
        {
            SiteRepository = siteRepository;
        }

        public bool Resolve(Site source, SiteDTO.Result.Publisher destination, bool Deletable, ResolutionContext context)
        {

            // source is dereferenced directly, so it must not be null. The incoming Deletable
            // value is ignored.
            return SiteRepository.CanBeDelete(source.Id).Result;
        }
    }
}
