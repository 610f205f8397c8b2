namespace Biding.Database.DTO
{
    using System;
    using Biding.Database.DTO;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Represents a DTO of the Revocation of JWT Tokens.
    /// </summary>
    public class BlacklistTokenDTO : DTO
    {
        /// <summary>
        /// Gets or sets the token.
        /// </summary>
        [Required]
        public string Token { get; set; }

        /// <summary>
        /// Gets or sets the token's expiration date.
        /// </summary>
        [Required]
        public DateTime? Expires { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the user to wich the token belongs.
        /// </summary>
        public string ApplicationUserId { get; set; }
    }
}
