/*
 * Stores revoked access tokens per user in the shared context's BlacklistTokens set and answers
 * whether a token string is already listed. Save inserts or updates depending on whether the
 * entity has an Id. ApplicationUserCurrentTokenToBlacklist builds on TokenExist and Save to list a
 * user's still-valid current token. Expired entries are found by comparing Expires with the
 * current UTC time and are removed one by one through Delete, which saves on each call.
 */
using Biding.Database.Models;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public class BlacklistTokenRepository : Repository<BlacklistToken>, IBlacklistTokenRepository
    {
        /// <summary>
        /// Written into both the creation and the modification user fields by Save.
        /// </summary>
        private string ModificationUserId;
        public BlacklistTokenRepository(BidingContext bidingContext, IHttpContextAccessor httpContextAccessor, IDbContextFactory<BidingContext> contextFactory) : base(bidingContext, contextFactory)
        {
        }

        /// <summary>
        /// An empty or null Id marks a new row: it gets a fresh GUID and both timestamps from the
        /// current UTC time, while an existing row only has its modification fields changed.
        /// Returns the number of rows written by SaveChangesAsync.
        /// </summary>
        public async Task<int> Save(BlacklistToken token)
        {
            if (string.IsNullOrEmpty(token.Id))
            {
                token.Id = Guid.NewGuid().ToString();
                token.CreationDate = DateTime.UtcNow;
                token.ModificationDate = DateTime.UtcNow;
                token.CreationIdUser = ModificationUserId;
                token.ModificationIdUser = ModificationUserId;

                Context.BlacklistTokens.Add(token);
            }
            else
            {
                token.ModificationDate = DateTime.UtcNow;
                token.ModificationIdUser = ModificationUserId;

                Context.BlacklistTokens.Update(token);
            }

            return await Context.SaveChangesAsync();           
        }

        public async Task<bool> IsBlacklistToken(string token)
        {
            // Counts the matching rows synchronously; one row whose Token equals the given string
            // exactly is enough for true.
            if (Context.BlacklistTokens.Where(t => t.Token == token).Count() > 0)
            {
                return true;
            }
                return false;
        }

        public async Task<List<BlacklistToken>> GetOutOfDateByApplicationUserId(string userId)
        {
            var result = Context.BlacklistTokens.Where(b => b.ApplicationUserId == userId);
            // Keeps only entries whose expiry is earlier than the current UTC time.
            result = result.Where(b => b.Expires < DateTime.UtcNow);
            if (result != null)
            {
                return await Task.FromResult(result.ToList());
            }

            return null;
        }

        public async Task Delete(BlacklistToken token)
        {
            Context.BlacklistTokens.Remove(token);
            await Context.SaveChangesAsync();
        }

        public async Task DeleteOutOfDateTokensByApplicationUserId(string userId)
        {
            // Each expired entry goes through Delete, which saves immediately, so N entries cost N
            // calls to SaveChangesAsync.
            var tokens = await GetOutOfDateByApplicationUserId(userId);
            if (tokens != null && tokens.Count > 0)
            {
                foreach (var token in tokens)
                {
                    await Delete(token);
                }
            }
        }

        public async Task<BlacklistToken> GetById(string id)
        {
            return await Context.BlacklistTokens.FindAsync(id);
        }

        public async Task<List<BlacklistToken>> GetByApplicationUserId(string ApplicationUserId)
        {
            return await Context.BlacklistTokens.Where(b => b.ApplicationUserId == ApplicationUserId).ToListAsync();
        }

        public async Task<bool> TokenExist(string token)
        {
            return await Context.BlacklistTokens.Where(b => b.Token == token).AnyAsync();
        }

        /// <summary>
        /// Returns 0 without writing when the current token is the empty string, is already
        /// blacklisted, has no expiry or has already expired. For example, a token expiring in an
        /// hour is saved and the method returns 1. A save that writes no row raises an exception.
        /// </summary>
        public async Task<int> ApplicationUserCurrentTokenToBlacklist(User user)
        {
            int i = 0;
            if(user.CurrentToken != "")
            {
                if(! await TokenExist(user.CurrentToken))
                {
                    if(user.CurrentTokenExpires != null && user.CurrentTokenExpires > DateTime.UtcNow)
                    {
                        var blacklistToken = new BlacklistToken()
                        {
                            ApplicationUserId = user.Id,
                            Token = user.CurrentToken,
                            Expires = user.CurrentTokenExpires
                        };
                        i = await Save(blacklistToken);
                        if( i < 1)
                        {
                            throw new Exception(@"Erreur méthode GenerateToken, classe ApplicationUserRepository, l'enregistrement du token courrant de l'utilisateur dans la blacklist a échoué");
                        }

                    }
                }
            }
            return i;
        }
    }
}
