/*
 * Authorization handler that fails its requirement when the request's bearer token is found by the
 * blacklist repository, and succeeds otherwise. It reads the Authorization header from the current
 * HTTP context, removes the "Bearer " text, and waits synchronously for the repository lookup.
 */
using Biding.Database.Repository;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.Net.Http.Headers;
using System;
using System.Threading.Tasks;

namespace Biding.Database.Tools
{
    public class BlacklistTokenHandler : AuthorizationHandler<BlacklistTokenRequirement>
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        private IBlacklistTokenRepository BlacklistTokenRepository;

        public BlacklistTokenHandler(IHttpContextAccessor httpContextAccessor, IBlacklistTokenRepository blacklistTokenRepository)
        {
            _httpContextAccessor = httpContextAccessor ?? throw new ArgumentNullException(nameof(httpContextAccessor));
            BlacklistTokenRepository = blacklistTokenRepository;
        }

        protected override Task HandleRequirementAsync(AuthorizationHandlerContext context, BlacklistTokenRequirement requirement)
        {
            var authorizationHeader = _httpContextAccessor.HttpContext.Request.Headers[HeaderNames.Authorization].ToString();
            var token = authorizationHeader.Replace("Bearer ", "");

            // Fail makes the whole authorization fail even if other handlers succeed, so a
            // blacklisted token is refused by any policy that includes this requirement.
            if (!BlacklistTokenRepository.IsBlacklistToken(token).Result)
                context.Succeed(requirement);
            else
                context.Fail();
           
            return Task.CompletedTask;
        }
    }
}
