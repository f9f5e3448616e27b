using MITEVEX.Engine.Exchanges.ClientSide;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.DTO.Algo.Bots;
using MITEVEX.Models.DTO.Algo.Bots.Spreader;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Bots;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Algos.Bots.Spreader
{
    /// <summary>
    /// A spreader bot that runs on the server: commands go through the requestor, and the bot's
    /// updates come back over the bot socket.
    /// </summary>
    public class ClientSideSpreaderBot : SpreaderBot, IClientSideBotPipeline
    {
        private readonly NewDelhiHttpRequestor _newDelhiHttpRequestor;
        private readonly ClientSideBotBosSocket _botBosSocket;

        public ClientSideSpreaderBot(ILogger logger, IClock clock, BotServicePackage botServicePackage, NewDelhiHttpRequestor newDelhiHttpRequestor, ClientSideBotBosSocket botBosSocket, BotFather botFather)
            : base(logger, clock, botServicePackage, botFather)
        {
            _newDelhiHttpRequestor = newDelhiHttpRequestor;
            _botBosSocket = botBosSocket;
        }

        public Task Init() => _botBosSocket.Connect();

        public override async Task<BotCreationFeedback> Create(BotParametersDTO parameters, OrderCreationSource creationSource, bool addToSession = true)
        {
            try
            {
                var creationFeedback = await _newDelhiHttpRequestor.CreateBot((SpreaderBotParametersDTO)parameters);
                var botGuid = new Guid(creationFeedback.Guid);
                _botParameters = parameters;
                _botInfo.BotGuid = botGuid;
                _botFeedback.BotGuid = botGuid;
                _botInfo.CreationSource = creationSource;
                _botInfo.BotName = BotName.Spreader;
                _botInfo.State = BotState.Ready;
                _botInfo.CreatedUTC = _clock.UTCNow;

                _botBosSocket.RegisterClientSidePipeLine(botGuid.ToString(), this);
                await SubscribeToBotChannels(SWSubscribeType.Subscribe);
                if (addToSession)
                {
                    await _botFather.AddBotToSession(this);
                }
                await AddLogEntryAndNotify(_botInfo);
                return creationFeedback;
            }
            catch (Exception ex)
            {
                await HandleExceptionInMainCodePath(ex);
                return new BotCreationFeedback(ex);
            }
        }

        public override async Task<bool> StartMonitoringOnly()
        {
            bool started = await _newDelhiHttpRequestor.StartMonitoringBot(GetBotGuid());
            if (started)
            {
                _botInfo.State = BotState.Monitoring;
            }
            return started;
        }

        public override async Task<bool> StartRunning()
        {
            bool started = await _newDelhiHttpRequestor.StartRunningBot(GetBotGuid());
            if (started)
            {
                _botInfo.State = BotState.Running;
            }
            return started;
        }

        public override async Task<bool> Stop(BotStopReason stopReason)
        {
            bool stopped = await _newDelhiHttpRequestor.StopBot(GetBotGuid());
            if (stopped)
            {
                _botInfo.State = BotState.Stopped;
                _botInfo.BotStopReason = stopReason;
                await AddLogEntryAndNotify(stopReason);
            }
            return stopped;
        }

        private async Task SubscribeToBotChannels(SWSubscribeType subscribe)
        {
            var guid = GetBotGuid().ToString();
            foreach (var channel in new[] { SWChannel.BotLogs, SWChannel.BotInfo, SWChannel.BotFeedback, SWChannel.BotOrders, SWChannel.BotOrderPlacementFeedback, SWChannel.BotFeedbackSnapshots, SWChannel.SpreadOrderbookSnapshots, SWChannel.SpreaderBotCandles })
            {
                await _botBosSocket.SubscribeToChannel(subscribe, guid, channel);
            }
        }

        Task IClientSideBotPipeline.HandleBotLogs(BotLogEntryDTO logs) => _botLogNotificationBuffer.Enqueue(logs);

        Task IClientSideBotPipeline.HandleBotInfo(BotInfoDTO info)
        {
            _botInfo.State = info.State;
            return _botInfoNotificationBuffer.Enqueue(info);
        }

        Task IClientSideBotPipeline.HandleBotFeedback(BotFeedbackDTO feedback) => _botFeedbackNotificationBuffer.Enqueue(feedback);

        Task IClientSideBotPipeline.HandleBotOrderPlacementFeedback(BotTradeFeedbackDTO feedback)
        {
            _botTradeFeedback.Enqueue(feedback);
            return _botTradeFeedbackNotificationBuffer.Enqueue(feedback);
        }

        Task IClientSideBotPipeline.HandleBotOrders(BotOrdersDTO orders) => _botOrderDeltaNotificationBuffer.Enqueue(orders);

        Task IClientSideBotPipeline.HandleBotFeedbackSnapshots(BotFeedbackDTO feedback) => _botFeedbackSnapshotNotificationBuffer.Enqueue(feedback);

        Task IClientSideBotPipeline.HandleSpreadOrderbookSnapshots(SpreadOrderbookSnapshot snapshot) => _spreadOrderbookSnapshotNotificationBuffer.Enqueue(snapshot);

        Task IClientSideBotPipeline.HandleSpreaderBotCandles(SpreadCandleDTOExtended candle) => _spreadCandleNotificationBuffer.Enqueue(candle);
    }
}
