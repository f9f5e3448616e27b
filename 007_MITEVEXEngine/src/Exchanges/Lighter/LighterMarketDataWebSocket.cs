/*
 * Builds subscribe and unsubscribe requests for a public market-data socket, and offers one helper
 * per channel. Each helper formats a channel path and passes it to the inherited Subscribe.
 * GetBosSocketSubscriptionBase turns that path into a paired request object keyed by the path. The
 * class produces no authentication request.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Exchanges.Lighter
{
    internal class LighterMarketDataWebSocket : LighterWebSocketBase
    {
        internal LighterMarketDataWebSocket(
            Func<string, string, LighterWebSocketMessageBase, Task> messageProcessor,
            ApiKey key,
            ILogger logger,
            ExchangeServicePackage exchangeServicePackage,
            SWFunnel sWFunnel)
            : base(
                messageProcessor,
                key,
                logger,
                "Lighter Market Data Websocket",
                "Lighter Market Data Websocket",
                exchangeServicePackage,
                sWFunnel)
        {
        }

        /// <summary>
        /// Builds both requests up front so the same object can later undo the subscription. The
        /// type strings come from lowercasing the enum names, which gives "subscribe" and
        /// "unsubscribe". SubscriptionId is the channel itself, so the path "trade/5" identifies
        /// that subscription.
        /// </summary>
        protected override Task<BosSocketSubscriptionBase> GetBosSocketSubscriptionBase(string channel)
        {
            LighterWebSocketSubscriptionRequest subscribeRequest = new(BosSocketRequestType.Subscribe)
            {
                SubscribeType = SWSubscribeType.Subscribe.ToString().ToLower(),
                Channel = channel
            };

            LighterWebSocketSubscriptionRequest unsubscribeRequest = new(BosSocketRequestType.Unsubscribe)
            {
                SubscribeType = SWSubscribeType.UnSubscribe.ToString().ToLower(),
                Channel = channel
            };

            BosSocketSubscriptionBase bosSocketSubscriptionBase = new()
            {
                SubscriptionId = subscribeRequest.Channel,
                SubscribeRequest = subscribeRequest,
                UnSubscribeRequest = unsubscribeRequest
            };

            return Task.FromResult(bosSocketSubscriptionBase);
        }

        /// <summary>
        /// Throws whenever it is called, so any path that asks this socket for an authentication
        /// request fails.
        /// </summary>
        protected override Task<BosSocketRequestBase> GetAuthenticationRequest()
        {
            throw new NotImplementedException("Public socket / market data shouldn't require authentication.");
        }

        /// <summary>
        /// Subscribes to the two all-market stats channels in turn, awaiting the first before
        /// sending the second. There is no matching unsubscribe helper.
        /// </summary>
        internal async Task SubscribeToAllMarketStatsForCurrencyConverterPrices()
        {
            await Subscribe(SWSubscribeType.Subscribe, $"market_stats/all");
            await Subscribe(SWSubscribeType.Subscribe, $"spot_market_stats/all");
        }

        internal async Task SubscribeToTrades(SWSubscribeType subscribeType, string marketIndex)
        {
            await Subscribe(subscribeType, $"trade/{marketIndex}");
        }

        internal async Task SubscribeToTicker(SWSubscribeType subscribeType, string marketIndex)
        {
            await Subscribe(subscribeType, $"ticker/{marketIndex}");
        }

        internal async Task SubscribeToOrderbook(SWSubscribeType subscribeType, string marketIndex)
        {
            await Subscribe(subscribeType, $"order_book/{marketIndex}");
        }

        /// <summary>
        /// The resolution is nested after the market index, so marketIndex "3" with resolution r
        /// gives the channel "candle/3/r".
        /// </summary>
        internal async Task SubscribeToCandles(SWSubscribeType subscribeType, string marketIndex, string resolution)
        {
            await Subscribe(subscribeType, $"candle/{marketIndex}/{resolution}");
        }
    }
}
