using System;

namespace Biding.Database.Models
{
    /// <summary>
    /// Filter for advertiser adjustment percentages between two dates, narrowed by site,
    /// advertiser, publisher or bidder.
    /// </summary>
    public class AdvertiserAdjustementPercentageFilter
    {
        public DateTime BeginDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public string IdSite { get; set; }
        public string IdAdvertiser { get; set; }
        public string IdPublisher { get; set; }
        public string IdBidder { get; set; }
        public DateTime SelectedDay { get; set; }
        /// <summary>
        /// Advertiser DSP ids to keep or to leave out, publisher and site ids to leave out.
        /// </summary>
        public List<string> IdDSPAdvertiser { get; set; }
        public List<string> IdDSPAdvertiserDisable { get; set; }
        public List<string> IDAPubDisable { get; set; }
        public List<string> IDSitesDisable { get; set; }
        /// <summary>
        /// Row range to return; -1 in either returns every row.
        /// </summary>
        public int from { get; set; }
        public int to { get; set; }
    }
}
