/*
 * Adds size queries to the generic Repository: an existence check by exact dimensions and a lookup
 * of the sizes linked to a site format.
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
    public class SizeRepository : Repository<Size>, ISizeRepository
    {
        public SizeRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory) 
        {
        }

        /// <summary>
        /// Throws only for a null or empty Id; any other Id is reported as deletable without
        /// checking references.
        /// </summary>
        public async override Task<bool> CanDelete(string Id)
        {
            if (string.IsNullOrEmpty(Id))
            {
                throw new CommonException(ErrorCodes.ID_IS_EMPTY);
            }
            return true;
        }

        public async Task<bool> ExistBySize(int width, int height)
        {
            // The two filters combine as AND, so 300 by 250 matches only a row with both Width 300
            // and Height 250.
            return await Context.Sizes.Where(s => s.Width == width).Where(s => s.Height == height).FirstOrDefaultAsync() != null;
        }

        /// <summary>
        /// Sizes bound to the site format through its SiteFormatSizes rows.
        /// </summary>
        public async Task<List<Size>> GetBySiteFormatId(string id)
        {
            // Yields one size per matching link row, so a size linked twice appears twice, and the
            // list is empty when none match.
            return await (from sfs in Context.SiteFormatSizes
                          join s in Context.Sizes on sfs.IdSize equals s.Id
                          where sfs.IdSiteFormat == id
                          select s).ToListAsync();
        }
    }
}
