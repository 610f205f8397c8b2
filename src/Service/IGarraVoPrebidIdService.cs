using Biding.Database.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    /// <summary>
    /// Reads prebid parameters from the partner API.
    /// </summary>
    public interface IGarraVoPrebidIdService
    {
        Task<(List<GarraVoPrebidIdDTO>, GarraVoResponseDTO)> Get(string siteId = "");
    }
}
