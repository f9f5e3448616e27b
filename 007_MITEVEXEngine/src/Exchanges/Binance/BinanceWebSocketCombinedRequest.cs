/*
 * SET_PROPERTY request that switches a Binance socket to combined-stream mode, with its JSON
 * written by hand.
 */
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Binance
{
    public class BinanceWebSocketCombinedRequest: MITEVEX.Engine.Exchanges.Sockets.BosSocketRequestBase
    {
        public BinanceWebSocketCombinedRequest(MITEVEX.Engine.Exchanges.Sockets.BosSocketRequestType requestType) : base(requestType)
        {
        }

        /// <summary>
        /// Excluded from serialization because Json is built by hand; the number is inserted as-is,
        /// so Id 5 gives "id": 5.
        /// </summary>
        [JsonIgnore]
        public uint Id { get; set; }

        public override string Json => @"{""method"": ""SET_PROPERTY"",
                                        ""params"":
                                        [
                                        ""combined"",
                                        true
                                        ],
                                        ""id"": " +$"{Id}" + @"
                                        }";

    }
}
