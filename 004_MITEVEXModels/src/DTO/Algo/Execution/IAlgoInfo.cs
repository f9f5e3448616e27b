/*
 * Descriptive and lifecycle record for an execution algo: identity, source, exchange and symbol,
 * account, completion flags, timestamps, state and stop reason, snapshot limit, order ids and log
 * dispatch time.
 */
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.Algo.Execution;

public interface IAlgoInfo
{
    DateTime InfoDateTimeUTC { get; set; }
    Guid AlgoGuid { get; set; }
    OrderCreationSource CreationSource { get; set; }
    ExecutionAlgoName AlgoName { get; set; }
    string ApiKeyUniqueId { get; set; }
    ExchangeName ExchangeName { get; set; }
    ExchangeSite Site { get; set; }
    string SymbolSW { get; set; }
    string SymbolExchange { get; set; }
    string AccountName { get; set; }
    bool HadUnfilledOrders { get; set; }
    bool HadCompleted { get; set; }
    /// <summary>
    /// ConstructedUTC is always present, while the later created, started and ended times are
    /// nullable because an algo may not have reached those stages.
    /// </summary>
    DateTime ConstructedUTC{ get; set; }
    DateTime? CreatedUTC { get; set; }
    DateTime? StartedUTC { get; set; }
    DateTime? EndedUTC { get; set; }
    AlgorithmState State { get; set; }
    AlgorithmDisplayState DisplayState { get; set; }
    AlgorithmStopReason AlgoStopReason { get; set; }
    bool ComputerSettingsAllowSleepWhenAlgoStarted { get; set; }
    int MaxNumberOfItemsInFeedbackSnapshots { get; set; }
    /// <summary>
    /// Concurrent dictionary of order ids, string to string.
    /// </summary>
    SWConcDictionary<string, string> UniqueOrderIds { get; set; }
    DateTime? LogsSent { get; set; }
}
