using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms;
using Sandwich.PortfolioManager.Forms.HelperForms;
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
/// run (its constructor takes Program.UiContext, which is set once), so these tests share it, in name order: the last
/// one closes it.
/// </summary>
[TestCaseOrderer("Sandwich.Tests.Sandwich.MainWindowTests+ByName", "Sandwich.Tests")]
public class MainWindowTests
{
    public class ByName : ITestCaseOrderer
    {
        public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> testCases) where T : ITestCase =>
            testCases.OrderBy(x => x.TestMethod.Method.Name, StringComparer.Ordinal);
    }

    private static frmSandwich _window;

    public MainWindowTests() => TestEngine.InitializeProgramServices();

    /// <summary>As Program.WinformsSpecificSetup makes it and Application.Run shows it.</summary>
    private static async Task<frmSandwich> MainWindow()
    {
        if (_window == null)
            await UiThread.Run(() =>
            {
                _window = new frmSandwich();
                WinFormsServiceProvider.EngineRequiredUserInterface.SetEngineRequiredUserInterface(_window);
                _window.Show();
                return Task.CompletedTask;
            });
        return _window;
    }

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
    public async Task Closing_the_main_window_records_a_safe_shutdown_and_ends_the_program()
    {
        var window = await MainWindow();
        // The main window's start records an unsafe shutdown until it is closed.
        Assert.True(await TestEngine.WaitUntil(() => !UserSettings.Instance.SafeShutDown));

        await UiThread.Run(() =>
        {
            window.Close();
            return Task.CompletedTask;
        });
        Assert.True(await TestEngine.WaitUntil(() => UserSettings.Instance.SafeShutDown));
        Assert.True(window.IsDisposed);

        // Application.Run has returned, and Program ends with its shutdown logic.
        var logger = new TestLogger();
        await Program.ShutDownLogic(logger);
        Assert.Equal(["App Ended."], logger.Infos);
    }
}
