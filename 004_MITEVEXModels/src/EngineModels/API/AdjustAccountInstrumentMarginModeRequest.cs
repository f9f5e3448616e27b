using Newtonsoft.Json;

namespace MITEVEX.Models.EngineModels.API
{
    /// <summary>
    /// Represents a request to adjust the margin mode for a specific account instrument.
    /// </summary>
    public class AdjustAccountInstrumentMarginModeRequest
    {
        /// <summary>
        /// Gets or sets the MITEVEX symbol of the instrument for which to adjust margin mode.
        /// </summary>
        [JsonProperty("symbolSW")]
        public string SymbolSW { get; set; }

        /// <summary>
        /// Gets or sets the new margin mode to set for the instrument.
        /// </summary>
        [JsonProperty("newMarginMode")]
        public MarginMode NewMarginMode { get; set; }
    }
}
