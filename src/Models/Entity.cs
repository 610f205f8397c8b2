/*
 * Abstract base class giving each derived model a string key generated on insert, required
 * creation and modification dates, and the ids of the users who created and last modified the row.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public abstract class Entity
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public string Id { get; set; }
        [Required]
        public DateTime CreationDate { get; set; }
        [Required]
        public DateTime ModificationDate { get; set; }

        /// <summary>
        /// Both user ids point at User; nothing in this class sets them or the dates.
        /// </summary>
        [ForeignKey("User")]
        public string CreationIdUser { get; set; }

        [ForeignKey("User")]
        public string ModificationIdUser { get; set; }

        /// <summary>
        /// Shallow copy of the entity; related objects are shared, not copied.
        /// </summary>
        public T Clone<T>() where T : Entity => (T)MemberwiseClone();
    }
}
