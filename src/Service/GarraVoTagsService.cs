/*
 * Calls the "tags" endpoint through the inherited GetRequest and reads the body as a string. The
 * body is parsed as a tag list, or as a GarraVoResponseDTO when the list parse fails.
 */
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Biding.Database.DTO;
using Newtonsoft.Json;

namespace Biding.Database.Service
{
    public class GarraVoTagsService : GarraVoAPIService, IGarraVoTagsService
    {
        public async Task<(List<GarraVoTagsDTO> garraVoTagsDTO, GarraVoResponseDTO garraVoResponseDTO)> Get()
        {
            var response = await GetRequest("tags");
            var test = await  response.Content.ReadAsStringAsync();

            List<GarraVoTagsDTO> tags = null;
            GarraVoResponseDTO responseDTO = null;

            // At most one tuple slot is filled. A body that is not a tag list throws JsonException
            // and is reparsed as GarraVoResponseDTO, and that second parse is not guarded.
            try
            {
                tags = JsonConvert.DeserializeObject<List<GarraVoTagsDTO>>(test);
            }
            catch (JsonException)
            {
                responseDTO = JsonConvert.DeserializeObject<GarraVoResponseDTO>(test);
            }

            return (tags, responseDTO);
        }
    }
}
