/*
 * Declares advertiser persistence beyond the generic repository: lookups by company or user id,
 * and a create-if-absent that returns the advertiser together with its company.
 */
using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public interface IAdvertiserRepository : IRepository<Advertiser>, IDisposable
    {
        Task<Advertiser> GetByCompanyId(string idCompany);
        Task<Advertiser> Save(Advertiser advertiser);
        Task<List<Advertiser>> GetByUserId(string id);
        Task<(Advertiser rAdvertiser, Company rCompany)> CreateIfNotExist(Company company, Advertiser advertiser);
    }
}
