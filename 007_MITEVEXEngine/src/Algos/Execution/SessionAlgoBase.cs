/*
 * Provides the shared base for execution algorithms that run one trading session. It holds the
 * algo's parameters, expectations, feedback, orders, fills and order-id map, and it fans out five
 * kinds of notification to subscribers. Each kind flows from a buffer, created in the first
 * constructor, to a private Dispatch method that awaits every registered callback; callers add or
 * remove callbacks through the matching Subscribe method. The second constructor rebuilds state
 * from a serialised string through an abstract hook instead of creating a guid, info object or
 * buffers itself. Derived classes supply Create, GetFeedback, the timer interval and that
 * deserialisation.
 */
using System.Collections.Concurrent;
using ConcurrentCollections;
using MITEVEX.Engine.Algos.Execution.Models;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;

namespace MITEVEX.Engine.Algos.Execution
{
    public abstract partial class SessionAlgoBase<TParams, TFeedback, TExpectations> : ISessionAlgo, IDisposable
        where TParams : ExecutionAlgoParameters
        where TFeedback : ExecutionAlgoFeedbackDTO
        where TExpectations : AlgoExpectations
    {
        /// <summary>
        /// Shared services passed in by either constructor; they are assigned before any other
        /// setup so later steps, including the deserialisation hook, can use them.
        /// </summary>
        protected readonly AlgosServicePackage _algosServicePackage;
        protected readonly ExecutionAlgoHelper _executionAlgoHelper;
        protected readonly ExecutionAlgoManager _executionAlgoManager;
        protected ILogger _logger;
        private AlgoEventLogger _algoEventLogger;
        /// <summary>
        /// Both constructors start this at DateTime.MinValue, the earliest possible time, meaning
        /// no sweep price has been calculated yet.
        /// </summary>
        private DateTime _lastTimeWeCalculatedPriceToSweepRemainder;
        private long _tradesCounter = 0;
        protected Timer _timer;
        protected IClock _clock;
        protected Timer _dataCaptureAndFeedbackTimer;
        private bool _unsubscribedFromPrivateData;
        private bool _userCurrencyChangedSinceAlgoCreation;
        /// <summary>
        /// Read by IsDisposed; the base class only initialises it to false.
        /// </summary>
        protected bool _disposed = false;
        

        protected OrderBookSnapshot? _orderbookSnapshot;
        protected SWExchangeBase _swExchange;
        protected bool AlgoShouldStopWhenReconFails = false;
        /// <summary>
        /// True as soon as at least one exchange order id is in _exchangeOrderIdsMarkedForRecon,
        /// and false again once that set is emptied.
        /// </summary>
        protected bool ThereAreAlgoOrdersInRecon => !_exchangeOrderIdsMarkedForRecon.IsEmpty;
        protected BobInfoDTO _bobInfoDTO;

        /// <summary>
        /// Remains null until a derived class assigns it, which is why the getters below use the
        /// null-forgiving operator.
        /// </summary>
        protected TParams _algoParams { get; set;}
        protected TExpectations _algoExpectations { get; set;}

        /// <summary>
        /// Info and feedback are created with CreateLastItemBuffer and an argument of 250, while
        /// logs, order deltas and placement feedback use CreateAllItemsBuffer; each buffer is given
        /// the matching Dispatch method as its callback.
        /// </summary>
        protected SWBuffer<AlgoLogEntryDTO>? _logNotificationBuffer;
        protected InternalAlgoInfo? _algoInfoBase;
        protected SWBuffer<AlgoInfoDTO>? _infoNotificationBuffer;
        protected InternalExecutionAlgoFeedback? _algoFeedbackBase;
        protected SWBuffer<ExecutionAlgoFeedbackDTO>? _feedbackNotificationBuffer;
        protected SWBuffer<AlgoOrderPlacementFeedback>? _orderPlacementFeedbackNotificationBuffer;
        protected SWBuffer<AlgoOrders>? _orderDeltaNotificationBuffer;

        /// <summary>
        /// Orders and fills are keyed by string in thread-safe dictionaries, so timer callbacks and
        /// exchange events may touch them concurrently.
        /// </summary>
        protected SWConcDictionary<string, SWOrderDTO> _orders {get; set;} = new SWConcDictionary<string, SWOrderDTO>();
        protected SWConcDictionary<string, SWFillDTO> _fills {get; set;} = new SWConcDictionary<string, SWFillDTO>();
        protected ConcurrentDictionary<string, string> _removedCompletedUnfilledOrderIds = new ConcurrentDictionary<string, string>();
        // unique ids are both the non-modified and maybe modified-to-pass-client-order-id-test version of the client order ids from the original order
        // plus exchange order ids
        protected SWConcDictionary<string, string> _uniqueOrderIds {get; set;} = new SWConcDictionary<string, string>();
        /// <summary>
        /// Backs ThereAreAlgoOrdersInRecon; being a set, adding the same exchange order id twice
        /// leaves one entry.
        /// </summary>
        protected ConcurrentHashSet<string> _exchangeOrderIdsMarkedForRecon = new ConcurrentHashSet<string>();

        /// <summary>
        /// Chooses where GetAllLogEntriesFromFile reads from: the event logger when false,
        /// _cachedLogs when true.
        /// </summary>
        protected bool _wasLoadedFromCache = false;
        protected List<AlgoLogEntryDTO>? _cachedLogs;

        /// <summary>
        /// A plain List rather than a concurrent collection; GetFeedbackSnapshotBases hands out
        /// this same instance, not a copy.
        /// </summary>
        protected List<ExecutionAlgoFeedbackDTO> _feedbackSnapshots = new List<ExecutionAlgoFeedbackDTO>();

        /// <summary>
        /// Each notification kind keeps its own set of callbacks; because these are sets,
        /// registering the same delegate twice keeps a single entry and the second Add reports
        /// false.
        /// </summary>
        private ConcurrentHashSet<Func<AlgoLogEntryDTO, Task>> _logSubscribers = new ConcurrentHashSet<Func<AlgoLogEntryDTO, Task>>();
        private ConcurrentHashSet<Func<AlgoInfoDTO, Task>> _infoSubscribers = new ConcurrentHashSet<Func<AlgoInfoDTO, Task>>();
		private ConcurrentHashSet<Func<ExecutionAlgoFeedbackDTO, Task>> _feedbackSubscribers = new ConcurrentHashSet<Func<ExecutionAlgoFeedbackDTO, Task>>();
        private ConcurrentHashSet<Func<AlgoOrderPlacementFeedback, Task>> _orderPlacementFeedbackSubscribers = new ConcurrentHashSet<Func<AlgoOrderPlacementFeedback, Task>>();
        private ConcurrentHashSet<Func<AlgoOrders, Task>> _ordersDeltaSubscribers = new ConcurrentHashSet<Func<AlgoOrders, Task>>();

        protected ConcurrentQueue<SWTradeDTO> _tradeQueueForFirstTwoMinutes = new ConcurrentQueue<SWTradeDTO>();
        private TimeSpan _oneSecond = new TimeSpan(0,0,1);
        private bool _makerPercentCalcIsFast = true;

        private long _almostMaxLong = 9223372036854775757L;
        private long _near_long_maxValue = 9223372036854775707L;

        private long _counter_dataCaptureAndFeedbackTimer;
        /// <summary>
        /// Created with an initial count of 1, so at most one caller can hold it at a time.
        /// </summary>
        private SemaphoreSlim _haltAndSweepSem = new SemaphoreSlim(1);
        /// <summary>
        /// A set of message texts, so a warning text added once is not added again.
        /// </summary>
        private ConcurrentHashSet<string> _onceOnlyWarningMessages = new ConcurrentHashSet<string>();

        /// <summary>
        /// Builds a fresh algo: a new guid identifies it, _algoInfoBase is created from the clock
        /// and that guid, and the five notification buffers are registered with the buffer manager.
        /// </summary>
        public SessionAlgoBase(ILogger logger, IClock clock, AlgosServicePackage algosServicePackage, ExecutionAlgoManager executionAlgoManager, ExecutionAlgoHelper executionAlgoHelper)
        {
            _algosServicePackage = algosServicePackage;
            _executionAlgoHelper = executionAlgoHelper;
            _executionAlgoManager = executionAlgoManager;
            _logger = logger;
            _clock = clock;
            _lastTimeWeCalculatedPriceToSweepRemainder = DateTime.MinValue;

            Guid algoGuid = Guid.NewGuid();
            _algoInfoBase = new InternalAlgoInfo(clock, algoGuid);
            // The prefix is the runtime type name and the first six characters of the guid, each
            // followed by a bar; for a type named MyAlgo and a guid starting 3f2a9c it gives
            // "MyAlgo|3f2a9c|", which makes buffer names distinct per instance.
            string prependName = string.Concat(string.Concat(GetType().Name, "|"), string.Concat(algoGuid.ToString().Substring(startIndex: 0, 6), "|"));

            _logNotificationBuffer = _algosServicePackage.BufferManager.CreateAllItemsBuffer<AlgoLogEntryDTO>(DispatchLogNotifications, $"{prependName}LogNotification");
            _infoNotificationBuffer = _algosServicePackage.BufferManager.CreateLastItemBuffer<AlgoInfoDTO>(DispatchInfoNotifications, 250, $"{prependName}InfoNotification");
            _orderDeltaNotificationBuffer = _algosServicePackage.BufferManager.CreateAllItemsBuffer<AlgoOrders>(DispatchOrderDeltas, $"{prependName}OrdersDeltaNotification");
            _feedbackNotificationBuffer = _algosServicePackage.BufferManager.CreateLastItemBuffer<ExecutionAlgoFeedbackDTO>(DispatchFeedbackNotifications, 250, $"{prependName}FeedbackNotification");
            _orderPlacementFeedbackNotificationBuffer = _algosServicePackage.BufferManager.CreateAllItemsBuffer<AlgoOrderPlacementFeedback>(DispatchOrderplacementFeedback, $"{prependName}OrderPlacementFeedback");
        }

        /// <summary>
        /// Restores an algo from serialised text; guid, info, buffers and the remaining state are
        /// left to ConstructAlgoFromSerialisedFileContents.
        /// </summary>
        public SessionAlgoBase(ILogger logger, IClock clock, string serialisedAlgo, AlgosServicePackage algosServicePackage, ExecutionAlgoManager executionAlgoManager, ExecutionAlgoHelper executionAlgoHelper)
        {
            _executionAlgoManager = executionAlgoManager;
            _executionAlgoHelper = executionAlgoHelper;
            _logger = logger;
            _clock = clock;
            _algosServicePackage = algosServicePackage;
            _lastTimeWeCalculatedPriceToSweepRemainder = DateTime.MinValue;
            // The abstract hook is called from the base constructor, so the override runs before
            // the derived constructor's body and cannot rely on anything that body sets.
            ConstructAlgoFromSerialisedFileContents(serialisedAlgo);
        }

        /// <summary>
        /// Awaits subscribers one after another in set order; if one throws, the remaining
        /// subscribers are skipped for this item and the exception propagates to the buffer that
        /// invoked this method.
        /// </summary>
        private async Task DispatchLogNotifications(AlgoLogEntryDTO logs)
        {
            foreach (var subscriber in _logSubscribers)
            {
                await subscriber(logs);
            }
        }

        /// <summary>
        /// Subscribe returns true when the callback was newly added and false when it was already
        /// present; any other SWSubscribeType value removes the callback and returns false when it
        /// was not registered.
        /// </summary>
        public virtual Task<bool> SubscribeToLogNotifications(SWSubscribeType subscribe, Func<AlgoLogEntryDTO, Task> callback)
        {
            return subscribe == SWSubscribeType.Subscribe
                ? Task.FromResult(_logSubscribers.Add(callback))
                : Task.FromResult(_logSubscribers.TryRemove(callback));
        }

        /// <summary>
        /// Same sequential dispatch as for logs, fed by the info buffer.
        /// </summary>
        private async Task DispatchInfoNotifications(AlgoInfoDTO info)
        {
            foreach (var subscriber in _infoSubscribers)
            {
                await subscriber(info);
            }
        }
        
        /// <summary>
        /// Same add-or-remove rule as SubscribeToLogNotifications, applied to info callbacks.
        /// </summary>
        public virtual Task<bool> SubscribeToInfoNotifications(SWSubscribeType subscribe, Func<AlgoInfoDTO, Task> callback)
        {
            return subscribe == SWSubscribeType.Subscribe
                ? Task.FromResult(_infoSubscribers.Add(callback))
                : Task.FromResult(_infoSubscribers.TryRemove(callback));
        }


        /// <summary>
        /// Same sequential dispatch, fed by the feedback buffer.
        /// </summary>
        private async Task DispatchFeedbackNotifications(ExecutionAlgoFeedbackDTO feedback)
        {
            foreach (var subscriber in _feedbackSubscribers)
            {
                await subscriber(feedback);
            }
        }

        public virtual Task<bool> SubscribeToFeedbackNotifications(SWSubscribeType subscribe, Func<ExecutionAlgoFeedbackDTO, Task> callback)
        {
            return subscribe == SWSubscribeType.Subscribe
                ? Task.FromResult(_feedbackSubscribers.Add(callback))
                : Task.FromResult(_feedbackSubscribers.TryRemove(callback));
        }


        /// <summary>
        /// Same sequential dispatch, fed by the order-delta buffer.
        /// </summary>
        private async Task DispatchOrderDeltas(AlgoOrders orders)
        {
            foreach (var subscriber in _ordersDeltaSubscribers)
            {
                await subscriber(orders);
            }
        }

        public virtual Task<bool> SubscribeToOrderDeltaNotifications(SWSubscribeType subscribe, Func<AlgoOrders, Task> callback)
        {
            return subscribe == SWSubscribeType.Subscribe
                ? Task.FromResult(_ordersDeltaSubscribers.Add(callback))
                : Task.FromResult(_ordersDeltaSubscribers.TryRemove(callback));
        }

        /// <summary>
        /// Same sequential dispatch, fed by the order-placement feedback buffer.
        /// </summary>
        private async Task DispatchOrderplacementFeedback(AlgoOrderPlacementFeedback opf)
        {
            foreach (var subscriber in _orderPlacementFeedbackSubscribers)
            {
                await subscriber(opf);
            }
        }

        public virtual Task<bool> SubscribeToOrderPlacementFeedbackNotifications(SWSubscribeType subscribe, Func<AlgoOrderPlacementFeedback, Task> callback)
        {
            return subscribe == SWSubscribeType.Subscribe
                ? Task.FromResult(_orderPlacementFeedbackSubscribers.Add(callback))
                : Task.FromResult(_orderPlacementFeedbackSubscribers.TryRemove(callback));
        }
		
		/// <summary>
		/// Collects subscriptions for each of the five channels, skipping channels whose subscriber
		/// set is empty; each set is copied first so ExchangeUtils works on a snapshot while
		/// callbacks are added or removed concurrently.
		/// </summary>
		public List<SWSubscription> GetSWSubscriptions()
        {
            List<SWSubscription> response = new List<SWSubscription>();

            if (!_infoSubscribers.IsEmpty)
            {
                var clonedInfoSubscribersHashset = new ConcurrentHashSet<Func<AlgoInfoDTO, Task>>(_infoSubscribers);
                response.AddRange(ExchangeUtils.GetBasicSWSubscriptions<AlgoInfoDTO>(SWChannel.AlgoInfo.ToString(), clonedInfoSubscribersHashset));
            }

            if(!_logSubscribers.IsEmpty)
            {
                var clonedInfoSubscribersHashset = new ConcurrentHashSet<Func<AlgoLogEntryDTO, Task>>(_logSubscribers);
                response.AddRange(ExchangeUtils.GetBasicSWSubscriptions<AlgoLogEntryDTO>(SWChannel.AlgoLogs.ToString(), clonedInfoSubscribersHashset));
            }
 
            if(!_feedbackSubscribers.IsEmpty)
            {
                var clonedInfoSubscribersHashset = new ConcurrentHashSet<Func<ExecutionAlgoFeedbackDTO, Task>>(_feedbackSubscribers);
                response.AddRange(ExchangeUtils.GetBasicSWSubscriptions<ExecutionAlgoFeedbackDTO>(SWChannel.AlgoFeedback.ToString(), clonedInfoSubscribersHashset));
            }
 
            if(!_ordersDeltaSubscribers.IsEmpty)
            {
                var clonedInfoSubscribersHashset = new ConcurrentHashSet<Func<AlgoOrders, Task>>(_ordersDeltaSubscribers);
                response.AddRange(ExchangeUtils.GetBasicSWSubscriptions<AlgoOrders>(SWChannel.AlgoOrders.ToString(), clonedInfoSubscribersHashset));
            }
  
            if(!_orderPlacementFeedbackSubscribers.IsEmpty)
            {
                var clonedInfoSubscribersHashset = new ConcurrentHashSet<Func<AlgoOrderPlacementFeedback, Task>>(_orderPlacementFeedbackSubscribers);
                response.AddRange(ExchangeUtils.GetBasicSWSubscriptions<AlgoOrderPlacementFeedback>(SWChannel.AlgoOrderPlacementFeedback.ToString(), clonedInfoSubscribersHashset));
            }

            return response;
        }

        /// <summary>
        /// Identical to the parameterless overload except that invocationTargetClass is passed
        /// through to ExchangeUtils for every channel.
        /// </summary>
        public List<SWSubscription> GetSWSubscriptions(object invocationTargetClass)
        {
            List<SWSubscription> response = new List<SWSubscription>();

            if (!_infoSubscribers.IsEmpty)
            {
                var clonedInfoSubscribersHashset = new ConcurrentHashSet<Func<AlgoInfoDTO, Task>>(_infoSubscribers);
                response.AddRange(ExchangeUtils.GetBasicSWSubscriptions<AlgoInfoDTO>(SWChannel.AlgoInfo.ToString(), clonedInfoSubscribersHashset, invocationTargetClass));
            }

            if(!_logSubscribers.IsEmpty)
            {
                var clonedInfoSubscribersHashset = new ConcurrentHashSet<Func<AlgoLogEntryDTO, Task>>(_logSubscribers);
                response.AddRange(ExchangeUtils.GetBasicSWSubscriptions<AlgoLogEntryDTO>(SWChannel.AlgoLogs.ToString(), clonedInfoSubscribersHashset, invocationTargetClass));
            }
 
            if(!_feedbackSubscribers.IsEmpty)
            {
                var clonedInfoSubscribersHashset = new ConcurrentHashSet<Func<ExecutionAlgoFeedbackDTO, Task>>(_feedbackSubscribers);
                response.AddRange(ExchangeUtils.GetBasicSWSubscriptions<ExecutionAlgoFeedbackDTO>(SWChannel.AlgoFeedback.ToString(), clonedInfoSubscribersHashset, invocationTargetClass));
            }
 
            if(!_ordersDeltaSubscribers.IsEmpty)
            {
                var clonedInfoSubscribersHashset = new ConcurrentHashSet<Func<AlgoOrders, Task>>(_ordersDeltaSubscribers);
                response.AddRange(ExchangeUtils.GetBasicSWSubscriptions<AlgoOrders>(SWChannel.AlgoOrders.ToString(), clonedInfoSubscribersHashset, invocationTargetClass));
            }
  
            if(!_orderPlacementFeedbackSubscribers.IsEmpty)
            {
                var clonedInfoSubscribersHashset = new ConcurrentHashSet<Func<AlgoOrderPlacementFeedback, Task>>(_orderPlacementFeedbackSubscribers);
                response.AddRange(ExchangeUtils.GetBasicSWSubscriptions<AlgoOrderPlacementFeedback>(SWChannel.AlgoOrderPlacementFeedback.ToString(), clonedInfoSubscribersHashset, invocationTargetClass));
            }

            return response;
        }
		

        public void SetDisplayState(AlgorithmDisplayState state)
        {
            _algoInfoBase.DisplayState = state;
        }

        public Guid GetAlgoGuid()
        {
            return _algoInfoBase.AlgoGuid;
        }

        /// <summary>
        /// Refreshes the completion flag and the order-id map on the info object before producing
        /// its DTO, so each call reflects the current state of those fields.
        /// </summary>
        public virtual AlgoInfoDTO GetAlgoInfo()
        {
            // HasUnfilledOrders reads _algoInfoBase.HadUnfilledOrders, so this line stores the
            // flag's existing value rather than recomputing it from _orders.
            _algoInfoBase.HadUnfilledOrders = this.HasUnfilledOrders();
            _algoInfoBase.HadCompleted = DetermineWhetherAlgoIsCompleted();
            _algoInfoBase.UniqueOrderIds = new SWConcDictionary<string, string>(_uniqueOrderIds); // we copy this away since our original one can change later
            return _algoInfoBase.GetDTO();
        }

        public Type GetParamType()
        {
            return typeof(TParams);
        }

        public ExecutionAlgoParameters GetParamsBase()
        {
            // If parameters were never set, this returns null despite the null-forgiving operator.
            return _algoParams!;
        }

        public TParams GetParams()
        {
            return _algoParams!;
        }

        public Type GetFeedbackType()
        {
            return typeof(TFeedback);
        }

        /// <summary>
        /// Builds a DTO from the base feedback object; the null-forgiving operator means a null
        /// _algoFeedbackBase surfaces as a NullReferenceException here.
        /// </summary>
        public virtual ExecutionAlgoFeedbackDTO GetFeedbackBase()
        {
            return _algoFeedbackBase!.GetDTO();
        }
        
        public abstract TFeedback GetFeedback();

        public Type GetExpectationsType()
        {
            return typeof(TExpectations);
        }

        public AlgoExpectations GetAlgoExpectationsBase()
        {
            // The result is null if expectations were never set.
            return _algoExpectations!;
        }

        public TExpectations GetAlgoExpectations()
        {
            return _algoExpectations!;
        }

        /// <summary>
        /// Returns the live list behind a read-only interface, so snapshots added later become
        /// visible to holders of the result.
        /// </summary>
        public IReadOnlyList<ExecutionAlgoFeedbackDTO> GetFeedbackSnapshotBases()
        {
            return _feedbackSnapshots;
        }

        /// <summary>
        /// if this is true we should handle this call in the new handler
        /// so there are no order processing confusions on the frontend if
        /// we let both the old and new session handler handle the same order
        /// </summary>
        public bool ManagesClientOrderId(string clientOrderId)
        {
            // Null or empty ids are never treated as managed; otherwise only the keys of
            // _uniqueOrderIds are checked, not its values.
            if (string.IsNullOrEmpty(clientOrderId))
            {
                return false;
            }

            return _uniqueOrderIds.ContainsKey(clientOrderId);
        }

        /// <summary>
        /// Returns the logger's full history for a live algo; for an algo loaded from cache it
        /// returns _cachedLogs, and the result holds null if that list was never set.
        /// </summary>
        public Task<List<AlgoLogEntryDTO>> GetAllLogEntriesFromFile()
        {
            if (!_wasLoadedFromCache)
            {
                return _algoEventLogger.GetFullLogHistory();
            }
            else
            {
                return Task.FromResult(_cachedLogs)!;
            }
        }

        public IReadOnlyList<string> GetClientOrderIds()
        {
            // Copies the keys into a new list so the result does not change as orders are added.
            return new List<string>(_uniqueOrderIds.Select(x => x.Key));
        }

        public IReadOnlyList<string> GetExchangeOrderIds()
        {
            // Copies the values in the same way; an id stored more than once as a value appears
            // once per entry.
            return new List<string>(_uniqueOrderIds.Select(x => x.Value));
        }
        /// <summary>
        /// Get the recent log entries for this algo
        /// </summary>
        public List<AlgoLogEntryDTO> GetRecentAlgoLogs()
        {
            // Falls back to a new empty list when no event logger has been assigned.
            return _algoEventLogger?.RecentLogItems ?? new List<AlgoLogEntryDTO>();
        }

        /// <summary>
        /// Copies the snapshots into a new list and casts each one to TFeedback; ToList forces the
        /// cast, so an element of another feedback type throws InvalidCastException here.
        /// </summary>
        public List<TFeedback> GetFeedbackSnapshots()
        {
            List<ExecutionAlgoFeedbackDTO> response = new List<ExecutionAlgoFeedbackDTO>();
            for (int i = 0; i < _feedbackSnapshots.Count; i++)
            {
                response.Add(_feedbackSnapshots[i]);
            }

            return response.Cast<TFeedback>().ToList();
        }

        public bool WasLoadedFromCache()
        {
            return _wasLoadedFromCache;
        }

        public bool IsDisposed()
        {
            return _disposed;
        }

        /// <summary>
        /// Reports the stored flag on the info object and does not inspect _orders.
        /// </summary>
        public bool HasUnfilledOrders()
        {
            return _algoInfoBase!.HadUnfilledOrders;
        }

        /// <summary>
        /// Implementations restore parameters, orders and the other state from the text passed to
        /// the second constructor.
        /// </summary>
        protected abstract void ConstructAlgoFromSerialisedFileContents(string serialisedAlgo);
        /// <summary>
        /// Returns the number of milliseconds until the next timer run; firstRequest lets the first
        /// scheduling differ from later ones.
        /// </summary>
        protected abstract long GetNextTimerMillisecondInterval(bool firstRequest = false);
        /// <summary>
        /// Implementations validate and apply the parameters and report the outcome in the returned
        /// feedback.
        /// </summary>
        public abstract Task<AlgoCreationFeedback> Create(ExecutionAlgoParameters prms, OrderCreationSource creationSource);
    }
}
