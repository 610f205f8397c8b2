/*
 * Holds bidder settings as raw JSON strings, each serialized under its own name, and for four
 * bidders offers a typed BidDTO view that is rebuilt on every read and written back as JSON on
 * assignment. All four getters follow one path: a null string gives null, the text is parsed as a
 * JSON object, and the bidder field plus a re-serialized params field fill a new BidDTO. Text that
 * is not a JSON object gives null rather than an exception, because JsonReaderException is caught.
 * The typed views carry JsonIgnore, so only the string forms reach serialized output.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Biding.Database.DTO
{
    public partial class GarraVoPrebidIdDTO
    {
        /// <summary>
        /// Получение и запись Строки в ДТО объект
        /// </summary>
        [JsonIgnore]
        public BidDTO OtmObject
        {
            get
            {
                try
                {
                    // JObject.Parse both checks that the text is a JSON object and normalises it.
                    // A null stored string gives null before parsing.
                    if (OtmJObject == null) return null;
                    string otmJson = JObject.Parse(OtmJObject).ToString();
                    if (!string.IsNullOrEmpty(otmJson))
                    {
                        // The dynamic result is a JObject, so a missing member reads as null
                        // rather than throwing; for example, {"bidder":"x"} yields Bidder "x" and
                        // Params equal to the text "null".
                        dynamic otmObj = JsonConvert.DeserializeObject(otmJson);
                        // Params is re-serialized without indentation, so an indented {"a": 1} in
                        // storage comes out as {"a":1}.
                        return new BidDTO
                        {
                            Bidder = otmObj.bidder,
                            Params = JsonConvert.SerializeObject(otmObj.@params)
                        };
                    }
                    return null;
                }
                catch (JsonReaderException ex)
                {
                    // Only reader errors are swallowed here; any other exception, such as one
                    // raised while assigning the dynamic values, still reaches the caller.
                    return null;
                }
            }
            set
            {
                // Assigning null stores the text "null", which JObject.Parse rejects, so the
                // getter then reads the value back as null.
                OtmJObject = JsonConvert.SerializeObject(value);
            }
        }
        /// <summary>
        /// Emx Digital
        /// </summary>
        [JsonProperty("Emx Digital")]
        public string EmxDigitalJObject { get; set; }
        /// <summary>
        /// Получение и запись Строки в ДТО объект
        /// </summary>
        [JsonIgnore]
        public BidDTO EmxDigitalObject
        {
            get
            {
                try
                {
                    // Empty or whitespace text is not screened here; it fails in JObject.Parse and
                    // ends in the catch as null.
                    if (EmxDigitalJObject == null) return null;
                    string emxDigitalJson = JObject.Parse(EmxDigitalJObject).ToString();
                    if (!string.IsNullOrEmpty(emxDigitalJson))
                    {
                        dynamic emxDigitalObj = JsonConvert.DeserializeObject(emxDigitalJson);
                        return new BidDTO
                        {
                            Bidder = emxDigitalObj.bidder,
                            Params = JsonConvert.SerializeObject(emxDigitalObj.@params)
                        };
                    }
                    return null;
                }
                catch (JsonReaderException ex)
                {
                    return null;
                }
            }
            set
            {
                EmxDigitalJObject = JsonConvert.SerializeObject(value);
            }
        }
        /// <summary>
        /// Rtbhouse
        /// </summary>
        [JsonProperty("Rtbhouse")]
        public string RtbhouseJObject { get; set; }
        /// <summary>
        /// Получение и запись Строки в ДТО объект
        /// </summary>
        [JsonIgnore]
        public BidDTO RtbhouseObject
        {
            get
            {
                try
                {
                    if (RtbhouseJObject == null) return null;
                    // A JSON array such as [1] is also rejected by JObject.Parse, so only
                    // object-shaped text ever produces a BidDTO.
                    string rtbhouseJson = JObject.Parse(RtbhouseJObject).ToString();
                    if (!string.IsNullOrEmpty(rtbhouseJson))
                    {
                        dynamic rtbhouseObj = JsonConvert.DeserializeObject(rtbhouseJson);
                        return new BidDTO
                        {
                            Bidder = rtbhouseObj.bidder,
                            Params = JsonConvert.SerializeObject(rtbhouseObj.@params)
                        };
                    }
                    return null;
                }
                catch (JsonReaderException ex)
                {
                    return null;
                }
            }
            set
            {
                RtbhouseJObject = JsonConvert.SerializeObject(value);
            }
        }
        /// <summary>
        /// Nobid
        /// </summary>
        [JsonProperty("Nobid")]
        public string NobidJObject { get; set; }
        /// <summary>
        /// Получение и запись Строки в ДТО объект
        /// </summary>
        [JsonIgnore]
        public BidDTO NobidObject
        {
            get
            {
                try
                {
                    if (NobidJObject == null) return null;
                    // Each read parses the stored text again, so changes to a returned BidDTO do
                    // not alter NobidJObject until the object is assigned back.
                    string nobidJson = JObject.Parse(NobidJObject).ToString();
                    if (!string.IsNullOrEmpty(nobidJson))
                    {
                        dynamic nobidObj = JsonConvert.DeserializeObject(nobidJson);
                        return new BidDTO
                        {
                            Bidder = nobidObj.bidder,
                            Params = JsonConvert.SerializeObject(nobidObj.@params)
                        };
                    }
                    return null;
                }
                catch (JsonReaderException ex)
                {
                    return null;
                }
            }
            set
            {
                // The whole BidDTO is stored as JSON, so the stored text uses BidDTO's own
                // serialized member names, which the getter then reads as bidder and params.
                NobidJObject = JsonConvert.SerializeObject(value);
            }
        }
        /// <summary>
        /// Adriver
        /// </summary>
        [JsonProperty("Adriver")]
        public string AdriverJObject { get; set; }
    }
}
