/*
 * Manages FormatSize records, which pair a format id with a size id, for the administrator view,
 * and validates new or edited pairs before they are saved. Create and Update check existence
 * through the format-size repository, then call the private Save, which maps the request to an
 * entity, persists it and maps it back. GetModelError collects user-facing validation errors
 * instead of throwing, and consults the size repository to describe any clashing size. Failures
 * elsewhere are raised as ServiceException with an error code and an HTTP status.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Biding.Database.ApplicationException;
using Biding.Database.Models;
using Biding.Database.Repository;
using Microsoft.AspNetCore.Http;
using DTORequestAdministrator = Biding.Database.DTO.FormatSizeDTO.Request.Administrator;
using DTOResultAdministrator = Biding.Database.DTO.FormatSizeDTO.Result.Administrator;


namespace Biding.Database.Service
{
    public class FormatSizeService : IFormatSizeService
    {
        private readonly IFormatSizeRepository FormatSizeRepository;
        private readonly ISizeRepository SizeRepository;
        private readonly IMapper Mapper;

        public FormatSizeService(IFormatSizeRepository FormatSizeRepository, ISizeRepository sizeRepository, IMapper mapper)
        {
            this.FormatSizeRepository = FormatSizeRepository;
            this.SizeRepository = sizeRepository;
            this.Mapper = mapper;
        }


        /// <summary>
        /// Called after Create or Update has settled existence. A null from the repository's Save
        /// becomes SAVE_FAILED with status 500.
        /// </summary>
        private async Task<DTOResultAdministrator> Save(DTORequestAdministrator formatSizeDTO)
        {
            if (formatSizeDTO != null)
            {
                FormatSize entity = Mapper.Map<FormatSize>(formatSizeDTO);
                entity = await this.FormatSizeRepository.Save(entity);
                if (entity != null)
                {
                    return Mapper.Map<DTOResultAdministrator>(entity);
                }
                else
                {
                    throw new ServiceException(ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
                }
            }
            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        public async Task<DTOResultAdministrator> Create(DTORequestAdministrator formatSizeDTO)
        {
            if (formatSizeDTO != null)
            {
                // An id already present makes Create fail with ALREADY_EXIST before anything is
                // mapped or saved.
                if (this.FormatSizeRepository.Exist(formatSizeDTO.Id))
                {
                    throw new ServiceException(ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                }

                var formatSizeSaved = await Save(formatSizeDTO);
                if (formatSizeSaved != null)
                {
                    return formatSizeSaved;
                }
                else
                {
                    throw new ServiceException(ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
                }
            }

            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        public async Task<DTOResultAdministrator> Update(DTORequestAdministrator formatSizeDTO)
        {
            if (formatSizeDTO == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            // Update requires the id to exist. An unknown id is reported as NOT_FOUND with status
            // 400, and nothing is saved.
            if (!this.FormatSizeRepository.Exist(formatSizeDTO.Id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            else
            {
                return await Save(formatSizeDTO);
            }
        }

        public async Task Delete(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            // Checking existence first lets Delete report an unknown id as NOT_FOUND rather than
            // leaving that case to the repository.
            if (!this.FormatSizeRepository.Exist(id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            await this.FormatSizeRepository.Delete(id);
        }

        public async Task<DTOResultAdministrator> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            FormatSize formatSizeDTO = await this.FormatSizeRepository.GetById(id);

            // A missing row gives null, not an exception.
            if (formatSizeDTO == null)
            {
                return null;
            }

            return Mapper.Map<DTOResultAdministrator>(formatSizeDTO);
        }

        public async Task<List<DTOResultAdministrator>> GetAll()
        {
            List<FormatSize> formatSizeDTO = await this.FormatSizeRepository.GetAll();

            if (formatSizeDTO == null)
            {
                return null;
            }

            return Mapper.Map<List<DTOResultAdministrator>>(formatSizeDTO);
        }

        public async Task<List<DTOResultAdministrator>> GetByFormatId(string idFormat)
        {
            // An empty format id is rejected here with PARAMETER_NULL, not with the ID_IS_EMPTY
            // code that Get and Delete use.
            if (string.IsNullOrEmpty(idFormat))
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            List<FormatSize> formatSizeDTO = await this.FormatSizeRepository.GetByFormatId(idFormat);
            return Mapper.Map<List<DTOResultAdministrator>>(formatSizeDTO);
        }

        public async Task<List<DTOResultAdministrator>> GetByIdSiteFormat(string idSiteFormat)
        {
            if (string.IsNullOrEmpty(idSiteFormat))
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            List<FormatSize> formatSizeDTO = await this.FormatSizeRepository.GetByIdSiteFormat(idSiteFormat);
            return Mapper.Map<List<DTOResultAdministrator>>(formatSizeDTO);
        }

        /// <summary>
        /// Builds a list of field errors for a request rather than throwing, so an empty list means
        /// the request passed these checks. A missing IdFormat or IdSize each adds one error keyed
        /// by that field. The request itself must not be null, because its properties are read
        /// straight away.
        /// </summary>
        public async Task<List<EvlaVoModelError>> GetModelError(DTORequestAdministrator formatSizeDTO)
        {
            List<EvlaVoModelError> errors = new List<EvlaVoModelError>();

            if (string.IsNullOrEmpty(formatSizeDTO.IdFormat))
            {
                errors.Add(new EvlaVoModelError { Key = "IdFormat", Message = "Veuillez sélectionner un format" });
            }
            if (string.IsNullOrEmpty(formatSizeDTO.IdSize))
            {
                errors.Add(new EvlaVoModelError { Key = "IdSize", Message = "Veuillez sélectionner une dimension" }); 
            }

            // The duplicate lookup runs even when one of the ids was empty, so a request can
            // collect both a missing-field error and duplicate errors.
            var existingFormatSizes = await this.FormatSizeRepository.GetByFormatIdAndSizeId(formatSizeDTO.IdFormat, formatSizeDTO.IdSize);
            if(existingFormatSizes != null && existingFormatSizes.Any())
            {
                foreach(var existingFormatSize in existingFormatSizes)
                {
                    // Rows with the request's own id are skipped, so editing an existing pair does
                    // not flag itself. Example: a request with Id a, IdFormat f1 and IdSize s1
                    // finds rows a and b in the repository. Only b yields an error, and its text
                    // is built from that size's Width and Height, such as 300x250.
                    if(formatSizeDTO.Id != existingFormatSize.Id)
                    {
                        var size = await this.SizeRepository.GetById(existingFormatSize.IdSize);
                        if(size != null)
                        {
                            errors.Add(new EvlaVoModelError { Key = "formatSizeDTO", Message = "La taille "+size.Width+"x"+size.Height+" existe déjà pour ce format" });
                        }
                        else
                        {
                            // A FormatSize pointing at a size the size repository cannot find
                            // aborts validation with a plain Exception naming that FormatSize id,
                            // so no error list is returned in that case.
                            throw new System.Exception("Erreur d'intégrité entre FormatSize et Size, id="+existingFormatSize.Id);
                        }
                    }
                }
            }

            return errors;
        }

    }
}
