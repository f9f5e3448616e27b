/*
 * Keeps every automation in memory as a model, a worker and a lightweight overview, persists them
 * to disk, and passes worker events on to subscriber buffers. Start-up runs in the background: the
 * overview file is read, a save loop starts that writes one JSON file per automation plus the
 * overview file about once a second, and then workers are built. Active and disabled automations
 * are built first; the rest load one at a time with a short pause, and a caller can move one to
 * the front of the queue. Public methods turn parameter objects into condition, action and
 * notification models, then create, validate, update, start, disable, force-run or remove
 * automations. A reload-all signal pauses monitoring workers and rebuilds them afterwards, and an
 * automation's files can be zipped and emailed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Automations.Actions;
using MITEVEX.Engine.Automations.Conditions;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.TelegramBot;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.Settings;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Actions;
using MITEVEX.Models.EngineModels.Automations.Actions.CreationParameters;
using MITEVEX.Models.EngineModels.Automations.Conditions;
using MITEVEX.Models.EngineModels.Automations.Conditions.CreationParameters;
using MITEVEX.Models.EngineModels.Automations.Notifications;
using MITEVEX.Models.EngineModels.Automations.Notifications.CreationParameters;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Models.Interfaces.Automations;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using MITEVEX.Utilities.FilePathService;

// ReSharper disable ImpureMethodCallOnReadonlyValueField

namespace MITEVEX.Engine.Automations;

/// <summary>
/// All three dictionaries below use the automation Id as their key. The workers are the live
/// objects, the models are the data the workers run on, and the overviews are the small summaries
/// written to the shared overview file.
/// </summary>
public class AutomationManager : AutomationManagerBase, IAutomationManager
{
    /// <summary>
    /// Holds every model that has been given a worker. The checks that reject a new model search
    /// this dictionary for instances or Ids that are already in use.
    /// </summary>
    private readonly SWConcDictionary<Guid, AutomationModel> _automationModels = new();
    private readonly SWConcDictionary<Guid, AutomationWorker> _automationWorkers = new();
    /// <summary>
    /// This field is not readonly because LoadOverviewsFromFile swaps in the deserialized
    /// dictionary as a whole. During loading and while saving, an entry here is what keeps an
    /// automation's files from being deleted.
    /// </summary>
    private SWConcDictionary<Guid, AutomationModelOverview> _automationModelOverviews = new();

    /// <summary>
    /// A reference to the worker that will be loaded next. If it exists and is in the _automationModelOverviews then it will try to load it next
    /// </summary>
    private Guid? _prioritizedAutomationToLoadNext;

    /// <summary>
    /// Subscriber buffers are keyed by the Guid that the matching Subscribe method returns; the
    /// caller needs that Guid to unsubscribe.
    /// </summary>
    private readonly SWConcDictionary<Guid, SWSingleActionBuffer<AutomationWorkerReadyStateChangedParams>> _automationReadyStateChangedSubscribersLegacy = new();
    private readonly SWConcDictionary<Guid, SWSingleActionBuffer<EmptyBufferType>> _automationsWorkerAddedOrRemovedSubscribers = new();
    private readonly SWConcDictionary<Guid, SWSingleActionBuffer<EmptyBufferType>> _automationsConditionsMetStateChangedSubscribers = new();
    /// <summary>
    /// Tied to the build configuration, so it is true only in debug builds.
    /// </summary>
    public static readonly bool VerboseLoggingEnabled = BuildConfigStatics.IsDebug;
    private readonly SWTelegramBot _sWTelegramBot;
    private readonly AutomationServicePackage _automationServicePackage;

    /// <summary>
    /// This field is static, so all instances share it. When a reload-all starts it records each
    /// worker and whether it was monitoring at that moment. Dictionary.Add throws on a key that is
    /// already present, so a second Started signal before Done throws on the first worker already
    /// recorded, and the handler's catch logs it.
    /// </summary>
    private readonly static Dictionary<AutomationWorker, bool> _previouslyRunningWorkers = [];

    /// <summary>
    /// The constructor returns before any automation has loaded, because Init runs on the thread
    /// pool. Until loading finishes, the lookups below see only the workers created so far.
    /// </summary>
    public AutomationManager(AutomationServicePackage automationServiceProvider, SWTelegramBot sWTelegramBot)
    {
        _sWTelegramBot = sWTelegramBot;

        _automationServicePackage = automationServiceProvider;
        _automationServicePackage.DiagnosticTool.RegisterDiagnosticMethod(RunDiagnosticOfOpenForms);

        _automationServicePackage.SubWay.SubscribeToReloadAllProgress(SWSubscribeType.Subscribe, SandwichManager_OnReloadAll);
        // The task is started and never awaited, so its failures are caught and logged inside it.
        // If logging fails as well, that second exception is swallowed so it does not escape the
        // background task unobserved.
        Task.Run(async () =>
        {
            try
            {
                await Init();
            }
            catch (Exception e)
            {
                try
                {
                    await _automationServicePackage.Logger.Error(e);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        });
    }

    /// <summary>
    /// Each read builds a new list from the current values. The caller gets a snapshot that does
    /// not follow later adds or removes, and can loop over it while workers change.
    /// </summary>
    public IList<AutomationWorker> AutomationsWorkers => _automationWorkers.Select(x => x.Value).ToList();

    public IList<AutomationModelOverview> AutomationModelOverviews => _automationModelOverviews.Select(x => x.Value).ToList();

    /// <summary>
    /// Builds one summary per worker from its state, its condition workers, and the number of
    /// actions and notifications of each type. The summaries are then written sorted by the
    /// AutomationState enum order, so workers in the same state appear together.
    /// </summary>
    private Task RunDiagnosticOfOpenForms(StringBuilder sb)
    {
        sb.AppendLine("Diagnosing automations...");
        List<AutomationDiagnosticSummary> automationDiagnosticSummaries = [];
        foreach (AutomationWorker worker in _automationWorkers.Values)
        {
            AutomationDiagnosticSummary automationDiagnosticSummary = new()
            {
                AutomationState = worker.GetState()
            };
            foreach (var conditionDiagnosticSummary in worker.GetConditionWorkers()
                         .Select(conditionWorker => new ConditionDiagnosticSummary()
                         {
                             ConditionType = conditionWorker.ConditionModelBase.Type,
                             ConditionIsMet = conditionWorker.ConditionIsMet,
                             // ReSharper disable once MethodInvocationIsSkipped
                             IsMonitoring = conditionWorker.IsMonitoring,
                         }))
            {
                automationDiagnosticSummary.ConditionDiagnosticSummaries.Add(conditionDiagnosticSummary);
            }

            // Grouping gives one entry per action type. For example, three actions of which two
            // share a type give two entries, with counts 2 and 1. Because each key appears only
            // once, the Add calls cannot collide.
            foreach (var actionTypeGroup in worker.GetActionWorkers().GroupBy(x => x.ActionModel.ActionType))
            {
                automationDiagnosticSummary.ActionCountByType.Add(actionTypeGroup.Key, actionTypeGroup.Count());
            }

            foreach (var notificationTypeGroup in worker.GetNotificationWorkers().GroupBy(x => x.NotificationModel.NotificationType))
            {
                automationDiagnosticSummary.NotificationCountByType.Add(notificationTypeGroup.Key, notificationTypeGroup.Count());
            }

            automationDiagnosticSummaries.Add(automationDiagnosticSummary);
        }

        // OrderBy is stable, so workers in the same state keep the order in which the worker
        // dictionary listed them.
        foreach (var automationDiagnosticSummary in automationDiagnosticSummaries.OrderBy(x => x.AutomationState))
        {
            sb.Append(automationDiagnosticSummary);
            sb.AppendLine();
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Produces a fixed-width text block for the diagnostic report, with one line per condition and
    /// one row each for action counts and notification counts.
    /// </summary>
    private class AutomationDiagnosticSummary
    {
        /// <summary>
        /// Lalignment is the total width of the row label, and the leading tab counts as one
        /// character of it. Ralignment is the width of each "type (count)" cell before its
        /// separator bar.
        /// </summary>
        private const int Lalignment = 16;
        private const int Ralignment = 30;

        /// <summary>
        /// The result ends without a newline after the notifications row; RunDiagnosticOfOpenForms
        /// adds that line break itself.
        /// </summary>
        public override string ToString()
        {
            string returnString = "";

            // Don't dilly dally with this stringbuilder, everything is small and the dynamic memory hysterics is not worth it.
            returnString += $"State: {AutomationState}{Environment.NewLine}";
            returnString += "\tConditions:" + Environment.NewLine;
            foreach (var condition in ConditionDiagnosticSummaries)
            {
                // The condition type is left-aligned in 41 characters and the IsMonitoring value
                // in 16, so the separator bars line up across rows as long as no value is longer
                // than its column.
                returnString += $"\t\t{condition.ConditionType,-41}" +
                                $"|IsMonitoring: {condition.IsMonitoring,-16}" +
                                $"|Condition Met: {condition.ConditionIsMet}" +
                                $"{Environment.NewLine}";
            }

            // "\tActions:" is nine characters, so PadRight(16) adds seven spaces before the first
            // cell.
            returnString += "\tActions:".PadRight(Lalignment);
            foreach (var actionType in ActionCountByType)
            {
                // For example, a type with a count of 2 gives "Type (2)" padded with spaces to 30
                // characters, followed by "|".
                returnString += $"{actionType.Key} ({actionType.Value})".PadRight(Ralignment) + "|";
            }

            returnString += Environment.NewLine;
            returnString += "\tNotifications:".PadRight(Lalignment);
            foreach (var notificationType in NotificationCountByType)
            {
                returnString += $"{notificationType.Key} ({notificationType.Value})".PadRight(Ralignment) + "|";
            }

            return returnString;
        }

        public AutomationState AutomationState { get; init; }

        public List<ConditionDiagnosticSummary> ConditionDiagnosticSummaries { get; } = [];

        public Dictionary<ActionType, int> ActionCountByType { get; } = new();

        public Dictionary<NotificationType, int> NotificationCountByType { get; } = new();
    }

    private class ConditionDiagnosticSummary
    {
        public ConditionType ConditionType { get; init; }

        public bool IsMonitoring { get; init; }

        /// <summary>
        /// This value is nullable. When it is null, string interpolation prints nothing after
        /// "Condition Met: ".
        /// </summary>
        public bool? ConditionIsMet { get; init; }
    }

    /// <summary>
    /// TryAdd can fail only if the new Guid is already a key, which in practice means a collision.
    /// In that case an SWException is thrown instead of returning an Id that does not work.
    /// </summary>
    public Guid SubscribeToAutomationReadyStateChanged(SWSingleActionBuffer<AutomationWorkerReadyStateChangedParams> buffer)
    {
        Guid bufferId = Guid.NewGuid();
        if (!_automationReadyStateChangedSubscribersLegacy.TryAdd(bufferId, buffer))
        {
            throw new SWException("Subscription to AutomationReadyStateChangedSubscribers unsuccessful.");
        }

        return bufferId;
    }

    /// <summary>
    /// Returns false for an Id that is unknown or already removed. A buffer that is removed is
    /// handed to BufferManager for disposal, so callers must not use it after unsubscribing.
    /// </summary>
    public bool UnSubscribeToAutomationReadyStateChanged(Guid bufferId)
    {
        bool removed = _automationReadyStateChangedSubscribersLegacy.TryRemove(bufferId, out SWSingleActionBuffer<AutomationWorkerReadyStateChangedParams>? removedBuffer);
        if (removed && removedBuffer != null)
        {
            _automationServicePackage.BufferManager.DisposeOfBuffer(removedBuffer);
        }

        return removed;
    }

    /// <summary>
    /// Subscribers are awaited one after another, so a slow Enqueue holds back the ones after it.
    /// An exception stops the loop and is logged by the worker event handler that called it.
    /// </summary>
    private async Task EnqueueAllAutomationReadyStateChangedSubscribers(AutomationWorkerReadyStateChangedParams e)
    {
        foreach ((Guid _, SWSingleActionBuffer<AutomationWorkerReadyStateChangedParams> value) in _automationReadyStateChangedSubscribersLegacy)
        {
            await value.Enqueue(e);
        }
    }

    /// <summary>
    /// Works the same way as the ready-state subscription, but for notices that carry no data about
    /// a worker being added or removed.
    /// </summary>
    public Guid SubscribeToAutomationWorkerAddedOrRemoved(SWSingleActionBuffer<EmptyBufferType> buffer)
    {
        Guid bufferId = Guid.NewGuid();
        if (!_automationsWorkerAddedOrRemovedSubscribers.TryAdd(bufferId, buffer))
        {
            throw new SWException("Subscription to AutomationWorkerAddedOrRemoved unsuccessful.");
        }

        return bufferId;
    }

    public bool UnSubscribeToAutomationWorkerAddedOrRemoved(Guid bufferId)
    {
        bool removed = _automationsWorkerAddedOrRemovedSubscribers.TryRemove(bufferId, out var removedBuffer);
        if (removed && removedBuffer != null)
        {
            _automationServicePackage.BufferManager.DisposeOfBuffer(removedBuffer);
        }

        return removed;
    }

    /// <summary>
    /// Each subscriber gets only the empty marker, so subscribers have to read the current worker
    /// or overview lists themselves to see what changed.
    /// </summary>
    private async Task EnqueueAllAutomationWorkerAddedOrRemovedSubscribers()
    {
        foreach ((Guid _, SWSingleActionBuffer<EmptyBufferType> value) in _automationsWorkerAddedOrRemovedSubscribers)
        {
            await value.Enqueue(EmptyBufferType.Empty);
        }
    }

    /// <summary>
    /// Works the same way as the other subscriptions, but signals that some worker's conditions-met
    /// state changed, without saying which worker.
    /// </summary>
    public Guid SubscribeToAutomationConditionsMetStateChanged(SWSingleActionBuffer<EmptyBufferType> buffer)
    {
        Guid bufferId = Guid.NewGuid();
        if (!_automationsConditionsMetStateChangedSubscribers.TryAdd(bufferId, buffer))
        {
            throw new SWException("Subscription to AutomationConditionsMetStateChanged unsuccessful.");
        }

        return bufferId;
    }

    public bool UnSubscribeToAutomationConditionsMetStateChanged(Guid bufferId)
    {
        bool removed = _automationsConditionsMetStateChangedSubscribers.TryRemove(bufferId, out var removedBuffer);
        if (removed && removedBuffer != null)
        {
            _automationServicePackage.BufferManager.DisposeOfBuffer(removedBuffer);
        }

        return removed;
    }

    private async Task EnqueueAllAutomationConditionsMetStateChangedSubscribers()
    {
        foreach ((_, SWSingleActionBuffer<EmptyBufferType> value) in _automationsConditionsMetStateChangedSubscribers)
        {
            await value.Enqueue(EmptyBufferType.Empty);
        }
    }

    /// <summary>
    /// The order matters. Overviews must be loaded before the save loop first runs, because its
    /// cleanup deletes any automation file whose overview is missing, and CreateWorkers reads the
    /// overview dictionary to know what to load.
    /// </summary>
    private async Task Init()
    {
        await LoadOverviewsFromFile();
        // SaveLoop only starts its background task and returns straight away.
        SaveLoop();
        // The task returned by CreateWorkers is not awaited, so Init finishes while workers are
        // still loading.
        CreateWorkers();
    }

    /// <summary>
    /// On Started, every current worker is recorded together with whether it was monitoring, and
    /// the monitoring ones are disabled. On Done, each recorded worker is rebuilt from its model,
    /// only the previously monitoring ones are restarted, and subscribers are told the worker list
    /// changed. Statuses other than these two do nothing.
    /// </summary>
    private async Task SandwichManager_OnReloadAll(ReloadAllDTO e)
    {
        try
        {
            if (e.Status == ReloadAllStatus.Started)
            {
                // Find all workers and stop them for the moment.
                foreach (AutomationWorker worker in this.AutomationsWorkers)
                {
                    // Only workers that are Monitoring right now are flagged for restart. A worker
                    // in any other state is still rebuilt on Done, but it is not started again.
                    if (worker.GetState() == AutomationState.Monitoring)
                    {
                        _previouslyRunningWorkers.Add(worker, true);
                        await worker.DisableAutomation();
                    }
                    else
                    {
                        _previouslyRunningWorkers.Add(worker, false);
                    }
                }
            }

            if (e.Status == ReloadAllStatus.Done)
            {
                // Each recorded worker is replaced with a fresh worker built on the same model, so
                // the workers held before the reload are no longer the ones registered.
                foreach (KeyValuePair<AutomationWorker, bool> workerToRestart in _previouslyRunningWorkers)
                {
                    await ReAddAutomationWorker(workerToRestart.Key, workerToRestart.Value);
                }

                // The record is cleared only after every worker has been re-added, so the next
                // Started signal begins with an empty dictionary.
                _previouslyRunningWorkers.Clear();
                await EnqueueAllAutomationWorkerAddedOrRemovedSubscribers();
            }
        }
        catch (Exception ex)
        {
            await _automationServicePackage.Logger.Error(ex);
        }
    }

    /// <summary>
    /// A null worker is ignored. Otherwise the old worker is stopped if it is still monitoring and
    /// removed by Id, and a new worker is built from the same AutomationModel instance. The new
    /// worker is registered under the same Id, its events are wired, it is started when restart is
    /// true, and listeners get an Added change.
    /// </summary>
    private async Task ReAddAutomationWorker(AutomationWorker? worker, bool restart)
    {
        if (worker == null)
        {
            return;
        }

        if (worker.GetState() == AutomationState.Monitoring)
        {
            await worker.DisableAutomation();
        }

        _automationWorkers.TryRemove(worker.AutomationModel.Id, out _);
        AutomationWorker newWorker = await AutomationWorker.CreateWorker(
            worker.AutomationModel,
            ConditionWorkerFactory.Instance,
            ActionWorkerFactory.Instance,
            _automationServicePackage,
            _sWTelegramBot);

        // Re-Add
        if (!_automationWorkers.TryAdd(newWorker.AutomationModel.Id, newWorker))
        {
            // Handle failure to re-add.
            throw new Exception("Failed to re-add automation worker");
        }

        // Without these handlers the manager would not pass the new worker's ready-state,
        // conditions-met or update events on to subscribers.
        newWorker.AutomationReadyStateChanged += Worker_AutomationReadyStateChanged;
        newWorker.ConditionsMetStateChanged += Worker_ConditionsMetStateChanged;
        newWorker.AutomationUpdated += WorkerOnAutomationUpdated;

        if (restart)
        {
            await newWorker.StartAutomationProcesses();
        }

        await NotifyAutomationAddUpdateRemoveChanged(newWorker.AutomationModel.Id, newWorker.AutomationModel, AutomationChangeType.Added);
    }

    /// <summary>
    /// A missing overview file leaves the dictionary empty, and a deserialized null leaves it as it
    /// was. On any read or parse error the file is copied to a ".backup" sibling, overwriting an
    /// older backup, and the dictionary stays empty.
    /// </summary>
    private async Task LoadOverviewsFromFile()
    {
        if (!File.Exists(FilePathService.GetAutomationsFilePath()))
        {
            return;
        }

        try
        {
            var modelOverviews = SWSerializer.Deserialize<SWConcDictionary<Guid, AutomationModelOverview>>(await File.ReadAllTextAsync(FilePathService.GetAutomationsFilePath()));
            if (modelOverviews != null)
            {
                _automationModelOverviews = modelOverviews;
            }
        }
        catch (Exception e)
        {
            // Log the error and create a backup
            string backupFilePath = $"{FilePathService.GetAutomationsFilePath()}.backup";
            try
            {
                // The save loop later writes the in-memory overviews over this same path, so the
                // backup is the only remaining copy of the file that could not be read. Cleanup
                // skips names ending in "backup", so the copy is not deleted there.
                File.Copy(FilePathService.GetAutomationsFilePath(), backupFilePath, true);
                await _automationServicePackage.Logger.Error($"Failed to load automations file. Backup created at {backupFilePath}. Error: {e.Message}", nameof(LoadOverviewsFromFile));
            }
            catch (Exception backupEx)
            {
                await _automationServicePackage.Logger.Error($"Failed to create backup automations file. Error: {backupEx.Message}", nameof(LoadOverviewsFromFile));
            }
        }
    }

    /// <summary>
    /// Loading happens in three phases. First the overviews are sorted into priority-one and slow
    /// lists. Then every priority-one automation is built without a pause. Finally the slow list is
    /// built one entry at a time with a 250 ms pause after each success. An overview whose file
    /// cannot be turned into a worker is dropped, and subscribers are told the list changed.
    /// </summary>
    private async Task CreateWorkers()
    {
        List<Guid> keysToRemove = [];
        List<Guid> priorityOne = [];
        Dictionary<Guid, bool> keysToSlowLoad = new();

        await _automationServicePackage.Logger.Debug("Loading high priority automations from individual files.");

        // The keys are read from the live concurrent dictionary, so an entry can vanish between
        // listing and lookup. The TryGetValue guards each step for that case.
        foreach (Guid automationId in _automationModelOverviews.Select(x => x.Key))
        {
            if (!_automationModelOverviews.TryGetValue(automationId, out AutomationModelOverview? overview))
            {
                await _automationServicePackage.Logger.Debug($"Overview no longer in dictionary for {automationId}. Removing the lite data from automations.");
                keysToRemove.Add(automationId);
                continue;
            }

            // Actively monitoring and Disabled overviews are built first. Completed overviews go
            // into the slow list flagged true, and every other state goes in flagged false.
            if (
                AutomationWorker.DoesStateRepresentActivelyMonitoring(overview.AutomationState)
                || overview.AutomationState == AutomationState.Disabled) // Paused is seen as an active state for now. Otherwise if we load low priority, it will take the automatation a really long time to reach the paused state (as it can be a lot of file io, would only load ~12 a second)
            {
                priorityOne.Add(automationId);
            }
            else if (overview.AutomationState == AutomationState.Completed)
            {
                keysToSlowLoad.Add(automationId, true);
            }
            else
            {
                keysToSlowLoad.Add(automationId, false);
            }
        }

        foreach (Guid automationId in priorityOne)
        {
            if (!_automationModelOverviews.TryGetValue(automationId, out AutomationModelOverview? overview))
            {
                await _automationServicePackage.Logger.Debug($"Overview no longer in dictionary for {automationId}. Removing the lite data from automations.");
                keysToRemove.Add(automationId);
                continue;
            }

            if (!await ReadModelFileAndCreateWorker(overview))
            {
                await _automationServicePackage.Logger.Warn($"Could not create automation worker for {automationId}.Check logs for more details. Removing the lite data from automations.");
                keysToRemove.Add(automationId);
                // This removes a key only if it is present, and priority-one Ids are never put in
                // the slow list, so here it changes nothing.
                keysToSlowLoad.Remove(automationId);
                // The overview is removed right away, not only at the end, so the save loop's
                // cleanup treats the automation's files as unwanted.
                _automationModelOverviews.TryRemove(automationId, out _);

                // Will notify the webapp that the automation is no longer in the list
                await EnqueueAllAutomationWorkerAddedOrRemovedSubscribers();
            }
        }

        await _automationServicePackage.Logger.Debug("Loading low priority automations from individual files with delay between loads");

        // One automation is handled per pass, chosen in this order: the Id passed to
        // PrioritiseLoadingOfAutomation if it is still waiting, then the first entry flagged true
        // (a Completed overview), then the first remaining key.
        while (keysToSlowLoad.Any())
        {
            // Attempt to get the requested model from the user to prioritize first if possible
            Guid? automationId = null;

            // A requested Id that is not in the slow list (already loaded, a priority-one entry,
            // or unknown) is neither used nor cleared here.
            if (_prioritizedAutomationToLoadNext != null && keysToSlowLoad.ContainsKey(_prioritizedAutomationToLoadNext.Value))
            {
                automationId = _prioritizedAutomationToLoadNext.Value;
                _prioritizedAutomationToLoadNext = null;
            }

            // If no next prioritized automation load one that is marked as ready as these are more likely to be ones the user will click on from the webapp.
            if (automationId == null)
            {
                // Scans the whole remaining list on each pass, so choosing an entry costs time in
                // proportion to how many are still waiting.
                var readyAutomations = keysToSlowLoad.Where(c => c.Value).ToList();
                if (readyAutomations.Count > 0)
                {
                    automationId = readyAutomations.First().Key;
                }
            }

            // Fallback to first automation if not already set
            automationId ??= keysToSlowLoad.Keys.FirstOrDefault();

            if (automationId == null && keysToSlowLoad.Any())
            {
                throw new Exception("There was an error loading the automations from json files.");
            }

            if (!_automationModelOverviews.TryGetValue(automationId.Value, out AutomationModelOverview? overview))
            {
                await _automationServicePackage.Logger.Debug($"Overview no longer in dictionary for {automationId}. Removing the lite data from automations.");

                keysToRemove.Add(automationId.Value);
                keysToSlowLoad.Remove(automationId.Value);
                continue;
            }

            // A failure skips the pause and moves on to the next entry at once. The overview is
            // removed so the automation drops out of the list subscribers see.
            if (!await ReadModelFileAndCreateWorker(overview))
            {
                await _automationServicePackage.Logger.Warn($"Could not create automation worker for {automationId}.Check logs for more details. Removing the lite data from automations.");

                keysToRemove.Add(automationId.Value);
                keysToSlowLoad.Remove(automationId.Value);
                _automationModelOverviews.TryRemove(automationId.Value, out _);

                // Will notify the webapp that the automation is no longer in the list
                await EnqueueAllAutomationWorkerAddedOrRemovedSubscribers();

                continue;
            }

            // The pause comes only after a successful build. For example, 40 slow automations take
            // at least 40 × 250 ms = 10 s to load, on top of the file reading.
            await Task.Delay(250);

            keysToSlowLoad.Remove(automationId.Value);
        }

        // Removing an Id again is harmless; TryRemove simply reports false for keys that were
        // already dropped above.
        foreach (Guid key in keysToRemove)
        {
            _automationModelOverviews.TryRemove(key, out _);
        }

        // Will notify the webapp that the automation is now in the list
        await EnqueueAllAutomationWorkerAddedOrRemovedSubscribers();
    }

    /// <summary>
    /// Reads the per-automation JSON file named after the overview and deserializes it as the
    /// current model. If that throws, the text is read as the older model format and converted.
    /// Returns true only when a worker was created; a missing file, a null model or any exception
    /// gives false after logging a warning.
    /// </summary>
    private async Task<bool> ReadModelFileAndCreateWorker(AutomationModelOverview overview)
    {
        try
        {
            string filePath = GetAutomationFileName(overview);
            if (!File.Exists(filePath))
            {
                await _automationServicePackage.Logger.Warn($"Automation file for {overview.AutomationID} is missing.");
                return false;
            }

            string automationString = await File.ReadAllTextAsync(filePath);
            // The new AutomationModel should hopefully be a superset of the old one and deserializable from the automation files
            AutomationModel? model;
            try
            {
                model = SWSerializer.Deserialize<AutomationModel>(automationString);
            }
            catch (Exception e)
            {
                // If the deserialization fails, we assume that it is the old AutomationModel and we can convert it to the new one.
                await _automationServicePackage.Logger.LogWarningMessageOnce("Failed to deserialize automation model. Will try convert to new model type. Error: " + e.Message);
                // The overview is dropped before conversion is tried. If conversion succeeds,
                // CreateAutomationWorker writes a fresh overview; if it fails, the caller removes
                // it again anyway.
                _automationModelOverviews.TryRemove(overview.AutomationID, out _);

                // Rewrites every type discriminator prefix so that polymorphic parts resolve to
                // the matching types under the Old namespace. For example,
                // "MITEVEX.Engine.Automations.X" becomes "MITEVEX.Engine.Automations.Old.X".
                automationString = automationString.Replace("\"$type\":\"MITEVEX.Engine.Automations.", "\"$type\":\"MITEVEX.Engine.Automations.Old.");
                // This deserializes only because the "$type" discriminators were rewritten above
                // to point at the Old namespace.
                var oldModel = SWSerializer.Deserialize<MITEVEX.Engine.Automations.Old.AutomationModel>(automationString);
                if (oldModel == null)
                {
                    await _automationServicePackage.Logger.Warn($"Failed to deserialize automation for {overview.AutomationID}.");
                    return false;
                }

                // The converter receives this manager, so it runs against the same live state and
                // can use this instance's internal members.
                model = await Old.ConversionHelper.ConvertToNewModel(this, oldModel);
            }

            // Deserialize returns null for input such as a JSON null, and that case is treated the
            // same as a parse failure.
            if (model == null)
            {
                await _automationServicePackage.Logger.Warn($"Failed to deserialize automation for {overview.AutomationID}.");
                return false;
            }

            await CreateAutomationWorker(model);
            return true;
        }
        catch (Exception e)
        {
            // Log error creating worker
            await _automationServicePackage.Logger.Warn($"Failed to create automation for {overview.AutomationID}. Error: {e.Message}");
            return false;
        }
    }

    /// <summary>
    /// All three worker handlers are async void, so an exception left in them would be raised
    /// outside any caller. Each one therefore catches everything, logs it, and swallows any failure
    /// of the logger.
    /// </summary>
    private async void WorkerOnAutomationUpdated(object? sender, EventArgs e)
    {
        try
        {
            if (sender is AutomationWorker worker)
            {
                // The automation's current model is passed along with the Updated change type, so
                // listeners receive the model state at the time of the event.
                await NotifyAutomationAddUpdateRemoveChanged(worker.AutomationModel.Id, worker.AutomationModel, AutomationChangeType.Updated);
            }
        }
        catch (Exception ex)
        {
            try
            {
                await _automationServicePackage.Logger.Error(ex);
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }

    private async void Worker_AutomationReadyStateChanged(object? sender, AutomationWorkerReadyStateChangedParams e)
    {
        try
        {
            await EnqueueAllAutomationReadyStateChangedSubscribers(e);
        }
        catch (Exception ex)
        {
            try
            {
                await _automationServicePackage.Logger.Error(ex);
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }

    private async void Worker_ConditionsMetStateChanged(object? sender, EventArgs e)
    {
        try
        {
            await EnqueueAllAutomationConditionsMetStateChangedSubscribers();
        }
        catch (Exception ex)
        {
            try
            {
                await _automationServicePackage.Logger.Error(ex);
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }

    /// <summary>
    /// Runs forever on the thread pool, with a pause of about one second between passes. Each pass
    /// rewrites the files of changed workers, deletes stray files in the automations folder, and
    /// rewrites the overview file when anything was written or deleted. The worker list is copied
    /// at the start of each pass, so workers added or removed during a pass are handled on the next
    /// one.
    /// </summary>
    private void SaveLoop()
    {
        Task.Run(async () =>
        {
            while (true)
            {
                bool atLeastOneHasChanged = false;

                try
                {
                    // If we ever will need the model, please access through AutomationWorker.AutomationModel as this
                    // will have some form of logging. We may introduce a lock for handling getting and editing
                    // the automationmodel, and as such you would have to use a method GetModelCopy and GetModelRef
                    foreach (AutomationWorker worker in _automationWorkers.Values.ToList())
                    {
                        // A failure while saving one worker is logged and the loop moves on, so
                        // one bad automation does not block saving the others.
                        try
                        {
                            bool overviewUpdated = false;
                            var overview = worker.GetModelOverview();
                            // A worker is written when it has no stored overview, when its
                            // overview differs from the stored one (by the overview type's !=
                            // operator), when it has never been written (LastFileWriteUtc is
                            // MinValue), or when it is actively monitoring. Monitoring workers are
                            // therefore written on every pass.
                            if (!_automationModelOverviews.TryGetValue(overview.AutomationID, out var existingOverview))
                            {
                                overviewUpdated = true;
                            }
                            else if (existingOverview != overview)
                            {
                                overviewUpdated = true;
                            }
                            else if (overview.LastFileWriteUtc == DateTime.MinValue)
                            {
                                overviewUpdated = true;
                            }
                            else if (worker.IsActivelyMonitoring())
                            {
                                overviewUpdated = true;
                            }

                            if (overviewUpdated)
                            {
                                // Set last file write and new overview.
                                worker.AutomationModel.LastFileWriteUtc = SWDateTime.UTCNow;
                                // The overview is rebuilt after the write time is stamped, so the
                                // stored overview carries the new LastFileWriteUtc.
                                overview = worker.GetModelOverview();
                                _automationModelOverviews[overview.AutomationID] = overview;

                                // Write the automation file, if it has changed or we want to update the overview.
                                string json = SWSerializer.Serialize(worker.AutomationModel);
                                // The file name comes from the current name and Id. If an
                                // automation is renamed, it is written under the new name in the
                                // same pass, and the cleanup below deletes the file and log that
                                // use the old name because no overview expects them any more.
                                File.WriteAllText(GetAutomationFileName(overview), json);
                                atLeastOneHasChanged = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            await _automationServicePackage.Logger.LogErrorMessageOnce($"There was an error when dealing with saving automation {worker.AutomationModel.Name}. Error: {ex.Message}.", nameof(SaveLoop));
                        }
                    }

                    // Cleanup the folder of files for deleted automations.
                    HashSet<String> filenameList = Directory.GetFiles(FilePathService.GetAutomationsFolder()).ToHashSet();
                    // Entries are removed by exact string match. This works only because GetFiles
                    // and the name helpers below both start from GetAutomationsFolder. GetFiles
                    // lists only top-level files, so subfolders such as the temporary log folder
                    // are never touched.
                    filenameList.Remove(FilePathService.GetAutomationsFilePath());

                    // Remove expected files from the list
                    foreach (MITEVEX.Models.EngineModels.Automations.AutomationModelOverview modelOverview in _automationModelOverviews.Select(x => x.Value))
                    {
                        // Both the JSON file and the log file of every automation with an overview
                        // are kept. Any other file left in the folder, other than the overview
                        // file, is deleted unless its name ends in "backup".
                        string overviewFileName = GetAutomationFileName(modelOverview);
                        filenameList.Remove(overviewFileName);

                        string logFileName = GetAutomationLogFileName(modelOverview);
                        filenameList.Remove(logFileName);
                    }

                    // Delete files that are remaining in the list - these are files that are no longer in the automation list, or in some cleanup method.
                    foreach (string filename in filenameList)
                    {
                        try
                        {
                            // This keeps the ".backup" copy made by LoadOverviewsFromFile, along
                            // with any other file whose name ends in "backup".
                            if (filename.EndsWith("backup"))
                            {
                                continue;
                            }

                            if (File.Exists(filename))
                            {
                                File.Delete(filename);
                            }

                            // The flag is set even when the file had already disappeared, which
                            // leads to one extra write of the overview file.
                            atLeastOneHasChanged = true;
                        }
                        catch (Exception e)
                        {
                            await _automationServicePackage.Logger.LogWarningMessageOnce($"Failed to clean up old file: {filename}. Error: {e.Message}");
                        }
                    }

                    // Only update the overview file if changes have occured.
                    if (atLeastOneHasChanged)
                    {
                        try
                        {
                            // The whole overview dictionary is written, so overviews removed
                            // during this pass drop out of the file here.
                            string json = SWSerializer.Serialize(_automationModelOverviews);
                            File.WriteAllText(FilePathService.GetAutomationsFilePath(), json);
                        }
                        catch (Exception e)
                        {
                            await _automationServicePackage.Logger.LogErrorMessageOnce($"There was an error writing the lite file {e.Message}.", nameof(SaveLoop));
                        }
                    }

                    // If an error reaches the outer catch before this line, the pause is skipped
                    // and the next pass starts at once.
                    await Task.Delay(1000);
                }
                catch (Exception e)
                {
                    try
                    {
                        await _automationServicePackage.Logger.LogErrorMessageOnce($"There was an error in the automations save loop {e.Message}.", nameof(SaveLoop));
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }
            }
        });
    }

    /// <summary>
    /// Builds "&lt;Name&gt;-&lt;Id&gt;.json" inside the automations folder and replaces each
    /// invalid file-name character with an underscore. For example, the name "My/Auto" gives
    /// "My_Auto-&lt;id&gt;.json", and "a//b" gives "a__b-&lt;id&gt;.json".
    /// </summary>
    private string GetAutomationFileName(AutomationModelOverview modelOverview)
    {
        string name = $"{modelOverview.Name}-{modelOverview.AutomationID}.json";
        string pathSafeName = string.Join("_", name.Split(Path.GetInvalidFileNameChars()));
        return Path.Combine(FilePathService.GetAutomationsFolder(), pathSafeName);
    }

    internal static string GetAutomationLogFileName(AutomationModel model)
    {
        // Delegates to the shared helper so the log file name stays in step with the JSON file
        // name.
        return GetAutomationLogFileName(model.Name, model.Id);
    }

    private static string GetAutomationLogFileName(AutomationModelOverview modelOverview)
    {
        return GetAutomationLogFileName(modelOverview.Name, modelOverview.AutomationID);
    }

    private static string GetAutomationLogFileName(string automationName, Guid id)
    {
        // Uses the same stem and sanitising as GetAutomationFileName, so an automation's log file
        // and JSON file differ only in the extension.
        string name = $"{automationName}-{id}.log";
        string pathSafeName = string.Join("_", name.Split(Path.GetInvalidFileNameChars()));
        return Path.Combine(FilePathService.GetAutomationsFolder(), pathSafeName);
    }

    public bool TryGetAutomationWorker(Guid automationId, [NotNullWhen(true)] out AutomationWorker? worker)
    {
        // This overload returns the concrete worker type; the one further down returns the
        // interface type and reads the same dictionary.
        if (_automationWorkers.TryGetValue(automationId, out var outWorker))
        {
            worker = outWorker;
            return true;
        }

        worker = null;
        return false;
    }

    /// <summary>
    /// The live action workers are searched first, looking for a start-algo result that holds the
    /// algo Guid. If none matches, the search moves to the stored models' historical revisions, so
    /// an algo started by an earlier revision still leads to its automation.
    /// </summary>
    public bool TryGetAutomationWorkerFromAlgoGuid(Guid algoGuid, [NotNullWhen(true)] out IAutomationWorker? worker)
    {
        worker = AutomationsWorkers
            .FirstOrDefault(w => w.GetActionWorkers()
            .OfType<StartAlgoActionWorker>()
            .Any(s => s.StartAlgoActionModel.StartAlgoActionResults.ContainsKey(algoGuid)));

        if (worker != null)
        {
            return true;
        }

        var model = _automationModels.Values.FirstOrDefault(model => model.HistoricalRevisions.Values
         .Any(revision => revision.ActionsModels.OfType<StartAlgoActionModel>()
         .Any(actionModel => actionModel.StartAlgoActionResults.ContainsKey(algoGuid))));

        if (model != null)
        {
            // The worker is looked up by the model's Id, because models and workers share that
            // key.
            worker = _automationWorkers[model.Id];
            return true;
        }

        return false;
    }

    /// <summary>
    /// The value is read only while CreateWorkers is still going through its slow list; after
    /// loading finishes, setting it has no effect. A later call replaces an earlier request that
    /// has not been used yet.
    /// </summary>
    public void PrioritiseLoadingOfAutomation(Guid priorityGuid)
    {
        _prioritizedAutomationToLoadNext = priorityGuid;
    }

    /// <summary>
    /// The model is checked against all registered models, its stored history is wiped, and only
    /// then is a worker created. This is the entry point for new models, while file loading calls
    /// CreateAutomationWorker directly so history is kept.
    /// </summary>
    public async Task<AutomationWorker> CreateAndInitializeAutomationWorker(AutomationModel model)
    {
        ThrowExceptionIfInstancesAreInUseAlready(model);
        ClearModelHistory(model);

        return await CreateAutomationWorker(model);
    }

    /// <summary>
    /// Throws if the automation Id, or any condition, action or notification model, is already
    /// registered, whether as the same instance or as a different instance with the same Id. The
    /// instance check runs before the Id check so the message says which case applies. Each check
    /// scans every registered model.
    /// </summary>
    private void ThrowExceptionIfInstancesAreInUseAlready(AutomationModel model)
    {
        if (_automationModels.ContainsKey(model.Id))
        {
            if (_automationModels.TryGetValue(model.Id, out var existingModel) && existingModel == model)
            {
                throw new Exception("The instance of the automation model class is already in use. Consider requesting a close of the current revision and creating a new model from that");
            }
            else
            {
                throw new Exception("The ID associated with this automation model is already associated with a model that is currently in use. If you tried to clone the model, consider rather creating a new one");
            }
        }
        
        foreach (var item in model.ConditionModels)
        {
            if (_automationModels.Any(x => x.Value.ConditionModels.Contains(item)))
            {
                throw new Exception("The instance of the condition model class is already in use. Consider requesting a close of the current revision and creating a new model from that");
            }
            else if(_automationModels.Any(x => x.Value.ConditionModels.Any(m => m.Id == item.Id)))
            {
                throw new Exception("The ID associated with this condition model is already associated with a condition model that is currently in use. If you tried to clone the model, consider rather creating a new one");
            }
        }
        
        foreach (var item in model.ActionsModels)
        {
            if (_automationModels.Any(x => x.Value.ActionsModels.Contains(item)))
            {
                throw new Exception("The instance of the action model class is already in use. Consider requesting a close of the current revision and creating a new model from that");
            }
            else if(_automationModels.Any(x => x.Value.ActionsModels.Any(m => m.Id == item.Id)))
            {
                throw new Exception("The ID associated with this action model is already associated with a condition model that is currently in use. If you tried to clone the model, consider rather creating a new one");
            }
        }
        
        foreach (var item in model.NotificationModels)
        {
            if (_automationModels.Any(x => x.Value.NotificationModels.Contains(item)))
            {
                throw new Exception("The instance of the notification model class is already in use. Consider requesting a close of the current revision and creating a new model from that");
            }
            else if(_automationModels.Any(x => x.Value.NotificationModels.Any(m => m.Id == item.Id)))
            {
                throw new Exception("The ID associated with this notification model is already associated with a condition model that is currently in use. If you tried to clone the model, consider rather creating a new one");
            }
        }
    }

    /// <summary>
    /// The model is added before the worker is built. TryAdd leaves an existing entry with the same
    /// Id in place, and the same is true for the worker dictionary. The overview, in contrast, is
    /// always overwritten, so the save loop sees the automation on its next pass.
    /// </summary>
    private async Task<AutomationWorker> CreateAutomationWorker(AutomationModel model)
    {
        _automationModels.TryAdd(model.Id, model);
        AutomationWorker worker = await AutomationWorker.CreateWorker(
            model,
            ConditionWorkerFactory.Instance,
            ActionWorkerFactory.Instance,
            _automationServicePackage,
            _sWTelegramBot);

        worker.AutomationReadyStateChanged += Worker_AutomationReadyStateChanged;
        worker.ConditionsMetStateChanged += Worker_ConditionsMetStateChanged;
        worker.AutomationUpdated += WorkerOnAutomationUpdated;
        _automationWorkers.TryAdd(model.Id, worker);

        var overview = new AutomationModelOverview(model.Id, model.Name, model.Description, worker.GetState(), model.LastExecutionUtc, model.LastFileWriteUtc, model.LastFileWriteUtc, model.LastExecutionUtc, model.ExpireyDateUtc, model.LastActionStateChangedUtc);
        _automationModelOverviews[model.Id] = overview;

        // Listeners get a detailed Added change first, then the plain marker that the worker list
        // changed.
        await NotifyAutomationAddUpdateRemoveChanged(model.Id, model, AutomationChangeType.Added);
        await EnqueueAllAutomationWorkerAddedOrRemovedSubscribers();

        return worker;
    }

    /// <summary>
    /// Wipes stored history from a model before it is reused: earlier revisions, condition
    /// snapshots, action execution times, action results and each notification's last send time.
    /// </summary>
    private static void ClearModelHistory(AutomationModel model)
    {
        // Remove previous declined revisions, no need to store those
        model.HistoricalRevisions.Clear();

        model.ConditionModels.ForEach(x => x.ConditionStateSnapshots.Clear());
        model.ActionsExecutionTimesUtc.Clear();
        model.ActionsModels.ForEach(x => x.ActionResults.Clear());
        model.NotificationModels.ForEach(x => x.LastNotificationSendTimeUtc = null);
    }

    /// <summary>
    /// If a worker is registered, it is disabled, disposed and announced as Removed. The model and
    /// overview entries are removed in every case. With the overview gone, the save loop's next
    /// cleanup deletes the automation's JSON and log files.
    /// </summary>
    public async Task StopAndRemoveAutomation(AutomationModel automationModel)
    {
        if (_automationWorkers.TryRemove(automationModel.Id, out AutomationWorker? worker))
        {
            await worker.DisableAutomation();
            worker.Dispose();
            await NotifyAutomationAddUpdateRemoveChanged(automationModel.Id, automationModel, AutomationChangeType.Removed);
        }

        _automationModels.TryRemove(automationModel.Id, out _);
        _automationModelOverviews.TryRemove(automationModel.Id, out var _);
        await EnqueueAllAutomationWorkerAddedOrRemovedSubscribers();
    }

    /// <summary>
    /// Returns false, together with a message for the user, when any of the given keys is needed by
    /// a worker that is currently Monitoring; keys are matched by UniqueId. Workers in other states
    /// do not block the unload.
    /// </summary>
    public bool CanUnloadOrReloadKeysBecauseOfRunningAutomations(List<ApiKeyDTO> keys, out string message)
    {
        message = "";

        List<ApiKeyDTO> keysNecessaryForRunningAutomations = [];
        IEnumerable<AutomationWorker> workers = from item in _automationWorkers where item.Value.GetState() == AutomationState.Monitoring select item.Value;
        foreach (AutomationWorker? worker in workers)
        {
            List<ApiKeyDTO> automationKeys = worker.GetNecessaryAccounts();

            // The added entries come from the caller's own list. A key needed by two automations
            // is therefore added twice as the same instance, and Distinct below reduces it to one.
            keysNecessaryForRunningAutomations.AddRange(keys.Where(x => automationKeys.Any(y => y.UniqueId == x.UniqueId)));
        }

        if (!keysNecessaryForRunningAutomations.Any())
        {
            return true;
        }

        var removeDuplicates = keysNecessaryForRunningAutomations.Distinct().ToList();
        // For example, one blocked key gives a single sentence naming that account, while two or
        // more give a heading followed by one "Exchange - Account." line for each key. Both forms
        // end with the same advice.
        if (removeDuplicates.Count() == 1)
        {
            var key = removeDuplicates.First();
            message = $"The account {key.AccountName} on {key.ExchangeName} has an automation linked.{Environment.NewLine}";
        }
        else
        {
            message = "The following accounts have automation that rely on the account being loaded: " + Environment.NewLine + Environment.NewLine;
            foreach (ApiKeyDTO? key in removeDuplicates)
            {
                message += key.ExchangeName + " - " + key.AccountName + "." + Environment.NewLine;
            }
        }

        message += Environment.NewLine + "An automation needs its account to remain loaded in order to trade. Please stop all automations that are running on an account before unloading/reloading the account.";
        return false;
    }

    /// <summary>
    /// Returns the first worker whose live start-algo actions hold a result for this algo's Guid,
    /// or null. Unlike TryGetAutomationWorkerFromAlgoGuid, it does not search historical revisions.
    /// GetAlgoInfo is called again for every result it compares.
    /// </summary>
    public AutomationWorker? FindAutomationWorkerBasedOnAction(ISessionAlgo algo)
    {
        foreach (var worker in AutomationsWorkers)
        {
            foreach (var actionWorker in worker.GetActionWorkers())
            {
                if (actionWorker is StartAlgoActionWorker algoActionWorker)
                {
                    foreach (var result in algoActionWorker.StartAlgoActionModel.StartAlgoActionResults)
                    {
                        if (result.Key == algo.GetAlgoInfo().AlgoGuid)
                        {
                            return worker;
                        }
                    }
                }
            }
        }

        return null;
    }

    public bool TryGetAutomationWorker(Guid automationId, [NotNullWhen(true)] out IAutomationWorker? worker)
    {
        if (_automationWorkers.TryGetValue(automationId, out var outWorker))
        {
            worker = outWorker;
            return true;
        }

        worker = null;
        return false;
    }

    public Task<List<IAutomationWorker>> GetAutomationWorkers()
    {
        // Both getters wrap a snapshot list in a task that has already completed, so awaiting them
        // never waits.
        return Task.FromResult(_automationWorkers.Select(x => x.Value).Cast<IAutomationWorker>().ToList());
    }

    public Task<List<AutomationModelOverview>> GetAutomationOverviews()
    {
        return Task.FromResult(_automationModelOverviews.Select(x => x.Value).ToList());
    }

    /// <summary>
    /// Condition models are built asynchronously because they may need an instrument lookup.
    /// Actions and notifications are mapped directly. Any failure, including a duplicate Id or an
    /// unknown parameter type, is shown to the user through the UI logger and then rethrown.
    /// </summary>
    public async Task<IAutomationWorker?> CreateAutomation(AutomationParameters parameters)
    {
        try
        {
            var model = new AutomationModel(parameters);

            model.ConditionModels.AddRange(await CreateConditionModels(parameters.ConditionParameters));
            model.ActionsModels.AddRange(CreateActionModels(parameters.ActionParameters));
            model.NotificationModels.AddRange(CreateNotificationModels(parameters.NotificationParameters));

            return await CreateAndInitializeAutomationWorker(model);
        }
        catch (Exception e)
        {
            await GlobalServices.Logger.Error_UI(e);
            throw;
        }
    }

    /// <summary>
    /// Builds a candidate revision the same way UpdateAutomation does, but only asks the worker to
    /// validate it. An unknown Id throws here, while UpdateAutomation ignores it.
    /// </summary>
    public async Task<AutomationRevisionValidationResult> ValidateParameters(Guid automationId, AutomationParameters parameters)
    {
        if (_automationWorkers.TryGetValue(automationId, out var worker))
        {
            AutomationModelRevision newRevision = new()
            {
                Parameters = parameters
            };

            newRevision.ConditionModels.AddRange(await CreateConditionModels(parameters.ConditionParameters));
            newRevision.ActionsModels.AddRange(CreateActionModels(parameters.ActionParameters));
            newRevision.NotificationModels.AddRange(CreateNotificationModels(parameters.NotificationParameters));

            return await worker.ValidateRevision(newRevision);
        }

        throw new Exception($"Automation {automationId} not found");
    }

    /// <summary>
    /// An unknown automation Id is ignored. Errors from building the condition models, such as an
    /// instrument that cannot be found, are passed on to the caller before the worker is touched.
    /// </summary>
    public async Task UpdateAutomation(Guid automationId, AutomationParameters parameters)
    {
        if (_automationWorkers.TryGetValue(automationId, out var worker))
        {
            AutomationModelRevision newRevision = new()
            {
                Parameters = parameters
            };

            newRevision.ConditionModels.AddRange(await CreateConditionModels(parameters.ConditionParameters));
            newRevision.ActionsModels.AddRange(CreateActionModels(parameters.ActionParameters));
            newRevision.NotificationModels.AddRange(CreateNotificationModels(parameters.NotificationParameters));

            await worker.UpdateAutomationModelToNewRevision(newRevision);
        }
    }

    public async Task LoadRequiredAccounts(Guid automationId)
    {
        if (_automationWorkers.TryGetValue(automationId, out var worker))
        {
            // Distinct removes repeated key entries before the accounts are loaded.
            await _automationServicePackage.SubWay.LoadKeys(worker.GetNecessaryAccounts().Distinct().ToList());
        }
    }

    /// <summary>
    /// Does the same as StopAndRemoveAutomation but works from an Id alone, so the Removed change
    /// is sent with a null model.
    /// </summary>
    public async Task TryStopAndRemoveAutomation(Guid automationId)
    {
        if (_automationWorkers.TryRemove(automationId, out var worker))
        {
            await worker.DisableAutomation();
            worker.Dispose();
            await NotifyAutomationAddUpdateRemoveChanged(automationId, null, AutomationChangeType.Removed);
        }

        _automationModels.TryRemove(automationId, out _);
        _automationModelOverviews.TryRemove(automationId, out _);
        await EnqueueAllAutomationWorkerAddedOrRemovedSubscribers();
    }

    public async Task DisableAutomation(Guid automationId)
    {
        if (_automationWorkers.TryGetValue(automationId, out var worker))
        {
            await worker.DisableAutomation();
        }
    }

    /// <summary>
    /// Good to have around if someone is stuck. Forces the actions to run and completes the automation
    /// </summary>
    public async Task ForceRunActions(Guid automationId, bool markAsCompleted = false)
    {
        // An unknown Id does nothing. markAsCompleted is passed straight to the worker.
        if (_automationWorkers.TryGetValue(automationId, out var worker))
        {
            await worker.ForceRunActions(markAsCompleted);
        }
    }

    public async Task<bool> StartAutomation(Guid automationId)
    {
        try
        {
            // Returns false for an unknown Id, and also when starting throws; in that case the
            // exception is logged globally and not passed on.
            if (_automationWorkers.TryGetValue(automationId, out var worker))
            {
                return await worker.StartAutomationProcesses();
            }
        }
        catch (Exception e)
        {
            await GlobalServices.Logger.Error(e);
        }

        return false;
    }

    public List<ApiKeyDTO> GetNecessaryAccounts(Guid automationId)
    {
        if (_automationWorkers.TryGetValue(automationId, out var worker))
        {
            // An unknown Id gives an empty list, not null.
            return worker.GetNecessaryAccounts();
        }

        return new List<ApiKeyDTO>();
    }

    public async Task<bool> SendLogs(Guid id, string? userExplanation = null)
    {
        // Only automations with a registered model can send logs. A missing signed-in user or a
        // lack of matching files throws, because both checks sit outside the try below. Any
        // failure after that is logged and gives false.
        if (_automationModels.TryGetValue(id, out AutomationModel? automationModel))
        {
            var user = _automationServicePackage.CredentialsManager.SignedInUser ?? throw new Exception("No user is signed in, cannot send logs.");

            // Two files to send: the json file and the log file.
            if (!GetAutomationCacheAndLogFilePath(automationModel.Id, out List<string> filePaths))
            {
                throw new Exception("Could not find automation file.");
            }

            string subject = "Automation Issue Report";
            string emailBody = "Automation Name: " + automationModel.Name;
            if (!string.IsNullOrWhiteSpace(userExplanation))
            {
                emailBody += Environment.NewLine;
                emailBody += Environment.NewLine + "User Explanation:" + Environment.NewLine + userExplanation;
            }

            emailBody += Environment.NewLine;
            emailBody += Environment.NewLine + "Conditions:";
            foreach (var condition in automationModel.ConditionModels)
            {
                emailBody += Environment.NewLine + condition.GetShortMessage();
            }

            emailBody += Environment.NewLine;
            emailBody += Environment.NewLine + "Actions:";
            foreach (var action in automationModel.ActionsModels)
            {
                emailBody += Environment.NewLine + " - " + action.GetDisplayString();
            }

            emailBody += Environment.NewLine;
            emailBody += Environment.NewLine + "Notifications:";
            foreach (var notification in automationModel.NotificationModels)
            {
                emailBody += Environment.NewLine + " - " + notification.GetDisplayString();
            }

            emailBody += Environment.NewLine;

            // The zip is placed next to the automations folder, not inside it, so the save loop's
            // cleanup never sees it.
            string zipFilePath = $"{FilePathService.GetAutomationsFolder()}.zip";

            // Create a directory to store copies of the files
            string newFolder = Path.Combine(FilePathService.GetAutomationsFolder(), "TempCompression");

            // The temporary folder sits inside the automations folder, but it is a subfolder, so
            // the save loop's top-level file listing leaves it alone.
            try
            {
                Directory.CreateDirectory(newFolder);
                List<string> filesToCompress = new();
                // A file that fails to copy is logged and left out, so the zip may contain fewer
                // files than were found.
                foreach (var filePath in filePaths)
                {
                    try
                    {
                        // Copy all the logs/cache files into a temp folder subset
                        var destinationFile = Path.Combine(newFolder, Path.GetFileName(filePath));
                        File.Copy(filePath, destinationFile, true);

                        // Add the copied file to the list for compression
                        filesToCompress.Add(destinationFile);
                    }
                    catch (Exception e)
                    {
                        await _automationServicePackage.Logger.Error(e);
                    }
                }

                // Compress the copied files
                CompressionUtilities.CompressToZipFile(zipFilePath, filesToCompress);

                // LogsLastSent is updated only after the email call returns. If sending throws,
                // the catch logs it and the stamp is not changed.
                await _automationServicePackage.EmailService.SendLogs(user.Email, subject, emailBody, true, zipFilePath);

                // Update the engine settings with the current timestamp
                var engineSettings = _automationServicePackage.EngineSettingsService.GetEngineSettingsClone();
                engineSettings.LogsLastSent = SWDateTime.UTCNow;
                _automationServicePackage.EngineSettingsService.UpdateTo(engineSettings);

                return true;
            }
            catch (Exception ex)
            {
                await _automationServicePackage.Logger.Error(ex);
            }
            finally
            {
                // Clean up the temporary zip file and folder
                if (File.Exists(zipFilePath))
                {
                    // Both the zip and the temporary folder are deleted whether sending succeeded
                    // or failed.
                    File.Delete(zipFilePath);
                }

                if (Directory.Exists(newFolder))
                {
                    Directory.Delete(newFolder, true);
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Conditions are built one at a time in the order given, so the model keeps the caller's
    /// order.
    /// </summary>
    private async Task<List<ConditionModelBase>> CreateConditionModels(List<IConditionParameters> parameters)
    {
        var models = new List<ConditionModelBase>();
        foreach (var condition in parameters)
        {
            models.Add(await CreateConditionModel(condition));
        }

        return models;
    }

    /// <summary>
    /// Time parameters need no instrument. Parameters deriving from
    /// PriceOverTimeConditionParameterBase look up their instrument and throw if it is not found.
    /// Any other type throws "Could not get instrument." before the switch is reached, so the
    /// switch's NotSupported branch applies only to unrecognised types with that base.
    /// </summary>
    internal async Task<ConditionModelBase> CreateConditionModel(IConditionParameters condition)
    {
        if (condition is TimeConditionParameters timeParameters)
        {
            return new TimeBasedConditionModel { Parameters = timeParameters };
        }

        SWInstrumentDTO? instrument = null;
        if (condition is PriceOverTimeConditionParameterBase o3t)
        {
            var bob = await _automationServicePackage.SubWay.GetBob(o3t.ExchangeName, o3t.Site);
            bob.TryGetSWInstrument(o3t.SymbolSW, out instrument);

            if (instrument == null)
            {
                throw new Exception($"Could not get instrument {o3t.ExchangeName} - {o3t.SymbolSW}.");
            }
        }

        if (instrument == null)
        {
            throw new Exception("Could not get instrument.");
        }

        return condition switch
        {
            LastPriceConditionParameters lastPriceOver5Min => new LastPriceBasedConditionModel
            {
                LastPriceParameters = lastPriceOver5Min,
                Instrument = instrument
            },
            BBOPriceConditionParameters bboParameters => new BBOBasedConditionModel()
            {
                BBOPriceParameters = bboParameters,
                Instrument = instrument
            },
            SweepPriceConditionParameters sweepParameters => new SweepPriceConditionModel()
            {
                SweepPriceParameters = sweepParameters,
                Instrument = instrument
            },
            _ => throw new NotSupportedException($"Unknown condition type {condition.GetType()}")
        };
    }

    private List<ActionModelBase> CreateActionModels(List<IActionParameters> parameters)
    {
        var actions = new List<ActionModelBase>();
        foreach (var action in parameters)
        {
            actions.Add(CreateActionModel(action));
        }

        return actions;
    }

    /// <summary>
    /// Each parameter type maps to exactly one model type. An unrecognised type throws
    /// NotSupportedException, which ends creation of the whole automation.
    /// </summary>
    internal ActionModelBase CreateActionModel(IActionParameters action)
    {
        return action switch
        {
            StartAlgoActionParameters algoParameters => new StartAlgoActionModel()
            {
                Parameters = algoParameters
            },
            PlaceOrderActionParameters placeOrderParameters => new PlaceOrderActionModel()
            {
                Parameters = placeOrderParameters
            },
            _ => throw new NotSupportedException($"Unknown action type {action.GetType()}")
        };
    }

    private List<NotificationModelBase> CreateNotificationModels(List<INotificationParameters> parameters)
    {
        var notifications = new List<NotificationModelBase>();
        foreach (var notification in parameters)
        {
            notifications.Add(CreateNotificationModel(notification));
        }

        return notifications;
    }

    /// <summary>
    /// Works the same way as the action mapping: three recognised notification parameter types, and
    /// any other throws NotSupportedException.
    /// </summary>
    internal NotificationModelBase CreateNotificationModel(INotificationParameters notification)
    {
        return notification switch
        {
            ToastNotificationParameters toastParameters => new ToastNotificationModel()
            {
                Parameters = toastParameters
            },
            TelegramNotificationParameters telegramParameters => new TelegramNotificationModel()
            {
                Parameters = telegramParameters
            },
            WebhookNotificationParameters webhookParameters => new WebhookNotificationModel()
            {
                Parameters = webhookParameters
            },
            _ => throw new NotSupportedException($"Unknown notification type {notification.GetType()}")
        };
    }

    /// <summary>
    /// A null target gives an empty list. Otherwise the add/update/remove subscribers are copied
    /// into a new set and passed to the shared helper with the target class.
    /// </summary>
    public List<SWSubscription> GetSWSubscriptions(object? invocationTargetClass)
    {
        List<SWSubscription> swSubscriptions = [];
        if (invocationTargetClass == null)
        {
            return swSubscriptions;
        }

        if (!AutomationsAddUpdateRemoveSubscribers.IsEmpty)
        {
            ConcurrentHashSet<Func<AutomationAddedOrRemoved, Task>> subscribers = new(AutomationsAddUpdateRemoveSubscribers);
            swSubscriptions.AddRange(ExchangeUtils.GetBasicSWSubscriptions(SWChannel.AutomationAddUpdateRemove.ToString(), subscribers, invocationTargetClass));
        }

        return swSubscriptions;
    }

    /// <summary>
    /// When sending logs, we need to get the file paths for the automation cache and log files.
    /// </summary>
    /// <remarks>
    /// Explaination. Automation Files will be saved in multiple files.
    /// For an automation with the following GUID: d860c212-1432-4291-81a0-372411f20beb
    /// The automations folder should contain a log and a cache file
    ///     - New Automation-d860c212-1432-4291-81a0-372411f20beb.log
    ///     - New Automation-d860c212-1432-4291-81a0-372411f20beb.json
    /// This methods purpose is to return those two files so they can be sent onto the user.
    /// </remarks>
    public static bool GetAutomationCacheAndLogFilePath(Guid automationId, out List<string> filePaths)
    {
        // Returns every top-level file whose full path contains the automation Guid. Because file
        // names are built from the same default Guid text, this normally finds the .json and .log
        // files. The result is false when the folder is missing or nothing matches.
        filePaths = new();

        string automationGuid = automationId.ToString();
        string automationFolderPath = FilePathService.GetAutomationsFolder();
        if (!Directory.Exists(automationFolderPath))
        {
            return false;
        }

        var possiblePaths = Directory.GetFiles(automationFolderPath).Where(x => x.Contains(automationGuid)).ToList();

        if (possiblePaths.Count == 0)
        {
            return false;
        }

        foreach (string path in possiblePaths)
        {
            // Each file is checked again before it is added, because the save loop may delete
            // files between the listing and this check.
            if (File.Exists(path))
            {
                filePaths.Add(path);
            }
        }

        return filePaths.Any();
    }
}
