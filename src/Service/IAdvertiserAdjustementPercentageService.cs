/*
 * A contract of asynchronous calls on adjustment percentages: administrator request DTOs go in,
 * administrator result DTOs come out, and one filter type serves both lookup and bulk delete.
 */
using Biding.Database.DTO;
using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    /// <summary>
    /// Advertiser adjustment percentages by day, site and bidder, including the refresh from
    /// partner statistics.
    /// </summary>
    public interface IAdvertiserAdjustementPercentageService
    {
        /// <summary>
        /// Unlike Create, this takes one request and answers with a list of results.
        /// </summary>
        Task<List<AdvertiserAdjustementPercentageDTO.Result.Administrator>> SaveForAllSites(AdvertiserAdjustementPercentageDTO.Request.Administrator advertiserAdjustementPercentageDTORequest);
        Task<AdvertiserAdjustementPercentageDTO.Result.Administrator> Create(AdvertiserAdjustementPercentageDTO.Request.Administrator advertiserAdjustementPercentageDTO);
        Task<AdvertiserAdjustementPercentageDTO.Result.Administrator> Update(AdvertiserAdjustementPercentageDTO.Request.Administrator advertiserAdjustementPercentageDTO);
        Task Delete(string id);
        /// <summary>
        /// Shares its filter type with GetByFilter.
        /// </summary>
        Task DeleteByFilter(AdvertiserAdjustementPercentageFilter filter);
        Task<AdvertiserAdjustementPercentageDTO.Result.Administrator> Get(string id);
        Task<List<AdvertiserAdjustementPercentageDTO.Result.Administrator>> GetAll();
        /// <summary>
        /// The refresh comes at three scopes, one day, a date range, or one day of a single site,
        /// and none of them returns a value.
        /// </summary>
        Task UpdateGarraVoAdjustementPercentagesByDay(DateTime day);
        Task UpdateGarraVoAdjustementPercentagesByBeginAndEndDate(DateTime beginDate, DateTime endDate);
        Task UpdateGarraVoAdjustementPercentagesByDayAndSite(DateTime day, Site site);
        Task<List<AdvertiserAdjustementPercentageDTO.Result.Administrator>> GetByFilter(AdvertiserAdjustementPercentageFilter filter);
        /// <summary>
        /// Checks by the four fields day, advertiser, site and bidder rather than by id.
        /// </summary>
        Task<bool> ExistByDayAndIdAdvertiserAndIdSiteAndIdBidder(DateTime day, string idAdvertiser, string idSite, string idBidder);
    }
}
