/*
 * Exposes two JSON text fields as BidDTO objects, keeping only the text form in serialized JSON.
 * Each getter parses the stored string, builds a BidDTO from its "bidder" and "params" keys, and
 * returns null on a null string or unreadable JSON. Each setter serializes the given BidDTO back
 * into that string.
 */
using System;
using Newtonsoft;
namespace Biding.Database.DTO
{
    public partial class GarraVoPrebidIdDTO
    {
        [Newtonsoft.Json.JsonIgnore]
        public BidDTO YieldOneObject
        {
            get 
            {
                try
                {
                    if (YieldOneJObject == null)
                    {
                        return null;
                    }
                    // Parsing as a JObject rejects anything that is not a JSON object, so text
                    // such as "[1]" or "null" throws JsonReaderException and ends up in the catch.
                    var json = Newtonsoft.Json.Linq.JObject.Parse(YieldOneJObject).ToString();
                    if(!String.IsNullOrEmpty(json))
                    {
                        dynamic jsonObj = Newtonsoft.Json.JsonConvert.DeserializeObject(json);
                        // Params holds the "params" value re-serialized as a JSON string, so when
                        // that key is absent Params becomes the text "null".
                        return new BidDTO()
                        {
                           Bidder = jsonObj.bidder,
                           Params = Newtonsoft.Json.JsonConvert.SerializeObject(jsonObj.@params)
                        };
                        
                    }
                    else 
                    {
                        return null;
                    }
                    
                }
                catch(Newtonsoft.Json.JsonReaderException ex)
                {
                    // Only reader errors are caught here; any other exception from parsing or
                    // mapping reaches the caller.
                    return null;
                }
            }
            set 
            {
               // A null value is stored as the text "null", which the getter turns back into null
               // through the catch.
               YieldOneJObject =  Newtonsoft.Json.JsonConvert.SerializeObject(value);
            }
        }
        
        /// <summary>
        /// The raw string is serialized under the key "Opera", while the object view below is
        /// ignored by the serializer.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("Opera")]
        public string OperaJObject { get; set; }
        
        [Newtonsoft.Json.JsonIgnore]
        public BidDTO OperaObject
        {
            get 
            {
                try
                {
                    if (OperaJObject == null)
                    {
                        return null;
                    }
                    // Same rule as YieldOneObject: non-object JSON throws and yields null.
                    var json = Newtonsoft.Json.Linq.JObject.Parse(OperaJObject).ToString();
                    if(!String.IsNullOrEmpty(json))
                    {
                        dynamic jsonObj = Newtonsoft.Json.JsonConvert.DeserializeObject(json);
                        return new BidDTO()
                        {
                           Bidder = jsonObj.bidder,
                           Params = Newtonsoft.Json.JsonConvert.SerializeObject(jsonObj.@params)
                        };
                        
                    }
                    else 
                    {
                        return null;
                    }
                    
                }
                catch(Newtonsoft.Json.JsonReaderException ex)
                {
                    return null;
                }
            }
            set 
            {
               // As with YieldOneObject, assigning null stores "null", which reads back as null.
               OperaJObject =  Newtonsoft.Json.JsonConvert.SerializeObject(value);
            }
        }
    }
}
