/*
 * Alert service that uses AlertDTO as both request and result type. It adds batch lookups and
 * deletion by code.
 */
using Biding.Database.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    public interface IAlertService : IService<AlertDTO,AlertDTO>
    {
        /// <summary>
        /// Takes a list of ids and returns the alerts for them as one list.
        /// </summary>
        Task<List<AlertDTO>> GetByEntityIds(List<string> entityIds);
        Task<List<AlertDTO>> GetByCodes(List<string> codes);
        /// <summary>
        /// Returns a bare Task with no value.
        /// </summary>
        Task DeleteByCode(string code);
    }
}
