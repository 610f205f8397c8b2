/*
 * Stores and serves per-day adjustment-percentage records keyed by day, advertiser, site and
 * bidder, for administrator requests. Each request is validated, mapped with AutoMapper to an
 * entity, persisted through the repository, and mapped back to a result DTO; bad input raises a
 * ServiceException that carries an error code and an HTTP status. A second path computes these
 * records for one fixed advertiser id: it compares aggregated ad-display totals per site and day
 * with per-domain figures from the statistics service, and replaces the stored record for that
 * day, advertiser and site. The date-range methods walk calendar days inclusively and run the
 * per-day work once per day (and per site).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using Biding.Database.Models;
using Biding.Database.Repository;
using Microsoft.AspNetCore.Http;

namespace Biding.Database.Service
{
    /// <summary>
    /// Implements both the specific service interface and the generic administrator IService
    /// contract over the same request/result DTO pair, so either abstraction resolves to this one
    /// implementation.
    /// </summary>
    public class AdvertiserAdjustementPercentageService : IAdvertiserAdjustementPercentageService,
        IService<AdvertiserAdjustementPercentageDTO.Request.Administrator,
            AdvertiserAdjustementPercentageDTO.Result.Administrator>
    {
        private readonly IMapper Mapper;
        private readonly ISiteRepository SiteRepository;
        private readonly IAdvertiserAdjustementPercentageRepository AdvertiserAdjustementPercentageRepository;
        private readonly IAggregatedAdDisplayRepository AggregatedAdDisplayRepository;
        private readonly IGarraVoStatisticsService GarraVoStatisticsService;

        public AdvertiserAdjustementPercentageService(
            IAdvertiserAdjustementPercentageRepository advertiserAdjustementPercentageRepository,
            IAggregatedAdDisplayRepository aggregatedAdDisplayRepository,
            IGarraVoStatisticsService garraVoStatisticsService, ISiteRepository siteRepository, IMapper mapper)
        {
            this.AdvertiserAdjustementPercentageRepository = advertiserAdjustementPercentageRepository;
            this.AggregatedAdDisplayRepository = aggregatedAdDisplayRepository;
            this.GarraVoStatisticsService = garraVoStatisticsService;
            this.SiteRepository = siteRepository;
            this.Mapper = mapper;
        }

        /// <summary>
        /// Maps the request to an entity and refuses to save it when a record already exists for
        /// the same day, advertiser, site and bidder. The duplicate check reads Day, IdAdvertiser
        /// and IdSite from the request but IdBidder from the mapped entity. A null request fails
        /// with PARAMETER_NULL.
        /// </summary>
        private async Task<AdvertiserAdjustementPercentageDTO.Result.Administrator> Save(
            AdvertiserAdjustementPercentageDTO.Request.Administrator advertiserAdjustementPercentageDTO)
        {
            if (advertiserAdjustementPercentageDTO != null)
            {
                AdvertiserAdjustementPercentage advertiserAdjustementPercentage =
                    this.Mapper.Map<AdvertiserAdjustementPercentage>(advertiserAdjustementPercentageDTO);

                if (await AdvertiserAdjustementPercentageRepository.ExistByDayAndIdAdvertiserAndIdSiteAndIdBidder(
                    advertiserAdjustementPercentageDTO.Day, advertiserAdjustementPercentageDTO.IdAdvertiser,
                    advertiserAdjustementPercentageDTO.IdSite, advertiserAdjustementPercentage.IdBidder))
                {
                    throw new ServiceException(ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                }

                var advertiserAdjustementPercentageSaved = await this.AdvertiserAdjustementPercentageRepository.Save(
                    advertiserAdjustementPercentage);

                return this.Mapper
                    .Map<AdvertiserAdjustementPercentageDTO.Result.Administrator>(
                        advertiserAdjustementPercentageSaved);
            }

            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        /// <summary>
        /// Creates records for every day from BeginDate to EndDate inclusive, comparing only the
        /// date parts. The repository's SaveForAllSites can return several records per day, and all
        /// of them are gathered into one result list. At least one of IdAdvertiser or IdBidder must
        /// be set. Example: BeginDate on the 1st at 15:00 and EndDate on the 3rd at 08:00 gives
        /// three repository calls, for the 1st, 2nd and 3rd. A BeginDate after EndDate makes no
        /// calls and maps an empty list.
        /// </summary>
        public async Task<List<AdvertiserAdjustementPercentageDTO.Result.Administrator>> SaveForAllSites(
            AdvertiserAdjustementPercentageDTO.Request.Administrator advertiserAdjustementPercentageDTORequest)
        {
            if (advertiserAdjustementPercentageDTORequest == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            if (string.IsNullOrEmpty(advertiserAdjustementPercentageDTORequest.IdAdvertiser) &&
                string.IsNullOrEmpty(advertiserAdjustementPercentageDTORequest.IdBidder))
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            List<AdvertiserAdjustementPercentage> advertiserAdjustementPercentages =
                new List<AdvertiserAdjustementPercentage>();
            while (advertiserAdjustementPercentageDTORequest.BeginDate.Date <=
                   advertiserAdjustementPercentageDTORequest.EndDate.Date)
            {
                // The loop mutates the caller's request. Day is set before mapping, so each pass
                // maps that pass's date. When the call returns, BeginDate sits one day past
                // EndDate.
                advertiserAdjustementPercentageDTORequest.Day = advertiserAdjustementPercentageDTORequest.BeginDate.Date;

                var advertiserAdjustementPercentage = this.Mapper.Map<AdvertiserAdjustementPercentage>(
                    advertiserAdjustementPercentageDTORequest);

                var result =
                    await AdvertiserAdjustementPercentageRepository.SaveForAllSites(advertiserAdjustementPercentage);
                advertiserAdjustementPercentages.AddRange(result);

                advertiserAdjustementPercentageDTORequest.BeginDate =
                    advertiserAdjustementPercentageDTORequest.BeginDate.AddDays(1);
            }

            if (advertiserAdjustementPercentages != null)
            {
                return this.Mapper
                    .Map<List<AdvertiserAdjustementPercentageDTO.Result.Administrator>>(
                        advertiserAdjustementPercentages);
            }

            throw new ServiceException(ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
        }

        /// <summary>
        /// Rejects a request with neither an advertiser nor a bidder id, with an unset Day, or with
        /// an Id that already exists. Unlike Save, it does not check for an existing record with
        /// the same day, advertiser, site and bidder combination.
        /// </summary>
        public async Task<AdvertiserAdjustementPercentageDTO.Result.Administrator> Create(
            AdvertiserAdjustementPercentageDTO.Request.Administrator advertiserAdjustementPercentageDTO)
        {
            if (advertiserAdjustementPercentageDTO != null)
            {
                if (string.IsNullOrEmpty(advertiserAdjustementPercentageDTO.IdAdvertiser) &&
                    string.IsNullOrEmpty(advertiserAdjustementPercentageDTO.IdBidder))
                {
                    throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
                }

                // DateTime.MinValue is the default of a DateTime that was never assigned, so it is
                // treated as a missing day.
                if (advertiserAdjustementPercentageDTO.Day == DateTime.MinValue)
                {
                    throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
                }


                if (this.AdvertiserAdjustementPercentageRepository.Exist(advertiserAdjustementPercentageDTO.Id))
                {
                    throw new ServiceException(ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                }

                var advertiserAdjustementPercentage = this.Mapper.Map<AdvertiserAdjustementPercentage>(
                    advertiserAdjustementPercentageDTO);

                var advertiserAdjustementPercentageSaved = await this.AdvertiserAdjustementPercentageRepository.Save(
                    advertiserAdjustementPercentage);

                return this.Mapper
                    .Map<AdvertiserAdjustementPercentageDTO.Result.Administrator>(
                        advertiserAdjustementPercentageSaved);
            }

            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        /// <summary>
        /// Requires an existing Id, a non-empty IdAdvertiser and a set Day; a bidder-only request
        /// is rejected here even though Create accepts it. The mapped entity is then written with
        /// the same repository Save that Create uses.
        /// </summary>
        public async Task<AdvertiserAdjustementPercentageDTO.Result.Administrator> Update(
            AdvertiserAdjustementPercentageDTO.Request.Administrator advertiserAdjustementPercentageDTO)
        {
            if (advertiserAdjustementPercentageDTO == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            var exist = this.AdvertiserAdjustementPercentageRepository.Exist(advertiserAdjustementPercentageDTO.Id);
            if (!exist)
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            if (string.IsNullOrEmpty(advertiserAdjustementPercentageDTO.IdAdvertiser))
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            if (advertiserAdjustementPercentageDTO.Day == DateTime.MinValue)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            var advertiserAdjustementPercentage = this.Mapper.Map<AdvertiserAdjustementPercentage>(
                advertiserAdjustementPercentageDTO);

            var advertiserAdjustementPercentageUpdated =
                await this.AdvertiserAdjustementPercentageRepository.Save(
                    advertiserAdjustementPercentage);

            return this.Mapper
                .Map<AdvertiserAdjustementPercentageDTO.Result.Administrator>(
                    advertiserAdjustementPercentageUpdated);
        }

        /// <summary>
        /// The existence check runs before the delete, so an unknown id yields NOT_FOUND, with
        /// status 400 rather than 404.
        /// </summary>
        public async Task Delete(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            var exist = this.AdvertiserAdjustementPercentageRepository.Exist(id);
            if (!exist)
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            await this.AdvertiserAdjustementPercentageRepository.Delete(id);
        }

        /// <summary>
        /// Only a null filter is rejected; the filter's contents go to the repository as they are.
        /// </summary>
        public async Task DeleteByFilter(AdvertiserAdjustementPercentageFilter filter)
        {
            if (filter == null)
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            await this.AdvertiserAdjustementPercentageRepository.DeleteByFilter(filter);
        }

        /// <summary>
        /// Returns null instead of throwing when no record has this id.
        /// </summary>
        public async Task<AdvertiserAdjustementPercentageDTO.Result.Administrator> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            var agreement = await this.AdvertiserAdjustementPercentageRepository.GetById(id);
            if (agreement == null)
            {
                return null;
            }

            return this.Mapper.Map<AdvertiserAdjustementPercentageDTO.Result.Administrator>(
                agreement);
        }

        public async Task<List<AdvertiserAdjustementPercentageDTO.Result.Administrator>> GetAll()
        {
            var results = await this.AdvertiserAdjustementPercentageRepository.GetAll();

            if (results == null)
            {
                return null;
            }

            return this.Mapper
                .Map<List<AdvertiserAdjustementPercentageDTO.Result.Administrator>>(
                    results);
        }

        /// <summary>
        /// Recomputes one day for every site, awaiting each site in turn.
        /// </summary>
        public async Task UpdateGarraVoAdjustementPercentagesByDay(DateTime day)
        {
            var sites = await SiteRepository.GetAll();
            foreach (var site in sites)
            {
                await this.UpdateGarraVoAdjustementPercentagesByDayAndSite(day, site);
            }
        }

        /// <summary>
        /// Runs site by site, and within each site day by day, so with 2 sites and 3 days there are
        /// 6 calls and all of the first site's days come first. An exception from any call stops
        /// the remaining sites and days.
        /// </summary>
        public async Task UpdateGarraVoAdjustementPercentagesByBeginAndEndDate(DateTime beginDate,
            DateTime endDate)
        {
            var sites = await SiteRepository.GetAll();
            try
            {
                foreach (var site in sites)
                {
                    // The counter is reset inside the site loop, so every site starts again from
                    // beginDate.
                    var beginDateToIncrement = beginDate;
                    while (beginDateToIncrement.Date <= endDate.Date)
                    {
                        await this.UpdateGarraVoAdjustementPercentagesByDayAndSite(
                            beginDateToIncrement.Date, site);
                        beginDateToIncrement = beginDateToIncrement.AddDays(1);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Computes the revenue and impression adjustment for the fixed advertiser id on one site
        /// and day. It sums that advertiser's aggregated displays, takes the statistics-service
        /// rows whose Url equals the site's Domain, and stores the relative difference. Any earlier
        /// record for the same day, advertiser and site is deleted first.
        /// </summary>
        public async Task UpdateGarraVoAdjustementPercentagesByDayAndSite(DateTime day, Site site)
        {
            // The day and site are checked here because every repository and statistics call below
            // depends on them.
            if (day == DateTime.MinValue)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            if (site == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            AggregatedAdDisplayFilter filter = new AggregatedAdDisplayFilter();
            filter.BeginDateTime = day.Date;
            filter.EndDateTime = day.Date;

            filter.IdSite = site.Id;

            // ID GARRAVO
            string idAdvertiserGarraVo = "fa83c294-382e-44ef-9107-eb6be6530bab";

            // Loads the aggregated display rows for this day, site and the fixed advertiser id
            // held in idAdvertiserGarraVo.
            var aggregatedAdDisplayListResult =
                await AggregatedAdDisplayRepository?.GetByDayAndSiteAndAdvertiser(day, site.Id,
                    idAdvertiserGarraVo);
            if (aggregatedAdDisplayListResult != null &&
                aggregatedAdDisplayListResult.Any())
            {
                // Rounding uses two decimals with midpoints away from zero, so a sum of 12.345
                // becomes 12.35.
                decimal CANetEvlaVo = Math.Round(aggregatedAdDisplayListResult.Sum(aad => aad.CANetEuros), 2,
                    MidpointRounding.AwayFromZero);

                int evlaVoImpressions =
                    aggregatedAdDisplayListResult.Sum(aad => aad.Impressions);

                // Both totals are divisors in the percentage formulas below, so a zero in either
                // skips the whole computation and leaves existing records untouched.
                if (CANetEvlaVo != 0 && evlaVoImpressions != 0)
                {
                    // Any exception from the statistics call through the final save is caught and
                    // discarded, so the method returns normally. Deletions done before the failure
                    // stay done.
                    try
                    {
                        // Only Item1 of the returned tuple is used: rows that carry Url, Total and
                        // Views.
                        var resultsBrivavexService = await this.GarraVoStatisticsService.Get(day, "");

                        if (resultsBrivavexService.Item1 != null &&
                            resultsBrivavexService.Item1.Any())
                        {
                            // Rows are matched by exact equality between Url and the site's Domain
                            // and then grouped into a single group. When no row matches,
                            // FirstOrDefault yields 0.
                            decimal garraVoTotalRevenus = Math.Round(
                                resultsBrivavexService.Item1.Where(r => r.Url == site.Domain)
                                    .GroupBy(r => r.Url)
                                    .Select(gr => gr.Sum(r => r.Total)).FirstOrDefault(), 2,
                                MidpointRounding.AwayFromZero);

                            int garraVoImpressions = resultsBrivavexService.Item1
                                .Where(r => r.Url == site.Domain)
                                .GroupBy(r => r.Url)
                                .Select(gr => gr.Sum(r => r.Views)).FirstOrDefault();

                            // -1 marks a day with no revenue from the statistics service.
                            // Otherwise the value is (service revenue − own revenue) / own
                            // revenue; for example, 110 against 100 gives 0.10.
                            decimal adjustementPercentage = -1;

                            if (garraVoTotalRevenus != 0)
                            {
                                adjustementPercentage = Math.Round(
                                    ((garraVoTotalRevenus - CANetEvlaVo) / CANetEvlaVo),
                                    2, MidpointRounding.AwayFromZero);
                            }

                            decimal adjustementPercentageImpressions = -1;
                            if (garraVoImpressions != 0)
                            {
                                // The decimal cast prevents integer division. For 90 against 100
                                // impressions the result is -0.10, where integer math would give
                                // 0.
                                adjustementPercentageImpressions = Math.Round(
                                    (garraVoImpressions - evlaVoImpressions) / (decimal) evlaVoImpressions, 2,
                                    MidpointRounding.AwayFromZero);
                            }

                            // DElete existing if exist and save
                            var existingAdjustementPercentage =
                                await this.AdvertiserAdjustementPercentageRepository.GetByDayAndIdAdvertiserAndIdSite(
                                    day, idAdvertiserGarraVo, site.Id);

                            // Deleting before saving keeps at most one record per day, advertiser
                            // and site from this path. Because the delete runs even when nothing
                            // is saved afterwards, a day whose adjustment works out to exactly 0
                            // ends up with no record.
                            if (existingAdjustementPercentage != null && existingAdjustementPercentage.Any())
                            {
                                // Delete existing
                                foreach (var existing in existingAdjustementPercentage)
                                {
                                    await this.AdvertiserAdjustementPercentageRepository.Delete(existing.Id);
                                }
                            }

                            // Save in DB only if adjustement is != 0
                            if (adjustementPercentage != 0)
                            {
                                // A percentage of -1, meaning no service revenue, is non-zero, so
                                // it is saved. Day is stored exactly as passed in, while
                                // CreationDate is the current UTC date.
                                var request = new AdvertiserAdjustementPercentage()
                                {
                                    CreationDate = DateTime.UtcNow.Date,
                                    Day = day,
                                    IdAdvertiser = idAdvertiserGarraVo,
                                    Percentage = adjustementPercentage,
                                    CANetEvlaVo = CANetEvlaVo,
                                    CANetAdvertiser = garraVoTotalRevenus,
                                    IdSite = site.Id,
                                    impressionsAdvertiser = garraVoImpressions,
                                    impressionsEvlaVo = evlaVoImpressions,
                                    ImpressionsPercentage = adjustementPercentageImpressions
                                };

                                await this.AdvertiserAdjustementPercentageRepository.Save(request);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Passes a non-null filter to the repository and maps whatever list it returns.
        /// </summary>
        public async Task<List<AdvertiserAdjustementPercentageDTO.Result.Administrator>> GetByFilter(
            AdvertiserAdjustementPercentageFilter filter)
        {
            if (filter == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            var results = await this.AdvertiserAdjustementPercentageRepository.GetByFilter(filter);

            return this.Mapper
                .Map<List<AdvertiserAdjustementPercentageDTO.Result.Administrator>>(
                    results);
        }

        /// <summary>
        /// Requires a set day, a site id, and at least one of the advertiser or bidder ids.
        /// Failures here raise a CommonException, which carries no HTTP status, unlike the
        /// ServiceException used elsewhere in this class.
        /// </summary>
        public async Task<bool> ExistByDayAndIdAdvertiserAndIdSiteAndIdBidder(DateTime day, string idAdvertiser,
            string idSite, string idBidder)
        {
            if (day == DateTime.MinValue || string.IsNullOrEmpty(idSite)
                                         || (string.IsNullOrEmpty(idAdvertiser) && string.IsNullOrEmpty(idBidder)))
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }

            var results =
                await this.AdvertiserAdjustementPercentageRepository.ExistByDayAndIdAdvertiserAndIdSiteAndIdBidder(day,
                    idAdvertiser, idSite, idBidder);

            return results;
        }
    }
}
