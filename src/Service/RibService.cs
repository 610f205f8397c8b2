/*
 * Create, update, delete and read operations on Rib records, which the service handles in RibDTO
 * form. Writes hand the DTO to the repository's Save after a null check and an existence check;
 * Create requires the id to be absent and Update requires it to be present. Reads fetch Rib
 * entities and convert each one through the repository's RibToRibDTO. Errors are ServiceException
 * values with status 400, including the not-found cases.
 */
using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using Biding.Database.Models;
using Biding.Database.Repository;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Biding.Database.Service
{
    public class RibService : IRibService
    {
// --------------------------------------------------

        public RibService(
        IRibRepository ribRepository
        )
        {
            RibRepository = ribRepository;
        }

        private IRibRepository RibRepository { get; }
        
// --------------------------------------------------

        private async Task<RibDTO> Save(RibDTO ribDTO)
        {
            // Create and Update have already checked for null before calling; this check covers
            // the case where Save is reached with a null DTO.
            if (ribDTO != null)
            {
                // The repository receives the DTO itself and its return value is passed back
                // unchanged.
                return await RibRepository.Save(ribDTO);
            }

            throw new ServiceException(ErrorCodes.PARAMETER_NULL,
                StatusCodes.Status400BadRequest);
        }

// --------------------------------------------------

        public async Task<RibDTO> Create(RibDTO ribDTO)
        {
            if (ribDTO != null)
            {
                // Unlike the publisher services, Create keeps the DTO's own Id and only requires
                // that it is not already stored.
                if (RibRepository.Exist(ribDTO.Id) == false)
                {
                    return await this.Save(ribDTO);
                }

                throw new ServiceException(ErrorCodes.ALREADY_EXIST,
                    StatusCodes.Status400BadRequest);
            }

            throw new ServiceException(ErrorCodes.PARAMETER_NULL,
                StatusCodes.Status400BadRequest);
        }

// --------------------------------------------------

        public async Task<RibDTO> Update(RibDTO ribDTO)
        {
            if (ribDTO == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL,
                    StatusCodes.Status400BadRequest);
            }

            // An unknown id is reported as NOT_FOUND, but with status 400 rather than 404.
            if (RibRepository.Exist(ribDTO.Id) == false)
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND,
                    StatusCodes.Status400BadRequest);
            }

            return await this.Save(ribDTO);
        }

// --------------------------------------------------

        public async Task Delete(string id)
        {
            if (string.IsNullOrEmpty(id) == true)
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY,
                    StatusCodes.Status400BadRequest);
            }

            // The existence check runs before the delete, so an unknown id fails with NOT_FOUND
            // and status 400.
            if (RibRepository.Exist(id) == false)
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND,
                    StatusCodes.Status400BadRequest);
            }

            await RibRepository.Delete(id);
        }

// --------------------------------------------------

        public async Task<RibDTO> Get(string id)
        {
            if (String.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY,
                    StatusCodes.Status400BadRequest);
            }

            var rib = await RibRepository.GetById(id);

            // A missing record gives null rather than an exception; only a found Rib is converted
            // to a DTO.
            if (rib != null)
            {
                return await RibRepository.RibToRibDTO(rib);
            }

            return null;
        }

// --------------------------------------------------

        public async Task<List<RibDTO>> GetAll()
        {
            List<Rib> ribList = await RibRepository.GetAll();

            // A null list from the repository is returned as null, and a non-null list is
            // converted item by item.
            if (ribList != null)
            {
                return await this.RibListToRibDTOList(ribList);
            }

            return null;
        }

// --------------------------------------------------

        private async Task<List<RibDTO>> RibListToRibDTOList(List<Rib> ribList)
        {
            if (ribList != null)
            {
                var ribDTOList = new List<RibDTO>();

                // Each conversion is awaited before the next one starts, so the DTOs are produced
                // one at a time in the same order as ribList.
                foreach (var rib in ribList)
                {
                    var ribDTO = await RibRepository.RibToRibDTO(rib);
                    ribDTOList.Add(ribDTO);
                }

                return ribDTOList;
            }

            return null;
        }
    }
}
