namespace MITEVEX.Engine.Exchanges.Binance
{
    using MITEVEX.Core.Utilities;
    using MITEVEX.Models;
    using MITEVEX.Models.EngineModels;
    using System.Text.Json.Serialization;

    public class Binance_USDT_PriceTicker : Binance_Ticker_Base
    {
        [JsonPropertyName("price")]
        public decimal Price { get; set; }
        [JsonPropertyName("time")]
        [JsonInclude]
        private long _time { get; set; }
        /// <summary>
        /// Computed from the millisecond value on every read; nothing is cached.
        /// </summary>
        public DateTime Time => TimeUtils.DateTimeFromMilliseconds(_time);

        public InstrumentKind InstrumentKind
        {
            get
            {
                if (string.IsNullOrEmpty(Symbol))
                    return InstrumentKind.None;

                // This is an ordinal, case-sensitive match. "ETHUSD_PERP" counts as perpetual, as does
                // a symbol with no underscore such as "BTCUSDT"; any other non-empty symbol, including
                // one with lowercase "perp", falls through to expiring.
                if (Symbol.Contains("PERP") || !Symbol.Contains('_'))
                    return InstrumentKind.Perp;

                return InstrumentKind.Future;
            }
        }

        public override string ToString()
        {
            return $"{Symbol}, {Price}";
        }


        
    }


    
}
