using Biding.Database.DTO;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    /// <summary>
    /// Registers a site with the partner API.
    /// </summary>
    public interface IGarraVoSiteService
    {
        Task<GarraVoResponseDTO> Create(GarraVoSiteDTO request);
    }
}
