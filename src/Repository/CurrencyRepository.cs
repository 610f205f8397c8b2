/*
 * Queries stored currency rows by day: ExistByDay checks the shared context for any row on a given
 * calendar date, and GetLastCurrencies returns every row that shares the latest Day value.
 */
using System;
using Microsoft.EntityFrameworkCore;

using Biding.Database.Models;

using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;



namespace Biding.Database.Repository
{
    public class CurrencyRepository : Repository<Currency>, ICurrencyRepository
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context"></param>
        /// <param name="contextFactory"></param>
        public CurrencyRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
        }

        /// <summary>
        /// Test if currencies list exist with the same day
        /// </summary>
        /// <param name="day"></param>
        /// <returns></returns>
        public async Task<bool> ExistByDay(DateTime day)
        {

            // Only the date parts are compared, so a day of 14:30 matches rows stored for any time
            // on that date; AsNoTracking fits because the rows are only checked for existence.
            List<Currency> currencies = await Context.Currencies.Where(c => c.Day.Date == day.Date).AsNoTracking().ToListAsync();

            return currencies != null && currencies.Any();
        }

        /// <summary>
        /// Get last currencies by day
        /// </summary>
        /// <returns></returns>
        public async Task<List<Currency>> GetLastCurrencies()
        {
            // A separate context from the factory is used and disposed here instead of the shared
            // Context.
            using (var context = ContextFactory.CreateDbContext())
            {
                // The newest Day is found first; an empty table gives null, and the method returns
                // null too.
                var currency = await context.Currencies.OrderByDescending(c => c.Day).FirstOrDefaultAsync();

                if (currency != null)
                {
                    // Day is compared exactly, including its time part, against the newest value.
                    return await context.Currencies.Where(c => c.Day == currency.Day).ToListAsync();
                }

                return null;
            }
        }

    }
}
