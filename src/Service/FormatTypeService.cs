/*
 * Reads format types for callers. Get and GetAll load entities from the format-type repository and
 * map them to Result DTOs with AutoMapper. Create, Update and Delete always throw
 * NotSupportedException.
 */
using AutoMapper;
using Biding.Database.DTO;
using static Biding.Database.DTO.FormatTypeDTO;
using Biding.Database.Repository;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace Biding.Database.Service
{
    public class FormatTypeService : IFormatTypeService
    {
        private IFormatTypeRepository FormatTypeRepository;
        private readonly IMapper Mapper;

        public FormatTypeService(IMapper mapper, IFormatTypeRepository formatTypeRepository)
        {
            Mapper = mapper;
            this.FormatTypeRepository = formatTypeRepository;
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
        /// The id reaches the repository without an empty-id check, and the result is mapped
        /// directly to Result.
        /// </summary>
        public async Task<Result> Get(string id)
        {
            var entity = await FormatTypeRepository.GetById(id);
            return Mapper.Map<Result>(entity);
        }

        /// <summary>
        /// Each entity the repository returns becomes one Result, in the same order.
        /// </summary>
        public async Task<List<Result>> GetAll()
        {
            var entities = await FormatTypeRepository.GetAll();
            return Mapper.Map<List<Result>>(entities);
        }
    }
}
