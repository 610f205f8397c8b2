/*
 * Reads SiteFormatSize rows through the Context inherited from the base Repository, filtered by
 * site format id alone or together with a size id, and returns the matches as a list.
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
    public class SiteFormatSizeRepository : Repository<SiteFormatSize>, ISiteFormatSizeRepository
    {
        public SiteFormatSizeRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        { }

        public async Task<List<SiteFormatSize>> GetBySiteFormatId(string idSiteFormat)
        {
            // A null or empty id is rejected with a CommonException before any query runs.
            if (string.IsNullOrEmpty(idSiteFormat))
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }
            return await Context.SiteFormatSizes.Where(fs => fs.IdSiteFormat == idSiteFormat)?.ToListAsync();
        }

        public async Task<List<SiteFormatSize>> GetBySiteFormatIdAndSizeId(string idSiteFormat, string idSize)
        {
            // Here a missing id returns null instead of throwing, so callers must check for null
            // as well as for an empty list.
            if (string.IsNullOrEmpty(idSiteFormat) || string.IsNullOrEmpty(idSize))
            {
                return null;
            }
            // The chained Where calls act as one AND filter.
            return await Context.SiteFormatSizes.Where(fs => fs.IdSiteFormat == idSiteFormat).Where(fs => fs.IdSize == idSize)?.ToListAsync();
        }
    }
}
