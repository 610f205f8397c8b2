/*
 * Exposes per-bidder settings that are stored as raw JSON strings as typed BidDTO views. Each
 * bidder has a string property that is the only form serialized, plus an ignored object property
 * over it. The getter parses the stored string as a JSON object and copies its bidder and params
 * into a new BidDTO. The setter serializes a BidDTO back into that string.
 */
using Biding.Database.DTO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Biding.Database.DTO
{
    public partial class GarraVoPrebidIdDTO
    {
        #region Missena

        /// <summary>
        /// Ignored so that only the stored string reaches serialized output and the same data is
        /// not written twice.
        /// </summary>
        [JsonIgnore]
        public BidDTO? MissenaObject
        {
            // Example: a stored value of {"bidder":"missena","params":{"id":7}} yields Bidder
            // "missena" and Params as the string {"id":7}.
            get
            {

                string j = "";

                try
                {
                    // A null string leaves j empty, so the getter falls through and returns null.
                    if (MissenaJObject != null)
                    {
                        // Parsing as a JObject also checks that the text is a JSON object; empty
                        // text, arrays or the literal null throw JsonReaderException.
                        j = JObject.Parse(MissenaJObject!).ToString();
                    }


                    if (!string.IsNullOrEmpty(j))
                    {
                        // Dynamic access on Json.NET objects yields null for absent keys, so a
                        // missing params is serialized as the text null.
                        dynamic o = JsonConvert.DeserializeObject(j);
                        return new BidDTO()
                        {
                            Bidder = o!.bidder,
                            Params = JsonConvert.SerializeObject(o!.@params)
                        };
                    }

                }
                catch (JsonReaderException jex)
                {
                    // Malformed or non-object JSON gives no bid rather than an error.
                    return null;
                }


                return null;


            }
            // Assigning null stores the text null, which the getter then turns back into null.
            set
            {
                MissenaJObject = JsonConvert.SerializeObject(value);
            }
        }
        #endregion

        #region Vidoomy

        /// <summary>
        /// Maps this string to the "Vidoomy" key in serialized JSON.
        /// </summary>
        [JsonProperty("Vidoomy")]
        public string VidoomyJObject { get; set; }
        [JsonIgnore]
        public BidDTO? VidoomyObject
        {
            // Works like the Missena getter, reading VidoomyJObject instead.
            get
            {
                string j = "";

                try
                {
                    if (VidoomyJObject != null)
                    {
                        j = JObject.Parse(VidoomyJObject).ToString();
                    }


                    if (!string.IsNullOrEmpty(j))
                    {
                        dynamic o = JsonConvert.DeserializeObject(j);
                        return new BidDTO()
                        {
                            Bidder = o!.bidder,
                            Params = JsonConvert.SerializeObject(o!.@params)
                        };
                    }

                }
                catch (JsonReaderException jex)
                {
                    return null;
                }

                return null;
            }
            set
            {
                VidoomyJObject = JsonConvert.SerializeObject(value);
            }
        }
        #endregion

        #region 33Across

        /// <summary>
        /// The JSON key starts with digits, so the C# property name differs from it.
        /// </summary>
        [JsonProperty("33Across")]

        public string TroisTroisAcrossJObject { get; set; }
        [JsonIgnore]
        public BidDTO? TroisTroisAcrossObject
        {
            get
            {
                string j = "";

                try
                {
                    if (TroisTroisAcrossJObject != null)
                    {
                        j = JObject.Parse(TroisTroisAcrossJObject).ToString();
                    }


                    if (!string.IsNullOrEmpty(j))
                    {
                        dynamic o = JsonConvert.DeserializeObject(j);
                        return new BidDTO()
                        {
                            Bidder = o!.bidder,
                            Params = JsonConvert.SerializeObject(o!.@params)
                        };
                    }

                }
                catch (JsonReaderException jex)
                {
                    return null;
                }

                return null;
            }
            set
            {
                TroisTroisAcrossJObject = JsonConvert.SerializeObject(value);
            }
        }
        #endregion

        #region Gumgum

        /// <summary>
        /// Starts as null despite being declared non-nullable, so the getter returns null until a
        /// value is set.
        /// </summary>
        [JsonProperty("gumgum")]
        public string GumgumJObject { get; set; } = null!;
        [JsonIgnore]
        public BidDTO? GumgumObject
        {
            get
            {

                string j = "";

                try
                {
                    if (GumgumJObject != null)
                    {
                        j = JObject.Parse(GumgumJObject).ToString();

                    }

                    if (!string.IsNullOrEmpty(j))
                    {
                        dynamic o = JsonConvert.DeserializeObject(j);
                        return new BidDTO()
                        {
                            Bidder = o!.bidder,
                            Params = JsonConvert.SerializeObject(o!.@params)
                        };
                    }

                }
                catch (JsonReaderException jex)
                {
                    return null;
                }



                return null;
            }
            // The stored text mirrors whatever BidDTO's own serialization produces.
            set
            {
                GumgumJObject = JsonConvert.SerializeObject(value);
            }
        }
        #endregion

        /// <summary>
        /// Kept only as raw JSON, with no typed BidDTO view.
        /// </summary>
        [JsonProperty("GingerAd")]
        public string GingerAdJObject { get; set; }

    }
}
