/*
 * Serves administrator-level CRUD and lookups for Format entities, mapping between administrator
 * DTOs and the entity with AutoMapper. Create and Update gate on the repository's Exist check and
 * then share the private Save, which maps, persists and maps back. Delete and Get reject empty ids
 * with ID_IS_EMPTY, and Get and GetAll return null when the repository returns null.
 * GetByIdSiteFormat and GetByFilter forward their argument to the repository without validation
 * and map the result.
 */
using AutoMapper;
using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using Biding.Database.Models;
using Biding.Database.Repository;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using static Biding.Database.DTO.FormatDTO.Request;
using DTORequestAdministrator = Biding.Database.DTO.FormatDTO.Request.Administrator;
using DTOResultAdministrator = Biding.Database.DTO.FormatDTO.Result.Administrator;


namespace Biding.Database.Service
{
    public class FormatService : IFormatService

    {
        private IMapper Mapper;
        
        private IFormatRepository FormatRepository { get;  }
        
        public FormatService(IFormatRepository formatRepository, IMapper mapper)
        {
            this.FormatRepository = formatRepository;
            this.Mapper = mapper;
        }
        
        /// <summary>
        /// Only guards against a null request, since the caller has already settled whether the id
        /// exists. The repository's return value is mapped as is, with no separate save-failure
        /// error.
        /// </summary>
        private async Task<DTOResultAdministrator> Save(DTORequestAdministrator formatDTORequest)
        {
            if (formatDTORequest != null)
            {
                Format format = Mapper.Map<Format>(formatDTORequest);
                format = await this.FormatRepository.Save(format);
                return Mapper.Map<DTOResultAdministrator>(format);
            }
            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        public async Task<DTOResultAdministrator> Create(DTORequestAdministrator formatDTORequest)
        {
            if (formatDTORequest != null)
            {
                // Create refuses an id the repository already knows, raising ALREADY_EXIST with
                // status 400.
                if (this.FormatRepository.Exist(formatDTORequest.Id))
                {
                    throw new ServiceException(ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                }
                else
                {
                    return await Save(formatDTORequest);
                }
            }
            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        public async Task<DTOResultAdministrator> Update(DTORequestAdministrator formatDTORequest)
        {
            if (formatDTORequest == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }

            // Update mirrors Create: it needs the id to exist, so a request that Create rejects as
            // a duplicate is one that Update accepts.
            if (!this.FormatRepository.Exist(formatDTORequest.Id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            else
            {
                return await Save(formatDTORequest);
            }
        }

        public async Task Delete(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
            // The existence check before Delete turns an unknown id into NOT_FOUND instead of
            // relying on how the repository handles a missing row.
            if (!this.FormatRepository.Exist(id))
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            await this.FormatRepository.Delete(id);
        }

        public async Task<DTOResultAdministrator> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            Format format = await this.FormatRepository.GetById(id);
            if (format != null)
            {
                return Mapper.Map<DTOResultAdministrator>(format);
            }
            return null;
        }

        public async Task<List<DTOResultAdministrator>> GetAll()
        {
            List<Format> formats = await this.FormatRepository.GetAll();
            if (formats != null)
            {
                return Mapper.Map<List<DTOResultAdministrator>>(formats);
            }
            return null;
        }

        /// <summary>
        /// There is no empty-id check here. The site-format id goes to the repository unchanged,
        /// and the single Format it returns is mapped.
        /// </summary>
        public async Task<DTOResultAdministrator> GetByIdSiteFormat(string idSiteFormat)
        {
            Format format = await this.FormatRepository.GetByIdSiteFormat(idSiteFormat);
            return Mapper.Map<DTOResultAdministrator>(format);
        }

        /// <summary>
        /// The filter object is handed to the repository as is, and the list it returns is mapped
        /// element by element to administrator DTOs.
        /// </summary>
        public async Task<List<DTOResultAdministrator>> GetByFilter(FormatFilter filter)
        {
            List<Format> formats = await this.FormatRepository.GetByFilter(filter);
            return Mapper.Map<List<DTOResultAdministrator>>(formats);
        }
    }
}
