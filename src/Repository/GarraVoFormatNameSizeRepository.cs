/*
 * Gives GarraVoFormatNameSize records the generic Repository base behaviour, passing the context
 * and context factory through with nothing added.
 */
using Biding.Database.Models;
using Microsoft.EntityFrameworkCore;

namespace Biding.Database.Repository
{
    public class GarraVoFormatNameSizeRepository : Repository<GarraVoFormatNameSize>, IGarraVoFormatNameSizeRepository
    {
        public GarraVoFormatNameSizeRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory) 
        {
        }
    }
}
