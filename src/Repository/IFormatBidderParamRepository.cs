/*
 * Declares reads of format bidder parameter rows, looked up by format and parameter pair, by
 * parameter, or by bidder, site and format.
 */
using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public interface IFormatBidderParamRepository : IRepository<FormatBidderParam>, IDisposable
    {
        Task<FormatBidderParam> GetByFormatIdAndBidderParamId(string idFormat, string idBidderParam);

        Task<List<FormatBidderParam>> GetByBidderParamId(string id);

        Task<List<FormatBidderParam>> GetAllAsNoTracking();

        Task<FormatBidderParam> GetByIdBidderAndIdSiteAndIdFormat(string idBidder, string idSite, string idFormat);
    }
}
