/*
 * Stores each bidder's configuration as a raw JSON string under a serialized property name, and
 * pairs most of these strings with an ignored property that turns the string into a BidDTO.
 * Reading a view property parses the stored string and copies its bidder and params members into a
 * new BidDTO. Writing a view property serializes the assigned BidDTO back into the same string.
 * RichAudienceJObject has only the string form.
 */
using Biding.Database.DTO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Biding.Database.DTO
{
    public partial class GarraVoPrebidIdDTO
    {
        /// <summary>
        /// Excluded from JSON so that only the backing string OnetagJObject is read or written when
        /// the DTO is serialized.
        /// </summary>
        [JsonIgnore]
        public BidDTO OnetagObject
        {
            get
            {
                try
                {
                    // A missing string gives no bid object rather than an exception.
                    if (OnetagJObject == null) return null;
                    // Parsing as a JObject makes malformed JSON fail here, where the catch below
                    // turns it into null.
                    string jsonObject = JObject.Parse(OnetagJObject).ToString();
                    if (!string.IsNullOrEmpty(jsonObject))
                    {
                        // The dynamic lookup reads the members named bidder and params. For
                        // {"bidder":"openx","params":{"unit":"1"}} it gives Bidder "openx" and
                        // Params as the string {"unit":"1"}. If params is absent, Params becomes
                        // the text "null".
                        dynamic json = JsonConvert.DeserializeObject(jsonObject);
                        return new BidDTO()
                        {
                            Bidder = json.bidder,
                            Params = JsonConvert.SerializeObject(json.@params)
                        };
                    }
                    return null;
                }
                catch (JsonReaderException)
                {
                    // A bad string makes the property read as null and does not stop serialization
                    // of the whole DTO.
                    return null;
                }
            }
            // The whole BidDTO is serialized into the string, and assigning null stores the text
            // "null" instead of clearing it.
            set => OnetagJObject = JsonConvert.SerializeObject(value);
        }

        /// <summary>
        /// The JSON key starts with a digit, so the C# name differs from the serialized key.
        /// </summary>
        [JsonProperty("152media")]
        public string Media152JObject { get; set; }

        [JsonIgnore]
        public BidDTO Media152Object
        {
            get
            {
                try
                {
                    if (Media152JObject == null) return null;
                    string jsonObject = JObject.Parse(Media152JObject).ToString();
                    if (!string.IsNullOrEmpty(jsonObject))
                    {
                        dynamic json = JsonConvert.DeserializeObject(jsonObject);
                        return new BidDTO()
                        {
                            Bidder = json.bidder,
                            Params = JsonConvert.SerializeObject(json.@params)
                        };
                    }
                    return null;
                }
                catch (JsonReaderException)
                {
                    return null;
                }
            }
            set => Media152JObject = JsonConvert.SerializeObject(value);
        }

        [JsonProperty("Index")]
        public string IndexJObject { get; set; }

        [JsonIgnore]
        public BidDTO IndexObject
        {
            get
            {
                try
                {
                    if (IndexJObject == null) return null;
                    string jsonObject = JObject.Parse(IndexJObject).ToString();
                    if (!string.IsNullOrEmpty(jsonObject))
                    {
                        dynamic json = JsonConvert.DeserializeObject(jsonObject);
                        return new BidDTO()
                        {
                            Bidder = json.bidder,
                            Params = JsonConvert.SerializeObject(json.@params)
                        };
                    }
                    return null;
                }
                catch (JsonReaderException)
                {
                    return null;
                }
            }
            set => IndexJObject = JsonConvert.SerializeObject(value);
        }

        [JsonProperty("OpenX")]
        public string OpenXJObject { get; set; }

        [JsonIgnore]
        public BidDTO OpenXObject
        {
            get
            {
                try
                {
                    if (OpenXJObject == null) return null;
                    string jsonObject = JObject.Parse(OpenXJObject).ToString();
                    if (!string.IsNullOrEmpty(jsonObject))
                    {
                        dynamic json = JsonConvert.DeserializeObject(jsonObject);
                        return new BidDTO()
                        {
                            Bidder = json.bidder,
                            Params = JsonConvert.SerializeObject(json.@params)
                        };
                    }
                    return null;
                }
                catch (JsonReaderException)
                {
                    return null;
                }
            }
            set => OpenXJObject = JsonConvert.SerializeObject(value);
        }

        /// <summary>
        /// Has no BidDTO view here, so this bidder's configuration is read and written only as raw
        /// JSON text.
        /// </summary>
        [JsonProperty("RichAudience")]
        public string RichAudienceJObject { get; set; }
    }
}
