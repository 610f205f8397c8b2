/*
 * Manages user-to-company link rows, keyed by the pair of user id and company id, on top of the
 * generic Repository.
 */
using Biding.Database.Models;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public class UserCompanyRepository : Repository<UserCompany>, IUserCompanyRepository
    {
        public UserCompanyRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory) { }

        public async Task<bool> Exist(string idUser, string idCompany)
        {
            // Both filters must hold, so only a row with the exact pair counts.
            var request = Context.UserCompanies.Where(uc => uc.IdUser == idUser).Where(uc => uc.IdCompany == idCompany);
            if (request != null && await request.AnyAsync()){
                return true;
            }

            return false;
        }

        public async Task Delete(string idUser, string idCompany)
        {
            var res = Context.UserCompanies.Where(uc => uc.IdUser == idUser).Where(uc => uc.IdCompany == idCompany);
            if (res != null && await res.AnyAsync())
            {
                // Removes only the first matching row; if none match, nothing is removed or saved.
                Context.UserCompanies.Remove(res.First());
                // Saves through the shared Context, so any other pending changes on it are
                // committed too.
                await Context.SaveChangesAsync();
            }
        }
    }
}
