/*
 * Reads visitor-number records from the repository and maps them to DTOs with AutoMapper. The
 * service keeps no state beyond its two injected dependencies, so either method can be called in
 * any order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AutoMapper;
using Biding.Database.DTO;
using Biding.Database.Models;
using Biding.Database.Repository;

namespace Biding.Database.Service
{
    public class GarraVoVisitorsNumberService : IGarraVoVisitorsNumberService
    {
        private readonly IMapper Mapper;
        private readonly IGarraVoVisitorsNumberRepository GarraVoVisitorsNumberRepository;
        public GarraVoVisitorsNumberService(IMapper mapper, IGarraVoVisitorsNumberRepository garraVoVisitorsNumberRepository)
        {
            this.Mapper = mapper;
            this.GarraVoVisitorsNumberRepository = garraVoVisitorsNumberRepository;
        }

        /// <summary>
        /// When the repository finds no record for the id, this returns null instead of throwing,
        /// so callers must check the result for null.
        /// </summary>
        public async Task<GarraVoVisitorsNumberDTO> Get(string id)
        {
            var money = await this.GarraVoVisitorsNumberRepository.GetById(id);
            if (money == null)
                return null;
            return Mapper.Map<GarraVoVisitorsNumberDTO>(money);
        }

        /// <summary>
        /// The whole repository result is mapped in one call, with no null check, unlike Get.
        /// </summary>
        public async Task<List<GarraVoVisitorsNumberDTO>> GetAll()
        {
            var allMoney = await this.GarraVoVisitorsNumberRepository.GetAll();
            return Mapper.Map<List<GarraVoVisitorsNumberDTO>>(allMoney);
        }
    }
}
