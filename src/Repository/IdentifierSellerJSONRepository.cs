/*
 * Gives IdentifierSellerJSON the generic Repository behaviour, passing the context and the context
 * factory to the base constructor and adding nothing else.
 */
using Biding.Database.Models;
using Microsoft.EntityFrameworkCore;

namespace Biding.Database.Repository
{
    public class IdentifierSellerJSONRepository : Repository<IdentifierSellerJSON>, IIdentifierSellerJSONRepository
    {
        public IdentifierSellerJSONRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
        }
    }
}
