/*
 * Describes a contact person with up to three e-mail addresses and three phone numbers and a link
 * to a contact type. The Column attributes set database column types for schema mapping; they do
 * not validate input.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.DTO
{
    public class ContactDTO : DTO
    {
        /// <summary>
        /// A varchar column type also caps what the database column holds, for example 100
        /// characters here, but nothing in this class checks lengths.
        /// </summary>
        [Column(TypeName = "varchar(100)")]
        public string Firstname { get; set; }
        [Column(TypeName = "varchar(100)")]
        public string Lastname { get; set; }
        /// <summary>
        /// DateOfBirth is non-nullable, so an unknown birth date is stored as DateTime.MinValue.
        /// </summary>
        public DateTime DateOfBirth { get; set; }
        [Column(TypeName = "varchar(200)")]
        public string Mail1 { get; set; }
        [Column(TypeName = "varchar(200)")]
        public string Mail2 { get; set; }
        [Column(TypeName = "varchar(200)")]
        public string Mail3 { get; set; }
        [Column(TypeName = "varchar(30)")]
        public string Phone1 { get; set; }
        [Column(TypeName = "varchar(30)")]
        public string Phone2 { get; set; }
        [Column(TypeName = "varchar(30)")]
        public string Phone3 { get; set; }

        /// <summary>
        /// ForeignKey names ContactType as the navigation this key belongs to.
        /// </summary>
        [ForeignKey("ContactType")]
        public string IdContactType { get; set; }

        public ContactDTO() : base()
        {

        }
    }
}
