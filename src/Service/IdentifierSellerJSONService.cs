/*
 * Gives administrators create, read, update and delete operations on IdentifierSellerJSON records,
 * mapping request DTOs to the model with AutoMapper and mapping stored models back to
 * Result.Administrator DTOs. Create and Update first check by Id whether the record exists, then
 * both hand off to the private Save, which does the map, persist and map-back. Create rejects an
 * Id that already exists, and Update rejects one that does not. Failures are thrown as
 * ServiceException with an error code and an HTTP status: 400 for bad input or existence
 * conflicts, 500 when a save yields nothing.
 */
using Biding.Database.ApplicationException;
using Biding.Database.Models;
using Biding.Database.Repository;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Request = Biding.Database.DTO.IdentifierSellerJSONDTO.Request;
using Result = Biding.Database.DTO.IdentifierSellerJSONDTO.Result;

namespace Biding.Database.Service
{
    public class IdentifierSellerJSONService : IIdentifierSellerJSONService
    {
        private readonly IIdentifierSellerJSONRepository IdentifierSellerJSONRepository;
        private readonly AutoMapper.IMapper Mapper;

        public IdentifierSellerJSONService(IIdentifierSellerJSONRepository identifierSellerJSONRepository, AutoMapper.IMapper mapper)
        {
            IdentifierSellerJSONRepository = identifierSellerJSONRepository;
            Mapper = mapper;
        }

        /// <summary>
        /// Save is shared by Create and Update and does no existence check of its own, so each
        /// caller has to make that check first. A null from the repository becomes SAVE_FAILED with
        /// status 500 instead of being mapped, so a caller never receives null from here.
        /// </summary>
        private async Task<Result.Administrator> Save(Request.Administrator identifierSellerJSONDTO)
        {
            if (identifierSellerJSONDTO != null)
            {
                IdentifierSellerJSON identifierSellerJSON = Mapper.Map<IdentifierSellerJSON>(identifierSellerJSONDTO);
                identifierSellerJSON = await IdentifierSellerJSONRepository.Save(identifierSellerJSON);
                if (identifierSellerJSON != null)
                {
                    return Mapper.Map<Result.Administrator>(identifierSellerJSON);
                }
                else
                {
                    throw new ServiceException(ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
                }
            }
            else
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
        }

        public async Task<Result.Administrator> Create(Request.Administrator identifierSellerJSONDTO)
        {
            if (identifierSellerJSONDTO != null)
            {
                // The duplicate check runs on the incoming Id before any mapping or write, so an
                // existing record is reported as ALREADY_EXIST and left untouched.
                if (IdentifierSellerJSONRepository.Exist(identifierSellerJSONDTO.Id))
                {
                    throw new ServiceException(ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                }

                Result.Administrator identifierSellerJSONNewDTO = await Save(identifierSellerJSONDTO);
                if (identifierSellerJSONNewDTO != null)
                {
                    return identifierSellerJSONNewDTO;
                }
                else
                {
                    throw new ServiceException(ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
                }
            }
            else
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
        }

        public async Task<Result.Administrator> Update(Request.Administrator identifierSellerJSONDTO)
        {
            if (identifierSellerJSONDTO == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            // A missing record is reported as NOT_FOUND but with status 400, not 404, which
            // matches Delete below.
            if (!IdentifierSellerJSONRepository.Exist(identifierSellerJSONDTO.Id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            return await Save(identifierSellerJSONDTO);
        }

        public async Task Delete(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            // Checking existence first means an unknown id fails with NOT_FOUND here rather than
            // depending on how the repository's Delete treats it.
            if (!IdentifierSellerJSONRepository.Exist(id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            await IdentifierSellerJSONRepository.Delete(id);
        }

        public async Task<Result.Administrator> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            // A missing record is not an error here: Get returns null and leaves the response to
            // its caller, while an empty id throws.
            IdentifierSellerJSON identifierSellerJSON = await IdentifierSellerJSONRepository.GetById(id);
            if (identifierSellerJSON != null)
            {
                return Mapper.Map<Result.Administrator>(identifierSellerJSON);
            }

            return null;
        }

        public async Task<List<Result.Administrator>> GetAll()
        {
            List<IdentifierSellerJSON> identifierSellerJSONList = await IdentifierSellerJSONRepository.GetAll();
            // A null list from the repository is passed through as null. An empty list maps to an
            // empty list.
            if (identifierSellerJSONList != null)
            {
                return Mapper.Map<List<Result.Administrator>>(identifierSellerJSONList);
            }
            return null;
        }
    }
}
