/*
 * Holds the criteria for an ad display query: a begin and end date, flags to group by site, format
 * or day, optional site, format and publisher ids, Position and Slice values, and archive flags.
 */
using System;

namespace Biding.Database.Models
{
    public class AdDisplayFilter
    {
        public DateTime BeginDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public bool GroupBySite { get; set; }
        public bool GroupByFormat { get; set; }
        public bool GroupByDay { get; set; }
        public string IdSite { get; set; }
        public string IdFormat { get; set; }
        public string IdPublisher { get; set; }
        public int Position { get; set; }
        public int Slice { get; set; }
        /// <summary>
        /// Archived and NotArchived are separate flags, so both can be set or both cleared; nothing
        /// here makes them exclusive.
        /// </summary>
        public bool Archived { get; set; }
        public bool NotArchived { get; set; }
    }
}
