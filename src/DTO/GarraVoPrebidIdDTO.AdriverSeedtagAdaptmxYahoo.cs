/*
 * Keeps each bidder's settings as a raw JSON string and offers a BidDTO view of it that is rebuilt
 * on every read rather than cached. Each getter parses the stored text, reads its bidder and
 * params members, and turns params back into a JSON string. Each setter serializes the whole
 * BidDTO back into the string. The string form and the object form therefore share one backing
 * value, and only the string properties are written by the JSON serializer.
 */
using Biding.Database.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Biding.Database.DTO
{
    public partial class GarraVoPrebidIdDTO
    {
        /// <summary>
        /// Kept out of serialization so that only the string holding this bidder's JSON is written,
        /// not a second object copy of it.
        /// </summary>
        [JsonIgnore]
        public BidDTO AdriverObject {
            get
            {
                try
                {
                    // Parsing first rejects text that is not a JSON object, so malformed text
                    // lands in the catch and yields null. Only JsonReaderException is caught; a
                    // null string is checked before parsing and also yields null.
                    if (AdriverJObject == null) return null;
                    var text = JObject.Parse(AdriverJObject).ToString();
                    if (!string.IsNullOrEmpty(text))
                    {
                        // Read as dynamic so that a missing member comes back as null instead of
                        // throwing; a missing bidder gives a null Bidder.
                        dynamic dataObject = JsonConvert.DeserializeObject(text);
                        // For example, stored text {"bidder":"x","params":{"id":5}} gives Bidder
                        // "x" and Params {"id":5} as a compact string, whatever the original
                        // spacing was.
                        return new BidDTO
                        {
                            Bidder = dataObject.bidder,
                            Params = JsonConvert.SerializeObject(dataObject.@params)
                        };
                    }

                    return null;
                }
                catch (JsonReaderException)
                {
                    return null;
                }
                
            }
            // Assigning null stores the text "null", which the getter then rejects as not being an
            // object, so it reads back as null.
            set
            {
                AdriverJObject = JsonConvert.SerializeObject(value);
            }
        }
        /// <summary>
        /// Serialized under the bidder's own name, so the JSON key differs from the property name.
        /// </summary>
        [JsonProperty("Seedtag")]
        public string SeedtagJObject
        {
            get;
            set;
        }
        /// <summary>
        /// Follows the same parse and rebuild steps as AdriverObject, working on SeedtagJObject.
        /// </summary>
        [JsonIgnore]
        public BidDTO SeedtagObject
        {
            get
            {
                try
                {
                    if (SeedtagJObject == null) return null;
                    // Text that is a JSON array or a bare value also throws here and ends up as
                    // null.
                    var text = JObject.Parse(SeedtagJObject).ToString();
                    if (!string.IsNullOrEmpty(text))
                    {
                        dynamic dataObject = JsonConvert.DeserializeObject(text);
                        return new BidDTO
                        {
                            Bidder = dataObject.bidder,
                            Params = JsonConvert.SerializeObject(dataObject.@params)
                        };
                    }

                    return null;
                }
                catch (JsonReaderException)
                {
                    return null;
                }
                
            }
            // Replaces any earlier Seedtag text in full; no fields are merged.
            set
            {
                SeedtagJObject = JsonConvert.SerializeObject(value);
            }
        }
        /// <summary>
        /// Serialized under the key Adaptmx and read back into a BidDTO by AdaptmxObject.
        /// </summary>
        [JsonProperty("Adaptmx")]
        public string AdaptmxJObject
        {
            get;
            set;
        }
        [JsonIgnore]
        public BidDTO AdaptmxObject
        {
            get
            {
                try
                {
                    // A null string returns early, because JObject.Parse would not accept it.
                    if (AdaptmxJObject == null) return null;
                    var text = JObject.Parse(AdaptmxJObject).ToString();
                    if (!string.IsNullOrEmpty(text))
                    {
                        dynamic dataObject = JsonConvert.DeserializeObject(text);
                        return new BidDTO
                        {
                            Bidder = dataObject.bidder,
                            Params = JsonConvert.SerializeObject(dataObject.@params)
                        };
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
                // Any value written here, null included, becomes valid JSON text.
                AdaptmxJObject = JsonConvert.SerializeObject(value);
            }
        }
        /// <summary>
        /// Serialized under the key Yahoo and read back into a BidDTO by YahooObject.
        /// </summary>
        [JsonProperty("Yahoo")]
        public string YahooJObject
        {
            get;
            set;
        }
        /// <summary>
        /// Reads the Yahoo string the same way, so the same inputs give the same null results.
        /// </summary>
        [JsonIgnore]
        public BidDTO YahooObject
        {
            get
            {
                try
                {
                    if (YahooJObject == null) return null;
                    var text = JObject.Parse(YahooJObject).ToString();
                    if (!string.IsNullOrEmpty(text))
                    {
                        dynamic dataObject = JsonConvert.DeserializeObject(text);
                        return new BidDTO
                        {
                            Bidder = dataObject.bidder,
                            Params = JsonConvert.SerializeObject(dataObject.@params)
                        };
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
                YahooJObject = JsonConvert.SerializeObject(value);
            }
        }

        /// <summary>
        /// Serialized under Missena and kept only as raw text.
        /// </summary>
        [JsonProperty("Missena")]
        public string MissenaJObject { get; set; }
    }
}
