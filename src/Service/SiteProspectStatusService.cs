/*
 * Gives read-only access to site-prospect statuses: each method fetches entities from
 * ISiteProspectStatusRepository and maps them to the Result DTO with AutoMapper, with no
 * validation or error handling of its own.
 */
using AutoMapper;

using static Biding.Database.DTO.SiteProspectStatusDTO;
using Biding.Database.Repository;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    public class SiteProspectStatusService : ISiteProspectStatusService
    {
        #region properties
        private ISiteProspectStatusRepository SiteProspectStatusRepository;
        private readonly IMapper Mapper;
        #endregion

        #region constructors
        public SiteProspectStatusService(IMapper mapper, ISiteProspectStatusRepository siteProspectStatusRepository)
        {
            Mapper = mapper;
            SiteProspectStatusRepository = siteProspectStatusRepository;
        }
        #endregion

        /// <summary>
        /// The id is not checked here, so an empty or unknown id goes straight to the repository,
        /// and whatever it returns is mapped.
        /// </summary>
        public async Task<Result> Get(string id)
        {
            var item = await SiteProspectStatusRepository.GetById(id);
            return Mapper.Map<Result>(item);
        }

        public async Task<List<Result>> GetAll()
        {
            var listItems = await SiteProspectStatusRepository.GetAll();
            return Mapper.Map<List<Result>>(listItems);
        }
    }
}
