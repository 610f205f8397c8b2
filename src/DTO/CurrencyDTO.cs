/*
 * Holds one exchange rate for one currency on one day. Only the Administrator role has request and
 * result shapes.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Biding.Database.DTO
{
    public class CurrencyDTO : DTO
    {
        public CurrencyDTO() : base()
        {

        }

        public struct Request
        {
            public class Administrator : DTO
            {
                /// <summary>
                /// Day and ISOCode together identify the rate; a DateTime keeps its time part, so
                /// lookups by day should compare dates only.
                /// </summary>
                public DateTime Day { get; set; }
                public string ISOCode { get; set; }
                /// <summary>
                /// Rate is decimal, which avoids binary floating-point rounding in conversions.
                /// </summary>
                public decimal Rate { get; set; }
            }
        }

        public struct Result
        {
            public class Administrator : DTO
            {
                public DateTime Day { get; set; }
                public string ISOCode { get; set; }
                public decimal Rate { get; set; }
            }
        }
    }
}
