/*
 * Declares queries and bulk writes over aggregated ad display rows, keyed by day, site, format and
 * advertiser. The filtered queries return tuples, so each row comes with its related site, format,
 * bidder and site format. The stats query also nests the bidder's company, its commercial and the
 * commercial's company in an inner tuple.
 */
using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public interface IAggregatedAdDisplayRepository : IRepository<AggregatedAdDisplay>, IDisposable
    {
        Task<AggregatedAdDisplay> Save(AggregatedAdDisplay aggregatedAdDisplay);
        Task<List<AggregatedAdDisplay>> GetByDatesAndSiteAndFormat(DateTime beginDateTime, DateTime endDateTime, string idSite, string idFormat);
        /// <summary>
        /// A method that is adapted to the performance monitoring screen
        /// </summary>
        Task<List<(AggregatedAdDisplay AggregatedAdDisplay, Site Site, Format Format, Bidder Bidder, SiteFormat SiteFormat, Company Company)>> GetByFilter(AggregatedAdDisplayFilter filter);
        /// <summary>
        /// A method that is adapted to the commercial director screen
        /// </summary>
        Task<List<(AggregatedAdDisplay aad, Site s, Format f, Bidder b, SiteFormat sf)>> GetByCommercialFilter(AggregatedAdDisplayFilterCommercial filter);
        /// <summary>
        /// Returns one decimal for the day, site and advertiser, where GetByDayAndSiteAndAdvertiser
        /// returns the matching rows themselves.
        /// </summary>
        Task<decimal> GetCANetByDayAndSiteAndAdvertiser(DateTime day, string idSite, string idAdvertiser);
        Task<List<AggregatedAdDisplay>> CreateRange(List<AggregatedAdDisplay> adDisplays);
        /// <summary>
        /// Takes ids only, whereas CreateRange takes whole rows and returns them.
        /// </summary>
        Task DeleteRange(List<string> ids);
        Task<List<AggregatedAdDisplay>> GetByDayAndSiteAndAdvertiser(DateTime day, string idSite, string idAdvertiser);
        Task<decimal> GetFillrateByDayAndSiteFormat(DateTime day, SiteFormat siteFormat);
        Task<List<(AggregatedAdDisplay aggregatedAdDisplay, SiteFormat siteFormat, Publisher publisher, Company publisherCompany, Site site, Format format, Bidder bidder, (Company bidderCompany, Commercial commercial, Company commercialCompany) commercial)>> GetForGenerateDiplayStats(DateTime beginDate, DateTime endDate);
    }
}
