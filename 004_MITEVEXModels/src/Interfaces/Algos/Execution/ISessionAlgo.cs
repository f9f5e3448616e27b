/*
 * Declares one execution algo within a session: runtime type discovery for its parameters,
 * feedback and expectations, access to its orders, ids, logs and fill price, serialisation for
 * persistence, lifecycle calls from Create through Stop, and async subscriptions to log, info,
 * feedback and order notifications. Disposal comes from IDisposable, and several getters return
 * read-only lists.
 */
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.Interfaces.Algos.Execution;

public interface ISessionAlgo : IDisposable
{
    #region Abstraction

    /// <summary>
    /// These three return System.Type values, so callers can reach the concrete parameter, feedback
    /// and expectation classes behind the base types returned below.
    /// </summary>
    public Type GetParamType();

    public Type GetFeedbackType();

    public Type GetExpectationsType();

    public Guid GetAlgoGuid();

    public ExecutionAlgoParameters GetParamsBase();

    public AlgoExpectations GetAlgoExpectationsBase();

    public IReadOnlyList<ExecutionAlgoFeedbackDTO> GetFeedbackSnapshotBases();

    public IReadOnlyList<string> GetClientOrderIds();

    public IReadOnlyList<string> GetExchangeOrderIds();

    public List<AlgoLogEntryDTO> GetRecentAlgoLogs();

    /// <summary>
    /// Lets callers test a client order id against this algo without scanning GetClientOrderIds
    /// themselves.
    /// </summary>
    public bool ManagesClientOrderId(string clientOrderId);

    public Task<List<AlgoLogEntryDTO>> GetAllLogEntriesFromFile();

    #endregion

    /// <summary>
    /// One stop shop for info requests around the -why-
    /// </summary>
    public AlgoInfoDTO GetAlgoInfo();

    public ExecutionAlgoFeedbackDTO GetFeedbackBase();

    public string GetSerialisedAlgoToPersist();

    public AlgoOverview GetAlgoOverviewExHash();

    #region Querying

    public bool WasLoadedFromCache();

    public bool HasUnfilledOrders();

    public bool Completed();

    public List<SWOrderDTO> GetOrders();

    public List<SWOrderDTO> GetActiveOrders();

    public decimal? GetFillPrice();

    public List<SWTradeDTO> GetSWTradesInTheFirstTwoMinutesFromStartTime();

    #endregion

    public void SetDisplayState(AlgorithmDisplayState state);

    public HashSet<AlgorithmState> GetPermissibleHaltAndSweepStates();

    #region Communication

    public List<SWSubscription> GetSWSubscriptions();

    /// <summary>
    /// Overload taking an invocation target object; the parameterless form takes no such argument.
    /// </summary>
    public List<SWSubscription> GetSWSubscriptions(object invocationTargetClass);

    #endregion

    #region Lifetime and Progress

    /// <summary>
    /// Returns AlgoCreationFeedback rather than a plain bool, so callers get a structured result
    /// from creation.
    /// </summary>
    public Task<AlgoCreationFeedback> Create(
        ExecutionAlgoParameters prms,
        OrderCreationSource creationSource
    );

    public Task Start();

    public Task Stop(AlgorithmStopReason stopReason);

    public Task<AlgoInfoDTO> CancelAllOpenOrdersForAlgoInTerminalStateAndReturnAlgoInfo();

    public Task AcknowledgeFailedAlgoOrders();

    #endregion

    #region Subscription

    /// <summary>
    /// These subscriptions return Task&lt;bool&gt;, unlike the manager's synchronous ones, so the
    /// subscribe or unsubscribe result has to be awaited.
    /// </summary>
    public Task<bool> SubscribeToLogNotifications(
        SWSubscribeType subscribe,
        Func<AlgoLogEntryDTO, Task> callback
    );

    public Task<bool> SubscribeToInfoNotifications(
        SWSubscribeType subscribe,
        Func<AlgoInfoDTO, Task> callback
    );

    public Task<bool> SubscribeToFeedbackNotifications(
        SWSubscribeType subscribe,
        Func<ExecutionAlgoFeedbackDTO, Task> callback
    );

    public Task<bool> SubscribeToOrderDeltaNotifications(
        SWSubscribeType subscribe,
        Func<AlgoOrders, Task> callback
    );

    public Task<bool> SubscribeToOrderPlacementFeedbackNotifications(
        SWSubscribeType subscribe,
        Func<AlgoOrderPlacementFeedback, Task> callback
    );

    /// <summary>
    /// userExplanation defaults to null, so callers may send logs without text.
    /// </summary>
    public Task<SendAlgoLogsFeedback> SendAlgoLogs(string? userExplanation = null);

    #endregion
}
