/*
 * Entity row recording a token string with its expiry and a user id.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Biding.Database.Models
{
    public class BlacklistToken : Entity
    {
        [Required]
        public string Token { get; set; }
        /// <summary>
        /// Required makes a null Expires fail validation despite the nullable type.
        /// </summary>
        [Required]
        public DateTime? Expires { get; set; }
        public string ApplicationUserId { get; set; } // foreign key
    }
}
