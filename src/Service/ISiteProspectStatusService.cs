using System.Collections.Generic;
using System.Threading.Tasks;
using static Biding.Database.DTO.SiteProspectStatusDTO;

namespace Biding.Database.Service
{
    /// <summary>
    /// Read-only lookup of prospect statuses.
    /// </summary>
    public interface ISiteProspectStatusService
    {
        Task<Result> Get(string id);
        Task<List<Result>> GetAll();
    }
}
