/*
 * Administrator-facing create, read, update, delete and filtered listing for SellersSellerJSON
 * records. Request DTOs are mapped with AutoMapper to the SellersSellerJSON entity, persisted
 * through the repository, and the repository's returned entity is mapped to an Administrator
 * result DTO. Create and Update share the private Save and differ only in whether the Id must be
 * absent or present beforehand. Invalid input raises ServiceException carrying an error code and
 * HTTP status, while lookups that find nothing return null.
 */
using Biding.Database.ApplicationException;
using AdministratorRequest = Biding.Database.DTO.SellersSellerJSONDTO.Request.Administrator;
using AdministratorResult = Biding.Database.DTO.SellersSellerJSONDTO.Result.Administrator;
using Biding.Database.Models;
using Biding.Database.Repository;
using AutoMapper;
using CsvHelper;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Biding.Database.Service
{
    public class SellersSellerJSONService : ISellersSellerJSONService, IService<AdministratorRequest, AdministratorResult>
    {
        private readonly ISellersSellerJSONRepository SellersSellerJSONRepository;

        private readonly IMapper Mapper;

        public SellersSellerJSONService(ISellersSellerJSONRepository sellersSellerJSONRepository, IMapper mapper)
        {
            SellersSellerJSONRepository = sellersSellerJSONRepository;
            Mapper = mapper;
        }

        /// <summary>
        /// Common write step for Create and Update; it does no existence check, so callers run
        /// theirs before calling it.
        /// </summary>
        private async Task<AdministratorResult> Save(AdministratorRequest sellersSellerJSONDTO)
        {            
            if (sellersSellerJSONDTO != null)
            {
                var sellersSellerJSON = Mapper.Map<SellersSellerJSON>(sellersSellerJSONDTO);                

                // What comes back from the repository is what gets mapped to the result, and a
                // null return becomes SAVE_FAILED with status 500.
                sellersSellerJSON = await SellersSellerJSONRepository.Save(sellersSellerJSON);

                if (sellersSellerJSON != null)
                {
                    return Mapper.Map<AdministratorResult>(sellersSellerJSON);
                }
                throw new ServiceException(ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
            }
            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        public async Task<AdministratorResult> Create(AdministratorRequest sellersSellerJSONDTO)
        {
            if (sellersSellerJSONDTO != null)
            {
                // An Id that already exists is rejected with ALREADY_EXIST and status 400, so
                // Create never writes over a stored record.
                if (SellersSellerJSONRepository.Exist(sellersSellerJSONDTO.Id))
                {
                    throw new ServiceException(ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                }

                var savedSellersSellerJSONDTO = await Save(sellersSellerJSONDTO);
                if (savedSellersSellerJSONDTO != null)
                {
                    return savedSellersSellerJSONDTO;
                }
                throw new ServiceException(ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
            }

            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        public async Task<AdministratorResult> Update(AdministratorRequest sellersSellerJSONDTO)
        {
            if (sellersSellerJSONDTO == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            // Update only proceeds for a stored Id; otherwise NOT_FOUND is raised with status 400.
            if (!SellersSellerJSONRepository.Exist(sellersSellerJSONDTO.Id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            return await Save(sellersSellerJSONDTO);
        }

        public async Task Delete(string id)
        {
            // Null or empty ids fail with ID_IS_EMPTY before any repository call.
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            // Deleting an unknown id fails with NOT_FOUND instead of silently doing nothing.
            if (!SellersSellerJSONRepository.Exist(id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            await SellersSellerJSONRepository.Delete(id);
        }

        public async Task<AdministratorResult> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            var sellersSellerJSON = await SellersSellerJSONRepository.GetById(id);
            if (sellersSellerJSON != null)
            {
                return Mapper.Map<AdministratorResult>(sellersSellerJSON);
            }
            // Not found is signalled by null rather than an exception.
            return null;
        }

        public async Task<List<AdministratorResult>> GetAll()
        {
            var sellersSellerJSONList = await SellersSellerJSONRepository.GetAll();
            if (sellersSellerJSONList != null)
            {
                return Mapper.Map<List<AdministratorResult>>(sellersSellerJSONList);
            }
            // A null list from the repository is returned as null.
            return null;
        }
        
        /// <summary>
        /// The filter goes to the repository unchanged and is not validated here, so how its fields
        /// narrow the results is decided there; a null list comes back as null.
        /// </summary>
        public async Task<List<AdministratorResult>> GetByFilter(SellersSellerJSONFilter filter)
        {
            var sellersSellerJSONList = await SellersSellerJSONRepository.GetByFilter(filter);
            if (sellersSellerJSONList != null)
            {
                return Mapper.Map<List<AdministratorResult>>(sellersSellerJSONList);
            }
            return null;
        }
    }
}
