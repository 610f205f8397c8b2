/*
 * Administrator-facing ad display service built on the generic CRUD contract, with Request and
 * Result aliased to the Administrator DTO variants. It adds archived versus not-archived queries,
 * filter queries with a matching count, and bulk deletion of archived records. It also adds V2
 * create and update methods beside the inherited ones.
 */
using Biding.Database.DTO;
using Request = Biding.Database.DTO.AdDisplayDTO.Request.Administrator;
using Result = Biding.Database.DTO.AdDisplayDTO.Result.Administrator;
using Biding.Database.Models;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace Biding.Database.Service
{
    public interface IAdDisplayService : IService<Request, Result> 
    {
       

        /// <summary>
        /// Returns results grouped into nested lists rather than one flat list.
        /// </summary>
        Task<List<List<Result>>> AggregateAdDisplaysNotArchived();
        Task<List<Result>> GetAllNotArchived();
        Task<List<Result>> GetAllArchived();


        /// <summary>
        /// Unlike the other queries, this returns model entities rather than DTOs.
        /// </summary>
        Task<List<AdDisplay>> DeleteArchivedAdDisplays();
        Task<List<Result>> GetByFilter(AdDisplayFilter filter);

        /// <summary>
        /// Takes the same filter type as GetByFilter and returns an int instead of rows.
        /// </summary>
        Task<int> GetRecordNumberByFilter(AdDisplayFilter filter);
        /// <summary>
        /// The filter is optional and defaults to null when omitted.
        /// </summary>
        Task<int> DeleteArchived(AdDisplayFilter filter=null);
        Task<Result> CreateV2(Request adDisplayDTO);
        Task<Result> UpdateV2(Request adDisplayDTO);


    }

   
}
