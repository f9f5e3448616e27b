/*
 * Maintains a Bitget WebSocket connection on top of BosSocketBase. It builds the HMAC login
 * request and turns each subscribe or unsubscribe call into a pair of request objects stored under
 * a subscription id. Incoming frames go either to subscription bookkeeping or to the message
 * handler passed to the constructor. Exchange confirmations flip a subscription's IsActive flag,
 * and an unsubscribe confirmation removes entries marked for removal. Init must be called to start
 * two timers: a self-rescheduling ping and a once-a-second check that disconnects when the hourly
 * or total subscription limits are exceeded; Dispose stops both.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public abstract class BitgetBosSocketBase : BosSocketBase
    {
        /// <summary>
        /// Recomputed on every read, so the hourly counts below always use a one-hour window ending
        /// at the current SWDateTime.UTCNow.
        /// </summary>
        private DateTime _dateHourAgo { get => SWDateTime.UTCNow.AddHours(-1); }

        /// <summary>
        /// Upper bound on stored subscription keys. The reset timer disconnects only once
        /// GetSubscriptionKeys().Count goes above it, so 1000 keys are still allowed and 1001 are
        /// not.
        /// </summary>
        public int MaxTotalSubs { get => 1000; }
        /// <summary>
        /// Combined budget for subscribe plus unsubscribe sends in the last hour. For example, 200
        /// subs and 41 unsubs give 241, which is above 240 and triggers a disconnect on the next
        /// timer tick.
        /// </summary>
        public int MaxHourlySubs { get => 240; }
        /// <summary>
        /// Counts timestamps in SubscriptionsSent that are strictly newer than one hour ago. A null
        /// list reads as zero instead of throwing.
        /// </summary>
        public int SubsInLastHour
        {
            get
            {
                if (SubscriptionsSent != null)
                    return SubscriptionsSent.Count(x => x > _dateHourAgo);
                return 0;
            }
        }
        /// <summary>
        /// Same window and null rule as SubsInLastHour, applied to UnSubscriptionsSent.
        /// </summary>
        public int UnsubsInLastHour
        {
            get
            {
                if (UnSubscriptionsSent != null)
                    return UnSubscriptionsSent.Count(x => x > _dateHourAgo);
                return 0;
            }
        }

        /// <summary>
        /// One-shot timer that is re-armed after each ping, so pings never overlap. It is set to
        /// null on Dispose so that the re-arm step stops.
        /// </summary>
        private Timer? _webSocketPingTimer;
        private Timer? _resetConnectionTimer;
        /// <summary>
        /// Receives the channel, the raw message text and the instrument type for every frame that
        /// is not a login or subscription confirmation and has an argument.
        /// </summary>
        private Func<string, string, string, Task> _messageProcessor;

        /// <summary>
        /// Raised with Balances when an "account" subscription is confirmed and with Positions when
        /// a "positions" one is, once per confirmation.
        /// </summary>
        public event EventHandler<SWDataType> SWBPODone;

        /// <summary>
        /// Wait between the end of one ping attempt and the start of the next, in the timer's
        /// milliseconds.
        /// </summary>
        private int _pingDelay = 14000;
        private bool _disposing = false;

        protected virtual BitgetMarketDataProvider BitgetMarketDataProvider { get; set; }


        /// <summary>
        /// The handler is stored as-is and only invoked from ProcessMessage; no timers start here,
        /// Init does that.
        /// </summary>
        public BitgetBosSocketBase(Func<string, string, string, Task> messageHandler,
                                                ApiKey key,
                                             ILogger logger,
                                      string name,
                                      string description,
                           ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel)
                                           : base(key, logger, name, description, exchangeServicePackage, sWFunnel, null)
        {
            UseSubscriptionsNew_ACTIVE_mechanism = true;

            _messageProcessor = messageHandler;
        }

        /// <summary>
        /// The signature is the Base64 of an HMAC-SHA256, keyed with the UTF-8 secret, over the
        /// timestamp followed by "GET/user/verify". The timestamp is whole UTC seconds, so a
        /// timestamp of 1000 signs "1000GET/user/verify". The same Timestamp string is both signed
        /// and sent, and Key.ThirdEntry supplies the passphrase.
        /// </summary>
        protected override Task<BosSocketRequestBase> GetAuthenticationRequest()
        {
            var authOption = new Bitget_Auth_Request();
            authOption.ApiKey = Key.Id;
            authOption.Passphrase = Key.ThirdEntry;
            authOption.Timestamp = TimeUtils.SecondsFromDateTimeUTC(SWDateTime.UTCNow).ToString();
            var sigBuilder = $"{authOption.Timestamp}GET/user/verify";

            using (var hmac = new System.Security.Cryptography.HMACSHA256(System.Text.Encoding.UTF8.GetBytes(Key.Secret)))
            {
                var hash2 = hmac.ComputeHash(System.Text.Encoding.UTF8.GetBytes(sigBuilder));
                authOption.Signature = Convert.ToBase64String(hash2);
            }

            var authReq = new Bitget_WebSocket_Request_Base<Bitget_Auth_Request>(BosSocketRequestType.Other);
            authReq.Operation = "login";
            authReq.Arguments.Add(authOption);

            return Task.FromResult<BosSocketRequestBase>(authReq);
        }

        /// <summary>
        /// A ping due time of 0 sends the first ping at once with no repeat period. The limit check
        /// first runs after one second and then every second.
        /// </summary>
        public Task Init()
        {
            _webSocketPingTimer = new Timer(_webSocketPingTimer_Elapsed, null, 0, Timeout.Infinite);
            _resetConnectionTimer = new Timer(_resetConnectionTimer_Elapsed, null, 1000, 1000);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Order matters. The raw text is logged first, and a plain "pong" reply is dropped before
        /// JSON parsing. Only then is the frame classified by its event. Every exception, including
        /// a parse failure, is logged and not rethrown to the caller.
        /// </summary>
        protected override async Task ProcessMessage(string message)
        {
            try
            {
                if (message.Length < 1)
                    return;

                // Frames containing "\"result\":" are logged in full even with ShowMessagesInLog
                // off. With logging on, other frames are cut to their first 200 characters unless
                // they mention error, ping or pong.
                if (ShowMessagesInLog && (message.Contains("error") || message.Contains("ping") || message.Contains("pong")))
                    await WriteToSocketLog(message);
                else if (message.Contains("\"result\":"))
                    await WriteToSocketLog(message);
                else if (ShowMessagesInLog)
                    await WriteToSocketLog($"{message.Substring(0, Math.Min(200, message.Length))}");

                if (message == "pong")
                    return;

                var responseBase = DeserializeObject<Bitget_WebSocket_Response_Base>(message, "ProcessMessage");

                switch (responseBase.Event)
                {
                    // Any frame whose event is "login" marks the socket authenticated.
                    case "login":
                        await WriteToSocketLog(message);
                        await SetAsAuthenticated();
                        return;

                    case "subscribe":
                        await WriteToSocketLog(message);
                        // Parsed a second time as a response with data so that Argument has the
                        // subscription shape HandleSubscriptionConfirmation needs; the message
                        // count still uses the first parse.
                        var item = DeserializeObject<Bitget_WebSocket_Response_With_Data<Bitget_WebSocket_Subscription>>(message, "ProcessMessage");
                        LogMessageCount(GetSubscriptionTopic(responseBase.Argument.Channel, responseBase.Argument.InstrumentType, responseBase.Argument.InstrumentId, responseBase.Argument.Coin));
                        HandleSubscriptionConfirmation(item.Argument);
                        return;

                    case "unsubscribe":
                        await WriteToSocketLog(message);
                        var item2 = DeserializeObject<Bitget_WebSocket_Response_With_Data<Bitget_WebSocket_Subscription>>(message, "ProcessMessage");
                        LogMessageCount(GetSubscriptionTopic(responseBase.Argument.Channel, responseBase.Argument.InstrumentType, responseBase.Argument.InstrumentId, responseBase.Argument.Coin));
                        await HandleUnSubscriptionConfirmation(item2.Argument);
                        return;
                    default:
                        // Frames without an argument are ignored here. Everything else is counted
                        // against its subscription and handed to the handler.
                        if (responseBase.Argument == null)
                            return;
                        break;
                }

                LogMessageCount(GetSubscriptionTopic(responseBase.Argument.Channel, responseBase.Argument.InstrumentType, responseBase.Argument.InstrumentId, responseBase.Argument.Coin));
                // Passes the whole raw frame rather than the parsed object, so the handler parses
                // it for its own channel.
                await _messageProcessor(responseBase.Argument.Channel, message, responseBase.Argument.InstrumentType);
            }
            catch (Exception ex)
            {
                await Logger.Error(ex, "ProcessMessage");
            }
        }

        /// <summary>
        /// Notes a received message on the matching subscription.
        /// </summary>
        /// <param name="topic">Subscription topic of the message</param>
        private void LogMessageCount(string topic)
        {
            // Unknown topics are skipped, so a data frame for an untracked channel is still
            // forwarded but not counted.
            if (TryGetSubscription(topic, out var subscription))
                subscription.MessageNoticed();
        }

        /// <summary>
        /// Sets the subscription as active when we get a confirmation from Bitget.
        /// </summary>
        /// <param name="sub"></param>
        private void HandleSubscriptionConfirmation(Bitget_WebSocket_Subscription sub)
        {
            // The event fires before the lookup, so it is raised even when no stored subscription
            // matches the key.
            switch (sub.Channel)
            {
                case "account":
                    SWBPODone?.Invoke(this, SWDataType.Balances);
                    break;

                case "positions":
                    SWBPODone?.Invoke(this, SWDataType.Positions);
                    break;
            }

            var subscriptionTopic = GetSubscriptionKey(sub);
            if (TryGetSubscription(subscriptionTopic, out var subscription))
            {
                subscription.IsActive = true;
            }
        }

        /// <summary>
        /// Sets the subscription as inactive when we get an unsubscription confirmation from Bitget, and removes it if it is marked for unsubscription.
        /// This prevents us from attempting to unsubscribe every second if the unsubscription confirmation takes a while.
        /// </summary>
        /// <param name="sub"></param>
        private async Task HandleUnSubscriptionConfirmation(Bitget_WebSocket_Subscription sub)
        {
            // A subscription that was not marked stays stored but inactive, so a later subscribe
            // for the same id reuses it.
            var subscriptionTopic = GetSubscriptionKey(sub);
            if (TryGetSubscription(subscriptionTopic, out var subscription))
            {
                subscription.IsActive = false;
                if (subscription.MarkedForUnsubscription)
                    await TryRemoveSubscription(subscriptionTopic);
            }
        }

        /// <summary>
        /// CreateBaseSubscription sets only one of InstrumentId and Coin, and concatenating a null
        /// string adds nothing. So a confirmation carrying "account", "USDT-FUTURES" and coin
        /// "default" yields "account|USDT-FUTURES|default", the same id CreateBaseSubscription
        /// stores.
        /// </summary>
        private string GetSubscriptionKey(Bitget_WebSocket_Subscription sub)
        { return sub.Channel + "|" + sub.InstrumentType + "|" + sub.InstrumentId + sub.Coin; }

        /// <summary>
        /// Same layout as GetSubscriptionKey, built from separate fields. Callers pass channel,
        /// instrument type, instrument id and coin in that order.
        /// </summary>
        private string GetSubscriptionTopic(string type, string productId, string instrID, string coin)
        { return type + "|" + productId + "|" + instrID + coin; }
        /// <summary>
        /// Builds matching subscribe and unsubscribe requests with identical arguments up front, so
        /// unsubscribing later replays the stored request. With useCoin the id goes into Coin
        /// instead of InstrumentId. SubscriptionId joins channel, type and id with "|", and a null
        /// id leaves it ending in "|".
        /// </summary>
        private BosSocketSubscriptionBase CreateBaseSubscription(string channel, string instrumentType, string instrID, bool isPrivate, bool useCoin)
        {
            var subReq = new Bitget_WebSocket_Request_Base<Bitget_WebSocket_Subscription>(BosSocketRequestType.Subscribe);
            subReq.Operation = "subscribe";
            var sub = new Bitget_WebSocket_Subscription();
            sub.Channel = channel;
            if (useCoin)
                sub.Coin = instrID;
            else
                sub.InstrumentId = instrID;
            sub.InstrumentType = instrumentType;
            subReq.Arguments.Add(sub);


            var unSubReq = new Bitget_WebSocket_Request_Base<Bitget_WebSocket_Subscription>(BosSocketRequestType.Unsubscribe);
            unSubReq.Operation = "unsubscribe";
            var unSub = new Bitget_WebSocket_Subscription();
            unSub.Channel = channel;
            if (useCoin)
                unSub.Coin = instrID;
            else
                unSub.InstrumentId = instrID;
            unSub.InstrumentType = instrumentType;
            unSubReq.Arguments.Add(unSub);

            BosSocketSubscriptionBase subcription = new BosSocketSubscriptionBase();
            subcription.IsPrivate = isPrivate;
            subcription.SubscriptionId = channel + "|" + instrumentType + "|" + instrID;
            subcription.SubscribeRequest = subReq;
            subcription.UnSubscribeRequest = unSubReq;

            return subcription;
        }

        /// <summary>
        /// If the id is already stored, the stored object is kept and only its removal mark is
        /// cleared, but a fresh subscribe request is still sent. New ids are stored before sending
        /// so that their confirmation can find them.
        /// </summary>
        protected async Task Subscribe(SWSubscribeType subscribeType, string instrumentKind, string channel, bool isPrivate, string? symbol = null, bool useCoin = false)
        {
            var bosSocketSubscriptionPOCO = CreateBaseSubscription(channel, instrumentKind, symbol, isPrivate, useCoin);

            if (subscribeType == SWSubscribeType.Subscribe)
            {
                await WriteToSocketLog("Subscribe - " + bosSocketSubscriptionPOCO.SubscriptionId);

                if (TryGetSubscription(bosSocketSubscriptionPOCO.SubscriptionId, out var subscription))
                {
                    subscription.MarkedForUnsubscription = false;
                }
                else
                {
                    await TryAddSubscription(bosSocketSubscriptionPOCO.SubscriptionId, bosSocketSubscriptionPOCO);
                }
                await Send(bosSocketSubscriptionPOCO.SubscribeRequest, "Subscribe");
            }
            else
            {
                await WriteToSocketLog("Unsubscribe - " + bosSocketSubscriptionPOCO.SubscriptionId);

                // Retries the lookup up to three times with 2000 ms pauses, so an unsubscribe for
                // an id that never appears gives up silently after about six seconds. Once the id
                // is found, the stored request is sent once and the entry is marked so its
                // confirmation removes it.
                for (int i = 0; i < 3; i++)
                {
                    // Once the unsubscribe response is given, this subscription gets removed, so it may not always work with await.
                    if (TryGetSubscription(bosSocketSubscriptionPOCO.SubscriptionId, out var subscription))
                    {
                        subscription.MarkedForUnsubscription = true;
                        await Send(subscription.UnSubscribeRequest, "Subscribe");
                        break;
                    }
                    else
                    {
                        await Task.Delay(2000);
                    }
                }
            }
        }

        /// <summary>
        /// async void timer callback: every error, including a failure while logging it, is caught
        /// so none escapes to the timer thread.
        /// </summary>
        private async void _webSocketPingTimer_Elapsed(object? state)
        {
            try
            {
                var ping = new Bitget_Ping(BosSocketRequestType.Ping);
                await Send(ping, "_webSocketPingTimer_Elapsed");
            }
            catch (Exception ex)
            {
                try { await Logger.Error(ex, "_webSocketPingTimer_Elapsed"); }
                catch (Exception) { }
            }
            finally
            {
                // Re-armed in finally so that a failed send still schedules the next ping 14000 ms
                // later. A period of -1 keeps the timer one-shot, and a nulled timer skips this
                // step.
                _webSocketPingTimer?.Change(_pingDelay, -1);
            }
        }

        /// <summary>
        /// Runs every second but acts only while connected. Both checks can pass in the same tick,
        /// so Disconnect may be called twice.
        /// </summary>
        private async void _resetConnectionTimer_Elapsed(object? state)
        {
            try
            {
                if (IsConnected)
                {
                    if (SubsInLastHour + UnsubsInLastHour > MaxHourlySubs)
                    {
                        await Logger.Debug($"Bitget Socket Hourly Subscription Limit. Bouncing socket connection. Subs: {SubsInLastHour}, UnSubs: {UnsubsInLastHour}, Total: {SubsInLastHour + UnsubsInLastHour}, Max: {MaxHourlySubs}");
                        await Disconnect();
                    }

                    // Counts stored subscription keys, not the sent-history lists used by the
                    // hourly check.
                    if (GetSubscriptionKeys().Count > MaxTotalSubs)
                    {
                        await Logger.Debug($"Bitget Socket Max Subscription Limit. Bouncing socket connection. Subs: {SubscriptionsSent.Count}, UnSubs: {UnSubscriptionsSent.Count}, Total from difference: {(SubsInLastHour - UnsubsInLastHour)}, Total from counting keys: {GetSubscriptionKeys().Count}, Max: {MaxTotalSubs}");
                        await Disconnect();
                    }
                }
            }
            catch (Exception ex)
            {
                try { await Logger.Error(ex, "_resetConnectionTimer_Elapsed"); }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// The timers are nulled after disposal so that a ping callback still running finds null
        /// and skips its re-arm.
        /// </summary>
        public override void Dispose()
        {
            _disposing = true;
            _webSocketPingTimer?.Dispose();
            _webSocketPingTimer = null;
            _resetConnectionTimer?.Dispose();
            _resetConnectionTimer = null;
            base.Dispose();
        }
    }

    /// <summary>
    /// Bitget-specific subscription record carrying instrument type, channel and instrument id
    /// beside the base fields. It starts inactive until a confirmation sets IsActive.
    /// </summary>
    public class BitgetBosSocketSubscription : BosSocketSubscriptionBase
    {
        public string? InstType { get; set; }
        public string? Channel { get; set; }
        public string? InstrumentID { get; set; }

        public BitgetBosSocketSubscription()
        {
            IsActive = false;
        }
    }
}
