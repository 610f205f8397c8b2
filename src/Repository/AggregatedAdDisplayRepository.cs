/*
 * Reads and writes AggregatedAdDisplay rows through the BidingContext held by the base repository.
 * Most readers filter on whole calendar days of the aggregate's CreationDate in the database, then
 * narrow by site, format or user in memory, and return rows newest first. The report readers join
 * site formats, bidders, publishers, commercials and companies and return tuples; where a join is
 * a left join, an unmatched part is null. Writers add a batch with one save or delete by id
 * through raw SQL. The last three methods work on a single day.
 */
using Biding.Database.ApplicationException;
using Biding.Database.Models;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public class AggregatedAdDisplayRepository : Repository<AggregatedAdDisplay>, IAggregatedAdDisplayRepository
    {
        /// <summary>
        /// Both the context and the factory go to the base class; the methods here use only
        /// Context.
        /// </summary>
        public AggregatedAdDisplayRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
        }

        /// <summary>
        /// Both dates are compared by calendar day, so the end is inclusive: begin 3 March 15:00
        /// and end 5 March 08:00 keep every row created on 3, 4 or 5 March. A null or empty site or
        /// format turns that filter off.
        /// </summary>
        public async Task<List<AggregatedAdDisplay>> GetByDatesAndSiteAndFormat(DateTime beginDateTime, DateTime endDateTime, string idSite, string idFormat)
        {
            // Only the date range is applied in the database, on the aggregate's own date; site
            // and format filters run in memory afterwards.
            var result = await (from aad in Context.AggregatedAdDisplays
                                join sf in Context.SiteFormats on aad.IdSiteFormat equals sf.Id
                                where aad.CreationDate.Date >= beginDateTime.Date && aad.CreationDate.Date <= endDateTime.Date
                                select new { aad, sf }).ToListAsync();

            if (result != null && !string.IsNullOrEmpty(idSite))
                result = result.Where(r => r.sf.IdSite == idSite).ToList();

            if (result != null && !string.IsNullOrEmpty(idFormat))
                result = result.Where(r => r.sf.IdFormat == idFormat).ToList();

            var listAad = result.Select(r => r.aad);

            return listAad == null ? null : listAad.OrderByDescending(aad => aad.CreationDate).ToList();
        }

        /// <summary>
        /// Adds every row and saves once. A save that reports zero written rows, as an empty list
        /// does, throws CommonException with DB_SAVE_CHANGE. The same list instance is returned.
        /// </summary>
        public async Task<List<AggregatedAdDisplay>> CreateRange(List<AggregatedAdDisplay> adDisplays)
        {
            await Context.AddRangeAsync(adDisplays);

            if (await Context.SaveChangesAsync() == 0)
            {
                throw new CommonException(ErrorCodes.DB_SAVE_CHANGE);
            }

            return adDisplays;
        }

        /// <summary>
        /// Builds one parameterised DELETE with one placeholder per id. For three ids the text ends
        /// IN ({0},{1},{2}), and ExecuteSqlRawAsync binds the ids to those positions in list order.
        /// </summary>
        public virtual async Task DeleteRange(List<string> ids)
        {
            var sql = @"DELETE FROM ""AggregatedAdDisplays"" WHERE ""Id"" IN (";
            var index = 0;
            foreach (var id in ids)
            {
                sql = sql + "{" + index++ + "},";
            }
            // The trailing comma is removed only when at least one placeholder was written.
            if (index > 0)
                sql = sql.Remove(sql.Length - 1, 1);
            sql = sql + ")";
            await Context.Database.ExecuteSqlRawAsync(sql, ids.Cast<object>());
        }

        /// <summary>
        /// Returns one tuple per aggregate. Site, Format and the publisher Company are loaded by
        /// the Include calls on the site format. Bidder is null where the aggregate's IdBidder
        /// matches no bidder, because that join is a left join.
        /// </summary>
        public async Task<List<(AggregatedAdDisplay AggregatedAdDisplay, Site Site, Format Format, Bidder Bidder, SiteFormat SiteFormat, Company Company)>> GetByFilter(AggregatedAdDisplayFilter filter)
        {
            // As in GetByDatesAndSiteAndFormat, the range is checked against the aggregate's date
            // and the site and format filters run in memory.
            var result = await (from aad in Context.AggregatedAdDisplays
                                join sf in Context.SiteFormats.Include(s => s.Site.Company).Include(s => s.Format) on aad.IdSiteFormat equals sf.Id
                                join b in Context.Bidders on aad.IdBidder equals b.Id into bs
                                from b in bs.DefaultIfEmpty()
                                where aad.CreationDate.Date >= filter.BeginDateTime.Date && aad.CreationDate.Date <= filter.EndDateTime.Date
                                select new { aad, sf, b }).ToListAsync();

            // Unlike GetByDatesAndSiteAndFormat, only null turns these filters off. An empty
            // string keeps only rows whose id is empty.
            if (result != null && filter.IdSite != null)
                result = result.Where(r => r.sf.IdSite == filter.IdSite).ToList();

            if (result != null && filter.IdFormat != null)
                result = result.Where(r => r.sf.IdFormat == filter.IdFormat).ToList();

            // A user id (the publisher report's) keeps the sites of its company, when the user
            // belongs to that company.
            if (result != null && filter.IdUser != null)
            {
                // Membership is checked once. If the user is not in filter.IdCompany, the list
                // becomes empty; it does not fall back to all sites.
                bool member = await Context.UserCompanies.AnyAsync(uc => uc.IdUser == filter.IdUser && uc.IdCompany == filter.IdCompany);
                result = result.Where(r => member && r.sf.Site.IdCompany == filter.IdCompany).ToList();
            }

            // The bidder is the aggregate's own; site, format and publisher company come with the
            // site format.
            return result == null ? null : result.Select(result => (result.aad, result.sf.Site, result.sf.Format, result.b, result.sf, result.sf.Site.Company)).OrderByDescending(aad => aad.aad.CreationDate).ToList();
        }

        /// <summary>
        /// Collects what a display-stats run needs for a date range: the publisher through the
        /// site, the publisher's commercial and that commercial's company, and the bidder with its
        /// own company. Every join after the site format is a left join, so a missing publisher,
        /// bidder or commercial leaves null in its slot and the row is kept.
        /// </summary>
        public async Task<List<(AggregatedAdDisplay aggregatedAdDisplay, SiteFormat siteFormat, Publisher publisher, Company publisherCompany, Site site, Format format, Bidder bidder, (Company bidderCompany, Commercial commercial, Company commercialCompany) commercial)>> GetForGenerateDiplayStats(DateTime beginDate, DateTime endDate)
        {
            var result = await (from aad in Context.AggregatedAdDisplays
                                join sf in Context.SiteFormats.Include(s => s.Site.Company).Include(s => s.Format) on aad.IdSiteFormat equals sf.Id
                                join p in Context.Publishers on sf.Site.IdPublisher equals p.Id into ps
                                from p in ps.DefaultIfEmpty()
                                join b in Context.Bidders on aad.IdBidder equals b.Id into bs
                                from b in bs.DefaultIfEmpty()
                                join bc in Context.Companies on b.IdCompany equals bc.Id into bcs
                                from bc in bcs.DefaultIfEmpty()
                                join c in Context.Commercials on p.IdCommercial equals c.Id into cs
                                from c in cs.DefaultIfEmpty()
                                join cc in Context.Companies on c.IdCompany equals cc.Id into ccs
                                from cc in ccs.DefaultIfEmpty()
                                where aad.CreationDate.Date >= beginDate.Date && aad.CreationDate.Date <= endDate.Date
                                select new { aad, sf, p, b, bc, c, cc }).ToListAsync();

            // The nested tuple holds the bidder's company, the commercial and the commercial's
            // company, in that order.
            var results = result.Select(result => (result.aad, result.sf, result.p, result.sf.Site.Company, result.sf.Site, result.sf.Format, result.b, (result.bc, result.c, result.cc))).ToList();

            return results == null ? null : results.OrderByDescending(aad => aad.aad.CreationDate).ToList();
        }

        /// <summary>
        /// Every join here is an inner join, so an aggregate with no bidder, publisher or
        /// commercial is dropped. member is computed before the query and used inside it, so a
        /// non-member gets an empty list.
        /// </summary>
        public async Task<List<(AggregatedAdDisplay aad, Site s, Format f, Bidder b, SiteFormat sf)>> GetByCommercialFilter(AggregatedAdDisplayFilterCommercial filter)
        {
            // The sites whose publisher's commercial belongs to the company, for a user of that
            // company (as GetByFilter keeps a publisher user's sites); an unset end date leaves the
            // range open, as the report does for its adjustments.
            bool member = await Context.UserCompanies.AnyAsync(uc => uc.IdUser == filter.IdUser && uc.IdCompany == filter.IdCompany);
            var result = await (from aad in Context.AggregatedAdDisplays
                                join sf in Context.SiteFormats on aad.IdSiteFormat equals sf.Id
                                join b in Context.Bidders on aad.IdBidder equals b.Id
                                join p in Context.Publishers on sf.Site.IdPublisher equals p.Id
                                join c in Context.Commercials on p.IdCommercial equals c.Id
                                where member && c.IdCompany == filter.IdCompany && aad.CreationDate.Date >= filter.BeginDateTime.Date
                                && (filter.EndDateTime == DateTime.MinValue || aad.CreationDate.Date <= filter.EndDateTime.Date)
                                select new { aad, sf, s = sf.Site, f = sf.Format, b }).ToListAsync();

            // A single IdSite takes precedence over the IdSites list. With neither set, every site
            // of the company is kept.
            if (!string.IsNullOrEmpty(filter.IdSite))
                result = result.Where(r => r.sf.IdSite == filter.IdSite).ToList();
            else if (filter.IdSites != null && filter.IdSites.Any())
                result = result.Where(r => filter.IdSites.Contains(r.sf.IdSite)).ToList();

            return result == null ? null : result.Select(result => (result.aad, result.s, result.f, result.b, result.sf)).OrderByDescending(aad => aad.aad.CreationDate).ToList();
        }

        /// <summary>
        /// Sums CANetEuros over one site's aggregates for one day whose bidder belongs to the
        /// advertiser. IdSite is already fixed by the filter, so grouping by it gives at most one
        /// group. With no matching rows, FirstOrDefault returns 0.
        /// </summary>
        public async Task<decimal> GetCANetByDayAndSiteAndAdvertiser(DateTime day, string idSite, string idAdvertiser)
        {
            var result = (from aad in Context.AggregatedAdDisplays
                          join b in Context.Bidders on aad.IdBidder equals b.Id
                          where b.IdAdvertiser == idAdvertiser && aad.CreationDate.Date == day.Date && aad.IdSite == idSite
                          select aad).GroupBy(gr => gr.IdSite).Select(res => res.Sum(aad => aad.CANetEuros)).FirstOrDefault();

            return result;
        }

        /// <summary>
        /// Uses the same filter as GetCANetByDayAndSiteAndAdvertiser but returns the rows instead
        /// of their sum, in no set order.
        /// </summary>
        public async Task<List<AggregatedAdDisplay>> GetByDayAndSiteAndAdvertiser(DateTime day, string idSite, string idAdvertiser)
        {
            var result = await (from aad in Context.AggregatedAdDisplays
                                join b in Context.Bidders on aad.IdBidder equals b.Id
                                where b.IdAdvertiser == idAdvertiser && aad.CreationDate.Date == day.Date && aad.IdSite == idSite
                                select aad).ToListAsync();

            return result;
        }

        /// <summary>
        /// Fill rate is impressions over bid requests as a percentage, rounded to two places with
        /// halves away from zero. For example, 2 impressions for 3 bid requests gives 66.666…,
        /// which rounds to 66.67.
        /// </summary>
        public async Task<decimal> GetFillrateByDayAndSiteFormat(DateTime day, SiteFormat siteFormat)
        {
            var requetes = (from aad in Context.AggregatedAdDisplays select aad);

            // A null site format or a day of DateTime.MinValue removes that filter. With both
            // unset, the rate covers every aggregate.
            if (siteFormat != null)
                requetes = requetes.Where(aad => aad.IdSiteFormat == siteFormat.Id);

            if (day != DateTime.MinValue)
                requetes = requetes.Where(aad => aad.CreationDate.Date == day.Date);

            var dbRequetes = await requetes.ToListAsync();

            // Both totals are summed in memory after the query returns.
            decimal bidRequests = dbRequetes.Sum(aad => aad.BidRequests);
            decimal impressions = dbRequetes.Sum(aad => aad.Impressions);
            decimal fillRates = 0;
            // With no bid requests, the rate stays 0 rather than dividing by zero.
            if (bidRequests != 0)
            {
                fillRates = Math.Round(impressions / bidRequests * 100, 2, MidpointRounding.AwayFromZero);
            }

            return fillRates;
        }
    }
}
