/*
 * Supplies the commercial name for the administrator view of an aggregated ad display. Resolve
 * looks up the commercial through the injected service and returns the commercial's company name.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class AggregatedAdDisplayCommercialResolverAdministrator : IValueResolver<AggregatedAdDisplay, AggregatedAdDisplayDTO.Result.Administrator, string>
    {
        private ICommercialService CommercialService;

        public AggregatedAdDisplayCommercialResolverAdministrator(ICommercialService commercialService)
        {
            CommercialService = commercialService;
        }

        public string Resolve(AggregatedAdDisplay source, AggregatedAdDisplayDTO.Result.Administrator destination, string destMember, ResolutionContext context)
        {
            string member = null;
            // A null source or a null or empty IdCommercial skips the lookup and leaves
            // CommercialName null.
            if (source != null && !string.IsNullOrEmpty(source.IdCommercial))
            {
                // A missing commercial or a commercial with no company gives null.
                member = CommercialService.Get(source.IdCommercial).Result?.Company?.Name;
            }
            return member;
        }
    }
}
