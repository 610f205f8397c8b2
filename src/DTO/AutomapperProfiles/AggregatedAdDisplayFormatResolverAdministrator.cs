/*
 * Supplies the format name for the administrator view of an aggregated ad display. The lookup is
 * keyed by the display's IdSiteFormat, and it returns the format's own Name rather than a company
 * name.
 */
using AutoMapper;
using Biding.Database.Models;
using Biding.Database.Service;

namespace Biding.Database.DTO.AutomapperProfiles
{
    public class AggregatedAdDisplayFormatResolverAdministrator : IValueResolver<AggregatedAdDisplay, AggregatedAdDisplayDTO.Result.Administrator, string>
    {
        private IFormatService FormatService;

        public AggregatedAdDisplayFormatResolverAdministrator(IFormatService formatService)
        {
            FormatService = formatService;
        }

        public string Resolve(AggregatedAdDisplay source, AggregatedAdDisplayDTO.Result.Administrator destination, string destMember, ResolutionContext context)
        {
            string member = null;
            // With no source or no IdSiteFormat, no lookup runs and null is returned.
            if (source != null && !string.IsNullOrEmpty(source.IdSiteFormat))
            {
                // If GetByIdSiteFormat finds nothing, ?. turns the missing format into null.
                member = FormatService.GetByIdSiteFormat(source.IdSiteFormat).Result?.Name;
            }
            return member;
        }
    }
}
