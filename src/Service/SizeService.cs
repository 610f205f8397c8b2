/*
 * Administrator operations on sizes, each size being a width and height pair. Create and Update
 * first check the request id (it must be new, or must already exist) and then share Save. Save
 * enforces that the pair is unique and, after each successful store, calls
 * SiteFormatRepository.InitAdUnits. GetModelError reports a duplicate pair as a keyed validation
 * error instead of an exception.
 */
using AutoMapper;

using Biding.Database.ApplicationException;
using Biding.Database.Models;
using Biding.Database.Repository;

using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

using AdministratorRequest = Biding.Database.DTO.SizeDTO.Request.Administrator;
using AdministratorResult = Biding.Database.DTO.SizeDTO.Result.Administrator;

namespace Biding.Database.Service
{
    public class SizeService : ISizeService
    {
        /// <summary>
        /// Used only to call InitAdUnits after a size is saved.
        /// </summary>
        private readonly ISiteFormatRepository SiteFormatRepository;
        private readonly ISizeRepository SizeRepository;
        private readonly IMapper Mapper;

        public SizeService(ISizeRepository sizeRepository,
                           ISiteFormatRepository siteFormatRepository,
                           IMapper mapper)
        {
            SizeRepository = sizeRepository;
            SiteFormatRepository = siteFormatRepository;
            Mapper = mapper;
        }


        /// <summary>
        /// Shared by Create and Update. The width/height uniqueness check runs in both, so an
        /// update must leave the size with a width and height pair that no other stored size has.
        /// </summary>
        private async Task<AdministratorResult> Save(AdministratorRequest sizeDTO)
        {
            if (sizeDTO != null)
            {
                // The request is mapped to a new entity, not onto the stored one, so Save writes
                // every field the request carries.
                Size size = Mapper.Map<Size>(sizeDTO);

                if (await SizeRepository.ExistBySize(size.Width, size.Height))
                {
                    // Example: size A is stored as 300x250. Updating A to 300x250 again finds that
                    // pair and loads A, the dimensions match, and the save goes on. Updating A to
                    // 728x90 while size B holds 728x90 loads A as 300x250, so the check throws
                    // ALREADY_EXIST. A create with a pair already in use has no stored size to
                    // compare with, so it always throws.
                    Size stored = string.IsNullOrEmpty(sizeDTO.Id) ? null : await SizeRepository.GetById(sizeDTO.Id);
                    if (stored == null || stored.Width != size.Width || stored.Height != size.Height)
                    {
                        throw new ServiceException(ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                    }
                }

                size = await SizeRepository.Save(size);
                if (size != null)
                {
                    // Runs only after a successful save. Delete does not call it.
                    await SiteFormatRepository.InitAdUnits();
                    return Mapper.Map<AdministratorResult>(size);
                }
                // A null return from the repository's Save is reported as SAVE_FAILED with 500.
                throw new ServiceException(ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
            }
            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        public async Task<AdministratorResult> Create(AdministratorRequest sizeDTO)
        {
            if (sizeDTO != null)
            {
                // A request Id that is already stored is rejected before the uniqueness check in
                // Save runs.
                if (SizeRepository.Exist(sizeDTO.Id))
                {
                    throw new ServiceException(ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                }
                AdministratorResult result = await Save(sizeDTO);
                if (result != null)
                {
                    return result;
                }
                throw new ServiceException(ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
            }
            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        public async Task<AdministratorResult> Update(AdministratorRequest sizeDTO)
        {
            if (sizeDTO == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
            // An Id that isn't stored gives NOT_FOUND with 400 before Save runs.
            if (!SizeRepository.Exist(sizeDTO.Id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            return await Save(sizeDTO);
        }

        /// <summary>
        /// Removes the size without calling InitAdUnits, unlike Save.
        /// </summary>
        public async Task Delete(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
            if (!SizeRepository.Exist(id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            await SizeRepository.Delete(id);
        }

        public async Task<AdministratorResult> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
            Size size = await SizeRepository.GetById(id);
            // Gives null for an unknown id instead of throwing NOT_FOUND.
            return size != null ? Mapper.Map<AdministratorResult>(size) : null;
        }

        public async Task<List<AdministratorResult>> GetAll()
        {
            List<Size> sizes = await SizeRepository.GetAll();
            // A null list from the repository is passed on as null.
            return sizes != null ? Mapper.Map<List<AdministratorResult>>(sizes) : null;
        }

        public async Task<List<AdministratorResult>> GetBySiteFormatId(string idSiteFormat)
        {
            List<Size> sizes = await SizeRepository.GetBySiteFormatId(idSiteFormat);
            return sizes != null ? Mapper.Map<List<AdministratorResult>>(sizes) : null;
        }

        /// <summary>
        /// Unlike Save, this reports any stored size with the same width and height, even the size
        /// that is being edited. It returns an empty list when there is no such size. Each error is
        /// keyed "WidthHeight" and carries a fixed message.
        /// </summary>
        public async Task<List<EvlaVoModelError>> GetModelError(AdministratorRequest sizeDTO)
        {
            List<EvlaVoModelError> errors = new List<EvlaVoModelError>();
            if (await SizeRepository.ExistBySize(sizeDTO.Width, sizeDTO.Height))
            {
                errors.Add(new EvlaVoModelError()
                {
                    Key = "WidthHeight",
                    Message = "Une dimension avec cette hauteur et cette largeur existe déjà."
                });
            }
            return errors;
        }


    }
}
