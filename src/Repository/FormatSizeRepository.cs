using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Biding.Database.Models;
using Biding.Database.ApplicationException;
using System.Linq;
using Microsoft.EntityFrameworkCore;

namespace Biding.Database.Repository
{
    public class FormatSizeRepository : Repository<FormatSize>, IFormatSizeRepository
    {
        public FormatSizeRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
        }

        /// <summary>
        /// A null or empty format id throws PARAMETER_NULL instead of querying.
        /// </summary>
        public async Task<List<FormatSize>> GetByFormatId(string idFormat)
        {
            if (String.IsNullOrEmpty(idFormat))
                throw new CommonException(ErrorCodes.PARAMETER_NULL);

            var formatSizeList = await Context.FormatSizes.Where(fs => fs.IdFormat == idFormat)?.ToListAsync();
            return formatSizeList;
        }

        /// <summary>
        /// Returns the sizes linked to one site format through its size rows; an unknown id gives
        /// an empty list.
        /// </summary>
        public async Task<List<FormatSize>> GetByIdSiteFormat(string idSiteFormat)
        {
            using (BidingContext _context = ContextFactory.CreateDbContext())
            {
                var formatSizeList = await _context.SiteFormatSizes.Where(sfs => sfs.IdSiteFormat == idSiteFormat)?.Select(sfs => sfs.FormatSize).ToListAsync();
                return formatSizeList;
            }
        }

        /// <summary>
        /// Unlike GetByFormatId, a missing id returns null rather than throwing, so callers must
        /// handle both null and an empty list.
        /// </summary>
        public async Task<List<FormatSize>> GetByFormatIdAndSizeId(string idFormat, string idSize)
        {
            if (String.IsNullOrEmpty(idFormat) || String.IsNullOrEmpty(idSize))
                return null;

            var formatSizeList = await Context.FormatSizes.Where(fs => fs.IdFormat == idFormat).Where(fs => fs.IdSize == idSize)?.ToListAsync();
            return formatSizeList;
        }
    }
}
