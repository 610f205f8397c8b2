/*
 * Settings entity holding the dollar-to-euro and euro-to-dollar rates as two separate values, a
 * CMP string and a default margin percentage.
 */
namespace Biding.Database.Models
{
    public class Parameter : Entity
    {
        /// <summary>
        /// The two rates are stored independently; nothing here derives one from the other, so each
        /// must be kept up to date on its own.
        /// </summary>
        public decimal DollarToEuroExchangeRate { get; set; }
        public decimal EuroToDollarExchangeRate { get; set; }
        public string CMP { get; set; }
        public decimal DefaultMargePercentage { get; set; }
    }
}
