using Biding.Database.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    /// <summary>
    /// Read-only access to the visitor number ranges.
    /// </summary>
    public interface IGarraVoVisitorsNumberService
    {
        Task<GarraVoVisitorsNumberDTO> Get(string id);
        Task<List<GarraVoVisitorsNumberDTO>> GetAll();
    }
}
