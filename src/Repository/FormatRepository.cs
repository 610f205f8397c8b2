/*
 * Reads formats from the database and enriches some of them. GetAll and GetById add the video
 * context name, looked up in the static VideoContextList, while the other queries join formats
 * with site formats or apply optional id filters. GetByName and GetByIdSiteFormat use the shared
 * Context, whereas GetByIdSite and GetByFilter each open and dispose a fresh context from the
 * factory.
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
    public class FormatRepository : Repository<Format>, IFormatRepository
    {
        public FormatRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
        }


        public override async Task<List<Format>> GetAll()
        {
            List<Format> formats = await base.GetAll();
            foreach (var format in formats)
            {
                // The name stays null when no video context has the format's IdVideoContext.
                format.VideoContextName = IVideoContextRepository.VideoContextList.Where(v => v.Id == format.IdVideoContext)?.FirstOrDefault()?.Name;
            }

            return formats;
        }

        /// <summary>
        /// An id the base lookup does not find returns null.
        /// </summary>
        public override async Task<Format> GetById(string id)
        {
            Format format = await base.GetById(id);
            // Skipped for a missing format, otherwise filled the same way as in GetAll.
            format?.VideoContextName = IVideoContextRepository.VideoContextList.Where(v => v.Id == format.IdVideoContext)?.FirstOrDefault()?.Name;

            return format;
        }

        public async Task<List<Format>> GetByName(string name)
        {
            // Substring match, so any format whose name contains the text is returned, not just
            // exact names.
            return await Context.Formats.Where(f => f.Name.Contains(name))?.ToListAsync();
        }

        public async Task<List<Format>> GetByIdSite(string idSite)
        {
            using (BidingContext _context = ContextFactory.CreateDbContext())
            {
                // A format linked to the site through several site format rows appears once per
                // row after the join, so Distinct keeps one copy.
                return await _context.Formats.Join(_context.SiteFormats, f => f.Id, sf => sf.IdFormat, (f, sf) => new { f, sf }).Where(h0 => h0.sf.IdSite == idSite).Select(h0 => h0.f)?.Distinct()?.ToListAsync();
            }
        }

        public async Task<Format> GetByIdSiteFormat(string idSiteFormat)
        {
            // Gives the format of the site format row with this id, or null when no such row
            // exists.
            var format = await Context.Formats.Join(Context.SiteFormats, f => f.Id, sf => sf.IdFormat, (f, sf) => new { f, sf })
                .Where(h0 => h0.sf.Id == idSiteFormat)
                .Select(h0 => h0.f)
                .FirstOrDefaultAsync();

            return format;
        }

        public async Task<List<Format>> GetByFilter(FormatFilter filter)
        {
            using (BidingContext _context = ContextFactory.CreateDbContext())
            {
                var request = _context.Formats.Select(f => f);

                // Each non-empty id list narrows the query further, so filters combine with AND,
                // and a null or empty list adds no condition. Example: IdFormats [a, b] with
                // IdFormatDiffusions [d] keeps formats a or b whose diffusion is d, and an
                // all-empty filter returns every format.
                if (filter.IdFormats != null && filter.IdFormats.Any())
                    request = request?.Where(req => filter.IdFormats.Contains(req.Id));

                if (filter.IdFormatJSs != null && filter.IdFormatJSs.Any())
                    request = request?.Where(req => filter.IdFormatJSs.Contains(req.IdFormatJs));

                if (filter.IdFormatDiffusions != null && filter.IdFormatDiffusions.Any())
                    request = request?.Where(req => filter.IdFormatDiffusions.Contains(req.IdFormatDiffusion));

                return await request?.ToListAsync();
            }
        }
    }
}
