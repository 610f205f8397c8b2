/*
 * Computes, stores and imports per-day display statistics for administration. Single records are
 * saved or deleted, days are generated in the repository, and reports are read back in three ways.
 * GetByFilter builds rows from aggregated display tuples scaled by per-advertiser adjustment
 * percentages. GetByFilterV2, which GetByDay also uses, sums stored DisplayStat records.
 * GetDetailsByFilter maps those records without grouping. Each import resolves the latest EUR
 * rate, a bidder and a site format, then for each data row deletes the stored record found for the
 * same day, site format and bidder before saving the new one, so re-importing replaces figures
 * rather than adding to them.
 */
using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using Biding.Database.Models;
using Biding.Database.Repository;
using CsvHelper;
using CsvHelper.Configuration;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Biding.Database.Service
{
    /// <summary>
    /// Its fields are set once in the constructor and not reassigned, so each call depends only on
    /// the injected collaborators and its own arguments.
    /// </summary>
    public class DisplayStatServiceAdministrator : IDisplayStatServiceAdministrator
    {
        /// <summary>
        /// Supplies per-day adjustment percentages keyed by advertiser and site; only GetByFilter
        /// reads them, to scale its figures.
        /// </summary>
        private readonly IAdvertiserAdjustementPercentageRepository AdvertiserAdjustementPercentageRepository = null;
        /// <summary>
        /// Returns tuples whose first item is the raw aggregate and whose further items carry site,
        /// format, advertiser-side data, site format and bidder; read by GetByFilter and
        /// GetByFilterOld.
        /// </summary>
        private readonly IAggregatedAdDisplayRepository AggregatedAdDisplayRepository = null;
        /// <summary>
        /// Store of DisplayStat records: the target of saves, deletes and daily generation, and the
        /// source for GetByFilterV2, GetDetailsByFilter and the replace-on-import lookups.
        /// </summary>
        private readonly IDisplayStatRepository DisplayStatRepository = null;
        /// <summary>
        /// Resolves bidders by prebid name during every import.
        /// </summary>
        private readonly IBidderRepository BidderRepository = null;
        /// <summary>
        /// Resolves the site format that imported rows are attached to.
        /// </summary>
        private readonly ISiteFormatRepository SiteFormatRepository = null;
        /// <summary>
        /// Supplies the latest currencies; the first EUR entry's Rate turns imported dollar amounts
        /// into euros.
        /// </summary>
        private readonly ICurrencyRepository CurrencyRepository = null;
        /// <summary>
        /// External statistics source that ImportGarraVo reads one day at a time.
        /// </summary>
        private readonly IGarraVoStatisticsService GarraVoStatisticsService = null;
        /// <summary>
        /// Matches feed URLs to sites by domain name in ImportGarraVo.
        /// </summary>
        private readonly ISiteRepository SiteRepository = null;
        /// <summary>
        /// Matches feed format labels to known format names by partial name in ImportGarraVo.
        /// </summary>
        private readonly IGarraVoFormatNameRepository GarraVoFormatNameRepository = null;

        /// <summary>
        /// Converts between DisplayStat and DisplayStatDTOAdministrator in ManualSave and
        /// GetDetailsByFilter.
        /// </summary>
        private readonly AutoMapper.IMapper Mapper = null;

        /// <summary>
        /// The parameter order differs from the field order. Each argument is stored as given, with
        /// no null check, so a missing dependency surfaces only when a method first uses it.
        /// </summary>
        public DisplayStatServiceAdministrator(
            IAggregatedAdDisplayRepository aggregatedAdDisplayRepository,
            IAdvertiserAdjustementPercentageRepository advertiserAdjustementPercentageRepository,
            IDisplayStatRepository displayStatRepository,
            IBidderRepository bidderRepository,
            ISiteFormatRepository siteFormatRepository,
            ICurrencyRepository currencyRepository,
            IGarraVoStatisticsService garraVoStatisticsService,
            IGarraVoFormatNameRepository garraVoFormatNameRepository,
            ISiteRepository siteRepository,
            AutoMapper.IMapper mapper
            )
        {
            this.AggregatedAdDisplayRepository = aggregatedAdDisplayRepository;
            this.AdvertiserAdjustementPercentageRepository = advertiserAdjustementPercentageRepository;
            this.DisplayStatRepository = displayStatRepository;
            this.BidderRepository = bidderRepository;
            this.SiteFormatRepository = siteFormatRepository;
            this.CurrencyRepository = currencyRepository;
            this.GarraVoStatisticsService = garraVoStatisticsService;
            this.SiteRepository = siteRepository;
            this.GarraVoFormatNameRepository = garraVoFormatNameRepository;
            this.Mapper = mapper;
        }


        /// <summary>
        /// Maps the DTO to an entity, lets the repository persist it, and maps the returned entity
        /// back, so the caller receives the entity as the repository returned it rather than an
        /// echo of its own input.
        /// </summary>
        public async Task<DisplayStatDTOAdministrator> ManualSave(DisplayStatDTOAdministrator displayStatDTO)
        {
            if (displayStatDTO == null)
            {
                // A null body is reported as a 400 through ServiceException before the mapper is
                // reached.
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            // The mapper configuration decides which DTO fields reach the entity.
            DisplayStat displayStat = this.Mapper.Map<DisplayStat>(displayStatDTO);
            displayStat = await this.DisplayStatRepository.ManualSave(displayStat);
            return this.Mapper.Map<DisplayStatDTOAdministrator>(displayStat);
        }

        /// <summary>
        /// Rejects null or empty ids with a 400 before calling the repository; the outcome for an
        /// id that matches nothing is left to the repository.
        /// </summary>
        public async Task Delete(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            await this.DisplayStatRepository.Delete(id);
        }

        /// <summary>
        /// Asks the repository to generate stats for each calendar day from beginDate to endDate
        /// inclusive, moving forward one day at a time. For example, the 1st to the 3rd runs three
        /// generations; if begin is after end, the loop body does not run and nothing is generated.
        /// </summary>
        public async Task GenerateByPeriod(DateTime beginDate, DateTime endDate)
        {
            if (beginDate != DateTime.MinValue && endDate != DateTime.MinValue)
            {
                // Comparing only the date parts makes endDate inclusive even when beginDate has a
                // later time of day. For example, a begin at 10:00 on the 3rd with an end at 00:00
                // on the 3rd still runs once.
                while (beginDate.Date <= endDate.Date)
                {
                    // Each day is awaited before the next starts, so days are generated in order.
                    // A failure stops the loop and leaves the earlier days generated. The day is
                    // passed with the time part that beginDate carries.
                    await this.DisplayStatRepository.GenerateForADay(beginDate);
                    beginDate = beginDate.AddDays(1);
                }
            }
            else
            {
                // Either date left at its default MinValue counts as missing. This path throws
                // CommonException without a status code, unlike the ServiceException used by the
                // other argument checks.
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }
        }

        /// <summary>
        /// Builds report rows from aggregated display tuples. Money and bid requests are scaled by
        /// the seller factor and impressions by the impressions factor found for the row's
        /// advertiser, site and day. The rows are then grouped by the dimensions enabled in the
        /// filter, and fill rate and eCPM are derived per group. Results are sorted newest date
        /// first.
        /// </summary>
        public async Task<List<DisplayStatDTOAdministrator>> GetByFilter(AggregatedAdDisplayFilter filter)
        {
            if (filter == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            // All adjustment percentages are loaded, then narrowed in memory with the filter's
            // date and site criteria, so the per-row lookup below scans only relevant entries.
            List<AdvertiserAdjustementPercentage> advertiserAdjustementPercentages = await this.AdvertiserAdjustementPercentageRepository.GetAll();

            // A MinValue bound means no lower limit. Bounds compare calendar days only, so both
            // ends are inclusive.
            if (filter.BeginDateTime != DateTime.MinValue)
            {
                advertiserAdjustementPercentages = advertiserAdjustementPercentages.Where(a => a.Day.Date >= filter.BeginDateTime.Date).ToList();
            }

            if (filter.EndDateTime != DateTime.MinValue)
            {
                // The upper bound is inclusive by day: an end at 18:00 on the 5th still keeps
                // entries dated the 5th.
                advertiserAdjustementPercentages = advertiserAdjustementPercentages.Where(a => a.Day.Date <= filter.EndDateTime.Date).ToList();
            }

            // A single IdSite takes precedence; the IdSites list applies only when IdSite is null
            // or empty, and an empty list adds no site restriction.
            if (!string.IsNullOrEmpty(filter.IdSite))
            {
                advertiserAdjustementPercentages = advertiserAdjustementPercentages.Where(a => a.IdSite == filter.IdSite).ToList();
            }
            else if (filter.IdSites != null && filter.IdSites.Any())
            {
                advertiserAdjustementPercentages = advertiserAdjustementPercentages?.Where(aap => filter.IdSites.Contains(aap.IdSite))?.ToList();
            }

            // Rows whose creation day is after today's UTC day are dropped, so future-dated
            // aggregates do not reach the report. The cut-off follows the UTC clock, not local
            // time.
            var aggregatedAdDisplays = (await this.AggregatedAdDisplayRepository.GetByFilter(filter)).Where(aad => aad.Item1.CreationDate.Date <= DateTime.UtcNow.Date)?.ToList();

            List<DisplayStatDTOAdministrator> displayStatDTOs = new List<DisplayStatDTOAdministrator>();
            // With no aggregates, the method returns an empty list rather than null.
            if (aggregatedAdDisplays != null && aggregatedAdDisplays.Any())
            {
                foreach (var aggregatedAdDisplay in aggregatedAdDisplays)
                {
                    // A factor of one leaves a figure unchanged when no adjustment applies.
                    decimal sellerPercentage = decimal.One;
                    decimal impressionsPercentage = decimal.One;

                    // Adjustments are looked up only when Item4 is present, because the advertiser
                    // id comes from it; without it, the row keeps factors of one.
                    if (aggregatedAdDisplay.Item4 != null)
                    {
                        // Takes the first entry matching advertiser, site and calendar day; if
                        // several entries share that key, only the first is used.
                        AdvertiserAdjustementPercentage advertiserAdjustementPercentage = advertiserAdjustementPercentages?.Where(a => a.IdAdvertiser == aggregatedAdDisplay.Item4.IdAdvertiser)?.
                            Where(a => a.IdSite == aggregatedAdDisplay.Item2.Id)?.
                            Where(a => a.Day.Date == aggregatedAdDisplay.Item1.CreationDate.Date)?.
                            FirstOrDefault();

                        if (advertiserAdjustementPercentage != null)
                        {
                            // Stored percentages are fractions added to one: 0.10 gives a factor
                            // of 1.10 and -0.05 gives 0.95, so 1000 bid requests with 0.10 become
                            // 1100.
                            sellerPercentage = decimal.One + advertiserAdjustementPercentage.Percentage;
                            impressionsPercentage = decimal.One + advertiserAdjustementPercentage.ImpressionsPercentage;
                        }
                    }

                    // BidRequests and Impressions are rounded to whole numbers with banker's
                    // rounding: 1002.5 becomes 1002 and 1003.5 becomes 1004. Money figures keep
                    // full precision here and are rounded only after grouping. The per-row eCPM
                    // set here is replaced after grouping.
                    DisplayStatDTOAdministrator dto = new DisplayStatDTOAdministrator()
                    {
                        BidFloor = aggregatedAdDisplay.Item1.BidFloor,
                        BidRequests = (int)Math.Round((decimal)aggregatedAdDisplay.Item1.BidRequests * sellerPercentage, 0, MidpointRounding.ToEven),
                        Date = aggregatedAdDisplay.Item1.CreationDate.Date,
                        ECPMDollars = aggregatedAdDisplay.Item1.ECpmNetDollars * sellerPercentage,
                        ECPMEuros = aggregatedAdDisplay.Item1.ECpmNetEuros * sellerPercentage,
                        FillRate = decimal.Zero,
                        FormatName = aggregatedAdDisplay.Item3.Name,
                        SiteFormatName = aggregatedAdDisplay.Item5.Name,
                        Impressions = (int)Math.Round((decimal)aggregatedAdDisplay.Item1.Impressions * impressionsPercentage, 0, MidpointRounding.ToEven),
                        TotalCPMNetDollars = aggregatedAdDisplay.Item1.TotalCPMNetDollars * sellerPercentage,
                        TotalCPMNetEuros = aggregatedAdDisplay.Item1.TotalCPMNetEuros * sellerPercentage,
                        CADollars = aggregatedAdDisplay.Item1.CADollars * sellerPercentage,
                        CAEuros = aggregatedAdDisplay.Item1.CAEuros * sellerPercentage,
                        AdvertiserRevenuNetEuros = aggregatedAdDisplay.Item1.AdvertiserRevenuNetEuros * sellerPercentage,
                        AdvertiserRevenuNetDollars = aggregatedAdDisplay.Item1.AdvertiserRevenuNetDollars * sellerPercentage,
                        CANetEuros = aggregatedAdDisplay.Item1.CANetEuros * sellerPercentage,
                        CANetDollars = aggregatedAdDisplay.Item1.CANetDollars * sellerPercentage,
                        EvlaVoRevenuNetEuros = aggregatedAdDisplay.Item1.EvlaVoRevenuNetEuros * sellerPercentage,
                        EvlaVoRevenuNetDollars = aggregatedAdDisplay.Item1.EvlaVoRevenuNetDollars * sellerPercentage,
                        PublisherRevenuNetEuros = aggregatedAdDisplay.Item1.PublisherRevenuNetEuros * sellerPercentage,
                        PublisherRevenuNetDollars = aggregatedAdDisplay.Item1.PublisherRevenuNetDollars * sellerPercentage,
                        CommercialRevenuNetEuros = aggregatedAdDisplay.Item1.CommercialRevenuNetEuros * sellerPercentage,
                        CommercialRevenuNetDollars = aggregatedAdDisplay.Item1.CommercialRevenuNetDollars * sellerPercentage,
                        SiteName = aggregatedAdDisplay.Item2.Name,
                        IdSite = aggregatedAdDisplay.Item2.Id,
                        IdFormat = aggregatedAdDisplay.Item3.Id,
                        IdSiteFormat = aggregatedAdDisplay.Item5.Id,
                        IdBidder = aggregatedAdDisplay.Item4 != null ? aggregatedAdDisplay.Item4.Id : string.Empty,
                        BidderName = aggregatedAdDisplay.Item6 != null ? aggregatedAdDisplay.Item6.Name : string.Empty
                    };

                    // Zeroing a hidden bid floor before grouping matters because BidFloor is part
                    // of the grouping key in every case here; with it zeroed, rows that differ
                    // only by bid floor merge into one group.
                    if (!filter.DisplayBidFloor)
                    {
                        dto.BidFloor = decimal.Zero;
                    }

                    displayStatDTOs.Add(dto);
                }

                // Each disabled dimension becomes a constant in the key (the default date or an
                // empty string), so rows collapse across it. With only GroupByDay set, every row
                // of one day forms one group, whatever its site or format. Counts are summed,
                // money sums are rounded to two decimals half away from zero, and regroupCount
                // records how many rows each group merged.
                displayStatDTOs = displayStatDTOs.
                    GroupBy(args => new
                    {
                        Date = filter.GroupByDay ? args.Date.Date : default,
                        IdSite = filter.GroupBySite ? args.IdSite : string.Empty,
                        SiteName = filter.GroupBySite ? args.SiteName : string.Empty,
                        IdFormat = filter.GroupByFormat ? args.IdFormat : string.Empty,
                        IdSiteFormat = filter.GroupBySiteFormat ? args.IdSiteFormat : string.Empty,
                        BidFloor = args.BidFloor,
                        FormatName = filter.GroupByFormat ? args.FormatName : string.Empty,
                        IdBidder = filter.GroupByBidder ? args.IdBidder : string.Empty,
                        BidderName = filter.GroupByBidder ? args.BidderName : string.Empty,
                        SiteFormatName = filter.GroupBySiteFormat ? args.SiteFormatName : string.Empty
                    }).Select(res => new DisplayStatDTOAdministrator
                    {
                        BidFloor = res.Key.BidFloor,
                        BidRequests = res.Sum(ds => ds.BidRequests),
                        Date = res.Key.Date,
                        ECPMDollars = Math.Round(res.Sum(ds => ds.ECPMDollars), 2, MidpointRounding.AwayFromZero),
                        ECPMEuros = Math.Round(res.Sum(ds => ds.ECPMEuros), 2, MidpointRounding.AwayFromZero),
                        FillRate = decimal.Zero,
                        FormatName = res.Key.FormatName,
                        SiteFormatName = res.Key.SiteFormatName,
                        Impressions = res.Sum(ds => ds.Impressions),
                        TotalCPMNetDollars = Math.Round(res.Sum(ds => ds.TotalCPMNetDollars), 2, MidpointRounding.AwayFromZero),
                        TotalCPMNetEuros = Math.Round(res.Sum(ds => ds.TotalCPMNetEuros), 2, MidpointRounding.AwayFromZero),
                        CADollars = Math.Round(res.Sum(ds => ds.CADollars), 2, MidpointRounding.AwayFromZero),
                        CAEuros = Math.Round(res.Sum(ds => ds.CAEuros), 2, MidpointRounding.AwayFromZero),
                        AdvertiserRevenuNetEuros = Math.Round(res.Sum(ds => ds.AdvertiserRevenuNetEuros), 2, MidpointRounding.AwayFromZero),
                        AdvertiserRevenuNetDollars = Math.Round(res.Sum(ds => ds.AdvertiserRevenuNetDollars), 2, MidpointRounding.AwayFromZero),
                        CANetEuros = Math.Round(res.Sum(ds => ds.CANetEuros), 2, MidpointRounding.AwayFromZero),
                        CANetDollars = Math.Round(res.Sum(ds => ds.CANetDollars), 2, MidpointRounding.AwayFromZero),
                        EvlaVoRevenuNetEuros = Math.Round(res.Sum(ds => ds.EvlaVoRevenuNetEuros), 2, MidpointRounding.AwayFromZero),
                        EvlaVoRevenuNetDollars = Math.Round(res.Sum(ds => ds.EvlaVoRevenuNetDollars), 2, MidpointRounding.AwayFromZero),
                        PublisherRevenuNetEuros = Math.Round(res.Sum(ds => ds.PublisherRevenuNetEuros), 2, MidpointRounding.AwayFromZero),
                        PublisherRevenuNetDollars = Math.Round(res.Sum(ds => ds.PublisherRevenuNetDollars), 2, MidpointRounding.AwayFromZero),
                        CommercialRevenuNetEuros = Math.Round(res.Sum(ds => ds.CommercialRevenuNetEuros), 2, MidpointRounding.AwayFromZero),
                        CommercialRevenuNetDollars = Math.Round(res.Sum(ds => ds.CommercialRevenuNetDollars), 2, MidpointRounding.AwayFromZero),
                        SiteName = res.Key.SiteName,
                        IdSite = res.Key.IdSite,
                        IdFormat = res.Key.IdFormat,
                        IdSiteFormat = res.Key.IdSiteFormat,
                        regroupCount = res.Count(),
                        IdBidder = res.Key.IdBidder,
                        BidderName = res.Key.BidderName
                    })?.ToList();

                // Ratios are derived from the grouped sums rather than averaged from per-row
                // ratios, which weights each row by its volume.
                foreach (var displayStatDTO in displayStatDTOs)
                {
                    // Fill rate is impressions over bid requests, rounded to two decimals before
                    // the multiplication by 100. For example, 333 over 1000 gives 0.333, then
                    // 0.33, then 33.00. Zero requests yield zero instead of a division by zero.
                    displayStatDTO.FillRate = displayStatDTO.BidRequests != 0 ? Math.Round(Convert.ToDecimal(displayStatDTO.Impressions) / Convert.ToDecimal(displayStatDTO.BidRequests), 2, MidpointRounding.AwayFromZero) * 100 : decimal.Zero;

                    // eCPM is the total net CPM divided by impressions and rounded to two
                    // decimals, so 12.50 over 500 gives 0.025, which rounds to 0.03. It is
                    // computed only when impressions and both currency totals are non-zero;
                    // otherwise both eCPMs are zero.
                    if (displayStatDTO.Impressions != 0 && displayStatDTO.TotalCPMNetDollars != decimal.Zero && displayStatDTO.TotalCPMNetEuros != decimal.Zero)
                    {
                        displayStatDTO.ECPMDollars = Math.Round(displayStatDTO.TotalCPMNetDollars / displayStatDTO.Impressions, 2, MidpointRounding.AwayFromZero);
                        displayStatDTO.ECPMEuros = Math.Round(displayStatDTO.TotalCPMNetEuros / displayStatDTO.Impressions, 2, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        displayStatDTO.ECPMDollars = decimal.Zero;
                        displayStatDTO.ECPMEuros = decimal.Zero;
                    }

                    // Guarding both counts avoids a division by zero; when either is zero,
                    // TagBidRequestsDifference keeps the value it was initialised with.
                    if (displayStatDTO.BidRequests != 0 && displayStatDTO.TagRequests != 0)
                    {
                        displayStatDTO.TagBidRequestsDifference = Math.Round((decimal)(displayStatDTO.BidRequests / displayStatDTO.TagRequests) * 100, 2, MidpointRounding.AwayFromZero);
                    }
                }
            }

            // Sorting by date descending is the only ordering; because LINQ ordering is stable,
            // rows with the same date keep their grouping order.
            return displayStatDTOs?.OrderByDescending(d => d.Date)?.ToList();
        }

        /// <summary>
        /// Overwrites the grouping flags on the caller's own filter object, so the caller sees them
        /// changed afterwards, then delegates to GetByFilterV2 to produce one row per day across
        /// all sites, formats and bidders. DisplayBidFloor is left as given, so when it is set,
        /// each day is further split by bid floor.
        /// </summary>
        public async Task<List<DisplayStatDTOAdministrator>> GetByDay(AggregatedAdDisplayFilter filter)
        {
            filter.GroupByDay = true;
            filter.GroupByBidder = false;
            filter.GroupByFormat = false;
            filter.GroupBySite = false;
            filter.GroupBySiteFormat = false;

            return await this.GetByFilterV2(filter);
        }

        /// <summary>
        /// Reads stored DisplayStat records rather than raw aggregates. It groups them by the
        /// enabled dimensions, sums counts and rounded money totals including the prebid and
        /// publisher variants, and then derives fill rates and eCPMs per group. No adjustment
        /// percentages and no future-date cut-off are applied here.
        /// </summary>
        public async Task<List<DisplayStatDTOAdministrator>> GetByFilterV2(AggregatedAdDisplayFilter filter)
        {
            if (filter == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            // The repository applies the filter's criteria; grouping and ratios are then computed
            // in memory on what it returns.
            IList<DisplayStat> displayStats = await DisplayStatRepository.GetByFilter(filter);

            List<DisplayStatDTOAdministrator> displayStatDTOs = new List<DisplayStatDTOAdministrator>();

            // Unlike GetByFilter, the bid floor enters the key only when DisplayBidFloor is set,
            // which has the same effect as zeroing it first. With every group flag off and
            // DisplayBidFloor unset, all records merge into one row dated at the default date.
            displayStatDTOs = displayStats?.
                GroupBy(args => new
                {
                    Date = filter.GroupByDay ? args.Date.Date : default,
                    IdSite = filter.GroupBySite ? args.IdSite : string.Empty,
                    SiteName = filter.GroupBySite ? args.SiteName : string.Empty,
                    IdFormat = filter.GroupByFormat ? args.IdFormat : string.Empty,
                    IdSiteFormat = filter.GroupBySiteFormat ? args.IdSiteFormat : string.Empty,
                    BidFloor = filter.DisplayBidFloor ? args.BidFloor : decimal.Zero,
                    FormatName = filter.GroupByFormat ? args.FormatName : string.Empty,
                    SiteFormatName = filter.GroupBySiteFormat ? args.SiteFormatName : string.Empty,
                    IdBidder = filter.GroupByBidder ? args.IdBidder : string.Empty,
                    BidderName = filter.GroupByBidder ? args.BidderName : string.Empty
                })?.Select(d => new DisplayStatDTOAdministrator
                {
                    BidFloor = d.Key.BidFloor,
                    BidRequests = d.Sum(s => s.BidRequests),
                    PrebidBidRequests = d.Sum(s => s.PrebidBidRequests),
                    TagRequests = d.Sum(s => s.TagRequests),
                    Date = d.Key.Date.Date,
                    ECPMDollars = decimal.Zero,
                    PrebidECPMDollars = decimal.Zero,
                    ECPMEuros = decimal.Zero,
                    PrebidECPMEuros = decimal.Zero,
                    FillRate = decimal.Zero,
                    PrebidFillRate = decimal.Zero,
                    FormatName = d.Key.FormatName,
                    SiteFormatName = d.Key.SiteFormatName,
                    Impressions = d.Sum(s => s.Impressions),
                    PrebidImpressions = d.Sum(s => s.PrebidImpressions),
                    TotalCPMNetDollars = Math.Round(d.Sum(s => s.TotalCPMNetDollars), 2, MidpointRounding.AwayFromZero),
                    TotalCPMNetEuros = Math.Round(d.Sum(s => s.TotalCPMNetEuros), 2, MidpointRounding.AwayFromZero),
                    PublisherTotalCPMNetDollars = Math.Round(d.Sum(s => s.TotalCPMNetDollarsPublisher), 2, MidpointRounding.AwayFromZero),
                    PublisherTotalCPMNetEuros = Math.Round(d.Sum(s => s.TotalCPMNetEurosPublisher), 2, MidpointRounding.AwayFromZero),
                    CADollars = Math.Round(d.Sum(s => s.CADollars), 2, MidpointRounding.AwayFromZero),
                    CAEuros = Math.Round(d.Sum(s => s.CAEuros), 2, MidpointRounding.AwayFromZero),
                    AdvertiserRevenuNetEuros = Math.Round(d.Sum(s => s.AdvertiserRevenuNetEuros), 2, MidpointRounding.AwayFromZero),
                    AdvertiserRevenuNetDollars = Math.Round(d.Sum(s => s.AdvertiserRevenuNetDollars), 2, MidpointRounding.AwayFromZero),
                    CANetEuros = Math.Round(d.Sum(s => s.CANetEuros), 2, MidpointRounding.AwayFromZero),
                    CANetDollars = Math.Round(d.Sum(s => s.CANetDollars), 2, MidpointRounding.AwayFromZero),
                    EvlaVoRevenuNetEuros = Math.Round(d.Sum(s => s.EvlaVoRevenuNetEuros), 2, MidpointRounding.AwayFromZero),
                    EvlaVoRevenuNetDollars = Math.Round(d.Sum(s => s.EvlaVoRevenuNetDollars), 2, MidpointRounding.AwayFromZero),
                    PublisherRevenuNetEuros = Math.Round(d.Sum(s => s.PublisherRevenuNetEuros), 2, MidpointRounding.AwayFromZero),
                    PublisherRevenuNetDollars = Math.Round(d.Sum(s => s.PublisherRevenuNetDollars), 2, MidpointRounding.AwayFromZero),
                    CommercialRevenuNetEuros = Math.Round(d.Sum(s => s.CommercialRevenuNetEuros), 2, MidpointRounding.AwayFromZero),
                    CommercialRevenuNetDollars = Math.Round(d.Sum(s => s.CommercialRevenuNetDollars), 2, MidpointRounding.AwayFromZero),
                    SiteName = d.Key.SiteName,
                    IdSite = d.Key.IdSite,
                    IdFormat = d.Key.IdFormat,
                    IdSiteFormat = d.Key.IdSiteFormat,
                    IdBidder = d.Key.IdBidder,
                    BidderName = d.Key.BidderName
                })?.ToList();

            // Ratios use the grouped sums, and each division is guarded so that a zero denominator
            // yields zero instead of an exception.
            foreach (var displayStatDTO in displayStatDTOs)
            {
                // Uses the same percentage rule as GetByFilter: a fraction rounded to two
                // decimals, times 100.
                displayStatDTO.FillRate = displayStatDTO.BidRequests != 0 ? Math.Round(Convert.ToDecimal(displayStatDTO.Impressions) / Convert.ToDecimal(displayStatDTO.BidRequests), 2, MidpointRounding.AwayFromZero) * 100 : decimal.Zero;

                // Publisher eCPMs share this guard with the main eCPMs. They are zero whenever
                // impressions or either net total is zero, even when the publisher totals are
                // non-zero.
                if (displayStatDTO.Impressions != 0 && displayStatDTO.TotalCPMNetDollars != decimal.Zero && displayStatDTO.TotalCPMNetEuros != decimal.Zero)
                {
                    displayStatDTO.ECPMDollars = Math.Round(displayStatDTO.TotalCPMNetDollars / displayStatDTO.Impressions, 2, MidpointRounding.AwayFromZero);
                    displayStatDTO.ECPMEuros = Math.Round(displayStatDTO.TotalCPMNetEuros / displayStatDTO.Impressions, 2, MidpointRounding.AwayFromZero);
                    // Publisher eCPM divides the publisher-side CPM total by the same overall
                    // impression count used for the main eCPM.
                    displayStatDTO.PublisherECPMDollars = Math.Round(displayStatDTO.PublisherTotalCPMNetDollars / displayStatDTO.Impressions, 2, MidpointRounding.AwayFromZero);
                    displayStatDTO.PublisherECPMEuros = Math.Round(displayStatDTO.PublisherTotalCPMNetEuros / displayStatDTO.Impressions, 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    displayStatDTO.ECPMDollars = decimal.Zero;
                    displayStatDTO.ECPMEuros = decimal.Zero;
                    displayStatDTO.PublisherECPMEuros = decimal.Zero;
                    displayStatDTO.PublisherECPMDollars = decimal.Zero;
                }

                // Prebid fill rate uses only the prebid counts: 40 prebid impressions over 160
                // prebid requests give 0.25, then 25.00.
                displayStatDTO.PrebidFillRate = displayStatDTO.PrebidBidRequests != 0 ? Math.Round(Convert.ToDecimal(displayStatDTO.PrebidImpressions) / Convert.ToDecimal(displayStatDTO.PrebidBidRequests), 2, MidpointRounding.AwayFromZero) * 100 : decimal.Zero;

                // Prebid eCPM divides the overall net CPM totals by prebid impressions, and is
                // zero when prebid impressions or either total is zero.
                if (displayStatDTO.PrebidImpressions != 0 && displayStatDTO.TotalCPMNetDollars != decimal.Zero && displayStatDTO.TotalCPMNetEuros != decimal.Zero)
                {
                    displayStatDTO.PrebidECPMDollars = Math.Round(displayStatDTO.TotalCPMNetDollars / displayStatDTO.PrebidImpressions, 2, MidpointRounding.AwayFromZero);
                    displayStatDTO.PrebidECPMEuros = Math.Round(displayStatDTO.TotalCPMNetEuros / displayStatDTO.PrebidImpressions, 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    displayStatDTO.PrebidECPMDollars = decimal.Zero;
                    displayStatDTO.PrebidECPMEuros = decimal.Zero;
                }
            }

            return displayStatDTOs?.OrderByDescending(d => d.Date)?.ToList();
        }

        /// <summary>
        /// Returns the stored records matching the filter one to one, mapped to DTOs and ordered
        /// newest first, with no grouping or derived ratios; a null repository result becomes an
        /// empty list.
        /// </summary>
        public async Task<List<DisplayStatDTOAdministrator>> GetDetailsByFilter(AggregatedAdDisplayFilter filter)
        {
            if (filter == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            IList<DisplayStat> displayStats = await DisplayStatRepository.GetByFilter(filter);

            if (displayStats == null)
            {
                return new List<DisplayStatDTOAdministrator>();
            }

            return this.Mapper.Map<List<DisplayStatDTOAdministrator>>(displayStats)?.OrderByDescending(d => d.Date)?.ToList();
        }

        /// <summary>
        /// Uses the same source and future-date cut-off as GetByFilter, but returns one DTO per
        /// aggregate with its raw figures. There are no adjustment percentages, no grouping and no
        /// ratio recomputation, so FillRate stays zero and the eCPMs are the stored per-row values.
        /// Only site and format ids are filled; site format and bidder ids stay unset.
        /// </summary>
        public async Task<List<DisplayStatDTOAdministrator>> GetByFilterOld(AggregatedAdDisplayFilter filter)
        {
            if (filter == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            var aggregatedAdDisplays = (await this.AggregatedAdDisplayRepository.GetByFilter(filter)).Where(aad => aad.Item1.CreationDate.Date <= DateTime.UtcNow.Date)?.ToList();

            List<DisplayStatDTOAdministrator> displayStatDTOs = new List<DisplayStatDTOAdministrator>();
            if (aggregatedAdDisplays != null && aggregatedAdDisplays.Any())
            {
                foreach (var aggregatedAdDisplay in aggregatedAdDisplays)
                {
                    DisplayStatDTOAdministrator dto = new DisplayStatDTOAdministrator()
                    {
                        BidFloor = aggregatedAdDisplay.Item1.BidFloor,
                        BidRequests = aggregatedAdDisplay.Item1.BidRequests,
                        Date = aggregatedAdDisplay.Item1.CreationDate.Date,
                        ECPMDollars = aggregatedAdDisplay.Item1.ECpmNetDollars,
                        ECPMEuros = aggregatedAdDisplay.Item1.ECpmNetEuros,
                        FillRate = decimal.Zero,
                        FormatName = aggregatedAdDisplay.Item3.Name,
                        SiteFormatName = aggregatedAdDisplay.Item5.Name,
                        Impressions = aggregatedAdDisplay.Item1.Impressions,
                        TotalCPMNetDollars = aggregatedAdDisplay.Item1.TotalCPMNetDollars,
                        TotalCPMNetEuros = aggregatedAdDisplay.Item1.TotalCPMNetEuros,
                        CADollars = aggregatedAdDisplay.Item1.CADollars,
                        CAEuros = aggregatedAdDisplay.Item1.CAEuros,
                        AdvertiserRevenuNetEuros = aggregatedAdDisplay.Item1.AdvertiserRevenuNetEuros,
                        AdvertiserRevenuNetDollars = aggregatedAdDisplay.Item1.AdvertiserRevenuNetDollars,
                        CANetEuros = aggregatedAdDisplay.Item1.CANetEuros,
                        CANetDollars = aggregatedAdDisplay.Item1.CANetDollars,
                        EvlaVoRevenuNetEuros = aggregatedAdDisplay.Item1.EvlaVoRevenuNetEuros,
                        EvlaVoRevenuNetDollars = aggregatedAdDisplay.Item1.EvlaVoRevenuNetDollars,
                        PublisherRevenuNetEuros = aggregatedAdDisplay.Item1.PublisherRevenuNetEuros,
                        PublisherRevenuNetDollars = aggregatedAdDisplay.Item1.PublisherRevenuNetDollars,
                        CommercialRevenuNetEuros = aggregatedAdDisplay.Item1.CommercialRevenuNetEuros,
                        CommercialRevenuNetDollars = aggregatedAdDisplay.Item1.CommercialRevenuNetDollars,
                        SiteName = aggregatedAdDisplay.Item2.Name,
                        IdSite = aggregatedAdDisplay.Item2.Id,
                        IdFormat = aggregatedAdDisplay.Item3.Id
                    };

                    // A hidden bid floor is reported as zero on each row.
                    if (!filter.DisplayBidFloor)
                    {
                        dto.BidFloor = decimal.Zero;
                    }

                    displayStatDTOs.Add(dto);
                }
            }

            return displayStatDTOs?.OrderByDescending(d => d.Date)?.ToList();
        }

        /// <summary>
        /// Delegates entirely to the repository, with no arguments and no checks here.
        /// </summary>
        public async Task GenerateAll()
        {
            await this.DisplayStatRepository.GenerateAll();
        }

        /// <summary>
        /// Imports a comma-separated file whose first line is a header and whose data rows hold a
        /// date, a count and dollar revenue in columns 0, 1 and 2. Each row becomes a DisplayStat
        /// for the bidder found by prebid name and the first site format matching the partial name.
        /// A null reader skips all work and still returns true.
        /// </summary>
        public async Task<bool> ImportAdsplusFile(StreamReader reader, string idSite = "")
        {
            if (reader != null)
            {
                // The EUR Rate multiplies the dollar revenue, so 10.00 dollars at a rate of 0.92
                // give 9.20 euros; only the first EUR entry is used.
                List<Currency> currencies = await this.CurrencyRepository.GetLastCurrencies();
                Currency currency = currencies?.Where(c => c.ISOCode == "EUR")?.FirstOrDefault();
                // Each lookup failure here throws a plain Exception before any row is read, so a
                // failed setup imports nothing.
                if (currency != null)
                {
                    Bidder bidder = await this.BidderRepository.GetByPrebidName("adsplus");
                    if (bidder != null)
                    {
                        // idSite defaults to an empty string, and how the repository treats that
                        // is decided there; when several site formats match, the first one is
                        // taken.
                        var siteFormats = await this.SiteFormatRepository.GetByPartialNameAndIdSite("Partner 2", idSite);
                        SiteFormat siteFormat = siteFormats?.FirstOrDefault();
                        if (siteFormat != null)
                        {
                            // Invariant culture fixes the decimal separator of the revenue column
                            // to a dot regardless of server locale. Note that Convert.ToDateTime
                            // below still uses the current culture.
                            CsvReader csv = new CsvReader(reader, CultureInfo.InvariantCulture);

#nullable enable
                            // Receives each field as text; TryGetField returns false once the row
                            // has no more fields, which ends the column loop.
                            string? value;
#nullable disable

                            // The header row is read by csv.Read like any other row and skipped by
                            // this flag, because the reader is not told to treat it as a header.
                            bool firstLine = true;
                            while (csv.Read())
                            {
                                if (!firstLine)
                                {
                                    // A new entity is built for each row. IdSite comes from the
                                    // resolved site format, not from the idSite argument.
                                    DisplayStat displayStat = new DisplayStat() { IdBidder = bidder.Id, IdSiteFormat = siteFormat.Id, IdSite = siteFormat.IdSite };
                                    // Columns are read until TryGetField fails, so a short row
                                    // leaves its missing fields at their defaults, and extra
                                    // columns fall through the switch unused.
                                    for (int i = 0; csv.TryGetField<string>(i, out value); i++)
                                    {
                                        switch (i)
                                        {
                                            case 0:
                                                // Convert.ToDateTime parses with the current
                                                // culture, so the file's date order must suit the
                                                // server locale. An unparsable value throws and
                                                // stops the import, and rows saved before it stay
                                                // saved.
                                                DateTime date = Convert.ToDateTime(value);
                                                displayStat.Date = date;
                                                break;
                                            case 1:
                                                // The single count stands in for bid requests,
                                                // impressions and tag requests, so such a row on its
                                                // own yields a fill rate of 100 in the reports.
                                                displayStat.BidRequests = Convert.ToInt32(value);
                                                displayStat.Impressions = displayStat.BidRequests;
                                                displayStat.TagRequests = displayStat.BidRequests;
                                                break;
                                            case 2:
                                                displayStat.CADollars = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                                                // Euros are rounded to cents half away from zero:
                                                // 10.005 at a rate of 1 gives 10.01.
                                                displayStat.CAEuros = Math.Round(displayStat.CADollars * currency.Rate, 2, MidpointRounding.AwayFromZero);
                                                break;
                                        }
                                    }

                                    // The filter targets exactly one day, site format and bidder,
                                    // so the lookup finds an earlier record stored for the same
                                    // slot.
                                    var filter = new AggregatedAdDisplayFilter()
                                    {
                                        BeginDateTime = displayStat.Date,
                                        EndDateTime = displayStat.Date,
                                        IdSiteFormat = displayStat.IdSiteFormat,
                                        IdBidders = new List<string> { bidder.Id }
                                    };

                                    // Only the first match is deleted before the new row is saved,
                                    // so re-importing a file replaces that day's figure instead of
                                    // adding to it.
                                    DisplayStat displayStatFind = (await this.DisplayStatRepository.GetByFilter(filter))?.FirstOrDefault();

                                    if (displayStatFind != null)
                                    {
                                        await this.DisplayStatRepository.Delete(displayStatFind.Id);
                                    }

                                    await this.DisplayStatRepository.ManualSave(displayStat);
                                }

                                // Cleared after the first pass so that only the very first line is
                                // skipped.
                                firstLine = false;
                            }
                        }
                        else
                        {
                            throw new Exception("SiteFormat with Partner 2 name doesn't found");
                        }
                    }
                    else
                    {
                        throw new Exception("Bidder with adsplus code doesn't found");
                    }
                }
                else
                {
                    throw new Exception("Currency not found");
                }
            }

            // True is returned whenever no exception was thrown, including for a null reader;
            // parse and lookup failures surface as exceptions, not as false.
            return true;
        }

        /// <summary>
        /// Follows the same flow as the previous import, with its own bidder prebid name, site
        /// format name and column layout. Column 0 is skipped, the date is in column 1, the count
        /// in column 2 with thousands commas removed, and dollar revenue in column 4; column 3 is
        /// read but not used.
        /// </summary>
        public async Task<bool> ImportHilltopadsFile(StreamReader reader, string idSite = "")
        {
            if (reader != null)
            {
                List<Currency> currencies = await this.CurrencyRepository.GetLastCurrencies();
                Currency currency = currencies?.Where(c => c.ISOCode == "EUR")?.FirstOrDefault();
                if (currency != null)
                {
                    Bidder bidder = await this.BidderRepository.GetByPrebidName("hilltopads");
                    if (bidder != null)
                    {
                        var siteFormats = await this.SiteFormatRepository.GetByPartialNameAndIdSite("Partner 1", idSite);
                        SiteFormat siteFormat = siteFormats?.FirstOrDefault();
                        if (siteFormat != null)
                        {
                            CsvReader csv = new CsvReader(reader, CultureInfo.InvariantCulture);

#nullable enable
                            string? value;
#nullable disable

                            bool firstLine = true;
                            // Each Read advances one record, and the loop ends at the end of the
                            // input.
                            while (csv.Read())
                            {
                                if (!firstLine)
                                {
                                    DisplayStat displayStat = new DisplayStat() { IdBidder = bidder.Id, IdSiteFormat = siteFormat.Id, IdSite = siteFormat.IdSite };
                                    // Starting at index 1 skips the first column without reading
                                    // it.
                                    for (int i = 1; csv.TryGetField<string>(i, out value); i++)
                                    {
                                        switch (i)
                                        {
                                            case 1:
                                                DateTime date = Convert.ToDateTime(value);
                                                displayStat.Date = date;
                                                break;
                                            case 2:
                                                // Commas are stripped so that a count written as
                                                // 1,234 parses as 1234.
                                                value = value.Replace(",", "");
                                                displayStat.BidRequests = Convert.ToInt32(value);
                                                displayStat.Impressions = displayStat.BidRequests;
                                                displayStat.TagRequests = displayStat.BidRequests;
                                                break;
                                            case 4:
                                                // Revenue is parsed with the invariant culture, so a
                                                // dot is the decimal separator whatever the server
                                                // locale.
                                                displayStat.CADollars = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                                                displayStat.CAEuros = Math.Round(displayStat.CADollars * currency.Rate, 2, MidpointRounding.AwayFromZero);
                                                break;
                                        }
                                    }

                                    var filter = new AggregatedAdDisplayFilter()
                                    {
                                        BeginDateTime = displayStat.Date,
                                        EndDateTime = displayStat.Date,
                                        IdSiteFormat = displayStat.IdSiteFormat,
                                        IdBidders = new List<string> { bidder.Id }
                                    };

                                    DisplayStat displayStatFind = (await this.DisplayStatRepository.GetByFilter(filter))?.FirstOrDefault();

                                    if (displayStatFind != null)
                                    {
                                        await this.DisplayStatRepository.Delete(displayStatFind.Id);
                                    }

                                    // Saving after the delete replaces the earlier record found
                                    // for the same day, site format and bidder.
                                    await this.DisplayStatRepository.ManualSave(displayStat);
                                }

                                firstLine = false;
                            }
                        }
                        else
                        {
                            throw new Exception("SiteFormat with Partner 1 name doesn't found");
                        }
                    }
                    else
                    {
                        throw new Exception("Bidder with hilltopads code doesn't found");
                    }
                }
                else
                {
                    throw new Exception("Currency not found");
                }
            }

            return true;
        }

        /// <summary>
        /// Follows the same flow for semicolon-separated files, with its own bidder prebid name and
        /// site format name: date in column 0, count in column 1 with commas stripped, and dollar
        /// revenue in column 2.
        /// </summary>
        public async Task<bool> ImportMonetagFile(StreamReader reader, string idSite = "")
        {
            if (reader != null)
            {
                List<Currency> currencies = await this.CurrencyRepository.GetLastCurrencies();
                Currency currency = currencies?.Where(c => c.ISOCode == "EUR")?.FirstOrDefault();
                if (currency != null)
                {
                    Bidder bidder = await this.BidderRepository.GetByPrebidName("monetag");
                    if (bidder != null)
                    {
                        var siteFormats = await this.SiteFormatRepository.GetByPartialNameAndIdSite("Partner 3", idSite);
                        SiteFormat siteFormat = siteFormats?.FirstOrDefault();
                        if (siteFormat != null)
                        {
                            // With semicolons as delimiters, commas stay inside fields, which is
                            // why the count's commas can be removed below without splitting the
                            // column.
                            CsvConfiguration csvConfiguration = new CsvConfiguration(CultureInfo.InvariantCulture) { Delimiter = ";" };
                            CsvReader csv = new CsvReader(reader, csvConfiguration);

#nullable enable
                            string? value;
#nullable disable

                            // Only the first line is treated as a header and skipped.
                            bool firstLine = true;

                            while (csv.Read())
                            {
                                if (!firstLine)
                                {
                                    DisplayStat displayStat = new DisplayStat() { IdBidder = bidder.Id, IdSiteFormat = siteFormat.Id, IdSite = siteFormat.IdSite };
                                    for (int i = 0; csv.TryGetField<string>(i, out value); i++)
                                    {
                                        switch (i)
                                        {
                                            case 0:
                                                DateTime date = Convert.ToDateTime(value);
                                                displayStat.Date = date;
                                                break;
                                            case 1:
                                                value = value.Replace(",", "");
                                                displayStat.BidRequests = Convert.ToInt32(value);
                                                displayStat.Impressions = displayStat.BidRequests;
                                                displayStat.TagRequests = displayStat.BidRequests;
                                                break;
                                            case 2:
                                                displayStat.CADollars = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                                                displayStat.CAEuros = Math.Round(displayStat.CADollars * currency.Rate, 2, MidpointRounding.AwayFromZero);
                                                break;
                                        }
                                    }

                                    var filter = new AggregatedAdDisplayFilter()
                                    {
                                        BeginDateTime = displayStat.Date,
                                        EndDateTime = displayStat.Date,
                                        IdSiteFormat = displayStat.IdSiteFormat,
                                        IdBidders = new List<string> { bidder.Id }
                                    };

                                    // Looks up the stored record for this row's day, site format
                                    // and bidder so it can be replaced.
                                    DisplayStat displayStatFind = (await this.DisplayStatRepository.GetByFilter(filter))?.FirstOrDefault();

                                    if (displayStatFind != null)
                                    {
                                        await this.DisplayStatRepository.Delete(displayStatFind.Id);
                                    }

                                    await this.DisplayStatRepository.ManualSave(displayStat);
                                }

                                firstLine = false;
                            }
                        }
                        else
                        {
                            throw new Exception("SiteFormat with Partner 3 name doesn't found");
                        }
                    }
                    else
                    {
                        throw new Exception("Bidder with monetag code doesn't found");
                    }
                }
                else
                {
                    throw new Exception("Currency not found");
                }
            }

            // Returns true unless an exception was thrown, including for a null reader.
            return true;
        }

        /// <summary>
        /// Pulls external statistics for each day from BeginDateTime to EndDateTime and merges rows
        /// per partner, URL and format. For each merged row with positive revenue and views, it
        /// resolves currency, bidder, site, format name and site format, then replaces the stored
        /// record for that day, site format and bidder. Rows that fail to resolve are skipped
        /// without an error. The method advances filter.BeginDateTime itself, so the caller's
        /// filter ends one day past the last day processed.
        /// </summary>
        public async Task<bool> ImportGarraVo(AggregatedAdDisplayFilter filter)
        {
            // Both bounds must be set; otherwise an ArgumentNullException naming the filter is
            // thrown, even though the filter itself is not null.
            if (filter.BeginDateTime != DateTime.MinValue && filter.EndDateTime != DateTime.MinValue)
            {
                // Unlike GenerateByPeriod, this compares full DateTime values, so an end earlier
                // in the day than the begin excludes that day: a begin at 10:00 on the 3rd with an
                // end at 00:00 on the 3rd processes no day.
                while (filter.BeginDateTime <= filter.EndDateTime)
                {
                    // The feed is queried by calendar day with an empty second argument, and only
                    // the first item of the returned tuple is used.
                    List<GarraVoStatisticsDTO> garraVoStatistics = (await this.GarraVoStatisticsService.Get(filter.BeginDateTime.Date, string.Empty)).Item1;
                    if (garraVoStatistics != null)
                    {
                        // Several feed rows for the same partner, URL and format on one day are
                        // merged first, so that only one stored record results per combination.
                        // The date of the first row in each group is kept. The partner name is
                        // trimmed, so surrounding spaces in the feed do not miss the bidder.
                        IEnumerable<GarraVoStatisticsDTO> groupedData = garraVoStatistics.
                            GroupBy(st => new { Partner = st.Partner?.Trim(), st.Url, st.Format }).
                            Select(st => new GarraVoStatisticsDTO
                            {
                                Date = st.First().Date,
                                Format = st.Key.Format,
                                Partner = st.Key.Partner,
                                SiteId = string.Empty,
                                Total = st.Sum(a => a.Total),
                                Url = st.Key.Url,
                                Views = st.Sum(b => b.Views),
                                VisibilityAppnexus = string.Empty,
                                VisibilityGoogle = string.Empty
                            });

                        // groupedData is a deferred query and is evaluated once, here.
                        foreach (GarraVoStatisticsDTO garraVoStatistic in groupedData)
                        {
                            // Rows without revenue or views are skipped before any lookup is made.
                            if (garraVoStatistic.Total > decimal.Zero && garraVoStatistic.Views > 0)
                            {
                                // The EUR rate is looked up again for each qualifying row; without
                                // it, the row is skipped rather than failing the run.
                                List<Currency> currencies = await this.CurrencyRepository.GetLastCurrencies();
                                Currency currency = currencies?.Where(c => c.ISOCode == "EUR")?.FirstOrDefault();
                                if (currency != null)
                                {
                                    // The trimmed partner name is lower-cased to match a bidder's
                                    // prebid name; a null partner skips the row.
                                    Bidder bidder = garraVoStatistic.Partner != null ? await this.BidderRepository.GetByPrebidName(garraVoStatistic.Partner.ToLower()) : null;
                                    if (bidder != null)
                                    {
                                        // The URL must match a site's domain name in the way the
                                        // repository compares them.
                                        Site site = await this.SiteRepository.GetByDomainName(garraVoStatistic.Url);
                                        if (site != null)
                                        {
                                            // The feed's format label is matched partially to a
                                            // known format name, which together with the site
                                            // selects the site format; the first site format found
                                            // is used.
                                            GarraVoFormatName garraVoFormatName = await this.GarraVoFormatNameRepository.GetByPartialName(garraVoStatistic.Format);
                                            if (garraVoFormatName != null)
                                            {
                                                SiteFormat siteFormat = (await this.SiteFormatRepository.GetByIdGarraVoFormatNameAndIdSite(garraVoFormatName.Id, site.Id))?.FirstOrDefault();
                                                if (siteFormat != null)
                                                {
                                                    // The record's date is the loop day with its time
                                                    // part, not the feed row's date. Views fill all
                                                    // three counts, and euros are the dollar total times
                                                    // the EUR rate rounded to cents, so 25.00 at 0.9
                                                    // gives 22.50.
                                                    DisplayStat displayStat = new DisplayStat() { IdBidder = bidder.Id, IdSiteFormat = siteFormat.Id, IdSite = siteFormat.IdSite, Date = filter.BeginDateTime, BidRequests = garraVoStatistic.Views, Impressions = garraVoStatistic.Views, TagRequests = garraVoStatistic.Views, TagBidRequestsDifference = decimal.Zero, CADollars = garraVoStatistic.Total, CAEuros = Math.Round(garraVoStatistic.Total * currency.Rate, 2, MidpointRounding.AwayFromZero) };

                                                    // Uses the same replace-by-slot lookup as the file
                                                    // imports, keyed on the day, site format and bidder.
                                                    var newFilter = new AggregatedAdDisplayFilter()
                                                    {
                                                        BeginDateTime = displayStat.Date,
                                                        EndDateTime = displayStat.Date,
                                                        IdSiteFormat = displayStat.IdSiteFormat,
                                                        IdBidders = new List<string> { bidder.Id }
                                                    };

                                                    DisplayStat displayStatFind = (await this.DisplayStatRepository.GetByFilter(newFilter))?.FirstOrDefault();

                                                    if (displayStatFind != null)
                                                    {
                                                        await this.DisplayStatRepository.Delete(displayStatFind.Id);
                                                    }

                                                    await this.DisplayStatRepository.ManualSave(displayStat);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Advancing the caller's filter drives the loop, and this runs even when the
                    // feed returned nothing for the day.
                    filter.BeginDateTime = filter.BeginDateTime.AddDays(1);
                }
            }
            else
            {
                throw new ArgumentNullException(nameof(filter));
            }


            return true;
        }
    }
}
