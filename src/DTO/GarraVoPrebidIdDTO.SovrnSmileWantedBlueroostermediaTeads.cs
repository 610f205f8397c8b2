/*
 * Maps a set of bidder settings between raw JSON text and BidDTO objects. Each bidder has a string
 * property that is what actually gets serialized, under the JSON key in its JsonProperty
 * attribute. Each bidder except Adtelligent also has a paired JsonIgnore'd BidDTO property whose
 * getter parses that string on every read, and whose setter replaces the string. No parsed object
 * is cached, so changing a returned BidDTO does nothing until it is assigned back through the
 * setter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Biding.Database.DTO
{
    public partial class GarraVoPrebidIdDTO
    {
        /// <summary>
        /// JsonIgnore keeps the parsed view out of serialized output, so each bidder's settings are
        /// written only once, as its raw string.
        /// </summary>
        [JsonIgnore]
        public BidDTO SovrnObject
        {

            get
            {
                
             
                try
                {

                    // A null string means no bidder config, so the getter returns null and never
                    // reaches the parser.
                    if (SovrnJObject == null)
                        return null;
                    // JObject.Parse accepts only a JSON object. Malformed text or any other JSON
                    // value throws JsonReaderException, which the catch turns into a null result.
                    var json = JObject.Parse(SovrnJObject).ToString();

                    if (!string.IsNullOrEmpty(json))
                    {
                        // Reading through dynamic lets "bidder" and "params" be accessed by name.
                        // If a key is absent, the member read yields null rather than throwing.
                        dynamic js = JsonConvert.DeserializeObject(json);
                        var obj = new BidDTO()
                        {
                            Bidder =js.bidder,
                            Params = JsonConvert.SerializeObject(js.@params)
                        };
                        return obj;
                    }
                    return null;
                }
                catch (JsonReaderException)
                {
                    return null;
                }
            }
            set
            {
                // Assigning replaces the raw string with the serialized BidDTO, so the next read
                // of SovrnObject parses this new text.
                SovrnJObject = JsonConvert.SerializeObject(value);
            }
        }
        /// <summary>
        /// The key contains a space, so it is given explicitly rather than taken from the property
        /// name.
        /// </summary>
        [JsonProperty("Smile Wanted")]
        public string SmileWantedJObject { get; set; }
        [JsonIgnore]
        public BidDTO SmileWantedObject
        {

            get
            {

                try
                {

                    if (SmileWantedJObject == null)
                        return null;
                    // Same parse-or-null steps as SovrnObject, applied to the Smile Wanted string.
                    var json = JObject.Parse(SmileWantedJObject).ToString();

                    if (!string.IsNullOrEmpty(json))
                    {
                        dynamic js = JsonConvert.DeserializeObject(json);
                        var obj = new BidDTO()
                        {
                            Bidder = js.bidder,
                            Params = JsonConvert.SerializeObject(js.@params)
                        };
                        return obj;
                    }
                    return null;
                }
                catch (JsonReaderException)
                {
                    return null;
                }
            }
            set
            {
                SmileWantedJObject = JsonConvert.SerializeObject(value);
            }
        }
        [JsonProperty("Blueroostermedia")]
        public string BlueroostermediaJObject { get; set; }
        [JsonIgnore]
        public BidDTO BlueroostermediaObject
        {

            get
            {

                try
                {

                    if (BlueroostermediaJObject == null)
                        return null;
                    // Same parse-or-null steps as SovrnObject, applied to the Blueroostermedia
                    // string.
                    var json = JObject.Parse(BlueroostermediaJObject).ToString();

                    if (!string.IsNullOrEmpty(json))
                    {
                        dynamic js = JsonConvert.DeserializeObject(json);
                        var obj = new BidDTO()
                        {
                            Bidder = js.bidder,
                            Params = JsonConvert.SerializeObject(js.@params)
                        };
                        return obj;
                    }
                    return null;
                }
                catch (JsonReaderException)
                {
                    return null;
                }
            }
            set
            {
                BlueroostermediaJObject = JsonConvert.SerializeObject(value);
            }
        }

        [JsonProperty("Teads")]
        public string TeadsJObject { get; set; }
        [JsonIgnore]
        public BidDTO TeadsObject
        {

            get
            {

                try
                {

                    if (TeadsJObject == null)
                        return null;
                    // Same parse-or-null steps as SovrnObject, applied to the Teads string.
                    var json = JObject.Parse(TeadsJObject).ToString();

                    if (!string.IsNullOrEmpty(json))
                    {
                        dynamic js = JsonConvert.DeserializeObject(json);
                        var obj = new BidDTO()
                        {
                            Bidder = js.bidder,
                            Params = JsonConvert.SerializeObject(js.@params)
                        };
                        return obj;
                    }
                    return null;
                }
                catch (JsonReaderException)
                {
                    return null;
                }
            }
            set
            {
                TeadsJObject = JsonConvert.SerializeObject(value);
            }
        }
        /// <summary>
        /// Adtelligent has no paired BidDTO property here, so callers read and write its raw JSON
        /// text directly.
        /// </summary>
        [JsonProperty("Adtelligent")]
        public string AdtelligentJObject { get; set; }


    }
}
