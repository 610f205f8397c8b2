/*
 * Describes one seller entry: seller id, name, domain, comment and Ext text, a SellerTypeEnum
 * type, and confidential and passthrough markers held as int rather than bool.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Biding.Database.Enumerations;

namespace Biding.Database.Models
{
    public class SellersSellerJSON : Entity
    {
        public string SellerId { get; set; }
        public int IsConfidential { get; set; }
        public SellerTypeEnum SellerType { get; set; }
        public int IsPassthrough { get; set; }
        public string Name { get; set; }
        public string Domain { get; set; }
        public string Comment { get; set; }
        public string Ext { get; set; }
    }
}
