using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Conditions;
using MITEVEX.Models.EngineModels.Automations.Notifications.Events;

namespace MITEVEX.Engine.Automations.Conditions
{
    /// <summary>
    /// What the automation's readers see of one condition worker.
    /// </summary>
    public interface IConditionWorker
    {
        ConditionModelBase ConditionModelBase { get; }
        bool? ConditionIsMet { get; }
        bool IsMonitoring { get; }
        bool Initialized { get; }
        object? LastValue { get; }
        IReadOnlyList<ConditionStateSnapshot> Snapshots { get; }
    }

    /// <summary>
    /// The condition worker as its automation worker drives it: its lifecycle and events.
    /// </summary>
    public interface IInternalConditionWorker : IConditionWorker
    {
        event EventHandler ConditionFired;
        event EventHandler ConditionIsMetStateChanged;
        event EventHandler<AutomationLogItemAddedEventArgs<AutomationConditionLogItem>>? LogItemAdded;
        event EventHandler<ConditionStateSnapshotAddedEventArgs>? SnapshotAdded;

        Task Initialize(AutomationModel model);
        Task StartConditionProcess();
        Task ShutdownCondition();
        IEnumerable<ApiKeyDTO> GetNecessaryAccounts();
    }
}
