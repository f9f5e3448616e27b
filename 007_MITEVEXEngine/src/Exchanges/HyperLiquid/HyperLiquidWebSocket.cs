/*
 * Shared HyperLiquid socket that the market-data and user sockets build on. Subscribe builds a
 * subscribe/unsubscribe request pair, stores it in the base subscription table and sends it.
 * ProcessMessage reads each frame's channel and then confirms or drops subscriptions, completes
 * pending post requests, counts messages against subscriptions and passes data to the injected
 * processor. SendPostRequestAndAwaitResponseAsync and the post branch share a map of pending
 * responses keyed by request ID. Init must be called to start pinging, and the timer re-arms
 * itself until Dispose stops it.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;


namespace MITEVEX.Engine.Exchanges.HyperLiquid
{
    public class HyperLiquidWebSocket : BosSocketBase
    {
        /// <summary>
        /// Receives the channel name and the raw JSON. The third argument is the parsed book for
        /// l2Book frames and null for every other channel.
        /// </summary>
        private Func<string, string, HyperLiquidSocketMessageWithData<HyperLiquidOrderbookMessage>, Task> _messageProcessor;
        private Timer _webSocketPingTimer;

        /// <summary>
        /// Milliseconds from the end of one ping attempt to the next.
        /// </summary>
        private int _pingDelay = 29000;

        public override string WsUrlLive => "wss://api.hyperliquid.xyz/ws";
        public override string WsUrlTest => "wss://api.hyperliquid-testnet.xyz/ws";

        /// <summary>
        /// Pending post requests by request ID. An entry is added before sending and removed when
        /// the wait ends by reply or timeout.
        /// </summary>
        private readonly SWConcDictionary<long, TaskCompletionSource<string>> _pendingResponses = new();
        /// <summary>
        /// Next post request ID; callers read it when building a request, and
        /// SendPostRequestAndAwaitResponseAsync increments it.
        /// </summary>
        protected long _requestID = 1;
        protected List<HyperliquidDex> _dexes = new List<HyperliquidDex>();

        public HyperLiquidWebSocket(ApiKey key, ILogger logger, string name, string description,
           Func<string, string, HyperLiquidSocketMessageWithData<HyperLiquidOrderbookMessage>, Task> messageProcessor,
            ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel, List<HyperliquidDex> dexes) : base(key, logger, name, description, exchangeServicePackage, sWFunnel, null)
        {
            UseSubscriptionsNew_ACTIVE_mechanism = true;
            _messageProcessor = messageProcessor;
            _dexes = dexes;
            SendDelay = 250;
            MaximumMessageProcessDelay = 20000;
        }

        public Task Init()
        {
            // A due time of 0 with an infinite period fires the first ping at once and only once;
            // the callback re-arms the timer itself, so pings never overlap.
            _webSocketPingTimer = new Timer(_webSocketPingTimer_Elapsed, null, 0, Timeout.Infinite);
            return Task.CompletedTask;
        }

        protected override bool NeedsAuthentication()
        {
            // No login message is sent; user channels carry the account in each subscription
            // payload.
            return false;
        }
        protected override Task<BosSocketRequestBase> GetAuthenticationRequest()
        {
            throw new NotSupportedException();
        }

        protected override async Task ProcessMessage(string message)
        {
            try
            {
                if (message.Length < 1)
                    return;

                // Error, ping and pong frames are logged whole; all others are cut to their first
                // 200 characters.
                if (ShowMessagesInLog)
                {
                    if (message.Contains("error") || message.Contains("ping") || message.Contains("pong"))
                        await WriteToSocketLog(message);
                    else
                        await WriteToSocketLog(message.Substring(0, Math.Min(200, message.Length)));
                }

                // Only the channel is read here; each branch then deserializes the full message
                // again into its own type.
                var jsonSocketMessage = SWSerializer.Deserialize<HyperLiquidSocketMessageBase>(message);

                switch (jsonSocketMessage.Channel)
                {
                    case "subscriptionResponse":
                        var socketMessage = SWSerializer.Deserialize<HyperLiquidSocketMessageWithData<HyperLiquidWebSocketSubscriptionRequest>>(message);
                        // The echoed method decides the handling: subscribe marks the stored entry
                        // active, and unsubscribe deactivates it and removes it if it was flagged.
                        if (socketMessage.Data.Method == "subscribe")
                            HandleSubscriptionConfirmation(socketMessage.Data.Subscription);
                        if (socketMessage.Data.Method == "unsubscribe")
                            await HandleUnSubscriptionConfirmation(socketMessage.Data.Subscription);
                        break;
                    case "post":
                        var msgPost = SWSerializer.Deserialize<HyperLiquidSocketMessageWithData<HyperLiquidPostResponseJustId>>(message);

                        if (msgPost != null)
                        {
                            // A reply with no ID, or with an ID no longer pending after a timeout,
                            // is dropped; otherwise the waiting task receives the raw message.
                            bool sent = (msgPost.Data?.ID != null);
                            if (sent && _pendingResponses.TryGetValue(msgPost.Data.ID, out TaskCompletionSource<string> tcs))
                                tcs.TrySetResult(message);
                        }
                        break;
                    case "pong":
                        break;
                    case "error":
                        try
                        {
                            // Every error is read as carrying a subscription payload. The text
                            // "Already subscribed" confirms that subscription as active, and any
                            // other error is handled like an unsubscribe confirmation. A frame
                            // that cannot be read this way is logged once.
                            var alreadySubscribedMessage = SWSerializer.Deserialize<HyperLiquidAlreadySubscribedMessage>(message);

                            if (message.Contains("Already subscribed"))
                                HandleSubscriptionConfirmation(alreadySubscribedMessage.SubscriptionPayload);
                            else
                                await HandleUnSubscriptionConfirmation(alreadySubscribedMessage.SubscriptionPayload);
                        }
                        catch
                        {
                            await Logger.LogErrorMessageOnce(message, nameof(ProcessMessage));
                        }

                        break;
                    case "l2Book":
                        {
                            var orderbookSocketMessage = SWSerializer.Deserialize<HyperLiquidSocketMessageWithData<HyperLiquidOrderbookMessage>>(message);

                            if (orderbookSocketMessage != null && orderbookSocketMessage.Data.Levels.Count >= 1)
                            {
                                // List 1 is used when it has prices, with list 0 as the fallback;
                                // when both are empty the method returns without counting or
                                // forwarding.
                                if (orderbookSocketMessage.Data.Levels[1].Count > 0)
                                {
                                    var data = orderbookSocketMessage.Data;
                                    // The figure count is the larger of the counts of the first
                                    // two prices; if there is only one price, the second count is
                                    // 0.
                                    int sigFigsBuy = GetSignificantFiguresFromBook(orderbookSocketMessage.Data.Levels[1][0].Price);
                                    int sigFigsSell = (orderbookSocketMessage.Data.Levels[1].Count > 1) ? GetSignificantFiguresFromBook(orderbookSocketMessage.Data.Levels[1][1].Price) : 0;
                                    data.SignificantFigures = Math.Max(sigFigsBuy, sigFigsSell);
                                }
                                else if (orderbookSocketMessage.Data.Levels[0].Count > 0)
                                {
                                    int sigFigsBuy = (orderbookSocketMessage.Data.Levels[0].Count > 1) ? GetSignificantFiguresFromBook(orderbookSocketMessage.Data.Levels[0][1].Price) : 0;
                                    int sigFigsSell = GetSignificantFiguresFromBook(orderbookSocketMessage.Data.Levels[0][0].Price);

                                    orderbookSocketMessage.Data.SignificantFigures = Math.Max(sigFigsBuy, sigFigsSell);
                                }
                                else
                                    return;

                                // The figure count picks which subscription key is credited: above
                                // 5 it is channel|coin with no figure part, and below 5 it is
                                // channel|coin|n.
                                if (orderbookSocketMessage.Data.SignificantFigures > 5)
                                {
                                    LogMessageCount(jsonSocketMessage.Channel + "|" + orderbookSocketMessage.Data.Coin);
                                }
                                else if (orderbookSocketMessage.Data.SignificantFigures == 5)
                                {
                                    // At exactly 5 figures, a BTC book whose leading price is
                                    // 105000 is credited only to l2Book|BTC|5, while an ETH book
                                    // is credited to both l2Book|ETH| and l2Book|ETH|5.
                                    if ((orderbookSocketMessage.Data.Levels[1].Count > 0 ? orderbookSocketMessage.Data.Levels[1][0].Price : orderbookSocketMessage.Data.Levels[0][0].Price) >= 100000 && orderbookSocketMessage.Data.Coin == "BTC")
                                    {
                                        LogMessageCount($"{jsonSocketMessage.Channel}|{orderbookSocketMessage.Data.Coin}|{orderbookSocketMessage.Data.SignificantFigures}");
                                    }
                                    else
                                    {
                                        LogMessageCount($"{jsonSocketMessage.Channel}|{orderbookSocketMessage.Data.Coin}|");
                                        LogMessageCount($"{jsonSocketMessage.Channel}|{orderbookSocketMessage.Data.Coin}|{orderbookSocketMessage.Data.SignificantFigures}");
                                    }
                                }
                                else
                                    LogMessageCount($"{jsonSocketMessage.Channel}|{orderbookSocketMessage.Data.Coin}|{orderbookSocketMessage.Data.SignificantFigures}");
                                // Forwarded after counting, together with the parsed book, which
                                // now holds the computed figure count.
                                await _messageProcessor(jsonSocketMessage.Channel, message, orderbookSocketMessage);
                            }
                            else
                                return;
                        }
                        break;
                    default:
                        try
                        {
                            // Counting is best effort: a parse failure is swallowed, and the
                            // message is still forwarded below with a null payload.
                            using (var js = JsonDocument.Parse(message))
                            {
                                var root = js.RootElement;
                                // Extract optional fields
                                var coin = SWSerializer.ExtractValue(root, "coin");
                                var user = SWSerializer.ExtractValue(root, "user");

                                // Use actual names if present
                                string topic = jsonSocketMessage.Channel;
                                // For example, if coin resolves to ETH and there is no user, a
                                // trades frame counts as trades|ETH.
                                if (coin != null) topic += $"|{coin}";
                                if (user != null) topic += $"|{user}";

                                // Candles also append the s and i values, so different symbols and
                                // intervals produce different topics.
                                if (jsonSocketMessage.Channel == "candle")
                                {
                                    var interval = SWSerializer.ExtractValue(root, "i");
                                    var symbol = SWSerializer.ExtractValue(root, "s");
                                    if (symbol != null) topic += $"|{symbol}";
                                    if (interval != null) topic += $"|{interval}";
                                }

                                LogMessageCount(topic);
                            }
                        }
                        catch (Exception)
                        {

                        }

                        await _messageProcessor(jsonSocketMessage.Channel, message, null);
                        break;
                }
            }
            catch (Exception ex)
            {
                await Logger.Error(ex, nameof(ProcessMessage));
            }
        }

        private void LogMessageCount(string topic)
        {
            // The topic is looked up as a subscription ID, and with no match nothing is counted.
            // The second lookup renames activeSpotAssetCtx to activeAssetCtx, so spot context
            // frames credit the activeAssetCtx subscription.
            if (TryGetSubscription(topic, out BosSocketSubscriptionBase sub))
            {
                sub.MessageNoticed();
            }
            else if (TryGetSubscription(topic.Replace("activeSpotAssetCtx", "activeAssetCtx"), out BosSocketSubscriptionBase secondSub))
            {
                secondSub.MessageNoticed();
            }
        }



        /// <summary>
        /// Both requests are built from identical payloads and differ only in method and request
        /// type. The pair is keyed by GetSubKey of the payload, and confirmations later look it up
        /// by GetSubKey of the echoed payload, so the two keys must match.
        /// </summary>
        private BosSocketSubscriptionBase CreateBaseSubscription(string type, string coin, string user, int? nSigFigs, string interval, string dex)
        {
            var subscribeRequest = new HyperLiquidWebSocketSubscriptionRequest(BosSocketRequestType.Subscribe)
            {
                Method = "subscribe",
                Subscription = new HyperLiquidWebsocketPayload
                {
                    Type = type,
                    Coin = coin,
                    Dex = dex,
                    User = user,
                    NSigFigs = nSigFigs,
                    Interval = interval
                }
            };

            var unsubscribeRequest = new HyperLiquidWebSocketSubscriptionRequest(BosSocketRequestType.Unsubscribe)
            {
                Method = "unsubscribe",
                Subscription = new HyperLiquidWebsocketPayload
                {
                    Type = type,
                    Coin = coin,
                    Dex = dex,
                    User = user,
                    NSigFigs = nSigFigs,
                    Interval = interval
                }
            };

            var bosSubscriptionPOCO = new BosSocketSubscriptionBase()
            {
                SubscriptionId = subscribeRequest.Subscription.GetSubKey(),
                SubscribeRequest = subscribeRequest,
                UnSubscribeRequest = unsubscribeRequest
            };

            return bosSubscriptionPOCO;
        }



        /// <summary>
        /// Subscribing reuses a stored entry with the same key and clears its unsubscribe flag, or
        /// adds a new entry, and sends the subscribe request either way. Unsubscribing flags the
        /// stored entry and sends its unsubscribe request; the entry is removed only when the
        /// confirmation arrives.
        /// </summary>
        protected async Task Subscribe(SWSubscribeType subscribeType, string channel, string symbol = null, string user = null, int? nSigFigs = null, string interval = null, string dex = null)
        {
            var bosSocketSubscriptionPOCO = CreateBaseSubscription(channel, symbol, user, nSigFigs, interval, dex);

            if (subscribeType == SWSubscribeType.Subscribe)
            {
                await WriteToSocketLog("Subscribe - " + bosSocketSubscriptionPOCO.SubscriptionId);
                if (TryGetSubscription(bosSocketSubscriptionPOCO.SubscriptionId, out BosSocketSubscriptionBase existing))
                {
                    existing.MarkedForUnsubscription = false;
                }
                else
                    await TryAddSubscription(bosSocketSubscriptionPOCO.SubscriptionId, bosSocketSubscriptionPOCO);

                await Send(bosSocketSubscriptionPOCO.SubscribeRequest);
            }
            else
            {
                await WriteToSocketLog("Unsubscribe - " + bosSocketSubscriptionPOCO.SubscriptionId);
                // If the key is not stored yet, it checks up to three times, 2 seconds apart
                // (about 6 seconds in all); if the key never appears, no unsubscribe is sent.
                int counter = 0;
                while (counter < 3)
                {
                    if (TryGetSubscription(bosSocketSubscriptionPOCO.SubscriptionId, out BosSocketSubscriptionBase existing))
                    {
                        existing.MarkedForUnsubscription = true;
                        await Send(existing.UnSubscribeRequest);
                        break;
                    }
                    else
                    {
                        await Task.Delay(2000);
                        counter++;
                    }
                }
            }
        }

        private void HandleSubscriptionConfirmation(HyperLiquidWebsocketPayload sub)
        {
            var subKey = sub.GetSubKey();
            if (TryGetSubscription(subKey, out BosSocketSubscriptionBase existing))
            {
                existing.IsActive = true;
            }
        }

        private async Task HandleUnSubscriptionConfirmation(HyperLiquidWebsocketPayload sub)
        {
            var subKey = sub.GetSubKey();
            if (TryGetSubscription(subKey, out BosSocketSubscriptionBase existing))
            {
                existing.IsActive = false;

                // Unflagged entries, such as those hit by an error other than Already subscribed,
                // stay stored but inactive.
                if (existing.MarkedForUnsubscription)
                {
                    await TryRemoveSubscription(subKey);
                }
            }
        }

        /// <summary>
        /// This method is async void, so every exception is caught here. If even logging fails, the
        /// method returns, but the finally block still re-arms the timer.
        /// </summary>
        private async void _webSocketPingTimer_Elapsed(object state)
        {
            try
            {
                var request = new HyperLiquidPing(BosSocketRequestType.Ping);
                await Send(request);
            }
            catch (Exception e)
            {
                try
                {
                    await Logger.Error(e, nameof(_webSocketPingTimer_Elapsed));
                }
                catch (Exception)
                {
                    return;
                }
            }
            finally
            {
                // The timer is re-armed once per ping, 29 seconds ahead; the null check skips this
                // after Dispose has cleared the field.
                _webSocketPingTimer?.Change(_pingDelay, Timeout.Infinite);
            }
        }

        public async Task<string> SendPostRequestAndAwaitResponseAsync(HyperLiquidWebSocketPostRequest request, long messageId, TimeSpan timeout)
        {
            // The completion source is stored before sending, so a reply that arrives during Send
            // still finds it.
            var tcs = new TaskCompletionSource<string>();
            _pendingResponses[messageId] = tcs;

            _requestID++;
            await Send(request);

            // When the timeout elapses the task is cancelled, so the await throws to the caller
            // instead of returning.
            using var cts = new CancellationTokenSource(timeout);
            cts.Token.Register(() => tcs.TrySetCanceled());

            try
            {
                return await tcs.Task;
            }
            finally
            {
                // Frees the ID after either a reply or a timeout.
                _pendingResponses.TryRemove(messageId, out _);
            }
        }

        public override void Dispose()
        {
            // The timer is disposed and set to null before the base socket is disposed, so a later
            // callback sees null and does not re-arm.
            _webSocketPingTimer?.Dispose();
            _webSocketPingTimer = null;

            base.Dispose();
        }

        /// <summary>
        /// The price is turned into a string through the helpers, with zeros before the decimal
        /// point rewritten only for prices above 1. Every "." and "0" is then removed and the rest
        /// counted: a string that reaches the last step as 12.345 becomes 12345, giving 5.
        /// </summary>
        public static int GetSignificantFiguresFromBook(decimal price)
        {
            string priceString;
            if (price > 1)
            {
                priceString = HyperLiquidBob.ReplaceZerosBeforeDecimal(price.ToString());
            }
            else
            {
                priceString = price.ToString();
            }
            priceString = HyperLiquidBob.ReplaceZerosAfterDecimal(priceString);

            return priceString.Replace(".", "").Replace("0", "").Length;
        }
    }
}
