using System.Collections.Generic;
using System.Threading.Tasks;
using static Biding.Database.DTO.VideoContextDTO;

namespace Biding.Database.Service
{
    /// <summary>
    /// Read-only access to video contexts.
    /// </summary>
    public interface IVideoContextService
    {
        Task<Result> Get(string id);
        Task<List<Result>> GetAll();
    }
}
