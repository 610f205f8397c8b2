/*
 * Exposes format-diffusion records for reading only. Get and GetAll fetch entities from the
 * injected repository and let AutoMapper turn them into Result DTOs. Create, Update and Delete
 * always throw NotSupportedException.
 */
using AutoMapper;
using static Biding.Database.DTO.FormatDiffusionDTO;
using Biding.Database.Repository;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    public class FormatDiffusionService : IFormatDiffusionService
    {
        private IFormatDiffusionRepository FormatDiffusionRepository;
        private readonly IMapper Mapper;

        public FormatDiffusionService(IMapper mapper, IFormatDiffusionRepository formatDiffusionRepository)
        {
            Mapper = mapper;
            FormatDiffusionRepository = formatDiffusionRepository;
        }

        public Task<Result> Create(Request dto)
        {
            throw new System.NotSupportedException();
        }

        public Task<Result> Update(Request dto)
        {
            throw new System.NotSupportedException();
        }

        public Task Delete(string id)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// The id goes straight to the repository with no empty-id check, and whatever comes back
        /// is handed to the mapper as is.
        /// </summary>
        public async Task<Result> Get(string id)
        {
            var entity = await FormatDiffusionRepository.GetById(id);
            return Mapper.Map<Result>(entity);
        }

        public async Task<List<Result>> GetAll()
        {
            var entities = await FormatDiffusionRepository.GetAll();
            return Mapper.Map<List<Result>>(entities);
        }
    }
}
