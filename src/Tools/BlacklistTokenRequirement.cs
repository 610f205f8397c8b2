/*
 * Empty marker requirement; BlacklistTokenHandler alone decides whether it is met.
 */
using Microsoft.AspNetCore.Authorization;

namespace Biding.Database.Tools
{
    public class BlacklistTokenRequirement : IAuthorizationRequirement
    {

    }
}
