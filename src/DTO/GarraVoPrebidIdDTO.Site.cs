using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Biding.Database.DTO
{
    /// <summary>
    /// One element of the partner prebidIDs answer: the site, its partner id and the format, then
    /// one raw JSON text per partner, declared in the other parts of this class.
    /// </summary>
    public partial class GarraVoPrebidIdDTO
    {
        [JsonProperty("site")]
        public string Site { get; set; }

        [JsonProperty("siteId")]
        public string SiteId { get; set; }

        [JsonProperty("format")]
        public string Format { get; set; }

        [JsonProperty("Onetag")]
        public string OnetagJObject { get; set; }

        /// <summary>
        /// Every partner view that is not null.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<BidDTO> BidDTOList => GetType().GetProperties()
            .Where(p => p.PropertyType == typeof(BidDTO))
            .Select(p => (BidDTO)p.GetValue(this))
            .Where(b => b != null)
            .ToList();
    }
}
