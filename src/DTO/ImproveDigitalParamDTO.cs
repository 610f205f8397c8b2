/*
 * Maps Improve Digital bidder parameters to JSON. Size is the only nested object, and every other
 * value, including the bid floor, is a string.
 */
using Newtonsoft.Json;

namespace Biding.Database.DTO
{
    public class ImproveDigitalParamDTO
    {
        [JsonProperty("placementId")]
        public string PlacementId { get; set; }
        [JsonProperty("publisherId")]
        public string PublisherId { get; set; }
        [JsonProperty("placementKey")]
        public string PlacementKey { get; set; }
        [JsonProperty("keyValues")]
        public string KeyValues { get; set; }
        /// <summary>
        /// Size is serialized as an object with W and H keys.
        /// </summary>
        [JsonProperty("size")]
        public ImproveDigitalSizeDTO Size { get; set; }
        /// <summary>
        /// BidFloor is a string, and its currency is given separately in BidFloorCur.
        /// </summary>
        [JsonProperty("bidFloor")]
        public string BidFloor { get; set; }
        [JsonProperty("bidFloorCur")]
        public string BidFloorCur { get; set; }
    }

    public class ImproveDigitalSizeDTO
    {
        /// <summary>
        /// The keys are written as uppercase W and H; on reading, Newtonsoft falls back to
        /// case-insensitive matching, so lowercase keys still bind.
        /// </summary>
        [JsonProperty("W")]
        public string Width { get; set; }
        [JsonProperty("H")]
        public string Height { get; set; }
    }
}
