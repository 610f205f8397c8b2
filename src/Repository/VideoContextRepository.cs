/*
 * Serves video contexts from the static IVideoContextRepository.VideoContextList instead of the
 * database context handed to the base class. Lookup, listing and validation are overridden to work
 * on that list.
 */
using Biding.Database.Models;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public class VideoContextRepository : Repository<VideoContext>, IVideoContextRepository
    {
        public VideoContextRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
        }

        public override bool Exist(string id)
        {
            return IVideoContextRepository.VideoContextList.Where(vc => vc.Id == id).Any();
        }

        public override bool IsValid(VideoContext videoContext)
        {
            // Every video context passes validation.
            return true;
        }

        public override async Task<List<VideoContext>> GetAll()
        {
            // Returns the shared list itself, so a caller that changes it changes what later calls
            // see.
            return IVideoContextRepository.VideoContextList;
        }

        public override async Task<VideoContext> GetById(string id)
        {
            // Gives null when no entry has the id.
            return IVideoContextRepository.VideoContextList.FirstOrDefault(ft => ft.Id == id);
        }
    }
}
