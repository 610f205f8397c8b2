/*
 * Holds raw JSON strings for several bidder entries on a partial DTO and exposes four of them as
 * typed BidDTO views. Each string property is what gets serialized under its JSON name, while the
 * matching Object property is marked JsonIgnore and converts on every access. Reading parses the
 * stored string as a JSON object and copies its bidder and params into a new BidDTO. Writing
 * replaces the stored string with the whole BidDTO serialized. Nothing is cached, so each get
 * returns a fresh instance.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Biding.Database.DTO
{
    public partial class GarraVoPrebidIdDTO
    {
        /// <summary>
        /// Ignored so that only the string form is written, and the bidder appears once in the
        /// serialized output.
        /// </summary>
        [JsonIgnore]
        public BidDTO RichAudienceObject
        {
            get
            {
                try
                {
                    if (RichAudienceJObject == null) return null;
                    // The text must be a JSON object; malformed text raises JsonReaderException,
                    // which is caught below and yields null instead of throwing from a getter.
                    var tmp = JObject.Parse(RichAudienceJObject).ToString();
                    if (!string.IsNullOrEmpty(tmp))
                    {
                        dynamic data = JsonConvert.DeserializeObject(tmp);
                        var res = new BidDTO();
                        // Dynamic member lookup returns null when the bidder key is absent, so
                        // Bidder can end up null without an error.
                        res.Bidder = data.bidder;
                        // Params keeps the params value as JSON text, so
                        // `{"bidder":"x","params":{"id":1}}` gives Bidder "x" and Params
                        // `{"id":1}`.
                        res.Params = JsonConvert.SerializeObject(data.@params);
                        return res;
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
                // Stores the whole BidDTO as JSON, so a later get re-reads only the bidder and
                // params keys from that text.
                RichAudienceJObject = JsonConvert.SerializeObject(value);
            }
        }
        /// <summary>
        /// The attribute name sets the JSON key under which the raw string is stored.
        /// </summary>
        [JsonProperty("Between")]
        public string BetweenJObject { get; set; }
        [JsonIgnore]
        public BidDTO BetweenObject
        {
            get
            {
                try
                {
                    // A null string means no entry is set, and the getter returns null rather than
                    // an empty BidDTO.
                    if (BetweenJObject == null) return null;
                    var tmp = JObject.Parse(BetweenJObject).ToString();
                    if (!string.IsNullOrEmpty(tmp))
                    {
                        dynamic data = JsonConvert.DeserializeObject(tmp);
                        var res = new BidDTO();
                        res.Bidder = data.bidder;
                        res.Params = JsonConvert.SerializeObject(data.@params);
                        return res;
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
                // Assigning a value overwrites the previous raw JSON completely; no fields are
                // merged.
                BetweenJObject = JsonConvert.SerializeObject(value);
            }
        }

        [JsonProperty("Adagio")]
        public string AdagioJObject { get; set; }
        [JsonIgnore]
        public BidDTO AdagioObject
        {
            get
            {
                try
                {
                    if (AdagioJObject == null) return null;
                    var tmp = JObject.Parse(AdagioJObject).ToString();
                    if (!string.IsNullOrEmpty(tmp))
                    {
                        dynamic data = JsonConvert.DeserializeObject(tmp);
                        var res = new BidDTO();
                        res.Bidder = data.bidder;
                        res.Params = JsonConvert.SerializeObject(data.@params);
                        return res;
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
                AdagioJObject = JsonConvert.SerializeObject(value);
            }
        }

        [JsonProperty("TripleLift")]
        public string TripleLiftJObject { get; set; }
        [JsonIgnore]
        public BidDTO TripleLiftObject
        {
            get
            {
                try
                {
                    if (TripleLiftJObject == null) return null;
                    var tmp = JObject.Parse(TripleLiftJObject).ToString();
                    if (!string.IsNullOrEmpty(tmp))
                    {
                        dynamic data = JsonConvert.DeserializeObject(tmp);
                        var res = new BidDTO();
                        res.Bidder = data.bidder;
                        res.Params = JsonConvert.SerializeObject(data.@params);
                        return res;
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
                TripleLiftJObject = JsonConvert.SerializeObject(value);
            }
        }

        /// <summary>
        /// This entry is kept only as raw JSON text, with no BidDTO view in this part of the class.
        /// </summary>
        [JsonProperty("Sharethrough")]
        public string SharethroughJObject { get; set; }
    }
}
