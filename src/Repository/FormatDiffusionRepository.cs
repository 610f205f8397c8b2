/*
 * Serves format diffusions from four fixed entries held in memory instead of the database. The
 * constructor builds the list from the static values on IFormatDiffusionRepository, and the
 * overridden lookups read only that list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Biding.Database.Models;
using Microsoft.EntityFrameworkCore;

namespace Biding.Database.Repository
{
    public class FormatDiffusionRepository : Repository<FormatDiffusion>, IFormatDiffusionRepository
    {
        /// <summary>
        /// Fixed catalogue of the desktop, mobile, tablet and all-formats entries. GetAll hands out
        /// this same list instance, so changes a caller makes to it are seen by later lookups.
        /// </summary>
        private readonly List<FormatDiffusion> FormatDiffusionList;
        public FormatDiffusionRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
            FormatDiffusionList = new List<FormatDiffusion>()
            {
                IFormatDiffusionRepository.FormatDiffusionDesktop,
                IFormatDiffusionRepository.FormatDiffusionMobile,
                IFormatDiffusionRepository.FormatDiffusionTablet,
                IFormatDiffusionRepository.FormatDiffusionAll
            };
        }

        public override bool Exist(string id)
        {
            return FormatDiffusionList.Where(fd => fd.Id == id).Any();
        }

        /// <summary>
        /// Every diffusion is accepted, so no validation rule applies to this type.
        /// </summary>
        public override bool IsValid(FormatDiffusion formatDiffusion)
        {
            return true;
        }

        public override async Task<List<FormatDiffusion>> GetAll()
        {
            return FormatDiffusionList;
        }

        public override async Task<FormatDiffusion> GetById(string id)
        {
            // Returns null when no entry's id equals the given one.
            return FormatDiffusionList.FirstOrDefault(e => e.Id == id);
        }
    }
}
