/*
 * Declares country reads, an initialisation that returns a list of countries, and a lookup by
 * two-letter ISO code.
 */
using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public interface ICountryRepository : IRepository<Country>, IDisposable
    {
        Task<List<Country>> GetRestCountries();
        Task<List<Country>> InitCountries();
        Task<Country> GetByAlpha2ISOCode(string Alpha2ISOCode);
    }
}
