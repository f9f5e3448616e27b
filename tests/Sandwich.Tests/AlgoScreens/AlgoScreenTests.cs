using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Automations;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.EngineModels.Automations.Actions;
using MITEVEX.Models.EngineModels.Automations.Conditions;
using MITEVEX.Models.EngineModels.Automations.Conditions.CreationParameters;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Models.UIModels;
using MITEVEX.Utilities.Algos;
using MITEVEX.WebService.Models;
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.PortfolioManager.Forms.Algos;
using Sandwich.PortfolioManager.Forms.Algos.Charting;
using Sandwich.PortfolioManager.Forms.Automation;
using Sandwich.ServiceProviders;
using Sandwich.Tests.Automations;
using Sandwich.Tests.Utilities;
using Xunit;

namespace Sandwich.Tests.AlgoScreens;

/// <summary>
/// The algo and automation screens on the managers the program creates (WinFormsServiceProvider
/// over the engine's services).
/// </summary>
public class AlgoScreenTests
{
    private static readonly ApiKeyDTO _account = new() { ExchangeName = ExchangeName.SimExchange, Site = ExchangeSite.Test, UniqueId = "sim-test", AccountName = "sim" };

    private static readonly AccountInstrumentDTO _instrument = new()
    {
        ExchangeName = ExchangeName.SimExchange, ExchangeSite = ExchangeSite.Test, SymbolSW = "BTCUSDT", SymbolExchange = "BTCUSDT",
        BaseCurrency = "BTC", QuoteCurrency = "USDT", DefaultQuantityCurrencyType = CurrencyType.BaseCurrency,
        QuantityStepSize = 0.001m, PriceStepSize = 0.01m, MinQuantity = 0.001m, MaxQuantityLimit = 1000m, MaxQuantityMarket = 1000m,
        MarketOrdersSupported = true
    };

    private static async Task<(ISessionAlgo, ExecutionAlgoParameters)> CreateTwap()
    {
        var (instantiated, algo, prms) = await WinFormsServiceProvider.ExecutionAlgoHelper.InstantiateSessionAlgo(ExecutionAlgoName.TimeSlice, _account.UniqueId);
        Assert.True(instantiated);
        prms.ApiKeyDTO = _account;
        prms.AccountInstrument = _instrument;
        prms.SymbolSW = _instrument.SymbolSW;
        prms.OrderSide = OrderSide.Buy;
        var twap = (TimeSliceParams)prms;
        twap.TotalOrderQuantity = 10m;
        twap.IndividualOrderQuantity = 2m;
        twap.TotalTimeSpanInSeconds = 100;
        var creation = await algo.Create(prms, OrderCreationSource.AlgoManager);
        Assert.True(creation.Success, creation.ErrorMessage);
        return (algo, prms);
    }

    /// <summary>
    /// The Algo Manager opens at start, so the display list follows the program's manager before
    /// any algo is made.
    /// </summary>
    private static void OpenAlgoDisplayList() => Assert.NotNull(DOM_Algos.Instance);

    private static async Task ShowSummary(Form form, ucAlgoSummary summary)
    {
        summary.Dock = DockStyle.Fill;
        form.Controls.Add(summary);
        form.Show();
        await summary.UpdateAlgos(DOM_Algos.Instance.GetDisplayList());
    }

    [Fact]
    public async Task The_algo_manager_lists_an_algo_of_the_programs_manager_and_selecting_it_reports_its_guid()
    {
        TestEngine.InitializeProgramServices();
        OpenAlgoDisplayList();
        var (algo, _) = await CreateTwap();
        var guid = algo.GetAlgoGuid();
        Assert.True(await TestEngine.WaitUntil(() => DOM_Algos.Instance.GetDisplayList().Any(x => x.AlgoGuid == guid)));

        await UiThread.Run(async () =>
        {
            using var form = new Form();
            var summary = new ucAlgoSummary();
            var selected = Guid.Empty;
            summary.OnSelectionChanged += (s, e) => selected = e.AlgoGuid;
            await ShowSummary(form, summary);
            await summary.SelectAlgo(algo);

            Assert.Equal(guid, selected);
        });
    }

    [Fact]
    public async Task The_algo_manager_reports_a_selection_made_after_a_delete_press_released_outside_the_button()
    {
        TestEngine.InitializeProgramServices();
        var (first, _) = await CreateTwap();
        var (second, _) = await CreateTwap();
        var stopped = new DisplayAlgo(first);
        stopped.Info.State = AlgorithmState.Stopped;

        await UiThread.Run(async () =>
        {
            using var form = new Form { Width = 1400, Height = 600 };
            var summary = new ucAlgoSummary();
            var selected = Guid.Empty;
            summary.OnSelectionChanged += (s, e) => selected = e.AlgoGuid;
            summary.Dock = DockStyle.Fill;
            form.Controls.Add(summary);
            form.Show();
            await summary.UpdateAlgos(new List<DisplayAlgo> { stopped, new(second) });
            await summary.SelectAlgo(first);

            // Press the stopped algo's Delete button, then release the mouse beside the grid.
            var grid = (DataGridView)summary.Controls.Find("dgv", true).Single();
            var row = grid.SelectedRows[0].Index;
            var column = grid.Columns.Cast<DataGridViewColumn>().Single(x => x.DataPropertyName == "Button").Index;
            var bounds = (Rectangle)typeof(ucAlgoSummary).GetMethod("GetButtonBounds", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(summary, new object[] { row, column, grid.GetCellDisplayRectangle(column, row, false) });
            var mouse = new DataGridViewCellMouseEventArgs(column, row, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            Cursor.Position = grid.PointToScreen(new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2));
            typeof(ucAlgoSummary).GetMethod("Dgv_CellMouseDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(summary, new object[] { grid, mouse });
            Cursor.Position = grid.PointToScreen(new Point(bounds.X + bounds.Width / 2, grid.Height + 20));
            typeof(ucAlgoSummary).GetMethod("Dgv_CellMouseUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(summary, new object[] { grid, mouse });
            await summary.SelectAlgo(second);

            Assert.Equal(second.GetAlgoGuid(), selected);
        });
    }

    [Fact]
    public async Task An_algo_insight_table_shows_only_the_algo_it_was_given()
    {
        TestEngine.InitializeProgramServices();
        OpenAlgoDisplayList();
        var (first, _) = await CreateTwap();
        var (second, _) = await CreateTwap();
        Assert.True(await TestEngine.WaitUntil(() => DOM_Algos.Instance.GetDisplayList().Count(x => x.AlgoGuid == first.GetAlgoGuid() || x.AlgoGuid == second.GetAlgoGuid()) == 2));

        await UiThread.Run(async () =>
        {
            using var form = new Form();
            var summary = new ucAlgoSummary { SingleAlgoOnly = true };
            await ShowSummary(form, summary);
            await summary.SelectAlgo(second);

            var grid = (DataGridView)summary.Controls.Find("dgv", true).Single();
            Assert.Equal(second.GetAlgoGuid(), summary.AlgoGuid);
            Assert.Equal(1, grid.Rows.Count);
        });
    }

    [Fact]
    public async Task Switching_off_a_price_key_in_the_algo_metrics_switches_off_the_price_under_it()
    {
        TestEngine.InitializeProgramServices();
        var (algo, _) = await CreateTwap();

        await UiThread.Run(async () =>
        {
            using var metrics = new ucAlgoMetrics();
            await metrics.SelectAlgo(algo);
            var prices = (TableLayoutPanel)metrics.Controls.Find("tpnlPrices", true).Single();
            ((swHoverLabel)prices.GetControlFromPosition(0, 0)).Enabled = false;

            Assert.False(((swLabel)prices.GetControlFromPosition(0, 1)).Enabled);
        });
    }

    [Fact]
    public async Task The_sim_button_of_the_algo_manager_lists_its_sim_algos()
    {
        TestEngine.InitializeProgramServices();
        OpenAlgoDisplayList();
        DOM_Algos.Instance.Sim_Init(3);

        Assert.True(await TestEngine.WaitUntil(() => DOM_Algos.Instance.GetDisplayList().Count(x => x.Algo?.GetType().Name == "Sim_SessionAlgo") == 3));
    }

    private static async Task<ISessionAlgo> CreateLimitChase()
    {
        var (instantiated, chase, prms) = await WinFormsServiceProvider.ExecutionAlgoHelper.InstantiateSessionAlgo(ExecutionAlgoName.LimitChase, _account.UniqueId);
        Assert.True(instantiated);
        prms.ApiKeyDTO = _account;
        prms.AccountInstrument = _instrument;
        prms.SymbolSW = _instrument.SymbolSW;
        prms.OrderSide = OrderSide.Buy;
        var limitChase = (LimitChaseParams)prms;
        limitChase.TotalOrderQuantity = 10m;
        limitChase.MinOrderSize = 1m;
        limitChase.MaxOrderSize = 2m;
        limitChase.ChaseDistance = 0.01m;
        limitChase.TimeIntervalSeconds = 5;
        var creation = await chase.Create(prms, OrderCreationSource.AlgoManager);
        Assert.True(creation.Success, creation.ErrorMessage);
        return chase;
    }

    [Fact]
    public async Task The_algo_metrics_give_the_chart_row_and_active_orders_mode_back_to_a_twap_selected_after_a_limit_chase()
    {
        TestEngine.InitializeProgramServices();
        var (twap, _) = await CreateTwap();
        var chase = await CreateLimitChase();

        await UiThread.Run(async () =>
        {
            using var metrics = new ucAlgoMetrics();
            await metrics.SelectAlgo(chase);
            await metrics.SelectAlgo(twap);

            var rows = ((TableLayoutPanel)metrics.Controls.Find("tpnlMetrics", true).Single()).RowStyles;
            Assert.Equal(40F, rows[3].Height);
            Assert.True(((GeneralAlgoChart)metrics.Controls.Find("generalAlgoChart1", true).Single()).ShowActiveOrdersOnly);
        });
    }

    [Fact]
    public async Task The_algo_charts_housekeeping_timer_can_still_be_started_after_the_chart_is_initialized()
    {
        TestEngine.InitializeProgramServices();

        await UiThread.Run(async () =>
        {
            using var chart = new GeneralAlgoChart();
            await chart.Initialize(null);
            var timer = (System.Threading.Timer)typeof(GeneralAlgoChart).GetField("_houseKeepingTimer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(chart);

            Assert.True(timer.Change(Timeout.Infinite, Timeout.Infinite));
        });
    }

    [Fact]
    public async Task A_group_row_of_ready_algos_in_the_algos_table_offers_to_start_them()
    {
        TestEngine.InitializeProgramServices();
        var (first, _) = await CreateTwap();
        var (second, _) = await CreateTwap();

        await UiThread.Run(async () =>
        {
            using var form = new Form();
            var table = new swAlgosTable();
            form.Controls.Add(table);
            // Not shown, so Load does not bind the table to the program's list: it holds these two algos only.
            var grid = (swDataGridView<DisplayAlgo>)table.DataGrid;
            await (Task)typeof(swDataGridView<DisplayAlgo>).GetMethod("UpdateUnderlyingDataList", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(grid, new object[] { new List<DisplayAlgo> { new(first), new(second) } });
            table.DisplayColumns.Single(x => x.ColumnHeader == "Exchange").GroupByIndex = 0;
            await grid.ProcessUpdate();

            var group = grid.DisplayRows.Single(x => x.IsGroup);
            var action = table.DisplayColumns.Single(x => x.ColumnHeader == "Action");
            Assert.Equal(AlgoButtonText.Start.GetDisplayText(), action.FormatCellValueText(group, null, null, null));
        });
    }

    [Fact]
    public async Task A_condition_and_an_action_added_in_the_editor_give_the_automation_the_programs_manager_holds()
    {
        TestEngine.InitializeProgramServices();
        var (_, prms) = await CreateTwap();
        var editor = new ucAutomationDetail();
        editor.Controls.OfType<ucAutomationHeader>().Single().AutomationName = "buy later";
        editor.AddCondition(new TimeBasedConditionModel { Parameters = new TimeConditionParameters { ConditionTimeUtc = DateTime.UtcNow.AddHours(1) } });
        editor.AddTradeAction(new AlgoTradeAction(ExecutionAlgoName.TimeSlice, prms));

        Assert.True(editor.GetAutomationModelFromParameters(out var model));
        var worker = await WinFormsServiceProvider.AutomationManager.CreateAndInitializeAutomationWorker(model);

        Assert.True(TestEngine.Services.GetRequiredService<AutomationManager>().TryGetAutomationWorker(model.Id, out AutomationWorker? held));
        Assert.Same(worker, held);
        Assert.IsType<TimeBasedConditionModel>(held.AutomationModel.ConditionModels.Single());
        Assert.Equal(ExecutionAlgoName.TimeSlice, Assert.IsType<StartAlgoActionModel>(held.AutomationModel.ActionsModels.Single()).Parameters.ExecutionAlgoName);
    }
}
