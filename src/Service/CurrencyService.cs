/*
 * Validates currency requests and uses AutoMapper to convert between the administrator request and
 * result shapes of CurrencyDTO and the Currency entity, with storage in ICurrencyRepository.
 * Create and Update go through the private Save after their own existence checks. Save maps the
 * request to an entity, stores it, and maps the returned entity back. Bad input and unknown ids
 * give ServiceException with status 400, while a save that returns no entity gives SAVE_FAILED
 * with status 500. Reads return null for an unknown id or a null list, and GetLastCurrencies
 * passes the repository's own selection through the same mapping.
 */
using AutoMapper;
using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using Biding.Database.Models;
using Biding.Database.Repository;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using static Biding.Database.DTO.CurrencyDTO;

namespace Biding.Database.Service
{
    public class CurrencyService : ICurrencyService
    {
        #region Properties

        private readonly ICurrencyRepository CurrencyRepository;
        private readonly IMapper Mapper;


        #endregion Properties

        public CurrencyService(ICurrencyRepository currencyRepository, IMapper mapper)
        {
            CurrencyRepository = currencyRepository;
            Mapper = mapper;
        }

        /// <summary>
        /// Enregistrement
        /// </summary>
        /// <param name="currencyDTO"></param>
        /// <returns></returns>
        private async Task<Result.Administrator> Save(Request.Administrator currencyDTO)
        {
            // Two failure kinds are kept apart: a null request is a client error (PARAMETER_NULL,
            // 400), while a null entity from the repository's Save is a server error (SAVE_FAILED,
            // 500).
            if (currencyDTO != null)
            {
                var currency = Mapper.Map<Currency>(currencyDTO);
                currency = await CurrencyRepository.Save(currency);
                if (currency != null)
                {
                    // Mapping the entity the repository returned, rather than the request, means
                    // the result reflects what was actually stored.
                    return Mapper.Map<Result.Administrator>(currency);
                }
                else
                {
                    throw new ServiceException(ApplicationException.ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
                }
            }
            else
            {
                throw new ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
        }

        /// <summary>
        /// Methode permettant de créer un Currency en DataBase
        /// </summary>
        /// <param name="currencyDTO"></param>
        /// <returns></returns>
        public async Task<Result.Administrator> Create(Request.Administrator currencyDTO)
        {
            // The Id must be new, otherwise ALREADY_EXIST with status 400. Create then raises
            // SAVE_FAILED with status 500 whenever no saved currency comes back from Save.
            if (currencyDTO != null)
            {
                // Retourne une erreur si l'ID est déjà utilisé
                if (CurrencyRepository.Exist(currencyDTO.Id))
                {
                    throw new ServiceException(ApplicationException.ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                }
                else
                {
                    Result.Administrator savedCurrency = await Save(currencyDTO);
                    if (savedCurrency != null)
                    {
                        return savedCurrency;
                    }
                    else
                    {
                        throw new ServiceException(ApplicationException.ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
                    }
                }
            }
            else
            {
                throw new ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
        }


        /// <summary>
        /// Methode permettant de modifier un Currency en DataBase
        /// </summary>
        /// <param name="currencyDTO"></param>
        /// <returns></returns>
        public async Task<Result.Administrator> Update(Request.Administrator currencyDTO)
        {
            // Only a known Id reaches Save. An unknown one gives NOT_FOUND with status 400, the
            // same status used for a null request.
            if (currencyDTO == null)
            {
                throw new ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
            else if (!CurrencyRepository.Exist(currencyDTO.Id))
            {
                throw new ServiceException(ApplicationException.ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            else
            {
                return await Save(currencyDTO);
            }
        }

        public async Task Delete(string id)
        {
            // The checks run in this order: an empty id gives ID_IS_EMPTY, then an unknown id
            // gives NOT_FOUND, and only then does the repository delete.
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
            if (!CurrencyRepository.Exist(id))
            {
                throw new ServiceException(ApplicationException.ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            await CurrencyRepository.Delete(id);
        }

        public async Task<Result.Administrator> Get(string id)
        {
            {
                if (string.IsNullOrEmpty(id))
                {
                    throw new ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
                }

                // A missing currency gives null instead of an error, so Get and Delete behave
                // differently for the same unknown id.
                Currency currency = await CurrencyRepository.GetById(id);
                return currency == null ? null : Mapper.Map<Result.Administrator>(currency);
            }
        }

        public async Task<List<Result.Administrator>> GetAll()
        {
            // The list is mapped in one AutoMapper call. A null list from the repository stays
            // null, and an empty list stays empty.
            List<Currency> BidSettingList = await CurrencyRepository.GetAll();
            return BidSettingList == null ? null : Mapper.Map<List<Result.Administrator>>(BidSettingList);
        }

        public async Task<List<Result.Administrator>> GetLastCurrencies()
        {
            // Which currencies are returned, and in what order, is decided by the repository's
            // GetLastCurrencies. This method only maps them and keeps a null list as null.
            List<Currency> BidSettingList = await CurrencyRepository.GetLastCurrencies();
            return BidSettingList == null ? null : Mapper.Map<List<Result.Administrator>>(BidSettingList);
        }
    }
}
