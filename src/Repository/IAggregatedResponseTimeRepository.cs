using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    /// <summary>
    /// Adds only filtered reads on top of the generic repository contract.
    /// </summary>
    public interface IAggregatedResponseTimeRepository : IRepository<AggregatedResponseTime>, IDisposable
    {
        /// <summary>
        /// Launch a 'GET' request from a filter on AggregatedResponseTime
        /// </summary>
        /// <param name="filter">The filter that will filter the response</param>
        /// <returns>The list of AggregatedResponseTime that matched the request</returns>
        Task<List<AggregatedResponseTime>> GetByFilter(ResponseTimeFilter filter);
    }
}
