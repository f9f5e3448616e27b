/*
 * Deserialisation target for one entry of the spot currencies list. It holds the code, boolean
 * status flags for delisting, deposits, withdrawals and trading, and the fixed rate and chain kept
 * as raw strings.
 */
using System.Text.Json.Serialization;
using System.Text.Json;
using MITEVEX.Core.Utilities;


namespace MITEVEX.Engine.Exchanges.GateIO
{
    // https://www.gate.io/docs/developers/apiv4/en/#currencies
    internal class GateIO_Currency
    {
        /// <summary>
        /// UpdateCurrencies uses this value as its dictionary key. Entries repeating a code are
        /// dropped and logged.
        /// </summary>
        [JsonPropertyName("currency")]
        public string Currency { get; set; }
        [JsonPropertyName("delisted")]
        public bool Delisted { get; set; }
        [JsonPropertyName("withdraw_disabled")]
        public bool WithdrawDisabled { get; set; }
        [JsonPropertyName("withdraw_delayed")]
        public bool WithdrawDelayed { get; set; }
        [JsonPropertyName("deposit_disabled")]
        public bool DepositDisabled { get; set; }
        [JsonPropertyName("trade_disabled")]
        public bool TradeDisabled { get; set; }
        [JsonPropertyName("fixed_rate")]
        public string FixedRate { get; set; }
        [JsonPropertyName("chain")]
        public string Chain { get; set; }
    }
}
