/*
 * Declares a filtered read of SellersSellerJSON rows and GenerateLineForASite, which takes a whole
 * Site and returns no value.
 */
using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public interface ISellersSellerJSONRepository : IRepository<SellersSellerJSON>, IDisposable
    {
        Task<List<SellersSellerJSON>> GetByFilter(SellersSellerJSONFilter filter);

        Task GenerateLineForASite(Site site);
    }
}
