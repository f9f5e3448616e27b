/*
 * Public Bitget socket for derivative market data that needs no login. Each method maps a data
 * kind to a Bitget channel and forwards to the shared Subscribe with the caller's instrument type
 * and symbol, marking the subscription as not private. Candle intervals ending in "min" are
 * rewritten to end in "m" before the channel name is built.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public class DerivativePublicBitgetBosSocket : BitgetBosSocketBase
    {
        protected override bool NeedsAuthentication()
        {
            return false;
        }

        /// <summary>
        /// Live and test endpoints differ only by host; which one is used is decided outside this
        /// class.
        /// </summary>
        public override string WsUrlLive { get; } = "wss://ws.bitget.com/v2/ws/public";
        public override string WsUrlTest { get; } = "wss://wspap.bitget.com/v2/ws/public";

        public DerivativePublicBitgetBosSocket(Func<string, string, string, Task> messageHandler,
                                                ApiKey key,
                                             ILogger logger,
                                      string name,
                                      string description,
                           ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel) : base(messageHandler,
                                                key,
                                             logger,
                                      name,
                                      description,
                           exchangeServicePackage, sWFunnel)
        {
            // Tuning values read by the base class; this class only sets them.
            SendDelay = 250;
            MaximumMessageProcessDelay = 20000;
        }

        public async Task SubscribeToTickers(SWSubscribeType subscribeType, string symbol, string instrumentType)
        {
            await Subscribe(subscribeType, instrumentType, "ticker", false, symbol);
        }

        public async Task SubscribeToOrderBook(SWSubscribeType subscribeType, string symbolExchange, string instrumentType)
        {
            await Subscribe(subscribeType, instrumentType, "books", false, symbolExchange);
        }

        public async Task SubscribeToTradeFeed(SWSubscribeType subscribeType, string symbol, string instrumentType)
        {
            await Subscribe(subscribeType, instrumentType, "trade", false, symbol);
        }

        public async Task SubscribeToCandles(SWSubscribeType subscribeType, string symbol, string instrumentType, string interval)
        {
            // The channel name is "candle" followed by the normalised interval, so "5min" becomes
            // "candle5m".
            await Subscribe(subscribeType, instrumentType, "candle" + NormalizeCandleInterval(interval), false, symbol);
        }

        /// <summary>
        /// A case-insensitive suffix check drops the last three characters. "15MIN" gives "15m",
        /// "1h" and "1m" pass through unchanged, and a bare "min" becomes "m".
        /// </summary>
        private string NormalizeCandleInterval(string interval)
        {
            if (interval.EndsWith("min", StringComparison.OrdinalIgnoreCase))
                return interval.Substring(0, interval.Length - 3) + "m";
            return interval;
        }

    }
}
