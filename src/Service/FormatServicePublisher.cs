/*
 * Provides the publisher-facing, read-only projection of Format entities, reading through the
 * shared format repository and mapping each entity to the publisher result DTO with AutoMapper.
 * Create, Update and Delete always throw NotSupportedException. Get refuses a null or empty id and
 * returns null when nothing matches. The list lookups return null only if the repository itself
 * returned null.
 */
using AutoMapper;
using Biding.Database.ApplicationException;
using Biding.Database.Models;
using Biding.Database.Repository;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using PublisherDTO = Biding.Database.DTO.FormatDTO.Result.Publisher;
using PublisherRequestDTO = Biding.Database.DTO.FormatDTO.Request.Publisher;

namespace Biding.Database.Service
{
    public class FormatServicePublisher : IFormatServicePublisher
    {
        IFormatRepository FormatRepository { get; }
        
        private readonly IMapper Mapper;
        
        public FormatServicePublisher(
            IFormatRepository formatRepository
            , IMapper mapper
            )
        {
            this.FormatRepository = formatRepository;
            this.Mapper = mapper;
        }

        public Task<PublisherDTO> Create(PublisherRequestDTO dto)
        {
            throw new System.NotSupportedException();
        }

        public Task Delete(string id)
        {
            throw new System.NotSupportedException();
        }

        public Task<PublisherDTO> Update(PublisherRequestDTO dto)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// A null or empty id fails fast with ID_IS_EMPTY and status 400, so the repository is only
        /// queried with a non-empty id.
        /// </summary>
        public async Task<PublisherDTO> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            Format format = await this.FormatRepository.GetById(id);
            if (format != null)
            {
                return Mapper.Map<PublisherDTO>(format);
            }
            return null;
        }

        public async Task<List<PublisherDTO>> GetByName(string name)
        {
            // The name is not checked: a null or empty value reaches the repository unchanged. Any
            // list it returns is mapped entry by entry to publisher DTOs.
            List<Format> formats = await this.FormatRepository.GetByName(name);
            if (formats != null)
            {
                return Mapper.Map<List<PublisherDTO>>(formats);
            }
            return null;
        }

        public async Task<List<PublisherDTO>> GetAll()
        {
            List<Format> formats = await this.FormatRepository.GetAll();
            if (formats != null)
            {
                return Mapper.Map<List<PublisherDTO>>(formats);
            }
            return null;
        }
    }
}
