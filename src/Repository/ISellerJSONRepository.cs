using Biding.Database.Models;
using System;

namespace Biding.Database.Repository
{
    /// <summary>
    /// Seller records use only the base repository members.
    /// </summary>
    public interface ISellerJSONRepository : IRepository<SellerJSON>, IDisposable
    {
    }
}
