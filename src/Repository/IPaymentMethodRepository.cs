using Biding.Database.Models;
using System;

namespace Biding.Database.Repository
{
    /// <summary>
    /// Payment methods use only the base repository members.
    /// </summary>
    public interface IPaymentMethodRepository : IRepository<PaymentMethod>, IDisposable
    {
    }
}
