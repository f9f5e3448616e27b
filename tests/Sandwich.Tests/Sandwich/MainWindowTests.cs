using MITEVEX.Engine.Billing;
using MITEVEX.WebService.Models;
using Sandwich.Forms;
using Sandwich.Forms.TaskManager;
using Sandwich.PortfolioManager.Forms;
using Sandwich.PortfolioManager.Forms.Algos;
using Sandwich.PortfolioManager.Forms.HelperForms;
using Sandwich.PortfolioManager.Forms.TradeDMA;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;
using Sandwich.ServiceProviders;
using Sandwich.Tests.Automations;
using Sandwich.Tests.Exchanges;
using Sandwich.Tests.Utilities;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace Sandwich.Tests.Sandwich;

/// <summary>
/// The main window as Program starts it after sign-in, over the program's engine. The program makes one main window a
/// run (its constructor takes Program.UiContext, which is set once), so these tests share it: the debugging items are
/// reached before it is shown, and the closing test runs last.
/// </summary>
[TestCaseOrderer("Sandwich.Tests.Sandwich.MainWindowTests+ClosingLast", "Sandwich.Tests")]
public class MainWindowTests
{
    public class ClosingLast : ITestCaseOrderer
    {
        public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> testCases) where T : ITestCase =>
            testCases.OrderBy(x => x.TestMethod.Method.Name switch
            {
                nameof(Closing_the_main_window_records_a_safe_shutdown_and_ends_the_program) => 2,
                _ => 1,
            });
    }

    private static frmSandwich _window;

    public MainWindowTests() => TestEngine.InitializeProgramServices();

    /// <summary>As Program.WinformsSpecificSetup makes it and Application.Run shows it.</summary>
    private static async Task<frmSandwich> MainWindow(bool show = true)
    {
        await UiThread.Run(() =>
        {
            if (_window == null)
            {
                _window = new frmSandwich();
                WinFormsServiceProvider.EngineRequiredUserInterface.SetEngineRequiredUserInterface(_window);
            }
            if (show && !_window.Visible)
                _window.Show();
            return Task.CompletedTask;
        });
        return _window;
    }

    // Mono's ToolStripItemCollection.Find(key, true) only looks under items that match the key, so the menus are walked here.
    private static IEnumerable<ToolStripMenuItem> Items(ToolStripItemCollection items) =>
        items.OfType<ToolStripMenuItem>().SelectMany(i => Items(i.DropDownItems).Prepend(i));
    private static ToolStripMenuItem Item(frmSandwich main, string name) => Items(main.MainMenuStrip.Items).Single(i => i.Name == name);
    private static Form? OpenForm(Func<Form, bool> match) => Application.OpenForms.Cast<Form>().FirstOrDefault(match);

    private static async Task<string> PaymentDueBanner(frmSandwich window)
    {
        string text = null;
        await UiThread.Run(() =>
        {
            text = VenueTestHelpers.Field<Panel>(window, "pnlPopUp").Controls.OfType<Panel>()
                .Where(x => ((PopUpNotification)x.Tag).PopUpType == PopUpType.PaymentDue)
                .Select(x => x.Controls.OfType<LinkLabel>().Single().Text).SingleOrDefault();
            return Task.CompletedTask;
        });
        return text;
    }

    [Fact]
    public async Task Balance_due_banner_shows_the_amount_the_unpaid_account_owes()
    {
        var window = await MainWindow();

        // The Cashier's own check, which it repeats every six hours: the web service answers unpaid.
        await WinFormsServiceProvider.Cashier.UpdateMinAmountDue();

        string banner = null;
        Assert.True(await TestEngine.WaitUntil(() => (banner = PaymentDueBanner(window).Result) != null));
        Assert.StartsWith("Your balance due as at ", banner);
        Assert.Contains(" is $10. Please settle it on your Billing Account.", banner);
    }

    [Fact]
    public async Task The_debugging_items_open_the_algo_manager_and_the_cashier_stats_and_list_the_initialised_bobs_for_exchange_rates()
    {
        var main = await MainWindow();
        await UiThread.Run(async () =>
        {
            Item(main, "algoManagerToolStripMenuItem").PerformClick();
            Assert.NotNull(OpenForm(f => f is frmSWAlgoManager && f.Visible));

            // The cashier's window is modal: a timer of the UI thread reads and closes it while it is shown.
            object? stats = null;
            using var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                if (OpenForm(f => f != main && f.Controls.OfType<PropertyGrid>().Any()) is not { } dialog) return;
                timer.Stop();
                stats = dialog.Controls.OfType<PropertyGrid>().Single().SelectedObject;
                dialog.Close();
            };
            timer.Start();
            Item(main, "cashierToolStripMenuItem").PerformClick();
            Assert.IsType<CashierStats>(stats);

            // Offline no bob initialises, so the list may be empty: a stale item shows that opening rebuilds it.
            var rates = Item(main, "miCurrencyConverterExchangeRates");
            rates.DropDownItems.Add("stale");
            rates.ShowDropDown();
            rates.HideDropDown();
            var initialised = WinFormsServiceProvider.SubWay.GetBobDTOs().Where(x => x.Initialised).Select(x => $"{x.ExchangeName} | {x.ExchangeSite}");
            Assert.Equal(initialised, rates.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            Assert.All(rates.DropDownItems.Cast<ToolStripItem>(), i => Assert.IsType<Tuple<ExchangeName, ExchangeSite>>(i.Tag));
        });
    }

    [Fact]
    public async Task A_task_manager_closed_from_the_system_menu_stops_following_mute_changes()
    {
        var main = await MainWindow();
        await UiThread.Run(() =>
        {
            Item(main, "miLog").PerformClick();
            var taskManager = OpenForm(f => f is frmTaskManager && f.Visible);
            Assert.NotNull(taskManager);
            taskManager.Close();

            Assert.True(taskManager.IsDisposed);
            var muteSubscribers = VenueTestHelpers.Field<IEnumerable<Delegate>>(WinFormsServiceProvider.HelicopterMom, "_muteUntilCallbacks");
            Assert.DoesNotContain(muteSubscribers, x => x.Target == taskManager);
            return Task.CompletedTask;
        });
    }

    [Fact]
    public async Task Closing_the_main_window_records_a_safe_shutdown_and_ends_the_program()
    {
        var window = await MainWindow();
        // The main window's start records an unsafe shutdown until it is closed.
        Assert.True(await TestEngine.WaitUntil(() => !UserSettings.Instance.SafeShutDown));

        // A DMA window whose trading panel has switched from its first ticket: only the selected
        // ticket is among the panel's controls.
        Control firstTicket = null;
        frmSWTradeDMA dma = null;
        await UiThread.Run(() =>
        {
            dma = window.GetMainDockPanel().Contents.OfType<frmSWTradeDMA>().First();
            return Task.CompletedTask;
        });
        Assert.True(await TestEngine.WaitUntil(() => VenueTestHelpers.Field<bool>(dma, "_loaded")));
        await UiThread.Run(() =>
        {
            var tickets = VenueTestHelpers.Field<ucTickets>(VenueTestHelpers.Field<ucTrading>(dma, "ucTrading1"), "ucTickets1");
            firstTicket = VenueTestHelpers.Field<Panel>(tickets, "pnlTicket").Controls[0];
            VenueTestHelpers.Field<ComboBox>(tickets, "cmbTicket").SelectedItem = "Limit";
            Assert.DoesNotContain(firstTicket, VenueTestHelpers.Field<Panel>(tickets, "pnlTicket").Controls.Cast<Control>());
            return Task.CompletedTask;
        });

        await UiThread.Run(() =>
        {
            window.Close();
            return Task.CompletedTask;
        });
        Assert.True(await TestEngine.WaitUntil(() => UserSettings.Instance.SafeShutDown));
        Assert.True(window.IsDisposed);
        // Its price inputs leave UserSettings.OnSettingsChanged on Dispose; one left with a live window
        // took the close's settings save on a worker thread, whose Invoke then waited for ever.
        Assert.True(firstTicket.IsDisposed);

        // Application.Run has returned, and Program ends with its shutdown logic.
        var logger = new TestLogger();
        await Program.ShutDownLogic(logger);
        Assert.Equal(["App Ended."], logger.Infos);
    }
}
