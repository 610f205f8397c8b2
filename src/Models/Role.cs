/*
 * An ASP.NET Core Identity role that adds nothing to IdentityRole; RoleConstants builds its
 * instances.
 */
using Microsoft.AspNetCore.Identity;

namespace Biding.Database.Models
{
    public class Role : IdentityRole
    {
    }
}
