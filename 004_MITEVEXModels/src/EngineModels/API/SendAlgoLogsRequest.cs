/*
 * Request body carrying a user-written description under the JSON name userDescription.
 */
using Newtonsoft.Json;

namespace MITEVEX.Models.EngineModels.API
{
    public record SendAlgoLogsRequest
    {
        [JsonProperty("userDescription")]
        public string UserDescription { get; set; }
    }
}
