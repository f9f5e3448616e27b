/*
 * Shared base for UPbit's public and private websockets. Text or binary frames are parsed into
 * UPbitBaseSocketMessage. Each message is matched to a subscription by an id built from its type,
 * its market code (public only) and its level, then passed to the processor given at construction.
 * Subscriptions are added and removed under a semaphore. Each change rebuilds every subscribe
 * request to carry the full current set of items, and every unsubscribe request to carry all items
 * except its own. A one-shot timer asks the server to list subscriptions every 10 seconds, and the
 * reply marks ids active or inactive; with the active mechanism on, changes also reset
 * subscriptions until fresh snapshots arrive.
 */
using System.Text;
using System.Text.Json;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Models.DTO.Socket;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using Microsoft.IdentityModel.Tokens;
using MITEVEX.Core.Utilities;

namespace MITEVEX.Engine.Exchanges.UPbit
{
    public abstract class UPbitBosSocketBase : BosSocketBase
    {
        /// <summary>
        /// When true, subscription ids are built without the market code; the private subscriptions
        /// are created with Codes null.
        /// </summary>
        private bool _isPrivate;

        /// <summary>
        /// Set by the first snapshot after a reset and cleared by the 5-second sweep, so only one
        /// extra reset and one sweep start for each burst of snapshots.
        /// </summary>
        private bool _expectingNewSnapshotMessages;

        private int _listSubscriptionsTimerDelayMS = 10000;

        /// <summary>
        /// One-shot timer (period -1) that the callback re-arms in its finally block, so listing
        /// requests never overlap even when a send is slow.
        /// </summary>
        private Timer _listSubscriptionsTimer;

        private string LIST_SUBSCRIPTIONS_TICKET = "LISTOFSUBS";

        /// <summary>
        /// Receives every parsed message other than health replies, subscription listings and
        /// unparseable text.
        /// </summary>
        private Func<UPbitBaseSocketMessage, Task> _uPbitBaseSocketMessageMessage;

        public override string WsUrlTest => "";

        /// <summary>
        /// When set to a market code, the raw text of every orderbook message for that code, at any
        /// level, is appended to RecordedOrderbookMessages; this class only ever appends to the
        /// list.
        /// </summary>
        public string RecordOrderbookMessagesForSymbolExchange { get; set; }

        public List<string> RecordedOrderbookMessages = new List<string>();

        /// <summary>
        /// Lets only one subscribe or unsubscribe run at a time, so the existence check, the add or
        /// remove, the request rebuild and the send in PerformActualSubscription don't interleave.
        /// </summary>
        private SemaphoreSlim _subscriptionSemaphore = new SemaphoreSlim(1);

        public UPbitBosSocketBase(MITEVEX.Engine.Credentials.ApiKey key, ILogger logger, Func<UPbitBaseSocketMessage, Task> messageProcessor, string name, string description, bool isPrivate, MITEVEX.Engine.ServicePackages.ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel)
            : base(key, logger, name, description, exchangeServicePackage, sWFunnel)
        {
            _isPrivate = isPrivate;
            SendDelay = 250;
            UseSubscriptionsNew_ACTIVE_mechanism = true;
            _uPbitBaseSocketMessageMessage = messageProcessor;
            // The first listing request fires 10 seconds after construction; the -1 period means
            // the timer fires once until it is re-armed.
            _listSubscriptionsTimer = new Timer(ListSubscriptionsTimer, null, _listSubscriptionsTimerDelayMS, -1);
        }

        /// <summary>
        /// async void timer callback: every exception, including one from logging, is caught here,
        /// because an exception escaping an async void method would go unobserved on the thread
        /// pool and end the process.
        /// </summary>
        private async void ListSubscriptionsTimer(object state)
        {
            try
            {
                // Skipped while disconnected, but the finally block still re-arms the timer, so
                // polling resumes after a reconnect.
                if (IsOpen && IsConnected)
                {
                    await Send("[ { \"method\": \"LIST_SUBSCRIPTIONS\" }, { \"ticket\": \"" + LIST_SUBSCRIPTIONS_TICKET + "\" } ]");
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error(ex, "ListSubscriptionsTimer");
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                _listSubscriptionsTimer.Change(_listSubscriptionsTimerDelayMS, -1);
            }
        }

        protected async Task HandleBaseSocketMessageMessage(string baseMessage)
        {
			UPbitBaseSocketMessage socketMessage = null;

			try
			{
				// The server's health reply is matched by exact text and only calls MessageNoticed
				// on the PING subscription, if one is registered; any other spacing falls through
				// to normal parsing.
				if (baseMessage == "{\"status\":\"UP\"}")
				{
					if (TryGetSubscription("PING", out var ping_subscription))
					{
						ping_subscription.MessageNoticed();
					}
					return;
				}

                socketMessage = SWSerializer.Deserialize<UPbitBaseSocketMessage>(baseMessage);
			}
			catch (Exception e)
			{
				// If the generic parse throws, the text is tried again as an error payload;
				// socketMessage stays null, so the text is also logged below as unparseable.
				UPbitErrorMessage errorMessage = SWSerializer.Deserialize<UPbitErrorMessage>(baseMessage);
				if (errorMessage != null)
				{
					string errorString = "There was an " + errorMessage.ErrorDetail.Name + " error with message: " + errorMessage.ErrorDetail.Message;
					await WriteToSocketLog("Socket Error: " + errorMessage.ErrorDetail.Message + ". Also see logs.");
					await Logger.LogErrorMessageOnce(errorString, "HandleBaseSocketMessageMessage");
				}
			}

			if (socketMessage == null)
            {
                await WriteToSocketLog("Unable to parse socket message to UPbitBaseSocketMessage. Message:" + baseMessage);
                return;
            }

            // A LIST_SUBSCRIPTIONS reply is turned into ids built the same way
            // PerformActualSubscription builds them. Example: public {type orderbook, codes
            // [KRW-BTC], level 10} gives 'orderbook_KRW-BTC_10', and private {type myOrder} gives
            // 'myOrder'.
            if (socketMessage.Method == "LIST_SUBSCRIPTIONS" && !socketMessage.Result.IsNullOrEmpty())
            {
                var receivedUPbitWebSocketSubscriptionTypes = new List<string>();
                foreach (var item in socketMessage.Result)
                {
                    // A private item yields one id with no code, and continue skips the per-code
                    // loop; private items are created with Codes null.
                    if (_isPrivate)
                    {
                        string subName = item.Type ?? "";

                        if (item.Level != null)
                        {
                            subName += $"_{item.Level}";
                        }

                        receivedUPbitWebSocketSubscriptionTypes.Add(subName);
                        continue;
                    }

                    foreach (var code in item.Codes)
                    {
                        string subName2 = item.Type ?? "";
                        if (!_isPrivate)
                        {
                            subName2 += "_" + code;
                        }

                        if (item.Level != null)
                        {
                            subName2 += $"_{item.Level}";
                        }

                        receivedUPbitWebSocketSubscriptionTypes.Add(subName2);
                    }
                }

                // Any local subscription the server did not list is marked inactive, except PING,
                // which is exempt; listed subscriptions that were inactive are set active again.
                foreach (BosSocketSubscriptionDTO subscription in GetBosSocketSubscriptions())
                {
                    if (!receivedUPbitWebSocketSubscriptionTypes.Contains(subscription.SubscriptionId) && subscription.SubscriptionId != "PING")
                    {
                        subscription.IsActive = false;
                    }
                    else if (!subscription.IsActive)
                    {
                        subscription.IsActive = true;
                    }
                }

                return;
            }

            socketMessage.ReceivedMessageString = baseMessage;
            // Routing id for data messages, built like the subscription ids, e.g. 'trade_KRW-BTC'
            // on the public socket or 'myAsset' on the private one.
            var subscriptionId = socketMessage.Type ?? "";
            if (!_isPrivate)
            {
                subscriptionId += "_" + socketMessage.Code;
            }

            if (socketMessage.Level != null)
            {
                subscriptionId += $"_{socketMessage.Level}";
            }

            if (TryGetSubscription(subscriptionId, out var subBase))
            {
                subBase.MessageNoticed();
            }
            else
            {
                // The message is still passed to the processor below even when no subscription
                // matches; subBase is then null, so the snapshot step is skipped.
                await Logger.LogWarningMessageOnce("Could not find subscription for " + socketMessage.Type);
            }

            if (UseSubscriptionsNew_ACTIVE_mechanism && socketMessage.StreamType == "SNAPSHOT" && subBase is UPbitBosSocketSubscription subscriptionBase)
            {
                // When we get the first snapshot, after this all snapshots are confirming a new sub (after race condition activation bug leaves this called twice)
                if (!_expectingNewSnapshotMessages)
                {
                    // This reset clears any snapshot flags set before this message, so only
                    // snapshots from now on count. The sweep then deactivates, 5 seconds later,
                    // every subscription that received none.
                    _expectingNewSnapshotMessages = true;
                    UpdateSubscriptionSubscribeAndUnsubscribes();
                    // Not awaited, so handling continues while the sweep waits its 5 seconds.
                    _ = UpdateSubscriptionActiveState();
                }

                subscriptionBase.SnapshotReceived = true;
                subscriptionBase.IsActive = true;
            }

            // Exceptions from the processor propagate to the caller: ProcessData logs them, while
            // ProcessMessage does not catch them.
            await _uPbitBaseSocketMessageMessage(socketMessage);

            // Recording happens after processing and compares only the code, so every orderbook
            // level for that market is stored.
            if (!string.IsNullOrWhiteSpace(RecordOrderbookMessagesForSymbolExchange) && socketMessage.Type == "orderbook" && socketMessage.Code == RecordOrderbookMessagesForSymbolExchange)
            {
                RecordedOrderbookMessages.Add(baseMessage);
            }
        }

        // Extra mechanism to ensure snapshots are received before a subscription is considered active
        private async Task UpdateSubscriptionActiveState()
        {
            await Task.Delay(5000);

            var subscriptions = GetBosSocketSubscriptionsInternal();
            foreach (UPbitBosSocketSubscription item in subscriptions)
            {
                item.IsActive = item.SnapshotReceived;
            }

            _expectingNewSnapshotMessages = false;
        }

        /// <summary>
        /// Text frames go straight to the handler; unlike ProcessData, no exception is caught here.
        /// </summary>
        protected override async Task ProcessMessage(string message)
        {
            if (ShowMessagesInLog)
            {
                await WriteToSocketLog(message);
            }

            await HandleBaseSocketMessageMessage(message);
        }

        /// <summary>
        /// Binary frames are decoded as UTF-8 first; any failure here, including one from the
        /// handler or the processor, is logged rather than rethrown.
        /// </summary>
        protected override async Task ProcessData(byte[] data)
        {
            try
            {
                string stringData = Encoding.UTF8.GetString(data);
                if (ShowMessagesInLog)
                {
                    await WriteToSocketLog(stringData);
                }

                await HandleBaseSocketMessageMessage(stringData);
            }
            catch (Exception e)
            {
                await Logger.Error(e, "ProcessData");
            }
        }

        /// <summary>
        /// Every subscription's request lists are rebuilt before the manual request goes out. With
        /// the active mechanism on, this also marks all subscriptions inactive until their
        /// snapshots arrive.
        /// </summary>
        public override Task SendManualRequest(BosSocketRequestBase request)
        {
            UpdateSubscriptionSubscribeAndUnsubscribes();
            return base.SendManualRequest(request);
        }

        protected async Task PerformActualSubscription(SWSubscribeType subscribeType, UPbitWebSocketSubscriptionItem bosSocketSubscriptionPOCO)
        {
            await _subscriptionSemaphore.WaitAsync();
            try
            {
                // Codes are joined with commas in the id, e.g. 'ticker_A,B', but a server listing
                // yields one id per code ('ticker_A', 'ticker_B'). Multi-code items therefore
                // never match a listing and get marked inactive, hence the warning.
                if (bosSocketSubscriptionPOCO.Codes != null && bosSocketSubscriptionPOCO.Codes.Count > 1)
                {
                    await Logger.LogWarningMessageOnce("Trying to subscribe to multiple codes in the UPbit websocket in the same type subscription. This will case issues with subscription management.");
                }

                var assumedSubname = bosSocketSubscriptionPOCO.Type ?? "";
                if (!_isPrivate && bosSocketSubscriptionPOCO.Codes != null && bosSocketSubscriptionPOCO.Codes.Count > 0)
                {
                    assumedSubname += "_" + string.Join(",", bosSocketSubscriptionPOCO.Codes);
                }

                // A level suffix is added only for the orderbook item subtype, so a plain item
                // never carries one.
                if (bosSocketSubscriptionPOCO is UPbitWebSocketOrderBookSubscriptionTypeItem lvl)
                {
                    assumedSubname += $"_{lvl.Level}";
                }

                if (subscribeType == SWSubscribeType.Subscribe)
                {
                    // A repeated subscribe for the same id returns quietly here instead of
                    // reaching the duplicate-add exception below.
                    if (TryGetSubscription(assumedSubname, out var subBase) && subBase is UPbitBosSocketSubscription)
                    {
                        await WriteToSocketLog("Subscribe - " + assumedSubname + " - already subscribed");
                        return;
                    }

                    var ticket = new UPbitWebSocketSubscriptionTicket();
                    // The id doubles as the ticket, so each subscription's requests carry their
                    // own ticket.
                    ticket.Ticket = assumedSubname;

                    var newSubscription = new UPbitBosSocketSubscription(ticket, bosSocketSubscriptionPOCO);
                    newSubscription.SubscriptionId = assumedSubname;
                    newSubscription.SubscribeRequest = new UPbitBosSocketRequest(ticket, BosSocketRequestType.Subscribe);
                    newSubscription.UnSubscribeRequest = new UPbitBosSocketRequest(ticket, BosSocketRequestType.Unsubscribe);

                    if (!await TryAddSubscription(newSubscription.SubscriptionId, newSubscription))
                    {
                        await WriteToSocketLog("Subscribe - " + assumedSubname + " - could not be added twice");
                        throw new Exception("We tried to add the same subscription twice. This doesn't make sense");
                    }

                    // Rebuilt after the add, so the new subscribe request, and every other one,
                    // lists the full set including this item.
                    UpdateSubscriptionSubscribeAndUnsubscribes();

                    await Send(newSubscription.SubscribeRequest, "PerformActualSubscription");
                    return;
                }

                // Unsubscribing needs the id to exist and to be removed before anything is sent;
                // either failure is only logged.
                if (!TryGetSubscription(assumedSubname, out var existing))
                {
                    await WriteToSocketLog("Could not Unsubscribe - " + assumedSubname + " - does not exist");
                    return;
                }

                if (!await TryRemoveSubscription(assumedSubname))
                {
                    await WriteToSocketLog("Could not Remove - " + assumedSubname + " - from subscriptions");
                    return;
                }

                await WriteToSocketLog("Unsubscribe - " + existing.SubscriptionId);

                if (existing is UPbitBosSocketSubscription subBase2)
                {
                    subBase2.IsActive = false;
                }

                // The removed subscription is no longer in the list, so its unsubscribe request
                // keeps the set from the previous rebuild: every item except its own, and that set
                // is what gets sent.
                UpdateSubscriptionSubscribeAndUnsubscribes();

                await Send(existing.UnSubscribeRequest, "PerformActualSubscription");
            }
            finally
            {
                _subscriptionSemaphore.Release();
            }
        }

        /// <summary>
        /// Gives each UPbit subscription's subscribe request the full list of subscribed items, and
        /// its unsubscribe request that list minus its own item. Example: with ticker, trade and
        /// orderbook subscribed, the trade unsubscribe request carries ticker and orderbook.
        /// </summary>
        private void UpdateSubscriptionSubscribeAndUnsubscribes()
        {
			var subBases = GetBosSocketSubscriptionsInternal();
			var subbedList = new List<UPbitWebSocketSubscriptionItem>();
            foreach (var subBase in subBases)
            {
                if (subBase is UPbitBosSocketSubscription subscription)
                {
                    subbedList.Add(subscription.SubscriptionType);

                    // With the active mechanism on, every rebuild marks all subscriptions inactive
                    // with no snapshot, so each one waits for a fresh snapshot before counting as
                    // active.
                    if (UseSubscriptionsNew_ACTIVE_mechanism)
                    {
                        subscription.SnapshotReceived = false;
                        subBase.IsActive = false;
                    }
                }
            }

            foreach (var subBase in subBases)
            {
                if (subBase is UPbitBosSocketSubscription)
                {
                    var request = (UPbitBosSocketRequest)subBase.SubscribeRequest;
                    request.SetUPbitWebSocketSubscriptionTypes(subbedList);
                    var removals = subbedList.Where((x) => x != (subBase as UPbitBosSocketSubscription).SubscriptionType).ToList();
                    var unSubRequest = (UPbitBosSocketRequest)subBase.UnSubscribeRequest;
                    unSubRequest.SetUPbitWebSocketSubscriptionTypes(removals);
                }
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }
	}
}
