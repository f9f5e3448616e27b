using MITEVEX.Engine.Algos.Execution.Models;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.WebService.Models;

namespace Sandwich.PortfolioManager.Forms.Algos
{
    public partial class DOM_Algos
    {
        /// <summary>
        /// The rest of the simulated algo of Sim_Init: it answers from the values its Set_ methods
        /// wrote, places nothing and sends nothing.
        /// </summary>
        private partial class Sim_SessionAlgo
        {
            public Type GetParamType() => typeof(ExecutionAlgoParameters);
            public Type GetFeedbackType() => typeof(ExecutionAlgoFeedbackDTO);
            public Type GetExpectationsType() => typeof(AlgoExpectations);
            public Guid GetAlgoGuid() => _algoInfoBase.AlgoGuid;
            public ExecutionAlgoParameters GetParamsBase() => _paramsBase;
            public AlgoExpectations GetAlgoExpectationsBase() => null;
            public IReadOnlyList<ExecutionAlgoFeedbackDTO> GetFeedbackSnapshotBases() => new List<ExecutionAlgoFeedbackDTO> { _feedbackBase };
            public IReadOnlyList<string> GetClientOrderIds() => _orders.KeysList;
            public IReadOnlyList<string> GetExchangeOrderIds() => new List<string>();
            public List<AlgoLogEntryDTO> GetRecentAlgoLogs() => new List<AlgoLogEntryDTO>();
            public bool ManagesClientOrderId(string clientOrderId) => _orders.ContainsKey(clientOrderId);
            public Task<List<AlgoLogEntryDTO>> GetAllLogEntriesFromFile() => Task.FromResult(new List<AlgoLogEntryDTO>());

            public AlgoInfoDTO GetAlgoInfo()
            {
                _algoInfoBase.AlgoName = _executionAlgoName;
                _algoInfoBase.ExchangeName = _exchangeName;
                _algoInfoBase.AccountName = _paramsBase.ApiKeyDTO.AccountName;
                _algoInfoBase.SymbolExchange = _paramsBase.AccountInstrument.SymbolExchange;
                _algoInfoBase.State = _state;
                _algoInfoBase.HadUnfilledOrders = _hasUnfilledOrders;
                return _algoInfoBase.GetDTO();
            }

            public ExecutionAlgoFeedbackDTO GetFeedbackBase() => _feedbackBase;
            public string GetSerialisedAlgoToPersist() => string.Empty;
            public AlgoOverview GetAlgoOverviewExHash() => new AlgoOverview(this);
            public bool HasUnfilledOrders() => _hasUnfilledOrders;
            public bool Completed() => _state is AlgorithmState.FinishedRunning;
            public List<SWOrderDTO> GetActiveOrders() => GetOrders().Where(x => x.OrderState is not (OrderState.Filled or OrderState.Cancelled or OrderState.Rejected or OrderState.Closed)).ToList();
            public List<SWTradeDTO> GetSWTradesInTheFirstTwoMinutesFromStartTime() => new List<SWTradeDTO>();
            public void SetDisplayState(AlgorithmDisplayState state) => _algoInfoBase.DisplayState = state;
            public HashSet<AlgorithmState> GetPermissibleHaltAndSweepStates() => new HashSet<AlgorithmState> { AlgorithmState.Running };
            public List<SWSubscription> GetSWSubscriptions() => new List<SWSubscription>();
            public List<SWSubscription> GetSWSubscriptions(object invocationTargetClass) => new List<SWSubscription>();
            public Task<AlgoCreationFeedback> Create(ExecutionAlgoParameters prms, OrderCreationSource creationSource) => Task.FromResult<AlgoCreationFeedback>(null);
            public Task Start() { _state = AlgorithmState.Running; return Task.CompletedTask; }
            public Task Stop(AlgorithmStopReason stopReason) { _state = AlgorithmState.Stopped; return Task.CompletedTask; }
            public Task<AlgoInfoDTO> CancelAllOpenOrdersForAlgoInTerminalStateAndReturnAlgoInfo() { _hasUnfilledOrders = false; return Task.FromResult(GetAlgoInfo()); }
            public Task AcknowledgeFailedAlgoOrders() => Task.CompletedTask;
            public Task<bool> SubscribeToLogNotifications(SWSubscribeType subscribe, Func<AlgoLogEntryDTO, Task> callback) => Task.FromResult(false);
            public Task<bool> SubscribeToInfoNotifications(SWSubscribeType subscribe, Func<AlgoInfoDTO, Task> callback) => Task.FromResult(false);
            public Task<bool> SubscribeToFeedbackNotifications(SWSubscribeType subscribe, Func<ExecutionAlgoFeedbackDTO, Task> callback) => Task.FromResult(false);
            public Task<bool> SubscribeToOrderDeltaNotifications(SWSubscribeType subscribe, Func<AlgoOrders, Task> callback) => Task.FromResult(false);
            public Task<bool> SubscribeToOrderPlacementFeedbackNotifications(SWSubscribeType subscribe, Func<AlgoOrderPlacementFeedback, Task> callback) => Task.FromResult(false);
            public Task<SendAlgoLogsFeedback> SendAlgoLogs(string? userExplanation = null) => Task.FromResult<SendAlgoLogsFeedback>(null);
            public void Dispose() { }
        }
    }
}
