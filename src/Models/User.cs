using System;
using Microsoft.AspNetCore.Identity;

namespace Biding.Database.Models
{
    /// <summary>
    /// Identity user holding a current token and its optional expiry.
    /// </summary>
    public class User : IdentityUser
    {
        public string CurrentToken { get; set; }
        public DateTime? CurrentTokenExpires { get; set; }
    }
}
