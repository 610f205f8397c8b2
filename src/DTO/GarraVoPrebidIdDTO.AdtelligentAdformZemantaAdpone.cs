/*
 * Exposes each bidder's settings, stored on this partial DTO as raw JSON strings, as typed BidDTO
 * objects. Each typed property is hidden from Json.NET and reads or writes its paired string
 * property, which is what gets serialized under the bidder's name. The getter parses the string
 * and copies its bidder field and re-serialized params field into a new BidDTO. Malformed JSON
 * yields null instead of throwing. The setter stores the whole BidDTO back as JSON text.
 */
using Newtonsoft.Json;

namespace Biding.Database.DTO
{
    public partial class GarraVoPrebidIdDTO
    {
        /// <summary>
        /// JsonIgnore keeps this computed view out of serialized output, so only the string form
        /// round-trips.
        /// </summary>
        [JsonIgnore]
        public BidDTO AdtelligentObject
        {
            get
            {
                try
                {
                    if (AdtelligentJObject == null) return null;
                    var jsonObject = Newtonsoft.Json.Linq.JObject.Parse(AdtelligentJObject);
                    // A parsed JObject prints at least "{}", so this check lets an empty object
                    // through; "{}" then yields Bidder null and Params "null".
                    if (!string.IsNullOrEmpty(jsonObject.ToString()))
                    {
                        // Dynamic member access reads the lower-case keys; for
                        // {"bidder":"x","params":{"id":1}} it gives Bidder "x" and Params
                        // "{\"id\":1}".
                        dynamic json = JsonConvert.DeserializeObject(jsonObject.ToString());
                        return new BidDTO()
                        {
                            Bidder = json.bidder,
                            Params = JsonConvert.SerializeObject(json.@params)
                        };
                    }
                }
                catch(JsonReaderException e)
                {
                    // Unparsable text returns null, the same as an unset string, so callers cannot
                    // tell the two apart.
                    return null;
                }
                return null;
            }
            set
            {
                // Assigning null stores the text "null", not a null reference, so the getter's
                // null shortcut is skipped.
                AdtelligentJObject = JsonConvert.SerializeObject(value);
            }
        }

        /// <summary>
        /// Serialized under the JSON name "Adform"; AdformObject below is its parsed view.
        /// </summary>
        [JsonProperty("Adform")]
        public string AdformJObject { get; set; }

        [JsonIgnore]
        public BidDTO AdformObject
        {
            get
            {
                try
                {
                    if (AdformJObject == null) return null;
                    var jsonObject = Newtonsoft.Json.Linq.JObject.Parse(AdformJObject);
                    if (!string.IsNullOrEmpty(jsonObject.ToString()))
                    {
                        dynamic json = JsonConvert.DeserializeObject(jsonObject.ToString());
                        return new BidDTO()
                        {
                            Bidder = json.bidder,
                            Params = JsonConvert.SerializeObject(json.@params)
                        };
                    }
                }
                catch (JsonReaderException e)
                {
                    return null;
                }
                return null;
            }
            set
            {
                // Same round trip as the Adtelligent setter.
                AdformJObject = JsonConvert.SerializeObject(value);
            }
        }

        /// <summary>
        /// Raw JSON for the Zemanta bidder, read through ZemantaObject.
        /// </summary>
        [JsonProperty("Zemanta")]
        public string ZemantaJObject { get; set; }

        [JsonIgnore]
        public BidDTO ZemantaObject
        {
            get
            {
                try
                {
                    if (ZemantaJObject == null) return null;
                    var jsonObject = Newtonsoft.Json.Linq.JObject.Parse(ZemantaJObject);
                    if (!string.IsNullOrEmpty(jsonObject.ToString()))
                    {
                        dynamic json = JsonConvert.DeserializeObject(jsonObject.ToString());
                        return new BidDTO()
                        {
                            Bidder = json.bidder,
                            Params = JsonConvert.SerializeObject(json.@params)
                        };
                    }
                }
                catch (JsonReaderException e)
                {
                    return null;
                }
                return null;
            }
            set
            {
                ZemantaJObject = JsonConvert.SerializeObject(value);
            }
        }

        /// <summary>
        /// Raw JSON for the Adpone bidder, read through AdponeObject.
        /// </summary>
        [JsonProperty("Adpone")]
        public string AdponeJObject { get; set; }

        [JsonIgnore]
        public BidDTO AdponeObject
        {
            get
            {
                try
                {
                    if (AdponeJObject == null) return null;
                    var jsonObject = Newtonsoft.Json.Linq.JObject.Parse(AdponeJObject);
                    if (!string.IsNullOrEmpty(jsonObject.ToString()))
                    {
                        dynamic json = JsonConvert.DeserializeObject(jsonObject.ToString());
                        return new BidDTO()
                        {
                            Bidder = json.bidder,
                            Params = JsonConvert.SerializeObject(json.@params)
                        };
                    }
                }
                catch (JsonReaderException e)
                {
                    return null;
                }
                return null;
            }
            set
            {
                AdponeJObject = JsonConvert.SerializeObject(value);
            }
        }

        /// <summary>
        /// Otm has only this raw string here, with no typed view in this part.
        /// </summary>
        [JsonProperty("Otm")]
        public string OtmJObject { get; set; }

    }
}
