/*
 * Token blacklist service that stands alone, outside IService. Its methods take and return both
 * BlacklistTokenDTO and the BlacklistToken model. It covers saving and checking tokens, listing
 * and deleting out-of-date tokens per application user, and blacklisting a user's current token.
 * It also exposes async converters between the DTO and model forms.
 */
using Biding.Database.DTO;
using static Biding.Database.DTO.UserDTO.Request;
using Biding.Database.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    public interface IBlacklistTokenService
    {
        /// <summary>
        /// Returns an int rather than the saved DTO.
        /// </summary>
        Task<int> Save(BlacklistTokenDTO blacklistTokenDTO);
        Task<bool> IsBlacklistToken(string token);
        /// <summary>
        /// Returns model entities, not DTOs.
        /// </summary>
        Task<List<BlacklistToken>> GetOutOfDateByApplicationUserId(string userId);
        Task Delete(BlacklistTokenDTO blacklistTokenDTO);
        Task DeleteOutOfDateTokensByApplicationUserId(string userId);
        Task<BlacklistTokenDTO> GetById(string id);
        Task<List<BlacklistTokenDTO>> GetByApplicationUserId(string ApplicationUserId);
        Task<bool> TokenExist(string token);
        /// <summary>
        /// Takes the fully qualified UserDTO.Request.Administrator type.
        /// </summary>
        Task<int> ApplicationUserCurrentTokenToBlacklist(DTO.UserDTO.Request.Administrator userDTO);

        Task<BlacklistToken> BlacklistTokenDTOToBlacklistToken(BlacklistTokenDTO blacklistTokenDTO);
        Task<BlacklistTokenDTO> BlacklistTokenToBlacklistTokenDTO(BlacklistToken blacklistToken);
        /// <summary>
        /// The list converter mirrors the single-item converters.
        /// </summary>
        Task<List<BlacklistTokenDTO> >BlacklistTokenListToBlacklistTokenDTOList(List<BlacklistToken >blacklistTokenList);

    }
}
