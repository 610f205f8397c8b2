/*
 * Repository for SellerJSON entities that adds nothing to the generic base, so its Save, Delete
 * and query behaviour apply unchanged.
 */
using Biding.Database.Models;
using Biding.Database.ApplicationException;
using Biding.Database.DTO;

using Microsoft.EntityFrameworkCore;


namespace Biding.Database.Repository
{
    public class SellerJSONRepository : Repository<SellerJSON>, ISellerJSONRepository
    {
        public SellerJSONRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory) { }
    }
}
