using Newtonsoft.Json;

namespace MITEVEX.Models.EngineModels.API
{
    /// <summary>
    /// Represents a request to adjust the leverage for a specific trading position.
    /// </summary>
    public class AdjustPositionLeverageRequest
    {
        /// <summary>
        /// Gets or sets the unique identifier of the position to adjust leverage for.
        /// </summary>
        [JsonProperty("positionId")]
        public string PositionId { get; set; }

        /// <summary>
        /// Gets or sets the new leverage value to set for the position.
        /// </summary>
        [JsonProperty("leverage")]
        public decimal Leverage { get; set; }
    }
}
