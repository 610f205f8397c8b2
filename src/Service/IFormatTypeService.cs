using System.Collections.Generic;
using System.Threading.Tasks;
using static Biding.Database.DTO.FormatTypeDTO;

namespace Biding.Database.Service
{
    /// <summary>
    /// Format types; read-only, the write methods are not supported.
    /// </summary>
    public interface IFormatTypeService
    {
        Task<Result> Create(Request dto);
        Task<Result> Update(Request dto);
        Task Delete(string id);
        Task<Result> Get(string id);
        Task<List<Result>> GetAll();
    }
}
