/*
 * Administrator bidder-parameter service on the CRUD contract. Administrator here resolves through
 * the static import to BidderParamDTO.Request.Administrator. Its queries look up parameters by
 * publisher, by format, by site format or by filter.
 */
using Biding.Database.DTO;
using static Biding.Database.DTO.BidderParamDTO.Request;
using System.Collections.Generic;
using System.Threading.Tasks;
using Result = Biding.Database.DTO.BidderParamDTO.Result.Administrator;
using Biding.Database.Models;

namespace Biding.Database.Service
{
    public interface IBidderParamService : IService<Administrator, Result>
    {

        Task<List<Result>> GetByPublisherId(string id);
        Task<List<Result>> GetByFormatId(string idFormat);
        /// <summary>
        /// Takes the same format id as GetByFormatId but queries for parameters not in that format.
        /// </summary>
        Task<List<Result>> GetBidderParamsNotInFormat(string idFormat);

        /// <summary>
        /// Per its name this includes inactive records, unlike GetByFormatId.
        /// </summary>
        Task<List<Result>> GetAllWithInactivesBySiteFormatId(string idSiteFormat);

        /// <summary>
        /// Takes a model-level BidderParamFilter.
        /// </summary>
        Task<List<Result>> GetAllWithInactivesByFilter(BidderParamFilter filter);
    }
}
