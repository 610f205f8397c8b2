namespace Biding.Database.DTO
{
    using Biding.Database.DTO;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Represents a Commercial that manage Publisher.
    /// </summary>
    public class CommercialPublisherDTO : DTO
    {
        /// <summary>
        /// Gets or sets the commercial company id.
        /// </summary>
        [ForeignKey("Commercial")]
        [Required]
        public string IdCommercial { get; set; }

        /// <summary>
        /// Gets or sets the publisher id.
        /// </summary>
        [ForeignKey("Publisher")]
        [Required]
        public string IdPublisher { get; set; }
    }
}
