/*
 * Builds and runs a filtered read of aggregated response-time rows on a short-lived context taken
 * from the factory, not the shared one. Site and bidder filters each narrow by a single value or
 * by a list. The date bounds compare calendar days only and both are inclusive. The related Site
 * of each row is loaded with it.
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
    public class AggregatedResponseTimeRepository : Repository<AggregatedResponseTime>, IAggregatedResponseTimeRepository
    {
        public AggregatedResponseTimeRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
        }

        public async Task<List<AggregatedResponseTime>> GetByFilter(ResponseTimeFilter filter)
        {
            // A null filter is rejected before any context is created.
            if (filter == null)
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }

            try
            {
                // The context is disposed when the block ends, so the rows come back already fully
                // materialised by ToListAsync.
                using (var _context = ContextFactory.CreateDbContext())
                {
                    var query = _context.AggregatedResponseTimes.Select(arp => arp);

                    // A non-empty single IdSite takes precedence and the IdSites list is then
                    // ignored. A null or empty list adds no site restriction at all.
                    if (!string.IsNullOrEmpty(filter.IdSite))
                    {
                        query = query.Where(req => req.IdSite == filter.IdSite);
                    }
                    else if (filter.IdSites != null && filter.IdSites.Any())
                    {
                        query = query?.Where(req => filter.IdSites.Contains(req.IdSite));
                    }

                    // The bidder filter follows the same rule: a non-empty BidderCode wins over
                    // BidderCodes.
                    if (!string.IsNullOrEmpty(filter.BidderCode))
                    {
                        query = query.Where(req => req.BidderCode == filter.BidderCode);
                    }
                    else if (filter.BidderCodes != null && filter.BidderCodes.Any())
                    {
                        query = query?.Where(req => filter.BidderCodes.Contains(req.BidderCode));
                    }

                    // DateTime.MinValue means the bound is unset. Because only .Date is compared,
                    // a begin value of 18:00 still admits rows created at 00:05 that same day.
                    if (filter.BeginDateTime != DateTime.MinValue)
                    {
                        query = query?.Where(a => a.CreationDate.Date >= filter.BeginDateTime.Date);
                    }

                    if (filter.EndDateTime != DateTime.MinValue)
                    {
                        query = query?.Where(a => a.CreationDate.Date <= filter.EndDateTime.Date);
                    }

                    // Include fetches each row's Site in the same query.
                    return await query?.Include(r => r.Site)?.ToListAsync();
                }

            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
