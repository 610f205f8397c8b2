using Biding.Database.DTO;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    /// <summary>
    /// Reads daily statistics from the "stats" endpoint.
    /// </summary>
    public class GarraVoStatisticsService : GarraVoAPIService, IGarraVoStatisticsService, IGarraVoService
    {
        /// <summary >
        /// Get a site assigned advertising blocks
        /// </ summary >
        /// <param name="jour">Date of the day we search to have stats (Format Date(yyyy-MM-dd))</ param >
        /// <param name="siteId">(optional for all sites) An integer Id in order to retrieve the statistics of a site.</param>
        /// <returns>A ‘GarraVoStatisticsDTO[ ]’ if success, otherwise send a ‘GarraVoResponseDTO’ object if error</returns>
        public async Task<(List<GarraVoStatisticsDTO>, GarraVoResponseDTO)> Get(DateTime jour, string siteId = "")
        {
            Dictionary<string, string> dictionaryValue;
            HttpResponseMessage resultMessage;
            string resultValue;
            List<GarraVoStatisticsDTO> resultGarraVoStatisticsDTO = null;
            GarraVoResponseDTO resultGarraVoResponseDTO = null;

            dictionaryValue = new Dictionary<string, string>();
            // The date is always sent; only its day part is used, as yyyy-MM-dd. For example, 2:30
            // pm on 5 March 2021 becomes "2021-03-05".
            dictionaryValue.Add("date", jour.ToString("yyyy-MM-dd"));
            if (!string.IsNullOrEmpty(siteId))
                dictionaryValue.Add("siteId", siteId);

            resultMessage = await PostFormDataRequest("stats", dictionaryValue);
            resultValue = await resultMessage.Content.ReadAsStringAsync();
            // The body is parsed as a list first and as an error object on failure, so the caller
            // gets the list or the error, not both.
            try {
                resultGarraVoStatisticsDTO = JsonConvert.DeserializeObject<List<GarraVoStatisticsDTO>>(resultValue);
            }
            catch (JsonException) {
                resultGarraVoResponseDTO = JsonConvert.DeserializeObject<GarraVoResponseDTO>(resultValue);
            }
            return (resultGarraVoStatisticsDTO, resultGarraVoResponseDTO);
        }
    }
}
