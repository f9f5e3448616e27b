using Newtonsoft.Json;

namespace MITEVEX.Models.EngineModels.API
{
    /// <summary>
    /// Represents a request to transfer margin for a specific trading position.
    /// </summary>
    public class TransferPositionMarginRequest
    {
        /// <summary>
        /// Gets or sets the unique identifier of the position for which to transfer margin.
        /// </summary>
        [JsonProperty("positionId")]
        public string PositionId { get; set; }

        /// <summary>
        /// Gets or sets the amount of margin to transfer for the position.
        /// </summary>
        [JsonProperty("amount")]
        public decimal Amount { get; set; }
    }
}
