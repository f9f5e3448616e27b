/*
 * Exchange-info payload: timezone, server time, filters and the spot symbol list, plus a separate
 * server-time shape.
 */
using MITEVEX.WebService.Models;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public class Bitget_ExchangeInfo
    {
        [JsonPropertyName("timezone")]
        public string Timezone { get; set; }

        [JsonPropertyName("serverTime")]
        public long ServerTime { get; set; }

        /// <summary>
        /// Typed as object, so the filters are kept without a fixed shape.
        /// </summary>
        [JsonPropertyName("exchangeFilters")]
        public object ExchangeFilters { get; set; }

        [JsonPropertyName("symbols")]
        public List<Bitget_Spot_Symbol> Symbols { get; set; } = new List<Bitget_Spot_Symbol>();
    }

    /// <summary>
    /// Unlike Bitget_Server_Time, ServerTime here is not nullable and reads as 0 when missing.
    /// </summary>
    public class Bitget_Server_Timer
    {
        [JsonPropertyName("serverTime")]
        public long ServerTime { get; set; }
    }
}
