/*
 * Read-only lookup of site statuses: Get maps one status found by id, and GetAll maps the whole
 * stored list.
 */
using AutoMapper;

using static Biding.Database.DTO.SiteStatusDTO;
using Biding.Database.Models;
using Biding.Database.Repository;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    public class SiteStatusService : ISiteStatusService
    {
        private readonly IMapper Mapper;
        private readonly ISiteStatusRepository SiteStatusRepository;

        public SiteStatusService(IMapper mapper,
                                 ISiteStatusRepository siteStatusRepository)
        {
            Mapper = mapper;
            SiteStatusRepository = siteStatusRepository;
        }

        /// <summary>
        /// The id is not validated, and an unknown id gives null instead of a ServiceException.
        /// </summary>
        public async Task<Result> Get(string id)
        {
            SiteStatus siteStatus = await SiteStatusRepository.GetById(id);
            return siteStatus == null ? null : Mapper.Map<Result>(siteStatus);
        }

        public async Task<List<Result>> GetAll()
        {
            List<SiteStatus> siteStatuses = await SiteStatusRepository.GetAll();
            return Mapper.Map<List<Result>>(siteStatuses);
        }
    }
}
