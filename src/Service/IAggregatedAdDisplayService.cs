/*
 * Administrator service for aggregated ad displays that adds an aggregation trigger and two
 * filtered queries to the CRUD contract. Both queries return the same Administrator result type.
 */
using Biding.Database.DTO;
using static Biding.Database.DTO.AggregatedAdDisplayDTO;
using Biding.Database.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Request=Biding.Database.DTO.AggregatedAdDisplayDTO.Request.Administrator;
using Result=Biding.Database.DTO.AggregatedAdDisplayDTO.Result.Administrator;

namespace Biding.Database.Service
{
   public interface IAggregatedAdDisplayService: IService<Request,Result>
    {
        /// <summary>
        /// Defaults to all = false when the argument is omitted; the bool result reports the
        /// outcome.
        /// </summary>
        Task<bool> AggregateAdDisplays(bool all = false);

        Task<List<Result>> GetByFilter(AggregatedAdDisplayFilter filter);
        /// <summary>
        /// Takes the commercial filter type but still returns Administrator results.
        /// </summary>
        Task<List<Result>> GetByCommercialFilter(AggregatedAdDisplayFilterCommercial filter);
    }
}
