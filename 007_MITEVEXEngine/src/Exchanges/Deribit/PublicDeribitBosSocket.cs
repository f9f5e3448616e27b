/*
 * A public Deribit socket for market data channels that needs no authentication. Each Subscribe
 * method turns its arguments into a Deribit channel name. It wraps that name in public/subscribe
 * and public/unsubscribe requests through GetSubscriptionPOCO. It then hands the result to
 * PerformActualSubscription, which registers the subscription and sends the matching request.
 */
using MITEVEX.Engine.Exchanges.Binance;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace MITEVEX.Engine.Exchanges.Deribit
{
    public class PublicDeribitBosSocket : DeribitBosSocketBase
    {
        public PublicDeribitBosSocket(Credentials.ApiKey key, ILogger logger, Func<string, Task> messageProcessor, ServicePackages.ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel) : base(key, logger, messageProcessor, "Deribit Public BosSocket", "Deribit Public BosSocket", exchangeServicePackage, sWFunnel)
        {
            // The base constructor already sets this same flag.
            UseSubscriptionsNew_ACTIVE_mechanism = true;

            MaximumMessageProcessDelay = 20000;
        }

        /// <summary>
        /// Built like the private version but with the public methods and no IsPrivate flag. Each
        /// call consumes two request ids.
        /// </summary>
        private BosSocketSubscriptionBase GetSubscriptionPOCO(string channel)
        {
            var subscribeRequest = new Deribit_Subscription_Request_Base_WithParams<Deribit_Subscription_Channels>(UseWebSocketRequestID, BosSocketRequestType.Subscribe);
            subscribeRequest.JsonRPC = "2.0";
            subscribeRequest.Method = "public/subscribe";
            subscribeRequest.Params = new Deribit_Subscription_Channels();
            subscribeRequest.Params.Channels = new List<string>() { channel };

            var unsubscribeRequest = new Deribit_Subscription_Request_Base_WithParams<Deribit_Subscription_Channels>(UseWebSocketRequestID, BosSocketRequestType.Unsubscribe);
            unsubscribeRequest.JsonRPC = "2.0";
            unsubscribeRequest.Method = "public/unsubscribe";
            unsubscribeRequest.Params = new Deribit_Subscription_Channels();
            unsubscribeRequest.Params.Channels = new List<string>() { channel };

            var bosSocketSubscriptionPOCO = new BosSocketSubscriptionBase()
            {
                SubscriptionId = channel,
                SubscribeRequest = subscribeRequest,
                UnSubscribeRequest = unsubscribeRequest,
            };

            return bosSocketSubscriptionPOCO;
        }

        public async Task SubscribeToTickerIntervalFeed(SWSubscribeType subscribeType, string ticker)
        {
            // Ticker BTC-PERPETUAL gives "ticker.BTC-PERPETUAL.100ms". The ticker is used as
            // passed, unlike the index name below.
            var bosSocketSubscriptionPOCO = GetSubscriptionPOCO("ticker." + ticker + ".100ms");

            await PerformActualSubscription(subscribeType, bosSocketSubscriptionPOCO);
        }

        public async Task SubscribeToTradeFeed(SWSubscribeType subscribeType, string ticker)
        {
            var bosSocketSubscriptionPOCO = GetSubscriptionPOCO("trades." + ticker + ".100ms");

            await PerformActualSubscription(subscribeType, bosSocketSubscriptionPOCO);
        }

        public async Task SubscribeToOrderbookFeed(SWSubscribeType subscribeType,
            string symbolExchange)
        {
            // Follows Deribit's book.{instrument}.{group}.{depth}.{interval} format: no grouping,
            // depth 20, updates every 100 ms.
            var bosSocketSubscriptionPOCO = GetSubscriptionPOCO($"book.{symbolExchange}.none.20.100ms");

            await PerformActualSubscription(subscribeType, bosSocketSubscriptionPOCO);
        }

        public async Task SubscribeToFullOrderbookFeed(SWSubscribeType subscribeType,
            string symbolExchange)
        {
            // Leaves out group and depth, which selects Deribit's full-depth book channel at 100
            // ms.
            var bosSocketSubscriptionPOCO = GetSubscriptionPOCO($"book.{symbolExchange}.100ms");

            await PerformActualSubscription(subscribeType, bosSocketSubscriptionPOCO);
        }

        public async Task SubscribeToChartTradesFeed(SWSubscribeType subscribeType,
            string symbolExchange, string resolution)
        {
            // The resolution is inserted as passed, so "1" for BTC-PERPETUAL gives
            // "chart.trades.BTC-PERPETUAL.1".
            var bosSocketSubscriptionPOCO = GetSubscriptionPOCO($"chart.trades.{symbolExchange}.{resolution}");

            await PerformActualSubscription(subscribeType, bosSocketSubscriptionPOCO);
        }

        public async Task SubscribeToIndexPriceFeed(SWSubscribeType subscribeType, string index_name)
        {
            // Lower-cased, so "BTC_USD" becomes deribit_price_index.btc_usd.
            var bosSocketSubscriptionPOCO = GetSubscriptionPOCO($"deribit_price_index.{index_name.ToLower()}");

            await PerformActualSubscription(subscribeType, bosSocketSubscriptionPOCO);
        }

        /// <summary>
        /// Returns false here, and both authentication members below throw NotSupportedException if
        /// called.
        /// </summary>
        protected override bool NeedsAuthentication()
        {
            return false;
        }

        protected override Task<BosSocketRequestBase> GetAuthenticationRequest()
        {
            throw new NotSupportedException("The public socket does not authenticate.");
        }

        protected override Task HandleWebSocketAuthenticationMessage(string resultString)
        {
            throw new NotSupportedException("The public socket does not authenticate.");
        }
    }
}
