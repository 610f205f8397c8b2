using System;
using System.ComponentModel.DataAnnotations.Schema;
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
        /// <summary>
        /// Read in memory only; not mapped, so it stays null unless set.
        /// </summary>
        [NotMapped]
        public Bidder Bidder { get; set; }
    }
}
