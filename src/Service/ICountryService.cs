/*
 * Country service whose Request and Result alias CountryDTO.Request and CountryDTO.Result
 * directly, not nested role variants.
 */
using Biding.Database.DTO;

using Request= Biding.Database.DTO.CountryDTO.Request;
using Result=Biding.Database.DTO.CountryDTO.Result;

using System.Threading.Tasks;



namespace Biding.Database.Service
{
    public interface ICountryService: IService<Request,Result>
    {
        /// <summary>
        /// Looks up one country by a three-letter ISO code string.
        /// </summary>
        Task<Result> GetByAlpha3ISOCode(string codeISO3);
    }
}
