/*
 * Binds IdentifierSellerJSON to IRepository and adds no members of its own.
 */
using Biding.Database.Models;

namespace Biding.Database.Repository
{
    public interface IIdentifierSellerJSONRepository : IRepository<IdentifierSellerJSON>
    {
    }

}
