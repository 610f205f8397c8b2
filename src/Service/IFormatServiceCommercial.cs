/*
 * Commercial-role format service on the CRUD contract, typed with Commercial DTOs.
 */
using Biding.Database.DTO;
using static Biding.Database.DTO.FormatDTO.Request;
using System.Collections.Generic;
using System.Threading.Tasks;
using Result = Biding.Database.DTO.FormatDTO.Result.Commercial;

namespace Biding.Database.Service
{
    public interface IFormatServiceCommercial : IService<Commercial, Result>
    {

        /// <summary>
        /// Returns a list, so a name may match several formats.
        /// </summary>
        Task<List<Result>> GetByName(string name);
    }
}
