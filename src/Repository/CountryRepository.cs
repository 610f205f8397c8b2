/*
 * Loads a country list from a web service and reconciles it with the Countries table.
 * GetRestCountries downloads a JSON array and turns each element into a Country with the English
 * name, French name and two ISO codes. InitCountries compares each downloaded country with the
 * stored rows by Alpha3ISOCode, updating names and ModificationDate on a match and inserting
 * otherwise. It returns the countries it saved. GetByAlpha2ISOCode reads a single country from the
 * shared context.
 */
using System;
using Microsoft.EntityFrameworkCore;

using Biding.Database.Models;

using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using System.Threading.Tasks;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace Biding.Database.Repository
{
    public class CountryRepository : Repository<Country>, ICountryRepository
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="bidingContext"></param>
        /// <param name="contextFactory"></param>
        public CountryRepository(BidingContext bidingContext, IDbContextFactory<BidingContext> contextFactory) : base(bidingContext, contextFactory)
        {
        }

        /// <summary>
        /// Récupérer la liste des pays
        /// </summary>
        /// <returns></returns>
        public async Task<List<Country>> GetRestCountries()
        {
            List<Country> countries = new List<Country>();

            // A new HttpClient is created for each call.
            var httpClient = new HttpClient();
            // The COUNTRIES_URL environment variable, when set, replaces the default address;
            // GetStringAsync throws HttpRequestException on a non-success status code.
            var json = await httpClient.GetStringAsync(Environment.GetEnvironmentVariable("COUNTRIES_URL") ?? "https://restcountries.eu/rest/v2/all");
            // JArray.Parse throws when the response's top level is not a JSON array.
            JArray results = JArray.Parse(json);
            
            dynamic jsonResult;

            foreach (JToken res in results)
            {
                // Each element is parsed into a JObject held as dynamic, so the property names
                // below are bound at run time.
                jsonResult = JObject.Parse(res.ToString());

                Country country = new Country()
                {
                    Name = jsonResult.name,
                    FrenchName = jsonResult.translations.fr,
                    Alpha2ISOCode = jsonResult.alpha2Code,
                    Alpha3ISOCode = jsonResult.alpha3Code
                };

                countries.Add(country);
            }

            
            return countries;
        }

        /// <summary>
        /// Initialisation de la liste des pays
        /// </summary>
        /// <returns></returns>
        public async Task<List<Country>> InitCountries()
        {
            bool itIsInDB = false;
            List<Country> countries = GetRestCountries().Result;
            // All stored rows are loaded once, so each downloaded country is matched against this
            // snapshot and not against rows inserted earlier in the same run.
            List<Country> dbCountries = Context.Countries.ToList();

            if(countries != null)
            {
                List<Country> resultCountries = new List<Country>();

                foreach(Country country in countries)
                {
                    // Reset for each downloaded country so that a match for one country does not
                    // stop the next one from being inserted.
                    itIsInDB = false;
                    if(dbCountries != null && dbCountries.Count > 0)
                    {
                        foreach(Country dbCountry in dbCountries)
                        {
                            // Alpha3ISOCode is the match key; on a match only Name, FrenchName and
                            // ModificationDate change, and Alpha2ISOCode keeps its stored value.
                            if(dbCountry.Alpha3ISOCode == country.Alpha3ISOCode)
                            {
                                dbCountry.Name = country.Name;
                                dbCountry.FrenchName = country.FrenchName;
                                dbCountry.ModificationDate = DateTime.UtcNow;

                                var savedCountry = await Save(dbCountry);
                                resultCountries.Add(savedCountry);

                                itIsInDB = true;
                            }
                        }
                    }

                    // For example, a downloaded code already stored is updated above, while a code
                    // missing from the table reaches this branch and is inserted with both dates
                    // set to the current UTC time.
                    if (!itIsInDB)
                    {
                        country.CreationDate = DateTime.UtcNow;
                        country.ModificationDate = DateTime.UtcNow;

                        var savedCountry = await Save(country);

                        // Only non-null save results are added to the returned list in this
                        // branch.
                        if(savedCountry != null)
                        {
                            resultCountries.Add(savedCountry);
                        }
                    }
                }

                return resultCountries;
            }

            // Reached only when the download produced a null list.
            return null;
        }

        /// <summary>
        /// Récupérer le pays par son Alpha2ISOCode
        /// </summary>
        /// <param name="Alpha2ISOCode"></param>
        /// <returns></returns>
        public async Task<Country> GetByAlpha2ISOCode(string Alpha2ISOCode)
        {
            // Null when no country has this code; the comparison is exact.
            return Context.Countries.Where(c => c.Alpha2ISOCode == Alpha2ISOCode).FirstOrDefault();
        }
    }
}
