namespace Biding.Database.DTO
{
    using Biding.Database.DTO;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Represents AlertDTO.
    /// </summary>
    public class AlertDTO : DTO
    {
        /// <summary>
        /// Gets or sets message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the id entity concerned.
        /// </summary>
        public string IdEntity { get; set; }

        /// <summary>
        /// Gets or sets the name entity concerned.
        /// </summary>
        public string NameEntity { get; set; }

        /// <summary>
        /// Gets or sets the code message.
        /// </summary>
        public string Code { get; set; }
    }
}
