/*
 * Declares the contract for one trading bot, identified by its Guid. It offers read-only snapshots
 * of the bot's info, parameters, orders, fills, feedback and logs. Lifecycle calls create the bot,
 * start it in monitoring-only or running mode, edit its parameters and stop it. Paired Subscribe
 * methods register or remove async callbacks, selected by an SWSubscribeType value.
 */
using MITEVEX.Models.DTO.Algo.Bots;
using MITEVEX.Models.DTO.Algo.Bots.Legs;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos;
using MITEVEX.Models.EngineModels.Algos.Bots;
using MITEVEX.Models.SubscriptionModels;

namespace MITEVEX.Models.Interfaces.Algos.Bots;

/// <summary>
/// Disposal is part of the contract, so any holder of a bot can release it through Dispose.
/// </summary>
public interface IBot : IDisposable
{
    public Guid GetBotGuid();

    public BotInfoDTO GetBotInfo();

    public BotParametersDTO GetParams();

    public bool IsInTerminalState();

    public BotOverviewDTO GetBotOverviewExHash();

    public BotOrdersDTO GetBotOrderSnapshots();

    public BotFillsDTO GetBotFillsSnapshot();

    public List<BotTradeFeedbackDTO> GetTradeFeedbacks();

    public List<BotLogEntryDTO> GetRecentBotLogEntries();

    public Task<List<BotLogEntryDTO>> GetAllLogEntriesFromFile();



    public Task WriteBotLogsToCSV();



    /// <summary>
    /// Returns a BotCreationFeedback rather than a bool; addToSession defaults to true when callers
    /// omit it.
    /// </summary>
    public Task<BotCreationFeedback> Create(BotParametersDTO prms, WebService.Models.OrderCreationSource creationSource, bool addToSession = true);

    public Task<bool> StartMonitoringOnly();

    public Task<bool> StartRunning();


    /// <summary>
    /// Edits answer with a list of ValidationFeedback rather than a single success flag.
    /// </summary>
    public Task<List<ValidationFeedback>> TryEditParams(BotParametersDTO prms);

    public Task<bool> Stop(BotStopReason stopReason);




    public List<SWSubscription> GetSWSubscriptions(object invocationTargetClass);

    /// <summary>
    /// Direction is not a separate argument; one signed decimal carries it together with the
    /// quantity.
    /// </summary>
    public Task PlaceManualMarketOrderOnBotLeg(Guid botLegGuid, decimal signedQuantityUserCurrency);


    /// <summary>
    /// These Subscribe methods each take an SWSubscribeType plus an async callback and report the
    /// outcome as a bool.
    /// </summary>
    public Task<bool> SubscribeToBotInfoNotifications(SWSubscribeType subscribe, Func<BotInfoDTO, Task> callback);

    /// <summary>
    /// Logs of all types (LoggerLevel.Algo and LoggerLevel.AlgoDebug)
    /// </summary>
    public Task<bool> SubscribeToLogNotifications(SWSubscribeType subscribe, Func<BotLogEntryDTO, Task> callback);

    public Task<bool> SubscribeToBotFeedbackSnapshot(SWSubscribeType subscribe, Func<BotFeedbackDTO, Task> callback);

    public Task<bool> SubscribeToBotLegInfoNotifications(SWSubscribeType subscribe, Func<BotLegInfoDTO, Task> callback);
    public Task<bool> SubscribeToBotFeedbackNotifications(SWSubscribeType subscribe, Func<BotFeedbackDTO, Task> callback);

    /// <summary>
    /// New trades for algorithmic trades (passthrough exchange trades)
    /// </summary>
    public Task<bool> SubscribeToBotTradeFeedback(SWSubscribeType subscribe, Func<BotTradeFeedbackDTO, Task> callback);

    public Task<bool> SubscribeToBotOrderDeltas(SWSubscribeType subscribe, Func<BotOrdersDTO, Task> callback);

    public Task<bool> SubscribeToBotFillDeltas(SWSubscribeType subscribe, Func<BotFillsDTO, Task> callback);

    public Task<bool> SubscribeToBotLegFeedbackNotifications(SWSubscribeType subscribe, Func<BotLegFeedbackDTO, Task> callback);
    public Task ClosePositionsAtMarket();
}
