/*
 * Base class for condition workers. It keeps a cached three-state "condition met" flag, records
 * state snapshots into the condition model and broadcasts them. Callers go through
 * Initialize(model), then StartConditionProcess, and finally ShutdownCondition; subclasses plug
 * into each step through the abstract members and supply the evaluation and the distance-to-met
 * figure. While monitoring, a one-shot timer adds a snapshot every 1000 ms, slowing to every 5000
 * ms once the automation has been running for two minutes. Each snapshot is queued on the model,
 * raised through SnapshotAdded and pushed into one buffer per subscriber.
 */
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.UserInterface;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Notifications.Events;
using MITEVEX.Models.EngineModels.Automations.Conditions;
using MITEVEX.Models.Logging;
using MITEVEX.Utilities.Buffers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Automations.Conditions
{
    public abstract class BaseConditionWorker : IInternalConditionWorker
    {
        /// <summary>
        /// Cached result of EvaluateConditionIsMet, null included; UpdateConditionIsMet compares
        /// against it so that the change event fires only on transitions.
        /// </summary>
        private bool? _conditionIsMet;
        /// <summary>
        /// Each event is a private field exposed only through an explicit interface implementation,
        /// which lets ShutdownCondition set it to null and drop every handler at once.
        /// </summary>
        private event EventHandler ConditionFired;
        event EventHandler IInternalConditionWorker.ConditionFired
        {
            add { ConditionFired += value; }
            remove { ConditionFired -= value; }
        }
        private event EventHandler ConditionIsMetStateChanged;
        event EventHandler IInternalConditionWorker.ConditionIsMetStateChanged
        {
            add { ConditionIsMetStateChanged += value; }
            remove { ConditionIsMetStateChanged -= value; }
        }
        private event EventHandler<AutomationLogItemAddedEventArgs<AutomationConditionLogItem>>? LogItemAdded;
        event EventHandler<AutomationLogItemAddedEventArgs<AutomationConditionLogItem>>? IInternalConditionWorker.LogItemAdded
        {
            add { LogItemAdded += value; }
            remove { LogItemAdded -= value; }
        }
        private event EventHandler<ConditionStateSnapshotAddedEventArgs>? SnapshotAdded;
        event EventHandler<ConditionStateSnapshotAddedEventArgs>? IInternalConditionWorker.SnapshotAdded
        {
            add { SnapshotAdded += value; }
            remove { SnapshotAdded -= value; }
        }

        protected abstract bool? EvaluateConditionIsMet();

        public async Task Initialize(AutomationModel model)
        {
            // A second call on an initialized worker is ignored, even one with a different model.
            if (Initialized) { return; }
            // Assigned before the subclass hook runs so that the hook can read AutomationModel.
            AutomationModel = model;
            await Initialize();
            // Set only after the hook completes; if the hook throws, the worker stays
            // uninitialized and a later call retries.
            Initialized = true;
        }

        protected abstract Task Initialize();


        public ConditionModelBase ConditionModelBase { get; }
        public AutomationModel AutomationModel { get; private set; }


        protected BaseConditionWorker(IFilePerProcessLogger<AutomationLogItemBase> logger, ConditionModelBase conditionModelBase, AutomationServicePackage automationServicePackage)
        {
            ConditionModelBase = conditionModelBase;
            Logger = logger;
            AutomationServicePackage = automationServicePackage;
            // Starting timer interval in milliseconds; TimerCallback raises it to 5000 once the
            // automation is past its first two minutes.
            _snapshotTimeDelay = 1000;
            _automationSnapshotAddedSubscribers = new SWConcDictionary<Guid, SWSingleActionBuffer<ConditionStateSnapshotAddedEventArgs>>();
        }

        protected Task RaiseConditionFired()
        {
            AddLogEntry("Raising ConditionFired event", AutomationLogLevel.Debug);
            // The timestamp is written before handlers run, so they already see the new time.
            ConditionModelBase.LastConditionMetTimeUtc = SWDateTime.UTCNow;

            ConditionFired?.Invoke(this, EventArgs.Empty);
            // The returned task completes once the snapshot has been enqueued to every subscriber
            // buffer.
            return AddSnapshot();
        }
        public async Task StartConditionProcess()
        {
            await StartConditionProcess_Internal();

            // When snapshots remain from an earlier run, such as after a shutdown and restart, a
            // blank entry with no distance and no value is appended ahead of the new run's
            // entries, and listeners are told about it too.
            if (Snapshots.Count > 0)
            {
                ConditionStateSnapshot v_lastSnapshot = new()
                {
                    DistanceToConditionMet = null,
                    LastValue = default
                };
                ConditionModelBase.ConditionStateSnapshots.Enqueue(v_lastSnapshot);

                await EnqueueAllSnapshotAdded(new ConditionStateSnapshotAddedEventArgs(this, v_lastSnapshot));
            }

            // The timer is one-shot (period Timeout.Infinite) and each callback rearms it in finally. Callbacks
            // therefore never overlap, and a failed snapshot still schedules the next.
            _snapshotTimer = new System.Threading.Timer(TimerCallback);
            // First tick after _snapshotTimeDelay, which is 1000 ms on a new worker.
            _snapshotTimer.Change(_snapshotTimeDelay, Timeout.Infinite);

            // Set here so that ShutdownCondition knows to take a closing snapshot.
            IsMonitoring = true;

            // An immediate snapshot at start, so the series does not wait a full interval for its
            // first point.
            await AddSnapshot();
        }

        /// <summary>
        /// Because this is async void, nothing awaits it, so every failure has to be caught inside,
        /// including a failure of the error logging itself.
        /// </summary>
        private async void TimerCallback(object? state)
        {
            try
            {
                // Once the slow interval is in place this check is skipped, so the switch happens
                // at most once. Example: first start at 12:00:00; a tick at 12:02:01 finds the
                // start more than two minutes back, and later ticks are 5000 ms apart.
                if (_snapshotTimeDelay != _snapshotTimeDelayAfter2Min)
                {
                    // With no model or no recorded first start, the interval stays at 1000 ms.
                    if (AutomationModel?.FirstStartTimeUtc is not null && AutomationModel.FirstStartTimeUtc.Value < (SWDateTime.UTCNow - TimeSpan.FromMinutes(2)))
                    {
                        _snapshotTimeDelay = _snapshotTimeDelayAfter2Min;
                    }
                }

                await AddSnapshot();
            }
            catch (Exception ex)
            {
                try
                {
                    await AutomationServicePackage.Logger.Error(ex, nameof(TimerCallback));
                }
                catch (Exception) { }
            }
            finally
            {
                // Once shutdown has cleared the timer, the null check skips rearming. A timer that
                // shutdown has already disposed is not rearmed either.
                try
                {
                    _snapshotTimer?.Change(_snapshotTimeDelay, Timeout.Infinite);
                }
                catch (ObjectDisposedException) { }
            }
        }
        private const int _snapshotTimeDelayAfter2Min = 5000;
        private int _snapshotTimeDelay;
        private System.Threading.Timer? _snapshotTimer;
        protected abstract Task StartConditionProcess_Internal();

        public async Task ShutdownCondition()
        {
            // Only a running worker gets a closing snapshot, so shutting down twice, or before
            // start, adds none.
            if (IsMonitoring)
            {
                await AddSnapshot();
            }
            IsMonitoring = false;


            // Subclass teardown runs before the timer is disposed, so a tick during teardown may
            // still add a snapshot.
            await ShutdownCondition_Internal();
            if (_snapshotTimer != null) { _snapshotTimer.Dispose(); }
            // Nulling the field is what stops a tick that is already running from rearming,
            // through the null check in TimerCallback's finally.
            _snapshotTimer = null;

            // Re-evaluated while handlers are still attached, so listeners receive the final state
            // change before the events are cleared below.
            UpdateConditionIsMet();

            // Cleared so that Initialize runs the subclass hook again on the next start.
            Initialized = false;

            ConditionFired = null;
            ConditionIsMetStateChanged = null;
            LogItemAdded = null; SnapshotAdded = null;
        }

        protected abstract Task ShutdownCondition_Internal();

        public bool? ConditionIsMet
        {
            get
            {
                // Each read re-evaluates, so merely reading this property can raise
                // ConditionIsMetStateChanged.
                UpdateConditionIsMet();
                return _conditionIsMet;
            }
        }

        /// <summary>
        /// Returns a fresh copy of the queue on each access; snapshots added later do not appear in
        /// a list already returned.
        /// </summary>
        public IReadOnlyList<ConditionStateSnapshot> Snapshots => [.. ConditionModelBase.ConditionStateSnapshots];

        protected void UpdateConditionIsMet()
        {
            bool? v_isMet = EvaluateConditionIsMet();
            // Null, true and false are three distinct states, so a move from null to false counts
            // as a change.
            if (_conditionIsMet != v_isMet)
            {
                _conditionIsMet = v_isMet;

                ConditionIsMetStateChanged?.Invoke(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// The base worker needs no accounts and returns an empty list; subclasses can override
        /// this.
        /// </summary>
        public virtual IEnumerable<ApiKeyDTO> GetNecessaryAccounts()
        {
            return new List<ApiKeyDTO>();
        }



        protected void AddLogEntry(string message, AutomationLogLevel feedbackLevel = AutomationLogLevel.Info)
        {
            // Reading ConditionIsMet here re-evaluates the condition, and a null result is logged
            // as false.
            var automationLogItem = new AutomationConditionLogItem(ConditionIsMet.GetValueOrDefault(), LastValue, message, feedbackLevel, ConditionModelBase.Id);
            Logger.LogItem(automationLogItem, automationLogItem.LogLevel.GetLoggerLevel());
            LogItemAdded?.Invoke(this, new AutomationLogItemAddedEventArgs<AutomationConditionLogItem>(automationLogItem));
        }

        private Task AddSnapshot()
        {
            decimal? distanceToConditionMet = GetDistanceToConditionMet();

            ConditionStateSnapshot snapshot = new()
            {
                DistanceToConditionMet = distanceToConditionMet,
                LastValue = LastValue
            };
            ConditionModelBase.ConditionStateSnapshots.Enqueue(snapshot);

            return EnqueueAllSnapshotAdded(new ConditionStateSnapshotAddedEventArgs(this, snapshot));
        }

        private decimal? GetDistanceToConditionMet()
        {
            // A met condition reports a distance of 0 without asking the subclass.
            if (ConditionIsMet == true)
            {
                return 0;
            }

            return GetDistanceToConditionMet_Internal();
        }

        protected abstract decimal? GetDistanceToConditionMet_Internal();



        public object? LastValue { get; protected set; }

        protected IFilePerProcessLogger<AutomationLogItemBase> Logger { get; }
        protected AutomationServicePackage AutomationServicePackage { get; }
        public bool IsMonitoring { get; private set; }
        public bool Initialized { get; private set; }



        public Guid SubscribeToSnapshotAdded(Func<ConditionStateSnapshotAddedEventArgs, Task> callback)
        {
            // The new id is both the dictionary key and the handle the caller later passes to
            // UnSubscribeToSnapshotAdded.
            Guid bufferId = Guid.NewGuid();

            // Each subscriber gets its own buffer, so its callback runs from that buffer rather
            // than inside EnqueueAllSnapshotAdded.
            SWSingleActionBuffer<ConditionStateSnapshotAddedEventArgs> buff = AutomationServicePackage.BufferManager.CreateAllItemsBuffer(callback, "Automations|swAutomationConditionLabel|SnapshotAdded");
            if (!_automationSnapshotAddedSubscribers.TryAdd(bufferId, buff))
            {
                throw new SWException("Subscription to SubscribeToRunActionResultChange unsuccessful.");
            }

            return bufferId;
        }

        public bool UnSubscribeToSnapshotAdded(Guid bufferId)
        {
            // An unknown or already removed id returns false and disposes nothing.
            bool b_success = _automationSnapshotAddedSubscribers.TryRemove(bufferId, out var buff);

            if (b_success && buff != null)
            {
                AutomationServicePackage.BufferManager.DisposeOfBuffer(buff);
            }
            return b_success;
        }

        protected async Task EnqueueAllSnapshotAdded(ConditionStateSnapshotAddedEventArgs args)
        {
            // Plain event handlers run synchronously first; then the args are enqueued to each
            // subscriber buffer in turn, and each enqueue is awaited before the next.
            SnapshotAdded?.Invoke(this, args);
            foreach (var v_subscriber in _automationSnapshotAddedSubscribers)
            {
                await v_subscriber.Value.Enqueue(args);
            }
        }

        private readonly SWConcDictionary<Guid, SWSingleActionBuffer<ConditionStateSnapshotAddedEventArgs>> _automationSnapshotAddedSubscribers;
    }
}
