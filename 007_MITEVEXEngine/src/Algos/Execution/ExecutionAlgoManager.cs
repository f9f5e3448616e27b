/*
 * Keeps the current session's execution algos in a concurrent dictionary keyed by algo GUID, and
 * relays each algo's info, feedback and order-placement feedback to the manager's own subscribers.
 * Events raised by an algo are enqueued into buffers made by the buffer manager, and each buffer's
 * handler passes the item to every registered callback in turn. Adding, removing and archiving
 * algos, and removing archived ones, push AlgosChanged events through a fourth buffer of the same
 * kind. Historical algos come from ExecutionAlgoCache; a self-re-arming timer, started on first
 * use, disposes long-completed algos and persists modified historical algos roughly five seconds
 * after each pass ends.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using MITEVEX.Engine.Settings;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.DTO.Private;

namespace MITEVEX.Engine.Algos.Execution
{
    public class ExecutionAlgoManager : IExecutionAlgoManager
    {
        /// <summary>
        /// Live algos of this session, keyed by the GUID from GetAlgoInfo(); only AddAlgo inserts
        /// and only RemoveAlgo deletes.
        /// </summary>
        private SWConcDictionary<Guid, ISessionAlgo> _sessionAlgos = new SWConcDictionary<Guid, ISessionAlgo>();
        /// <summary>
        /// Algos waiting to be written through the cache; the timer tick drains this map, so an
        /// entry lasts until the next tick at most unless persisting throws.
        /// </summary>
        private SWConcDictionary<Guid, ISessionAlgo> _temporaryModifiedHistoricalAlgos = new SWConcDictionary<Guid, ISessionAlgo>();

        /// <summary>
        /// Set by Dispose so that StartSavingAlgoHistory will not create a new timer afterwards.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// Null until the first AddAlgo or persistence request, and null again after Dispose, which
        /// also stops the tick from re-arming.
        /// </summary>
        private System.Threading.Timer? _algoHistoryTimer = null;

        private readonly ILogger _logger;
        private readonly IBufferManager _bufferManager;
        private readonly ExecutionAlgoCache _executionAlgoCache;
        public ExecutionAlgoHelper ExecutionAlgoHelper { get; private set; }
        private readonly SubWay _subWay;

        protected SWBuffer<AlgoInfoDTO> _infoNotificationBuffer;
        /// <summary>
        /// A set, so adding the same delegate twice keeps one entry and the callback runs once per
        /// item.
        /// </summary>
        private ConcurrentHashSet<Func<AlgoInfoDTO, Task>> _infoSubscribers = new ConcurrentHashSet<Func<AlgoInfoDTO, Task>>();

        protected SWBuffer<ExecutionAlgoFeedbackDTO> _feedbackNotificationBuffer;
        private ConcurrentHashSet<Func<ExecutionAlgoFeedbackDTO, Task>> _feedbackSubscribers = new ConcurrentHashSet<Func<ExecutionAlgoFeedbackDTO, Task>>();

        protected SWBuffer<AlgoOrderPlacementFeedback> _tradeFeedbackNotificationBuffer;
        private ConcurrentHashSet<Func<AlgoOrderPlacementFeedback, Task>> _tradeFeedbackSubscribers = new ConcurrentHashSet<Func<AlgoOrderPlacementFeedback, Task>>();

        private SWBuffer<AlgosChanged> _algosChangedBuffer;
        private ConcurrentHashSet<Func<AlgosChanged, Task>> _algosChangedSubscribers = new ConcurrentHashSet<Func<AlgosChanged, Task>>();

        /// <summary>
        /// The helper is built first because the cache takes it, and each buffer is bound to the
        /// Notify method that fans items out to the matching subscriber set.
        /// </summary>
        public ExecutionAlgoManager(ILogger logger, IBufferManager bufferManager, SubWay subWay, AlgosServicePackage algosServicePackage)
        {
            _logger = logger;
            _bufferManager = bufferManager;
            _subWay = subWay;

            ExecutionAlgoHelper = new ExecutionAlgoHelper(logger, subWay, this, algosServicePackage);

            _executionAlgoCache = new ExecutionAlgoCache(logger, subWay, this, ExecutionAlgoHelper);

            _infoNotificationBuffer = _bufferManager.CreateAllItemsBuffer<AlgoInfoDTO>(NotifyAlgoInfo, "ExecutionAlgoManager|NotifyAlgoInfo");
            _feedbackNotificationBuffer = _bufferManager.CreateAllItemsBuffer<ExecutionAlgoFeedbackDTO>(NotifyAlgoFeedback, "ExecutionAlgoManager|NotifyAlgoFeedback");
            _tradeFeedbackNotificationBuffer = _bufferManager.CreateAllItemsBuffer<AlgoOrderPlacementFeedback>(NotifyAlgoTradeFeedback, "ExecutionAlgoManager|NotifyAlgoTradeFeedback");
            _algosChangedBuffer = _bufferManager.CreateAllItemsBuffer<AlgosChanged>(NotifyAlgosChanged, "ExecutionAlgoManager|NotifyAlgosChanged");

            // The sleep notification is handled by an async void method, so all of its exceptions
            // are caught there.
            algosServicePackage.SleepHelper.StopAllRunningAlgosBecauseComputerWentToSleep += SleepHelper_StopAllRunningAlgosBecausePCWentToSleep;
        }

        #region Manager Event Subscribe

        /// <summary>
        /// Returns false when subscribing a delegate that is already registered, or when
        /// unsubscribing one that is not; the three methods below follow the same rule for their
        /// own sets.
        /// </summary>
        public bool SubscribeToAlgoInfoNotifications(SWSubscribeType subscribe, Func<AlgoInfoDTO, Task> callback)
        {
            if (subscribe == SWSubscribeType.Subscribe)
            {
                return _infoSubscribers.Add(callback);
            }
            else
            {
                return _infoSubscribers.TryRemove(callback);
            }
        }

        public bool SubscribeToAlgoFeedbackNotifications(SWSubscribeType subscribe, Func<ExecutionAlgoFeedbackDTO, Task> callback)
        {
            if (subscribe == SWSubscribeType.Subscribe)
            {
                return _feedbackSubscribers.Add(callback);
            }
            else
            {
                return _feedbackSubscribers.TryRemove(callback);
            }
        }

        public bool SubscribeToAlgoTradeFeedbackNotifications(SWSubscribeType subscribe, Func<AlgoOrderPlacementFeedback, Task> callback)
        {
            if (subscribe == SWSubscribeType.Subscribe)
            {
                return _tradeFeedbackSubscribers.Add(callback);
            }
            else
            {
                return _tradeFeedbackSubscribers.TryRemove(callback);
            }
        }

        public bool SubscribeToAlgosChangedNotifications(SWSubscribeType subscribe, Func<AlgosChanged, Task> callback)
        {
            if (subscribe == SWSubscribeType.Subscribe)
            {
                return _algosChangedSubscribers.Add(callback);
            }
            else
            {
                return _algosChangedSubscribers.TryRemove(callback);
            }
        }

        #endregion

        #region Algo Event Subscribe

        /// <summary>
        /// Registered on each algo by AddAlgo and removed by RemoveAlgo; the info is handed to the
        /// buffer whose handler is NotifyAlgoInfo.
        /// </summary>
        private async Task OnAlgoInfo(AlgoInfoDTO info)
        {
            await _infoNotificationBuffer.Enqueue(info);
        }

        private async Task OnAlgoFeedback(ExecutionAlgoFeedbackDTO feedback)
        {
            await _feedbackNotificationBuffer.Enqueue(feedback);
        }

        private async Task OnAlgoTradeFeedback(AlgoOrderPlacementFeedback feedback)
        {
            await _tradeFeedbackNotificationBuffer.Enqueue(feedback);
        }

        #endregion

        #region Manager Event Notify

        /// <summary>
        /// Subscribers are awaited one after another, so a slow callback delays the rest, and a
        /// throwing one skips the remaining callbacks for this item.
        /// </summary>
        private async Task NotifyAlgoInfo(AlgoInfoDTO info)
        {
            foreach (var subscriber in _infoSubscribers)
            {
                await subscriber(info);
            }
        }

        private async Task NotifyAlgoFeedback(ExecutionAlgoFeedbackDTO feedback)
        {
            foreach (var subscriber in _feedbackSubscribers)
            {
                await subscriber(feedback);
            }
        }

        private async Task NotifyAlgoTradeFeedback(AlgoOrderPlacementFeedback feedback)
        {
            foreach (var subscriber in _tradeFeedbackSubscribers)
            {
                await subscriber(feedback);
            }
        }

        private async Task NotifyAlgosChanged(AlgosChanged changed)
        {
            foreach (var subscriber in _algosChangedSubscribers)
            {
                await subscriber(changed);
            }
        }

        #endregion

        #region Add / Remove algo / Queries


        /// <summary>
        /// The timer is started even when the GUID is already present; subscriptions and the Added
        /// event happen only on the first insert, so re-adding an algo does not register its
        /// handlers twice.
        /// </summary>
        internal async Task AddAlgo(ISessionAlgo algo)
        {
            StartSavingAlgoHistory();

            if (_sessionAlgos.TryAdd(algo.GetAlgoInfo().AlgoGuid, algo))
            {
                await algo.SubscribeToInfoNotifications(SWSubscribeType.Subscribe, OnAlgoInfo);
                await algo.SubscribeToFeedbackNotifications(SWSubscribeType.Subscribe, OnAlgoFeedback);
                await algo.SubscribeToOrderPlacementFeedbackNotifications(SWSubscribeType.Subscribe, OnAlgoTradeFeedback);

                await _algosChangedBuffer.Enqueue(
                    new AlgosChanged()
                    {
                        AlgoOverview = algo.GetAlgoOverviewExHash(),
                        EventType = AlgoChangedType.Added
                    }
                );
            }
        }

        /// <summary>
        /// Unsubscribes even when the algo is not in the dictionary; the Removed event is raised
        /// only when the entry was actually removed.
        /// </summary>
        internal async Task RemoveAlgo(ISessionAlgo algo)
        {
            await algo.SubscribeToInfoNotifications(SWSubscribeType.UnSubscribe, OnAlgoInfo);
            await algo.SubscribeToFeedbackNotifications(SWSubscribeType.UnSubscribe, OnAlgoFeedback);
            await algo.SubscribeToOrderPlacementFeedbackNotifications(SWSubscribeType.UnSubscribe, OnAlgoTradeFeedback);

            if (_sessionAlgos.TryRemove(algo.GetAlgoInfo().AlgoGuid, out _))
            {
                await _algosChangedBuffer.Enqueue(
                    new AlgosChanged()
                    {
                        AlgoOverview = algo.GetAlgoOverviewExHash(),
                        EventType = AlgoChangedType.Removed
                    }
                );
            }
        }

        /// <summary>
        /// Returns a snapshot list, so callers can iterate it while algos are added or removed
        /// concurrently.
        /// </summary>
        public List<ISessionAlgo> GetSessionAlgos()
        {
            return _sessionAlgos.Select(x => x.Value).ToList();
        }

        /// <summary>
        /// On a miss the out value is null and the result is false.
        /// </summary>
        public bool TryGetSessionAlgo(Guid id, out ISessionAlgo algo)
        {
            if (_sessionAlgos.TryGetValue(id, out var val))
            {
                algo = val;
                return true;
            }

            algo = null;
            return false;
        }

        private List<Guid> GetSessionAlgoGuids()
        {
            return new List<Guid>(_sessionAlgos.Select(x => x.Key));
        }

        #endregion

        #region Stop algos when computer went to sleep

        /// <summary>
        /// Any exception is caught and logged because an async void handler has no caller to
        /// observe it; a failing logger is ignored so nothing escapes.
        /// </summary>
        private async void SleepHelper_StopAllRunningAlgosBecausePCWentToSleep(object? sender, EventArgs e)
        {
            try
            {
                await StopAllRunningAlgosBecausePCWentToSleep();
            }
            catch (Exception ex)
            {
                try
                {
                    await _logger.Error(ex, nameof(SleepHelper_StopAllRunningAlgosBecausePCWentToSleep));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Stops every session algo concurrently, whatever its state, with the PCWentToSleep
        /// reason. With no algos, WhenAll completes at once and the result is true; if any stop
        /// fails, the error is logged and false is returned.
        /// </summary>
        public async Task<bool> StopAllRunningAlgosBecausePCWentToSleep()
        {
            var success = false;

            var algos = GetSessionAlgos();

            try
            {
                await Task.WhenAll(algos.Select(async a => await a.Stop(AlgorithmStopReason.PCWentToSleep))).WithAggregatedExceptions();

                success = true;
            }
            catch (Exception ex)
            {
                await _logger.Error(ex, nameof(StopAllRunningAlgosBecausePCWentToSleep));
                success = false;
            }

            return success;
        }
        #endregion

        #region Manage Keys

        /// <summary>
        /// Returns true when no running algo uses any of the given keys. Otherwise the message
        /// names the blocking accounts; for example, with keys K1 and K2 and a running algo only on
        /// K2, the single-account wording is used for K2.
        /// </summary>
        public bool CanUnloadOrReloadKeysBecauseOfRunningAlgos(List<ApiKeyDTO> keys, out string message)
        {
            message = "";

            var runningAlgos = GetSessionAlgos().Where(x => x.GetAlgoInfo().State == AlgorithmState.Running).ToList();

            // Keys are matched to algos by comparing ApiKeyUniqueId with the key's UniqueId; only
            // algos in the Running state block.
            var keysRemaining = keys.Where(x => runningAlgos.Any(y => y.GetAlgoInfo().ApiKeyUniqueId == x.UniqueId)).ToList();

            // An empty key list, or keys used only by stopped algos, ends here with an empty
            // message.
            if (keysRemaining.Count() == 0) return true;

            if(keysRemaining.Count() == 1)
            {
                var key = keysRemaining.First();
                message = $"The account {key.AccountName} on {key.ExchangeName} has an algo running.{Environment.NewLine}";
            }
            else
            {
                message = $"The following accounts have algos running on them: {Environment.NewLine}{Environment.NewLine}";
                foreach(var key in keysRemaining)
                {
                    message += $"{key.ExchangeName.ToString()} - {key.AccountName.ToString()}.{Environment.NewLine}";
                }
            }
            message += $"{Environment.NewLine}An algo needs its account to remain loaded in order to trade. Please stop all algos that are running on an account before unloading/reloading the account.";
            return false;
        }

        #endregion

        #region Queries

        public async Task<List<AlgoOverview>> GetAllCachedAlgos()
        {
            return await _executionAlgoCache.GetCachedAlgos();
        }

        /// <summary>
        /// Historical means cached but not in the session: with cached A, B, C and session B, the
        /// result is A and C. Cached entries with a null Info are left out.
        /// </summary>
        public async Task<List<AlgoOverview>> GetCachedHistoricalAlgos()
        {
            var cached = await GetAllCachedAlgos();

            var cachedGuids = new HashSet<Guid>(cached.Where(x => x.Info != null).Select(x => x.Info.AlgoGuid));
            var sessionGuids = new HashSet<Guid>(GetSessionAlgoGuids());
            var historicalGuids = new HashSet<Guid>(cachedGuids.Except(sessionGuids));

            return cached.Where(x => x.Info != null && historicalGuids.Contains(x.Info.AlgoGuid)).ToList();
        }

        /// <summary>
        /// The live session instance wins over any cached copy with the same GUID.
        /// </summary>
        public async Task<ISessionAlgo?> GetHistoricalAlgo(Guid algoGuid)
        {
            if (_sessionAlgos.TryGetValue(algoGuid, out var algo))
            {
                return algo;
            }

            return await _executionAlgoCache.GetHistoricalAlgo(algoGuid);
        }

        #endregion

        #region Manipulate History

        /// <summary>
        /// Running or already archived algos are refused with false. On the client side the server
        /// is told first, so if that request throws, nothing is marked archived locally.
        /// </summary>
        public async Task<bool> ArchiveAlgo(ISessionAlgo algo)
        {
            if (algo.GetAlgoInfo().State == AlgorithmState.Running || algo.GetAlgoInfo().DisplayState == AlgorithmDisplayState.Archived) return false;

            if (EngineStatics.ClientSide)
            {
                var guid = algo.GetAlgoInfo().ApiKeyUniqueId;
                var httpRequestor = _subWay.GetHttpRequestorForApiKey(guid);
                await httpRequestor.ArchiveAlgo(algo.GetAlgoGuid());
            }

            algo.SetDisplayState(AlgorithmDisplayState.Archived);

            // Algos built in this session are disposed once archived; ones loaded from the cache
            // are not disposed here.
            if (!algo.WasLoadedFromCache())
            {
                algo.Dispose();
            }

            // Queued so the next timer tick persists the archived state, then the cache entry is
            // flagged as archived.
            this.AddAlgoToTemporaryHistoricalAlgosForPersistence(algo);
            await _executionAlgoCache.MarkCachedAlgoAsArchived(algo.GetAlgoInfo().AlgoGuid);

            await _algosChangedBuffer.Enqueue(
                   new AlgosChanged()
                   { 
                       AlgoOverview = new AlgoOverview(algo),
                       EventType = AlgoChangedType.Archived
                   }
                );

            return true;
        }

        /// <summary>
        /// The overview returned by the cache for the removed entry is what subscribers receive in
        /// the ArchivedAndRemoved event.
        /// </summary>
        public async Task RemoveArchivedAlgoFromCache(Guid algoGuid)
        {
            var overview = await _executionAlgoCache.RemoveArchivedAlgoFromCache(algoGuid);
            await _algosChangedBuffer.Enqueue(
                   new AlgosChanged()
                   {
                       AlgoOverview = overview,
                       EventType = AlgoChangedType.ArchivedAndRemoved
                   }
                );
        }

        /// <summary>
        /// For a session algo the note is changed only on its in-memory params; for any other GUID
        /// the cache updates the stored note.
        /// </summary>
        public async Task SaveAlgoWithNotesChanges(Guid algoGuid, string newNote)
        {
            if(this._sessionAlgos.TryGetValue(algoGuid, out var algo))
            {
                algo.GetParamsBase().Notes = newNote;
            }
            else
            {
                await _executionAlgoCache.UpdateCachedAlgosNotes(algoGuid, newNote);
            }
        }

        #endregion

        #region Persist Historical Algos

        /// <summary>
        /// The timer is started before queuing so the entry is drained; TryAdd keeps the first
        /// instance queued for a GUID and ignores later ones until that entry is removed.
        /// </summary>
        internal void AddAlgoToTemporaryHistoricalAlgosForPersistence(ISessionAlgo algo)
        {
            StartSavingAlgoHistory();
            _temporaryModifiedHistoricalAlgos.TryAdd(algo.GetAlgoGuid(), algo);
        }

        /// <summary>
        /// Returns true if at least one algo was actually written. Each entry is removed after its
        /// own attempt; if persisting throws, the loop stops and the rest stay queued for the next
        /// tick.
        /// </summary>
        internal async Task<bool> RemoveTemporaryHistoricalAlgosAndPersistIfNecessary()
        {
            var persisted = false;

            foreach (var algo in _temporaryModifiedHistoricalAlgos.Values)
            {
                var wasPersisted = await _executionAlgoCache.PersistIndividualAlgoFileIfNecessaryAndUpdateAlgoCache(algo);

                if (wasPersisted)
                {
                    persisted = true;
                }

                _temporaryModifiedHistoricalAlgos.TryRemove(algo.GetAlgoGuid(), out _);
            }

            return persisted;
        }

        private void StartSavingAlgoHistory()
        {
            // Guards make this idempotent: one timer at most, and none after Dispose.
            if (_algoHistoryTimer != null) return;

            if (_disposed) return;

            _algoHistoryTimer = new System.Threading.Timer(AlgoHistoryTimer_Tick);
            // The first tick runs after 50 ms. A period of Timeout.Infinite makes the timer one-shot, and each
            // tick re-arms it, so ticks never overlap.
            _algoHistoryTimer.Change(50, Timeout.Infinite);
        }

        /// <summary>
        /// Order matters: stale completed algos are disposed first, then queued algos are
        /// persisted, and the cache refresh is told whether anything was written. A pass over one
        /// minute logs a warning.
        /// </summary>
        private async void AlgoHistoryTimer_Tick(object? state)
        {
            try
            {
                var start = SWDateTime.UTCNow;

                DisposeAlgosThatHaveBeenCompletedForSomeTime();
                var changesPersisted = await RemoveTemporaryHistoricalAlgosAndPersistIfNecessary();

                await _executionAlgoCache.UpdateCachedAlgos(changesPersisted);

                if (SWDateTime.UTCNow - start > new TimeSpan(0, 1, 0))
                {
                    await _logger.Warn("The process of saving Execution Algos to disk is taking a very long time. Please delete completed / unused algos and free up resources on your PC.");
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await _logger.Error(ex, nameof(AlgoHistoryTimer_Tick));
                }
                catch (Exception) { }
            }
            finally
            {
                // Re-armed only after the pass finishes, even after an exception, so passes never
                // overlap; after Dispose the field is null and the timer stops.
                _algoHistoryTimer?.Change(5000, Timeout.Infinite);
            }
        }



        /// <summary>
        /// A completed algo is disposed once its latest feedback is more than five minutes old; for
        /// example, feedback at 10:00 and a tick at 10:06 gives 6 &gt; 5. Algos with no feedback
        /// are never disposed here, and disposed algos stay in the session dictionary.
        /// </summary>
        private void DisposeAlgosThatHaveBeenCompletedForSomeTime()
        {
            var minutesAfterCompleteUntilDispose = 5;

            var compleatedAlgos = GetSessionAlgos().Where(x => x.Completed());

            foreach (var algo in compleatedAlgos)
            {
                var feedback = algo.GetFeedbackBase();
                if (feedback != null)
                {
                    if ((SWDateTime.UTCNow - feedback.FeedbackDateTimeUTC).TotalMinutes > minutesAfterCompleteUntilDispose)
                    {
                        algo.Dispose();
                    }
                }
            }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// The flag is set first so that a concurrent StartSavingAlgoHistory cannot create a fresh
        /// timer while this one is being torn down.
        /// </summary>
        public void Dispose()
        {
            _disposed = true;

            _algoHistoryTimer?.Dispose();
            _algoHistoryTimer = null;

            _bufferManager.DisposeOfBuffer(_infoNotificationBuffer);
            _bufferManager.DisposeOfBuffer(_feedbackNotificationBuffer);
            _bufferManager.DisposeOfBuffer(_tradeFeedbackNotificationBuffer);
            _bufferManager.DisposeOfBuffer(_algosChangedBuffer);
        }

        #endregion
    }
}
