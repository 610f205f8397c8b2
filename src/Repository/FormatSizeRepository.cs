/*
 * Queries format sizes by format, by site format, or by a format and size pair. GetByFormatId and
 * GetByFormatIdAndSizeId use the shared Context, while GetByIdSiteFormat opens and disposes its
 * own context from the factory.
 */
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

        public async Task<List<FormatSize>> GetByFormatId(string idFormat)
        {
            // A null or empty format id is an error here, unlike GetByFormatIdAndSizeId, which
            // returns null.
            if (String.IsNullOrEmpty(idFormat))
                throw new CommonException(ErrorCodes.PARAMETER_NULL);

            return await Context.FormatSizes.Where(fs => fs.IdFormat == idFormat)?.ToListAsync();
        }

        /// <summary>
        /// Returns the format sizes of the site format's format whose size is one of its size rows;
        /// an unknown id gives an empty list.
        /// </summary>
        public async Task<List<FormatSize>> GetByIdSiteFormat(string idSiteFormat)
        {
            using (BidingContext _context = ContextFactory.CreateDbContext())
            {
                // A format size is kept when the site format has a size row with the same IdSize
                // and the site format's own IdFormat equals the format size's IdFormat. Both
                // conditions are subqueries on the same context.
                return await _context.FormatSizes.Where(fs => _context.SiteFormatSizes.Any(sfs => sfs.IdSiteFormat == idSiteFormat && sfs.IdSize == fs.IdSize && _context.SiteFormats.Any(sf => sf.Id == idSiteFormat && sf.IdFormat == fs.IdFormat))).ToListAsync();
            }
        }

        public async Task<List<FormatSize>> GetByFormatIdAndSizeId(string idFormat, string idSize)
        {
            // A missing id yields null rather than an empty list, so callers must check for null.
            if (String.IsNullOrEmpty(idFormat) || String.IsNullOrEmpty(idSize))
                return null;

            // Both Where calls apply, keeping only rows with this format and this size.
            return await Context.FormatSizes.Where(fs => fs.IdFormat == idFormat).Where(fs => fs.IdSize == idSize)?.ToListAsync();
        }
    }
}
