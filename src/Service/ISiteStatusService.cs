/*
 * Declares asynchronous reads of site statuses, using the nested Result type of SiteStatusDTO.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using static Biding.Database.DTO.SiteStatusDTO;

namespace Biding.Database.Service
{
    public interface ISiteStatusService
    {
        Task<Result> Get(string id);
        Task<List<Result>> GetAll();
    }
}
