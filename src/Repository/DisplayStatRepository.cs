/*
 * Stores, generates and queries DisplayStat rows. ManualSave takes a hand-entered stat, looks up
 * its site format, format, site, publisher, bidder and companies, derives fill rates, eCPMs and
 * revenue splits, and then inserts or updates it. GenerateForADay rebuilds one day of non-manual
 * stats from aggregated ad display tuples supplied by the injected aggregated-display repository,
 * and GenerateAll calls it once per day up to today. GetByFilter and GetByCommercialFilter narrow
 * a join of stats and publishers step by step. ManualSave and GenerateForADay open their own
 * contexts from the factory, while DeleteByPeriod, IsInit and both filters use the shared base
 * Context.
 */
using Biding.Database.ApplicationException;
using Biding.Database.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    /// <summary>
    /// Repository for DisplayStat entities that adds manual entry with derived figures, day-by-day
    /// generation from aggregated displays, and filtered reads.
    /// </summary>
    public class DisplayStatRepository : Repository<DisplayStat>, IDisplayStatRepository
    {
        /// <summary>
        /// Injected repository; GenerateForADay loads all of its rows before each day is rebuilt.
        /// </summary>
        private readonly IAdvertiserAdjustementPercentageRepository AdvertiserAdjustementPercentageRepository;
        /// <summary>
        /// Source of the joined tuples that GenerateForADay turns into DisplayStat rows.
        /// </summary>
        private readonly IAggregatedAdDisplayRepository AggregatedAdDisplayRepository;

        /// <summary>
        /// Hands the scoped context and the context factory to the base class, which exposes them
        /// as Context and ContextFactory.
        /// </summary>
        public DisplayStatRepository(BidingContext context, IAdvertiserAdjustementPercentageRepository advertiserAdjustementPercentageRepository, IAggregatedAdDisplayRepository aggregatedAdDisplayRepository, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
            AdvertiserAdjustementPercentageRepository = advertiserAdjustementPercentageRepository;
            AggregatedAdDisplayRepository = aggregatedAdDisplayRepository;
        }
        /// <summary>
        /// Completes and persists a manually entered stat. After validation, each related entity is
        /// loaded from a fresh factory context, and a missing site format, format, publisher, site
        /// or bidder company aborts with a plain Exception. All derived fields are overwritten
        /// whatever the caller sent, ManualInput is set to true, and the entity is then added or
        /// updated and saved.
        /// </summary>
        public async Task<DisplayStat> ManualSave(DisplayStat displayStat)
        {
            using BidingContext Context = ContextFactory.CreateDbContext();
            try
            {
                // Validation comes first, so every division below runs with nonzero BidRequests,
                // Impressions and amounts.
                if (IsValid(displayStat))
                {
                    // Everything else is resolved from the site format: the format from its
                    // IdFormat, and the site and publisher from its IdSite.
                    SiteFormat siteFormat = await Context.SiteFormats.Where(sf => sf.Id == displayStat.IdSiteFormat).FirstOrDefaultAsync();
                    if (siteFormat is null)
                    {
                        throw new Exception($"Save error, siteFormat does not exist");
                    }

                    Format format = await Context.Formats.Where(f => f.Id == siteFormat.IdFormat).FirstOrDefaultAsync();
                    if (format is null)
                    {
                        throw new Exception($"Save error, format does not exist");
                    }

                    // The publisher is reached through the site that owns this site format, by
                    // joining publishers to sites on IdPublisher.
                    Publisher publisher = await Context.Publishers.Join(Context.Sites, p => p.Id, s => s.IdPublisher, (p, s) => new { p, s }).Where(h => h.s.Id == siteFormat.IdSite).Select(h => h.p).FirstOrDefaultAsync();
                    if (publisher is null)
                    {
                        throw new Exception($"Save error, publisher does not exist");
                    }

                    Site site = await Context.Sites.Where(s => s.Id == siteFormat.IdSite).FirstOrDefaultAsync();
                    if (site is null)
                    {
                        throw new Exception($"Save error, site does not exist");
                    }

                    // The two companies are optional: a null result here is not an error, and
                    // their ids and names fall back to empty strings further down.
                    Company companyPublisher = await Context.Companies.Join(Context.Publishers, c => c.Id, p => p.IdCompany, (c, p) => new { c, p }).Where(h => h.p.Id == site.IdPublisher).Select(h => h.c).FirstOrDefaultAsync();
                    // The commercial company is found through the publisher's IdCommercial, not
                    // through the site.
                    Company companyCommercial = await Context.Companies.Join(Context.Commercials, c => c.Id, com => com.IdCompany, (c, com) => new { c, com }).Where(h => h.com.Id == publisher.IdCommercial).Select(h => h.c).FirstOrDefaultAsync();

                    // The bidder is resolved to its owning company, whose name becomes BidderName.
                    Company bidderCompany = await Context.Bidders.Join(Context.Companies, b => b.IdCompany, c => c.Id, (b, c) => new { b, c }).Where(h => h.b.Id == displayStat.IdBidder).Select(h => h.c).FirstOrDefaultAsync();
                    if (bidderCompany is null)
                    {
                        throw new Exception($"Save error, bidder does not exist");
                    }

                    // A manual entry has no separate prebid figures, so the prebid counts mirror
                    // the totals and the prebid rates below equal the regular ones.
                    displayStat.BidFloor = decimal.Zero;
                    displayStat.PrebidBidRequests = displayStat.BidRequests;
                    displayStat.PrebidImpressions = displayStat.Impressions;
                    displayStat.ManualInput = true;
                    // The ratio is rounded to two places before it is scaled to a percentage, so
                    // the result is a whole percent. For example, 250 impressions over 1000
                    // requests give 0.25, which becomes 25; 1 over 3 gives 0.33, which becomes 33.
                    displayStat.FillRate = displayStat.BidRequests == 0 ? decimal.Zero : Math.Round(Convert.ToDecimal(displayStat.Impressions) / Convert.ToDecimal(displayStat.BidRequests), 2, MidpointRounding.AwayFromZero) * 100;
                    displayStat.PrebidFillRate = displayStat.PrebidBidRequests == 0 ? decimal.Zero : Math.Round(Convert.ToDecimal(displayStat.PrebidImpressions) / Convert.ToDecimal(displayStat.PrebidBidRequests), 2, MidpointRounding.AwayFromZero) * 100;
                    // eCPM is revenue per thousand impressions, rounded to cents. For example,
                    // CADollars 12.5 over 5000 impressions gives 0.0025 times 1000, which is 2.50.
                    // If either currency amount is zero, both eCPMs are zero.
                    if (displayStat.Impressions != 0 && displayStat.CADollars != decimal.Zero && displayStat.CAEuros != decimal.Zero)
                    {
                        displayStat.ECPMDollars = Math.Round(displayStat.CADollars / displayStat.Impressions * 1000, 2, MidpointRounding.AwayFromZero);
                        displayStat.ECPMEuros = Math.Round(displayStat.CAEuros / displayStat.Impressions * 1000, 2, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        displayStat.ECPMDollars = decimal.Zero;
                        displayStat.ECPMEuros = decimal.Zero;
                    }
                    // Because PrebidImpressions was just copied from Impressions, these values
                    // always equal the non-prebid eCPMs.
                    if (displayStat.PrebidImpressions != 0 && displayStat.CADollars != decimal.Zero && displayStat.CAEuros != decimal.Zero)
                    {
                        displayStat.PrebidECPMDollars = Math.Round(displayStat.CADollars / displayStat.PrebidImpressions * 1000, 2, MidpointRounding.AwayFromZero);
                        displayStat.PrebidECPMEuros = Math.Round(displayStat.CAEuros / displayStat.PrebidImpressions * 1000, 2, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        displayStat.PrebidECPMDollars = decimal.Zero;
                        displayStat.PrebidECPMEuros = decimal.Zero;
                    }
                    // The publisher's margin sets the commission percentage, and a zero margin
                    // defaults to 25.
                    displayStat.CommissionEvlaVo = publisher.MargePercentage;
                    if (displayStat.CommissionEvlaVo == decimal.Zero)
                    {
                        displayStat.CommissionEvlaVo = 25;
                    }
                    decimal commercialMarge = site.CommercialMarge;
                    displayStat.FormatName = format.Name;
                    displayStat.SiteFormatName = siteFormat.Name;
                    // Each total net CPM is the revenue amount scaled by 1000, and the publisher
                    // variants are set to the same value.
                    displayStat.TotalCPMNetDollars = displayStat.CADollars * 1000;
                    displayStat.TotalCPMNetEuros = displayStat.CAEuros * 1000;
                    displayStat.TotalCPMNetEurosPublisher = displayStat.TotalCPMNetEuros;
                    displayStat.TotalCPMNetDollarsPublisher = displayStat.TotalCPMNetDollars;
                    displayStat.AdvertiserRevenuNetEuros = decimal.Zero;
                    displayStat.AdvertiserRevenuNetDollars = decimal.Zero;
                    displayStat.CANetEuros = displayStat.CAEuros;
                    displayStat.CANetDollars = displayStat.CADollars;
                    // Commission revenue is the net amount times the commission percentage,
                    // rounded at 22 decimals. For example, CANetEuros 100 at a commission of 25
                    // gives 25, which leaves 75 for the publisher on the next line.
                    displayStat.EvlaVoRevenuNetEuros = Math.Round(displayStat.CANetEuros * (displayStat.CommissionEvlaVo / 100), 22, MidpointRounding.AwayFromZero);
                    displayStat.EvlaVoRevenuNetDollars = Math.Round(displayStat.CANetDollars * (displayStat.CommissionEvlaVo / 100), 22, MidpointRounding.AwayFromZero);
                    displayStat.PublisherRevenuNetEuros = displayStat.CANetEuros - displayStat.EvlaVoRevenuNetEuros;
                    displayStat.PublisherRevenuNetDollars = displayStat.CANetDollars - displayStat.EvlaVoRevenuNetDollars;
                    // The commercial share is taken from the publisher's remainder, not from the
                    // gross amount. For example, a remainder of 75 with a CommercialMarge of 10
                    // gives 7.5, and a zero marge gives zero.
                    if (commercialMarge == decimal.Zero)
                    {
                        displayStat.CommercialRevenuNetEuros = decimal.Zero;
                        displayStat.CommercialRevenuNetDollars = decimal.Zero;
                    }
                    else
                    {
                        displayStat.CommercialRevenuNetEuros = Math.Round(displayStat.PublisherRevenuNetEuros * (commercialMarge / 100), 22, MidpointRounding.AwayFromZero);
                        displayStat.CommercialRevenuNetDollars = Math.Round(displayStat.PublisherRevenuNetDollars * (commercialMarge / 100), 22, MidpointRounding.AwayFromZero);
                    }
                    displayStat.SiteName = site.Name;
                    displayStat.IdSite = site.Id;
                    displayStat.IdFormat = format.Id;
                    displayStat.BidderName = bidderCompany.Name;
                    displayStat.CommissionAdvertiser = decimal.Zero;
                    // Missing companies are stored as empty strings rather than nulls.
                    displayStat.IdCompanyPublisher = companyPublisher is not null ? companyPublisher.Id : string.Empty;
                    displayStat.IdCompanyCommercial = companyCommercial is not null ? companyCommercial.Id : string.Empty;
                    displayStat.PublisherCompanyName = companyPublisher is not null ? companyPublisher.Name : string.Empty;
                    displayStat.CommercialCompanyName = companyCommercial is not null ? companyCommercial.Name : string.Empty;

                    EntityEntry result = null;

                    // With no Id, a new GUID is assigned and the row is inserted. With a given Id,
                    // the base Exist check chooses between an update and an insert that keeps that
                    // Id.
                    if (string.IsNullOrEmpty(displayStat.Id))
                    {
                        displayStat.Id = Guid.NewGuid().ToString();
                        result = await Context.AddAsync(displayStat);
                    }
                    else
                    {
                        if (Exist(displayStat.Id))
                        {
                            result = Context.Update(displayStat);
                        }
                        else
                        {
                            result = await Context.AddAsync(displayStat);
                        }
                    }
                    int aff = await Context.SaveChangesAsync();

                    // A save that touches no rows is reported as a save failure.
                    if (aff == 0)
                    {
                        throw new CommonException(ErrorCodes.DB_SAVE_CHANGE);
                    }

                    // The tracked entity is the instance that was passed in, now holding every
                    // derived field.
                    return (DisplayStat)result.Entity;
                }
                else
                {
                    throw new CommonException(ErrorCodes.DB_NOT_VALID_PARAMETER);
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                Context?.Dispose();
            }
        }

        /// <summary>
        /// Rejects a stat whose request count, impression count or either revenue amount is zero,
        /// or that has no site format or bidder id. Negative values pass. A null argument throws
        /// when its first property is read.
        /// </summary>
        public override bool IsValid(DisplayStat displayStat)
        {
            if (displayStat.BidRequests == 0)
            {
                return false;
            }
            if (displayStat.Impressions == 0)
            {
                return false;
            }
            if (displayStat.CAEuros == decimal.Zero)
            {
                return false;
            }
            if (displayStat.CADollars == decimal.Zero)
            {
                return false;
            }
            if (string.IsNullOrEmpty(displayStat.IdSiteFormat))
            {
                return false;
            }
            if (string.IsNullOrEmpty(displayStat.IdBidder))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes generated (non-manual) stats whose calendar day falls between the two dates,
        /// both ends included, and time of day is ignored. It runs on the shared base Context and
        /// saves immediately, so the deletion is committed before any caller continues. A MinValue
        /// for either bound throws PARAMETER_NULL.
        /// </summary>
        private async Task DeleteByPeriod(DateTime beginDate, DateTime endDate)
        {
            if (beginDate != DateTime.MinValue && endDate != DateTime.MinValue)
            {
                // Matching rows are loaded into memory first and then removed, and
                // SaveChangesAsync is skipped when nothing matched.
                List<DisplayStat> displayStats = await Context.DisplayStats?.Where(d => d.ManualInput == false)?.Where(d => d.Date.Date >= beginDate.Date)?.Where(d => d.Date.Date <= endDate.Date)?.ToListAsync();
                if (displayStats != null && displayStats.Count > 0)
                {
                    Context.DisplayStats.RemoveRange(displayStats);
                    await Context.SaveChangesAsync();
                }
            }
            else
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }
        }

        /// <summary>
        /// Rebuilds every day from a fixed start moment through the current UTC day, one day at a
        /// time and in order. Each day finishes before the next starts, and a failure stops the
        /// loop with later days left untouched.
        /// </summary>
        public async Task GenerateAll()
        {
            DateTime beginDate = DateTime.ParseExact("01/09/2020 00:00:01", "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            // The start day at midnight is compared with the current time, so today is still
            // processed.
            while (beginDate.Date <= DateTime.UtcNow)
            {
                await GenerateForADay(beginDate);
                beginDate = beginDate.AddDays(1);
            }
        }

        /// <summary>
        /// Reports whether the shared context holds at least one DisplayStat row, manual or
        /// generated. The query runs synchronously inside this async method.
        /// </summary>
        public async Task<bool> IsInit()
        {
            if (Context.DisplayStats.Any())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Regenerates one day's stats. It loads the aggregated tuples for the day, deletes that
        /// day's generated stats through DeleteByPeriod, and then adds one stat per qualifying
        /// tuple on a local factory context. Saves are batched, and a final save flushes whatever
        /// remains.
        /// </summary>
        public async Task GenerateForADay(DateTime day)
        {
            using BidingContext Context = ContextFactory.CreateDbContext();
            try
            {
                // Each tuple carries an aggregated display with its related entities, and a nested
                // commercial tuple whose first company supplies BidderName and whose third company
                // supplies the commercial company fields.
                List<(AggregatedAdDisplay aggregatedAdDisplay, SiteFormat siteFormat, Publisher publisher, Company publisherCompany, Site site, Format format, Bidder bidder, (Company company, Commercial commercial, Company companyCommercial) commercial)> aggregatedAdDisplays = await AggregatedAdDisplayRepository.GetForGenerateDiplayStats(day, day);
                List<AdvertiserAdjustementPercentage> advertiserAdjustementPercentages = await AdvertiserAdjustementPercentageRepository.GetAll();
                // Deletion comes after both loads and before the loop, and it spares manual rows,
                // so a manual stat for the day survives regeneration.
                await DeleteByPeriod(day, day);

                int count = 0;
                int countPlusOne = 1;
                int total = aggregatedAdDisplays.Count;

                foreach ((AggregatedAdDisplay aggregatedAdDisplay, SiteFormat siteFormat, Publisher publisher, Company publisherCompany, Site site, Format format, Bidder bidder, (Company company, Commercial commercial, Company companyCommercial) commercial) in aggregatedAdDisplays)
                {
                    count++;
                    // Logs progress once every 100 rows.
                    if (count % 100 == 0)
                    {
                        Console.WriteLine($"{count + 1} on {total}");
                    }
                    // The publisher margin fills both CommissionAdvertiser and CommissionEvlaVo.
                    // Unlike ManualSave, a zero margin does not default to 25 here; it makes the
                    // row be skipped.
                    decimal publisherMargePercentage = publisher.MargePercentage;
                    decimal commercialMarge = site.CommercialMarge;
                    // Reads the database without tracking, so a stat added earlier in this loop is
                    // found only after a batch save has written it.
                    DisplayStat existingCountry = await Context.DisplayStats.AsNoTracking().Where(d => d.IdAggregatedAdDisplay == aggregatedAdDisplay.Id)?.FirstOrDefaultAsync();
                    // A row is created only when no stat already references this aggregated
                    // display, the publisher margin is nonzero, the site format is named FULLPAGE
                    // and the format is named GAM. Both name checks ignore case.
                    if (existingCountry == null && publisherMargePercentage != 0 && siteFormat.Name.ToUpper() == "FULLPAGE" && format.Name.ToUpper() == "GAM")
                    {
                        // Counts and money figures are copied from the aggregated row as they are,
                        // with nothing recomputed. Ids and names from optional entities become
                        // null when those entities are absent.
                        DisplayStat newDsiplayStat = new DisplayStat()
                        {
                            Id = Guid.NewGuid().ToString(),
                            BidRequests = (long)aggregatedAdDisplay.BidRequests,
                            BidFloor = aggregatedAdDisplay.BidFloor,
                            TagRequests = (long)aggregatedAdDisplay.TagRequests,
                            PrebidBidRequests = (long)aggregatedAdDisplay.PrebidBidRequests,
                            Date = aggregatedAdDisplay.CreationDate,
                            ECPMDollars = aggregatedAdDisplay.ECpmNetDollars,
                            PrebidECPMDollars = aggregatedAdDisplay.PrebidECpmNetDollars,
                            ECPMEuros = aggregatedAdDisplay.ECpmNetEuros,
                            PrebidECPMEuros = aggregatedAdDisplay.PrebidECpmNetEuros,
                            FillRate = aggregatedAdDisplay.FillRate,
                            FormatName = format.Name,
                            SiteFormatName = siteFormat.Name,
                            Impressions = (long)aggregatedAdDisplay.Impressions,
                            PrebidImpressions = (long)aggregatedAdDisplay.PrebidImpressions,
                            TotalCPMNetDollars = aggregatedAdDisplay.TotalCPMNetDollars,
                            TotalCPMNetEuros = aggregatedAdDisplay.TotalCPMNetEuros,
                            TotalCPMNetDollarsPublisher = aggregatedAdDisplay.TotalCPMNetDollarsPublisher,
                            TotalCPMNetEurosPublisher = aggregatedAdDisplay.TotalCPMNetEurosPublisher,
                            CADollars = aggregatedAdDisplay.CADollars,
                            CAEuros = aggregatedAdDisplay.CAEuros,
                            AdvertiserRevenuNetEuros = aggregatedAdDisplay.AdvertiserRevenuNetEuros,
                            AdvertiserRevenuNetDollars = aggregatedAdDisplay.AdvertiserRevenuNetDollars,
                            CANetEuros = aggregatedAdDisplay.CANetEuros,
                            CANetDollars = aggregatedAdDisplay.CANetDollars,
                            EvlaVoRevenuNetEuros = aggregatedAdDisplay.EvlaVoRevenuNetEuros,
                            EvlaVoRevenuNetDollars = aggregatedAdDisplay.EvlaVoRevenuNetDollars,
                            PublisherRevenuNetEuros = aggregatedAdDisplay.PublisherRevenuNetEuros,
                            PublisherRevenuNetDollars = aggregatedAdDisplay.PublisherRevenuNetDollars,
                            CommercialRevenuNetEuros = aggregatedAdDisplay.CommercialRevenuNetEuros,
                            CommercialRevenuNetDollars = aggregatedAdDisplay.CommercialRevenuNetDollars,
                            SiteName = site.Name,
                            IdAggregatedAdDisplay = aggregatedAdDisplay.Id,
                            IdSite = site.Id,
                            IdFormat = format.Id,
                            IdBidder = bidder?.Id,
                            IdSiteFormat = siteFormat.Id,
                            BidderName = commercial.company?.Name,
                            CommissionAdvertiser = publisherMargePercentage,
                            CommissionEvlaVo = publisherMargePercentage,
                            IdCompanyPublisher = publisherCompany?.Id,
                            IdCompanyCommercial = commercial.companyCommercial?.Id,
                            PublisherCompanyName = publisherCompany?.Name,
                            CommercialCompanyName = commercial.companyCommercial?.Name,
                            CreationDate = aggregatedAdDisplay.CreationDate,
                            ModificationDate = aggregatedAdDisplay.CreationDate
                        };
                        await Context.DisplayStats.AddAsync(newDsiplayStat);
                    }
                    // Saves happen when count reaches 1, 101, 201 and so on, that is, after the
                    // first row and then every 100 rows.
                    if (count == countPlusOne)
                    {
                        await Context.SaveChangesAsync();
                        countPlusOne += 100;
                    }
                }
                // Flushes the rows added since the last batch. For example, with 250 rows, batch
                // saves ran at 1, 101 and 201, so this save writes rows 202 to 250.
                await Context.SaveChangesAsync();
                
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                Context?.Dispose();
            }
        }

        /// <summary>
        /// Filters stats for the user's companies: a company in the filter keeps the stats of that
        /// publisher company, a user those of publisher companies linked to it. Each stat is joined to
        /// publishers on the publisher company, so rows with no publisher company never appear, and
        /// a stat can appear more than once when several publishers match.
        /// </summary>
        public async Task<List<DisplayStat>> GetByFilter(AggregatedAdDisplayFilter filter)
        {
            try
            {
                // Every filter below is added only when its value is set, so an empty filter
                // returns all joined rows.
                var select = Context.DisplayStats.Join(Context.Publishers, d => d.IdCompanyPublisher, p => p.IdCompany, (d, p) => new { d, p });
                if (!string.IsNullOrEmpty(filter.IdCompany))
                {
                    select = select.Where(req => req.d.IdCompanyPublisher == filter.IdCompany);
                }
                if (!string.IsNullOrEmpty(filter.IdUser))
                {
                    // For a user, only stats whose publisher company is linked to that user
                    // through UserCompanies are kept.
                    select = select.Where(req => Context.UserCompanies.Any(uc => uc.IdUser == filter.IdUser && uc.IdCompany == req.d.IdCompanyPublisher));
                }
                // A single IdSite takes precedence, and IdSites applies only when IdSite is empty.
                if (!string.IsNullOrEmpty(filter.IdSite))
                {
                    select = select.Where(req => req.d.IdSite == filter.IdSite);
                }
                else if (filter.IdSites is not null && filter.IdSites.Any())
                {
                    select = select.Where(req => filter.IdSites.Contains(req.d.IdSite));
                }
                if (!string.IsNullOrEmpty(filter.IdFormat))
                {
                    select = select.Where(req => req.d.IdFormat == filter.IdFormat);
                }
                if (!string.IsNullOrEmpty(filter.IdSiteFormat))
                {
                    select = select.Where(req => req.d.IdSiteFormat == filter.IdSiteFormat);
                }
                if (filter.IdBidders is not null && filter.IdBidders.Any())
                {
                    select = select.Where(req => filter.IdBidders.Contains(req.d.IdBidder));
                }
                if (filter.IdPublishers is not null && filter.IdPublishers.Any())
                {
                    // Publisher ids are matched against the joined publisher, not against a column
                    // of the stat.
                    select = select.Where(req => filter.IdPublishers.Contains(req.p.Id));
                }
                // A MinValue date means no bound. Both bounds compare calendar days and include
                // their end days.
                if (filter.BeginDateTime != DateTime.MinValue)
                {
                    select = select.Where(a => a.d.Date.Date >= filter.BeginDateTime.Date);
                }
                if (filter.EndDateTime != DateTime.MinValue)
                {
                    select = select.Where(a => a.d.Date.Date <= filter.EndDateTime.Date);
                }
                if (!string.IsNullOrEmpty(filter.PublisherName))
                {
                    // Name searches are substring matches that ignore case, because both sides are
                    // upper-cased.
                    select = select.Where(a => a.d.PublisherCompanyName.ToUpper().Contains(filter.PublisherName.ToUpper()));
                }
                if (!string.IsNullOrEmpty(filter.SiteName))
                {
                    select = select.Where(a => a.d.SiteName.ToUpper().Contains(filter.SiteName.ToUpper()));
                }
                // Rows are sorted by day, newest first, and the order within a day is not set.
                return await select.OrderByDescending(ord => ord.d.Date.Date).Select(ds => ds.d).ToListAsync();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
            }

        }
        /// <summary>
        /// Same filtering as GetByFilter for the agent filter type, on the commercial company instead
        /// of the publisher company, except that results are sorted by full date and time rather
        /// than by day.
        /// </summary>
        public async Task<List<DisplayStat>> GetByCommercialFilter(AggregatedAdDisplayFilterCommercial filter)
        {
            try
            {
                // The join still uses the publisher company, so a stat whose publisher company
                // matches no publisher is left out here as well.
                var select = Context.DisplayStats.Join(Context.Publishers, d => d.IdCompanyPublisher, p => p.IdCompany, (d, p) => new { d, p });
                if (!string.IsNullOrEmpty(filter.IdCompany))
                {
                    // The company filter matches IdCompanyCommercial, and the user filter below
                    // checks the user's companies against it too.
                    select = select.Where(req => req.d.IdCompanyCommercial == filter.IdCompany);
                }
                if (!string.IsNullOrEmpty(filter.IdUser))
                {
                    select = select.Where(req => Context.UserCompanies.Any(uc => uc.IdUser == filter.IdUser && uc.IdCompany == req.d.IdCompanyCommercial));
                }
                if (!string.IsNullOrEmpty(filter.IdSite))
                {
                    select = select.Where(req => req.d.IdSite == filter.IdSite);
                }
                else if (filter.IdSites is not null && filter.IdSites.Any())
                {
                    select = select.Where(req => filter.IdSites.Contains(req.d.IdSite));
                }
                // Unlike GetByFilter, no site format or bidder filter is applied here.
                if (!string.IsNullOrEmpty(filter.IdFormat))
                {
                    select = select.Where(req => req.d.IdFormat == filter.IdFormat);
                }
                if (filter.IdPublishers is not null && filter.IdPublishers.Any())
                {
                    select = select.Where(req => filter.IdPublishers.Contains(req.p.Id));
                }
                if (filter.BeginDateTime != DateTime.MinValue)
                {
                    select = select.Where(a => a.d.Date.Date >= filter.BeginDateTime.Date);
                }
                if (filter.EndDateTime != DateTime.MinValue)
                {
                    select = select.Where(a => a.d.Date.Date <= filter.EndDateTime.Date);
                }
                if (!string.IsNullOrEmpty(filter.PublisherName))
                {
                    select = select.Where(a => a.d.PublisherCompanyName.ToUpper().Contains(filter.PublisherName.ToUpper()));
                }
                if (!string.IsNullOrEmpty(filter.SiteName))
                {
                    select = select.Where(a => a.d.SiteName.ToUpper().Contains(filter.SiteName.ToUpper()));
                }
                // Sorting on the full timestamp also orders stats newest first within the same
                // day.
                return await select.OrderByDescending(ord => ord.d.Date).Select(ds => ds.d).ToListAsync();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
            }

        }
    }
}
