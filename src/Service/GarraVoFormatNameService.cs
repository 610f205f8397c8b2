/*
 * Reads format-name records from the repository and returns them mapped by AutoMapper to the
 * Administrator result DTO.
 */
using Biding.Database.Models;
using Biding.Database.Repository;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AutoMapper;
using static Biding.Database.DTO.GarraVoFormatNameDTO.Request;
using static Biding.Database.DTO.GarraVoFormatNameDTO.Result;

namespace Biding.Database.Service
{
    public class GarraVoFormatNameService : IGarraVoFormatNameService
    {
        private readonly IMapper Mapper;
        private readonly IGarraVoFormatNameRepository GarraVoFormatNameRepository;
        public GarraVoFormatNameService(IMapper mapper, IGarraVoFormatNameRepository garraVoFormatNameRepository) {
            Mapper = mapper;
            GarraVoFormatNameRepository = garraVoFormatNameRepository;
        }

        /// <summary>
        /// Returns null when the repository finds no record for the id, so callers test for null
        /// rather than catch an exception; otherwise the single entity is mapped.
        /// </summary>
        public async Task<DTO.GarraVoFormatNameDTO.Result.Administrator> Get(string id) {
            GarraVoFormatName garraVoFormatName;

            garraVoFormatName = await GarraVoFormatNameRepository.GetById(id);

            if (garraVoFormatName == null)
                return null;
            else
                return Mapper.Map<DTO.GarraVoFormatNameDTO.Result.Administrator>(garraVoFormatName);
        }

        /// <summary>
        /// Maps the whole repository list in one call, so an empty list becomes an empty DTO list.
        /// </summary>
        public async Task<List<DTO.GarraVoFormatNameDTO.Result.Administrator>> GetAll() {
            List<GarraVoFormatName> garraVoFormatNames;

            garraVoFormatNames = await GarraVoFormatNameRepository.GetAll();

            return Mapper.Map<List<DTO.GarraVoFormatNameDTO.Result.Administrator>>(garraVoFormatNames);
        }
    }
}
