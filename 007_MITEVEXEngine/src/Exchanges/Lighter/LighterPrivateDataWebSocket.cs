/*
 * Subscribes to per-account private channels and attaches an auth token to each subscription
 * request, instead of sending a separate socket-level login. The constructor marks the socket
 * authenticated and NeedsAuthentication returns false. Authentication therefore rests only on the
 * Auth field, which GetBosSocketSubscriptionBase fills from the token provider each time it builds
 * a channel's requests.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Exchanges.Lighter
{
    internal class LighterPrivateDataWebSocket : LighterWebSocketBase
    {
        /// <summary>
        /// Source of the per-subscription tokens. It is awaited every time a subscription's
        /// requests are built.
        /// </summary>
        private LighterAuthTokenProvider _lighterAuthTokenProvider;

        internal LighterPrivateDataWebSocket(
            Func<string, string, LighterWebSocketMessageBase, Task> messageProcessor,
            LighterAuthTokenProvider lighterAuthTokenProvider,
            ApiKey key,
            ILogger logger,
            ExchangeServicePackage exchangeServicePackage,
            SWFunnel sWFunnel)
            : base(
                messageProcessor,
                key,
                logger,
                "Lighter Private Websocket",
                "Lighter Private Websocket",
                exchangeServicePackage,
                sWFunnel)
        {
            _lighterAuthTokenProvider = lighterAuthTokenProvider;
            // Set up front because no login message is sent; the token travels inside each
            // subscription request instead.
            _isAuthenticated = true;
        }

        /// <summary>
        /// Fetches one token and places it in both the subscribe and the unsubscribe request. The
        /// later unsubscribe therefore reuses the token that was current when the subscription was
        /// built. IsPrivate is set here, which the public market-data socket does not do.
        /// </summary>
        protected override async Task<BosSocketSubscriptionBase> GetBosSocketSubscriptionBase(string channel)
        {
            string authToken = await _lighterAuthTokenProvider.RequestAuthToken();

            LighterPrivateWebSocketSubscriptionRequest subscribeRequest = new(BosSocketRequestType.Subscribe)
            {
                SubscribeType = SWSubscribeType.Subscribe.ToString().ToLower(),
                Channel = channel,
                Auth = authToken.ToString()
            };

            LighterPrivateWebSocketSubscriptionRequest unsubscribeRequest = new(BosSocketRequestType.Unsubscribe)
            {
                SubscribeType = SWSubscribeType.UnSubscribe.ToString().ToLower(),
                Channel = channel,
                Auth = authToken.ToString()
            };

            BosSocketSubscriptionBase bosSocketSubscriptionBase = new()
            {
                SubscriptionId = subscribeRequest.Channel,
                SubscribeRequest = subscribeRequest,
                UnSubscribeRequest = unsubscribeRequest,
                IsPrivate = true
            };

            return bosSocketSubscriptionBase;
        }

        protected override bool NeedsAuthentication()
        {
            return false;
        }

        /// <summary>
        /// Throws whenever it is called; authentication rides on the subscription requests instead.
        /// </summary>
        protected override Task<BosSocketRequestBase> GetAuthenticationRequest()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Each helper below formats one channel path from the account index and passes the
        /// caller's subscribe type through. For example, accountIndex "42" gives
        /// "account_all_assets/42".
        /// </summary>
        internal async Task SubscribeToAccountAllAssets(SWSubscribeType subscribeType, string accountIndex)
        {
            await Subscribe(subscribeType, $"account_all_assets/{accountIndex}");
        }

        internal async Task SubscribeToUserStats(SWSubscribeType subscribeType, string accountIndex)
        {
            await Subscribe(subscribeType, $"user_stats/{accountIndex}");
        }

        internal async Task SubscribeToAccountAllPositions(SWSubscribeType subscribeType, string accountIndex)
        {
            await Subscribe(subscribeType, $"account_all_positions/{accountIndex}");
        }

        internal async Task SubscribeToAccountAllOrders(SWSubscribeType subscribeType, string accountIndex)
        {
            await Subscribe(subscribeType, $"account_all_orders/{accountIndex}");
        }

        internal async Task SubscribeToAccountAllTrades(SWSubscribeType subscribeType, string accountIndex)
        {
            await Subscribe(subscribeType, $"account_all_trades/{accountIndex}");
        }

        /// <summary>
        /// The channel here is "account_tx/{accountIndex}", which does not follow the account_all_
        /// prefix used in the method name.
        /// </summary>
        internal async Task SubscribeToAccountAllTxs(SWSubscribeType subscribeType, string accountIndex)
        {
            await Subscribe(subscribeType, $"account_tx/{accountIndex}");
        }
    }
}
