/*
 * Maps AppNexus bidder parameters to and from JSON. The top-level AppNexusParamDTO holds flat
 * string settings plus three nested objects: User, Video and App. The JsonProperty attributes set
 * the JSON keys, so a C# property can be renamed without changing the wire format. Every leaf
 * value is a string, numeric-looking ones included, so any parsing is left to the caller.
 */
using Newtonsoft.Json;

namespace Biding.Database.DTO
{
    /// <summary>
    /// App-level block, reached through AppNexusParamDTO.App.
    /// </summary>
    public class AppNexusAppDTO
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        /// <summary>
        /// Underscored names keep the snake_case keys device_id and playback_method; those keys
        /// come from the attributes, not from the property names.
        /// </summary>
        [JsonProperty("device_id")]
        public string Device_id { get; set; }
        /// <summary>
        /// Geo is a single string here, not a nested object.
        /// </summary>
        [JsonProperty("geo")]
        public string Geo { get; set; }

    }

    /// <summary>
    /// Root parameter object; a null User, Video or App is serialized as null unless the serializer
    /// settings drop null values.
    /// </summary>
    public class AppNexusParamDTO
    {
        [JsonProperty("placementId")]
        public string PlacementId { get; set; }
        [JsonProperty("member")]
        public string Member { get; set; }
        /// <summary>
        /// The C# name PublisherID differs in case from its key; the JSON key is publisherId, set
        /// by the attribute.
        /// </summary>
        [JsonProperty("publisherId")]
        public string PublisherID { get; set; }
        [JsonProperty("frameworks")]
        public string Frameworks { get; set; }
        [JsonProperty("user")]
        public AppNexusUserDTO User { get; set; }

        [JsonProperty("usePaymentRule")]
        public string UsePaymentRule { get; set; }
        /// <summary>
        /// Keywords is one string, so any list format must already be encoded in it.
        /// </summary>
        [JsonProperty("keywords")]
        public string Keywords { get; set; }
        [JsonProperty("video")]
        public AppNexusVideoDTO Video { get; set; }
        [JsonProperty("app")]
        public AppNexusAppDTO App { get; set; }
        [JsonProperty("reserve")]
        public string Reserve { get; set; }
        [JsonProperty("position")]
        public string Position { get; set; }
        [JsonProperty("trafficSourceCode")]
        public string TrafficSourceCode { get; set; }
        [JsonProperty("supplyType")]
        public string SupplyType { get; set; }
        [JsonProperty("pubClick")]
        public string PubClick { get; set; }
        [JsonProperty("extInvCode")]
        public string ExtInvCode { get; set; }
        [JsonProperty("externalImpId")]
        public string ExternalImpId { get; set; }
    }
    /// <summary>
    /// User targeting block; Age and Dnt are strings too.
    /// </summary>
    public class AppNexusUserDTO
    {
        [JsonProperty("age")]
        public string Age { get; set; }
        [JsonProperty("externalUid")]
        public string ExternalUid { get; set; }
        [JsonProperty("segments")]
        public string Segments { get; set; }
        [JsonProperty("gender")]
        public string Gender { get; set; }
        [JsonProperty("dnt")]
        public string Dnt { get; set; }
        /// <summary>
        /// This property is lowercase, unlike its siblings; code that reads it must use that exact
        /// name.
        /// </summary>
        [JsonProperty("language")]
        public string language { get; set; }
    }
    /// <summary>
    /// Video settings; the durations and skip offset are strings, not numbers.
    /// </summary>
    public class AppNexusVideoDTO
    {
        [JsonProperty("minduration")]
        public string Minduration { get; set; }
        [JsonProperty("maxduration")]
        public string Maxduration { get; set; }
        [JsonProperty("context")]
        public string Context { get; set; }
        [JsonProperty("skippable")]
        public string Skippable { get; set; }
        [JsonProperty("skipoffset")]
        public string Skipoffset { get; set; }
        [JsonProperty("playback_method")]
        public string Playback_method { get; set; }
        /// <summary>
        /// Has the same frameworks key as the root object, but it is a separate value nested under
        /// video.
        /// </summary>
        [JsonProperty("frameworks")]
        public string Frameworks { get; set; }

    }
}
