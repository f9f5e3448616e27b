using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.Automations;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.SimExchange;
using MITEVEX.Engine.Logging;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Conditions;
using MITEVEX.Models.EngineModels.Automations.Notifications;
using MITEVEX.Models.EngineModels.Automations.Conditions.CreationParameters;
using MITEVEX.Models.Logging;
using MITEVEX.Utilities.Buffers;
using Sandwich.Tests.Utilities;
using MITEVEX.WebService.Models;
using Xunit;

namespace Sandwich.Tests.Automations;

public class AutomationTests
{
    [Fact]
    public async Task A_time_trigger_runs_the_automation_at_its_time_and_not_before()
    {
        var engine = TestEngine.Services;
        var manager = engine.GetRequiredService<AutomationManager>();
        var conditionTime = DateTime.UtcNow.AddSeconds(5);

        var worker = (AutomationWorker)await manager.CreateAutomation(new AutomationParameters
        {
            Name = "time trigger",
            Repetition = AutomationRepetition.OnceOnly,
            ConditionParameters = [new TimeConditionParameters { ConditionTimeUtc = conditionTime }]
        });
        Assert.True(await manager.StartAutomation(worker.AutomationModel.Id));
        Assert.Empty(worker.AutomationModel.ActionsExecutionTimesUtc);

        Assert.True(await TestEngine.WaitUntil(() => worker.AutomationModel.ActionsExecutionTimesUtc.Count > 0));
        Assert.True(worker.AutomationModel.ActionsExecutionTimesUtc.Keys.Single() >= conditionTime);
        Assert.Equal(AutomationState.Completed, worker.GetState());
    }

    [Fact]
    public async Task A_price_trigger_runs_the_automation_once_when_the_price_crosses_its_target()
    {
        var engine = TestEngine.Services;
        var manager = engine.GetRequiredService<AutomationManager>();
        var bob = (SimExchangeBob)await engine.GetRequiredService<SubWay>().GetBob(ExchangeName.SimExchange, ExchangeSite.Live);
        Assert.True(await TestEngine.WaitUntil(() => bob.GetSWInstruments().Any(i => i.SymbolExchange == "BTCUSDT"), 60));
        var instrument = bob.GetSWInstruments().First(i => i.SymbolExchange == "BTCUSDT" && i.ExchangeInstrumentKind == ExchangeInstrumentKind.Swap);
        // The simulated market trades far below this target, so only the trades sent here cross it.
        Task Trade(decimal price) => bob.OnTrade(new SimExchangeMarketTrade { Symbol = "BTCUSDT", Price = price, Quantity = 1m, Timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() });

        var worker = (AutomationWorker)await manager.CreateAutomation(new AutomationParameters
        {
            Name = "price trigger",
            Repetition = AutomationRepetition.OnceOnly,
            ConditionParameters = [new LastPriceConditionParameters
            {
                ExchangeName = ExchangeName.SimExchange,
                Site = ExchangeSite.Live,
                SymbolSW = instrument.SymbolSW,
                PriceBasedConditionOperator = PriceBasedConditionOperators.GreaterThanOrEqualToTargetPrice,
                TargetPrice = 10_000_000m
            }]
        });
        Assert.True(await manager.StartAutomation(worker.AutomationModel.Id));
        var condition = worker.GetConditionWorkers().Single();

        await Trade(9_000_000m);
        await Trade(11_000_000m);
        Assert.True(await TestEngine.WaitUntil(() => worker.AutomationModel.ActionsExecutionTimesUtc.Count > 0));
        // The condition takes the trades in order: firing at 11,000,000 shows the 9,000,000 one before it did not fire.
        Assert.Equal(11_000_000m, worker.AutomationModel.Parameters[$"[@{condition.ConditionModelBase.Name}]"]);
        await Trade(12_000_000m);
        await Task.Delay(500);
        Assert.Single(worker.AutomationModel.ActionsExecutionTimesUtc);
        Assert.NotNull(condition.ConditionModelBase.LastConditionMetTimeUtc);
    }

    private static async Task<(SimExchangeBob Bob, string SymbolSW)> SimBtcPerp()
    {
        var bob = (SimExchangeBob)await TestEngine.Services.GetRequiredService<SubWay>().GetBob(ExchangeName.SimExchange, ExchangeSite.Live);
        Assert.True(await TestEngine.WaitUntil(() => bob.GetSWInstruments().Any(i => i.SymbolExchange == "BTCUSDT"), 60));
        return (bob, bob.GetSWInstruments().First(i => i.SymbolExchange == "BTCUSDT" && i.ExchangeInstrumentKind == ExchangeInstrumentKind.Swap).SymbolSW);
    }

    [Fact]
    public async Task A_best_bid_trigger_subscribes_to_the_bbo_and_fires_on_the_bid()
    {
        var manager = TestEngine.Services.GetRequiredService<AutomationManager>();
        var (bob, symbolSW) = await SimBtcPerp();

        var worker = (AutomationWorker)await manager.CreateAutomation(new AutomationParameters
        {
            Name = "bid trigger",
            Repetition = AutomationRepetition.OnceOnly,
            ConditionParameters = [new BBOPriceConditionParameters
            {
                BBOSide = BBOSide.BestBid,
                ExchangeName = ExchangeName.SimExchange,
                Site = ExchangeSite.Live,
                SymbolSW = symbolSW,
                PriceBasedConditionOperator = PriceBasedConditionOperators.GreaterThanOrEqualToTargetPrice,
                TargetPrice = 10_000_000m
            }]
        });
        Assert.True(await manager.StartAutomation(worker.AutomationModel.Id));
        var condition = worker.GetConditionWorkers().Single();

        // Sent again until it fires, as the simulated market's own best bid and offer may replace it before it is read.
        var bbo = new SimExchangeBBO { Symbol = "BTCUSDT", BestBidPrice = 11_000_000m, BestBidQuantity = 1m, BestAskPrice = 11_000_001m, BestAskQuantity = 1m };
        Assert.True(await TestEngine.WaitUntil(() => { _ = bob.OnBBO(bbo); return worker.AutomationModel.ActionsExecutionTimesUtc.Count > 0; }));
        Assert.Equal(11_000_000m, worker.AutomationModel.Parameters[$"[@{condition.ConditionModelBase.Name}]"]);
    }

    [Fact]
    public async Task A_sweep_price_trigger_compares_the_estimated_fill_price_with_its_target()
    {
        var manager = TestEngine.Services.GetRequiredService<AutomationManager>();
        var (bob, symbolSW) = await SimBtcPerp();

        var worker = (AutomationWorker)await manager.CreateAutomation(new AutomationParameters
        {
            Name = "sweep trigger",
            Repetition = AutomationRepetition.OnceOnly,
            ConditionParameters = [new SweepPriceConditionParameters
            {
                Side = MITEVEX.Models.EngineModels.BuySell.Buy,
                Quantity = 2m,
                ExchangeName = ExchangeName.SimExchange,
                Site = ExchangeSite.Live,
                SymbolSW = symbolSW,
                PriceBasedConditionOperator = PriceBasedConditionOperators.LessThanOrEqualToTargetPrice,
                TargetPrice = 1_000m
            }]
        });
        Assert.True(await manager.StartAutomation(worker.AutomationModel.Id));
        var condition = worker.GetConditionWorkers().Single();
        try
        {
            // Buying 2 costs 2,001 on average here, and more in the simulated market's own books: above the 1,000 target, which the quantity 2 is below.
            await bob.HandleFullOrderBookSnapshot(new SimExchangeOrderBookSnapshot { Symbol = "BTCUSDT", Bids = [new() { Price = 1_999m, Quantity = 5m }], Offers = [new() { Price = 2_000m, Quantity = 1m }, new() { Price = 2_002m, Quantity = 5m }] });
            Assert.True(await TestEngine.WaitUntil(() => condition.LastValue != null));
            Assert.False(condition.ConditionIsMet);
        }
        finally
        {
            // Still monitoring, as its target is never met: the main window's closing would ask about it.
            await manager.StopAndRemoveAutomation(worker.AutomationModel);
        }
    }

    [Fact]
    public async Task A_toast_notification_records_when_it_was_sent()
    {
        var logger = new TestLogger();
        var userInterface = new MITEVEX.Engine.UserInterface.EngineRequiredUserInterface(logger);
        userInterface.SetEngineRequiredUserInterface(new MITEVEX.Engine.UserInterface.AlgoTestingUserInterface(logger));
        var bufferManager = TestEngine.Services.GetRequiredService<IBufferManager>();
        var services = new MITEVEX.Engine.ServicePackages.AutomationServicePackage(logger, null, null, null, null, null, bufferManager, null, userInterface, null, null, null, null);
        var notification = new ToastNotificationModel { Parameters = new MITEVEX.Models.EngineModels.Automations.Notifications.CreationParameters.ToastNotificationParameters { ToastMessage = "it fired" } };
        using var automationLogger = new AutomationLogger(TempLogName("toast"), bufferManager, logger);

        await new MITEVEX.Engine.Automations.Notifications.ToastNotificationWorker(automationLogger, notification, services).Notify(new AutomationModel(new AutomationParameters { Name = "toast" }));

        Assert.NotNull(notification.LastNotificationSendTimeUtc);
    }

    [Fact]
    public async Task An_automation_saved_by_the_old_version_converts_to_the_current_model()
    {
        var manager = TestEngine.Services.GetRequiredService<AutomationManager>();
        // The shape the old version wrote, with the type discriminators pointed at the Old types.
        var json = """
            {"ID":"6f1c2a4e-0000-4000-8000-000000000001","Name":"legacy","CurrentRevision":{"Repetition":0,"Description":"old one",
             "ConditionModels":[{"$type":"MITEVEX.Engine.Automations.Old.TimeBasedConditionModel, MITEVEX.Engine","ConditionTimeUtc":"2030-01-02T03:04:05Z"}],
             "ActionsModels":[],
             "NotificationModels":[{"NotificationModelType":"Telegram","Message":"it fired"}]}}
            """;
        var oldModel = SWSerializer.Deserialize<MITEVEX.Engine.Automations.Old.AutomationModel>(json);

        var model = await MITEVEX.Engine.Automations.Old.ConversionHelper.ConvertToNewModel(manager, oldModel);

        Assert.Equal("legacy", model.Name);
        Assert.Equal("old one", model.Description);
        var condition = Assert.IsType<TimeBasedConditionModel>(Assert.Single(model.ConditionModels));
        Assert.Equal(new DateTime(2030, 1, 2, 3, 4, 5, DateTimeKind.Utc), condition.Parameters.ConditionTimeUtc.ToUniversalTime());
        var notification = Assert.IsType<TelegramNotificationModel>(Assert.Single(model.NotificationModels));
        Assert.Equal("it fired", notification.Parameters.Message);
    }

    [Fact]
    public async Task An_old_place_order_action_keeps_its_history_and_converts_to_one_action()
    {
        var manager = TestEngine.Services.GetRequiredService<AutomationManager>();
        var json = """
            {"ID":"6f1c2a4e-0000-4000-8000-000000000002","Name":"legacy order","CurrentRevision":{"Repetition":0,
             "ConditionModels":[],
             "ActionsModels":[{"ActionModelType":1,"PlaceOrderActionResults":[{"ResultCreated":"2024-05-06T07:08:09Z","Success":true}]}],
             "NotificationModels":[]}}
            """;
        var oldModel = SWSerializer.Deserialize<MITEVEX.Engine.Automations.Old.AutomationModel>(json);
        Assert.Single(Assert.Single(oldModel.CurrentRevision.ActionsModels).ActionResults);

        var model = await MITEVEX.Engine.Automations.Old.ConversionHelper.ConvertToNewModel(manager, oldModel);

        Assert.Single(model.CurrentRevision.Parameters.ActionParameters);
        Assert.Single(model.CurrentRevision.ActionsModels);
    }

    /// <summary>A rooted name keeps the log out of the automations folder, which the manager's save loop cleans.</summary>
    private static string TempLogName(string prefix) => Path.Combine(Path.GetTempPath(), $"{prefix}-{Guid.NewGuid():N}");

    private static async Task<AutomationLogger> LogOneLine(string name, string message)
    {
        var logger = new AutomationLogger(name, TestEngine.Services.GetRequiredService<IBufferManager>(), new TestLogger());
        await logger.LogItem(new AutomationWorkerLogItem(message, AutomationLogLevel.Info, Guid.NewGuid()), LoggerLevel.Info);
        var path = name + ".log";
        // The file may hold a byte order mark only, so the wait is for the message's last part.
        Assert.True(await TestEngine.WaitUntil(() => logger.WriteSafeReadAllLines(path).Any(l => l.Contains(message.Split('\r').Last())), 5));
        return logger;
    }

    [Fact]
    public async Task An_automation_log_opened_again_after_its_logger_was_disposed_still_writes_to_its_file()
    {
        var name = TempLogName("reopened");
        new AutomationLogger(name, TestEngine.Services.GetRequiredService<IBufferManager>(), new TestLogger()).Dispose();

        using var logger = await LogOneLine(name, "after the restart");
    }

    [Fact]
    public async Task An_automation_log_message_with_a_bare_carriage_return_reads_back_as_one_item()
    {
        using var logger = await LogOneLine(TempLogName("cr"), "first\rsecond");

        Assert.Single(await logger.GetFullLogHistory());
    }

    private class FragmentedClient : System.Net.WebSockets.WebSocket
    {
        private readonly Queue<string> _fragments = new(["abc", "def"]);
        public override System.Net.WebSockets.WebSocketCloseStatus? CloseStatus => null;
        public override string CloseStatusDescription => null;
        public override System.Net.WebSockets.WebSocketState State => _fragments.Count > 0 ? System.Net.WebSockets.WebSocketState.Open : System.Net.WebSockets.WebSocketState.Closed;
        public override string SubProtocol => null;
        public override void Abort() { }
        public override Task CloseAsync(System.Net.WebSockets.WebSocketCloseStatus s, string d, CancellationToken t) => Task.CompletedTask;
        public override Task CloseOutputAsync(System.Net.WebSockets.WebSocketCloseStatus s, string d, CancellationToken t) => Task.CompletedTask;
        public override void Dispose() { }
        public override Task SendAsync(ArraySegment<byte> b, System.Net.WebSockets.WebSocketMessageType m, bool end, CancellationToken t) => Task.CompletedTask;
        public override Task<System.Net.WebSockets.WebSocketReceiveResult> ReceiveAsync(ArraySegment<byte> buffer, CancellationToken t)
        {
            var bytes = System.Text.Encoding.UTF8.GetBytes(_fragments.Dequeue());
            Array.Copy(bytes, 0, buffer.Array, buffer.Offset, bytes.Length);
            return Task.FromResult(new System.Net.WebSockets.WebSocketReceiveResult(bytes.Length, System.Net.WebSockets.WebSocketMessageType.Text, _fragments.Count == 0));
        }
    }

    private class ListeningSocket(System.Net.WebSockets.WebSocket client, MITEVEX.Engine.ServicePackages.BaseServicesPackage services)
        : MITEVEX.Engine.NewDelhi.EngineSideModels.EngineSideSocketBase(client, false, services, null)
    {
        public readonly TaskCompletionSource<string> Received = new();
        protected override Task OnSocketMessage(string message) { Received.TrySetResult(message); return Task.CompletedTask; }
    }

    [Fact]
    public async Task An_engine_side_socket_reads_a_message_sent_in_short_fragments_whole()
    {
        var logger = new TestLogger();
        using var socket = new ListeningSocket(new FragmentedClient(), new(logger, null, new MITEVEX.Utilities.Buffers.BufferManager(logger)));

        await socket.StartListening();

        Assert.Same(socket.Received.Task, await Task.WhenAny(socket.Received.Task, Task.Delay(5000)));
        Assert.Equal("abcdef", socket.Received.Task.Result);
    }

    private class AutomationSocket(MITEVEX.Engine.ServicePackages.BaseServicesPackage services, AutomationManager manager)
        : MITEVEX.Engine.NewDelhi.EngineSideModels.EngineSideAutomationSocket(new FragmentedClient(), services, null, manager)
    {
        public Task Receive(string message) => OnSocketMessage(message);
    }

    [Fact]
    public async Task An_automation_socket_drops_its_automation_list_subscription_when_disposed()
    {
        var manager = TestEngine.Services.GetRequiredService<AutomationManager>();
        var logger = new TestLogger();
        var socket = new AutomationSocket(new(logger, null, new MITEVEX.Utilities.Buffers.BufferManager(logger)), manager);
        var subscriber = typeof(MITEVEX.Engine.NewDelhi.EngineSideModels.EngineSideAutomationSocket)
            .GetField("_automationManagerSubscriptionManager", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(socket);
        await socket.Receive(SWSerializer.Serialize(new MITEVEX.Engine.NewDelhi.SWAutomationSocketMessage
        {
            MessageId = 1,
            SubscriptionRequest = new MITEVEX.Engine.NewDelhi.SubscriptionRequest { Subscribe = true, Channel = "AutomationAddUpdateRemove" }
        }));
        Assert.Single(manager.GetSWSubscriptions(subscriber));

        socket.Dispose();

        Assert.True(await TestEngine.WaitUntil(() => manager.GetSWSubscriptions(subscriber).Count == 0, 5));
    }
}

