using Newtonsoft.Json;

namespace MITEVEX.Models.EngineModels.API
{
    /// <summary>
    /// Represents a request to adjust the leverage for a specific account instrument.
    /// </summary>
    public class AdjustAccountInstrumentLeverageRequest
    {
        /// <summary>
        /// Gets or sets the MITEVEX symbol of the instrument for which to adjust leverage.
        /// </summary>
        [JsonProperty("symbolSW")]
        public string SymbolSW { get; set; }

        /// <summary>
        /// Gets or sets the new leverage value to set for the instrument.
        /// </summary>
        [JsonProperty("leverage")]
        public decimal Leverage { get; set; }
    }
}
