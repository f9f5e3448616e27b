using Newtonsoft.Json;

namespace MITEVEX.Models.EngineModels.API
{
    /// <summary>
    /// Represents a request to adjust the margin mode for a specific trading position.
    /// </summary>
    public class AdjustPositionMarginModeRequest
    {
        /// <summary>
        /// Gets or sets the unique identifier of the position to adjust margin mode for.
        /// </summary>
        [JsonProperty("positionId")]
        public string PositionId { get; set; }

        /// <summary>
        /// Gets or sets the new margin mode to set for the position.
        /// </summary>
        [JsonProperty("newMarginMode")]
        public MarginMode NewMarginMode { get; set; }
    }
}
