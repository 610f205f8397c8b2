using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    /// <summary>
    /// Join entity linking a user to a publisher; both ids are required.
    /// </summary>
    public class UserPublisher : Entity
    {
        [ForeignKey("User")]
        [Required]
        public string IdUser { get; set; }
        [ForeignKey("Publisher")]
        [Required]
        public string IdPublisher { get; set; }
    }
}
