/*
 * Reads video contexts from the injected repository and turns them into Result DTOs with
 * AutoMapper, either one by id or the full list, keeping no state beyond the two injected
 * dependencies.
 */
using AutoMapper;
using static Biding.Database.DTO.VideoContextDTO;
using Biding.Database.Repository;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
	public class VideoContextService : IVideoContextService
	{
		private readonly IMapper Mapper;
		private IVideoContextRepository VideoContextRepository;

		public VideoContextService(
			IMapper mapper,
			IVideoContextRepository videoContextRepository)
		{
			Mapper = mapper;
			VideoContextRepository = videoContextRepository;

		}

		public async Task<Result> Get(string id)
		{
			var videoContext = await VideoContextRepository.GetById(id);

			return Mapper.Map<Result>(videoContext);
		}

		public async Task<List<Result>> GetAll()
		{
			var lstVideoContext = await VideoContextRepository.GetAll();

			// The whole repository list is mapped in one call, so the Result list keeps the order
			// GetAll returned.
			return Mapper.Map<List<Result>>(lstVideoContext);
		}
	}
}
