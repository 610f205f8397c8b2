using Biding.Database.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{

    public interface IAdDisplayRepository : IRepository<AdDisplay>
    {
        /// <summary>
        /// To agregate adDisplays from AdDisplay database
        /// </summary>
        /// <returns></returns>
        Task<List<List<AdDisplay>>> AggregateAdDisplays(bool all = false);


        /// <summary>
        /// To get all adDisplays not archived from AdDisplay database
        /// </summary>
        /// <returns></returns>
        Task<List<AdDisplay>> GetAllNotArchived();

        /// <summary>
        /// To get all adDisplays archived from AdDisplay database
        /// </summary>
        /// <returns></returns>
        Task<List<AdDisplay>> GetAllArchived();

        /// <summary>
        /// To delete all adDisplays archived from AdDisplay database
        /// </summary>
        /// <returns></returns>
        Task<List<AdDisplay>> DeleteAllArchived();

        /// <summary>
        /// To get all adDisplays from AdDisplay database according to filter
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        Task<List<AdDisplay>> GetByFilter(AdDisplayFilter filter);

        /// <summary>
        /// To get number of all adDisplays from AdDisplay database according to filter
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        Task<int> GetRecordNumberByFilter(AdDisplayFilter filter);

        /// <summary>
        /// To get adDisplayJoin from AdDisplay database by adDisplayId
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<AdDisplayExternalIds> GetJoinIdsByAdDisplayId(string id);

        /// <summary>
        /// To create a list of adDisplays into AdDisplay database
        /// </summary>
        /// <param name="adDisplays"></param>
        /// <returns></returns>
        Task<List<AdDisplay>> CreateRange(List<AdDisplay> adDisplays);

        /// <summary>
        /// To update a list of adDisplays into AdDisplay database
        /// </summary>
        /// <param name="adDisplays"></param>
        /// <returns></returns>
        Task<List<AdDisplay>> UpdateRange(List<AdDisplay> adDisplays);

        /// <summary>
        /// To delete a list of archived adDisplays
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        Task<int> DeleteArchived(AdDisplayFilter filter = null);

        /// <summary>
        /// To get an adDisplay line
        /// </summary>
        /// <param name="adDisplay"></param>
        /// <returns></returns>
        Task<AdDisplay> GetExistingAdDisplayLine(AdDisplay adDisplay);

        /// <summary>
        /// To get current adDisplays not archived
        /// </summary>
        /// <returns></returns>
        Task<List<AdDisplay>> GetCurrentAdDisplaysNotArchived();
    }
}
