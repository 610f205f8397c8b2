using Biding.Database.Models;
using Biding.Database.Repository;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using static Biding.Database.DTO.BidderDTO.Result;
using static Biding.Database.DTO.BidderParamDTO.Result;
using static Biding.Database.DTO.FormatBidderParamDTO.Result;
using static Biding.Database.DTO.FormatDTO.Result;
using static Biding.Database.DTO.SiteDTO.Result;
using static Biding.Database.DTO.SiteFormatDTO.Result;
using Newtonsoft.Json;
using Biding.Database.DTO;

namespace Biding.Database.Service
{
    /// <summary>
    /// Reads prebid parameters from the "prebidIDs" endpoint. It uses the base class headers and
    /// error handling.
    /// </summary>
    public class GarraVoPrebidIdService: GarraVoAPIService, IGarraVoPrebidIdService, IGarraVoService
    {
        /// <summary >
        /// Get a list with all GarraVoPrebidIds
        /// </ summary >
        /// <param name="siteId">(optional for all sites) An integer Id in order to retrieve a list of all created prebid params of a site.</param>
        /// <returns>a list of ‘GarraVoPrebidIdDTO[ ]’ objects if success, otherwise send a ‘GarraVoResponseDTO’ object if error</returns>
        public async Task<(List<GarraVoPrebidIdDTO>, GarraVoResponseDTO)> Get(string siteId = "") {
            Dictionary<string, string> dictionaryValue;
            HttpResponseMessage resultMessage;
            string resultValue;
            List<GarraVoPrebidIdDTO> resultGarraVoPrebidIdDTO = null;
            GarraVoResponseDTO resultGarraVoResponseDTO = null;

            dictionaryValue = new Dictionary<string, string>();

            // An empty siteId leaves the form empty, so the API returns parameters for all sites.
            if (!string.IsNullOrEmpty(siteId))
                dictionaryValue.Add("siteId", siteId);

            resultMessage = await PostFormDataRequest("prebidIDs", dictionaryValue);

            resultValue = await resultMessage.Content.ReadAsStringAsync();
            // A success body is a JSON array. Any other shape makes the list parse throw, and the
            // body is then read as a single response object.
            try {
                resultGarraVoPrebidIdDTO = JsonConvert.DeserializeObject<List<GarraVoPrebidIdDTO>>(resultValue);
            }
            catch (JsonException) {
                resultGarraVoResponseDTO = JsonConvert.DeserializeObject<GarraVoResponseDTO>(resultValue);

            }
            // Exactly one tuple item is set when the body parses. Both are null when the body is
            // JSON null or empty.
            return (resultGarraVoPrebidIdDTO, resultGarraVoResponseDTO);
        }

    }
}
