using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    /// <summary>
    /// DisplayStats are built from aggregated displays. They can be generated for one day or for
    /// all days, and read with the same filters as the aggregated display screens.
    /// </summary>
    public interface IDisplayStatRepository : IRepository<DisplayStat>, IDisposable
    {
        Task GenerateForADay(DateTime day);
        /// <summary>
        /// Get list of DisplayStat by filter 
        /// </summary>
        /// <param name="filter"> filter object </param>
        /// <returns> list of DisplayStat object </returns>
        Task<List<DisplayStat>> GetByFilter(AggregatedAdDisplayFilter filter);

        /// <summary>
        /// Get list of DisplayStat by commercial filter
        /// </summary>
        /// <param name="filter">commercial filter object</param>
        /// <returns>list of DisplayStat object</returns>
        Task<List<DisplayStat>> GetByCommercialFilter(AggregatedAdDisplayFilterCommercial filter);
        /// <summary>
        /// A method that will init all the DisplayStats 
        /// </summary>
        Task GenerateAll();
        /// <summary>
        /// Hides IRepository.IsInit with an identical signature.
        /// </summary>
        Task<bool> IsInit();
        /// <summary>
        /// Saves a stat written by hand rather than one produced by generation.
        /// </summary>
        Task<DisplayStat> ManualSave(DisplayStat displayStat);
    }
}
