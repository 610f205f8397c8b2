/*
 * Declares storage and checks for blacklisted tokens, with per-user reads and removal of
 * out-of-date tokens.
 */
using System;
using Biding.Database.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public interface IBlacklistTokenRepository : IRepository<BlacklistToken>, IDisposable
    {
        /// <summary>
        /// Takes the same parameter as the inherited Save but returns a different type, so an
        /// implementing class must implement at least one of the two explicitly.
        /// </summary>
        Task<int> Save(BlacklistToken token);
        Task<bool> IsBlacklistToken(string token);
        Task<List<BlacklistToken>> GetOutOfDateByApplicationUserId(string userId);
        Task Delete(BlacklistToken token);
        Task DeleteOutOfDateTokensByApplicationUserId(string userId);
        Task<BlacklistToken> GetById(string id);
        Task<List<BlacklistToken>> GetByApplicationUserId(string ApplicationUserId);
        Task<bool> TokenExist(string token);
        Task<int> ApplicationUserCurrentTokenToBlacklist(User user);
    }
}
