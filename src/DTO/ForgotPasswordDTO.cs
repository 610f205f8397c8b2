/*
 * Input for a password reset request; both fields must be present, and Email must also look like
 * an address.
 */
using System.ComponentModel.DataAnnotations;

namespace Biding.Database.DTO
{
    public class ForgotPasswordDTO
    {
        [Required]
        [EmailAddress]
        public string Email { get; set; }
        /// <summary>
        /// ClientURI is required, but nothing here checks that it is a valid URI.
        /// </summary>
        [Required]
        public string ClientURI { get; set; }
    }
}
