/*
 * Gives a read-only commercial view of Format entities from the same format repository, mapping
 * each to the commercial result DTO. Create, Update and Delete always throw NotSupportedException,
 * so changes must go through another service. Get rejects a null or empty id with ID_IS_EMPTY and
 * returns null for an unknown one. GetByName and GetAll return null when the repository does.
 */
using AutoMapper;
using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using Biding.Database.Models;
using Biding.Database.Repository;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using CommercialDTO = Biding.Database.DTO.FormatDTO.Result.Commercial;
using CommercialRequestDTO = Biding.Database.DTO.FormatDTO.Request.Commercial;

namespace Biding.Database.Service
{
    public class FormatServiceCommercial : IFormatServiceCommercial
    {
        IFormatRepository FormatRepository { get;  }

        private readonly IMapper Mapper;

        public FormatServiceCommercial(
            IFormatRepository formatRepository
            , IMapper mapper
            )
        {
            this.FormatRepository = formatRepository;
            this.Mapper = mapper;
        }

        public Task<CommercialDTO> Create(CommercialRequestDTO dto)
        {
            throw new System.NotSupportedException();
        }

        public Task Delete(string id)
        {
            throw new System.NotSupportedException();
        }

        public Task<CommercialDTO> Update(CommercialRequestDTO dto)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// The id check comes first, so an empty id is reported as a 400 ServiceException before
        /// any repository call.
        /// </summary>
        public async Task<CommercialDTO> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            Format format = await this.FormatRepository.GetById(id);
            if (format != null)
            {
                return Mapper.Map<CommercialDTO>(format);
            }
            return null;
        }

        public async Task<List<CommercialDTO>> GetByName(string name)
        {
            // The name is passed to the repository without validation, and the repository decides
            // how it matches. The resulting list is mapped one entry per Format.
            List<Format> formats = await this.FormatRepository.GetByName(name);
            if (formats != null)
            {
                return Mapper.Map<List<CommercialDTO>>(formats);
            }
            return null;
        }

        public async Task<List<CommercialDTO>> GetAll()
        {
            List<Format> formats = await this.FormatRepository.GetAll();
            if (formats != null)
            {
                return Mapper.Map<List<CommercialDTO>>(formats);
            }
            return null;
        }
    }
}
