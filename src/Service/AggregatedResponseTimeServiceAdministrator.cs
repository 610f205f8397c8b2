/*
 * Averages stored response-time records for the administrator view, grouping them by any mix of
 * day, site and bidder code as the filter asks, and returns the groups newest first.
 */
using Biding.Database.DTO;
using Biding.Database.Models;
using Biding.Database.Repository;
using AutoMapper;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;
using Microsoft.AspNetCore.Http;

namespace Biding.Database.Service
{
    public class AggregatedResponseTimeServiceAdministrator : IAggregatedResponseTimeServiceAdministrator
    {

        private readonly IMapper Mapper;
        private readonly IAggregatedResponseTimeRepository AggregatedResponseTimeRepository;

        public AggregatedResponseTimeServiceAdministrator(IAggregatedResponseTimeRepository aggregatedResponseTimeRepository, IMapper mapper)
        {
            AggregatedResponseTimeRepository = aggregatedResponseTimeRepository;
            Mapper = mapper;
        }

        public async Task<List<AggregatedResponseTimeDTO.Result.Administrator>> GetByFilter(ResponseTimeFilter filter)
        {
            if (filter == null)
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);

            var aggregatedResponseTimes = await AggregatedResponseTimeRepository.GetByFilter(filter);

            // A dimension the filter turns off is replaced by a constant in the key
            // (DateTime.MinValue or an empty string), so it no longer splits groups. With all
            // three flags off, every record falls into one group. When GroupBySite is set, each
            // record's Site is read for its name.
            var data = aggregatedResponseTimes?.GroupBy(args =>
             new
             {
                 CreationDate = filter.GroupByDay ? args.CreationDate.Date: DateTime.MinValue,
                 IdSite = filter.GroupBySite ? args.IdSite: string.Empty,
                 BidderCode = filter.GroupByBidderCode ? args.BidderCode: string.Empty,
                 SiteName = filter.GroupBySite ? args.Site.Name: string.Empty
             })
           .Select(d => new AggregatedResponseTimeDTO.Result.Administrator()
           {
               IdSite = d.Key.IdSite,
               BidderCode = d.Key.BidderCode,
               CreationDate = d.Key.CreationDate,
               Delay = d.Sum(x => x.Delay) / d.Count(),
               SiteName = d.Key?.SiteName,
               Id = "",
               ModificationDate = d.Key.CreationDate
           })
           .ToList();
            return data?.OrderByDescending(d => d.CreationDate).ToList();
        }
    }
}
