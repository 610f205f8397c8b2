using Biding.Database.DTO;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    /// <summary>
    /// Reads daily statistics from the partner API.
    /// </summary>
    public interface IGarraVoStatisticsService
    {
        Task<(List<GarraVoStatisticsDTO>, GarraVoResponseDTO)> Get(DateTime jour, string siteId = "");
    }
}
