/*
 * Provides the shared lifecycle of an automation action worker. Subclasses supply the accounts
 * they need, the actual run step and their own shutdown, while the base class checks readiness,
 * writes log entries and passes changes on to buffered subscribers. RunAction first calls
 * GetAutomationNotReadyReason, which matches each needed account against the exchanges loaded in
 * SubWay, and it calls RunAction_Internal only when that check finds no issue. Subscribers are
 * kept in dictionaries keyed by a fresh Guid. A ready-state change pushes an empty marker to them,
 * and EnqueuAllRunActionResult pushes the current ActionModel. A reflection-based JSON converter
 * reads and writes the worker's public instance properties.
 */
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using MessagePack;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Services;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Notifications.Events;
using MITEVEX.Models.EngineModels.Automations.Actions;
using MITEVEX.Models.Enums;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;

namespace MITEVEX.Engine.Automations.Actions;

/// <summary>
/// Serialization of every derived worker goes through BaseActionWorkerConverter, which works from
/// the runtime type.
/// </summary>
[JsonConverter(typeof(BaseActionWorkerConverter))]
public abstract class BaseActionWorker : IActionWorker
{
    #region Properties

    /// <summary>
    /// Logger instance of the base class. This is set in the constructor.
    /// </summary>
    protected IFilePerProcessLogger<AutomationLogItemBase> Logger { get; }

    public ActionModelBase ActionModel
    {
        get; private set;
    }
    

    protected AutomationServicePackage AutomationServicePackage{ get;  }

    #endregion

    #region Events

    /// <summary>
    /// Raised by AddLogEntry after the item has gone to Logger. ShutdownWorker clears it.
    /// </summary>
    internal event EventHandler<AutomationLogItemAddedEventArgs<AutomationActionLogItem>> LogItemAdded;

    #endregion

    #region Members

    #region Buffers

    /// <summary>
    /// The caller supplies these buffers. Each receives only an empty marker when the ready state
    /// changes.
    /// </summary>
    private readonly SWConcDictionary<Guid, SWSingleActionBuffer<EmptyBufferType>>
        _automationActionReadyStateChangedSubscribers = new();

    /// <summary>
    /// SubscribeToRunActionResultChange creates these buffers here around a callback. Both
    /// dictionaries hand removed buffers to BufferManager for disposal.
    /// </summary>
    private readonly SWConcDictionary<Guid, SWSingleActionBuffer<ActionModelBase>>
        _automationRunActionResultSubscribers = new();
    #endregion

    #endregion

    #region Constructor

    protected BaseActionWorker(IFilePerProcessLogger<AutomationLogItemBase> logger,
        ActionModelBase actionModel, AutomationServicePackage automationServicePackage)
    {
        Logger = logger;
        ActionModel = actionModel;
        AutomationServicePackage = automationServicePackage;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Responsible for calling Interface method.
    /// </summary>
    /// <returns>true if success else false</returns>
    public async Task<bool> RunAction(AutomationModel model)
    {
        // Exceptions from either the readiness check or the subclass run are caught below and
        // reported as false.
        try
        {
            var automationNotReadyReason = GetAutomationNotReadyReason();
            // Any entry at all blocks the run, including one whose key is None.
            if (automationNotReadyReason.Any())
            {
                // The reason keys are joined by commas. For example, two accounts give
                // "NeededAccountNotLoaded,NeededAccountLoading".
                AddLogEntry($"Cannot start action for the following reason(s): " +
                            $"{String.Join(",", automationNotReadyReason.Select(x => x.Key.ToString()))}", AutomationLogLevel.Error);
                return false;
            }

            return await RunAction_Internal(model);
        }
        catch (Exception ex)
        {
            // Failures go to the service package logger, not to the per-process Logger, and the
            // caller only sees false.
            await AutomationServicePackage.Logger.Error(ex, nameof(RunAction));
            return false;
        }
    }
    
    /// <summary>
    /// Subclass hook for the real work. It is reached only after the readiness check passes.
    /// </summary>
    protected abstract Task<bool> RunAction_Internal(AutomationModel model);

    public abstract IEnumerable<ApiKeyDTO> GetNecessaryAccounts();

    public abstract Task Initialize();

    public abstract Task ShutdownWorkerInternal();

    public Task ShutdownWorker()
    {
        // This entry is written while LogItemAdded still has its listeners, so they receive the
        // shutdown message.
        AddLogEntry($"Shutting down {ActionModel.ActionType}ActionWorker", feedbackLevel: AutomationLogLevel.Info);

        // Handlers are dropped before the subclass shutdown runs, so later events no longer reach
        // earlier listeners.
        ReadyStateChanged = null;
        LogItemAdded = null;
        return ShutdownWorkerInternal();
    }

    /// <summary>
    /// Expects exactly one loaded exchange per needed account, matched by UniqueId. The checks run
    /// in this order: not loaded, then Error, then not Done. Example: with two accounts, one
    /// missing and one still loading, the result is NeededAccountNotLoaded and
    /// NeededAccountLoading. An empty list means ready.
    /// </summary>
    public virtual List<KeyValuePair<AutomationNotReadyReason, object>> GetAutomationNotReadyReason()
    {
        
        var readyIssues = new List<KeyValuePair<AutomationNotReadyReason, object>>();
        
        var necessaryAccounts = GetNecessaryAccounts();
        var loadedExchanges = AutomationServicePackage.SubWay.GetLoadedSWExchanges();
        foreach (var necessaryAccount in necessaryAccounts)
        {
            var exchange = loadedExchanges.Where(y => y.SWExchangeInfo.KeyDTO.UniqueId == necessaryAccount.UniqueId).ToList();
            
            // A duplicate match throws instead of picking one. When this runs through RunAction,
            // the exception becomes a false result.
            if(exchange.Count > 1)
                throw new Exception("Multiple exchanges found for the same account. This should not happen.");
                
            if (exchange.Count == 0)
            {
                readyIssues.Add(new KeyValuePair<AutomationNotReadyReason, object>(
                    AutomationNotReadyReason.NeededAccountNotLoaded, necessaryAccount));
                continue;
            }

            var readyExchange = exchange.First();
            if (readyExchange.SWExchangeInfo.LoadingStatus is SWExchangeLoadingStatus.Error)
            {
                readyIssues.Add(new KeyValuePair<AutomationNotReadyReason, object>(
                    AutomationNotReadyReason.NeededAccountLoadError, necessaryAccount));
                continue;
            }

            // Any status other than Done or Error is reported as still loading.
            if (readyExchange.SWExchangeInfo.LoadingStatus != SWExchangeLoadingStatus.Done)
            {
                readyIssues.Add(new KeyValuePair<AutomationNotReadyReason, object>(
                    AutomationNotReadyReason.NeededAccountLoading, necessaryAccount));
                continue;
            } 
        }

        return readyIssues;
    }

    protected void UpdateIsReadyToRunAction()
    {
        // All on an empty list is true, so no issues means ready.
        IsReadyToRunAction = GetAutomationNotReadyReason().All(x => x.Key == AutomationNotReadyReason.None);
    }

    internal event EventHandler ReadyStateChanged;

    /// <summary>
    /// Event handlers run first, then each non-null subscriber buffer gets the empty marker.
    /// </summary>
    protected void RaiseOnReadyStateChanged()
    {
        ReadyStateChanged?.Invoke(this, EventArgs.Empty);
        EnqueuAllAutomationActionReadyStateChangedSubscribers();
    }
    
    public abstract bool IsReadyToRunAction { get; protected set; }

    protected void AddLogEntry(string message, AutomationLogLevel feedbackLevel)
    {
        // The item is tagged with ActionModel.Id, and its log level is mapped to the logger's own
        // level.
        var item = new AutomationActionLogItem(message, feedbackLevel, ActionModel.Id);
        
        Logger.LogItem(item, AutomationStaticHelper.GetLoggerLevel(item.LogLevel));
        
        LogItemAdded?.Invoke(this, new AutomationLogItemAddedEventArgs<AutomationActionLogItem>(item));
    }
    #endregion

    #region Buffer

    public Guid SubscribeToAutomationActionReadyStateChanged(SWSingleActionBuffer<EmptyBufferType> buffer)
    {
        var id = Guid.NewGuid();
        // A fresh Guid is the key, and the caller needs it later to unsubscribe.
        var result = _automationActionReadyStateChangedSubscribers.TryAdd(id, buffer);
        if(result == false)
            throw new SWException("Subscription to AutomationActionReadyStateChangedSubscribers unsuccessful.");
        
        return id;
    }

    public bool UnSubscribeToAutomationActionReadyStateChanged(Guid bufferId)
    {
        // Returns false for an unknown id. The buffer is disposed only if it was actually removed.
        var result = _automationActionReadyStateChangedSubscribers.TryRemove(bufferId, out var removedBuffer);
        if (result && removedBuffer != null)
        {
            AutomationServicePackage.BufferManager.DisposeOfBuffer(removedBuffer);
        }

        return result;
    }

    private async Task EnqueuAllAutomationActionReadyStateChangedSubscribers()
    {
        foreach (var subscriber in _automationActionReadyStateChangedSubscribers)
        {
            if (subscriber.Value != null)
            {
                await subscriber.Value.Enqueue(EmptyBufferType.Empty);
            }
        }
    }
    
    
    public Guid SubscribeToRunActionResultChange(Func<ActionModelBase, Task> callback)
    {
        // The buffer is built by BufferManager around the caller's callback and labelled for the
        // run-result channel.
        var buffer = 
            AutomationServicePackage.BufferManager.CreateAllItemsBuffer<ActionModelBase>(callback, $"Automations|swAutomationActionLabel|RunActionResultChange");

        var id = Guid.NewGuid(); 
        var result = _automationRunActionResultSubscribers.TryAdd(id, buffer);
        if(result == false)
            throw new SWException("Subscription to SubscribeToRunActionResultChange unsuccessful.");
        
        return id;
    }

    public bool UnSubscribeToRunActionResultChange(Guid bufferId)
    {
        var result = _automationRunActionResultSubscribers.TryRemove(bufferId, out var removedBuffer);
        if (result && removedBuffer != null)
        {
            AutomationServicePackage.BufferManager.DisposeOfBuffer(removedBuffer);
        }

        return result;
    }

    /// <summary>
    /// Every buffer receives the same ActionModel reference, so subscribers see the model's current
    /// state rather than a separate copy.
    /// </summary>
    protected async Task EnqueuAllRunActionResult()
    {
        foreach (var subscriber in _automationRunActionResultSubscribers)
        {
            if (subscriber.Value != null)
            {
                await subscriber.Value.Enqueue(ActionModel);
            }
        }
    }
    
    #endregion
}


public class BaseActionWorkerConverter : JsonConverter<BaseActionWorker>
{
    public override BaseActionWorker Read(
        ref Utf8JsonReader reader,
        Type typeToConvert,
        JsonSerializerOptions options)
    {
        // The whole JSON object is parsed first, so properties can be looked up by name.
        var jsonObject = JsonDocument.ParseValue(ref reader).RootElement;

        // Activator.CreateInstance needs a public parameterless constructor on typeToConvert.
        // Without one, it throws before the null check.
        var instance = Activator.CreateInstance(typeToConvert) as BaseActionWorker;
        if (instance == null)
            throw new InvalidOperationException("Unable to create instance of type.");

        // Only public instance properties whose exact name appears in the JSON are deserialized,
        // using the same options. Any others keep their defaults.
        foreach (var prop in typeToConvert.GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            if (jsonObject.TryGetProperty(prop.Name, out var jsonValue))
            {
                var propType = prop.PropertyType;
                var value = JsonSerializer.Deserialize(jsonValue.GetRawText(), propType, options);
                prop.SetValue(instance, value);
            }
        }

        return instance;
    }

    public override void Write(
        Utf8JsonWriter writer,
        BaseActionWorker value,
        JsonSerializerOptions options)
    {
        // Using the runtime type means that public properties declared by subclasses are also
        // written.
        var type = value.GetType();

        writer.WriteStartObject();
        foreach (var prop in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            // Every readable public instance property is written through SWSerializer with its
            // declared type.
            if (prop.CanRead)
            {
                var propValue = prop.GetValue(value);
                writer.WritePropertyName(prop.Name);
                SWSerializer.Serialize(writer, propValue, prop.PropertyType, options);
            }
        }
        writer.WriteEndObject();
    }
}
