/*
 * Manages FormatJs records for the administrator view, translating between administrator
 * request/result DTOs and FormatJs entities through AutoMapper. Create and Update each check
 * existence via the repository first, then share the private Save, which maps the request to an
 * entity, persists it and maps the stored entity back. Delete and Get reject a null or empty id
 * before touching the repository. Failures surface as ServiceException carrying an error code and
 * an HTTP status: 400 for bad input, duplicates or unknown ids, and 500 when the repository's save
 * gives back null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using AutoMapper;
using Biding.Database.ApplicationException;
using Biding.Database.Models;
using Biding.Database.Repository;
using Microsoft.AspNetCore.Http;
using DTORequestAdministrator = Biding.Database.DTO.FormatJsDTO.Request.Administrator;
using DTOResultAdministrator = Biding.Database.DTO.FormatJsDTO.Result.Administrator;


namespace Biding.Database.Service
{
    public class FormatJsService : IFormatJsService
    {
        private readonly IFormatJsRepository FormatJsRepository;
        private readonly IMapper Mapper;

        public FormatJsService(IFormatJsRepository formatJsRepository, IMapper mapper)
        {
            this.FormatJsRepository = formatJsRepository;
            this.Mapper = mapper;
        }


        /// <summary>
        /// Shared by Create and Update, which have already done their existence checks. This method
        /// only guards against null input and turns a null result from the repository's Save into
        /// SAVE_FAILED with status 500.
        /// </summary>
        private async Task<DTOResultAdministrator> Save(DTORequestAdministrator formatJsDTO)
        {
            if (formatJsDTO != null)
            {
                FormatJs entity = Mapper.Map<FormatJs>(formatJsDTO);
                entity = await this.FormatJsRepository.Save(entity);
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

        public async Task<DTOResultAdministrator> Create(DTORequestAdministrator formatJsDTO)
        {
            if (formatJsDTO != null)
            {
                // An id the repository already knows makes Create fail with ALREADY_EXIST before
                // anything is mapped or saved.
                if (this.FormatJsRepository.Exist(formatJsDTO.Id))
                {
                    throw new ServiceException(ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                }

                var formatJsSaved = await Save(formatJsDTO);
                if (formatJsSaved != null)
                {
                    return formatJsSaved;
                }
                else
                {
                    throw new ServiceException(ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
                }
            }

            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        public async Task<DTOResultAdministrator> Update(DTORequestAdministrator formatJsDTO)
        {
            if (formatJsDTO == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            // Update only proceeds for an id the repository reports as existing. Otherwise it
            // raises NOT_FOUND, with status 400 rather than 404.
            if (!this.FormatJsRepository.Exist(formatJsDTO.Id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            else
            {
                return await Save(formatJsDTO);
            }
        }

        public async Task Delete(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            if (!this.FormatJsRepository.Exist(id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            await this.FormatJsRepository.Delete(id);
        }

        public async Task<DTOResultAdministrator> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            FormatJs formatJsDTO = await this.FormatJsRepository.GetById(id);

            // A missing record yields null rather than an exception, so callers must treat null as
            // not found.
            if (formatJsDTO == null)
            {
                return null;
            }

            return Mapper.Map<DTOResultAdministrator>(formatJsDTO);
        }

        public async Task<List<DTOResultAdministrator>> GetAll()
        {
            List<FormatJs> formatJsDTO = await this.FormatJsRepository.GetAll();

            // A null list from the repository is passed on as null. Any other list is mapped entry
            // by entry to administrator DTOs.
            if (formatJsDTO == null)
            {
                return null;
            }

            return Mapper.Map<List<DTOResultAdministrator>>(formatJsDTO);
        }
    }
}
