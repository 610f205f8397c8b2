/*
 * Pairs a bidder name with its parameters, which are kept as one opaque string rather than a typed
 * object.
 */
using Newtonsoft.Json;

namespace Biding.Database.DTO
{
    public class BidDTO
    {
        [JsonProperty("bidder")]
        public string Bidder { get; set; }
        [JsonProperty("params")]
        public string Params { get; set; }
    }
}
