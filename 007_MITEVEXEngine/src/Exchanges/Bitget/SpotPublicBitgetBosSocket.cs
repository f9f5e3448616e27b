/*
 * Public Bitget socket for spot market data that needs no login. Each method maps a data kind to a
 * channel name and subscribes with the instrument type fixed to "SPOT", so ids look like
 * "ticker|SPOT|BTCUSDT". The symbol is passed through unchanged and the subscription is marked as
 * not private.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public class SpotPublicBitgetBosSocket : BitgetBosSocketBase
    {
        protected override bool NeedsAuthentication()
        {
            return false;
        }

        /// <summary>
        /// Same public endpoints as the derivative public socket.
        /// </summary>
        public override string WsUrlLive { get; } = "wss://ws.bitget.com/v2/ws/public";
        public override string WsUrlTest { get; } = "wss://wspap.bitget.com/v2/ws/public";

        public SpotPublicBitgetBosSocket(Func<string, string, string, Task> messageHandler,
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
            // Same tuning values as the derivative public socket, read by the base class.
            SendDelay = 250;
            MaximumMessageProcessDelay = 20000;
        }

        public async Task SubscribeToTickers(SWSubscribeType subscribeType, string symbol)
        {
            await Subscribe(subscribeType, "SPOT", "ticker", false, symbol);
        }

        public async Task SubscribeToOrderBook(SWSubscribeType subscribeType, string symbolExchange)
        {
            await Subscribe(subscribeType, "SPOT", "books", false, symbolExchange);
        }

        public async Task SubscribeToTradeFeed(SWSubscribeType subscribeType, string symbol)
        {
            await Subscribe(subscribeType, "SPOT", "trade", false, symbol);
        }

        public async Task SubscribeToCandles(SWSubscribeType subscribeType, string symbol, string interval)
        {
            // Unlike the derivative socket, the interval is appended as given, so callers pass the
            // exact text that should follow "candle"; "1min" here yields "candle1min", not
            // "candle1m".
            await Subscribe(subscribeType, "SPOT", "candle" + interval, false, symbol);
        }
    }
}
