using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    /// <summary>
    /// Read-only access to the partner format names.
    /// </summary>
    public interface IGarraVoFormatNameService
    {
        Task<DTO.GarraVoFormatNameDTO.Result.Administrator> Get(string id);
        Task<List<DTO.GarraVoFormatNameDTO.Result.Administrator>> GetAll();
    }
}
