/*
 * Runs one automation. It builds condition, action and notification workers from the model's
 * current revision and listens to their events. When every condition reports met while GetState
 * says Monitoring, it runs all actions and then sends notifications. GetState works out the
 * lifecycle state on demand from model fields and worker flags, and start, disable, force-run,
 * revision update and validation all consult it. Worker events and log entries reach subscribers
 * in two ways: per-subscriber buffers keyed by Guid, and callback sets fed through buffers made by
 * the buffer manager. CreateWorker must create those buffers before setup, because workers can
 * raise events during setup.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Automations.Actions;
using MITEVEX.Engine.Automations.Conditions;
using MITEVEX.Engine.Automations.Notifications;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.TelegramBot;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Notifications.Events;
using MITEVEX.Models.EngineModels.Automations.Actions;
using MITEVEX.Models.EngineModels.Automations.Conditions;
using MITEVEX.Models.EngineModels.Automations.Notifications;
using MITEVEX.Models.EngineModels.Automations.UpdateDTOs;
using MITEVEX.Models.Interfaces.Automations;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using System.Diagnostics;
using System.Text.Json;
using ActionType = MITEVEX.Models.EngineModels.Automations.ActionType;
using ConditionType = MITEVEX.Models.EngineModels.Automations.ConditionType;
using NotificationType = MITEVEX.Models.EngineModels.Automations.NotificationType;

namespace MITEVEX.Engine.Automations
{
    public class AutomationWorker : IAutomationWorker
    {
        /// <summary>
        /// Workers are keyed by their model object and filled by SetupAutomationWorker with Add. A
        /// repeated key throws, so UpdateAutomationModelToNewRevision clears all three dictionaries
        /// before it rebuilds them.
        /// </summary>
        private readonly Dictionary<ConditionModelBase, IInternalConditionWorker> _conditionWorkers = [];
        private readonly Dictionary<ActionModelBase, IActionWorker> _actionWorkers = [];
        private readonly Dictionary<NotificationModelBase, INotificationWorker> _notificationWorkers = [];
        /// <summary>
        /// Per-subscriber buffers, keyed by a Guid issued at subscribe time. The matching Enqueu
        /// method pushes each event into every buffer in turn, and unsubscribing disposes the
        /// removed buffer through the BufferManager.
        /// </summary>
        private readonly SWConcDictionary<Guid, SWSingleActionBuffer<AutomationWorkerReadyStateChangedParams>> _automationReadyStateChangedSubscribers = [];
        private readonly SWConcDictionary<Guid, SWSingleActionBuffer<ConditionStateSnapshotAddedEventArgs>> _automationsSnapshotAddedSubscribers = [];
        private readonly SWConcDictionary<Guid, SWSingleActionBuffer<EmptyBufferType>> _startingAutomationActionsSubscribers = [];
        private readonly SWConcDictionary<Guid, SWSingleActionBuffer<AutomationLogItemBase>> _logItemAddedSubscribers = [];
        private readonly SWConcDictionary<Guid, SWSingleActionBuffer<EmptyBufferType>> _automationModelUpdatedSubscribers = [];
        /// <summary>
        /// Has a count of one, so CheckStateAndRunActionsIfConditionsAreAllMet checks state for one
        /// condition fire at a time, even when several condition workers fire together.
        /// </summary>
        private readonly SemaphoreSlim _conditionFiredSemaphore = new(1);
        /// <summary>
        /// Callback sets for the SubscribeTo overloads that take SWSubscribeType. Because they are
        /// sets, subscribing the same delegate twice keeps one entry and the second Add returns
        /// false.
        /// </summary>
        private readonly ConcurrentHashSet<Func<AutomationLogItemBase, Task>> _feedbackSubscribers = [];
        private readonly ConcurrentHashSet<Func<ConditionUpdateDTO, Task>> _conditionUpdateSubscribers = [];
        private readonly ConcurrentHashSet<Func<AutomationRevisionUpdateDTO, Task>> _automationRevisionUpdateSubscribers = [];
        private readonly ConcurrentHashSet<Func<AutomationUpdateDTO, Task>> _automationUpdateSubscribers = [];
        private readonly ConcurrentHashSet<Func<AutomationNotReadyReasonsDTO, Task>> _automationUpdateReadyStateChangedSubscribers = [];
        private readonly IAutomationLogger _logger;
        /// <summary>
        /// These are assigned by CreateWorker right after construction, not in the constructor,
        /// because each buffer is bound to an instance Notify method of this worker. They are null
        /// until then.
        /// </summary>
        private SWBuffer<AutomationLogItemBase> _feedbackNotificationBuffer;
        private SWBuffer<ConditionStateSnapshotAddedEventArgs> _conditionUpdateBuffer;
        private SWBuffer<AutomationRevisionUpdateDTO> _automationRevisionUpdateBuffer;
        private SWBuffer<AutomationUpdateDTO> _automationUpdateBuffer;
        private SWBuffer<EmptyBufferType> _automationUpdateReadyStateChangedBuffer;
        /// <summary>
        /// Combined verdict of all condition workers, computed by UpdateConditionMetValue. It is
        /// null while any worker is undecided or before any verdict, and true only when every
        /// worker reports true.
        /// </summary>
        private bool? _conditionsMet;
        /// <summary>
        /// The last published all-actions-ready value. ActionWorker_ReadyStateChanged compares
        /// against it, so the ready-state event and subscriber buffers fire only when overall
        /// readiness actually flips.
        /// </summary>
        private bool _actionWorkersReady = false;
        /// <summary>
        /// Set when condition workers have been wired and initialized. ShutDown clears it, so the
        /// next InitializeConditionWorkers call reattaches the handlers that shutdown removed
        /// instead of taking the early return.
        /// </summary>
        private bool _conditionWorkersInitialized = false;

        private readonly AutomationServicePackage _automationServicePackage;
        private readonly SWTelegramBot _telegramBot;

        /// <summary>
        /// All three are raised synchronously. ConditionsMetStateChanged comes from the
        /// ConditionsMet setter, AutomationUpdated from NotifyAutomationUpdate, and
        /// AutomationReadyStateChanged only when combined action readiness changes.
        /// </summary>
        internal event EventHandler? ConditionsMetStateChanged;
        internal event EventHandler? AutomationUpdated;
        internal event EventHandler<AutomationWorkerReadyStateChangedParams?>? AutomationReadyStateChanged;

        public AutomationModel AutomationModel { get; }
        public List<AutomationWorkerLogItem> RecentAutomationWorkerLogs => _logger.RecentAutomationWorkerLogs;
        public List<AutomationConditionLogItem> RecentConditionWorkerLogs => _logger.RecentConditionWorkerLogs;
        public List<AutomationActionLogItem> RecentActionWorkerLogs => _logger.RecentActionWorkerLogs;
        public List<AutomationNotificationLogItem> RecentNotificationWorkerLogs => _logger.RecentNotificationWorkerLogs;

        public bool? ConditionsMet
        {
            get => _conditionsMet;
            private set
            {
                // Acts only on a real change: null to true logs in the background and raises
                // ConditionsMetStateChanged, while true to true does nothing. Code that writes
                // _conditionsMet directly skips both.
                if (_conditionsMet != value)
                {
                    AddBackgroundInfoLogEntry($"Conditions Met value changed to {value}");
                    _conditionsMet = value;
                    ConditionsMetStateChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Subscribe to be notified when the <see cref="AutomationReadyStateChanged"/> event occurs. 
        /// Any implementing event handler must not throw any exceptions
        /// </summary>
        /// <exception cref="SWException"></exception>
        public Guid SubscribeToAutomationReadyStateChanged(SWSingleActionBuffer<AutomationWorkerReadyStateChangedParams> buffer)
        {
            // A fresh Guid is the key, so the same buffer object subscribed twice gets two
            // entries. TryAdd can fail only if the Guid already exists, and that is reported as
            // SWException.
            Guid subscriptionId = Guid.NewGuid();
            bool successfullyAdded = _automationReadyStateChangedSubscribers.TryAdd(subscriptionId, buffer);
            if (!successfullyAdded)
                throw new SWException("Subscription to AutomationReadyStateChangedSubscribers unsuccessful.");
            return subscriptionId;
        }

        /// <summary>
        /// Unsubscribe to be notified when the <see cref="AutomationReadyStateChanged"/> method occurs. Returns true if the unsubscription was successfull.
        /// </summary>
        public bool UnSubscribeToAutomationReadyStateChanged(Guid bufferId)
        {
            // The removed buffer is disposed here, so the caller must not keep using it. An
            // unknown id returns false and disposes nothing.
            bool successfullyRemoved = _automationReadyStateChangedSubscribers.TryRemove(bufferId, out var removedValue);
            if (successfullyRemoved && removedValue is not null)
            {
                _automationServicePackage.BufferManager.DisposeOfBuffer(removedValue);
            }
            return successfullyRemoved;
        }

        private async Task EnqueuAllAutomationReadyStateChangedSubscribers(AutomationWorkerReadyStateChangedParams e)
        {
            // Each Enqueue is awaited in turn, so a slow enqueue delays later subscribers. An
            // exception ends the loop and surfaces in the calling handler's catch block.
            foreach (KeyValuePair<Guid, SWSingleActionBuffer<AutomationWorkerReadyStateChangedParams>> bufferWrapper in _automationReadyStateChangedSubscribers)
            {
                await bufferWrapper.Value.Enqueue(e);
            }
        }

        /// <summary>
        /// Subscribe to the snapshot added event. Any implementing event handler must be extremely efficient, and cannot have any I/O (such as Web calls or File writing). Poll the <see cref="ConditionStateSnapshot"/>
        /// stored on the condition model if you need to do expensive calculations or operations on that .
        /// Any implementing event handler must not throw any exceptions. Returns the id of the subscription.
        /// </summary>
        /// <exception cref="SWException"></exception>
        public Guid SubscribeToAutomationSnapshotAdded(SWSingleActionBuffer<ConditionStateSnapshotAddedEventArgs> bufferWithUniqueName)
        {
            Guid subscriptionId = Guid.NewGuid();
            // Same pattern as the ready-state subscription: the returned Guid is the only handle
            // that UnSubscribeToAutomationSnapshotAdded accepts.
            bool successfullyAdded = _automationsSnapshotAddedSubscribers.TryAdd(subscriptionId, bufferWithUniqueName);
            if (!successfullyAdded)
                throw new SWException("Subscription to AutomationSnapshotAdded unsuccessful.");
            return subscriptionId;
        }

        /// <summary>
        /// Unsubscribe to be notified when a condition snapshot is added. Returns true if the unsubscription was successfull.
        /// </summary>
        public bool UnSubscribeToAutomationSnapshotAdded(Guid bufferId)
        {
            bool successfullyRemoved = _automationsSnapshotAddedSubscribers.TryRemove(bufferId, out var removedValue);
            if (successfullyRemoved && removedValue is not null)
            {
                _automationServicePackage.BufferManager.DisposeOfBuffer(removedValue);
            }
            return successfullyRemoved;
        }

        private async Task EnqueuAllAutomationSnapshotAddedSubscribers(ConditionStateSnapshotAddedEventArgs e)
        {
            // Called from ConditionWorker_SnapshotAdded before the same event goes into
            // _conditionUpdateBuffer, so these buffers receive a snapshot before the callback
            // subscribers' DTO is built.
            foreach (KeyValuePair<Guid, SWSingleActionBuffer<ConditionStateSnapshotAddedEventArgs>> bufferWrapper in _automationsSnapshotAddedSubscribers)
            {
                await bufferWrapper.Value.Enqueue(e);
            }
        }



        /// <summary>
        /// Subscribe to be notified when a Starting Automation Action has occurred. Any implementing event handler must be extremely efficient, and cannot have any I/O (such as Web calls or File writing).
        /// Any implementing event handler must not throw any exceptions.
        /// </summary>
        /// <exception cref="SWException"></exception>
        public Guid SubscribeToStartingAutomationActions(SWSingleActionBuffer<EmptyBufferType> bufferWithUniqueName)
        {
            Guid subscriptionId = Guid.NewGuid();
            // The buffer carries no payload. Subscribers only learn that
            // RunAutomationActionsAndNotifications has recorded a run and is about to initialize
            // and run the actions.
            bool successfullyAdded = _startingAutomationActionsSubscribers.TryAdd(subscriptionId, bufferWithUniqueName);
            if (!successfullyAdded)
                throw new SWException("Subscription to StartingAutomationActions unsuccessful.");
            return subscriptionId;
        }

        /// <summary>
        /// Unsubscribe to be notified when the automation actions start. Returns true if the unsubscription was successfull.
        /// </summary>
        public bool UnSubscribeToStartingAutomationActions(Guid bufferId)
        {
            bool successfullyRemoved = _startingAutomationActionsSubscribers.TryRemove(bufferId, out var removedValue);
            if (successfullyRemoved && removedValue is not null)
            {
                _automationServicePackage.BufferManager.DisposeOfBuffer(removedValue);
            }
            return successfullyRemoved;
        }

        private async Task EnqueuAllStartingAutomationActionsSubscribers()
        {
            foreach (KeyValuePair<Guid, SWSingleActionBuffer<EmptyBufferType>> bufferWrapper in _startingAutomationActionsSubscribers)
            {
                // The shared EmptyBufferType.Empty value goes to every subscriber, once per action
                // run, whether the run is automatic or forced.
                await bufferWrapper.Value.Enqueue(EmptyBufferType.Empty);
            }
        }

        /// <summary>
        /// Subscribe to be notified when a log item has been added. Any implementing event handler must be extremely efficient, and cannot have any I/O (such as Web calls or File writing).
        /// Any implementing event handler must not throw any exceptions.
        /// </summary>
        /// <exception cref="SWException"></exception>
        public Guid SubscribeToLogItemAdded(SWSingleActionBuffer<AutomationLogItemBase> bufferWithUniqueName)
        {
            Guid subscriptionId = Guid.NewGuid();
            // The key is the new Guid, not the buffer's name. The returned id is what
            // UnSubscribeToLogItemAdded needs.
            bool successfullyAdded = _logItemAddedSubscribers.TryAdd(subscriptionId, bufferWithUniqueName);
            if (!successfullyAdded)
                throw new SWException("Subscription to StartingAutomationActions unsuccessful. Buffer name not unique.");
            return subscriptionId;
        }

        /// <summary>
        /// Unsubscribe to be notified when a log item has been added. Returns true if the unsubscription was successfull.
        /// </summary>
        public bool UnSubscribeToLogItemAdded(Guid bufferId)
        {
            bool successfullyRemoved = _logItemAddedSubscribers.TryRemove(bufferId, out var removedValue);
            if (successfullyRemoved && removedValue is not null)
            {
                _automationServicePackage.BufferManager.DisposeOfBuffer(removedValue);
            }
            return successfullyRemoved;
        }


        private async Task EnqueueAllLogItemAdded(AutomationLogItemBase e)
        {
            // Fed by AddLogEntry and by the condition, action and notification log handlers.
            // Subscribers therefore see log items from this worker and from every child worker.
            foreach (KeyValuePair<Guid, SWSingleActionBuffer<AutomationLogItemBase>> bufferWrapper in _logItemAddedSubscribers)
            {
                await bufferWrapper.Value.Enqueue(e);
            }
        }


        /// <summary>
        /// Subscribe to the AutomationModelUpdated event. Any implementing event handler must not throw any 
        /// Exceptions and must return very quickly
        /// </summary>
        /// <exception cref="SWException"></exception>
        public Guid SubscribeToAutomationModelUpdated(SWSingleActionBuffer<EmptyBufferType> bufferWithUniqueName)
        {
            Guid subscriptionId = Guid.NewGuid();
            bool successfullyAdded = _automationModelUpdatedSubscribers.TryAdd(subscriptionId, bufferWithUniqueName);
            if (!successfullyAdded)
                throw new SWException("Subscription to AutomationModelUpdated unsuccessful.");
            return subscriptionId;
        }

        /// <summary>
        /// Unsubscribe to the AutomationModelUpdated event. Returns true it was removedsuccessfull.
        /// </summary>
        public bool UnSubscribeToAutomationModelUpdated(Guid bufferId)
        {
            // Disposal happens only when removal succeeded and the stored buffer is not null.
            // Otherwise the result is just returned.
            bool successfullyRemoved = _automationModelUpdatedSubscribers.TryRemove(bufferId, out SWSingleActionBuffer<EmptyBufferType>? removedValue);
            if (successfullyRemoved && removedValue is not null)
            {
                _automationServicePackage.BufferManager.DisposeOfBuffer(removedValue);
            }
            return successfullyRemoved;
        }

        private async Task EnqueuAllAutomationModelUpdatedSubscribers()
        {
            // Triggered once per completed UpdateAutomationModelToNewRevision, after the workers
            // are rebuilt and, where applicable, restarted.
            foreach (KeyValuePair<Guid, SWSingleActionBuffer<EmptyBufferType>> bufferWrapper in _automationModelUpdatedSubscribers)
            {
                await bufferWrapper.Value.Enqueue(EmptyBufferType.Empty);
            }
        }

        /// <summary>
        /// Each call returns a new list copied from the dictionary values, so callers can enumerate
        /// it while the dictionaries are cleared and rebuilt.
        /// </summary>
        public IReadOnlyList<IConditionWorker> GetConditionWorkers() => _conditionWorkers.Values.ToList();
        public IReadOnlyList<IActionWorker> GetActionWorkers() => _actionWorkers.Values.ToList();
        public IReadOnlyList<INotificationWorker> GetNotificationWorkers() => _notificationWorkers.Values.ToList();

        private void AddBackgroundInfoLogEntry(string message)
        {
            // Runs fire-and-forget because callers such as the ConditionsMet setter are
            // synchronous. A logging failure goes to the service logger, and a failure there is
            // swallowed so nothing escapes the background task.
            Task.Run(async () =>
            {
                try
                {
                    await AddLogEntry(message, AutomationLogLevel.Info);
                }
                catch (Exception ex)
                {
                    try
                    {
                        await _automationServicePackage.Logger.Error(ex, "AddBackgroundInfoLogEntry");
                    }
                    catch (Exception)
                    {
                    }
                }
            });
        }

        /// <summary>
        /// Creates the worker with the default automation logger for the automation.
        /// </summary>
        private AutomationWorker(
            AutomationModel automationModel,
            AutomationServicePackage automationServicePackage,
            SWTelegramBot telegramBot)
            : this(new AutomationLogger(AutomationManager.GetAutomationLogFileName(automationModel), automationServicePackage.BufferManager, automationServicePackage.Logger), automationModel, automationServicePackage, telegramBot)
        {
        }


        /// <summary>
        /// Creates the worker with the supplied logger, without setting up any condition/action/notification workers.
        /// </summary>        
        private AutomationWorker(
            IAutomationLogger logger,
            AutomationModel automationModel,
            AutomationServicePackage automationServicePackage,
            SWTelegramBot telegramBot)
        {
            // Only stores the dependencies. The notification buffers and child workers are filled
            // in afterwards by CreateWorker and SetupAutomationWorker.
            _logger = logger;
            AutomationModel = automationModel;
            _automationServicePackage = automationServicePackage;
            _telegramBot = telegramBot;
        }

        /// <summary>
        /// Sets up the worker with the supplied logger and all its subsequent condition/action/notification workers.
        /// </summary>
        internal static async Task<AutomationWorker> CreateWorker(
            IAutomationLogger logger,
            AutomationModel automationModel,
            IConditionWorkerFactory conditionWorkerFactory,
            IActionWorkerFactory actionWorkerFactory,
            AutomationServicePackage automationServicePackage,
            SWTelegramBot telegramBot)
        {
            // The order matters: construct, create the five buffers bound to this instance's
            // Notify methods, then set up the workers. Setup may initialize condition workers
            // whose events enqueue into those buffers.
            AutomationWorker automationWorker = new(logger, automationModel, automationServicePackage, telegramBot);
            // Feedback items and condition snapshots use CreateAllItemsBuffer. Revision, update
            // and ready-state notifications use CreateLastItemBuffer with the arguments 150 and
            // 200 as written.
            automationWorker._feedbackNotificationBuffer = automationServicePackage.BufferManager.CreateAllItemsBuffer<AutomationLogItemBase>(automationWorker.NotifyFeedback, "Automation Feedback");
            automationWorker._conditionUpdateBuffer = automationServicePackage.BufferManager.CreateAllItemsBuffer<ConditionStateSnapshotAddedEventArgs>(automationWorker.NotifyConditionUpdate, "Automation Condition Update");
            automationWorker._automationRevisionUpdateBuffer = automationServicePackage.BufferManager.CreateLastItemBuffer<AutomationRevisionUpdateDTO>(automationWorker.NotifyAutomationRevisionUpdate, 150, "Automation Condition Update");
            automationWorker._automationUpdateBuffer = automationServicePackage.BufferManager.CreateLastItemBuffer<AutomationUpdateDTO>(automationWorker.NotifyAutomationUpdate, 150, "Automation Condition Update");
            automationWorker._automationUpdateReadyStateChangedBuffer = automationServicePackage.BufferManager.CreateLastItemBuffer<EmptyBufferType>(automationWorker.NotifyReadyStateChanged, 200, "Automation Ready State Changed");

            return await SetupAutomationWorker(automationModel, conditionWorkerFactory, actionWorkerFactory, automationWorker, automationServicePackage, telegramBot);
        }


        /// <summary>
        /// Sets up the worker and all its subsequent condition/action/notification workers. Run on application startup
        /// </summary>
        internal static async Task<AutomationWorker> CreateWorker(
            AutomationModel automationModel,
            IConditionWorkerFactory conditionWorkerFactory,
            IActionWorkerFactory actionWorkerFactory,
            AutomationServicePackage automationServicePackage,
            SWTelegramBot telegramBot)
        {
            // Same sequence as the logger overload, except that the private constructor builds an
            // AutomationLogger whose file name comes from GetAutomationLogFileName for this model.
            AutomationWorker automationWorker = new(automationModel, automationServicePackage, telegramBot);
            automationWorker._feedbackNotificationBuffer = automationServicePackage.BufferManager.CreateAllItemsBuffer<AutomationLogItemBase>(automationWorker.NotifyFeedback, "Automation Feedback");
            automationWorker._conditionUpdateBuffer = automationServicePackage.BufferManager.CreateAllItemsBuffer<ConditionStateSnapshotAddedEventArgs>(automationWorker.NotifyConditionUpdate, "Automation Condition Update");
            automationWorker._automationRevisionUpdateBuffer = automationServicePackage.BufferManager.CreateLastItemBuffer<AutomationRevisionUpdateDTO>(automationWorker.NotifyAutomationRevisionUpdate, 150, "Automation Condition Update");
            automationWorker._automationUpdateBuffer = automationServicePackage.BufferManager.CreateLastItemBuffer<AutomationUpdateDTO>(automationWorker.NotifyAutomationUpdate, 150, "Automation Condition Update");
            automationWorker._automationUpdateReadyStateChangedBuffer = automationServicePackage.BufferManager.CreateLastItemBuffer<EmptyBufferType>(automationWorker.NotifyReadyStateChanged, 200, "Automation Ready State Changed");

            return await SetupAutomationWorker(automationModel, conditionWorkerFactory, actionWorkerFactory, automationWorker, automationServicePackage, telegramBot);
        }

        public AutomationModelRevision GetCloneOfCurrentRevision()
        {
            // Serializing and then deserializing produces a separate object graph, so resetting
            // ids on it does not touch the live revision. A null result throws instead of
            // returning a partial clone.
            var stateString = SWSerializer.Serialize(AutomationModel.CurrentRevision);
            var returnValue = SWSerializer.Deserialize<AutomationModelRevision>(stateString);
            if (returnValue is null)
                throw new Exception("Could not clone the current revision");
            ResetIdentifiableAutomationRevisionIds(returnValue);
            return returnValue;
        }

        /// <summary>
        /// To override the current model, new ids are to be generated on all children in the object model.
        /// This method handles this
        /// </summary>
        /// <param name="revision"></param>
        private static void ResetIdentifiableAutomationRevisionIds(AutomationModelRevision revision)
        {
            // Gives every condition, action and notification a new id so the copy can be saved as
            // a new revision. Actions also lose their history and notifications their last send
            // time, so the clone starts from a blank run record.
            foreach (ConditionModelBase conditionModel in revision.ConditionModels)
            {
                conditionModel.ResetId();
            }
            foreach (ActionModelBase actionModel in revision.ActionsModels)
            {
                actionModel.ResetId();
                actionModel.ResetActionHistory();
            }
            foreach (NotificationModelBase notificationModel in revision.NotificationModels)
            {
                notificationModel.ResetId();
                notificationModel.LastNotificationSendTimeUtc = null;
            }
        }

        /// <summary>
        /// Archives the current revision, replaces it with <paramref name="newAutomationModelRevision"/> and rebuilds all workers.
        /// Restarts the automation if it was actively monitoring before the update.
        /// </summary>
        public async Task UpdateAutomationModelToNewRevision(AutomationModelRevision newAutomationModelRevision)
        {
            await AddLogEntry("About to edit automation.", AutomationLogLevel.Info);
            // The state is captured before ShutDown because shutting down stops the workers, and
            // GetState read afterwards would no longer reflect whether the automation was
            // monitoring.
            AutomationState lastState = GetState();
            await ShutDown();
            // The archived copy is a serializer round trip, so later edits to the live model do
            // not change it. It is stored under the current UTC time.
            var stateString = SWSerializer.Serialize(AutomationModel.CurrentRevision);
            var previousRevision = SWSerializer.Deserialize<AutomationModelRevision>(stateString);
            if (previousRevision is null)
                throw new Exception("Could not clone the current revision for updating");
            AutomationModel.HistoricalRevisions.Add(SWDateTime.UTCNow, previousRevision);
            AutomationModel.CurrentRevision = newAutomationModelRevision;
            // The old workers are dropped only after ShutDown has stopped them and detached this
            // worker's handlers. Setup then adds fresh workers for the new revision's models.
            _conditionWorkers.Clear();
            _actionWorkers.Clear();
            _notificationWorkers.Clear();
            // Written to the field rather than the property, so the reset raises no
            // ConditionsMetStateChanged event and writes no log entry.
            _conditionsMet = null;
            _actionWorkersReady = false;
            // Rebuilt with the singleton factories, not whichever factories were passed to
            // CreateWorker. If the new revision is enabled and not terminal, setup also
            // initializes its condition workers.
            await SetupAutomationWorker(AutomationModel, ConditionWorkerFactory.Instance, ActionWorkerFactory.Instance, this, _automationServicePackage, _telegramBot);
            // Only a previous Monitoring state triggers a restart. A worker that was
            // WaitingForRepetitionTimeToLapse, disabled or not ready stays stopped after the edit.
            if (lastState == AutomationState.Monitoring)
            {
                await StartAutomationProcesses();
            }
            // Three channels are told about the edit: the AutomationUpdated event and update
            // buffer, the model-updated subscriber buffers, and the revision update buffer with
            // the new revision and state.
            await NotifyAutomationUpdate();
            await EnqueuAllAutomationModelUpdatedSubscribers();
            await _automationRevisionUpdateBuffer.Enqueue(GetAutomationRevisionUpdateDTO());
        }

        /// <summary>
        /// Validates a revision (or the current one when none is given) within ten seconds. The result holds null if validation could not complete.
        /// </summary>
        public async Task<AutomationRevisionValidationResult> ValidateRevision(AutomationModelRevision? newAutomationModelRevision)
        {
            try
            {
                // A null argument means the current revision. Any exception, including the timeout
                // after ten seconds, becomes a result whose value is null.
                newAutomationModelRevision ??= AutomationModel.CurrentRevision;
                return await ValidateRevision(newAutomationModelRevision, new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token);
            }
            catch (Exception)
            {
                return new AutomationRevisionValidationResult(null);
            }
        }

        /// <summary>
        /// Builds a temporary worker for the revision, waits until its conditions have been evaluated and returns whether they are met.
        /// </summary>
        public async Task<AutomationRevisionValidationResult> ValidateRevision(AutomationModelRevision newAutomationModelRevision, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            await AddLogEntry("About to validate automation revision.", AutomationLogLevel.Info);
            // The temporary model copies FirstStartTimeUtc from the live model, so the validation
            // worker starts from the same first start time.
            AutomationModel validationModel = new(newAutomationModelRevision)
            {
                FirstStartTimeUtc = AutomationModel.FirstStartTimeUtc
            };
            // A revision with no conditions is reported as not met straight away, with no
            // temporary worker created.
            if (newAutomationModelRevision.ConditionModels.Count == 0)
            {
                return new AutomationRevisionValidationResult(false);
            }
            // CreateWorker runs SetupAutomationWorker, which already initializes condition workers
            // when the validation model is enabled and not terminal. In that case the next
            // InitializeConditionWorkers call only refreshes ConditionsMet through its guard.
            AutomationWorker newWorker = await CreateWorker(validationModel, ConditionWorkerFactory.Instance, ActionWorkerFactory.Instance, _automationServicePackage, _telegramBot);
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                await newWorker.InitializeConditionWorkers();
                cancellationToken.ThrowIfCancellationRequested();
                // Polls every 100 ms until a verdict appears. For example, a verdict set at 350 ms
                // is seen on the fourth check, at about 400 ms. Cancellation throws out of the
                // delay and is turned into a null result by the other overload.
                do
                {
                    await Task.Delay(100, cancellationToken);
                    cancellationToken.ThrowIfCancellationRequested();
                }
                while (newWorker.ConditionsMet is null);
                bool? conditionsMet = newWorker.ConditionsMet;
                return new AutomationRevisionValidationResult(conditionsMet);
            }
            finally
            {
                // Runs on success, cancellation and failure alike, so the temporary worker's
                // condition processes and buffers never outlive the validation.
                await newWorker.ShutDown();
                newWorker.Dispose();
            }
        }

        /// <summary>
        /// Sets up the worker and all its subsequent condition/action/notification workers. Run on application startup
        /// </summary>
        private static async Task<AutomationWorker> SetupAutomationWorker(
            AutomationModel automationModel,
            IConditionWorkerFactory conditionWorkerFactory,
            IActionWorkerFactory actionWorkerFactory,
            AutomationWorker automationWorker,
            AutomationServicePackage automationServicePackage,
            SWTelegramBot telegramBot)
        {
            // The workers are built in a fixed order of conditions, actions, then notifications.
            // Each worker has its handlers attached before it is stored.
            await automationWorker.AddLogEntry($"Creating condition workers", AutomationLogLevel.Info);
            foreach (ConditionModelBase conditionModel in automationModel.ConditionModels)
            {
                IInternalConditionWorker conditionWorker = await conditionWorkerFactory.GetWorker(automationWorker._logger, conditionModel, automationServicePackage);
                // These handlers are attached at creation and reattached, after being detached, in
                // InitializeConditionWorkers, so each one ends up attached once.
                conditionWorker.ConditionFired += automationWorker.Condition_ConditionFired;
                conditionWorker.ConditionIsMetStateChanged += automationWorker.ConditionWorker_ConditionMetStateChanged;
                conditionWorker.LogItemAdded += automationWorker.ConditionWorker_LogItemAdded;
                conditionWorker.SnapshotAdded += automationWorker.ConditionWorker_SnapshotAdded;
                automationWorker._conditionWorkers.Add(conditionModel, conditionWorker);
            }
            await automationWorker.AddLogEntry($"Creating action workers", AutomationLogLevel.Info);
            foreach (ActionModelBase actionModel in automationModel.ActionsModels)
            {
                IActionWorker worker = await actionWorkerFactory.GetWorker(automationWorker._logger, actionModel, automationServicePackage);
                // Only BaseActionWorker instances get the result, ready-state and log hooks. Other
                // IActionWorker implementations are stored and run but report none of those events
                // here.
                if (worker is BaseActionWorker baseWorker)
                {
                    baseWorker.SubscribeToRunActionResultChange(automationWorker.HandleActionWorkerActionResultChange);
                    baseWorker.ReadyStateChanged += automationWorker.ActionWorker_ReadyStateChanged;
                    baseWorker.LogItemAdded += automationWorker.ActionWorker_LogItemAdded;
                }
                automationWorker._actionWorkers.Add(actionModel, worker);
            }
            await automationWorker.AddLogEntry($"Creating notification", AutomationLogLevel.Info);
            foreach (NotificationModelBase notificationModel in automationModel.NotificationModels)
            {
                // Notification workers come from the static BaseNotificationWorker.GetWorker and
                // receive the bot. Only their log events are used.
                BaseNotificationWorker notificationWorker = BaseNotificationWorker.GetWorker(automationWorker._logger, notificationModel, automationServicePackage, telegramBot);
                notificationWorker.LogItemAdded += automationWorker.NotificationWorker_LogItemAdded;
                automationWorker._notificationWorkers.Add(notificationModel, notificationWorker);
            }

            // GetState now sees the workers just added. A terminal or disabled automation keeps
            // uninitialized condition workers until StartAutomationProcesses runs.
            if (automationWorker.IsInTerminalState())
            {
                await automationWorker.AddLogEntry($"Worker is in terminal state. Not initializing Condition Workers", AutomationLogLevel.Debug);
            }
            else if (!automationModel.Enabled)
            {
                await automationWorker.AddLogEntry($"Worker is disabled. Not initializing Condition Workers", AutomationLogLevel.Debug);
            }
            else
            {
                await automationWorker.InitializeConditionWorkers();
            }

            return automationWorker;
        }

        internal async Task HandleActionWorkerActionResultChange(ActionModelBase actionModelBase)
        {
            try
            {
                // Stamps the time of the change and pushes an update. Errors are logged rather
                // than rethrown, so a failure here does not reach the action worker that raised
                // the change.
                AutomationModel.LastActionStateChangedUtc = DateTime.UtcNow;
                await NotifyAutomationUpdate();
            }
            catch (Exception ex)
            {
                await _automationServicePackage.Logger.Error(ex, "HandleActionWorkerActionResultChange");
            }
        }


        /// <summary>
        /// Event handlers are async void, so an exception thrown inside them could not be observed
        /// by the raiser. Each body is wrapped in try/catch, and the error logger call has its own
        /// empty catch.
        /// </summary>
        private async void NotificationWorker_LogItemAdded(object? sender, AutomationLogItemAddedEventArgs<AutomationNotificationLogItem> e)
        {
            try
            {
                await EnqueueAllLogItemAdded(e.AutomationLogItem);
                await _feedbackNotificationBuffer.Enqueue(e.AutomationLogItem);
            }
            catch (Exception ex)
            {
                try
                {
                    await _automationServicePackage.Logger.Error(ex, "NotificationWorker_LogItemAdded");
                }
                catch (Exception)
                {
                }
            }
        }

        private async void ActionWorker_ReadyStateChanged(object? sender, EventArgs e)
        {
            try
            {
                if (sender is BaseActionWorker actionWorker)
                {
                    await AddLogEntry($"{actionWorker.ActionModel.ActionType} is {(actionWorker.IsReadyToRunAction ? "" : "not ")} ready", AutomationLogLevel.Info);
                }
                // isReady starts false and ends true only when at least one action worker exists
                // and all are ready. The loop stops at the first not-ready worker; for example,
                // ready, not ready, ready gives false after the second.
                bool isReady = false;
                foreach (var actionWorkerKVP in _actionWorkers)
                {
                    isReady = actionWorkerKVP.Value.IsReadyToRunAction;
                    if (!isReady) break;
                }
                // Enqueued on every readiness event, even when overall readiness has not changed.
                // The event and subscriber buffers below fire only on a change.
                await _automationUpdateReadyStateChangedBuffer.Enqueue(EmptyBufferType.Empty); // the buffer will update the UI accordingly           


                if (isReady != _actionWorkersReady)// we dont want to call on every call, just where the ready state has changed
                {

                    // On a change, reasons are collected from all action workers, the stored flag
                    // is updated, and then the C# event, the per-subscriber buffers and the
                    // automation update are notified in that order.
                    List<KeyValuePair<AutomationNotReadyReason, object?>> reasons = await GetAutomationNotReadyReason();
                    AutomationWorkerReadyStateChangedParams eventParams = new(AutomationModel.Id, reasons);
                    _actionWorkersReady = isReady;
                    AutomationReadyStateChanged?.Invoke(this, eventParams);
                    await EnqueuAllAutomationReadyStateChangedSubscribers(eventParams);

                    await NotifyAutomationUpdate();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await _automationServicePackage.Logger.Error(ex, "ActionWorker_ReadyStateChanged");
                }
                catch (Exception)
                {
                }
            }
        }

        private async void ActionWorker_LogItemAdded(object? sender, AutomationLogItemAddedEventArgs<AutomationActionLogItem> e)
        {
            try
            {
                await EnqueueAllLogItemAdded(e.AutomationLogItem);
                await _feedbackNotificationBuffer.Enqueue(e.AutomationLogItem);
            }
            catch (Exception ex)
            {
                try
                {
                    await _automationServicePackage.Logger.Error(ex, "ActionWorker_LogItemAdded");
                }
                catch (Exception)
                {
                }
            }
        }



        public async Task InitializeConditionWorkers()
        {
            if (_conditionWorkersInitialized)
            {
                await AddLogEntry($"_conditionWorkersInitialized is set to true. Ensuing ConditionIsMet is up to date but not initializing Condition Workers again", AutomationLogLevel.Debug);
                //no need to reinitialize condition workers. They are likely already initialized, with the only thing left to do is update the conditionMetValue
                UpdateConditionMetValue();
                return;
            }

            await AddLogEntry($"Initializing Condition Workers on the automation worker", AutomationLogLevel.Info);
            List<Task> tasks = [];
            // Each handler is detached and then attached, so it is attached exactly once whether
            // or not setup or an earlier call already attached it. Removing a handler that is not
            // attached does nothing.
            foreach (KeyValuePair<ConditionModelBase, IInternalConditionWorker> conditionKvp in _conditionWorkers)
            {
                conditionKvp.Value.ConditionFired -= Condition_ConditionFired;
                conditionKvp.Value.ConditionIsMetStateChanged -= ConditionWorker_ConditionMetStateChanged;
                conditionKvp.Value.LogItemAdded -= ConditionWorker_LogItemAdded;
                conditionKvp.Value.SnapshotAdded -= ConditionWorker_SnapshotAdded;
                conditionKvp.Value.ConditionFired += Condition_ConditionFired;
                conditionKvp.Value.ConditionIsMetStateChanged += ConditionWorker_ConditionMetStateChanged;
                conditionKvp.Value.LogItemAdded += ConditionWorker_LogItemAdded;
                conditionKvp.Value.SnapshotAdded += ConditionWorker_SnapshotAdded;
                // Every Initialize is started before any is awaited, so the condition workers
                // initialize concurrently.
                tasks.Add(conditionKvp.Value.Initialize(AutomationModel));
            }
            // The flag is set before awaiting, so a call that arrives during initialization takes
            // the early path. If an Initialize fails, the flag stays true until ShutDown clears
            // it.
            _conditionWorkersInitialized = true;
            //since conditions can load histories, order matters, we only want to proceed when all workers are initialized
            await Task.WhenAll(tasks).WithAggregatedExceptions();
        }
        private void ConditionWorker_ConditionMetStateChanged(object? sender, EventArgs e)
        {
            UpdateConditionMetValue();
        }

        private void UpdateConditionMetValue()
        {
            // Distinct worker verdicts decide the result. {true} gives true, {false} gives false
            // and {null} gives null. With no workers the list is empty, so no branch matches and
            // ConditionsMet is left unchanged.
            List<bool?> result = _conditionWorkers.Values.Select(x => x.ConditionIsMet).Distinct().ToList();
            if (result.Count == 1)
            {
                ConditionsMet = result.Single();
            }
            else if (result.Any(x => x == null))
            {
                // Mixed verdicts: any null wins, so {true, null} or {true, false, null} give null.
                // Only {true, false} reaches the next branch and gives false.
                ConditionsMet = null;
            }
            else if (result.Any(x => x == false))
            {
                ConditionsMet = false;
            }
        }

        private async void ConditionWorker_SnapshotAdded(object? sender, ConditionStateSnapshotAddedEventArgs e)
        {
            try
            {
                // Subscriber buffers get the raw event args first. The condition update buffer
                // then passes them to NotifyConditionUpdate, which builds a DTO for the callback
                // subscribers.
                await EnqueuAllAutomationSnapshotAddedSubscribers(e);
                await _conditionUpdateBuffer.Enqueue(e);
            }
            catch (Exception ex)
            {
                try
                {
                    await _automationServicePackage.Logger.Error(ex, "ConditionWorker_SnapshotAdded");
                }
                catch (Exception)
                {
                }
            }
        }

        private async void ConditionWorker_LogItemAdded(object? sender, AutomationLogItemAddedEventArgs<AutomationConditionLogItem> e)
        {
            try
            {
                await EnqueueAllLogItemAdded(e.AutomationLogItem);
                await _feedbackNotificationBuffer.Enqueue(e.AutomationLogItem);
            }
            catch (Exception ex)
            {
                try
                {
                    await _automationServicePackage.Logger.Error(ex, "ConditionWorker_LogItemAdded");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Runs through the checks/balances to ensure the automation is ready for executing, and starts the automation.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> StartAutomationProcesses()
        {
            // A terminal automation is shut down and refused. An automation whose actions are not
            // ready is refused but left as it is.
            if (IsInTerminalState())
            {
                await AddLogEntry($"Cannot start an automation that is in a terminal state.", AutomationLogLevel.Error);
                await ShutDown();
                return false;
            }
            if (GetState() == AutomationState.ActionsNotReady)
            {
                await AddLogEntry($"Cannot start an automation who's actions are not ready.", AutomationLogLevel.Error);
                return false;
            }
            await AddLogEntry($"Starting the automation processes.", AutomationLogLevel.Info);

            // If the condition workers are already initialized this only refreshes ConditionsMet.
            // Setting Enabled afterwards means starting also re-enables a disabled automation.
            await InitializeConditionWorkers();
            AutomationModel.Enabled = true;

            List<Task> tasks = [];
            // Set only on the first successful start. Later restarts keep the original time.
            AutomationModel.FirstStartTimeUtc ??= SWDateTime.UTCNow;
            foreach (var actionWorker in _actionWorkers)
            {
                if (actionWorker.Value is BaseActionWorker baseActionWorker) //we make sure its not already subscribed becausse this method is called when programmatically reinitializing the automation after the user clearly modified the automation
                {
                    baseActionWorker.ReadyStateChanged -= ActionWorker_ReadyStateChanged;
                    baseActionWorker.ReadyStateChanged += ActionWorker_ReadyStateChanged;
                    //The ready state is specific to all actions of a specific action worker. The Action Worker's readiness can determine if it can't run because of insufficient balances or what not. If the user adds new Receivers after starting the automation a 
                    //new balance check (as an example) will occur, and may change ReadyState, meaning we need to re-evaluate state accordingly.
                }
                // Each action worker is initialized while the condition processes start, and all
                // of these tasks are awaited together before the all-met check.
                tasks.Add(actionWorker.Value.Initialize());
            }

            foreach (var conditionWorker in _conditionWorkers)
            {
                tasks.Add(conditionWorker.Value.StartConditionProcess());
            }
            //wait for all tasks to finish quickly, as they should in order to check ready states after.
            await Task.WhenAll(tasks).WithAggregatedExceptions();

            //Catch the edge case when all the conditions are already met at start. For instance if the condition is that "Ethereum price is greater than 10" and the price
            //is already above 10 When starting the automation.
            if (_conditionWorkers.All(x => x.Value.ConditionIsMet == true))
            {
                // This is also reached when there are no condition workers, since All is true on
                // an empty set. The check below then sees NoConditions and returns without running
                // actions.
                await AddLogEntry($"All conditions were met when the automation was started.", AutomationLogLevel.Info);
                await CheckStateAndRunActionsIfConditionsAreAllMet();
            }
            // The update is pushed whether or not the actions ran, so subscribers see the new
            // state after every successful start.
            await NotifyAutomationUpdate();
            return true;
        }

        /// <summary>
        /// Invoked when a condition worker fires. Logs the event and runs the actions if all conditions are met.
        /// </summary>        
        private async void Condition_ConditionFired(object? sender, EventArgs e)
        {
            try
            {
                // Only a BaseConditionWorker sender gets a named log line. The state check below
                // runs for any sender.
                if (sender is BaseConditionWorker conditionWorker)
                {
                    await AddLogEntry($"{conditionWorker.ConditionModelBase.Name}'s condition is met", AutomationLogLevel.Info);
                }
                await CheckStateAndRunActionsIfConditionsAreAllMet();
            }
            catch (Exception ex)
            {
                try
                {
                    await _automationServicePackage.Logger.Error(ex, "Condition_ConditionFired");
                }
                catch (Exception)
                {
                }
            }
        }

        private async Task CheckStateAndRunActionsIfConditionsAreAllMet()
        {
            await _conditionFiredSemaphore.WaitAsync();
            try
            {
                // The state is read once. Expired, disabled and completed states shut the workers
                // down and then return, because they are not Monitoring. States such as
                // WaitingForRepetitionTimeToLapse or ActionsNotReady return without shutting down.
                var state = GetState();

                //Shut down any subprocesses of the condition workers if theyre no longer needed. IE, shutdown any monitoring as the auotmation has ended (so no need to monitor)
                if (state == AutomationState.Expired || state == AutomationState.Disabled ||
                    state == AutomationState.Completed || state == AutomationState.ForcedComplete)
                {
                    await ShutDown();
                }

                //only an automation that is actively monitoring and ready to run may proceed
                if (state != AutomationState.Monitoring)
                {
                    return;
                }

                //update the condition met value to ensure its current
                UpdateConditionMetValue();

                // Only a combined true continues. A null verdict, meaning some worker is
                // undecided, and a false verdict both stop here.
                if (ConditionsMet != true)
                {
                    return;
                }

                await AddLogEntry($"About to start running actions", AutomationLogLevel.Info);

                // The run is recorded as Automatic in ActionsExecutionTimesUtc. Forced runs use
                // the Manual types instead.
                RunAutomationActionsAndNotifications(AutomationActionRunType.Automatic);
            }
            catch (Exception ex)
            {
                await _automationServicePackage.Logger.Error(ex, "CheckStateAndRunActionsIfConditionsAreAllMet");
            }
            finally
            {
                _conditionFiredSemaphore.Release();
            }

        }



        public async Task DisableAutomation()
        {

            // Disabling an automation that is already disabled is a no-op: no shutdown, no log and
            // no update.
            if (!AutomationModel.Enabled)
            {
                return;
            }
            // Workers are stopped before Enabled is cleared. GetState then reports Disabled unless
            // an earlier check, such as expiry or not-ready actions, takes priority.
            await ShutDown();
            await AddLogEntry($"Disabling automation", AutomationLogLevel.Info);
            AutomationModel.Enabled = false;
            await NotifyAutomationUpdate();
        }

        /// <summary>
        /// Shuts down all condition and action workers and unsubscribes from their events.
        /// </summary>
        /// <returns></returns>
        private async Task ShutDown()
        {
            await AddLogEntry($"Shutting down automation", AutomationLogLevel.Info);
            // Each worker's shutdown and unsubscribe runs concurrently, and all are awaited
            // together at the end.
            List<Task> tasks = [];
            foreach (IInternalConditionWorker conditionWorker in _conditionWorkers.Values)
            {
                tasks.Add(ShutDownConditionWorkerAndUnsubscribe(conditionWorker));
            }
            // Cleared so the next InitializeConditionWorkers call reattaches the handlers removed
            // during shutdown and initializes the workers again.
            _conditionWorkersInitialized = false;
            foreach (IActionWorker actionWorker in _actionWorkers.Values)
            {
                tasks.Add(ShutDownActionWorkerAndUnsubscribe(actionWorker));
            }
            await Task.WhenAll(tasks).WithAggregatedExceptions();

        }

        private async Task ShutDownConditionWorkerAndUnsubscribe(IInternalConditionWorker item)
        {
            // Handlers are detached only after ShutdownCondition completes, so events the worker
            // raises while shutting down still reach this worker.
            await item.ShutdownCondition();
            item.ConditionFired -= Condition_ConditionFired;
            item.ConditionIsMetStateChanged -= ConditionWorker_ConditionMetStateChanged;
            item.LogItemAdded -= ConditionWorker_LogItemAdded;
            item.SnapshotAdded -= ConditionWorker_SnapshotAdded;
        }

        private async Task ShutDownActionWorkerAndUnsubscribe(IActionWorker item)
        {
            await item.ShutdownWorker();
            // Only BaseActionWorker instances had log and ready-state handlers attached, so only
            // they are detached here.
            if (item is BaseActionWorker baseWorker)
            {
                baseWorker.LogItemAdded -= ActionWorker_LogItemAdded;
                baseWorker.ReadyStateChanged -= ActionWorker_ReadyStateChanged;
            }
        }



        public AutomationState GetState()
        {
            // Checks run in priority order and the first match wins. For example, with
            // ExpireyDateUtc at 10:00 and now at 10:01, the result is Expired even if the
            // automation is also forced complete or disabled.
            if (AutomationModel.ExpireyDateUtc != null && AutomationModel.ExpireyDateUtc < SWDateTime.UTCNow)
            {
                return AutomationState.Expired;
            }
            else if (AutomationModel.ForcedCompletion)
            {
                return AutomationState.ForcedComplete;
            }

            else if (AutomationModel is AutomationModel automation)
            {
                // A once-only automation that has run automatically at least once is Completed
                // before the action-readiness check is reached.
                if (automation.LastAutomaticExecutionUtc != null && automation.Repetition == AutomationRepetition.OnceOnly)
                    return AutomationState.Completed;
            }
            if (_actionWorkers.Any(x => x.Value.IsReadyToRunAction == false)) //we dont put this higher because I want to see in the UI that the automation ran regardless of whether it could rerun if not ready
            {
                return AutomationState.ActionsNotReady;
            }
            else if (!AutomationModel.Enabled)
            {
                return AutomationState.Disabled;
            }
            else if (!_conditionWorkers.Any())//if theres no workers, then initialize has never been called before
            {
                return AutomationState.NoConditions;
            }
            else if (_conditionWorkers.Any(x => x.Value.ConditionIsMet != true && x.Value.Initialized == false))
            {
                return AutomationState.ConditionsNotInitialized;
            }
            else if (_conditionWorkers.All(x => x.Value.Initialized))
            {
                if (_conditionWorkers.Any(x => x.Value.IsMonitoring == false))//not monitoring implies that a fire event Occurred and the monitor is shut down or theres a fault; we still need to check because if the action just now refreshed it may still be monitoring
                {
                    return AutomationState.ConditionsInitializedButNotMonitoring;
                }
            }
            // Past the worker checks, an automation that has never run automatically is
            // Monitoring.
            if (AutomationModel.LastAutomaticExecutionUtc == null)
            {
                return AutomationState.Monitoring;
            }
            //conditions are ready, monitoring and we've already run actions
            else
            {
                // The time since the last automatic run gates the next run. For example, with
                // EveryOccuranceLimitMinute, a last run at 10:00:00 and now 10:00:40, TotalMinutes
                // is 0.67, which gives Waiting; at 10:01:05 the state is Monitoring again.
                TimeSpan delta = SWDateTime.UTCNow - AutomationModel.LastAutomaticExecutionUtc.Value;
                switch (AutomationModel.Repetition)
                {
                    case AutomationRepetition.EveryOccuranceLimitSecond:
                        if (delta.TotalSeconds < 1)
                            return AutomationState.WaitingForRepetitionTimeToLapse;
                        break;
                    case AutomationRepetition.EveryOccuranceLimitMinute:
                        if (delta.TotalMinutes < 1)
                            return AutomationState.WaitingForRepetitionTimeToLapse;
                        break;
                    case AutomationRepetition.EveryOccuranceLimitHour:
                        if (delta.TotalHours < 1)
                            return AutomationState.WaitingForRepetitionTimeToLapse;
                        break;
                    case AutomationRepetition.EveryOccuranceLimitDay:
                        // This uses the whole-days component, not the total. A gap of 23 h 59 m
                        // gives Days 0, which means Waiting, while 24 h gives 1 and falls through
                        // to Monitoring.
                        if (delta.Days < 1)
                            return AutomationState.WaitingForRepetitionTimeToLapse; // issue here is that the actions are running but the condition workers are still shut down.
                        break;
                    case AutomationRepetition.OnceOnly:
                        return AutomationState.Completed;
                    // An unlisted repetition value gives Unknown, which IsInTerminalState treats
                    // as terminal.
                    default:
                        return AutomationState.Unknown;
                }
                return AutomationState.Monitoring;
            }
        }


        public Task<List<KeyValuePair<AutomationNotReadyReason, object?>>> GetAutomationNotReadyReason()
        {
            var returnValues = new List<KeyValuePair<AutomationNotReadyReason, object?>>();
            foreach (var actionWorker in _actionWorkers)
            {
                // Reasons from each action worker are appended in dictionary order. The work is
                // synchronous and wrapped in a completed Task.
                var output = actionWorker.Value.GetAutomationNotReadyReason();
                returnValues.AddRange(output);
            }
            return Task.FromResult(returnValues);
        }



        private async Task RunAutomationActionsAndNotifications(AutomationActionRunType runType)
        {
            // The run time and type are recorded, and starting-actions subscribers signalled,
            // before any action worker is initialized.
            AutomationModel.ActionsExecutionTimesUtc.TryAdd(SWDateTime.UTCNow, runType);
            await EnqueuAllStartingAutomationActionsSubscribers();
            // The body runs inside Task.Run and is awaited. Errors are logged and not rethrown, so
            // a caller such as ForceRunActions sees no exception from a failed run.
            await Task.Run(async () =>
            {
                try
                {
                    List<Task> tasks = [];
                    foreach (KeyValuePair<ActionModelBase, IActionWorker> workerKVP in _actionWorkers)
                    {
                        // Every action worker is initialized again, and all initializations finish
                        // before the first RunAction starts. The actions then run concurrently.
                        tasks.Add(workerKVP.Value.Initialize());
                    }
                    await Task.WhenAll(tasks).WithAggregatedExceptions();
                    tasks.Clear();

                    foreach (IActionWorker worker in _actionWorkers.Values)
                    {
                        tasks.Add(worker.RunAction(AutomationModel));
                    }
                    await Task.WhenAll(tasks).WithAggregatedExceptions();

                    // The state is read again after the actions. If the run left the automation
                    // Completed, Disabled, ForcedComplete or Expired, the workers are shut down
                    // before notifications go out.
                    AutomationState state = GetState();
                    if (state == AutomationState.Completed || state == AutomationState.Disabled || state == AutomationState.ForcedComplete || state == AutomationState.Expired)
                        await ShutDown();


                    // A forced-completion run always shuts the workers down, whatever the state.
                    // Notifications and the update are sent in every case.
                    if (runType == AutomationActionRunType.ManualToForceCompletion) // user force ran the automation and marked it as complete
                    {
                        await ShutDown();
                    }

                    await SendNotifications();
                    await NotifyAutomationUpdate();
                }
                catch (Exception ex)
                {
                    await _automationServicePackage.Logger.Error(ex, "RunAutomationActionsAndNotifications");
                }
            });
        }



        private Task SendNotifications()
        {
            List<Task> tasks = [];
            foreach (INotificationWorker notificationWorker in _notificationWorkers.Values)
            {
                // Each notification runs in its own task with its own try/catch, so one failing
                // notification does not stop the others. All are awaited together.
                tasks.Add(Task.Run(async () =>
                {
                    try
                    {
                        await notificationWorker.Notify(AutomationModel);
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            await _automationServicePackage.Logger.Error(ex, "SendNotifications");
                        }
                        catch (Exception)
                        {
                        }
                    }
                }));
            }
            return Task.WhenAll(tasks).WithAggregatedExceptions();
        }


        public bool IsInTerminalState()
        {
            AutomationState state = GetState();
            // Unknown counts as terminal together with the expired and completed states. Any enum
            // value not listed here throws.
            return state switch
            {
                AutomationState.Unknown
                or AutomationState.Expired
                or AutomationState.ForcedComplete
                or AutomationState.Completed => true,
                AutomationState.ActionsNotReady
                or AutomationState.Disabled
                or AutomationState.NoConditions
                or AutomationState.ConditionsNotInitialized
                or AutomationState.ConditionsInitializedButNotMonitoring
                or AutomationState.Monitoring
                or AutomationState.WaitingForRepetitionTimeToLapse
                     => false,
                _ => throw new Exception($"Unknown state {state}"),
            };
        }

        public static bool DoesStateRepresentActivelyMonitoring(AutomationState state)
        {
            // WaitingForRepetitionTimeToLapse counts as actively monitoring even though actions
            // cannot run again yet.
            return state switch
            {
                AutomationState.Unknown
                or AutomationState.Expired
                or AutomationState.ForcedComplete
                or AutomationState.Completed
                or AutomationState.ActionsNotReady
                or AutomationState.Disabled
                or AutomationState.NoConditions
                or AutomationState.ConditionsNotInitialized
                or AutomationState.ConditionsInitializedButNotMonitoring
                     => false,
                AutomationState.Monitoring
                or AutomationState.WaitingForRepetitionTimeToLapse
                     => true,
                _ => throw new Exception($"Unknown state {state}"),
            };
        }

        public bool IsActivelyMonitoring() => DoesStateRepresentActivelyMonitoring(GetState());

        /// <summary>
        /// This method attempts to run the actions, even if the conditions are not met. This should be discouraged. Use sparingly.
        /// Returns early if the worker is in a terminal state.
        /// </summary>
        /// <returns></returns>
        public async Task ForceRunActions(bool markAsComplete = false)
        {
            // Only terminal states block a forced run. Readiness, Enabled and ConditionsMet are
            // not checked here, unlike in StartAutomationProcesses.
            if (IsInTerminalState())
            {
                await AddLogEntry($"Cannot force run actions when in a terminal state", AutomationLogLevel.Info);
                return;
            }
            await AddLogEntry($"About to start running actions by force run", AutomationLogLevel.Info);
            // markAsComplete selects ManualToForceCompletion, which makes the run shut the workers
            // down afterwards. Otherwise the run is recorded as Manual.
            if (markAsComplete)
            {
                await RunAutomationActionsAndNotifications(AutomationActionRunType.ManualToForceCompletion);
            }
            else
            {
                await RunAutomationActionsAndNotifications(AutomationActionRunType.Manual);

            }
        }


        public List<ApiKeyDTO> GetNecessaryAccounts()
        {
            List<ApiKeyDTO> necessaryAccounts = [];
            // Condition accounts come first, then action accounts. Duplicates are not removed, so
            // two workers needing the same account give two entries.
            foreach (KeyValuePair<ConditionModelBase, IInternalConditionWorker> conditionKvp in _conditionWorkers)
            {
                necessaryAccounts.AddRange(conditionKvp.Value.GetNecessaryAccounts());
            }
            foreach (KeyValuePair<ActionModelBase, IActionWorker> actionKvp in _actionWorkers)
            {
                necessaryAccounts.AddRange(actionKvp.Value.GetNecessaryAccounts());
            }

            return necessaryAccounts;
        }




        /// <summary>
        /// Writes a log entry through the automation logger and passes it on to the log item and feedback subscribers.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="feedbackLevel"></param>
        private async Task AddLogEntry(string message, AutomationLogLevel feedbackLevel)
        {
            try
            {
                // The item is tagged with the model id and logged at the level mapped by
                // GetLoggerLevel. It then goes to the log subscriber buffers and straight to the
                // feedback callbacks, not through the feedback buffer.
                AutomationWorkerLogItem logItem = new(message, feedbackLevel, AutomationModel.Id);
                await _logger.LogItem(logItem, AutomationStaticHelper.GetLoggerLevel(logItem.LogLevel));
                await EnqueueAllLogItemAdded(logItem);
                await NotifyFeedback(logItem);
            }
            catch (Exception ex)
            {
                await _automationServicePackage.Logger.Error(ex, "AddLogEntry");
            }
        }

        public AutomationModelOverview GetModelOverview()
        {
            // The newest archive key, or null when the model has no historical revisions.
            DateTime? lastKnownHistoryVersion = AutomationModel.HistoricalRevisions.Any() ? AutomationModel.HistoricalRevisions.Keys.Max() : null;
            return new AutomationModelOverview(
              AutomationModel.Id,
              AutomationModel.Name,
              AutomationModel.Description,
              GetState(),
              AutomationModel.LastExecutionUtc,
              AutomationModel.LastFileWriteUtc,
              lastKnownHistoryVersion,
              AutomationModel.LastExecutionUtc,
              AutomationModel.ExpireyDateUtc,
              AutomationModel.LastActionStateChangedUtc);
        }



        public bool SubscribeToFeedback(SWSubscribeType subscribe, Func<AutomationLogItemBase, Task> callback)
        {
            // Returns whether the set changed: false when adding a delegate already present or
            // removing one that is absent.
            if (subscribe == SWSubscribeType.UnSubscribe)
                return _feedbackSubscribers.TryRemove(callback);
            return _feedbackSubscribers.Add(callback);
        }

        private async Task NotifyFeedback(AutomationLogItemBase e)
        {
            // Callbacks are awaited one after another. A throwing callback is logged through the
            // global logger's Error_UI and the remaining callbacks still run.
            if (_feedbackSubscribers.Count == 0) return;
            foreach (var subscriber in _feedbackSubscribers)
            {
                try
                {
                    await subscriber.Invoke(e);
                }
                catch (Exception ex)
                {
                    await MITEVEX.Utilities.GlobalServices.Logger.Error_UI(ex, "NotifyFeedback");
                }
            }
        }
        public bool SubscribeToConditionUpdate(SWSubscribeType subscribe, Func<ConditionUpdateDTO, Task> callback) => subscribe == SWSubscribeType.Subscribe ? _conditionUpdateSubscribers.Add(callback) : _conditionUpdateSubscribers.TryRemove(callback);

        private async Task NotifyConditionUpdate(ConditionStateSnapshotAddedEventArgs e)
        {
            if (_conditionUpdateSubscribers.Count == 0) return;

            // Takes the largest latest-snapshot distance across conditions, ignoring conditions
            // without snapshots. For example, 0.2, none and 0.5 give 0.5; if no condition has a
            // snapshot the value is null.
            decimal? distanceToTrigger = GetConditionWorkers().Max(x => x.ConditionModelBase.ConditionStateSnapshots.LastOrDefault()?.DistanceToConditionMet);

            // LastValue is read from the model's newest snapshot, while ConditionDistanceToTrigger
            // comes from the snapshot carried by the event.
            ConditionUpdateDTO conditionUpdate = new()
            {
                AutomationDistanceToTrigger = distanceToTrigger,
                ConditionId = e.ConditionWorker.ConditionModelBase.Id,
                IsMet = e.ConditionWorker.ConditionIsMet,
                LastValue = e.ConditionWorker.ConditionModelBase.ConditionStateSnapshots.LastOrDefault()?.LastValue,
                ConditionDistanceToTrigger = e.LatestSnapshot.DistanceToConditionMet
            };
            foreach (var subscriber in _conditionUpdateSubscribers)
            {
                try
                {
                    await subscriber.Invoke(conditionUpdate);
                }
                catch (Exception ex)
                {
                    await MITEVEX.Utilities.GlobalServices.Logger.Error_UI(ex, "NotifyConditionUpdate");
                }
            }
        }

        public bool SubscribeToAutomationRevisionUpdate(SWSubscribeType subscribe, Func<AutomationRevisionUpdateDTO, Task> callback)
        {
            // Any change, including a successful unsubscribe, triggers one background call of the
            // callback with the current revision DTO.
            var didModify = subscribe == SWSubscribeType.Subscribe ? _automationRevisionUpdateSubscribers.Add(callback) : _automationRevisionUpdateSubscribers.TryRemove(callback);
            if (didModify)
            {
                _ = Task.Run(async () =>
                 {
                     try
                     {
                         await callback.Invoke(GetAutomationRevisionUpdateDTO());
                     }
                     catch (Exception ex)
                     {
                         await MITEVEX.Utilities.GlobalServices.Logger.Error(ex, "SubscribeToAutomationRevisionUpdate");
                     }
                 });
            }

            return didModify;
        }
        private async Task NotifyAutomationRevisionUpdate(AutomationRevisionUpdateDTO update)
        {
            // Called by the revision update buffer, which UpdateAutomationModelToNewRevision feeds
            // at the end of each edit.
            if (_automationRevisionUpdateSubscribers.Count == 0) return;
            foreach (var subscriber in _automationRevisionUpdateSubscribers)
            {
                try
                {
                    subscriber.Invoke(update);
                }
                catch (Exception ex)
                {
                    await MITEVEX.Utilities.GlobalServices.Logger.Error_UI(ex, "NotifyAutomationRevisionUpdate");
                }
            }
        }

        /// <summary>
        /// Built fresh on every call, so the state is computed at that moment and the revision is
        /// the live current one.
        /// </summary>
        private AutomationRevisionUpdateDTO GetAutomationRevisionUpdateDTO() => new()
        {
            AutomationId = AutomationModel.Id,
            CurrentState = GetState(),
            LatestRevision = AutomationModel.CurrentRevision
        };

        public bool SubscribeToAutomationUpdate(SWSubscribeType subscribe, Func<AutomationUpdateDTO, Task> callback)
        {
            // As with revision updates, any change sends the callback the full update DTO once, on
            // a background task.
            var didModify = subscribe == SWSubscribeType.Subscribe ? _automationUpdateSubscribers.Add(callback) : _automationUpdateSubscribers.TryRemove(callback);
            if (didModify)
            {
                _ = Task.Run(async () =>
                 {
                     try
                     {
                         await callback.Invoke(await GetUpdateDTO());
                     }
                     catch (Exception ex)
                     {
                         await MITEVEX.Utilities.GlobalServices.Logger.Error(ex, "SubscribeToAutomationUpdate");
                     }
                 });
            }

            return didModify;
        }


        private async Task NotifyAutomationUpdate()
        {
            // The event is always raised. The DTO is built and buffered only when callback
            // subscribers exist, so GetUpdateDTO is skipped when nobody listens.
            AutomationUpdated?.Invoke(this, EventArgs.Empty);
            if (_automationUpdateSubscribers.Count == 0) return;
            await _automationUpdateBuffer.Enqueue(await GetUpdateDTO());
        }

        private async Task NotifyAutomationUpdate(AutomationUpdateDTO update)
        {
            // Called by the automation update buffer with the DTO that NotifyAutomationUpdate
            // enqueued.
            if (_automationUpdateSubscribers.Count == 0) return;
            foreach (var subscriber in _automationUpdateSubscribers)
            {
                try
                {
                    subscriber.Invoke(update);
                }
                catch (Exception ex)
                {
                    await MITEVEX.Utilities.GlobalServices.Logger.Error_UI(ex, "NotifyAutomationUpdate");
                }
            }
        }

        private async Task<AutomationUpdateDTO> GetUpdateDTO()
        {
            decimal? automationDistanceToTrigger = GetConditionWorkers().Max(x => x.ConditionModelBase.ConditionStateSnapshots.LastOrDefault()?.DistanceToConditionMet);
            List<ConditionUpdateDTO> conditionUpdates = [];
            // Each condition reports its newest snapshot's value and distance, or nulls when it
            // has no snapshots. All conditions share the automation-wide maximum distance.
            foreach (IConditionWorker conditionWorker in GetConditionWorkers())
            {
                object? lastValue = null;
                decimal? lastDistanceToTrigger = null;
                if (conditionWorker.ConditionModelBase.ConditionStateSnapshots.Any())
                {
                    var snapShot = conditionWorker.ConditionModelBase.ConditionStateSnapshots.Last();
                    lastValue = snapShot.LastValue;
                    lastDistanceToTrigger = snapShot.DistanceToConditionMet;
                }

                conditionUpdates.Add(new()
                {
                    AutomationDistanceToTrigger = automationDistanceToTrigger,
                    ConditionId = conditionWorker.ConditionModelBase.Id,
                    IsMet = conditionWorker.ConditionIsMet,
                    ConditionDistanceToTrigger = lastDistanceToTrigger,
                    LastValue = lastValue,
                });
            }
            List<ActionUpdateDTO> actionUpdates = [];
            // Each action reports its full ActionResults together with their count as the
            // execution total.
            foreach (IActionWorker conditionWorker in GetActionWorkers())
            {
                actionUpdates.Add(new()
                {
                    ActionId = conditionWorker.ActionModel.Id,
                    LastState = conditionWorker.ActionModel.ActionResults,
                    TimesExecuted = conditionWorker.ActionModel.ActionResults.Count,
                });
            }
            // The state is computed once and passed on, so the DTO's State and its not-ready
            // reasons block agree.
            AutomationState state = GetState();
            AutomationNotReadyReasonsDTO automationNotReadyReasonsDTO = await GetAutomationNotReadyReasonsDTO(state);


            return new()
            {
                AutomationId = AutomationModel.Id,
                ConditionsMet = ConditionsMet,
                State = state,
                ActionExecutionTimesUtc = AutomationModel.ActionsExecutionTimesUtc.KeysList,
                DistanceToTrigger = automationDistanceToTrigger,
                ConditionUpdates = conditionUpdates,
                ActionUpdates = actionUpdates,
                AutomationNotReadyReasons = automationNotReadyReasonsDTO
            };
        }


        public bool SubscribeToAutomationReadyStateChanged(SWSubscribeType subscribe, Func<AutomationNotReadyReasonsDTO, Task> callback) => subscribe == SWSubscribeType.UnSubscribe ? _automationUpdateReadyStateChangedSubscribers.TryRemove(callback) : _automationUpdateReadyStateChangedSubscribers.Add(callback);

        private async Task NotifyReadyStateChanged(EmptyBufferType a)
        {
            if (_automationUpdateReadyStateChangedSubscribers.Count == 0) return;
            // The buffer's payload is ignored, and a fresh reasons DTO with the current state is
            // built for each delivery.
            AutomationNotReadyReasonsDTO eventArgs = await GetAutomationNotReadyReasonsDTO();
            foreach (var subscriber in _automationUpdateReadyStateChangedSubscribers)
            {
                try
                {
                    await subscriber.Invoke(eventArgs);
                }
                catch (Exception ex)
                {
                    await MITEVEX.Utilities.GlobalServices.Logger.Error_UI(ex, "NotifyReadyStateChanged");
                }
            }
        }



        private async Task<AutomationNotReadyReasonsDTO> GetAutomationNotReadyReasonsDTO(AutomationState state = AutomationState.Unknown)
        {
            // Unknown doubles as "not supplied", so passing Unknown always recomputes the state
            // through GetState.
            if (state == AutomationState.Unknown)
                state = GetState();
            var reasons = await GetAutomationNotReadyReason();
            AutomationNotReadyReasonsDTO eventArgs = new()
            {
                AutomationId = AutomationModel.Id,
                State = state,
                AutomationNotReadyReasons = reasons
            };
            return eventArgs;
        }

        /// <summary>
        /// Returns the latest automation model, including its current revision, state, and last run times.
        /// </summary>
        /// <returns></returns>
        public Task<AutomationModel> GetLatestAutomationModel() => Task.FromResult(AutomationModel);

        /// <summary>
        /// Returns the most recent log items from the automation logger. This is useful for displaying recent activity in the UI.
        /// </summary>
        /// <returns></returns>
        public Task<List<AutomationLogItemBase>> GetRecentLogs() => Task.FromResult(_logger.RecentLogItems);

        /// <summary>
        /// Returns the full log history for the automation from the automation logger.
        /// </summary>
        /// <returns></returns>
        public Task<List<AutomationLogItemBase>> GetFullLogHistory() => _logger.GetFullLogHistory();

        public void Dispose()
        {
            // Disposes only the five notification buffers and the logger. ValidateRevision calls
            // ShutDown before this to stop the workers.
            _automationServicePackage.BufferManager.DisposeOfBuffer(_feedbackNotificationBuffer);
            _automationServicePackage.BufferManager.DisposeOfBuffer(_conditionUpdateBuffer);
            _automationServicePackage.BufferManager.DisposeOfBuffer(_automationRevisionUpdateBuffer);
            _automationServicePackage.BufferManager.DisposeOfBuffer(_automationUpdateBuffer);
            _automationServicePackage.BufferManager.DisposeOfBuffer(_automationUpdateReadyStateChangedBuffer);
            _logger.Dispose();
        }

        public List<SWSubscription> GetSWSubscriptions(object invocationTargetClass)
        {
            List<SWSubscription> subscriptions = [];
            // A null target gives an empty list. Only the feedback, condition update and
            // automation update sets are included.
            if (invocationTargetClass == null)
            {
                return subscriptions;
            }

            if (!_feedbackSubscribers.IsEmpty)
            {
                // Each non-empty set is copied before it is passed to GetBasicSWSubscriptions, so
                // later subscription changes do not alter the set being inspected.
                var subscribers = new ConcurrentHashSet<Func<AutomationLogItemBase, Task>>(_feedbackSubscribers);
                subscriptions.AddRange(ExchangeUtils.GetBasicSWSubscriptions(SWChannel.AutomationFeedback.ToString(), subscribers, invocationTargetClass));
            }

            if (!_conditionUpdateSubscribers.IsEmpty)
            {
                var subscribers = new ConcurrentHashSet<Func<ConditionUpdateDTO, Task>>(_conditionUpdateSubscribers);
                subscriptions.AddRange(ExchangeUtils.GetBasicSWSubscriptions(SWChannel.AutomationConditionUpdate.ToString(), subscribers, invocationTargetClass));
            }

            if (!_automationUpdateSubscribers.IsEmpty)
            {
                var subscribers = new ConcurrentHashSet<Func<AutomationUpdateDTO, Task>>(_automationUpdateSubscribers);
                subscriptions.AddRange(ExchangeUtils.GetBasicSWSubscriptions(SWChannel.AutomationUpdate.ToString(), subscribers, invocationTargetClass));
            }


            return subscriptions;
        }
    }
}
