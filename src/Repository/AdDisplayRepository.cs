/*
 * Stores and reads ad display rows through an Entity Framework context, and the listing and lookup
 * methods add site and format names by left joins. Writes go through CreateRange, UpdateRange and
 * Save. Each saves at once and raises DB_SAVE_CHANGE when the save reports no affected rows.
 * Hourly buckets are central: GetCurrentAdDisplaysNotArchived and GetExistingAdDisplayLine pick
 * rows of the current UTC hour, and AggregateAdDisplays groups unarchived rows by the same nine
 * fields plus creation date and hour. Archived rows are listed by GetAllArchived and removed by
 * DeleteArchived or DeleteAllArchived, while GetJoinIdsByAdDisplayId gathers related ids and
 * margins into an AdDisplayExternalIds.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public class AdDisplayRepository : Repository<Models.AdDisplay>, IAdDisplayRepository
    {
        public AdDisplayRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {


        }

        /// <summary>
        /// Adds the whole list and saves it in one call, returning the same list it was given. An
        /// empty list saves nothing, so the zero count raises DB_SAVE_CHANGE.
        /// </summary>
        public async Task<List<Models.AdDisplay>> CreateRange(List<Models.AdDisplay> adDisplays)
        {
            await this.Context.AddRangeAsync(adDisplays);
            if (await this.Context.SaveChangesAsync() == 0)
            {
                throw new ApplicationException.CommonException(ApplicationException.ErrorCodes.DB_SAVE_CHANGE);
            }
            return adDisplays;
        }

        /// <summary>
        /// Marks every entity in the list as modified and saves in one call. As in CreateRange, an
        /// empty list or a save that changes no rows raises DB_SAVE_CHANGE.
        /// </summary>
        public async Task<List<Models.AdDisplay>> UpdateRange(List<Models.AdDisplay> adDisplays)
        {
            this.Context.UpdateRange(adDisplays);

            if (await this.Context.SaveChangesAsync() == 0)
            {
                throw new ApplicationException.CommonException(ApplicationException.ErrorCodes.DB_SAVE_CHANGE);
            }

            return adDisplays;
        }

        /// <summary>
        /// Get an existing adDisplay
        /// Create it or Update it
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        /// <exception cref="ApplicationException.CommonException"></exception>
        public override async Task<Models.AdDisplay> Save(Models.AdDisplay entity)
        {
            // An entity that IsValid refuses never reaches the context and is rejected with
            // DB_NOT_VALID_PARAMETER in the else branch.
            if (IsValid(entity))
            {
                Microsoft.EntityFrameworkCore.ChangeTracking.EntityEntry<Models.AdDisplay> result;
                // A null or empty Id means a new row: a fresh GUID string becomes its key before
                // it is added, so the caller gets the generated Id back on the returned entity.
                if (string.IsNullOrEmpty(entity.Id))
                {
                    entity.Id = Guid.NewGuid().ToString();
                    result = await this.Context.AddAsync(entity);
                }
                else if (Exist(entity.Id))
                {
                    // The Id is already stored, so the entity is attached as modified and all its
                    // columns are written on save.
                    result = this.Context.Update(entity);
                }
                else
                {
                    // A caller-supplied Id with no stored row is inserted under that same Id
                    // rather than under a new GUID.
                    result = await this.Context.AddAsync(entity);
                }
                if (await this.Context.SaveChangesAsync() == 0)
                {
                    throw new ApplicationException.CommonException(ApplicationException.ErrorCodes.DB_SAVE_CHANGE);
                }
                return result.Entity;
            }
            else
            {
                throw new ApplicationException.CommonException(ApplicationException.ErrorCodes.DB_NOT_VALID_PARAMETER);
            }
        }

        /// <summary>
        /// Get all currents Ad displays that are not yet archived
        /// </summary>
        /// <returns></returns>
        public async Task<List<Models.AdDisplay>> GetCurrentAdDisplaysNotArchived()
        {
            // Rows qualify when their CreationDate has the same calendar date and hour as the
            // current UTC time. At 14:37 UTC that means every unarchived row created from 14:00 to
            // 14:59 today. Because the date is compared too, 14:xx rows of earlier days are left
            // out.
            var now = DateTime.UtcNow;
            return await this.Context.AdDisplays
                .Where(ad => ad.Archived == false)
                /*Get all Ad Displays from the beginning of the hour (current hours)*/
                .Where(ad => ad.CreationDate.Hour == now.Hour)
                .Where(ad => ad.CreationDate.Date == now.Date)
                .ToListAsync();

        }

        /// <summary>
        /// Get an existing line in ad display table
        /// </summary>
        /// <param name="adDisplay"></param>
        /// <returns></returns>
        public async Task<Models.AdDisplay> GetExistingAdDisplayLine(Models.AdDisplay adDisplay)
        {
            var now = DateTime.UtcNow;
            // Looks for an unarchived row of the current UTC hour with the same nine values
            // AggregateAdDisplays groups on. Comparison is exact, NetRevenue and BidFloor
            // included. Null is returned when nothing matches, and the first match when several
            // do, with no ordering applied.
            var firstAdDisplay = await this.Context.AdDisplays
                .Where(ad => ad.Archived == false)
                .Where(ad => ad.IdSiteFormat == adDisplay.IdSiteFormat)
                .Where(ad => ad.BidderCode == adDisplay.BidderCode)
                .Where(ad => ad.Currency == adDisplay.Currency)
                .Where(ad => ad.Width == adDisplay.Width)
                .Where(ad => ad.Height == adDisplay.Height)
                .Where(ad => ad.Mediatype == adDisplay.Mediatype)
                .Where(ad => ad.NetRevenue == adDisplay.NetRevenue)
                .Where(ad => ad.StatusMessage == adDisplay.StatusMessage)
                .Where(ad => ad.BidFloor == adDisplay.BidFloor)
                /*Get all Ad Displays from the beginning of the hour (current hours)*/
                .Where(ad => ad.CreationDate.Hour == now.Hour)
                .Where(ad => ad.CreationDate.Date == now.Date)
                .FirstOrDefaultAsync();

            return firstAdDisplay;
        }

        public override async Task<List<Models.AdDisplay>> GetAll()
        {
            // Each join is a left join (into plus DefaultIfEmpty), so an ad display with no
            // matching site format, site or format is still returned, with the missing name left
            // null.
            var query = from adDisplay in Context.AdDisplays

                        join siteFormat in Context.SiteFormats on adDisplay.IdSiteFormat equals siteFormat.Id
                        into sf
                        from siteFormat in sf.DefaultIfEmpty()

                        join site in Context.Sites on siteFormat.IdSite equals site.Id
                        into s
                        from site in s.DefaultIfEmpty()

                        join format in Context.Formats on siteFormat.IdFormat equals format.Id
                        into f
                        from format in f.DefaultIfEmpty()

                        select new
                        {
                            ad = adDisplay,
                            siteName = site.Name,
                            formatName = format.Name
                        };

            var resultQuery = await query.ToListAsync();

            var adDisplays = new List<Models.AdDisplay>();
            // Names are copied onto the entity objects after the query runs, so each returned
            // entity carries the SiteName and FormatName of its joined site and format.
            resultQuery.ForEach(res =>
            {
                res.ad.SiteName = res.siteName;
                res.ad.FormatName = res.formatName;
                adDisplays.Add(res.ad);
            });
            return adDisplays;
        }

        public override async Task<Models.AdDisplay> GetById(string id)
        {

            // Same left-joined shape as GetAll, narrowed to one Id.
            var query = from adDisplay in Context.AdDisplays

                        join siteFormat in Context.SiteFormats on adDisplay.IdSiteFormat equals siteFormat.Id
                        into sf
                        from siteFormat in sf.DefaultIfEmpty()

                        join site in Context.Sites on siteFormat.IdSite equals site.Id
                        into s
                        from site in s.DefaultIfEmpty()

                        join format in Context.Formats on siteFormat.IdFormat equals format.Id
                        into f
                        from format in f.DefaultIfEmpty()

                        where adDisplay.Id == id

                        select new
                        {
                            ad = adDisplay,
                            siteName = site.Name,
                            formatName = format.Name
                        };

            var resultQuery = await query.FirstOrDefaultAsync();

            // No ad display has that Id, so the caller gets null rather than an entity with empty
            // names.
            if (resultQuery == null)
            {
                return null;
            }

            var adDisplays = resultQuery.ad;
            adDisplays.SiteName = resultQuery.siteName;
            adDisplays.FormatName = resultQuery.formatName;


            return adDisplays;
        }

        public async Task<List<Models.AdDisplay>> GetAllNotArchived()
        {
            // Unlike the joined queries, this reads the entities alone, so SiteName and FormatName
            // are not set by this method.
            return await this.Context.AdDisplays
                .Where(ad => ad.Archived == false)?
                .ToListAsync();
        }

        public async Task<List<Models.AdDisplay>> GetAllArchived()
        {
            // Same left joins as GetAll, kept to rows whose Archived flag is true; when none exist
            // the result is an empty list.
            var query = from adDisplay in Context.AdDisplays

                        join siteFormat in Context.SiteFormats on adDisplay.IdSiteFormat equals siteFormat.Id
                        into sf
                        from siteFormat in sf.DefaultIfEmpty()

                        join site in Context.Sites on siteFormat.IdSite equals site.Id
                        into s
                        from site in s.DefaultIfEmpty()

                        join format in Context.Formats on siteFormat.IdFormat equals format.Id
                        into f
                        from format in f.DefaultIfEmpty()

                        where adDisplay.Archived

                        select new
                        {
                            ad = adDisplay,
                            siteName = site.Name,
                            formatName = format.Name
                        };

            var resultQuery = await query.ToListAsync();

            var adDisplays = new List<Models.AdDisplay>();
            resultQuery.ForEach(res =>
            {
                res.ad.SiteName = res.siteName;
                res.ad.FormatName = res.formatName;
                adDisplays.Add(res.ad);
            });
            return adDisplays;
        }

        /// <summary>
        /// GetByFilter returns only one page, so this deletes at most the archived rows of one
        /// page; with no filter, every archived row. All removals are saved in one call, and the
        /// return value is the affected-row count (0 when nothing is archived).
        /// </summary>
        public async Task<int> DeleteArchived(Models.AdDisplayFilter filter = null)
        {
            int rowsAffected = 0;
            // With a filter, GetByFilter first takes one page out of all rows, and only the
            // archived rows on that page are kept. With Position 2 and Slice 10, rows 11 to 20 are
            // read; if three of them are archived, only those three are removed.
            var adDisplays = filter == null ? await GetAllArchived() : (await GetByFilter(filter)).Where(ad => ad.Archived).ToList();
            if (adDisplays != null && adDisplays.Any())
            {
                Context.AdDisplays.RemoveRange(adDisplays);
                rowsAffected = await Context.SaveChangesAsync();
            }

            return rowsAffected;
        }

        /// <summary>
        /// Removes each archived row separately through Delete, not in one batched save as
        /// DeleteArchived does. The list returned holds the rows read before the deletions.
        /// </summary>
        public async Task<List<Models.AdDisplay>> DeleteAllArchived()
        {
            var adDisplays = await GetAllArchived();
            if (adDisplays != null && adDisplays.Any())
            {
                foreach (var adDisplay in adDisplays)
                {
                    await Delete(adDisplay.Id);
                }
            }

            return adDisplays;
        }

        public async Task<List<List<Models.AdDisplay>>> AggregateAdDisplays(bool all = false)
        {
            // With all set, every row in the table, archived or not, is first flagged unarchived
            // and saved, so the grouping below covers the whole table. On an empty table
            // UpdateRange sees no affected rows and raises DB_SAVE_CHANGE.
            if (all)
            {
                var adDisplays = await Context.AdDisplays.ToListAsync();
                foreach (var adDisplay in adDisplays)
                {
                    adDisplay.Archived = false;
                }
                await UpdateRange(adDisplays);
                // Queries are untracked: the rows read next are new instances, which the caller
                // updates in turn, so these are let go.
                Context.ChangeTracker.Clear();
            }
            // Rows are scanned in the order the query returns them. Each row is compared only with
            // the first row of each existing bucket; the first bucket that matches takes it,
            // otherwise the row starts a new bucket.
            var allAdDisplaysForArchive = await GetAllNotArchived();
            var archivables = new List<List<Models.AdDisplay>>();
            // Example: rows A (10:05), B (10:40) and C (11:02) with equal key fields on one date
            // give buckets [A, B] and [C]. A row D differing only in BidFloor gets its own bucket
            // [D].
            foreach (var adDisplay in allAdDisplaysForArchive)
            {
                // The first row has no bucket to compare with; this branch and the unmatched case
                // below both start a one-row bucket.
                if (archivables.Any())
                {
                    var isAdd = false;
                    foreach (var archivableList in archivables)
                    {
                        // A bucket holds at least one row from the moment it is created, so this
                        // is never null. It stands for the whole bucket, since all its rows share
                        // the key and the hour.
                        var archivable = archivableList.FirstOrDefault();
                        // Equality is exact on all nine fields, so NetRevenue or BidFloor values
                        // differing in any digit land in different buckets.
                        if (archivable.IdSiteFormat == adDisplay.IdSiteFormat
                            && archivable.BidderCode == adDisplay.BidderCode
                            && archivable.Currency == adDisplay.Currency
                            && archivable.Width == adDisplay.Width
                            && archivable.Height == adDisplay.Height
                            && archivable.Mediatype == adDisplay.Mediatype
                            && archivable.NetRevenue == adDisplay.NetRevenue
                            && archivable.StatusMessage == adDisplay.StatusMessage
                            && archivable.BidFloor == adDisplay.BidFloor
                            )
                        {
                            // Date and hour together form an hourly bucket; comparing the hour
                            // alone would merge the same hour of different days.
                            if (archivable.CreationDate.Date == adDisplay.CreationDate.Date)
                            {
                                if (archivable.CreationDate.Hour == adDisplay.CreationDate.Hour)
                                {
                                    archivableList.Add(adDisplay);
                                    isAdd = true;
                                    // The break stops at the first matching bucket, so each row is
                                    // placed in exactly one bucket.
                                    break;
                                }
                            }

                        }
                    }
                    if (!isAdd)
                    {
                        var newArchivable = new List<Models.AdDisplay>();
                        newArchivable.Add(adDisplay);
                        archivables.Add(newArchivable);
                    }
                }
                else
                {
                    var newArchivable = new List<Models.AdDisplay>();
                    newArchivable.Add(adDisplay);
                    archivables.Add(newArchivable);
                }
            }

            return archivables;
        }

        /// <summary>
        /// Get the record number corresponding to the filters
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public async Task<int> GetRecordNumberByFilter(Models.AdDisplayFilter filter)
        {

            // Reads every left-joined row into memory and counts the list, so the result is the
            // number of rows the query yields. With Slice 20, a count of 45 means pages 1 to 3 for
            // GetByFilter, the last holding 5 rows.
            var query = from adDisplay in Context.AdDisplays

                        join siteFormat in Context.SiteFormats on adDisplay.IdSiteFormat equals siteFormat.Id
                        into sf
                        from siteFormat in sf.DefaultIfEmpty()

                        join site in Context.Sites on siteFormat.IdSite equals site.Id
                        into s
                        from site in s.DefaultIfEmpty()

                        join format in Context.Formats on siteFormat.IdFormat equals format.Id
                        into f
                        from format in f.DefaultIfEmpty()

                        select new
                        {
                            ad = adDisplay,
                            siteName = site.Name,
                            formatName = format.Name
                        };

            var resultQuery = await query.ToListAsync();

            var adDisplays = new List<Models.AdDisplay>();
            resultQuery.ForEach(res =>
            {
                res.ad.SiteName = res.siteName;
                res.ad.FormatName = res.formatName;
                adDisplays.Add(res.ad);
            });

            return adDisplays.Count();
        }
        /// <summary>
        /// Get the list of adDisplays corresponding to the page and the record limit by page
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public async Task<List<Models.AdDisplay>> GetByFilter(Models.AdDisplayFilter filter)
        {
            var query = from adDisplay in Context.AdDisplays

                        join siteFormat in Context.SiteFormats on adDisplay.IdSiteFormat equals siteFormat.Id
                        into sf
                        from siteFormat in sf.DefaultIfEmpty()

                        join site in Context.Sites on siteFormat.IdSite equals site.Id
                        into s
                        from site in s.DefaultIfEmpty()

                        join format in Context.Formats on siteFormat.IdFormat equals format.Id
                        into f
                        from format in f.DefaultIfEmpty()

                        select new
                        {
                            ad = adDisplay,
                            siteName = site.Name,
                            formatName = format.Name
                        };

            // Every joined row is read and given its names before any paging is applied.
            var resultQuery = await query.ToListAsync();

            var adDisplays = new List<Models.AdDisplay>();
            resultQuery.ForEach(res =>
            {
                res.ad.SiteName = res.siteName;
                res.ad.FormatName = res.formatName;
                adDisplays.Add(res.ad);
            });

            // Position is 1-based: Position 3 with Slice 20 skips 40 rows and returns rows 41 to
            // 60. No ordering is applied, so which rows fall on a page follows the query's return
            // order. A Position of 0 or below gives a negative skip, which Skip treats as none,
            // returning the first page.
            return adDisplays.Skip((filter.Position - 1) * filter.Slice).Take(filter.Slice).ToList();
        }

        public async Task<AdDisplayExternalIds> GetJoinIdsByAdDisplayId(string id)
        {
            // Follows left joins from the ad display to its site format, site, publisher and the
            // publisher's commercial. It also reaches the bidder whose PrebidName equals
            // BidderCode, and the advertiser through the internal advertiser row; any link not
            // found leaves its id null.
            var query = from ad in Context.AdDisplays

                        join sf in Context.SiteFormats on ad.IdSiteFormat equals sf.Id
                        into sfs
                        from sf in sfs.DefaultIfEmpty()

                        join s in Context.Sites on sf.IdSite equals s.Id
                        into ss
                        from s in ss.DefaultIfEmpty()

                        join p in Context.Publishers on s.IdPublisher equals p.Id
                        into ps
                        from p in ps.DefaultIfEmpty()

                        join c in Context.Commercials on p.IdCommercial equals c.Id
                        into cs
                        from c in cs.DefaultIfEmpty()

                        join b in Context.Bidders on ad.BidderCode equals b.PrebidName
                        into bs
                        from b in bs.DefaultIfEmpty()

                        join ia in Context.InternalAdvertisers on ad.Id equals ia.IdAd
                        into ias
                        from ia in ias.DefaultIfEmpty()

                        join a in Context.Advertisers on ia.IdAdvertiser equals a.Id
                        into @as
                        from a in @as.DefaultIfEmpty()

                        where ad.Id == id

                        select new AdDisplayExternalIds
                        {
                            // The cast to decimal? lets a missing joined row give null, which ??
                            // turns into a 0 margin instead of failing the read.
                            IdAdDisplay = ad.Id,
                            IdSiteFormat = sf.Id,
                            IdSite = s.Id,
                            IdPublisher = p.Id,
                            IdCommercial = c.Id,
                            IdBidder = b.Id,
                            IdAdvertiser = a.Id,
                            PublisherMargePercentage = (decimal?)p.MargePercentage ?? 0m,
                            CommercialMargePercentage = (decimal?)c.MargePercentage ?? 0m,
                            AdvertiserMargePercentage = (decimal?)a.MargePercentage ?? 0m,
                            BidderMargePercentage = (decimal?)b.MargePercentage ?? 0m,
                        };
            // When several rows match, such as several internal advertiser rows for one ad, only
            // the first is used, with no ordering applied. Null is returned when the Id is
            // unknown.
            var result = await query.FirstOrDefaultAsync();

            if(result != null)
            {

                var additionalCommercialCalc = 0m;
        
                // With no commercial found through the main chain, a second lookup tries to reach
                // one. It goes through the site when its id is known, otherwise from the site
                // format via its site. Those lookups inner-join the publisher, so a site without a
                // publisher yields no commercial and adds 0.
                if(result.IdCommercial == null)
                {
                    if(result.IdSite != null)
                    {
                        var additionalCommercialQuery = from s in Context.Sites

                                                        join p in Context.Publishers on s.IdPublisher equals p.Id

                                                        join c in Context.Commercials on p.IdCommercial equals c.Id
                                                        into cs
                                                        from c in cs.DefaultIfEmpty()

                                                        where s.Id == result.IdSite
                                                        select c;

                        var additionalCommercial = await additionalCommercialQuery.FirstOrDefaultAsync();

                        // A commercial found this way adds its MargePercentage; finding none adds
                        // 0.
                        additionalCommercialCalc = additionalCommercial != null ? additionalCommercial.MargePercentage : 0m;

                    }else
                    {
                        var additionalCommercialQuery = from sf in Context.SiteFormats

                                                        join s in Context.Sites on sf.IdSite equals s.Id
                                                        into ss
                                                        from s in ss.DefaultIfEmpty()

                                                        join p in Context.Publishers on s.IdPublisher equals p.Id

                                                        join c in Context.Commercials on p.IdCommercial equals c.Id
                                                        into cs
                                                        from c in cs.DefaultIfEmpty()

                                                        where sf.Id == result.IdSiteFormat
                                                        select c;

                        var additionalCommercial = await additionalCommercialQuery.FirstOrDefaultAsync();

                        additionalCommercialCalc = additionalCommercial != null ? additionalCommercial.MargePercentage : 0m;
                    }
                    
                }

                // When the commercial was missing, CommercialMargePercentage was coalesced to 0
                // above, so the sum equals the margin the extra lookup found, e.g. 0 + 5 = 5. When
                // the commercial was already found, 0 is added and the value stays as read.
                result.CommercialMargePercentage = result.CommercialMargePercentage + additionalCommercialCalc;

            }

            return result;
        }
    }


}
