/*
 * Declares a check for whether currency rows exist for a given day, and a read of the last
 * currencies.
 */
using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public interface ICurrencyRepository : IRepository<Currency>, IDisposable
    {
        Task<bool> ExistByDay(DateTime day);
        Task<List<Currency>> GetLastCurrencies();
    }
}
