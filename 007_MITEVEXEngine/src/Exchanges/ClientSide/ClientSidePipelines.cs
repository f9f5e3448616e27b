using MITEVEX.Models.DTO.Algo.Bots;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;

namespace MITEVEX.Engine.Exchanges.ClientSide
{
    /// <summary>
    /// Receives one account's private data as the server pushes it over the client-side socket.
    /// </summary>
    public interface IClientSidePrivatePipeline
    {
        Task HandleBalances(List<SWBalanceDTO> balances);
        Task HandlePositions(List<SWPositionAPIDTO> positions);
        Task HandleOrders(List<SWOrderAPIDTO> orders);
        Task HandleFills(List<SWFillAPIDTO> fills);
        Task HandleReconFeedback(ReconTriesExceeded reconTriesExceeded);
        Task HandleAccountInstruments(AccountInstrumentsNotification ain);
        Task HandleRateLimits(List<RateLimitSnapshotDTO> rateLimits);
    }

    /// <summary>
    /// Receives one algo's updates as the server pushes them.
    /// </summary>
    public interface IClientSideAlgoPipeline<TFeedback>
    {
        Task HandleAlgoFeedback(TFeedback feedback);
        Task HandleAlgoInfo(AlgoInfoDTO info);
        Task HandleAlgoLogs(AlgoLogEntryDTO logs);
        Task HandleAlgoOrderPlacementFeedback(AlgoOrderPlacementFeedback feedback);
        Task HandleAlgoOrders(AlgoOrders orders);
    }

    /// <summary>
    /// Receives one bot's updates as the server pushes them.
    /// </summary>
    public interface IClientSideBotPipeline
    {
        Task HandleBotLogs(BotLogEntryDTO logs);
        Task HandleBotInfo(BotInfoDTO info);
        Task HandleBotFeedback(BotFeedbackDTO feedback);
        Task HandleBotOrderPlacementFeedback(BotTradeFeedbackDTO feedback);
        Task HandleBotOrders(BotOrdersDTO orders);
        Task HandleBotFeedbackSnapshots(BotFeedbackDTO feedback);
        Task HandleSpreadOrderbookSnapshots(MITEVEX.Models.EngineModels.Algos.Bots.SpreadOrderbookSnapshot snapshot);
        Task HandleSpreaderBotCandles(SpreadCandleDTOExtended candle);
    }
}
