using System;

namespace Biding.Database.DTO
{
    /// <summary>
    /// One row of the partner statistics: revenue and views of a partner on a site and format.
    /// </summary>
    public class GarraVoStatisticsDTO
    {
        public DateTime Date { get; set; }
        public string SiteId { get; set; }
        public string Url { get; set; }
        public string Partner { get; set; }
        public string Format { get; set; }
        public int Views { get; set; }
        public decimal Total { get; set; }
        public string VisibilityAppnexus { get; set; }
        public string VisibilityGoogle { get; set; }
    }
}
