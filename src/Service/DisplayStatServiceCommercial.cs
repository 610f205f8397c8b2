/*
 * Builds commercial display statistics for a company and user from stored ad display data, in two
 * variants that share the same validation, date cutoff, grouping and final metric pass.
 * GetByFilter reads aggregated display tuples, scales money and traffic figures by a
 * per-advertiser, per-site, per-day adjustment and takes two commissions off the total CPM before
 * grouping. GetByFilterV2 groups repository rows that already carry net figures, with no
 * adjustment step. Both sum and round each group, then derive fill rate and ECPM from the summed
 * values and return rows newest date first. No state is kept between calls beyond the injected
 * repositories.
 */
namespace Biding.Database.Service
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Biding.Database.ApplicationException;
    using Biding.Database.DTO;
    using Biding.Database.Models;
    using Biding.Database.Repository;
    using Microsoft.AspNetCore.Http;

    /// <summary>
    /// GetByFilter calls the aggregated display and adjustment percentage repositories, while
    /// GetByFilterV2 calls only the display stat repository.
    /// </summary>
    public class DisplayStatServiceCommercial : IDisplayStatServiceCommercial
    {
        /// <summary>
        /// AggregatedAdDisplayRepository.
        /// </summary>
        private readonly IAggregatedAdDisplayRepository AggregatedAdDisplayRepository;

        /// <summary>
        /// FormatRepository.
        /// </summary>
        private readonly IFormatRepository FormatRepository;

        /// <summary>
        /// SiteRepository.
        /// </summary>
        private readonly ISiteRepository SiteRepository;

        /// <summary>
        /// AdvertiserAdjustementPercentageRepository.
        /// </summary>
        private readonly IAdvertiserAdjustementPercentageRepository AdvertiserAdjustementPercentageRepository;

        /// <summary>
        /// DisplayStatRepository.
        /// </summary>
        private readonly IDisplayStatRepository DisplayStatRepository;

        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayStatServiceCommercial" /> class.
        /// </summary>
        /// <param name="aggregatedAdDisplayRepository">aggregatedAdDisplayRepository.</param>
        /// <param name="formatRepository">formatRepository.</param>
        /// <param name="siteRepository">siteRepository.</param>
        /// <param name="advertiserAdjustementPercentageRepository">advertiserAdjustementPercentageRepository.</param>
        /// <param name="displayStatRepository">the display stat repository.</param>
        public DisplayStatServiceCommercial(IAggregatedAdDisplayRepository aggregatedAdDisplayRepository, IFormatRepository formatRepository, ISiteRepository siteRepository, IAdvertiserAdjustementPercentageRepository advertiserAdjustementPercentageRepository, IDisplayStatRepository displayStatRepository)
        {
            this.AggregatedAdDisplayRepository = aggregatedAdDisplayRepository;
            this.FormatRepository = formatRepository;
            this.SiteRepository = siteRepository;
            this.AdvertiserAdjustementPercentageRepository = advertiserAdjustementPercentageRepository;
            this.DisplayStatRepository = displayStatRepository;
        }

        /// <summary>
        /// Turns aggregated display tuples into adjusted per-row figures, groups them by the
        /// filter's flags, then recomputes fill rate and ECPM on each group.
        /// </summary>
        public async Task<List<DisplayStatDTOCommercial>> GetByFilter(AggregatedAdDisplayFilterCommercial filter)
        {
            // Each failed check throws a ServiceException carrying a 400 status, so no repository
            // is called on an incomplete filter.
            if (filter == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            if (string.IsNullOrEmpty(filter.IdCompany))
            {
                throw new ServiceException(ErrorCodes.COMPANY_NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            if (string.IsNullOrEmpty(filter.IdUser))
            {
                throw new ServiceException(ErrorCodes.USER_ID_EMPTY, StatusCodes.Status400BadRequest);
            }

            // Every adjustment percentage is loaded and then narrowed in memory by the filter's
            // dates and site.
            var advertiserAdjustementPercentages = await this.AdvertiserAdjustementPercentageRepository.GetAll();

            // DateTime.MinValue marks an unset bound, so leaving BeginDateTime or EndDateTime at
            // its default keeps all days on that side.
            if (filter.BeginDateTime != DateTime.MinValue)
            {
                // Only the date parts are compared, so a bound covers its whole day whatever time
                // of day the filter carries.
                advertiserAdjustementPercentages = advertiserAdjustementPercentages.Where(a => a.Day.Date >= filter.BeginDateTime.Date).ToList();
            }

            if (filter.EndDateTime != DateTime.MinValue)
            {
                advertiserAdjustementPercentages = advertiserAdjustementPercentages.Where(a => a.Day.Date <= filter.EndDateTime.Date).ToList();
            }

            if (!string.IsNullOrEmpty(filter.IdSite))
            {
                // An empty or null IdSite keeps the percentages of every site.
                advertiserAdjustementPercentages = advertiserAdjustementPercentages.Where(a => a.IdSite == filter.IdSite).ToList();
            }

            // Only rows created strictly before yesterday are kept: if UTC today is the 10th, the
            // cutoff is the 9th, so rows from the 8th and earlier pass.
            var result = (await this.AggregatedAdDisplayRepository.GetByCommercialFilter(filter)).Where(res => res.Item1.CreationDate.Date < DateTime.UtcNow.Date.AddDays(-1)).ToList();

            var displayStatDTOCommercials = new List<DisplayStatDTOCommercial>();

            // When no row passes the cutoff, the block is skipped and an empty list is returned.
            if (result != null && result.Any())
            {
                foreach (var aggregatedAdDisplay in result)
                {
                    // A factor of one leaves every figure unchanged, which is what a row gets when
                    // no adjustment matches.
                    var advertiserAdjustement = decimal.One;
                    var impressionAdjustement = decimal.One;

                    // Item4 carries the advertiser id; when it is null the row keeps both factors
                    // at one.
                    if (aggregatedAdDisplay.Item4 != null)
                    {
                        // A percentage matches on advertiser, on the site in Item2 and on the
                        // row's creation day; if several match, the first one in list order wins.
                        var advertiserAdjustementPercentage = advertiserAdjustementPercentages?.Where(a => a.IdAdvertiser == aggregatedAdDisplay.Item4.IdAdvertiser).Where(a => a.IdSite == aggregatedAdDisplay.Item2.Id).Where(a => a.Day.Date == aggregatedAdDisplay.Item1.CreationDate.Date).FirstOrDefault();

                        if (advertiserAdjustementPercentage != null)
                        {
                            // Percentages are fractions added to one, so a Percentage of 0.1 gives
                            // a factor of 1.1 and a value of -0.2 gives 0.8.
                            advertiserAdjustement = decimal.One + advertiserAdjustementPercentage.Percentage;
                            impressionAdjustement = decimal.One + advertiserAdjustementPercentage.ImpressionsPercentage;
                        }
                    }

                    // Impressions and bid requests are scaled by the impression factor and rounded
                    // to even, so 1000 × 1.0025 = 1002.5 becomes 1002. Total CPM loses both
                    // commissions, read as percentages: 200 with CommissionAdvertiser 20 and
                    // CommissionEvlaVo 10 gives 200 × 0.8 × 0.9 = 144 before the advertiser
                    // factor.
                    var displayStatDTOCommercial = new DisplayStatDTOCommercial
                    {
                        BidFloor = aggregatedAdDisplay.Item1.BidFloor,
                        BidRequests = (int)Math.Round((decimal)aggregatedAdDisplay.Item1.BidRequests * impressionAdjustement, MidpointRounding.ToEven),
                        Date = aggregatedAdDisplay.Item1.CreationDate.Date,
                        ECPMDollars = aggregatedAdDisplay.Item1.ECpmNetDollarsPublisher * advertiserAdjustement,
                        ECPMEuros = aggregatedAdDisplay.Item1.ECpmNetEurosPublisher * advertiserAdjustement,
                        FillRate = 0m,
                        FormatName = aggregatedAdDisplay.Item3.Name,
                        SiteFormatName = aggregatedAdDisplay.Item5.Name,
                        Impressions = (int)Math.Round((decimal)aggregatedAdDisplay.Item1.Impressions * impressionAdjustement, MidpointRounding.ToEven),
                        RevenuDollars = aggregatedAdDisplay.Item1.PublisherRevenuNetDollars * advertiserAdjustement,
                        RevenuEuros = aggregatedAdDisplay.Item1.PublisherRevenuNetEuros * advertiserAdjustement,
                        SiteName = aggregatedAdDisplay.Item2.Name,
                        IdSite = aggregatedAdDisplay.Item2.Id,
                        IdSiteFormat = aggregatedAdDisplay.Item1.IdSiteFormat,
                        IdFormat = aggregatedAdDisplay.Item3.Id,
                        CommercialRevenuNetDollars = aggregatedAdDisplay.Item1.CommercialRevenuNetDollars * advertiserAdjustement,
                        CommercialRevenuNetEuros = aggregatedAdDisplay.Item1.CommercialRevenuNetEuros * advertiserAdjustement,
                        TotalCPMNetDollars = aggregatedAdDisplay.Item1.TotalCPMNetDollars * (decimal.One - aggregatedAdDisplay.Item1.CommissionAdvertiser / 100) * (decimal.One - (aggregatedAdDisplay.Item1.CommissionEvlaVo / 100)) * advertiserAdjustement,
                        TotalCPMNetEuros = aggregatedAdDisplay.Item1.TotalCPMNetEuros * (decimal.One - aggregatedAdDisplay.Item1.CommissionAdvertiser / 100) * (decimal.One - (aggregatedAdDisplay.Item1.CommissionEvlaVo / 100)) * advertiserAdjustement,
                    };

                    // The bid floor is always part of the grouping key below, so zeroing it here
                    // lets rows that differ only in bid floor merge into one group.
                    if (!filter.DisplayBidFloor)
                    {
                        displayStatDTOCommercial.BidFloor = 0;
                    }

                    displayStatDTOCommercials.Add(displayStatDTOCommercial);
                }

                // Each disabled flag replaces its key field with a default, so that dimension
                // collapses; with all flags off and the bid floor hidden, every row lands in one
                // group dated DateTime.MinValue. The summed ECPM values set here are replaced in
                // the loop that follows.
                displayStatDTOCommercials = displayStatDTOCommercials.GroupBy(args => new
                {
                    Date = (filter.GroupByDay) ? args.Date.Date : default(DateTime),
                    IdSite = (filter.GroupBySite) ? args.IdSite : String.Empty,
                    SiteName = (filter.GroupBySite) ? args.SiteName : String.Empty,
                    IdFormat = (filter.GroupByFormat) ? args.IdFormat : String.Empty,
                    IdSiteFormat = (filter.GroupBySiteFormat) ? args.IdSiteFormat : String.Empty,
                    BidFloor = args.BidFloor,
                    FormatName = (filter.GroupByFormat) ? args.FormatName : String.Empty,
                    SiteFormatName = (filter.GroupBySiteFormat) ? args.SiteFormatName : String.Empty,
                })
                                .Select(res => new DisplayStatDTOCommercial
                                {
                                    BidFloor = res.Key.BidFloor,
                                    BidRequests = res.Sum(ds => ds.BidRequests),
                                    Date = res.Key.Date,
                                    ECPMDollars = Math.Round(res.Sum(ds => ds.ECPMDollars), 2, MidpointRounding.AwayFromZero),
                                    ECPMEuros = Math.Round(res.Sum(ds => ds.ECPMEuros), 2, MidpointRounding.AwayFromZero),
                                    FillRate = 0,
                                    FormatName = res.Key.FormatName,
                                    SiteFormatName = res.Key.SiteFormatName,
                                    Impressions = res.Sum(ds => ds.Impressions),
                                    RevenuDollars = Math.Round(res.Sum(ds => ds.RevenuDollars), 2, MidpointRounding.AwayFromZero),
                                    RevenuEuros = Math.Round(res.Sum(ds => ds.RevenuEuros), 2, MidpointRounding.AwayFromZero),
                                    SiteName = res.Key.SiteName,
                                    IdSite = res.Key.IdSite,
                                    IdFormat = res.Key.IdFormat,
                                    IdSiteFormat = res.Key.IdSiteFormat,
                                    regroupCount = res.Where(r => r.ECPMDollars > decimal.Zero).Count(),
                                    CommercialRevenuNetDollars = Math.Round(res.Sum(ds => ds.CommercialRevenuNetDollars), 2, MidpointRounding.AwayFromZero),
                                    CommercialRevenuNetEuros = Math.Round(res.Sum(ds => ds.CommercialRevenuNetEuros), 2, MidpointRounding.AwayFromZero),
                                    TotalCPMNetDollars = Math.Round(res.Sum(ds => ds.TotalCPMNetDollars), 2, MidpointRounding.AwayFromZero),
                                    TotalCPMNetEuros = Math.Round(res.Sum(ds => ds.TotalCPMNetEuros), 2, MidpointRounding.AwayFromZero),
                                })
                                .ToList();

                // Ratios are taken from the group sums, since ratios cannot be added across rows.
                // The ratio is rounded to two places before the multiplication by 100, so 333
                // impressions over 1000 requests gives 0.33 and then 33; zero requests give zero.
                foreach (var displayStatDTOCommercial in displayStatDTOCommercials)
                {
                    // Fill rate = Impressions / BidRequests.
                    displayStatDTOCommercial.FillRate = displayStatDTOCommercial.BidRequests != 0 ? Math.Round(Convert.ToDecimal(displayStatDTOCommercial.Impressions) / Convert.ToDecimal(displayStatDTOCommercial.BidRequests), 2, MidpointRounding.AwayFromZero)
                            * 100 : decimal.Zero;

                    // ECPM is the summed total CPM divided by impressions, rounded to two places:
                    // 144 over 1000 impressions gives 0.144, stored as 0.14.
                    if (displayStatDTOCommercial.Impressions != 0 && displayStatDTOCommercial.TotalCPMNetDollars != decimal.Zero && displayStatDTOCommercial.TotalCPMNetEuros != decimal.Zero)
                    {
                        displayStatDTOCommercial.ECPMDollars = Math.Round(displayStatDTOCommercial.TotalCPMNetDollars / displayStatDTOCommercial.Impressions, 2, MidpointRounding.AwayFromZero);
                        displayStatDTOCommercial.ECPMEuros = Math.Round(displayStatDTOCommercial.TotalCPMNetEuros / displayStatDTOCommercial.Impressions, 2, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        // Zero impressions or a zero total in either currency sets both ECPM
                        // values to zero, so the two currencies never disagree on whether ECPM is
                        // shown.
                        displayStatDTOCommercial.ECPMDollars = decimal.Zero;
                        displayStatDTOCommercial.ECPMEuros = decimal.Zero;
                    }

                }
            }


            // Rows are sorted newest date first; when grouping by day is off, every date is the
            // same default value.
            return displayStatDTOCommercials?.OrderByDescending(d => d.Date).ToList();
        }

        /// <summary>
        /// Same contract as GetByFilter, but it reads display stat rows that already hold publisher
        /// net figures, so no adjustment percentages or commission deductions are applied.
        /// </summary>
        public async Task<List<DisplayStatDTOCommercial>> GetByFilterV2(AggregatedAdDisplayFilterCommercial filter)
        {
            // The same three checks as GetByFilter, each throwing a ServiceException with a 400
            // status.
            if (filter == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            if (string.IsNullOrEmpty(filter.IdCompany))
            {
                throw new ServiceException(ErrorCodes.COMPANY_NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            if (string.IsNullOrEmpty(filter.IdUser))
            {
                throw new ServiceException(ErrorCodes.USER_ID_EMPTY, StatusCodes.Status400BadRequest);
            }

            // Uses the same cutoff as GetByFilter, applied to the row's Date: with UTC today the
            // 10th, rows up to the 8th are kept.
            var result = (await this.DisplayStatRepository.GetByCommercialFilter(filter))?.Where(ds => ds.Date.Date < DateTime.UtcNow.Date.AddDays(-1))
                                                                                          .ToList();

            var displayStatDTOCommercials = new List<DisplayStatDTOCommercial>();

            // The bid floor enters the key as zero when DisplayBidFloor is off, which merges bid
            // floors the same way the zeroing step in GetByFilter does. Total CPM comes straight
            // from the publisher totals, and regroupCount counts every row in the group rather
            // than only rows with positive ECPM.
            displayStatDTOCommercials = result?.GroupBy(args => new
            {
                Date = filter.GroupByDay ? args.Date.Date : default(DateTime),
                IdSite = filter.GroupBySite ? args.IdSite : String.Empty,
                SiteName = filter.GroupBySite ? args.SiteName : String.Empty,
                IdFormat = filter.GroupByFormat ? args.IdFormat : String.Empty,
                IdSiteFormat = filter.GroupBySiteFormat ? args.IdSiteFormat : String.Empty,
                BidFloor = filter.DisplayBidFloor ? args.BidFloor : decimal.Zero,
                FormatName = filter.GroupByFormat ? args.FormatName : String.Empty,
                SiteFormatName = filter.GroupBySiteFormat ? args.SiteFormatName : String.Empty,
            })
                               .Select(d => new DisplayStatDTOCommercial
                               {
                                   BidFloor = d.Key.BidFloor,
                                   BidRequests = d.Sum(s => s.BidRequests),
                                   Date = d.Key.Date.Date,
                                   ECPMDollars = decimal.Zero,
                                   ECPMEuros = decimal.Zero,
                                   FillRate = 0,
                                   FormatName = d.Key.FormatName,
                                   SiteFormatName = d.Key.SiteFormatName,
                                   Impressions = d.Sum(s => s.Impressions),
                                   RevenuDollars = Math.Round(d.Sum(s => s.PublisherRevenuNetDollars), 2, MidpointRounding.AwayFromZero),
                                   RevenuEuros = Math.Round(d.Sum(s => s.PublisherRevenuNetEuros), 2, MidpointRounding.AwayFromZero),
                                   SiteName = d.Key.SiteName,
                                   IdSite = d.Key.IdSite,
                                   IdFormat = d.Key.IdFormat,
                                   IdSiteFormat = d.Key.IdSiteFormat,
                                   CommercialRevenuNetDollars = Math.Round(d.Sum(s => s.CommercialRevenuNetDollars), 2, MidpointRounding.AwayFromZero),
                                   CommercialRevenuNetEuros = Math.Round(d.Sum(s => s.CommercialRevenuNetEuros), 2, MidpointRounding.AwayFromZero),
                                   TotalCPMNetDollars = Math.Round(d.Sum(s => s.TotalCPMNetDollarsPublisher), 2, MidpointRounding.AwayFromZero),
                                   TotalCPMNetEuros = Math.Round(d.Sum(s => s.TotalCPMNetEurosPublisher), 2, MidpointRounding.AwayFromZero),
                                   regroupCount = d.Count(),
                               })
                               .ToList();

            // The same post-pass as GetByFilter: fill rate rounded to two places then multiplied
            // by 100, and ECPM taken from the summed total CPM over impressions.
            foreach (var displayStatDTOCommercial in displayStatDTOCommercials)
            {
                // Fill rate = Impressions / BidRequests.
                displayStatDTOCommercial.FillRate = displayStatDTOCommercial.BidRequests != 0 ? Math.Round(Convert.ToDecimal(displayStatDTOCommercial.Impressions) / Convert.ToDecimal(displayStatDTOCommercial.BidRequests), 2, MidpointRounding.AwayFromZero)
                            * 100 : decimal.Zero;

                // Both ECPM values are set only when impressions and both currency totals are
                // non-zero; otherwise both are zero.
                if (displayStatDTOCommercial.Impressions != 0 && displayStatDTOCommercial.TotalCPMNetDollars != decimal.Zero && displayStatDTOCommercial.TotalCPMNetEuros != decimal.Zero)
                {
                    displayStatDTOCommercial.ECPMDollars = Math.Round(displayStatDTOCommercial.TotalCPMNetDollars / displayStatDTOCommercial.Impressions, 2, MidpointRounding.AwayFromZero);
                    displayStatDTOCommercial.ECPMEuros = Math.Round(displayStatDTOCommercial.TotalCPMNetEuros / displayStatDTOCommercial.Impressions, 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    displayStatDTOCommercial.ECPMDollars = decimal.Zero;
                    displayStatDTOCommercial.ECPMEuros = decimal.Zero;
                }
            }

            // Groups are returned newest date first, so with day grouping on, the latest kept day
            // (two days before UTC today) comes first.
            return displayStatDTOCommercials?.OrderByDescending(d => d.Date).ToList();
        }
    }
}
