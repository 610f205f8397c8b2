using System.Collections.Generic;
using System.Threading.Tasks;
using static Biding.Database.DTO.FormatDiffusionDTO;

namespace Biding.Database.Service
{
    /// <summary>
    /// Diffusion modes; read-only, the write methods are not supported.
    /// </summary>
    public interface IFormatDiffusionService
    {
        Task<Result> Create(Request dto);
        Task<Result> Update(Request dto);
        Task Delete(string id);
        Task<Result> Get(string id);
        Task<List<Result>> GetAll();
    }
}
