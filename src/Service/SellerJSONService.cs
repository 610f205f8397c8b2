/*
 * Administrator-facing create, read, update and delete for SellerJSON records. Requests arrive as
 * Administrator request DTOs, are mapped with AutoMapper to the SellerJSON entity, persisted
 * through the repository, and mapped back to Administrator result DTOs. Create and Update differ
 * only in the existence check each runs before the shared private Save. Bad input raises
 * ServiceException with an error code and an HTTP status, while reads return null instead of
 * throwing when nothing is found.
 */
using Biding.Database.ApplicationException;
using AdministratorRequest = Biding.Database.DTO.SellerJSONDTO.Request.Administrator;
using AdministratorResult = Biding.Database.DTO.SellerJSONDTO.Result.Administrator;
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
    public class SellerJSONService : ISellerJSONService, IService<AdministratorRequest, AdministratorResult>
    {
        private readonly ISellerJSONRepository SellerJSONRepository;

        private readonly IMapper Mapper;

        public SellerJSONService(ISellerJSONRepository sellerJSONRepository, IMapper mapper)
        {
            SellerJSONRepository = sellerJSONRepository;
            Mapper = mapper;
        }

        /// <summary>
        /// Shared write path for Create and Update; it runs no existence check of its own, so each
        /// caller must do that first.
        /// </summary>
        private async Task<AdministratorResult> Save(AdministratorRequest sellerJSONDTO)
        {            
            if (sellerJSONDTO != null)
            {
                var sellerJSON = Mapper.Map<SellerJSON>(sellerJSONDTO);                

                // The entity returned by the repository, not the mapped input, is what gets mapped
                // back, so the result reflects whatever the repository returns; a null return
                // becomes SAVE_FAILED with status 500.
                sellerJSON = await SellerJSONRepository.Save(sellerJSON);

                if (sellerJSON != null)
                {
                    return Mapper.Map<AdministratorResult>(sellerJSON);
                }
                throw new ServiceException(ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
            }
            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        public async Task<AdministratorResult> Create(AdministratorRequest sellerJSONDTO)
        {
            if (sellerJSONDTO != null)
            {
                // A record whose Id is already stored is rejected with ALREADY_EXIST and status
                // 400 before anything is written.
                if (SellerJSONRepository.Exist(sellerJSONDTO.Id))
                {
                    throw new ServiceException(ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                }

                var savedSellerJSONDTO = await Save(sellerJSONDTO);
                if (savedSellerJSONDTO != null)
                {
                    return savedSellerJSONDTO;
                }
                throw new ServiceException(ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
            }

            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        public async Task<AdministratorResult> Update(AdministratorRequest sellerJSONDTO)
        {
            if (sellerJSONDTO == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            // Update requires the Id to exist already; a missing record yields NOT_FOUND, reported
            // with status 400 rather than 404.
            if (!SellerJSONRepository.Exist(sellerJSONDTO.Id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            return await Save(sellerJSONDTO);
        }

        public async Task Delete(string id)
        {
            // Null and empty ids are both rejected with ID_IS_EMPTY before the repository is
            // touched.
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            if (!SellerJSONRepository.Exist(id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            await SellerJSONRepository.Delete(id);
        }

        public async Task<AdministratorResult> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            var sellerJSON = await SellerJSONRepository.GetById(id);
            if (sellerJSON != null)
            {
                return Mapper.Map<AdministratorResult>(sellerJSON);
            }
            // A missing record is reported as null, not as an exception, so callers must check the
            // result.
            return null;
        }

        public async Task<List<AdministratorResult>> GetAll()
        {
            var sellerJSONList = await SellerJSONRepository.GetAll();
            if (sellerJSONList != null)
            {
                return Mapper.Map<List<AdministratorResult>>(sellerJSONList);
            }
            // A null list from the repository passes through as null.
            return null;
        }
    }
}
