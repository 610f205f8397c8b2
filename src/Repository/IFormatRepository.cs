using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    /// <summary>
    /// Format lookups by name, by site, by site format or by filter.
    /// </summary>
    public interface IFormatRepository : IRepository<Format>, IDisposable
    {
        /// <summary>
        /// Matching by name returns a list, so more than one format can match.
        /// </summary>
        Task<List<Format>> GetByName(string name);
        /// <summary>
        /// Get a format by it's associated site format id
        /// </summary>
        /// <param name="idSiteFormat">site format id</param>
        /// <returns>The format object</returns>
        Task<Format> GetByIdSiteFormat(string idSiteFormat);

        /// <summary>
        /// Returns the formats used by the given site.
        /// </summary>
        Task<List<Format>> GetByIdSite(string idSite);

        /// <summary>
        /// Get a list of format with a search filter
        /// </summary>
        /// <param name="filter">Specified filters</param>
        /// <returns>The list of format</returns>
        Task<List<Format>> GetByFilter(FormatFilter filter);
    }
}
