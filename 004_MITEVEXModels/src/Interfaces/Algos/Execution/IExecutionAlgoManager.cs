/*
 * Declares the coordinator for execution algos in a session: synchronous subscriptions to algo
 * info, feedback, order placement and change notifications, lookup of live algos by Guid, a bulk
 * stop and a key-unload check, and async access to cached and archived algos.
 */
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;

namespace MITEVEX.Models.Interfaces.Algos.Execution;

public interface IExecutionAlgoManager
{
    public bool SubscribeToAlgoInfoNotifications(
        SWSubscribeType subscribe,
        Func<AlgoInfoDTO, Task> callback
    );

    public bool SubscribeToAlgoFeedbackNotifications(
        SWSubscribeType subscribe,
        Func<ExecutionAlgoFeedbackDTO, Task> callback
    );

    public bool SubscribeToAlgoTradeFeedbackNotifications(
        SWSubscribeType subscribe,
        Func<AlgoOrderPlacementFeedback, Task> callback
    );

    public bool SubscribeToAlgosChangedNotifications(
        SWSubscribeType subscribe,
        Func<AlgosChanged, Task> callback
    );

    #region Info
    public List<ISessionAlgo> GetSessionAlgos();
    public bool TryGetSessionAlgo(Guid id, out ISessionAlgo algo);
    #endregion

    #region Actions

    /// <summary>
    /// Returns Task&lt;bool&gt;, so the caller gets one success flag for the stop of all running
    /// algos.
    /// </summary>
    public Task<bool> StopAllRunningAlgosBecausePCWentToSleep();

    /// <summary>
    /// Checks a whole list of keys at once; the out message carries text alongside the yes-or-no
    /// answer.
    /// </summary>
    public bool CanUnloadOrReloadKeysBecauseOfRunningAlgos(
        List<ApiKeyDTO> keys,
        out string message
    );

    #endregion

    #region Persistence

    public Task<List<AlgoOverview>> GetAllCachedAlgos();

    public Task<List<AlgoOverview>> GetCachedHistoricalAlgos();

    public Task<ISessionAlgo> GetHistoricalAlgo(Guid algoGuid);

    public Task<bool> ArchiveAlgo(ISessionAlgo algo);

    public Task RemoveArchivedAlgoFromCache(Guid algoGuid);

    public Task SaveAlgoWithNotesChanges(Guid algoGuid, string newNote);

    #endregion
}
