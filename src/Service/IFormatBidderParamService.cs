/*
 * Declares asynchronous operations on format and bidder param links. The static using lets Request
 * and Result name the nested types of FormatBidderParamDTO, while BidderParamDTO types are written
 * out in full.
 */
using Biding.Database.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;
using static Biding.Database.DTO.FormatBidderParamDTO;

namespace Biding.Database.Service
{
    /// <summary>
    /// Links between formats and bidder params.
    /// </summary>
    public interface IFormatBidderParamService
    {
        Task<Result.Administrator> Create(Request.Administrator formatBidderParamDTO);
        /// <summary>
        /// This method and UpdateByBidderParam take a bidder param request rather than a link
        /// request, and they return no value.
        /// </summary>
        Task CreateByBidderParam(BidderParamDTO.Request.Administrator bidderParamDTO);
        Task UpdateByBidderParam(BidderParamDTO.Request.Administrator bidderParamDTO);
        Task<Result.Administrator> Update(Request.Administrator formatBidderParamDTO);
        Task Delete(string id);
        Task<Result.Administrator> Get(string id);
        Task<List<Result.Administrator>> GetAll();
        /// <summary>
        /// Takes the link request and returns a list of EvlaVoModelError.
        /// </summary>
        Task<List<EvlaVoModelError>> GetModelError(Request.Administrator formatBidderParamDTO);
        /// <summary>
        /// Looks up a single link by two string ids, the format first and the bidder param second.
        /// </summary>
        Task<Result.Administrator> GetByFormatIdAndBidderParamId(string idFormat, string idBidderParam);
        Task<List<Result.Administrator>> GetByBidderParamId(string id);
    }
}
