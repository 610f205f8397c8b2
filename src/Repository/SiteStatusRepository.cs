/*
 * Answers site-status queries from three fixed values defined on the interface by overriding the
 * base Repository lookups, so Exist, GetAll and GetById all scan the same in-memory list.
 */
using Biding.Database.ApplicationException;
using Biding.Database.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Internal;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public class SiteStatusRepository : Repository<SiteStatus>, ISiteStatusRepository
    {

        private readonly List<SiteStatus> SiteStatusList;

        public SiteStatusRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
            SiteStatusList = new List<SiteStatus>
            {
                ISiteStatusRepository.SiteStatusAttenteValidation,
                ISiteStatusRepository.SiteStatusBlackliste,
                ISiteStatusRepository.SiteStatusValide
            };
        }

        /// <summary>
        /// Matches on Id against the fixed list only, not against any database rows.
        /// </summary>
        public override bool Exist(string id)
        {
            return SiteStatusList.Where(fd => fd.Id == id).Any();
        }

        /// <summary>
        /// Accepts every entity unconditionally.
        /// </summary>
        public override bool IsValid(SiteStatus entity)
        {
            return true;
        }

        public async override Task<List<SiteStatus>> GetAll()
        {
            return SiteStatusList;
        }

        /// <summary>
        /// Returns the default value when no status has the given Id, for example an empty or
        /// unknown id.
        /// </summary>
        public async override Task<SiteStatus> GetById(string id)
        {
            return SiteStatusList.FirstOrDefault(e => e.Id == id);
        }
    }
}
