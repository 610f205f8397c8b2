/*
 * Administrator currency service on the CRUD contract. It adds a parameterless query returning a
 * list of currencies.
 */
using Biding.Database.DTO;
using static Biding.Database.DTO.CurrencyDTO;
using System.Collections.Generic;
using Request=Biding.Database.DTO.CurrencyDTO.Request.Administrator;
using Result=Biding.Database.DTO.CurrencyDTO.Result.Administrator;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
   public interface ICurrencyService : IService<Request,Result> 
    {
        /// <summary>
        /// Takes no filter and returns a list.
        /// </summary>
        Task<List<Result>> GetLastCurrencies();

    }
}
