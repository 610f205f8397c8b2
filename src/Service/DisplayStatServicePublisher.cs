/*
 * Builds publisher statistics for a company and user from ad display data, then groups rows by
 * whichever dimensions the filter switches on and works out fill rate and eCPM for each group.
 * GetByFilter reads raw aggregated displays and scales their money and counts by matching
 * adjustment rows before grouping. GetByFilterV2 reads display stats that already carry publisher
 * totals. GetByDay and GetBySiteFormat overwrite the grouping flags on the filter they are given
 * and then call GetByFilterV2, so the caller's filter object is changed.
 */
#region

using Biding.Database.DTO;
using Biding.Database.Models;
using Biding.Database.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

#endregion

namespace Biding.Database.Service
{
    /// <summary>
    /// Holds only the repositories injected through the constructor and keeps no other state, so
    /// each call works only from its filter and the data it reads during that call.
    /// </summary>
    public class DisplayStatServicePublisher:IDisplayStatServicePublisher
    {
        private readonly IDisplayStatRepository DisplayStatRepository;
        private readonly IAggregatedAdDisplayRepository AggregatedAdDisplayRepository;
        private readonly IFormatRepository FormatRepository;
        private readonly ISiteRepository SiteRepository;
        private readonly IAdvertiserAdjustementPercentageRepository AdvertiserAdjustementPercentageRepository;
        public DisplayStatServicePublisher(IAggregatedAdDisplayRepository aggregatedAdDisplayRepository,
            IFormatRepository formatRepository, ISiteRepository siteRepository,
            IAdvertiserAdjustementPercentageRepository advertiserAdjustementPercentageRepository, IDisplayStatRepository 
            displayStatRepository)
        {
            this.AggregatedAdDisplayRepository = aggregatedAdDisplayRepository;
            this.FormatRepository = formatRepository;
            this.SiteRepository = siteRepository;
            this.AdvertiserAdjustementPercentageRepository = advertiserAdjustementPercentageRepository;
            this.DisplayStatRepository = displayStatRepository;


        }
        /// <summary>
        /// Returns publisher rows built from aggregated displays, scaled by adjustment percentages,
        /// grouped by the filter's flags and sorted newest date first; with no qualifying displays
        /// it returns an empty list.
        /// </summary>
        public async Task<List<DisplayStatDTOPublisher>> GetByFilter(AggregatedAdDisplayFilter filter)
        {

            // Each validation throws a ServiceException with status 400 before any repository is
            // read, so a missing company or user id never reaches the data layer.
            if (filter == null)
            {
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
            if(string.IsNullOrEmpty(filter.IdCompany))
            {
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.COMPANY_NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            if (string.IsNullOrEmpty(filter.IdUser))
            {
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.USER_ID_EMPTY, StatusCodes.Status400BadRequest);
            }
            // Every adjustment row is loaded, then narrowed in memory; a bound left at
            // DateTime.MinValue means no limit on that side, and the comparisons use whole days
            // only.
            var allDivers = await AdvertiserAdjustementPercentageRepository.GetAll();
            if (filter.BeginDateTime != DateTime.MinValue)
            {
                allDivers = allDivers.Where(a => a.Day.Date >= filter.BeginDateTime.Date  ).ToList();
            }
            if (filter.EndDateTime != DateTime.MinValue)
            {
                allDivers = allDivers.Where(a => a.Day.Date <= filter.EndDateTime.Date  ).ToList();
            }
            if (!string.IsNullOrEmpty(filter.IdSite))
            {
                allDivers = allDivers.Where(a => a.IdSite == filter.IdSite).ToList();
                
            }
            // Only displays created before yesterday's UTC date are kept, so the newest rows
            // returned are from two days before the current UTC date.
            var results = (await this.AggregatedAdDisplayRepository.GetByFilter(filter))
                .Where(aad =>aad.AggregatedAdDisplay.CreationDate.Date < DateTime.UtcNow.Date.AddDays(-1)).ToList();
                   
                           
            var regrouped = new List<DisplayStatDTOPublisher>();
            if (results != null && results.Any())
            {
                foreach (var aggregatedAdDisplay in results)
                {
                    // A factor of 1 leaves values unchanged, which is what every display gets when
                    // it has no bidder or no matching adjustment row.
                    decimal percentage = 1;
                    decimal impressionPercentage = 1;
                    if (aggregatedAdDisplay.Bidder != null)
                    {
                        // The match needs the same advertiser, site and calendar day; if several
                        // rows match, only the first is used.
                        var diver = allDivers?.Where(a => a.IdAdvertiser == aggregatedAdDisplay.Bidder.IdAdvertiser     ).Where(a=> a.IdSite ==                             aggregatedAdDisplay.Site.Id).Where(a =>  a.Day.Date == aggregatedAdDisplay.AggregatedAdDisplay.CreationDate.Date).FirstOrDefault();
                        if (diver != null)
                        {
                           // The stored percentages are fractions added to 1, for example
                           // Percentage 0.1 gives 1.1, so a revenue of 50 becomes 55.
                           percentage = 1 + diver.Percentage;
                           impressionPercentage=1 +diver.ImpressionsPercentage;
                        }
                    }
                    // Counts are scaled by impressionPercentage and rounded half to even, so 1000
                    // bid requests at 1.05 become 1050, while a raw result of 2.5 would become 2.
                    // Each total CPM is reduced by both commission percentages and then scaled,
                    // for example 200 × (1 − 20/100) × (1 − 10/100) × 1 = 144.
                    var r = new DisplayStatDTOPublisher
                    {
                        BidFloor = aggregatedAdDisplay.AggregatedAdDisplay.BidFloor,
                        BidRequests = (int)Math.Round(aggregatedAdDisplay.AggregatedAdDisplay.BidRequests * impressionPercentage, 0, MidpointRounding.ToEven),
                        Date = aggregatedAdDisplay.AggregatedAdDisplay.CreationDate.Date,
                        ECPMDollars = aggregatedAdDisplay.AggregatedAdDisplay.ECpmNetDollarsPublisher * percentage,
                        ECPMEuros = aggregatedAdDisplay.AggregatedAdDisplay.ECpmNetEurosPublisher * percentage,
                        FillRate = 0,
                        FormatName = aggregatedAdDisplay.Format.Name,
                        SiteFormatName = aggregatedAdDisplay.SiteFormat.Name,
                        Impressions = (int)Math.Round(aggregatedAdDisplay.AggregatedAdDisplay.Impressions * impressionPercentage, 0, MidpointRounding.ToEven),
                        RevenuDollars = aggregatedAdDisplay.AggregatedAdDisplay.PublisherRevenuNetDollars * percentage,
                        RevenuEuros = aggregatedAdDisplay.AggregatedAdDisplay.PublisherRevenuNetEuros * percentage,
                        SiteName = aggregatedAdDisplay.Site.Name,
                        IdSite = aggregatedAdDisplay.Site.Id,
                        IdFormat = aggregatedAdDisplay.Format.Id,
                        IdSiteFormat = aggregatedAdDisplay.SiteFormat.Id,
                        TotalCPMNetEuros = aggregatedAdDisplay.AggregatedAdDisplay.TotalCPMNetEuros*(1- (aggregatedAdDisplay.AggregatedAdDisplay.CommissionAdvertiser/100m)) * (1- (aggregatedAdDisplay.AggregatedAdDisplay.CommissionEvlaVo/100m)) * percentage  ,
                        TotalCPMNetDollars = aggregatedAdDisplay.AggregatedAdDisplay.TotalCPMNetDollars*(1- (aggregatedAdDisplay.AggregatedAdDisplay.CommissionAdvertiser/100m)) * (1- (aggregatedAdDisplay.AggregatedAdDisplay.CommissionEvlaVo/100m) )* percentage
                    };


                    // Bid floor is cleared when it is not to be shown, which also stops it from
                    // splitting groups below.
                    if (!filter.DisplayBidFloor)
                    {
                        r.BidFloor = 0;
                    }

                    regrouped.Add(r);
                }

                // A dimension whose flag is off gets a constant key part (DateTime.MinValue, empty
                // string or 0), so all rows collapse on that dimension. The eCPM sums computed
                // here are replaced in the loop that follows.
                regrouped = regrouped.GroupBy(args => new
                {
                    Date = filter.GroupByDay ? args.Date.Date : DateTime.MinValue,
                    IdSite = filter.GroupBySite ? args.IdSite : string.Empty,
                    SiteName = filter.GroupBySite ? args.SiteName : string.Empty,
                    IdFormat = filter.GroupByFormat ? args.IdFormat : string.Empty,
                    BidFloor = filter.DisplayBidFloor ? args.BidFloor : 0,
                    FormatName = filter.GroupByFormat ? args.FormatName : string.Empty,
                    IdSiteFormat = filter.GroupBySiteFormat ? args.IdSiteFormat : string.Empty,
                    SiteFormatName = filter.GroupBySiteFormat ? args.SiteFormatName : string.Empty,
                }).Select(res => new DisplayStatDTOPublisher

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
                    regroupCount = res.Count(),
                    TotalCPMNetDollars = Math.Round(res.Sum(ds => ds.TotalCPMNetDollars), 2, MidpointRounding.AwayFromZero),
                    TotalCPMNetEuros = Math.Round(res.Sum(ds => ds.TotalCPMNetEuros), 2, MidpointRounding.AwayFromZero)

                }).ToList();

                // Fill rate is the impressions-to-bid-requests ratio rounded to two decimals and
                // then multiplied by 100, giving a whole percentage: 300 impressions over 1200
                // requests gives 0.25, which becomes 25, and 1 over 3 gives 33. Zero bid requests
                // gives 0.
                foreach (var elem in regrouped)
                {
                    elem.FillRate = elem.BidRequests != 0
                        ? Math.Round(Convert.ToDecimal(elem.Impressions) /
                                                              Convert.ToDecimal(elem.BidRequests), 2,
                            MidpointRounding.AwayFromZero) * 100
                        : 0;
                    // eCPM is recomputed from the group's totals as total CPM divided by
                    // impressions, for example 144 / 100 = 1.44. It is set to 0 unless impressions
                    // and both currency totals are non-zero.
                    if (elem.Impressions != 0 && elem.TotalCPMNetDollars != 0 && elem.TotalCPMNetEuros != 0)
                    {
                        elem.ECPMDollars = Math.Round(elem.TotalCPMNetDollars / elem.Impressions, 2, MidpointRounding.AwayFromZero);
                        elem.ECPMEuros = Math.Round(elem.TotalCPMNetEuros / elem.Impressions, 2, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        elem.ECPMDollars = 0;
                        elem.ECPMEuros = 0;
                    }

                }
            }

            // Groups are returned newest first; when day grouping is off, every group has
            // DateTime.MinValue as its date.
            return regrouped?.OrderByDescending(d => d.Date).ToList();
        }
        /// <summary>
        /// Same validation, grouping, fill rate and eCPM logic as GetByFilter, but it reads display
        /// stats that already hold publisher revenue and publisher total CPM. No adjustment
        /// percentages are applied, and tag requests are also summed.
        /// </summary>
        public async Task<List<DisplayStatDTOPublisher>> GetByFilterV2(AggregatedAdDisplayFilter filter)
        {

            if (filter == null)
            {
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
            if (string.IsNullOrEmpty(filter.IdCompany))
            {
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.COMPANY_NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            if (string.IsNullOrEmpty(filter.IdUser))
            {
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.USER_ID_EMPTY, StatusCodes.Status400BadRequest);
            }
            var results = (await this.DisplayStatRepository.GetByFilter(filter))?.ToList();
            // For every user id except the literal one, rows dated yesterday (UTC) or later are
            // dropped; rows for that id keep recent days.
            if ((filter.IdUser != "46ad103a-96e5-4432-ab50-539067aa4c74"))
            {
                results = results?.Where(ds =>ds.Date.Date < DateTime.UtcNow.Date.AddDays(-1)).ToList();
            }
            var regrouped = new List<DisplayStatDTOPublisher>();
              
            // Grouping keys mirror GetByFilter. Bid floor is part of the key only when
            // DisplayBidFloor is set, so different floors then form separate groups. Money sums
            // are rounded to two decimals, half away from zero.
            regrouped = results?.GroupBy(args => new
            {
                Date = filter.GroupByDay ? args.Date.Date : default(DateTime),
                IdSite = filter.GroupBySite ? args.IdSite : string.Empty,
                SiteName = filter.GroupBySite ? args.SiteName : string.Empty,
                IdFormat = filter.GroupByFormat ? args.IdFormat : string.Empty,
                IdSiteFormat = filter.GroupBySiteFormat ? args.IdSiteFormat : string.Empty,
                BidFloor =  filter.DisplayBidFloor ? args.BidFloor : 0,
                SiteFormatName = filter.GroupBySiteFormat ? args.SiteFormatName : string.Empty,
                FormatName = filter.GroupByFormat ? args.FormatName : string.Empty,

            })?.Select(ds => new DisplayStatDTOPublisher
            {
                BidFloor = ds.Key.BidFloor,
                BidRequests = ds.Sum(d => d.BidRequests),
                TagRequests = ds.Sum(d => d.TagRequests),
                Date = ds.Key.Date.Date,
                ECPMDollars = 0,
                ECPMEuros = 0,
                FillRate = 0,
                SiteFormatName = ds.Key.SiteFormatName,
                FormatName = ds.Key.FormatName,
                Impressions = ds.Sum(d => d.Impressions),
                RevenuDollars = Math.Round(ds.Sum(d => d.PublisherRevenuNetDollars), 2, MidpointRounding.AwayFromZero),
                RevenuEuros = Math.Round(ds.Sum(d => d.PublisherRevenuNetEuros), 2, MidpointRounding.AwayFromZero),
                SiteName = ds.Key.SiteName,
                IdSite = ds.Key.IdSite,
                IdFormat = ds.Key.IdFormat,
                IdSiteFormat = ds.Key.IdSiteFormat,
                TotalCPMNetEuros = Math.Round(ds.Sum(d => d.TotalCPMNetEurosPublisher), 2, MidpointRounding.AwayFromZero),
                TotalCPMNetDollars = Math.Round(ds.Sum(d => d.TotalCPMNetDollarsPublisher), 2, MidpointRounding.AwayFromZero),
                regroupCount = ds.Count()
            })?.ToList();

            // Fill rate and eCPM follow the same rules as in GetByFilter: whole-percentage fill
            // rate, and eCPM only when impressions and both totals are non-zero.
            foreach (var elem in regrouped)
            {
                elem.FillRate = elem.BidRequests != 0
                    ? Math.Round(Convert.ToDecimal(elem.Impressions) / Convert.ToDecimal(elem.BidRequests), 2,
                        MidpointRounding.AwayFromZero) * 100
                    : 0;
                if (elem.Impressions != 0 && elem.TotalCPMNetDollars != 0 && elem.TotalCPMNetEuros != 0)
                {
                    elem.ECPMDollars = Math.Round(elem.TotalCPMNetDollars / elem.Impressions, 2, MidpointRounding.AwayFromZero);
                    elem.ECPMEuros = Math.Round(elem.TotalCPMNetEuros / elem.Impressions, 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    elem.ECPMDollars = 0;
                    elem.ECPMEuros = 0;
                }

            }

            return regrouped?.OrderByDescending(d => d.Date).ToList();
        }

        /// <summary>
        /// Forces grouping by day only, so the result has one row per date with every site and
        /// format summed together. The flags are written onto the caller's filter.
        /// </summary>
        public async Task<List<DisplayStatDTOPublisher>> GetByDay(AggregatedAdDisplayFilter filter)
        {
            filter.GroupByDay = true;
            filter.GroupByBidder = false;
            filter.GroupByFormat = false;
            filter.GroupBySite = false;
            filter.GroupBySiteFormat = false;

            return await this.GetByFilterV2(filter);
        }

        /// <summary>
        /// Groups by site format only, keeps the 20 highest site formats by euro revenue and
        /// appends one "Others" row that sums the rest.
        /// </summary>
        public async Task<List<DisplayStatDTOPublisher>> GetBySiteFormat(AggregatedAdDisplayFilter filter)
        {
            filter.GroupByDay = false;
            filter.GroupByBidder = false;
            filter.GroupByFormat = false;
            filter.GroupBySite = false;
            filter.GroupBySiteFormat = true;
            // Ordering by RevenuEuros before Take and Skip is what chooses the top 20; with 25
            // site formats, list gets the first 20 and listothers the remaining 5.
            var res = (await this.GetByFilterV2(filter))?.OrderByDescending(d=>d.RevenuEuros).ToList();
            var list = res?.Take(20).ToList();
            var listothers = res?.Skip(20).ToList();
            // The Others row carries only summed counts and money; its date, ids, fill rate and
            // eCPM stay empty or zero. With 20 or fewer site formats, its sums are all zero.
            var others = new DisplayStatDTOPublisher
                {

                    BidFloor = 0,
                    BidRequests = listothers.Sum( res => res.BidRequests),
                    Date = default,
                    ECPMDollars = 0,
                    ECPMEuros = 0,
                    FillRate = 0,
                    FormatName = "",
                    IdFormat = "",
                    IdSite = "",
                    IdSiteFormat = "",
                    Impressions = listothers.Sum( res => res.Impressions),
                    regroupCount = 0,
                    RevenuDollars = listothers.Sum( res => res.RevenuDollars),
                    RevenuEuros = listothers.Sum( res => res.RevenuEuros),
                    SiteFormatName ="Others",
                    SiteName = "",
                    TotalCPMNetDollars = listothers.Sum( res => res.TotalCPMNetDollars),
                    TotalCPMNetEuros = listothers.Sum( res => res.TotalCPMNetEuros),

                };
                // The Others row is always added last, even when its sums are zero, so callers get
                // at most 21 rows with the aggregate row at the end.
                list.Add(others);

            return list;
        }
    }


}
