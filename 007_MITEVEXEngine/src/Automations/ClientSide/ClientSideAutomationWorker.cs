/*
 * Represents one automation on the client side by its id. Queries for the latest model, logs,
 * not-ready reasons and revision validation are sent to the HTTP requestor with that id. Pushed
 * updates arrive through the Notify methods, which pass them on to the callbacks registered
 * through the matching Subscribe methods. Each kind of update keeps its own callback set, and the
 * worker registers itself with the shared socket when it is constructed.
 */
using ConcurrentCollections;
using MITEVEX.Engine.Exchanges.ClientSide;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.UpdateDTOs;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces.Automations;
using MITEVEX.Utilities;

namespace MITEVEX.Engine.Automations.ClientSide;

public class ClientSideAutomationWorker : IAutomationWorker
{
    private readonly Guid _automationId;
    private readonly ClientSideAutomationBosSocket _clientSideAutomationBosSocket;
    private readonly NewDelhiHttpRequestor _requestor;

    #region Subscribers

    //Logs
    private ConcurrentHashSet<Func<AutomationLogItemBase, Task>> _feedbackSubscribers = new();
    /// <summary>
    /// Each set compares delegates by equality, so subscribing the same delegate twice keeps a
    /// single entry and the second Add returns false.
    /// </summary>
    private ConcurrentHashSet<Func<ConditionUpdateDTO, Task>> _conditionUpdateSubscribers = new();
    private ConcurrentHashSet<Func<AutomationRevisionUpdateDTO, Task>> _automationRevisionUpdateSubscribers = new();
    private ConcurrentHashSet<Func<AutomationUpdateDTO, Task>> _automationUpdateSubscribers = new();

    private ConcurrentHashSet<Func<AutomationNotReadyReasonsDTO, Task>> _automationUpdateReadyStateChangedSubscribers =
        new();
    
    #endregion Subscribers


    public ClientSideAutomationWorker(Guid automationId, ClientSideAutomationBosSocket clientSideAutomationBosSocket,
        NewDelhiHttpRequestor newDelhiHttpRequestor)
    {
        _automationId = automationId;
        _clientSideAutomationBosSocket = clientSideAutomationBosSocket;
        _clientSideAutomationBosSocket.RegisterPipline(this);
        _requestor = newDelhiHttpRequestor;
    }

    #region Subscribe methods

    /// <summary>
    /// Here only UnSubscribe removes the callback, and every other value adds it. The other
    /// Subscribe methods do the reverse: they add only on Subscribe and remove otherwise. The
    /// returned bool says whether the set actually changed.
    /// </summary>
    public bool SubscribeToFeedback(SWSubscribeType subscribe, Func<AutomationLogItemBase, Task> callback)
        => subscribe switch
        {
            SWSubscribeType.UnSubscribe => _feedbackSubscribers.TryRemove(callback),
            _ => _feedbackSubscribers.Add(callback)
        };

    public async Task NotifyFeedback(AutomationLogItemBase e)
    {
        if (_feedbackSubscribers.Count == 0)
            return;

        foreach (var subscriber in _feedbackSubscribers)
        {
            try
            {
                // The callback's task is discarded rather than awaited, so callbacks run alongside
                // the loop. The catch below sees only exceptions thrown synchronously while the
                // callback starts. An exception raised inside an async callback stays in its
                // discarded task.
                _ = subscriber(e);
            }
            catch (Exception ex)
            {
                await GlobalServices.Logger.Error_UI(ex);
            }
        }
    }

    public bool SubscribeToConditionUpdate(SWSubscribeType subscribe, Func<ConditionUpdateDTO, Task> callback)
        => subscribe switch
        {
            SWSubscribeType.Subscribe => _conditionUpdateSubscribers.Add(callback),
            _ => _conditionUpdateSubscribers.TryRemove(callback)
        };

    public async Task NotifyConditionUpdate(ConditionUpdateDTO e)
    {
        if (_conditionUpdateSubscribers.Count == 0)
            return;

        foreach (var subscriber in _conditionUpdateSubscribers)
        {
            try
            {
                _ = subscriber(e);
            }
            catch (Exception ex)
            {
                await GlobalServices.Logger.Error_UI(ex);
            }
        }
    }

    public bool SubscribeToAutomationRevisionUpdate(SWSubscribeType subscribe,
        Func<AutomationRevisionUpdateDTO, Task> callback)
        => subscribe switch
        {
            SWSubscribeType.Subscribe => _automationRevisionUpdateSubscribers.Add(callback),
            _ => _automationRevisionUpdateSubscribers.TryRemove(callback)
        };

    /// <summary>
    /// Unlike the feedback and condition notifiers, this method has no empty check, but an empty
    /// set simply produces no iterations.
    /// </summary>
    public async Task NotifyAutomationRevisionUpdate(AutomationRevisionUpdateDTO e)
    {
        foreach (var subscriber in _automationRevisionUpdateSubscribers)
        {
            try
            {
                _ = subscriber(e);
            }
            catch (Exception ex)
            {
                await GlobalServices.Logger.Error_UI(ex);
            }
        }
    }

    public bool SubscribeToAutomationUpdate(SWSubscribeType subscribe, Func<AutomationUpdateDTO, Task> callback)
        => subscribe switch
        {
            SWSubscribeType.Subscribe => _automationUpdateSubscribers.Add(callback),
            _ => _automationUpdateSubscribers.TryRemove(callback)
        };

    public async Task NotifyAutomationUpdate(AutomationUpdateDTO e)
    {
        foreach (var subscriber in _automationUpdateSubscribers)
        {
            try
            {
                _ = subscriber(e);
            }
            catch (Exception ex)
            {
                await GlobalServices.Logger.Error_UI(ex);
            }
        }
    }

    public bool SubscribeToAutomationReadyStateChanged(SWSubscribeType subscribe,
        Func<AutomationNotReadyReasonsDTO, Task> callback)
        => subscribe switch
        {
            SWSubscribeType.Subscribe => _automationUpdateReadyStateChangedSubscribers.Add(callback),
            _ => _automationUpdateReadyStateChangedSubscribers.TryRemove(callback)
        };

    public async Task NotifyReadyStateChanged(AutomationNotReadyReasonsDTO e)
    {
        foreach (var subscriber in _automationUpdateReadyStateChangedSubscribers)
        {
            try
            {
                _ = subscriber(e);
            }
            catch (Exception ex)
            {
                await GlobalServices.Logger.Error_UI(ex);
            }
        }
    }

    #endregion Subscribe methods

    public Task<AutomationModel> GetLatestAutomationModel()
        => _requestor.GetLatestAutomationModel(_automationId);
    public Task<List<AutomationLogItemBase>> GetRecentLogs()
        => _requestor.GetAutomationLogs(_automationId, true);

    public Task<List<AutomationLogItemBase>> GetFullLogHistory()
        => _requestor.GetAutomationLogs(_automationId, false);

    public Task<List<KeyValuePair<AutomationNotReadyReason, object>>> GetAutomationNotReadyReason()
        => _requestor.GetAutomationNotReadyReason(_automationId);

    /// <summary>
    /// Validation happens in the requestor for this automation's id, because the worker holds no
    /// model state of its own.
    /// </summary>
    public Task<AutomationRevisionValidationResult>
        ValidateRevision(AutomationModelRevision newAutomationModelRevision)
        => _requestor.ValidateRevision(_automationId, newAutomationModelRevision);

    /// <summary>
    /// Starts the automation through the same requestor call as
    /// ClientSideAutomationManager.StartAutomation, bound to this worker's id.
    /// </summary>
    public Task<bool> StartAutomationProcesses()
        => _requestor.StartAutomationProcesses(_automationId);
}
