/*
 * Carries one ad unit as JSON under lowercase keys, with its sizes and bids held as raw strings.
 */
using Newtonsoft.Json;

namespace Biding.Database.DTO
{
    public class AdUnitDTO
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("sizes")]
        public string Sizes { get; set; }

        [JsonProperty("bids")]
        public string Bids { get; set; }
    }
}
