/*
 * Holds a contact email and address, a version string and an Ext string as an Entity.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class SellerJSON : Entity
    {
        public string ContactEmail { get; set; }
        public string ContactAddress { get; set; }
        public string Version { get; set; }
        public string Ext { get; set; }
    }
}
