/*
 * Keeps each bidding partner's settings as raw JSON text in string properties, which Json.NET
 * reads and writes under keys such as "Criteo" or "E-Planning". Each string except Sovrn's is
 * paired with an ignored BidDTO view that is built on demand. Reading a view parses the stored
 * text, takes its lowercase bidder and params members and returns a new BidDTO, so edits to that
 * object are kept only if it is assigned back. Assigning a view replaces the stored text with the
 * serialized BidDTO.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Biding.Database.DTO
{
    public partial class GarraVoPrebidIdDTO
    {
        [JsonIgnore]
        public BidDTO SharethroughObject
        {
            get
            {
                try
                {
                    if (SharethroughJObject == null) return null;
                    // Empty or malformed text makes JObject.Parse throw JsonReaderException, which
                    // the catch below turns into null instead of failing the read.
                    string sharethroughJson = JObject.Parse(SharethroughJObject).ToString();
                    if (!string.IsNullOrEmpty(sharethroughJson))
                    {
                        // For example {"bidder":"sharethrough","params":{"pkey":"x"}} gives Bidder
                        // "sharethrough" and Params as the compact string {"pkey":"x"}, and a
                        // missing params member becomes the string "null".
                        dynamic sharethroughObj = JsonConvert.DeserializeObject(sharethroughJson);
                        return new BidDTO()
                        {
                            Bidder = sharethroughObj.bidder,
                            Params = JsonConvert.SerializeObject(sharethroughObj.@params)
                        };
                    }
                }
                catch (JsonReaderException)
                {

                    return null;
                }
                return null;
            }
            set
            {
                // The new text is the BidDTO as Json.NET serializes it, and the getter later reads
                // only its bidder and params members back.
                SharethroughJObject = JsonConvert.SerializeObject(value);
            }
        }
        /// <summary>
        /// Json.NET maps this text to the key "Adyoulike", and AdyoulikeObject below turns it into
        /// a BidDTO by the same steps as SharethroughObject.
        /// </summary>
        [JsonProperty("Adyoulike")]
        public string AdyoulikeJObject { get; set; }

        [JsonIgnore]
        public BidDTO AdyoulikeObject
        {
            get
            {
                try
                {
                    if (AdyoulikeJObject == null) return null;
                    string adyoulikeJson = JObject.Parse(AdyoulikeJObject).ToString();
                    if (!string.IsNullOrEmpty(adyoulikeJson))
                    {
                        dynamic adyoulikeObj = JsonConvert.DeserializeObject(adyoulikeJson);
                        return new BidDTO()
                        {
                            Bidder = adyoulikeObj.bidder,
                            Params = JsonConvert.SerializeObject(adyoulikeObj.@params)
                        };
                    }
                }
                catch (JsonReaderException)
                {

                    return null;
                }
                return null;
            }
            set
            {
                AdyoulikeJObject = JsonConvert.SerializeObject(value);
            }
        }

        /// <summary>
        /// The JSON key is "E-Planning" with a hyphen, not the property name, so incoming data must
        /// use that spelling.
        /// </summary>
        [JsonProperty("E-Planning")]
        public string EPlanningJObject { get; set; }
        [JsonIgnore]
        public BidDTO EPlanningObject
        {
            get
            {
                try
                {
                    if (EPlanningJObject == null) return null;
                    string ePlanningJson = JObject.Parse(EPlanningJObject).ToString();
                    if (!string.IsNullOrEmpty(ePlanningJson))
                    {
                        dynamic ePlanningObj = JsonConvert.DeserializeObject(ePlanningJson);
                        return new BidDTO()
                        {
                            Bidder = ePlanningObj.bidder,
                            Params = JsonConvert.SerializeObject(ePlanningObj.@params)
                        };
                    }
                }
                catch (JsonReaderException)
                {

                    return null;
                }
                return null;
            }
            set
            {
                EPlanningJObject = JsonConvert.SerializeObject(value);
            }
        }
        /// <summary>
        /// Stored under the key "Criteo" and read by CriteoObject in the same way as the other
        /// partners.
        /// </summary>
        [JsonProperty("Criteo")]
        public string CriteoJObject { get; set; }
        [JsonIgnore]
        public BidDTO CriteoObject
        {
            get
            {
                try
                {
                    if (CriteoJObject == null) return null;
                    string criteoJson = JObject.Parse(CriteoJObject).ToString();
                    if (!string.IsNullOrEmpty(criteoJson))
                    {
                        dynamic criteoObj = JsonConvert.DeserializeObject(criteoJson);
                        return new BidDTO()
                        {
                            Bidder = criteoObj.bidder,
                            Params = JsonConvert.SerializeObject(criteoObj.@params)
                        };
                    }
                }
                catch (JsonReaderException)
                {

                    return null;
                }
                return null;
            }
            set
            {
                CriteoJObject = JsonConvert.SerializeObject(value);
            }
        }
        /// <summary>
        /// Sovrn's settings stay only as raw JSON text, and no BidDTO view reads them.
        /// </summary>
        [JsonProperty("Sovrn")]
        public string SovrnJObject { get; set; }
    }

}
