/*
 * Entity row for a contact person. It holds first and last names of up to 100 characters, a date
 * of birth, three email slots of up to 200 characters, three phone slots of up to 30, and a
 * contact type key.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class Contact : Entity
    {
        [Column(TypeName = "varchar(100)")]
        public string Firstname { get; set; }
        [Column(TypeName = "varchar(100)")]
        public string Lastname { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so an unset value is stored as DateTime.MinValue.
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

        [ForeignKey("ContactType")]
        public string IdContactType { get; set; }
    }
}
