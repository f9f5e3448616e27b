/*
 * Keeps the account state for one exchange API key: balances, positions, orders, fills,
 * sub-accounts and account instruments, held in concurrent dictionaries and handed out as DTOs or
 * internal models. The constructor builds named buffers from the service package's BufferManager,
 * attaches handlers to PrivateExchange events and calls SetupBalancesTimer. Init must be awaited
 * after construction; it initialises PrivateExchange, takes its Bob and seeds account instruments.
 * It also collects initialisation errors, rewritten by any configured override text. Each
 * subscriber callback gets its own buffer, created on subscribe and disposed on unsubscribe.
 * ShouldUpdateSWBalanceBasedOnExchangeUpdateTime rejects balance updates older than the stored
 * update time.
 */
using ConcurrentCollections;
using HtmlAgilityPack;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection.Metadata.Ecma335;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using System.Threading.Tasks.Sources;
using System.Timers;
using System.Xml.Serialization;
using Timer = System.Timers.Timer;

namespace MITEVEX.Engine.Exchanges
{
    public abstract partial class SWExchangeBase : IDisposable, ISWExchange
    {
        protected ILogger Logger;
        protected TheCurrencyConverter CurrencyConverter;
        protected readonly ExchangeServicePackage _exchangeServicePackage;
        protected readonly SWFunnel _sWFunnel;
        private readonly ClassificationHelper _classificationHelper;
        protected readonly SubWay _subWay;
        /// <summary>
        /// Falls back to a new ApiKey when PrivateExchange or its Requestor is null, so callers of
        /// Key need no null check; the constructor reads PrivateExchange.Requestor.Key directly, so
        /// construction still needs a non-null Requestor.
        /// </summary>
        protected ApiKey Key => PrivateExchange?.Requestor?.Key ?? new ApiKey();

        /// <summary>
        /// A DTO is built from _swExchangeInfo by GetDTO on every read.
        /// </summary>
        public SWExchangeInfoDTO SWExchangeInfo => _swExchangeInfo.GetDTO();
        public PrivateExchangeBase PrivateExchange { get; private set; }

        public Bob? Bob { get; protected set; }
        /// <summary>
        /// Same instance as Bob, exposed through its interface; both stay null until
        /// Init_Internal_Common assigns Bob from PrivateExchange.
        /// </summary>
        public IBob? IBob => Bob;

        protected SWExchangeInfo _swExchangeInfo = new SWExchangeInfo();

        /// <summary>
        /// Filled through UpdateAccountInstruments, which Init_Internal_Common calls with Bob's
        /// instruments.
        /// </summary>
        protected SWConcDictionary<string, AccountInstrument> _accountInstruments { get; set; } = new();

        /// <summary>
        /// Callbacks for account instrument notifications; the hash set keeps one entry per
        /// distinct delegate.
        /// </summary>
        private ConcurrentHashSet<Func<AccountInstrumentsNotification, Task>> _accountInstrumentsSubscribers = new();
        protected SWBuffer<AccountInstrumentsNotification> _accountInstrumentsNotificationBuffer;
        /// <summary>
        /// Each of these semaphores starts with one permit and allows at most one, so only one
        /// holder per subscription kind can be inside at a time.
        /// </summary>
        protected SemaphoreSlim _balancesSubscriptionSemaphore = new SemaphoreSlim(1, 1);
        protected SemaphoreSlim _positionsSubscriptionSemaphore = new SemaphoreSlim(1, 1);
        protected SemaphoreSlim _ordersSubscriptionSemaphore = new SemaphoreSlim(1, 1);
        protected SemaphoreSlim _fillSubscriptionSemaphore = new SemaphoreSlim(1, 1);
        protected SemaphoreSlim _accountInstrumentSubscriptionSemaphore = new SemaphoreSlim(1, 1);
        protected SWConcDictionary<string, SWBalance> _balances = new SWConcDictionary<string, SWBalance>();
        protected SWConcDictionary<string, SWPosition> _positions = new SWConcDictionary<string, SWPosition>();
        protected SWConcDictionary<string, SWOrder> _orders = new SWConcDictionary<string, SWOrder>();
        protected SWConcDictionary<string, SWFill> _fills = new SWConcDictionary<string, SWFill>();
        /// <summary>
        /// Each subscriber callback maps to its own buffer, created in CreateAllItemSWBuffer on
        /// subscribe and handed to BufferManager.DisposeOfBuffer on unsubscribe.
        /// </summary>
        protected SWConcDictionary<Func<SWBalanceNotification, Task>, SWBuffer<SWBalanceNotification>> _balanceDeltaSubscribers = new SWConcDictionary<Func<SWBalanceNotification, Task>, SWBuffer<SWBalanceNotification>>();
        protected SWConcDictionary<Func<SWPositionNotification, Task>, SWBuffer<SWPositionNotification>> _positionDeltasSubscribers = new SWConcDictionary<Func<SWPositionNotification, Task>, SWBuffer<SWPositionNotification>>();
        protected SWConcDictionary<Func<SWOrderNotification, Task>, SWBuffer<SWOrderNotification>> _orderDeltaSubscribers = new SWConcDictionary<Func<SWOrderNotification, Task>, SWBuffer<SWOrderNotification>>();
        protected SWConcDictionary<Func<SWFillNotification, Task>, SWBuffer<SWFillNotification>> _fillDeltaSubscribers = new SWConcDictionary<Func<SWFillNotification, Task>, SWBuffer<SWFillNotification>>();
        protected System.Threading.Timer? _slowChangingDataPushingTimer;
        private System.Threading.Timer _balancesTimer;
        protected System.Threading.Timer _bpoReconTimer;
        protected ConcurrentHashSet<Func<ReconTriesExceeded, Task>> _reconFeedbackSubscribers = new ConcurrentHashSet<Func<ReconTriesExceeded, Task>>();
        /// <summary>
        /// Records, per order key, where the order came from and the Guid of that source.
        /// </summary>
        protected SWConcDictionary<string, (OrderCreationSource Source, Guid sourceGuid)> _orderCreationSource = new SWConcDictionary<string, (OrderCreationSource, Guid)>();
        private ConcurrentHashSet<Func<SWExchangeInfoDTO, Task>> _swExchangeInfoUpdatedSubscribers = new ConcurrentHashSet<Func<SWExchangeInfoDTO, Task>>();
        protected DateTime _lastSuccessfulReconTimerCompletionTimeSWUTC;
        private SWBuffer<SWExchangeInfoDTO> _swExchangeInfoUpdatedBuffer;
        protected List<string> _accountInitializationErrors = new List<string>();
        protected SWConcDictionary<string, SWSubAccount> _subAccounts { get; set; } = new();
        protected SWConcDictionary<string, SWEnsureOrderAddedInfo> _orderInfoBucket = new SWConcDictionary<string, SWEnsureOrderAddedInfo>();
        /// <summary>
        /// Protected defaults that derived exchanges can change: refresh attempt counts and the
        /// recon interval in seconds.
        /// </summary>
        protected int _numberOfGeneralOrderRefreshAttemps = 10;
        protected int _numberOfBucketOrderRefreshAttemps = 3;
        protected int _reconTimerIntervalSeconds = 30;
        protected ConcurrentDictionary<string, string> _removedCompletedUnfilledOrderIds = new ConcurrentDictionary<string, string>();

        protected ConcurrentHashSet<Func<List<RateLimitSnapshotDTO>, Task>> _onRateLimitUpdateSubscribers = new ConcurrentHashSet<Func<List<RateLimitSnapshotDTO>, Task>>();
        private ConcurrentHashSet<Func<List<RequestorHealthDTO>, Task>> _onRequestorHealthUpdatesSubscribers = new ConcurrentHashSet<Func<List<RequestorHealthDTO>, Task>>();
        private ConcurrentHashSet<Func<RestRequestFeedbackDTO, Task>> _onRestRequestFeedbackSubscribers = new ConcurrentHashSet<Func<RestRequestFeedbackDTO, Task>>();
        private SWBuffer<List<RateLimitSnapshotDTO>> _onRateLimitUpdatesBuffer;
        private SWBuffer<List<RequestorHealthDTO>> _onRequestorHealthUpdatesBuffer;
        private SWBuffer<RestRequestFeedbackDTO> _onRestRequestFeedbackBuffer;
        /// <summary>
        /// Initial count 1 with no maximum given, so one caller holds it at a time only as long as
        /// each Release matches a Wait.
        /// </summary>
        private SemaphoreSlim _clientOrderIdSemaphore = new SemaphoreSlim(1);
        protected Random _clientOrderIdRand = new Random();
        private int _minSecondsBetweenCurrencyConversions = 3;

        /// <summary>
        /// Each derived exchange supplies its own way of putting a client order id on the order
        /// being placed.
        /// </summary>
        protected abstract Task AssignClientIdToOrder(SWPlaceOrder order, ExchangeInstrumentKind exchangeInstrumentKind, SWPlaceOrderFeedback sWPlaceOrderFeedback);

        public abstract List<ExchangeInstrumentKind> SupportedExchangeInstrumentKinds();

        /// <summary>
        /// Order matters here: PrivateExchange is assigned first, because Key and every buffer name
        /// below are read through it.
        /// </summary>
        public SWExchangeBase(PrivateExchangeBase privateExchangeBase, ExchangeServicePackage exchangeServicePackage, SubWay subWay, ClassificationHelper classificationHelper, SWFunnel sWFunnel)
        {
            PrivateExchange = privateExchangeBase;
            _exchangeServicePackage = exchangeServicePackage;
            _sWFunnel = sWFunnel;
            _classificationHelper = classificationHelper;
            _subWay = subWay;
            Logger = _exchangeServicePackage.Logger;
            CurrencyConverter = _exchangeServicePackage.TheCurrencyConverter;
            // The key DTO is taken from PrivateExchange.Requestor.Key.
            _swExchangeInfo.KeyDTO = PrivateExchange.Requestor.Key.GetApiKeyDTO();

            // build up the buffers
            _accountInstrumentsNotificationBuffer = _exchangeServicePackage.BufferManager.CreateAllItemsBuffer<AccountInstrumentsNotification>(PassAlongAccountInstrumentsNotification, $"SWExchange|{Key.ExchangeName}|{Key.GetAPIKeyUniqueIdSubString()}|AccountInstrumentsNotification");
            _onRateLimitUpdatesBuffer = _exchangeServicePackage.BufferManager.CreateAllItemsBuffer<List<RateLimitSnapshotDTO>>(PassAlongRateLimitUpdates, $"SWExchange|{Key.ExchangeName}|{Key.GetAPIKeyUniqueIdSubString()}|RateLimitsUpdated");
            _onRequestorHealthUpdatesBuffer = _exchangeServicePackage.BufferManager.CreateAllItemsBuffer<List<RequestorHealthDTO>>(PassAlongRequestorHealthUpdates, $"SWExchange|{Key.ExchangeName}|{Key.GetAPIKeyUniqueIdSubString()}|RequestorHealthUpdates");
            _onRestRequestFeedbackBuffer = _exchangeServicePackage.BufferManager.CreateAllItemsBuffer<RestRequestFeedbackDTO>(PassAlongRestRequestFeedback, $"SWExchange|{Key.ExchangeName}|{Key.GetAPIKeyUniqueIdSubString()}|RestRequestFeedback");
            _swExchangeInfoUpdatedBuffer = _exchangeServicePackage.BufferManager.CreateLastItemBuffer<SWExchangeInfoDTO>(PassAlongSWExchangeInfoUpdated, 0, $"SWExchange|{Key.ExchangeName}|{Key.GetAPIKeyUniqueIdSubString()}|SWExchangeInfoUpdated");

            // The handlers are attached only after all the buffers above exist.
            PrivateExchange.OnRestRequestFeedback += PrivateExchange_OnRestRequestFeedback;
            PrivateExchange.OnRequestorHealthUpdate += PrivateExchange_OnRequestorHealthUpdate;
            PrivateExchange.Requestor.SyncContext.OnRateLimitsChanged += SyncContext_OnRateLimitsChanged;

            SetupBalancesTimer();
        }

        /// <summary>
        /// On failure the exception message is stored and the exception rethrown, so the caller
        /// still sees it. The finally block runs on success too and rewrites every stored error,
        /// including ones added elsewhere through the protected list. For example, with two stored
        /// messages where only the second matches an override with non-empty text, only the second
        /// is replaced.
        /// </summary>
        public async Task Init()
        {
            try
            {
                await Logger.Debug($"Initializing SWExchange for {Key.ExchangeName} {Key.Site} {Key.AccountName}");
                await Init_Internal();
                await Logger.Debug($"Initialized SWExchange for {Key.ExchangeName} {Key.Site} {Key.AccountName}");
            }
            catch (Exception ex)
            {
                _accountInitializationErrors.Add(ex.Message);
                throw;
            }
            finally
            {
                //Overrides for specific errors that are clear to users
                for (int i = 0; i < _accountInitializationErrors.Count; i++)
                {
                    // An override is found by this exchange's name and a message it contains; an
                    // override with empty or null NewTextMessage leaves the original text in
                    // place.
                    if (_exchangeServicePackage.ExchangeErrorHelper.TryGetExchangeErrorOverrideContainingMessage(Key.ExchangeName, _accountInitializationErrors[i], out var exchangeErrorOverride))
                    {
                        if (!string.IsNullOrEmpty(exchangeErrorOverride.NewTextMessage))
                        {
                            _accountInitializationErrors[i] = exchangeErrorOverride.NewTextMessage;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Virtual so derived exchanges can add steps; the base version only runs the common
        /// initialisation.
        /// </summary>
        protected virtual async Task Init_Internal()
        {
            await Init_Internal_Common();
        }

        /// <summary>
        /// PrivateExchange.Init is awaited first because Bob is read from PrivateExchange
        /// afterwards. The delta subscription is made before the GetSWInstruments snapshot is
        /// taken, so changes raised after the snapshot still reach Bob_SWInstrumentsUpdated. If Bob
        /// is null, no account instruments are seeded.
        /// </summary>
        protected async Task Init_Internal_Common()
        {
            await PrivateExchange.Init();
            Bob = PrivateExchange.Bob;
            if (Bob != null)
            {
                Bob.SubscribeToSWInstrumentDeltas(SWSubscribeType.Subscribe, Bob_SWInstrumentsUpdated);
                SWInstrumentsNotification swInstrumentsNotification = new SWInstrumentsNotification()
                {
                    AddedOrUpdated = Bob.GetSWInstruments()
                };
                await UpdateAccountInstruments(swInstrumentsNotification);
            }

        }

        /// <summary>
        /// Returns a copy, so callers cannot change the stored error list.
        /// </summary>
        public List<string> GetAccountInitializationErrors() => _accountInitializationErrors.ToList();

        /// <summary>
        /// Each public subscribe method passes its own subscriber dictionary and its own snapshot
        /// getter (GetBalances, GetPositions, GetOrders or GetFills) to SubscribeToDeltasHelper.
        /// </summary>
        public virtual Task SubscribeToBalanceDeltas(SWSubscribeType subscribeType, Func<SWBalanceNotification, Task> callBack, bool includeSnapshot = false)
            => SubscribeToDeltasHelper(subscribeType, _balanceDeltaSubscribers, callBack, includeSnapshot, GetBalances);
        public virtual Task SubscribeToPositionsDeltas(SWSubscribeType subscribeType, Func<SWPositionNotification, Task> callBack, bool includeSnapshot = false)
            => SubscribeToDeltasHelper(subscribeType, _positionDeltasSubscribers, callBack, includeSnapshot, GetPositions);
        public virtual Task SubscribeToOrderDeltas(SWSubscribeType subscribeType, Func<SWOrderNotification, Task> callBack, bool includeSnapshot = false)
            => SubscribeToDeltasHelper(subscribeType, _orderDeltaSubscribers, callBack, includeSnapshot, GetOrders);
        public virtual Task SubscribeToFillDeltas(SWSubscribeType subscribeType, Func<SWFillNotification, Task> callBack, bool includeSnapshot = false)
            => SubscribeToDeltasHelper(subscribeType, _fillDeltaSubscribers, callBack, includeSnapshot, GetFills);
        /// <summary>
        /// Recon feedback callbacks have no buffer. Adding the same delegate twice keeps one entry,
        /// and removing a delegate that is not present changes nothing.
        /// </summary>
        internal virtual Task SubscribeToReconFeedback(SWSubscribeType subscribeType, Func<ReconTriesExceeded, Task> callBack)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
                _reconFeedbackSubscribers.Add(callBack);
            else
                _reconFeedbackSubscribers.TryRemove(callBack);
            return Task.CompletedTask;
        }


        /// <summary>
        /// A callback that is already present keeps its existing buffer. Any subscribeType other
        /// than Subscribe counts as unsubscribing, which disposes the removed buffer; an unknown
        /// callback is ignored.
        /// </summary>
        private void SubscribeToSnapshotTopicWithBuffer<T>(SWSubscribeType subscribeType, Func<T, Task> callBack, SWConcDictionary<Func<T, Task>, SWBuffer<T>> subscriberDictionary)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                if (!subscriberDictionary.TryGetValue(callBack, out var buffer))
                {
                    buffer = CreateLastItemSWBuffer(callBack);
                    subscriberDictionary.TryAdd(callBack, buffer);
                }
            }
            else
            {
                if (subscriberDictionary.TryRemove(callBack, out var buffer))
                {
                    _exchangeServicePackage.BufferManager.DisposeOfBuffer(buffer);
                }
            }
        }

        /// <summary>
        /// The snapshot bypasses the buffer: it is awaited straight on the callback. It is sent
        /// only when includeSnapshot is true and the list is non-empty, even if the callback was
        /// already subscribed. With three balances held, the callback gets one notification whose
        /// AddedOrUpdated holds all three.
        /// </summary>
        private async Task SubscribeToDeltaTopicWithBuffer<T, TData>(SWSubscribeType subscribeType, Func<T, Task> callBack, SWConcDictionary<Func<T, Task>, SWBuffer<T>> subscriberDictionary, Func<List<TData>> getSnapshotMethod, bool includeSnapshot) where T : SWAccountNotification<TData>, new()
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                if (!subscriberDictionary.TryGetValue(callBack, out var buffer))
                {
                    buffer = CreateAllItemSWBuffer(callBack);
                    subscriberDictionary.TryAdd(callBack, buffer);
                }
                if (includeSnapshot)
                {
                    var snapshot = getSnapshotMethod();
                    if (snapshot.Any())
                    {
                        await callBack(new T { AddedOrUpdated = snapshot });
                    }
                }
            }
            else if (subscribeType == SWSubscribeType.UnSubscribe)
            {
                if (subscriberDictionary.TryRemove(callBack, out var buffer))
                {
                    _exchangeServicePackage.BufferManager.DisposeOfBuffer(buffer);
                }
            }
        }

        /// <summary>
        /// The buffer name carries the callback target's type name, or "null" for a static method,
        /// plus the method name. Only balance, position and order notifications are accepted here;
        /// fills and any other type throw.
        /// </summary>
        private SWBuffer<T> CreateLastItemSWBuffer<T>(Func<T, Task> callBack)
        {
            var callingTypeName = callBack.Target?.GetType().Name ?? "null";
            var methodName = callBack.Method.Name;
            var tName = typeof(T).Name;
            if (tName == nameof(SWBalanceNotification) || tName == nameof(SWPositionNotification) || tName == nameof(SWOrderNotification))
                return _exchangeServicePackage.BufferManager.CreateLastItemBuffer(callBack, 0, $"SWExchange|{Key.ExchangeName}|{Key.GetAPIKeyUniqueIdSubString()}|{tName} -> {callingTypeName}|{methodName}");
            else
                throw new Exception($"The type {tName} has not been set up for last item SWBuffer behaviour inside SWExchange. Developer to look at and fix this.");
        }


        private SWBuffer<T> CreateAllItemSWBuffer<T>(Func<T, Task> callBack)
        {
            var callingTypeName = callBack.Target?.GetType().Name ?? "null";
            var methodName = callBack.Method.Name;
            var tName = typeof(T).Name;
            // Compares the exact target type, so a subclass of SWFunnel does not match. A static
            // callback falls back to SWExchangeBase, which never equals SWFunnel.
            var isFunnelCallBack = (callBack.Target?.GetType() ?? typeof(SWExchangeBase)) == typeof(SWFunnel);
            if (tName == nameof(SWBalanceNotification) || tName == nameof(SWPositionNotification) || tName == nameof(SWOrderNotification) || tName == nameof(SWFillNotification))
            {
                // Callbacks whose target is SWFunnel get a straight-through buffer; every other
                // target gets an all-items buffer. Fills are accepted here, unlike in
                // CreateLastItemSWBuffer.
                if (isFunnelCallBack)
                    return _exchangeServicePackage.BufferManager.CreateStraightThroughBuffer(callBack, $"SWExchange|{Key.ExchangeName}|{Key.GetAPIKeyUniqueIdSubString()}|{tName} -> Straight Through -> {callingTypeName}|{methodName}");
                return _exchangeServicePackage.BufferManager.CreateAllItemsBuffer(callBack, $"SWExchange|{Key.ExchangeName}|{Key.GetAPIKeyUniqueIdSubString()}|{tName} -> {callingTypeName}|{methodName}");
            }
            else
                throw new Exception($"The type {tName} has not been set up for all item SWBuffer behaviour inside SWExchange. Developer to look at and fix this.");
        }

        /// <summary>
        /// The internal getters return the stored model objects; the public getters map each value
        /// through GetDTO into a new list.
        /// </summary>
        internal List<SWBalance> GetBalancesInternal() => _balances.ValuesList;

        public List<SWBalanceDTO> GetBalances() => _balances.Select(x => x.Value.GetDTO()).ToList();

        internal List<SWPosition> GetPositionsInternal() => _positions.ValuesList;

        public List<SWPositionDTO> GetPositions() => _positions.Select(x => x.Value.GetDTO()).ToList();

        /// <summary>
        /// Returns false with a null position when the key is absent.
        /// </summary>
        internal bool TryGetPosition(string positionKey, out SWPosition position)
        {
            position = null;
            return _positions.TryGetValue(positionKey, out position);
        }

        internal List<SWOrder> GetOrdersInternal() => _orders.ValuesList;

        public List<SWOrderDTO> GetOrders() => _orders.Select(x => x.Value.GetDTO()).ToList();
        public List<SWFillDTO> GetFills() => _fills.Select(x => x.Value.GetDTO()).ToList();

        /// <summary>
        /// A null or zero timestamp carries no time, so the update is accepted without touching the
        /// balance. Otherwise the millisecond value is converted, and an earlier time is rejected,
        /// with a warning only when logWarning is set. An equal or later time is accepted and
        /// written into balance.LastUpdateTimeUTC here, so the caller should apply the update
        /// whenever true is returned. Example: stored time 5000 ms, incoming 4000 gives false;
        /// incoming 5000 gives true and re-stamps the balance.
        /// </summary>
        protected async Task<bool> ShouldUpdateSWBalanceBasedOnExchangeUpdateTime(long? exchangeUpdateTimestamp, SWBalance balance, bool logWarning = false)
        {
            if (exchangeUpdateTimestamp != null && exchangeUpdateTimestamp != 0)
            {
                DateTime exchangeUpdateTime = TimeUtils.DateTimeFromMilliseconds(exchangeUpdateTimestamp.Value);
                if (exchangeUpdateTime < balance.LastUpdateTimeUTC)
                {
                    if (logWarning)
                        await Logger.Warn($"Received a balance update out of sync on exchange {balance.ExchangeName} for symbol {balance.BaseCurrency}. ExchangeUpdateTime: {exchangeUpdateTime.ToString(TimeUtils.DateFormatUTC)}. LastUpdateTimeUTC: {balance.LastUpdateTimeUTC.ToString(TimeUtils.DateFormatUTC)}.");
                    return false;
                }
                balance.LastUpdateTimeUTC = exchangeUpdateTime;
                return true;
            }
            return true;
        }

    }
}
