/*
 * Answers status lookups from a fixed in-memory list of four statuses defined on the interface, so
 * these overrides never query the context. The list is built once per repository instance in the
 * constructor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Biding.Database.Models;
using Microsoft.EntityFrameworkCore;

namespace Biding.Database.Repository
{
    public class SiteProspectStatusRepository : Repository<SiteProspectStatus>, ISiteProspectStatusRepository
    {
        private readonly List<SiteProspectStatus> SiteProspectStatusList;
        public SiteProspectStatusRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
            SiteProspectStatusList = new List<SiteProspectStatus>() { ISiteProspectStatusRepository.SiteProspectStatusNonProspecte, ISiteProspectStatusRepository.SiteProspectStatusEnCousDeDiscussion,
          ISiteProspectStatusRepository.SiteProspectStatusPasDeReponse, ISiteProspectStatusRepository.SiteProspectStatusRefus };
        }

        /// <summary>
        /// Returns the shared list instance itself, so a caller that adds or removes items changes
        /// what later calls on this repository see.
        /// </summary>
        public async override Task<List<SiteProspectStatus>> GetAll()
        {
            return SiteProspectStatusList;
        }

        /// <summary>
        /// Matches on Id and yields null when no status has that id.
        /// </summary>
        public async override Task<SiteProspectStatus> GetById(string id)
        {
            return SiteProspectStatusList.FirstOrDefault(e => e.Id == id);
        }

        public override bool Exist(string id)
        {
            return SiteProspectStatusList.Where(fd => fd.Id == id).Any();
        }

        /// <summary>
        /// Accepts every entity, whatever its contents.
        /// </summary>
        public override bool IsValid(SiteProspectStatus entity)
        {
            return true;
        }
    }
}
