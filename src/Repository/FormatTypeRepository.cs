/*
 * Answers format-type queries from the fixed static list on IFormatTypeRepository rather than
 * through BidingContext, so every lookup returns the same in-memory instances.
 */
using Biding.Database.Models;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public class FormatTypeRepository : Repository<FormatType>, IFormatTypeRepository
    {
        public FormatTypeRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
        }

        public override bool Exist(string id)
        {
            // Compares Id by case-sensitive ordinal equality, so Exist("Display") is false,
            // because Display is a Name and not an Id.
            return IFormatTypeRepository.FormatTypeList.Where(ft => ft.Id == id).Any();
        }

        public override bool IsValid(FormatType formatType)
        {
            return true;
        }

        public override async Task<List<FormatType>> GetAll()
        {
            // Hands out the shared list itself, so a caller that adds or removes items changes it
            // for every later call.
            return IFormatTypeRepository.FormatTypeList;
        }

        public override async Task<FormatType> GetById(string id)
        {
            var formatTypes = IFormatTypeRepository.FormatTypeList.Where(ft => ft.Id == id);
            return formatTypes?.FirstOrDefault();
        }
    }
}
