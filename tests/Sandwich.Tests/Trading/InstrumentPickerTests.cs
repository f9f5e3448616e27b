using System.Reflection;
using MITEVEX.Models.DTO.Public;
using MITEVEX.WebService.Models;
using Sandwich.Forms;
using Sandwich.PortfolioManager;
using Sandwich.PortfolioManager.Forms.HelperForms;
using Sandwich.PortfolioManager.Forms.TradeDMA;
using Sandwich.Tests.Automations;
using Sandwich.Tests.Exchanges;
using Sandwich.Tests.Utilities;
using Xunit;

namespace Sandwich.Tests.Trading;

public class InstrumentPickerTests
{
    static InstrumentPickerTests() => TestEngine.InitializeProgramServices();

    [Fact]
    public Task The_account_and_instrument_drop_downs_open_at_their_panels_height() => UiThread.Run(() =>
    {
        using var form = new Form();
        var header = new ucHeaderPanel { Parent = form };
        form.Show();
        foreach (var (name, designed) in new[] { ("_helperAccounts", new ucAccountSelection().Height), ("_helperInstruments", new ucInstrumentSelection().Height) })
        {
            var helper = (CustomDropDownHelper)typeof(ucHeaderPanel).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(header);
            helper.ShowDropDown(true);
            Assert.True(helper.DropDownControl.Height >= designed, $"{name}: {helper.DropDownControl.Height} < {designed}");
            helper.ShowDropDown(false);
        }
        return Task.CompletedTask;
    });

    [Fact]
    public Task The_watch_lists_Add_Item_dialog_opens() => UiThread.Run(() =>
    {
        using var dialog = new frmAddWatchlistItem();
        return Task.CompletedTask;
    });

    [Fact]
    public Task The_watch_lists_Add_Item_dialog_keeps_a_favourite_it_has_no_row_for_on_Save() => UiThread.Run(() =>
    {
        // Nothing loaded, as when every exchange's fetch fails.
        UserSettings.Instance.TradeSettings.AddFavourite(new SWInstrumentDTO { SymbolSW = "XYZUSDT-Perp", SymbolExchange = "XYZUSDT", BaseCurrency = "XYZ", ExchangeName = ExchangeName.Bybit });
        using var dialog = new frmAddWatchlistItem();
        VenueTestHelpers.Invoke(dialog, "swFormFooter1_Accept", dialog, EventArgs.Empty);
        Assert.Contains(UserSettings.Instance.TradeSettings.Favourites, x => x.SymbolSW == "XYZUSDT-Perp");
        UserSettings.Instance.TradeSettings.RemoveFavourite("XYZUSDT-Perp", ExchangeName.Bybit);
        return Task.CompletedTask;
    });
}
