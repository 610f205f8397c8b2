/*
 * Administrator format service on the CRUD contract. It adds a lookup by site-format id and a
 * FormatFilter query.
 */
using Biding.Database.DTO;
using static Biding.Database.DTO.FormatDTO.Request;
using Biding.Database.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Result = Biding.Database.DTO.FormatDTO.Result.Administrator;


namespace Biding.Database.Service
{
    public interface IFormatService : IService<Administrator, Result>
    {
        
        /// <summary>
        /// Returns one format for a site-format id.
        /// </summary>
        Task<Result> GetByIdSiteFormat(string idSiteFormat);
        Task<List<Result>> GetByFilter(FormatFilter filter);

    }
}
