using MITEVEX.Engine.Billing;
using MITEVEX.WebService.Models;
using Sandwich.PortfolioManager.Forms;
using Sandwich.PortfolioManager.Forms.Algos;
using Sandwich.ServiceProviders;
using Sandwich.Tests.Automations;
using Sandwich.Tests.Utilities;
using Xunit;

namespace Sandwich.Tests.Sandwich;

/// <summary>
/// The main window's Debugging items (hidden in this build), reached through the items its designer wires.
/// </summary>
public class DebuggingMenuTests
{
    // Mono's ToolStripItemCollection.Find(key, true) only looks under items that match the key, so the menus are walked here.
    private static IEnumerable<ToolStripMenuItem> Items(ToolStripItemCollection items) =>
        items.OfType<ToolStripMenuItem>().SelectMany(i => Items(i.DropDownItems).Prepend(i));

    private static ToolStripMenuItem Item(frmSandwich main, string name) => Items(main.MainMenuStrip.Items).Single(i => i.Name == name);

    private static Form? OpenForm(Func<Form, bool> match) => Application.OpenForms.Cast<Form>().FirstOrDefault(match);

    [Fact]
    public async Task The_debugging_items_open_the_algo_manager_and_the_cashier_stats_and_list_the_initialised_bobs_for_exchange_rates()
    {
        TestEngine.InitializeProgramServices();
        await UiThread.Run(async () =>
        {
            using var main = new frmSandwich();

            Item(main, "algoManagerToolStripMenuItem").PerformClick();
            Assert.NotNull(OpenForm(f => f is frmSWAlgoManager && f.Visible));

            // The cashier's window is modal: it is read and closed from the UI thread's queue while it is shown.
            object? stats = null;
            SynchronizationContext.Current!.Post(async _ =>
            {
                Form? dialog;
                while ((dialog = OpenForm(f => f.Controls.OfType<PropertyGrid>().Any())) == null) await Task.Delay(50);
                stats = dialog.Controls.OfType<PropertyGrid>().Single().SelectedObject;
                dialog.Close();
            }, null);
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
}
