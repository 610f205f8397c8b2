/*
 * Read-only query for aggregated response times; it does not extend IService, so it has no CRUD
 * members.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Result = Biding.Database.DTO.AggregatedResponseTimeDTO.Result.Administrator;
using Filter = Biding.Database.Models.ResponseTimeFilter;


namespace Biding.Database.Service
{
    public interface IAggregatedResponseTimeServiceAdministrator
    {
        /// <summary>
        /// Filter is an alias for the model-level ResponseTimeFilter.
        /// </summary>
        Task<List<Result>> GetByFilter(Filter filter);
    }
}
