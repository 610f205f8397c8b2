/*
 * Validates country requests and uses AutoMapper to convert between the CountryDTO Request and
 * Result shapes and the Country entity, leaving storage to ICountryRepository. Create and Update
 * share the private Save, which maps the request to an entity, saves it, and maps the entity the
 * repository returns back to a Result. Invalid input and unknown ids for Update and Delete raise
 * ServiceException with status 400. Get and GetByAlpha3ISOCode answer with null when nothing
 * matches, and GetByAlpha3ISOCode is built on GetAll.
 */
using AutoMapper;
using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using Biding.Database.Models;
using Biding.Database.Repository;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using static Biding.Database.DTO.CountryDTO;

namespace Biding.Database.Service
{
    public class CountryService : ICountryService
    {
        #region Properties

        private ICountryRepository CountryRepository { get; set; }
        private IMapper Mapper { get; set; }

        #endregion Properties

        // Implémentations

        /// <summary>
        /// Contructeur
        /// </summary>
        /// <param name="countryRepository"></param>
        /// <param name="mapper"></param>
        public CountryService(ICountryRepository countryRepository, IMapper mapper)
        {
            CountryRepository = countryRepository;
            Mapper = mapper;
        }

        #region Private methods

        /// <summary>
        /// Save
        /// </summary>
        /// <param name="countryDTORequest"></param>
        /// <returns></returns>
        private async Task<Result> Save(Request countryDTORequest)
        {
            // The returned Result is mapped from the entity that CountryRepository.Save hands
            // back, not from the incoming request, so it shows the stored state as the repository
            // reports it.
            if (countryDTORequest != null)
            {
                var country = Mapper.Map<Country>(countryDTORequest);
                country = await CountryRepository.Save(country);
                return Mapper.Map<Result>(country);
            }
            else
            {
                throw new Database.ApplicationException.ServiceException(Database.ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
        }

        #endregion Private methods


        /// <summary>
        /// Create and Update differ only in the existence test. Both then go through the same Save
        /// and the same mapping.
        /// </summary>
        public async Task<Result> Create(Request countryDTORequest)
        {
            if (countryDTORequest != null)
            {
                // Retourne une erreur si l'ID est déjà utilisé
                if (CountryRepository.Exist(countryDTORequest.Id))
                {
                    throw new Database.ApplicationException.ServiceException(Database.ApplicationException.ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                }
                else
                {
                    return await Save(countryDTORequest);
                }
            }
            else
            {
                throw new Database.ApplicationException.ServiceException(Database.ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
        }

        public async Task<Result> Update(Request countryDTO)
        {
            if (countryDTO == null)
            {
                throw new Database.ApplicationException.ServiceException(Database.ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
            // The Id must already be stored. An unknown one gives NOT_FOUND with status 400, and
            // only then does the request reach Save.
            if (!CountryRepository.Exist(countryDTO.Id))
            {
                throw new Database.ApplicationException.ServiceException(Database.ApplicationException.ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            return await Save(countryDTO);
        }

        public async Task Delete(string id)
        {
            // A null or empty id fails with ID_IS_EMPTY. An id the repository does not know fails
            // with NOT_FOUND before Delete is awaited.
            if (string.IsNullOrEmpty(id))
            {
                throw new Database.ApplicationException.ServiceException(Database.ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            if (!CountryRepository.Exist(id))
            {
                throw new Database.ApplicationException.ServiceException(Database.ApplicationException.ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            await CountryRepository.Delete(id);
        }

        public async Task<Result> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new Database.ApplicationException.ServiceException(Database.ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            Country country = await CountryRepository.GetById(id);
            // An unknown id gives null, with no mapping attempted and no exception raised.
            return country == null ? null : Mapper.Map<Result>(country);
        }

        public async Task<List<Result>> GetAll()
        {
            List<Country> CountryList = await CountryRepository.GetAll();
            // The whole entity list is mapped in one AutoMapper call. A null repository result
            // stays null.
            return CountryList == null ? null : Mapper.Map<List<Result>>(CountryList);
        }

        /// <summary>
        /// Get Country by Alpha 3 ISO Code
        /// </summary>
        /// <param name="alpha3ISOCode"></param>
        /// <returns></returns>
        public async Task<Result> GetByAlpha3ISOCode(string alpha3ISOCode)
        {
            // Loads every country through GetAll and filters in memory with ordinal,
            // case-sensitive string equality, so "FRA" does not match a stored "fra". The first
            // match is returned, or null when there is no match or the list itself is null.
            List<Result> countryList = await GetAll();
            return countryList?.Where(c => c.Alpha3ISOCode == alpha3ISOCode).FirstOrDefault();
        }
    }
}
