/*
 * Binance spot market-data socket. Each public subscribe method chooses a stream suffix and the
 * event name its messages carry, then passes both to SubscribeToStream in the base class. The base
 * class builds the stream name, the requests and the registration. Incoming messages go through
 * the base class's processing to the delegate given at construction.
 */
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges.Binance
{
    public class BinanceSpotMarketDataBosSocket : BinanceBosSocketBase
    {
        #region Class Properties

        public override string WsUrlTest => "wss://fstream.binance.com/ws";

        public override string WsUrlLive => "wss://stream.binance.com:9443/ws";

        /// <summary>
        /// Event type name carried by trade messages, stored on trade subscriptions so their
        /// messages are counted.
        /// </summary>
        public string TradeFeedSubscriptionReturnName = "trade";

        #endregion

        #region Class Construction

        public BinanceSpotMarketDataBosSocket(MITEVEX.Engine.Credentials.ApiKey key, MITEVEX.Models.Interfaces.ILogger logger, System.Func<string, string, Task> messageProcessor, ServicePackages.ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel)
            : base(key, logger, messageProcessor, "Binance Spot Market Stream BosSocket", "Binance Spot Market Stream BosSocket", exchangeServicePackage, sWFunnel)
        {
            this.SendDelay = 250;
        }

        #endregion

        #region Public Methods     

        /// <summary>
        /// Sends a SET_PROPERTY request for combined mode, taking the next id by incrementing the
        /// shared request counter directly.
        /// </summary>
        private async Task ChangeToCombinedStream()
        {
            var cr = new BinanceWebSocketCombinedRequest(MITEVEX.Engine.Exchanges.Sockets.BosSocketRequestType.None);
            cr.Id = ++_webSocketRequestId;

            await Send(cr);
        }

        public async Task SubscribeToAllSymbolMiniPriceTickers(SWSubscribeType subscribeType)
        {
            // Uses an empty symbol, so the stream name is "!miniTicker@arr" and array messages
            // with their empty symbol are counted against this subscription.
            await SubscribeToStream(subscribeType, "", "!miniTicker@arr", MiniTickerSubscriptionReturnName);
        }

        public async Task SubscribeToSpot24HrTickerStream(SWSubscribeType subscribeType, string exchangeSymbol)
        {
            await SubscribeToStream(subscribeType, exchangeSymbol, "@ticker", TwentyFourHoursTickerSubscriptionReturnName);
        }

        public async Task SubscribeToSpotTrades(SWSubscribeType subscribeType, string exchangeSymbol)
        {
            await SubscribeToStream(subscribeType, exchangeSymbol, "@trade", TradeFeedSubscriptionReturnName);
        }

        public async Task SubscribeToSpotKline(SWSubscribeType subscribeType, string exchangeSymbol, string interval)
        {
            // The interval is appended to the suffix, so "BTCUSDT" with "1m" subscribes to
            // "btcusdt@kline_1m".
            await SubscribeToStream(subscribeType, exchangeSymbol, "@kline_" + interval, KlineSubscriptionReturnName);
        }

        public async Task SubscribeToSpotDiffDepthOrderBook(SWSubscribeType subscribeType, string exchangeSymbol)
        {
            // Uses the "@depth@100ms" suffix; its messages carry the "depthUpdate" event name.
            await SubscribeToStream(subscribeType, exchangeSymbol, "@depth@100ms", OrderBookSubscriptionReturnName);
        }

        #endregion
    }
}
