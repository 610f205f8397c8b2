/*
 * Tracks a prospective site: its name, required domain of up to 253 characters, prospect status
 * id, last mail date, notes, the linked user's id with a separate user name string, and the
 * contact's first name, last name and means of contact.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class SiteProspect : Entity
    {
        public string Name { get; set; }
        [Required]
        [Column(TypeName = "varchar(253)")]
        public string Domain { get; set; }
        public string IdSiteProspectStatus { get; set; }
        /// <summary>
        /// LastMail is not nullable, so a prospect never mailed holds DateTime.MinValue unless set.
        /// </summary>
        public DateTime LastMail { get; set; }
        [Column(TypeName = "Text")]
        public string Informations { get; set; }
        [ForeignKey("User")]
        public string IdUser { get; set; }
        public string UserName { get; set; }
        public string ContactFirstName { get; set; }
        public string ContactLastName { get; set; }
        public string ContactMeans { get; set; }
    }
}
