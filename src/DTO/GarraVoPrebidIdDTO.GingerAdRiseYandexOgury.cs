/*
 * Stores each ad bidder's configuration as a raw JSON string and exposes it as a typed BidDTO
 * through a paired wrapper property. Reading a wrapper parses the stored string and builds a
 * BidDTO from its "bidder" and "params" members. Writing a wrapper serializes the given BidDTO
 * back into the string property, so the string is the only state the pair shares.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Biding.Database.DTO
{
    public partial class GarraVoPrebidIdDTO
    {
        /// <summary>
        /// Keeping the wrapper out of JSON means only the raw string form is written and read,
        /// under its mapped key.
        /// </summary>
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public BidDTO GingerAdObject
        {
            get
            {
                try
                {
                    // Null is coalesced to an empty string, which JObject.Parse rejects with a
                    // JsonReaderException, so the catch below returns null.
                    string json = JObject.Parse(this.GingerAdJObject ?? string.Empty).ToString();
                    if (!string.IsNullOrEmpty(json))
                    {
                        // The JSON is read again as a dynamic object so that "bidder" and "params"
                        // can be reached by name without a fixed class.
                        dynamic json_obj = JsonConvert.DeserializeObject(json);
                        // For example, {"bidder":"x","params":{"a":1}} yields Bidder "x" and
                        // Params as the compact string {"a":1}, since params is re-serialized with
                        // default formatting.
                        return new BidDTO
                        {
                            Bidder = json_obj.bidder,
                            Params = JsonConvert.SerializeObject(json_obj.@params)
                        };
                    }
                    else
                        return null;
                }
                catch (JsonReaderException)
                {
                    // Malformed stored JSON reads as "no bidder" rather than failing the caller.
                    return null;
                }
            }

            set
            {
                // The whole BidDTO is serialized with its own property names, replacing whatever
                // string was stored before.
                this.GingerAdJObject = JsonConvert.SerializeObject(value);
            }
        }


        /// <summary>
        /// The "Rise" key in serialized JSON maps to this raw string, which backs RiseObject.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Rise")]
        public string RiseJObject { get; set; }

        [Newtonsoft.Json.JsonIgnoreAttribute]
        public BidDTO RiseObject
        {
            get
            {
                try
                {
                    // Uses the same parse, null-on-failure and build steps as the GingerAd
                    // wrapper, applied to the Rise string.
                    string json = JObject.Parse(this.RiseJObject ?? string.Empty).ToString();
                    if (!string.IsNullOrEmpty(json))
                    {
                        dynamic json_obj = JsonConvert.DeserializeObject(json);
                        return new BidDTO
                        {
                            Bidder = json_obj.bidder,
                            Params = JsonConvert.SerializeObject(json_obj.@params)
                        };
                    }
                    else
                        return null;
                }
                catch (JsonReaderException)
                {
                    return null;
                }
            }

            set
            {
                this.RiseJObject = JsonConvert.SerializeObject(value);
            }
        }

        [Newtonsoft.Json.JsonProperty("Yandex")]
        public string YandexJObject { get; set; }

        [Newtonsoft.Json.JsonIgnoreAttribute]
        public BidDTO YandexObject
        {
            get
            {
                try
                {
                    // Same conversion as the other wrappers, applied to the Yandex string.
                    string json = JObject.Parse(this.YandexJObject ?? string.Empty).ToString();
                    if (!string.IsNullOrEmpty(json))
                    {
                        dynamic json_obj = JsonConvert.DeserializeObject(json);
                        return new BidDTO
                        {
                            Bidder = json_obj.bidder,
                            Params = JsonConvert.SerializeObject(json_obj.@params)
                        };
                    }
                    else
                        return null;
                }
                catch (JsonReaderException)
                {
                    return null;
                }
            }

            set
            {
                this.YandexJObject = JsonConvert.SerializeObject(value);
            }
        }

        [Newtonsoft.Json.JsonProperty("Ogury")]
        public string OguryJObject { get; set; }

        [Newtonsoft.Json.JsonIgnoreAttribute]
        public BidDTO OguryObject
        {
            get
            {
                try
                {
                    // Same conversion as the other wrappers, applied to the Ogury string.
                    string json = JObject.Parse(this.OguryJObject ?? string.Empty).ToString();
                    if (!string.IsNullOrEmpty(json))
                    {
                        dynamic json_obj = JsonConvert.DeserializeObject(json);
                        return new BidDTO
                        {
                            Bidder = json_obj.bidder,
                            Params = JsonConvert.SerializeObject(json_obj.@params)
                        };
                    }
                    else
                        return null;
                }
                catch (JsonReaderException)
                {
                    return null;
                }
            }

            set
            {
                this.OguryJObject = JsonConvert.SerializeObject(value);
            }
        }

        /// <summary>
        /// The "YieldOne" key maps to this raw string, which has no typed wrapper here, so callers
        /// handle its JSON directly.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("YieldOne")]
        public string YieldOneJObject { get; set; }

    }
}
