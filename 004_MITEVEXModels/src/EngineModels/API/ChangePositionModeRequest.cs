using Newtonsoft.Json;

namespace MITEVEX.Models.EngineModels.API
{
    /// <summary>
    /// Represents a request to change the trading mode for a specific instrument.
    /// </summary>
    public class ChangePositionModeRequest
    {
        /// <summary>
        /// Gets or sets the MITEVEX symbol of the instrument for which to change the trading mode.
        /// </summary>
        [JsonProperty("symbolSW")]
        public string SymbolSW { get; set; }

        /// <summary>
        /// Gets or sets the new trading mode to apply to the instrument.
        /// </summary>
        [JsonProperty("newPositionMode")]
        public PositionMode NewPositionMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the trading mode change should apply to all instruments of the same kind on the exchange.
        /// </summary>
        [JsonProperty("exchangeInstrumentKindWide")]
        public bool ExchangeInstrumentKindWide { get; set; }
    }
}
