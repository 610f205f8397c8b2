/*
 * Repository for FormatJs records whose only custom rule is the delete check, which requires a
 * non-empty id.
 */
using System;
using System.Threading.Tasks;
using Biding.Database.ApplicationException;
using Biding.Database.Models;
using Microsoft.EntityFrameworkCore;

namespace Biding.Database.Repository
{
    public class FormatJsRepository : Repository<FormatJs>, IFormatJsRepository
    {
        public FormatJsRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
        }

        /// <summary>
        /// A null or empty id throws CommonException with ID_IS_EMPTY, and any other id is allowed
        /// to be deleted.
        /// </summary>
        public override async Task<bool> CanDelete(string Id)
        {
            if (String.IsNullOrEmpty(Id))
                throw new CommonException(ErrorCodes.ID_IS_EMPTY);

            return true;
        }
    }
}
