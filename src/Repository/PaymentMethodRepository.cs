/*
 * Binds the generic repository base to PaymentMethod entities and adds nothing beyond a
 * constructor forwarding the context and factory.
 */
using Biding.Database.Models;
using Microsoft.EntityFrameworkCore;

namespace Biding.Database.Repository
{
    public class PaymentMethodRepository : Repository<PaymentMethod>, IPaymentMethodRepository
    {
        public PaymentMethodRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
        }
    }
}
