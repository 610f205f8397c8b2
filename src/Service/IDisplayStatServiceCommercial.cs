/*
 * Commercial display-statistics query that does not extend IService. Both methods take the same
 * commercial filter and return DisplayStatDTOCommercial lists.
 */
using Biding.Database.DTO;
using Biding.Database.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Result=Biding.Database.DTO.DisplayStatDTOCommercial;

namespace Biding.Database.Service
{
    public interface IDisplayStatServiceCommercial
    {
        Task<List<Result>> GetByFilter(AggregatedAdDisplayFilterCommercial  filter);

        /// <summary>
        /// Has the same signature as GetByFilter under a V2 name.
        /// </summary>
        Task<List<Result>> GetByFilterV2(AggregatedAdDisplayFilterCommercial  filter);
    }
}
