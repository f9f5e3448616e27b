/*
 * A private Deribit socket that subscribes to account channels and keeps its session
 * authenticated. GetAuthenticationRequest builds a client_signature auth request signed with the
 * key secret. When the reply arrives, HandleWebSocketAuthenticationMessage marks the socket
 * authenticated and arms a one-shot timer for 30 seconds before the token expires. The timer
 * callback calls AuthenticateKey, which starts the cycle again. Each subscription is built per
 * channel and sent through PerformActualSubscription in the base class.
 */
using MITEVEX.Engine.Exchanges.Binance;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Logging;
using System;
using System.Collections.Generic;
using System.Timers;
using static System.Net.Mime.MediaTypeNames;

namespace MITEVEX.Engine.Exchanges.Deribit
{
    public class PrivateDeribitBosSocket : DeribitBosSocketBase
    {
        private System.Threading.Timer _webSocketAuthenticationTimer;

        protected DeribitMarketDataProvider _deribitMarketDataProvider;

        public PrivateDeribitBosSocket(Credentials.ApiKey key, ILogger logger, DeribitMarketDataProvider deribitMarketDataProvider,
            Func<string, Task> messageProcessor, ServicePackages.ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel) : base(key, logger, messageProcessor, "Deribit Private BosSocket", "Deribit Private BosSocket", exchangeServicePackage, sWFunnel)
        {
            // Created disarmed; it starts only when an authentication reply sets its due time.
            _webSocketAuthenticationTimer = new System.Threading.Timer(_webSocketAuthenticationTimer_Callback, null, Timeout.Infinite, Timeout.Infinite);
            _deribitMarketDataProvider = deribitMarketDataProvider;

        }

        /// <summary>
        /// Takes two request ids, one for subscribe and one for unsubscribe, and marks the
        /// subscription private. The channel name also serves as the subscription id that replies
        /// and notifications are matched on.
        /// </summary>
        private BosSocketSubscriptionBase GetSubscriptionPOCO(string channel)
        {
            var subscribeRequest = new Deribit_Subscription_Request_Base_WithParams<Deribit_Subscription_Channels>(UseWebSocketRequestID, BosSocketRequestType.Subscribe);
            subscribeRequest.JsonRPC = "2.0";
            subscribeRequest.Method = "private/subscribe";
            subscribeRequest.Params = new Deribit_Subscription_Channels();
            subscribeRequest.Params.Channels = new List<string>() { channel };

            var unsubscribeRequest = new Deribit_Subscription_Request_Base_WithParams<Deribit_Subscription_Channels>(UseWebSocketRequestID, BosSocketRequestType.Unsubscribe);
            unsubscribeRequest.JsonRPC = "2.0";
            unsubscribeRequest.Method = "private/unsubscribe";
            unsubscribeRequest.Params = new Deribit_Subscription_Channels();
            unsubscribeRequest.Params.Channels = new List<string>() { channel };

            var bosSocketSubscriptionPOCO = new BosSocketSubscriptionBase()
            {
                IsPrivate = true,
                SubscriptionId = channel,
                SubscribeRequest = subscribeRequest,
                UnSubscribeRequest = unsubscribeRequest,
            };

            return bosSocketSubscriptionPOCO;
        }

        public async Task SubscribeToAccountSummaries(SWSubscribeType subscribeType)
        {
            //user.portfolio.{currency}

            var currencies = System.Linq.Enumerable.ToList(_deribitMarketDataProvider.Currencies.Values);

            foreach (var currency in currencies)
            {
                var bosSocketSubscriptionPOCO = GetSubscriptionPOCO($"user.portfolio.{currency.Currency}");

                await PerformActualSubscription(subscribeType, bosSocketSubscriptionPOCO);
            }
        }

        public async Task SubscribeToUserChanges(SWSubscribeType subscribeType)
        {
            var bosSocketSubscriptionPOCO = GetSubscriptionPOCO("user.changes.any.any.raw");

            await PerformActualSubscription(subscribeType, bosSocketSubscriptionPOCO);
        }

        public async Task SubscribeToUserTrades(SWSubscribeType subscribeType)
        {
            var bosSocketSubscriptionPOCO = GetSubscriptionPOCO("user.trades.any.any.raw");

            await PerformActualSubscription(subscribeType, bosSocketSubscriptionPOCO);
        }

        protected override bool NeedsAuthentication()
        {
            return true;
        }

        protected override Task<BosSocketRequestBase> GetAuthenticationRequest()
        {
            var Deribit_Subscription_Request_Base_WithParams = new Deribit_Subscription_Request_Base_WithParams<Deribit_Auth_Request>(UseWebSocketRequestID, BosSocketRequestType.Other);

            Deribit_Subscription_Request_Base_WithParams.JsonRPC = "2.0";
            Deribit_Subscription_Request_Base_WithParams.Method = "public/auth";
            Deribit_Subscription_Request_Base_WithParams.Params = new Deribit_Auth_Request();
            Deribit_Subscription_Request_Base_WithParams.Params.Grant_Type = "client_signature";
            Deribit_Subscription_Request_Base_WithParams.Params.Client_Id = Key.Id;

            // The timestamp is the requestor's estimate of server time in milliseconds. Because
            // data is empty, the signed text is timestamp, newline, nonce, newline, ending in that
            // trailing newline.
            var timestamp = _deribitMarketDataProvider.Requestor.GetServerUtcMillisecondsEstimate().ToString();
            var nonce = DeribitSigning.GenerateNonce(8);
            var data = "";

            var signRaw = timestamp + "\n" + nonce + "\n" + data;
            var signReturn = DeribitSigning.CreateSign(Key.Secret, signRaw);

            Deribit_Subscription_Request_Base_WithParams.Params.Timestamp = timestamp;
            Deribit_Subscription_Request_Base_WithParams.Params.Signature = signReturn;
            Deribit_Subscription_Request_Base_WithParams.Params.Nonce = nonce;

            return Task.FromResult<BosSocketRequestBase>(Deribit_Subscription_Request_Base_WithParams);
        }

        protected override async Task HandleWebSocketAuthenticationMessage(string resultString)
        {
            Deribit_AuthenticationPackage authenticationPackage = DeserializeObject<Deribit_AuthenticationPackage>(resultString, nameof(HandleWebSocketAuthenticationMessage));

            await SetAsAuthenticated();

            await WriteToSocketLog($"Next authentication message in {authenticationPackage.Expires_In - 30} seconds");

            // Timer due times are limited to int milliseconds, so longer values take the clamped
            // branch. Example: Expires_In 900 gives 870 seconds, armed at 870000 ms. Expires_In
            // below 30 gives a negative value, which Math.Max turns into 0, so the timer fires at
            // once.
            const long TimeMaxForCSharpTimers = 2_147_483_647;

            if (((authenticationPackage.Expires_In - 30) * 1000) <= TimeMaxForCSharpTimers)
            {
                _webSocketAuthenticationTimer.Change(Math.Max(0, (authenticationPackage.Expires_In - 30) * 1000), Timeout.Infinite);
            }
            else
            {
                // Fallback for token lifetimes too long for the timer, set 50 ms below the limit.
                _webSocketAuthenticationTimer.Change(TimeMaxForCSharpTimers - 50, Timeout.Infinite);
            }
        }

        /// <summary>
        /// An async void timer callback, so every exception is caught here because no caller awaits
        /// it. A failure while logging is also swallowed.
        /// </summary>
        private async void _webSocketAuthenticationTimer_Callback(object? state)
        {
            try
            {
                await AuthenticateKey();
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error("Caught exception when the authentication timer in DeribitBosSocket elapsed: " + ex.ToString());
                }
                catch (Exception innerException)
                {

                }
            }
        }

        /// <summary>
        /// Stops the re-authentication timer before the base socket is disposed.
        /// </summary>
        public override void Dispose()
        {
            _webSocketAuthenticationTimer.Dispose();
            base.Dispose();
        }
    }
}
