/*
 * Declares bidder parameter lookups by publisher, format, site format, bidder and advertiser, and
 * by a triple of domain, prebid name and GarraVo format name. It also declares bulk creation and
 * deletions.
 */
using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public interface IBidderParamRepository : IRepository<BidderParam>, IDisposable
    {
        /// <summary>
        /// Repeats the inherited IRepository signature, so one public method in an implementing
        /// class satisfies both declarations.
        /// </summary>
        Task<BidderParam> Save(BidderParam bidderParam);
        /// <summary>
        /// Answers only whether a match exists, with the same three keys as
        /// GetBidderParamBySiteAndPrebidNameAndGarraVoFormatName.
        /// </summary>
        Task<bool> BidderParamExistBySiteAndPrebidNameAndGarraVoFormatName(string domainName, string prebidName, string garraVoFormatName);
        Task<List<BidderParam>> GetByPublisherId(string id);
        Task<List<BidderParam>> GetByFormatId(string idFormat);
        Task<List<BidderParam>> GetBidderParamsNotInFormat(string idFormat);
        Task<List<BidderParam>> GetBySiteFormatId(string idSiteFormat);
        Task<List<BidderParam>> GetAdvertiserBidderParamsByBidderId(string idBidder);
        Task<List<BidderParam>> GetBidderParamsGarraVoBySiteFormatId(string idSiteFormat);
        Task<BidderParam> GetBidderParamBySiteAndPrebidNameAndGarraVoFormatName(string domainName, string prebidName, string garraVoFormatName);
        Task<List<BidderParam>> GetAdvertiserBidderParamsByAdvertiserId(string id);
        /// <summary>
        /// Neither deletion returns a count, so callers cannot tell from the result how many rows
        /// were removed.
        /// </summary>
        Task DeleteTheGalnorelOldParams();
        Task DeleteTheGalnorelOldParamsByIdSite(string idSite);
        /// <summary>
        /// Returns a bare Task, unlike the aggregated display repository's CreateRange, which hands
        /// back the saved rows.
        /// </summary>
        Task CreateRange(List<BidderParam> bidderParams);
        Task<List<BidderParam>> GetBidderParamsGarraVo();
        Task<List<BidderParam>> GetAllAsNoTracking();
        Task<List<BidderParam>> GetAllWithInactivesBySiteFormatId(string idSiteFormat);
        Task<List<BidderParam>> GetAllWithInactivesByFilter(BidderParamFilter filter);
    }
}
