/*
 * Base class for the Deribit JSON-RPC sockets, sorting each incoming message into a request reply,
 * an error or a subscription notification. A reply's id is matched against the stored subscribe
 * requests to mark channels active. A reply that matches no subscribe request is treated as an
 * unsubscribe confirmation, which deactivates channels and may remove them. Authentication replies
 * go to the subclass through HandleWebSocketAuthenticationMessage. Notifications are counted per
 * channel, and their params JSON is passed to the message processor supplied at construction.
 */
using HtmlAgilityPack;
using log4net.Layout;
using NuGet.Versioning;
using MITEVEX.Engine.Exchanges.Binance;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;

namespace MITEVEX.Engine.Exchanges.Deribit
{
    public abstract class DeribitBosSocketBase : BosSocketBase
    {
        public override string WsUrlTest => "wss://test.deribit.com/ws/api/v2";
        public override string WsUrlLive => "wss://www.deribit.com/ws/api/v2";

        private int _webSocketRequestId;

        /// <summary>
        /// Pre-increments, so ids start at 1 and every read consumes a new one. Reading it twice
        /// therefore gives a subscribe request and an unsubscribe request different ids.
        /// </summary>
        public int UseWebSocketRequestID => ++_webSocketRequestId;

        Func<string, Task> _messageProcessor;

        /// <summary>
        /// Raised with Balances each time a user.portfolio channel is confirmed as subscribed.
        /// </summary>
        public event EventHandler<SWDataType> SWBPODone;

        public DeribitBosSocketBase(Credentials.ApiKey key, ILogger logger,
            Func<string, Task> messageProcessor, string name, string description,
            ServicePackages.ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel) : base(key, logger, name, description, exchangeServicePackage, sWFunnel)

        {
            UseSubscriptionsNew_ACTIVE_mechanism = true;

            _messageProcessor = messageProcessor;
        }

        /// <summary>
        /// Channels with no registered subscription are ignored.
        /// </summary>
        private void LogMessageCount(string subscriptionKey)
        {
            if (TryGetSubscription(subscriptionKey, out var subscription))
            {
                subscription.MessageNoticed();
            }
        }

        protected override async Task ProcessMessage(string message)
        {
            try
            {
                // Replies are first read with Result as a list of channel names. A reply whose
                // result is an object fails here and is retried in the catch block.
                var deribitQueryResponse = DeserializeObject<Deribit_QueryResponse<List<string>>>(message, nameof(ProcessMessage));
                
                if (deribitQueryResponse.Id != null)
                {
                    await WriteToSocketLog(message);

                    var result_String = deribitQueryResponse.Result?.ToString() ?? "";

                    // Authentication replies carry a token_type field and are handed on before any
                    // subscription matching is done.
                    if (result_String.Contains("token_type"))
                    {
                        await HandleWebSocketAuthenticationMessage(result_String);
                        return;
                    }

                    var subscribedTopics = deribitQueryResponse.Result;

                    bool messageWasProcessed = false;
                    // Only SubscribeRequest ids are compared, so a reply to an unsubscribe request
                    // matches nothing here and falls through to the branch below.
                    foreach (var subscription in GetBosSocketSubscriptionsInternal())
                    {
                        if (subscription.SubscribeRequest is Deribit_Subscription_Request_Base deribitSubscriptionRequest)
                        {
                            if (deribitSubscriptionRequest.Id == deribitQueryResponse.Id)
                            {
                                messageWasProcessed = true;

                                foreach (var subscribedTopicInSub in subscribedTopics)
                                {
                                    BosSocketSubscriptionBase bosSocketSubscription;
                                    if (TryGetSubscription(subscribedTopicInSub, out bosSocketSubscription))
                                    {
                                        bosSocketSubscription.IsActive = true;
                                        bosSocketSubscription.MessageNoticed();

                                        // Each confirmed portfolio channel raises SWBPODone, so
                                        // subscribing to several currencies raises it several
                                        // times.
                                        if (subscribedTopicInSub.Contains("user.portfolio."))
                                        {
                                            SWBPODone?.Invoke(this, SWDataType.Balances);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Listed channels are set inactive. Only channels still marked for
                    // unsubscription are removed, so a channel whose mark a later subscribe
                    // cleared keeps its entry.
                    if (!messageWasProcessed)
                    {
                        messageWasProcessed = true;
                        foreach (var unsubbedTopicInSub in subscribedTopics)
                        {
                            BosSocketSubscriptionBase bosSocketSubscription;
                            if (TryGetSubscription(unsubbedTopicInSub, out bosSocketSubscription))
                            {
                                bosSocketSubscription.IsActive = false;

                                if (bosSocketSubscription.MarkedForUnsubscription == true)
                                    await TryRemoveSubscription(unsubbedTopicInSub);
                            }
                        }
                        return;
                    }

                    return;
                }

                if (deribitQueryResponse.Error != null)
                {
                    await WriteToSocketLog("Error: " + message);

                    var exchangeError = new MITEVEX.Models.Logging.ExchangeError();

                    exchangeError.ApiKey = Key;
                    exchangeError.SetExchangeErrorMessageAndCode(WebService.Models.ExchangeName.Deribit, deribitQueryResponse.Error.Message, deribitQueryResponse.Error.Code, _exchangeServicePackage.ExchangeErrorHelper);
                    exchangeError.ExchangeErrorJson = message;
                    exchangeError.Base_URL = WsBaseUrl;

                    await Logger.Error(exchangeError.ToString());

                    return;
                }

                // The channel is read from params only to record activity for that subscription;
                // the raw params JSON is then passed to the processor.
                if (deribitQueryResponse.Method == "subscription")
                {
                    if (ShowMessagesInLog)
                    {
                        await WriteToSocketLog(message);
                    }

                    var paramsString = deribitQueryResponse.Params.ToString();
                    var paramsChannel = DeserializeObject<ParamsChannel>(paramsString, nameof(ProcessMessage));

                    LogMessageCount(paramsChannel.Channel);

                    await _messageProcessor(paramsString);
                }
            }
            catch (Exception ex)
            {
                // A second attempt parses the message as an authentication package. If that parse
                // succeeds, the method returns without logging the first exception; with an id
                // present, the whole message first goes to HandleWebSocketAuthenticationMessage.
                // If this parse also fails, both exceptions are logged.
                try
                {
                    var deribitQueryResponse = DeserializeObject<Deribit_QueryResponse<Deribit_AuthenticationPackage>>(message, nameof(ProcessMessage));
                    if (deribitQueryResponse.Id != null)
                    {
                        await WriteToSocketLog(message);

                        await HandleWebSocketAuthenticationMessage(message);
                    }
                    return;
                }
                catch (Exception e)
                {
                    await Logger.Error(e);
                }

                await Logger.Error(ex);
            }
        }

        /// <summary>
        /// On subscribe, an already registered channel has its unsubscription mark cleared and its
        /// stored request resent, so the newly built POCO is unused. A new channel is registered
        /// before its request is sent. On unsubscribe, the lookup is tried up to three times, two
        /// seconds apart. If the channel is never found, nothing is sent after about 6 seconds.
        /// </summary>
        protected async Task PerformActualSubscription(SWSubscribeType subscribeType, BosSocketSubscriptionBase bosSocketSubscriptionPOCO)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                await WriteToSocketLog("Subscribe - " + bosSocketSubscriptionPOCO.SubscriptionId);

                if (TryGetSubscription(bosSocketSubscriptionPOCO.SubscriptionId, out BosSocketSubscriptionBase bosSubscription))
                {
                    bosSubscription.MarkedForUnsubscription = false;

                    await Send(bosSubscription.SubscribeRequest);
                }
                else
                {
                    await TryAddSubscription(bosSocketSubscriptionPOCO.SubscriptionId, bosSocketSubscriptionPOCO);

                    await Send(bosSocketSubscriptionPOCO.SubscribeRequest);
                }
            }
            else
            {
                await WriteToSocketLog("Unsubscribe - " + bosSocketSubscriptionPOCO.SubscriptionId);

                //Attempt to unsub three times
                for (var i = 0; i < 3; i++)
                {
                    if (TryGetSubscription(bosSocketSubscriptionPOCO.SubscriptionId, out BosSocketSubscriptionBase bosSubscription))
                    {
                        bosSubscription.MarkedForUnsubscription = true;

                        await Send(bosSubscription.UnSubscribeRequest);
                        break;
                    }

                    await Task.Delay(2000);
                }
            }
        }
        /// <summary>
        /// A minimal view of the notification params, used only to read the channel name.
        /// </summary>
        private class ParamsChannel
        {
            [System.Text.Json.Serialization.JsonPropertyName("channel")]
            public string Channel { get; set; }
        }

        protected abstract Task HandleWebSocketAuthenticationMessage(string resultString);
    }
}
