/*
 * Stores and reads format-to-bidder parameter links through Entity Framework, and keeps their
 * ParameterTags text in step with the site's ad sizes and currency. Save and Delete write through
 * the shared Context, then look up the linked bidder parameter and its site formats to add or
 * strip the markers "@sizes", "[sizes]" and "<JPY=yen>". That marker step runs only when the
 * bidder parameter has DynamicAdSize or DynamicCurrency set. The two join queries open their own
 * context from the factory, while the other reads use the shared Context.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Biding.Database.Models;
using Microsoft.EntityFrameworkCore;

namespace Biding.Database.Repository
{
    public class FormatBidderParamRepository : Repository<FormatBidderParam>, IFormatBidderParamRepository
    {
        /// <summary>
        /// Used by Save and Delete to load the site formats whose sizes and currency decide which
        /// markers apply.
        /// </summary>
        private readonly ISiteFormatRepository SiteFormatRepository;
        /// <summary>
        /// The context and factory go to the base class, which exposes them as Context and
        /// ContextFactory.
        /// </summary>
        public FormatBidderParamRepository(BidingContext context, ISiteFormatRepository siteFormatRepository, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
            SiteFormatRepository = siteFormatRepository;
        }

        /// <summary>
        /// Returns null when the first save does not write exactly one row; otherwise returns the
        /// same instance that was passed in, with any markers added.
        /// </summary>
        public override async Task<FormatBidderParam> Save(FormatBidderParam entity)
        {
            var formatBidderParam = entity;
            // Exist comes from the base class and picks Update for a known Id and AddAsync
            // otherwise; either way the entry tracks this very object.
            var result = Exist(entity.Id) ? Context.FormatBidderParams.Update(entity) : await Context.FormatBidderParams.AddAsync(entity);
            if (result.State is EntityState.Added or EntityState.Modified)
            {
                var save = await Context.SaveChangesAsync() == 1;
                if (!save)
                    return null;

                // A missing bidder parameter skips the marker step, and the already saved entity
                // is returned as is.
                var bidderParam = await Context.BidderParams.FirstOrDefaultAsync(e => e.Id == entity.IdBidderParam);
                if (bidderParam == null)
                    return formatBidderParam;

                if (!bidderParam.DynamicAdSize && !bidderParam.DynamicCurrency)
                    return formatBidderParam;

                // Only site formats of the bidder parameter's site and of this entity's format are
                // considered.
                var siteFormats = await SiteFormatRepository.Query(
                    fbp => fbp.Where(sf => sf.IdSite == bidderParam.IdSite && sf.IdFormat == entity.IdFormat)
                    );

                // Markers are skipped when no site format matches, or when any match has currency
                // "USD" with AdSizes exactly "@300x250".
                if (siteFormats.Count == 0 || siteFormats.Any(sf => sf.Currency == "USD" && sf.AdSizes == "@300x250"))
                    return formatBidderParam;

                foreach (var siteFormat in siteFormats)
                {
                    var sizes = siteFormat.AdSizes.Split(';').ToList();
                    // Sizes keep their "@" only if one entry is exactly "@300x250"; otherwise
                    // every "@" is removed, so "300x250;@728x90" becomes ["300x250", "728x90"] and
                    // then matches the "[sizes]" branch below.
                    var adSizes = sizes.Any(size => size == "@300x250") ? sizes : sizes.Select(size => size.Replace("@", "")).ToList();

                    var currency = siteFormat.Currency;

                    if (bidderParam.DynamicAdSize)
                    {
                        if (adSizes.Contains("@300x250"))
                        {
                            // Because both size branches test for the text "sizes", at most one
                            // size marker is added across all site formats.
                            if (!formatBidderParam.ParameterTags.Contains("sizes"))
                            {
                                // Trim('\n') drops the leading newline when the tags were empty,
                                // so "" becomes "@sizes" and "a" becomes "a\n@sizes".
                                formatBidderParam.ParameterTags = $"{formatBidderParam.ParameterTags}\n@sizes".Trim('\n');
                            }
                        }

                        if (adSizes.Contains("300x250"))
                        {
                            if (!formatBidderParam.ParameterTags.Contains("sizes"))
                            {
                                formatBidderParam.ParameterTags = $"{formatBidderParam.ParameterTags}\n[sizes]".Trim('\n');
                            }
                        }
                    }

                    if (bidderParam.DynamicCurrency)
                    {
                        if (currency == "JPY")
                        {
                            if (!formatBidderParam.ParameterTags.Contains("currency"))
                            {
                                formatBidderParam.ParameterTags = $"{formatBidderParam.ParameterTags}\n<JPY=yen>".Trim('\n');
                            }
                        }
                    }
                }

                // The amended tags are copied onto the tracked entry and written in a second
                // SaveChangesAsync, whose row count is not checked.
                result.Entity.Value = formatBidderParam.Value;
                result.Entity.ParameterTags = formatBidderParam.ParameterTags;

                Context.Update(result.Entity);
                await Context.SaveChangesAsync();
            }
            return formatBidderParam;
        }

        /// <summary>
        /// Entities are not tracked, so changing them and calling SaveChanges on Context writes
        /// nothing.
        /// </summary>
        public async Task<List<FormatBidderParam>> GetAllAsNoTracking()
        {
            return await Context.FormatBidderParams
                .AsNoTracking()
                .ToListAsync();
        }

        /// <summary>
        /// Returns the first link for this format and bidder parameter, or null if there is none.
        /// </summary>
        public async Task<FormatBidderParam> GetByFormatIdAndBidderParamId(string idFormat, string idBidderParam)
        {
            return await Context.FormatBidderParams
                .Where(fbp => fbp.IdFormat == idFormat)
                .Where(fbp => fbp.IdBidderParam == idBidderParam)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Inner-joins each link to its bidder parameter, so links without a matching bidder
        /// parameter never match. The context is disposed when the method ends, so the returned
        /// entity is not tracked.
        /// </summary>
        public async Task<FormatBidderParam> GetByIdBidderAndIdSiteAndIdFormat(string idBidder, string idSite, string idFormat)
        {
            await using var context = ContextFactory.CreateDbContext();
            
            return await context.FormatBidderParams
                .Join(context.BidderParams,
                    fbp => fbp.IdBidderParam, bp => bp.Id,
                    (fbp, bp) => new { FormatBidderParams = fbp, BidderParams = bp })
                .Where(j => j.FormatBidderParams.IdFormat == idFormat)
                .Where(j => j.FormatBidderParams.IdBidderParam == j.BidderParams.Id)
                .Where(j => j.BidderParams.IdSite == idSite)
                .Where(j => j.BidderParams.IdBidder == idBidder)
                .Select(j => j.FormatBidderParams)
                .FirstOrDefaultAsync();
        }
        
        /// <summary>
        /// Same join as above, filtered also by advertiser; returns an empty list when nothing
        /// matches.
        /// </summary>
        public async Task<List<FormatBidderParam>> GetByFormatIdAndBidderIdAndAdvertizerIdAndSiteId(string idFormat, string idBidder, string idAdvertiser, string idSite)
        {
            await using var context = ContextFactory.CreateDbContext();
            
            return await context.FormatBidderParams
                .Join(context.BidderParams,
                    fbp => fbp.IdBidderParam, bp => bp.Id,
                    (fbp, bp) => new { FormatBidderParams = fbp, BidderParams = bp })
                .Where(j => j.FormatBidderParams.IdFormat == idFormat)
                .Where(j => j.BidderParams.IdBidder == idBidder)
                .Where(j => j.BidderParams.IdAdvertiser == idAdvertiser)
                .Where(j => j.BidderParams.IdSite == idSite)
                .Select(j => j.FormatBidderParams)
                .ToListAsync();
        }

        /// <summary>
        /// The markers are stripped only after the delete writes exactly one row.
        /// </summary>
        public override async Task Delete(string id)
        {
            var formatBidderParam = await GetById(id);
            Context.Remove(formatBidderParam);
            var result = await Context.SaveChangesAsync();
            if (result == 1)
            {
                var bidderParam = await Context.BidderParams.FirstOrDefaultAsync(bp => bp.Id == formatBidderParam.IdBidderParam);
                if(bidderParam == null)
                    return;
                // As in Save, markers exist only for dynamic ad sizes or currency.
                if (!bidderParam.DynamicAdSize && !bidderParam.DynamicCurrency)
                    return;

                // Site formats are matched by site alone, across every format of that site.
                var siteFormats = await SiteFormatRepository.Query(
                    fbp => fbp.Where(sf => sf.IdSite == bidderParam.IdSite)
                    );
                if (siteFormats == null || siteFormats.Count == 0)
                    return;

                foreach (var siteFormat in siteFormats)
                {
                    var sizes = siteFormat.AdSizes.Split(';').ToList();
                    var adSizes = sizes.Any(size => size == "@300x250") ? sizes : sizes.Select(size => size.Replace("@", "")).ToList();

                    var currency = siteFormat.Currency;

                    if (bidderParam.DynamicAdSize)
                    {
                        if (adSizes.Contains("@300x250"))
                        {
                            if (formatBidderParam.ParameterTags.Contains("sizes"))
                            {
                                // Only the marker text is replaced, so "a\n@sizes" becomes "a\n"
                                // and the leftover newline is removed below.
                                formatBidderParam.ParameterTags = formatBidderParam.ParameterTags.Replace("@sizes", "");
                            }
                        }

                        if (adSizes.Contains("300x250"))
                        {
                            if (formatBidderParam.ParameterTags.Contains("sizes"))
                            {
                                formatBidderParam.ParameterTags = formatBidderParam.ParameterTags.Replace("[sizes]", "");
                            }
                        }
                    }

                    if (bidderParam.DynamicCurrency)
                    {
                        if (currency == "JPY")
                        {
                            if (formatBidderParam.ParameterTags.Contains("currency"))
                            {
                                formatBidderParam.ParameterTags = formatBidderParam.ParameterTags.Replace("<JPY=yen>", "");
                            }
                        }
                    }
                }
            }
            // Runs whatever the delete's row count, removing every newline, so "x\n[sizes]\ny"
            // becomes "x\n\ny" after stripping and then "xy".
            formatBidderParam.ParameterTags = formatBidderParam.ParameterTags.Replace("\n","");
            // The update is written only while the context still tracks the entity.
            if (Context.Entry(formatBidderParam).State != EntityState.Detached)
            {
                Context.Update(formatBidderParam);
                await Context.SaveChangesAsync();
            }
        }
        /// <summary>
        /// Uses the shared Context, so the returned entities are tracked by it.
        /// </summary>
        public async Task<List<FormatBidderParam>> GetByBidderParamId(string id)
        {
            return await Context.FormatBidderParams
                .Where(fbp => fbp.IdBidderParam == id)
                .ToListAsync();
        }
    }
}
