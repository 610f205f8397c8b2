/*
 * Entity row holding, for one Day, a Rate for an ISOCode against a Base currency.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.Models
{
    public class Currency : Entity
    {
        public DateTime Day { get; set; }
        public string ISOCode { get; set; }
        public decimal Rate { get; set; }
        public string Base { get; set; }
    }
}
