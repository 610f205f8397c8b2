namespace Biding.Database.DTO
{
    using Biding.Database.DTO;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Advertiser bidder join table.
    /// </summary>
    public class AdvertiserBidderDTO : DTO
    {
        /// <summary>
        /// Gets or sets the bidder id.
        /// </summary>
        [ForeignKey("Bidder")]
        [Required]
        public string IdBidder { get; set; }

        /// <summary>
        /// Gets or sets the advertiser id.
        /// </summary>
        [ForeignKey("Advertiser"), Required]
        public string IdAdvertiser { get; set; }
    }
}
