/*
 * Base client for an exchange WebSocket that keeps a table of subscriptions, sends requests one at
 * a time, and passes each incoming text or binary frame to a per-instance buffer whose handlers
 * end in the overridable ProcessMessage and ProcessData. Four one-shot timers re-arm themselves
 * and drive the background work. One reconnects, re-sends stalled subscriptions, trims per-minute
 * counters and publishes status; one reports changed subscriptions; one raises a stability report
 * with recent reconnect counts; and one tears down and rebuilds the connection and buffers when
 * the last message has waited too long. On connect the code publishes status, sends the
 * authentication request and resubscribes; on close it discards queued frames and marks
 * subscriptions inactive. Log lines and status snapshots pass through their own buffers before
 * reaching subscribers, and Dispose stops the timers and releases the buffers and registrations.
 */
using ConcurrentCollections;
using MessagePack.Internal;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Socket;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Logging;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net.WebSockets;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MITEVEX.Engine.Exchanges.Sockets
{
    /// <summary>
    /// Derived classes supply the two URLs and the authentication request, and override
    /// ProcessMessage and ProcessData to handle incoming frames.
    /// </summary>
    public abstract class BosSocketBase : SWClientWebSocketBase, IBosSocket
    {
        /// <summary>
        /// Keyed by subscription id; TryAddSubscription copies the key into the value's
        /// SubscriptionId so the two stay equal.
        /// </summary>
        private readonly SWConcDictionary<string, BosSocketSubscriptionBase> _subscriptions = new();
        /// <summary>
        /// One slot, so the request-based Send and the string SendManualRequest deliver one message
        /// at a time, each followed by its SendDelay pause; the plain Send(string) does not take
        /// it.
        /// </summary>
        private readonly SemaphoreSlim _sendSemaphoreSlim = new(1, 1);
        private readonly int _sendWindowInSeconds = 10; // If a request has been holding for this many seconds but hasn't been sent, give a warning.
        private readonly int _reSubscribeRequestDelayInSeconds = 10; //resend subscribe after  _reSubscribeRequestDelayInSeconds seconds from when it was last sent. 
        /// <summary>
        /// Period of the stability report in milliseconds.
        /// </summary>
        private readonly int _stabilityTimerIntervalMS = 5000;

        /// <summary>
        /// Set on every text or binary frame and reported as LastMessageTimestampUTC.
        /// </summary>
        private DateTime _lastMessageUTC;
        private bool _disposed;
        private Timer? _runningTimer;
        /// <summary>
        /// One timestamp per Connect that gets past the already-connected check;
        /// StabilityTimerCallBack trims it to the last minute before counting.
        /// </summary>
        private ConcurrentQueue<DateTime> _reconnectsInLastMinuteTracker = [];
        /// <summary>
        /// Counts connection attempts; the status reports it minus one, so a first connection shows
        /// 0 reconnects and 0 attempts also shows 0.
        /// </summary>
        private int _connectionCount;

        private Timer? _stabilityTimer;
        private Timer? _bosSocketSubscriptionsChangedTimer;

        private ConcurrentHashSet<Func<string, Task>> _socketLogMessageSubscribers = [];
        private ConcurrentHashSet<Func<BosSocketStatusDTO, Task>> _statusChangedSubscribers = [];
        /// <summary>
        /// Its handler is LogAndPassAlongMessage, which filters, stores and forwards each line.
        /// </summary>
        private SWSingleActionBuffer<string> _onSocketLogMessageBuffer;
        /// <summary>
        /// Its handler is PassAlongStatusChanged, which hands each snapshot to every status
        /// subscriber.
        /// </summary>
        private SWSingleActionBuffer<BosSocketStatusDTO> _onStatusChangedBuffer;
        private ConcurrentHashSet<Func<List<BosSocketSubscriptionDTO>, Task>> _bosSocketSubscriptionsChangedSubscribers = [];

        /// <summary>
        /// Raised from the stability timer thread with the socket id, connection state and
        /// reconnects in the last minute.
        /// </summary>
        internal event EventHandler<BosSocketStabilityEventArgs> BosSocketStabilityReport;

        protected bool _isAuthenticated;
        /// <summary>
        /// Starts true and changes only through OnlineMonitor_OnlineStatusChanged; while false the
        /// running timer neither reconnects nor re-sends subscriptions.
        /// </summary>
        protected bool _isOnline = true;
        /// <summary>
        /// Both Connect and SetAsAuthenticated reset this to 0, and AuthenticateKey stops sending
        /// once it reaches _consecutiveAuthRetriesAllowed.
        /// </summary>
        protected int _consecutiveAuthAttempt;
        protected int _consecutiveAuthRetriesAllowed = 3;
        protected readonly SWFunnel _sWFunnel;
        public Guid Id { get; } = Guid.NewGuid();
        public ApiKey Key;
        /// <summary>
        /// Called on every Connect when set, so headers can change between reconnects.
        /// </summary>
        public Func<Dictionary<string, string>> GetCustomHeaders;
        public bool ReconnectOnFailure { get; set; } = true;

        public abstract string WsUrlTest { get; }
        public abstract string WsUrlLive { get; }

        protected ILogger Logger { get; private set; }
        public bool ShowMessagesInLog { get; set; }
        /// <summary>
        /// Selects the active-tracking subscription path, which changes Resubscribe, the resend
        /// gate in Send, the running-timer resend and what OnClosed resets.
        /// </summary>
        public bool UseSubscriptionsNew_ACTIVE_mechanism { get; set; }
        /// <summary>
        /// Adds a 100 ms pause before each message is processed so the queue grows.
        /// </summary>
        public bool DelayMessagesToBuildUpQueue { get; set; }
        public string Name { get; private set; }
        public string Description { get; private set; }

        public string WsBaseUrl
        {
            get
            {
                // Any site other than Live, not only a test site, maps to the test URL.
                if (Key.Site != ExchangeSite.Live) { return WsUrlTest; }
                return WsUrlLive;
            }
        }

        /// <summary>
        /// Milliseconds to wait after each send while the send semaphore is still held, so
        /// consecutive sends are spaced at least this far apart.
        /// </summary>
        public int SendDelay { get; set; }
        public ExchangeSite Site => Key.Site;
        public string AccountName => Key.AccountName;
        public ExchangeName Exchange => Key.ExchangeName;

        #region Diagnostic Stuff

        /// <summary>
        /// Replaced by fresh queues in Connect, Disconnect and OnClosed, so the reported counts
        /// cover only the current connection.
        /// </summary>
        public ConcurrentQueue<DateTime> SubscriptionsSent = new();
        public ConcurrentQueue<DateTime> UnSubscriptionsSent = new();
        public int MaximumMessageProcessDelay { get; protected set; } = TimeUtils.MS_IN_MINUTE; // Used when you suspect the message queue has deadlocked and want to bounce it and start a new queue. This interval is in milliseconds.
        /// <summary>
        /// Holds at most the latest 200 formatted log lines; LogAndPassAlongMessage drops the
        /// oldest first.
        /// </summary>
        private ConcurrentQueue<string> _socketLogMessages = new();

        /// <summary>
        /// True only while BounceMessageBuffer runs; meanwhile new text frames are not queued and
        /// queued records are skipped.
        /// </summary>
        private bool _messageBufferBusyBouncing;
        /// <summary>
        /// Held for the whole of Connect; the running timer reads CurrentCount 0 as a connect in
        /// progress and skips its tick.
        /// </summary>
        private SemaphoreSlim? _semaphoreConnect = new SemaphoreSlim(1, 1);

        private SWBuffer<MessageRecord> _messageBuffer;
        private ConcurrentQueue<DateTime> _messagesInLastMinuteTracker = [];
        private Timer? _socketMessageBouncingTimer;
        private int _socketBouncingIntervalMilliseconds = 5000;
        /// <summary>
        /// The record most recently handed to DoProcessMessage; GetMessageWaitOnQueue measures from
        /// it and BounceMessageBuffer logs it.
        /// </summary>
        private MessageRecord? _lastProcessedMessage;

        private SWBuffer<byte[]> _dataBuffer;
        private ConcurrentQueue<DateTime> _dataPacketsInLastMinuteTracker = [];

        #region Constructor and related

        /// <summary>
        /// Creates the buffers and starts all timers, so a new instance begins connecting on its
        /// own when online and ReconnectOnFailure is true.
        /// </summary>
        public BosSocketBase(ApiKey key, ILogger logger, string name, string description, ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel, ClientCertificateManager? certificateManager = null) : base(exchangeServicePackage, certificateManager)
        {
            Key = key;
            Logger = logger;
            Name = name;
            Description = description;
            _exchangeServicePackage = exchangeServicePackage;
            _sWFunnel = sWFunnel;
            // The log and status buffers are created once here; ReCreateBuffers replaces only the
            // message and data buffers.
            _onSocketLogMessageBuffer = _exchangeServicePackage.BufferManager.CreateAllItemsBuffer<string>(LogAndPassAlongMessage, $"BockSocket|{Key.ExchangeName}|{Key.GetAPIKeyUniqueIdSubString()}|SocketLogMessage|{name}");
            _onStatusChangedBuffer = _exchangeServicePackage.BufferManager.CreateAllItemsBuffer<BosSocketStatusDTO>(PassAlongStatusChanged, $"BockSocket|{Key.ExchangeName}|{Key.GetAPIKeyUniqueIdSubString()}|StatusChanged |{name}");

            // On this first call both buffer fields are null, so nothing is disposed before the
            // message and data buffers are created.
            ReCreateBuffers();

            // Each timer uses an infinite period, so it fires once; its callback re-arms it in
            // finally, and the next run cannot start before the previous one ends.
            _stabilityTimer = new Timer(StabilityTimerCallBack, default, _stabilityTimerIntervalMS, Timeout.Infinite);
            _socketMessageBouncingTimer = new Timer(SocketBouncingTimerCallBack, default, _socketBouncingIntervalMilliseconds, Timeout.Infinite);

            // First check after 50 ms; after that the callback re-arms every 500 ms.
            _bosSocketSubscriptionsChangedTimer = new Timer(CheckAndSendBosSocketSubscriptionsChanged, default, 50, Timeout.Infinite); // Magic Number alert! Hate timers.
            // Due time 0 runs the first tick at once; later ticks are re-armed at 50 ms in debug
            // builds and 250 ms otherwise.
            _runningTimer = new Timer(_runningTimerCallBack, default, 0, Timeout.Infinite);   // Magic Number alert! Hate timers.

            // Dispose removes this registration again.
            _exchangeServicePackage.OnlineMonitor.SubscribeToOnlineStatusChanged(MITEVEX.Models.EngineModels.SWSubscribeType.Subscribe, OnlineMonitor_OnlineStatusChanged);
            _exchangeServicePackage.BosSocketTracker.BosSocketConstructed(Id, this);
        }

        #endregion

        #region Running Timer

        /// <summary>
        /// async void timer callback, so every exception is caught here and logged; a failing
        /// logger is ignored.
        /// </summary>
        private async void _runningTimerCallBack(object? state)
        {
            try
            {
                // Skips the whole tick while Connect holds the semaphore, including counter
                // trimming and status; finally still re-arms the timer.
                if (_semaphoreConnect.CurrentCount == 0) { return; }

                if (_isOnline && IsConnected && UseSubscriptionsNew_ACTIVE_mechanism)
                {
                    foreach (var item in _subscriptions)
                    {
                        // A subscription is re-sent only when it has been inactive for 5s, is not
                        // marked for unsubscription, and was last sent more than 10s ago; for
                        // example, a request sent at t=0 is skipped at t=8s and re-sent at t=11s.
                        if (item.Value.NotActiveFor5s() && !item.Value.MarkedForUnsubscription)
                        {
                            if (item.Value.LastSubscriptionSentUTC < SWDateTime.UTCNow.AddSeconds(-_reSubscribeRequestDelayInSeconds)) // Otherwise it will be doubled up and re-sent by the above Resubscribe bit of code
                            {
                                // Send checks the same 10-second window again, so a request that
                                // passes here also passes there.
                                await Send(item.Value.SubscribeRequest);
                            }
                        }
                    }
                }

                // When the socket is down and reconnection is allowed, every tick tries again;
                // Connect itself logs any failure.
                if (_isOnline && !IsConnected && ReconnectOnFailure) { await Connect(); }

                var minuteAgo = SWDateTime.UTCNow.AddMinutes(-1);
                // Timestamps are enqueued in time order, so removing from the front until the
                // first one inside the last minute leaves exactly the last minute's entries.
                while (_messagesInLastMinuteTracker.TryPeek(out var messageDateTime) && messageDateTime < minuteAgo) { _messagesInLastMinuteTracker.TryDequeue(out messageDateTime); }
                while (_dataPacketsInLastMinuteTracker.TryPeek(out var messageDateTime) && messageDateTime < minuteAgo) { _dataPacketsInLastMinuteTracker.TryDequeue(out messageDateTime); }

                await DoStatusChanged();// In case something changed and hasn't been passed along yet.
            }
            catch (Exception ex) { try { await Logger.Error(ex); } catch (Exception) { } }
            finally { if (!_disposed) { if (BuildConfigStatics.IsDebug) { _runningTimer?.Change(50, Timeout.Infinite); } else { _runningTimer?.Change(250, Timeout.Infinite); } } }
        }

        /// <summary>
        /// Builds a snapshot only when someone has subscribed, and queues it on the status buffer
        /// rather than calling subscribers directly.
        /// </summary>
        protected async Task DoStatusChanged()
        {
            if (_statusChangedSubscribers.Count > 0)
            {
                var status = GetStatusDTO();
                await _onStatusChangedBuffer.Enqueue(status);
            }
        }

        public BosSocketStatusDTO GetStatusDTO()
        {
            // Fields are read without a lock, so a snapshot can mix values taken at slightly
            // different moments; ReConnectionCount is the attempt count minus one, floored at 0.
            return new BosSocketStatusDTO
            {
                SocketId = Id,
                IsConnected = IsConnected,
                IsAuthenticated = _isAuthenticated,
                IsOnline = _isOnline,
                LastMessageTimestampUTC = _lastMessageUTC,
                ReConnectionCount = _connectionCount == 0 ? 0 : _connectionCount - 1,
                Subscriptions = _subscriptions.Select(x => x.Value.SubscriptionId).ToList(),
                IsOpen = IsOpen,
                MessageQueueCount = _messageBuffer == null ? 0 : _messageBuffer.Length,
                MessagesInLastMinute = _messagesInLastMinuteTracker.Count,
                DataQueueCount = _dataBuffer == null ? 0 : _dataBuffer.Length,
                DataPacketsInLastMinute = _dataPacketsInLastMinuteTracker.Count,
                SubscriptionsSentCount = SubscriptionsSent.Count(),
                UnSubscriptionsSentCount = UnSubscriptionsSent.Count(),
                AverageMessageDelayOnQueue = GetMessageWaitOnQueue()
            };
        }

        /// <summary>
        /// Publishes status only when the online flag actually changes value.
        /// </summary>
        private async Task OnlineMonitor_OnlineStatusChanged(OnlineMonitorEventArgs e)
        {
            if (_isOnline != e.IsOnline)
            {
                _isOnline = e.IsOnline;
                await DoStatusChanged();
            }
        }

        /// <summary>
        /// A copy, so callers can enumerate it while new lines are added.
        /// </summary>
        public List<string> GetLatestSocketLogMessages() { return _socketLogMessages.ToList(); }

        #endregion

        /// <summary>
        /// Collects every dirty subscription's DTO and clears its flag, then hands the list to each
        /// subscriber; the list may be empty, and callbacks still receive it.
        /// </summary>
        private async void CheckAndSendBosSocketSubscriptionsChanged(object? state)
        {
            try
            {
                List<BosSocketSubscriptionDTO> dirtySubscriptions = [];

                foreach (var item in _subscriptions.Values)
                {
                    if (item.IsDirty) { dirtySubscriptions.Add(item.GetDTO()); item.IsDirty = false; }
                }

                foreach (var callback in _bosSocketSubscriptionsChangedSubscribers)
                {
                    // Callbacks are awaited one after another, and the next one starts only when
                    // the previous completes.
                    await callback(dirtySubscriptions);
                }
            }
            catch (Exception ex) { try { await Logger.Error(ex); } catch (Exception) { } }
            finally { _bosSocketSubscriptionsChangedTimer?.Change(500, Timeout.Infinite); } // Hate timers.
        }

        /// <summary>
        /// Subscriptions are matched by delegate equality in a set, so adding the same callback
        /// twice keeps one entry, and removing an unknown callback does nothing.
        /// </summary>
        public void SubscribeToSocketSubscriptionsChanged(SWSubscribeType subscribeType, Func<List<BosSocketSubscriptionDTO>, Task> callback)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            { _bosSocketSubscriptionsChangedSubscribers.Add(callback); }
            else
            { _bosSocketSubscriptionsChangedSubscribers.TryRemove(callback); }
        }

        public void SubscribeToSocketLogMessage(SWSubscribeType subscribeType, Func<string, Task> callback)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            { _socketLogMessageSubscribers.Add(callback); }
            else
            { _socketLogMessageSubscribers.TryRemove(callback); }
        }

        public void SubscribeToStatusChanged(SWSubscribeType subscribeType, Func<BosSocketStatusDTO, Task> callback)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            { _statusChangedSubscribers.Add(callback); }
            else
            { _statusChangedSubscribers.TryRemove(callback); }
        }

        /// <summary>
        /// Handler for the log buffer: stores a timestamped copy in the 200-line history, then
        /// awaits each log subscriber in turn.
        /// </summary>
        private async Task LogAndPassAlongMessage(string originalMessage)
        {
            // The match is case-sensitive, and the whole line is dropped, so it neither enters the
            // history nor reaches subscribers.
            if (originalMessage.IndexOf("secret") != -1) { return; } // Base 64 passwords are secrets and should never be logged anywhere.

            // For example, "Socket Closed." becomes "2000-01-01 10:15:30.250 - Socket Closed."
            // with millisecond precision.
            var message = $"{SWDateTime.UTCNow.ToString("yyyy-MM-dd HH:mm:ss.fff")} - {originalMessage}";

            _socketLogMessages.Enqueue(message);
            while (_socketLogMessages.Count > 200) { _socketLogMessages.TryDequeue(out var _); }

            foreach (var callback in _socketLogMessageSubscribers)
            {
                await callback(message);
            }
        }

        private async Task PassAlongStatusChanged(BosSocketStatusDTO status)
        {
            foreach (var callback in _statusChangedSubscribers)
            {
                await callback(status);
            }
        }

        /// <summary>
        /// Queues the line on the log buffer; filtering, storing and forwarding happen in its
        /// handler.
        /// </summary>
        protected async Task WriteToSocketLog(string message)
        {
            await _onSocketLogMessageBuffer.Enqueue(message);
        }

        #region Data Callback 

        /// <summary>
        /// Text frames are stamped on arrival, and that time goes into the record so queue wait is
        /// measured from receipt.
        /// </summary>
        protected override async Task OnMessageReceived(string message)
        {
            try
            {
                _lastMessageUTC = SWDateTime.UTCNow;
                await EnqueueMessage(message, _lastMessageUTC);
                // Counted even when EnqueueMessage drops the frame during a bounce.
                _messagesInLastMinuteTracker.Enqueue(_lastMessageUTC);
            }
            catch (Exception ex) { try { await Logger.Error(ex); } catch (Exception) { } }
        }

        /// <summary>
        /// Binary frames are not dropped during a bounce; they go straight to the data buffer when
        /// it exists.
        /// </summary>
        protected override async Task OnDataReceived(byte[] data)
        {
            try
            {
                _lastMessageUTC = SWDateTime.UTCNow;
                await EnqueueData(data);
                _dataPacketsInLastMinuteTracker.Enqueue(_lastMessageUTC);
            }
            catch (Exception ex) { try { await Logger.Error(ex); } catch (Exception) { } }
        }

        #endregion

        /// <summary>
        /// Runs when the socket closes: clears authentication, discards queued frames from the old
        /// connection, resets the send counters and publishes status.
        /// </summary>
        protected override async Task OnClosed()
        {
            try
            {
                _isAuthenticated = false;
                _messageBuffer.DiscardContentsOnce();
                _dataBuffer.DiscardContentsOnce();
                SubscriptionsSent = new();
                UnSubscriptionsSent = new();
                if (UseSubscriptionsNew_ACTIVE_mechanism)
                {
                    foreach (var item in _subscriptions)
                    {
                            // Marked inactive so that Resubscribe on the next connect, and the
                            // running timer after 5s, send them again.
                            item.Value.IsActive = false;
                    }
                }

                await DoStatusChanged();
                await WriteToSocketLog("Socket Closed.");
            }
            catch (Exception ex) { try { await Logger.Error(ex); } catch (Exception) { } }
        }

        /// <summary>
        /// Order matters: authentication is sent before Resubscribe, so private subscriptions wait
        /// until SetAsAuthenticated calls Resubscribe again once the derived class confirms login.
        /// </summary>
        protected override async Task OnConnected()
        {
            try
            {
                await DoStatusChanged();
                await WriteToSocketLog("Socket Connected.");
                await AuthenticateKey();
                await Task.Delay(100);
                await Resubscribe();
            }
            catch (Exception ex) { try { await Logger.Error(ex); } catch (Exception) { } }
        }

        #region Connect/Disconnect

        /// <summary>
        /// The connect semaphore stops concurrent connects; failures are logged and not rethrown,
        /// so the running timer simply retries on a later tick.
        /// </summary>
        public async Task Connect()
        {
            await _semaphoreConnect.WaitAsync();

            try
            {
                // Already connected: nothing is counted and the semaphore is still released in
                // finally.
                if (IsConnected) { return; }

                _consecutiveAuthAttempt = 0;
                _connectionCount++;
                _reconnectsInLastMinuteTracker.Enqueue(SWDateTime.UTCNow);

                SubscriptionsSent = new();
                UnSubscriptionsSent = new();

                Dictionary<string, string> customHeaders = [];

                if (GetCustomHeaders != null) { customHeaders = GetCustomHeaders(); }


                // Picks the same URL as WsBaseUrl: Live goes to the live URL and everything else
                // to the test URL.
                await ConnectAsync(new(Key.Site == ExchangeSite.Live ? WsUrlLive : WsUrlTest), customHeaders);
            }
            catch (Exception ex)
            {
                await LogErrorMessage(ex);
            }
            finally
            {
                _semaphoreConnect?.Release();
            }
        }

        /// <summary>
        /// Supplies the request that AuthenticateKey sends; called only when NeedsAuthentication is
        /// true.
        /// </summary>
        protected abstract Task<BosSocketRequestBase> GetAuthenticationRequest();

        /// <summary>
        /// Does not take the connect semaphore or change ReconnectOnFailure, so when that flag is
        /// true the running timer reconnects on its next tick.
        /// </summary>
        public async Task Disconnect()
        {
            SubscriptionsSent = new();
            UnSubscriptionsSent = new();
            await CloseAsync(WebSocketCloseStatus.NormalClosure, "Closing");
            await DoStatusChanged();
        }

        #endregion

        #region Control Subscriptions

        protected bool TryGetSubscription(string key, out BosSocketSubscriptionBase value)
        {
            return _subscriptions.TryGetValue(key, out value);
        }

        /// <summary>
        /// An existing key counts as success and keeps its stored value unchanged; a new key gets
        /// its SubscriptionId set and is inserted, and status is published in both cases.
        /// </summary>
        protected async Task<bool> TryAddSubscription(string key, BosSocketSubscriptionBase value)
        {
            var _added = false;

            if (_subscriptions.TryGetValue(key, out var _)) { _added = true; }
            else { value.SubscriptionId = key; _added = _subscriptions.TryAdd(key, value); }

            if (_added)
            {
                await DoStatusChanged();
            }

            return _added;
        }

        /// <summary>
        /// Status is published only when an entry was actually removed.
        /// </summary>
        protected async Task<bool> TryRemoveSubscription(string key)
        {
            var wasRemoved = _subscriptions.TryRemove(key, out var _);

            if (wasRemoved)
            {
                await DoStatusChanged();
            }

            return wasRemoved;
        }

        protected List<string> GetSubscriptionKeys()
        {
            return _subscriptions.Select(x => x.Key).ToList();
        }

        /// <summary>
        /// A snapshot list, so it stays valid while entries are added or removed; Send searches it
        /// to find the subscription a request belongs to.
        /// </summary>
        internal List<BosSocketSubscriptionBase> GetBosSocketSubscriptionsInternal()
        {
            return _subscriptions.Select(x => x.Value).ToList();
        }

        /// <summary>
        /// Returns Active Subscriptions
        /// </summary>
        public List<BosSocketSubscriptionDTO> GetBosSocketSubscriptions()
        {
            // Includes every entry in the table, whatever its IsActive state.
            return _subscriptions.Select(x => x.Value.GetDTO()).ToList();
        }

        /// <summary>
        /// When the socket is not open the table is emptied locally; when it is open, only
        /// unsubscribe requests go out, and the entries stay in the table.
        /// </summary>
        public async Task UnsubscribeToAll()
        {
            if (!IsOpen)
            {
                _subscriptions.Clear();
                await DoStatusChanged();
            }
            else
            {
                foreach (var item in _subscriptions)
                {
                    await Send(item.Value.UnSubscribeRequest);
                }
            }
        }

        /// <summary>
        /// Sends pending unsubscribes and missing subscribes; private subscriptions go out only
        /// after authentication.
        /// </summary>
        protected async Task Resubscribe()
        {
            if (UseSubscriptionsNew_ACTIVE_mechanism)
            {
                // In the active-tracking mode, nothing is sent unless at least one subscription is
                // inactive.
                if (_subscriptions.Count(x => x.Value.IsActive == false) > 0)
                {
                    await WriteToSocketLog("Resubscribing to previous subscriptions...");

                    var counter = 0;

                    foreach (var item in _subscriptions)
                    {
                        //Unsubscribe
                        if (item.Value.MarkedForUnsubscription)
                        {
                            await Send(item.Value.UnSubscribeRequest);
                        }
                        //Subscribe
                        else if (!item.Value.IsActive)
                        {
                            // The counter counts requests handed to Send, which can still withhold
                            // a subscribe under its 10-second window.
                            if (!item.Value.IsPrivate || _isAuthenticated) { await Send(item.Value.SubscribeRequest); counter++; }
                        }
                    }

                    await WriteToSocketLog($"Resubscribed message sent for {counter} subscriptions. There are {_subscriptions.Count(x => x.Value.IsActive == true)} active subscriptions");

                }

            }
            else
            {
                // Without active tracking, every subscription's request is sent on each call,
                // regardless of earlier confirmation.
                foreach (var item in _subscriptions)
                {
                    //Unsubscribe
                    if (item.Value.MarkedForUnsubscription)
                    {
                        await Send(item.Value.UnSubscribeRequest);
                    }
                    //Subscribe
                    else if (!item.Value.IsPrivate || _isAuthenticated) { await Send(item.Value.SubscribeRequest); }
                }
            }
        }

        #endregion

        #region Sending

        /// <summary>
        /// Sends raw text under the send semaphore with the SendDelay pause; a null request or a
        /// closed socket is ignored, and an exception is logged and reported through the funnel.
        /// </summary>
        public virtual async Task SendManualRequest(string request)
        {
            if (request == null || !IsOpen)
            {
                return;
            }

            await _sendSemaphoreSlim.WaitAsync();

            try
            {
                await SendTextAsync(request);
                await WriteToSocketLog($"Sent message: {request}");

                if (SendDelay > 0)
                {
                    await Task.Delay(SendDelay);
                }
            }
            catch (Exception ex)
            {
                await Logger.Error(ex);
                await _sWFunnel.AppFeedback($"Caught exception when sending request.", LoggerLevel.Error, Key.ExchangeName);
            }
            finally
            {
                _sendSemaphoreSlim?.Release();
            }
        }

        /// <summary>
        /// Exceptions from Send are logged here instead of reaching the caller.
        /// </summary>
        public virtual async Task SendManualRequest(BosSocketRequestBase request)
        {
            try
            {
                await Send(request);
            }
            catch (Exception ex)
            {
                await Logger.Error($"Simple BosSocket Send Exception: {ex}");
            }
        }

        /// <summary>
        /// Sends the stored subscribe or unsubscribe request for a known id; an unknown id, a null
        /// id or a closed socket does nothing.
        /// </summary>
        public virtual async Task SubscribeToSocketSubscription(SWSubscribeType subscribeType, string subscriptionId)
        {
            if (subscriptionId == null || !IsOpen) { return; }

            if (TryGetSubscription(subscriptionId, out var value))
            {
                if (subscribeType == SWSubscribeType.Subscribe) { await Send(value.SubscribeRequest); }
                else { await Send(value.UnSubscribeRequest); }
            }
        }

        /// <summary>
        /// Sends without the send semaphore, the open check or SendDelay, and logs any exception
        /// instead of throwing.
        /// </summary>
        public async Task Send(string message)
        {
            try
            {
                await SendTextAsync(message);
                await WriteToSocketLog($"Simple send message: {message}");
            }
            catch (Exception ex)
            {
                await Logger.Error($"Simple BosSocket Send Exception: {ex}");
            }
        }

        /// <summary>
        /// The main send path. Subscribe requests that belong to a stored subscription may be
        /// withheld in active-tracking mode; each send updates counters and timestamps and then
        /// waits SendDelay while still holding the semaphore.
        /// </summary>
        protected async Task Send(BosSocketRequestBase request, [CallerMemberName] string callerName = "")
        {
            if (request == null || !IsOpen)
            {
                return;
            }

            try
            {
                // Stamped before waiting on the semaphore, so the age check below measures time
                // spent queued behind other sends.
                request.ArrivalTime = SWDateTime.UTCNow;
                await _sendSemaphoreSlim.WaitAsync();
                // A request that waited 12 s for the semaphore produces the debug line "… is 12
                // seconds old."
                if ((SWDateTime.UTCNow - request.ArrivalTime).TotalSeconds > _sendWindowInSeconds) { await Logger.Debug($"Bos Socket Send request is {(int)(SWDateTime.UTCNow - request.ArrivalTime).TotalSeconds} seconds old."); }
                var json = request.Json;

                // Finds the stored subscription whose subscribe request equals this request under
                // ==; when none matches, sub is null and the gate below is skipped.
                var sub = GetBosSocketSubscriptionsInternal().FirstOrDefault(x => x.SubscribeRequest == request);
                bool doSend = true;

                // The gate sends when the last send was over 10s ago, and otherwise withholds the
                // request if it was activated within 10s or is still unconfirmed. For example, a
                // request sent 3s ago and not yet active is withheld, and one sent 15s ago is
                // sent.
                if (request.RequestType == BosSocketRequestType.Subscribe && UseSubscriptionsNew_ACTIVE_mechanism && sub != null)
                {
                    doSend = false;

                    if (sub.LastSubscriptionSentUTC < SWDateTime.UTCNow.AddSeconds(-_reSubscribeRequestDelayInSeconds))
                    {
                        doSend = true; 
                    }
                    else if (sub.LastActivatedUTC > SWDateTime.UTCNow.AddSeconds(-_reSubscribeRequestDelayInSeconds))
                    {
                        await WriteToSocketLog($"Subscription has been activated in the last {_reSubscribeRequestDelayInSeconds} secs so no need to resend subscription");
                    }
                    else if (!sub.IsActive)
                    {
                        await WriteToSocketLog($"Subscription already sent in the last {_reSubscribeRequestDelayInSeconds} secs but not confirmed yet.");
                    }
                    else
                    {
                        // Reached only when the request was sent within the window, the
                        // subscription is active and activation is older than the window; the
                        // request is still sent, and the state is logged.
                        doSend = true;

                        var message = $"In Socket Send Method! You should never get here! UtcNow: {SWDateTime.UTCNow}, LastUtcActivated: {sub.LastActivatedUTC}, LastUtcSubscribedSent: {sub.LastSubscriptionSentUTC}, Active: {sub.IsActive}";
                        await WriteToSocketLog(message);
                        await Logger.Debug(message);
                    }
                }

                if (doSend)
                {
                    request.IncrementSendCount();

                    await SendTextAsync(json);

                    // A substring test, so any payload containing "ping" or "pong" is sent but
                    // left out of the socket log.
                    if (!json.Contains("ping") && !json.Contains("pong"))
                    {
                        await WriteToSocketLog($"Sent message: {json} [{callerName}]");
                    }

                    if (request.RequestType == BosSocketRequestType.Subscribe)
                    {
                        if (sub != null)
                        {
                            // This time feeds both the gate above and the running-timer resend
                            // check.
                            sub.LastSubscriptionSentUTC = SWDateTime.UTCNow;
                        }

                        SubscriptionsSent.Enqueue(SWDateTime.UTCNow);
                    }

                    if (request.RequestType == BosSocketRequestType.Unsubscribe)
                    {
                        UnSubscriptionsSent.Enqueue(SWDateTime.UTCNow);
                    }

                    // The pause happens while the semaphore is held, so the next queued send
                    // starts only after it.
                    if (SendDelay > 0) { await Task.Delay(SendDelay); }
                }
            }
            catch (Exception ex)
            {
                await Logger.Error(ex);
                await _sWFunnel.AppFeedback($"Caught exception when sending request.", LoggerLevel.Error, Key.ExchangeName);
            }
            finally
            {
                _sendSemaphoreSlim.Release();
            }
        }

        #endregion

        #region Process Messages

        /// <summary>
        /// A frame arriving while no buffer exists or a bounce is running is dropped and not
        /// queued.
        /// </summary>
        private async Task EnqueueMessage(string message, DateTime receiveDateTimeUTC)
        {
            if (_messageBuffer == null)
            { return; }
            if (_messageBufferBusyBouncing) { return; }

            await _messageBuffer.Enqueue(new MessageRecord() { Message = message, ReceiveDateTimeUTC = receiveDateTimeUTC, CompletedDateTimeUTC = null });
        }

        /// <summary>
        /// Handler for the message buffer. It records the message before processing it, so a
        /// ProcessMessage that never returns leaves CompletedDateTimeUTC null and the measured wait
        /// keeps growing.
        /// </summary>
        private async Task DoProcessMessage(MessageRecord messageRecord)
        {
            if (_messageBufferBusyBouncing) { return; }
            _lastProcessedMessage = messageRecord;
            if (DelayMessagesToBuildUpQueue) { await Task.Delay(100); } //Purely for debuging when the buffer bouncing has been triggered to understand problematic messages.

            await ProcessMessage(messageRecord.Message);
            // Set only after ProcessMessage succeeds; if it throws, the record stays incomplete.
            messageRecord.CompletedDateTimeUTC = SWDateTime.UTCNow;
        }

        /// <summary>
        /// The default only logs the message; derived classes override it to parse frames.
        /// </summary>
        protected virtual async Task ProcessMessage(string message)
        {
            // Logs at most the first 100 characters of the message.
            if (ShowMessagesInLog) { await WriteToSocketLog(message.Substring(0, Math.Min(100, message.Length)) ?? ""); }

            await Logger.Debug($"BosSocket with ExchangeName " + Key.ExchangeName.ToString() + " received message: " + message + ". Override this method in a derived class to handle the data.");
        }

        /// <summary>
        /// When the last message finished, returns its processing latency; if it received a message
        /// at t and completed it at t+40 ms, the result is 40. While it is still running, returns
        /// the time since receipt, and with no message yet, 0.
        /// </summary>
        public double GetMessageWaitOnQueue()
        {
            var lastMessage = _lastProcessedMessage;

            if (lastMessage == null) { return 0; }

            if (lastMessage.CompletedDateTimeUTC != null) { return (lastMessage.CompletedDateTimeUTC.Value - lastMessage.ReceiveDateTimeUTC).TotalMilliseconds; }

            return (SWDateTime.UTCNow - lastMessage.ReceiveDateTimeUTC).TotalMilliseconds;
        }

        /// <summary>
        /// Every 5 s, bounces when the current wait exceeds MaximumMessageProcessDelay.
        /// </summary>
        private async void SocketBouncingTimerCallBack(object? state)
        {
            try
            {
                var messageWaitOnQueue = GetMessageWaitOnQueue();
                if (messageWaitOnQueue > MaximumMessageProcessDelay) { await BounceMessageBuffer(messageWaitOnQueue); } //if the last message has waited longer than MaximumMessageProcessDelay then bounce the contents.
            }
            catch (Exception ex) { try { await Logger.Error(ex); } catch (Exception) { } }
            finally { _socketMessageBouncingTimer?.Change(_socketBouncingIntervalMilliseconds, Timeout.Infinite); } // Doesn't get much more hacky than this.
        }

        /// <summary>
        /// Rebuilds the socket and buffers. The busy flag drops new frames and skips queued ones,
        /// and ReconnectOnFailure is cleared so the running timer does not reconnect during the 2 s
        /// pause; both are restored in finally.
        /// </summary>
        private async Task BounceMessageBuffer(double messageWaitOnQueue)
        {
            await Logger.Warn($"Bouncing BosSocket: {GetType()}, Buffer Length: {_messageBuffer.Length}, Message Delay: {messageWaitOnQueue}, Messages In Last Minute: {_messagesInLastMinuteTracker.Count}");
            // Started without awaiting, so the diagnostic runs in parallel with the rebuild.
            RunQuickDiagnosticOnBackgroundThread();
            _messageBufferBusyBouncing = true;

            //Log last message
            try
            {
                // Relaxed escaping writes non-ASCII and HTML-sensitive characters unchanged, so
                // the logged message reads as received.
                var serOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
                var serItem = SWSerializer.Serialize(_lastProcessedMessage, serOptions);
                await Logger.Warn($"The last processed message was: {serItem}");
            }
            catch (Exception) { }

            var prevReconnectOnFailure = ReconnectOnFailure;

            try
            {
                ReconnectOnFailure = false;

                await Disconnect();
                await Task.Delay(2000);
                ReCreateBuffers(); //Garbage Everything and start from scratch!
                await Connect();
            }
            catch (Exception ex) { await Logger.Error(ex); }
            finally
            {
                ReconnectOnFailure = prevReconnectOnFailure;
                _messageBufferBusyBouncing = false;
                // Clearing the last record makes the wait read 0, so the next timer tick cannot
                // trigger another bounce from the old message.
                _lastProcessedMessage = null;
            }
        }

        /// <summary>
        /// Fire-and-forget; exceptions inside the task are logged, and a failing logger is ignored.
        /// </summary>
        private void RunQuickDiagnosticOnBackgroundThread()
        {
            Task.Run(async () =>
            {
                try { await _exchangeServicePackage.DiagnosticTool.RunQuickDiagnostic(); }
                catch (Exception ex) { try { await Logger.Error(ex); } catch (Exception) { } }
            });
        }

        /// <summary>
        /// The default only logs the byte count; derived classes override it to decode binary
        /// frames.
        /// </summary>
        protected virtual async Task ProcessData(byte[] data) { await Logger.Debug($"BosSocket with ExchangeName " + Key.ExchangeName.ToString() + " received byte[] of length " + data.Length.ToString() + ". Override this method in a derived class to handle the data."); }

        /// <summary>
        /// Binary frames are dropped only when no data buffer exists.
        /// </summary>
        private async Task EnqueueData(byte[] data)
        {
            if (_dataBuffer == null) { return; }
            await _dataBuffer.Enqueue(data);
        }

        /// <summary>
        /// Called by a derived class once the exchange confirms login; it resets the attempt
        /// counter and resubscribes so private subscriptions go out.
        /// </summary>
        protected virtual async Task SetAsAuthenticated()
        {
            _isAuthenticated = true;
            _consecutiveAuthAttempt = 0;

            await DoStatusChanged();
            await WriteToSocketLog("Authenticated");
            await Resubscribe();
        }

        /// <summary>
        /// Sends at most _consecutiveAuthRetriesAllowed (3) authentication requests between resets;
        /// after that, each call only logs a warning.
        /// </summary>
        protected virtual async Task AuthenticateKey()
        {
            if (NeedsAuthentication())
            {
                if (_consecutiveAuthAttempt >= _consecutiveAuthRetriesAllowed)
                {
                    await Logger.Warn($"Could not authenticate BosSocket with {Key.ExchangeName} even after {_consecutiveAuthAttempt} consecutive attempts.");
                }
                else
                {
                    var request = await GetAuthenticationRequest();
                    await Send(request);
                    _consecutiveAuthAttempt++;
                }
            }
        }

        /// <summary>
        /// Authentication is needed only when both Id and Secret are non-empty.
        /// </summary>
        protected virtual bool NeedsAuthentication() 
        { 
            return !string.IsNullOrEmpty(Key.Id) && !string.IsNullOrEmpty(Key.Secret); 
        }

        /// <summary>
        /// Trims reconnect timestamps to the last minute and, when there are listeners, raises the
        /// stability report; after Dispose it neither reports nor re-arms.
        /// </summary>
        private async void StabilityTimerCallBack(object? state)
        {
            try
            {
                if (_disposed) { return; }

                var minuteAgo = SWDateTime.UTCNow.AddMinutes(-1);

                while (_reconnectsInLastMinuteTracker.TryPeek(out var reconnectDateTime) && reconnectDateTime < minuteAgo)
                {
                    _reconnectsInLastMinuteTracker.TryDequeue(out reconnectDateTime);
                }

                // The handler runs synchronously on the timer thread, and an exception from it is
                // caught and logged below.
                if (BosSocketStabilityReport != null)
                {
                    var eventArgs = new BosSocketStabilityEventArgs();
                    {
                        eventArgs.Id = Id;
                        eventArgs.IsConnected = IsConnected;
                        eventArgs.NumberOfReconnectsInLastMinute = _reconnectsInLastMinuteTracker.Count;
                    }
                    BosSocketStabilityReport(this, eventArgs);
                }
            }
            catch (Exception ex)
            {
                try { await Logger.Error(ex); return; }
                catch (Exception) { return; }
            }
            finally
            {
                if (!_disposed)
                {
                    _stabilityTimer?.Change(_stabilityTimerIntervalMS, Timeout.Infinite);
                }
            }
        }

        #endregion

        /// <summary>
        /// Null or empty JSON gives default(T); a parse failure is rethrown as an ExchangeException
        /// carrying the source JSON, the calling member and the key.
        /// </summary>
        public T? DeserializeObject<T>(string json, [CallerMemberName] string callerMemberName = "")
        {
            try
            {
                if (!string.IsNullOrEmpty(json))
                {
                    return SWSerializer.Deserialize<T>(json);
                }
                else
                {
                    return default;
                }
            }
            catch (Exception ex)
            {
                QueryResponseBase errorObject = new();
                errorObject.ExchangeError = new()
                {
                    CallingMethodName = callerMemberName,
                    ApiKey = Key,
                    Exception = ex,
                    ExchangeErrorJson = json,
                    ExchangeErrorMessage = $"Error deserializing JSON to {typeof(T)}. Source JSON in ExchangeErrorJson parameter.",
                };

                throw new ExchangeException(errorObject.ExchangeError);
            }
        }

        /// <summary>
        /// Disposes any existing message and data buffers, creates fresh ones bound to
        /// DoProcessMessage and ProcessData, and clears the per-minute counters so statistics
        /// restart with the new buffers.
        /// </summary>
        private void ReCreateBuffers()
        {
            if (_messageBuffer != null) { _exchangeServicePackage.BufferManager.DisposeOfBuffer(_messageBuffer); }
            if (_dataBuffer != null) { _exchangeServicePackage.BufferManager.DisposeOfBuffer(_dataBuffer); }

            _messageBuffer = _exchangeServicePackage.BufferManager.CreateAllItemsBuffer<MessageRecord>(DoProcessMessage, $"BosSocket|{Key.ExchangeName}|{Key.GetAPIKeyUniqueIdSubString()}|MessageBuffer|{GetType().Name}");
            _dataBuffer = _exchangeServicePackage.BufferManager.CreateAllItemsBuffer<byte[]>(ProcessData, $"BosSocket|{Key.ExchangeName}|{Key.GetAPIKeyUniqueIdSubString()}|DataBuffer|{GetType().Name}");
            _messagesInLastMinuteTracker.Clear();
            _dataPacketsInLastMinuteTracker.Clear();
        }

        /// <summary>
        /// Writes the error to the socket log, then logs it as an error, except for a
        /// WebSocketException whose inner message contains the block text, which gets a one-time
        /// warning instead.
        /// </summary>
        private async Task LogErrorMessage(Exception exception)
        {
            var msg = "Class " + GetType().Name + " that is connected to exchange " + Key.ExchangeName.ToString() + " " + Key.Site.ToString() + " encountered a Socket Error. e.Exception.Message: " + exception.Message;

            await WriteToSocketLog("Socket Error: " + exception.Message + ". Also see logs.");
            var blockMessage = "attempt was made to access a socket in a way forbidden by its access permissions";
            if (exception is WebSocketException webEx)
            {
                if (!string.IsNullOrEmpty(webEx.InnerException?.Message) && webEx.InnerException.Message.Contains(blockMessage))
                {
                    await Logger.LogWarningMessageOnce("Connection blocked by VPN security settings. Your VPN has restricted network access for this application.");
                }
                else
                {
                    await Logger.Error(msg);
                }
            }
            else
            {
                await Logger.Error(msg);
            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// _disposed is set first so the running and stability callbacks already in flight do not
        /// re-arm; the other two timers are nulled, so their re-arm calls do nothing.
        /// </summary>
        public virtual void Dispose()
        {
            _disposed = true;

            _runningTimer?.Dispose();
            _runningTimer = null;

            _bosSocketSubscriptionsChangedTimer?.Dispose();
            _bosSocketSubscriptionsChangedTimer = null;

            _stabilityTimer?.Dispose();
            _stabilityTimer = null;

            _socketMessageBouncingTimer?.Dispose();
            _socketMessageBouncingTimer = null;

            _exchangeServicePackage.BufferManager.DisposeOfBuffer(_messageBuffer);
            _exchangeServicePackage.BufferManager.DisposeOfBuffer(_dataBuffer);
            _exchangeServicePackage.BufferManager.DisposeOfBuffer(_onStatusChangedBuffer);
            _exchangeServicePackage.BufferManager.DisposeOfBuffer(_onSocketLogMessageBuffer);

            // Base disposal runs after this class's buffers are released.
            base.Dispose();

            // Removes the online-status callback and tells the tracker this socket is gone,
            // matching the two registrations made in the constructor.
            _exchangeServicePackage.OnlineMonitor.SubscribeToOnlineStatusChanged(MITEVEX.Models.EngineModels.SWSubscribeType.UnSubscribe, OnlineMonitor_OnlineStatusChanged);
            _exchangeServicePackage.BosSocketTracker.BosSocketDestructed(Id);
        }
        #endregion
    }
}
