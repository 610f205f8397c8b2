/*
 * Declares bidder lookups by user, company and prebid name, an existence check by prebid name, and
 * a narrower lookup that also takes an advertiser id.
 */
using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public interface IBidderRepository : IRepository<Bidder>, IDisposable
    {
        Task<List<Bidder>> GetByUserId(string id);
        Task<Bidder> GetByCompanyId(string idCompany);
        Task<bool> ExistByPrebidName(string prebidName);
        Task<Bidder> GetByPrebidName(string prebidName);
        Task<Bidder> GetByPrebidNameAndIdAdvertiser(string prebidName, string idAdvertiser);
    }
}
