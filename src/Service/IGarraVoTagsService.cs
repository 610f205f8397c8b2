using Biding.Database.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    /// <summary>
    /// Reads tags from the partner API.
    /// </summary>
    public interface IGarraVoTagsService
    {
        Task<(List<GarraVoTagsDTO> garraVoTagsDTO, GarraVoResponseDTO garraVoResponseDTO)> Get();
    }
}
