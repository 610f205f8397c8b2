/*
 * Stores and queries blacklisted tokens through IBlacklistTokenRepository, converting between
 * BlacklistTokenDTO and the BlacklistToken model by hand. Save and Delete first pass the DTO
 * through BlacklistTokenDTOToBlacklistToken. That method loads the stored token by the DTO's Id
 * and overwrites its Token, Expires and ApplicationUserId. A DTO whose Id matches a stored token
 * therefore edits that token, and any other Id yields a new BlacklistToken. Reads either return
 * raw models or copy models into DTOs field by field. ApplicationUserCurrentTokenToBlacklist is
 * the only method that uses AutoMapper, turning an Administrator request into a User before the
 * repository call.
 */
using AutoMapper;
using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using static Biding.Database.DTO.UserDTO.Request;
using Biding.Database.Models;
using Biding.Database.Repository;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Biding.Database.Service
{
    public class BlacklistTokenService : IBlacklistTokenService
    {
        public BlacklistTokenService(IBlacklistTokenRepository blacklistTokenRepository, IUserServiceCommercial userService, IMapper mapper)
        {
            this.BlacklistTokenRepository = blacklistTokenRepository;
            this.UserService = userService;
            this.Mapper = mapper;
        }

        private IBlacklistTokenRepository BlacklistTokenRepository { get; }

        private IUserServiceCommercial UserService { get; }

        private readonly IMapper Mapper;

        /// <summary>
        /// The int result is whatever the repository's Save returns. The DTO is resolved against
        /// storage first, so an Id that matches a stored token updates that token.
        /// </summary>
        public async Task<int> Save(BlacklistTokenDTO blacklistTokenDTO)
        {
            BlacklistToken blacklistToken = await BlacklistTokenDTOToBlacklistToken(blacklistTokenDTO);

            return await BlacklistTokenRepository.Save(blacklistToken);
        }

        public async Task<bool> IsBlacklistToken(string token)
        {
            return await BlacklistTokenRepository.IsBlacklistToken(token);
        }

        public async Task<List<BlacklistToken>> GetOutOfDateByApplicationUserId(string userId)
        {
            return await BlacklistTokenRepository.GetOutOfDateByApplicationUserId(userId);
        }

        /// <summary>
        /// The DTO is resolved to the stored entity before deleting. If no token has the DTO's Id,
        /// a freshly built BlacklistToken without the Id copied onto it is what reaches the
        /// repository.
        /// </summary>
        public async Task Delete(BlacklistTokenDTO blacklistTokenDTO)
        {
            BlacklistToken blacklistToken = await BlacklistTokenDTOToBlacklistToken(blacklistTokenDTO);
            await BlacklistTokenRepository.Delete(blacklistToken);
        }

        /// <summary>
        /// Tokens are deleted one at a time, awaiting each repository call before the next. A null
        /// or empty list from GetOutOfDateByApplicationUserId means nothing is deleted.
        /// </summary>
        public async Task DeleteOutOfDateTokensByApplicationUserId(string userId)
        {
            List<BlacklistToken> blacklistTokenList = await GetOutOfDateByApplicationUserId(userId);

            if (blacklistTokenList != null
                && blacklistTokenList.Count > 0)
            {
                foreach (BlacklistToken blacklistToken in blacklistTokenList)
                {
                    await BlacklistTokenRepository.Delete(blacklistToken);
                }
            }
        }

        /// <summary>
        /// A null or empty id is rejected with a 400 ServiceException before any lookup. An id with
        /// no stored token returns null instead of throwing.
        /// </summary>
        public async Task<BlacklistTokenDTO> GetById(string id)
        {
            if (string.IsNullOrEmpty(id))
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);

            BlacklistToken blacklistToken = await BlacklistTokenRepository.GetById(id);

            if (blacklistToken != null)
                return await BlacklistTokenToBlacklistTokenDTO(blacklistToken);

            return null;
        }

        /// <summary>
        /// Uses the same guard as GetById. A null repository result yields null, while an empty
        /// list yields an empty DTO list.
        /// </summary>
        public async Task<List<BlacklistTokenDTO>> GetByApplicationUserId(string ApplicationUserId)
        {
            if (string.IsNullOrEmpty(ApplicationUserId))
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);

            List<BlacklistToken> blacklistToken = await BlacklistTokenRepository.GetByApplicationUserId(ApplicationUserId);

            if (blacklistToken != null)
                return await BlacklistTokenListToBlacklistTokenDTOList(blacklistToken);

            return null;
        }

        /// <summary>
        /// Looks the token string up among the stored tokens.
        /// </summary>
        public async Task<bool> TokenExist(string token)
        {
            return await BlacklistTokenRepository.TokenExist(token);
        }

        /// <summary>
        /// Mapper turns the Administrator request into a User model. The repository then does the
        /// blacklisting, and its int result is passed back unchanged.
        /// </summary>
        public async Task<int> ApplicationUserCurrentTokenToBlacklist(Administrator userDTO)
        {
            User user = Mapper.Map<User>(userDTO);

            return await BlacklistTokenRepository.ApplicationUserCurrentTokenToBlacklist(user);
        }

        /// <summary>
        /// Null input throws CommonException with PARAMETER_NULL. The DTO's Id is only used for the
        /// lookup and is never copied onto a new entity, so on a missed lookup the Id stays as the
        /// model initializes it.
        /// </summary>
        public async Task<BlacklistToken> BlacklistTokenDTOToBlacklistToken(BlacklistTokenDTO blacklistTokenDTO)
        {
            if (blacklistTokenDTO != null)
            {
                BlacklistToken blacklistToken = await BlacklistTokenRepository.GetById(blacklistTokenDTO.Id);

                if (blacklistToken == null)
                    blacklistToken = new BlacklistToken();

                blacklistToken.Token = blacklistTokenDTO.Token;
                blacklistToken.Expires = blacklistTokenDTO.Expires;
                blacklistToken.ApplicationUserId = blacklistTokenDTO.ApplicationUserId;

                return blacklistToken;
            }
            throw new CommonException(ErrorCodes.PARAMETER_NULL);
        }

        /// <summary>
        /// Copies the four fields directly. The method contains no await, so it completes
        /// synchronously despite its Task return type.
        /// </summary>
        public async Task<BlacklistTokenDTO> BlacklistTokenToBlacklistTokenDTO(BlacklistToken blacklistToken)
        {
            BlacklistTokenDTO blacklisttokenDTO = new()
            {
                Id = blacklistToken.Id,
                Token = blacklistToken.Token,
                Expires = blacklistToken.Expires,
                ApplicationUserId = blacklistToken.ApplicationUserId,
            };
            return blacklisttokenDTO;
        }

        /// <summary>
        /// Converts element by element in input order, so each DTO sits at the same position as its
        /// source model.
        /// </summary>
        public async Task<List<BlacklistTokenDTO>> BlacklistTokenListToBlacklistTokenDTOList(List<BlacklistToken> blacklistTokenList)
        {
            List<BlacklistTokenDTO> blacklistTokenDTOList = new();

            foreach (BlacklistToken blacklistToken in blacklistTokenList)
            {
                BlacklistTokenDTO blacklistTokenDTO = await BlacklistTokenToBlacklistTokenDTO(blacklistToken);
                blacklistTokenDTOList.Add(blacklistTokenDTO);
            }
            return blacklistTokenDTOList;
        }
    }
}
