using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using ConcurrentCollections;
using MITEVEX.Engine.Exchanges.OKX;
using MITEVEX.Models.Interfaces;
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms;
using Sandwich.PortfolioManager.Forms.HelperForms;
using Sandwich.Tests.Automations;
using Sandwich.Tests.Exchanges;
using Sandwich.Tests.Sandwich;
using Sandwich.Tests.Utilities;
using UI_Prototypes.QuickFilters.Filters;
using Xunit;

namespace Sandwich.Tests.Portfolio;

public class PortfolioScreenTests
{
    public PortfolioScreenTests() => SandwichServices.Initialize();

    [Fact]
    public void Filter_panel_restores_a_saved_layout_into_its_nested_widgets_and_reports_the_change()
    {
        // As in frmSWPositions: the side filter sits in a collapsable group inside the panel.
        var side = new swFilterSide { Name = "swFilterSide1" };
        var group = new swCollapsablePanel();
        group.ContentsPanel.Controls.Add(side);
        var panel = new swFilterCollectionPanel();
        panel.ContentsPanel.Controls.Add(group);
        int changes = 0;
        panel.FilterChanged += (s, e) => changes++;
        panel.CreateControl();

        panel.SetFilters(new Dictionary<string, FilterBy> { ["swFilterSide1"] = new FilterBy { FilterOperator = FilterOperator.LessThan } });

        Assert.Equal(FilterOperator.LessThan, panel.GetFilters()["swFilterSide1"].FilterOperator);
        Assert.Equal(1, changes);
    }

    [Fact]
    public void Side_filter_keeps_its_side_when_a_saved_layout_is_restored_again()
    {
        var side = new swFilterSide { Name = "swFilterSide1" };
        var saved = new Dictionary<string, FilterBy> { ["swFilterSide1"] = new FilterBy { FilterOperator = FilterOperator.LessThan } };

        side.SetFilters(saved);
        side.SetFilters(saved);

        Assert.Equal(FilterOperator.LessThan, side.GetFilters()["swFilterSide1"].FilterOperator);
    }

    public record CoinRow(string Coin, string Category, decimal Size);

    [Fact]
    public async Task Coin_filter_lists_its_coins_when_one_row_has_no_category()
    {
        var coin = new swFilterCoin { DataPropertyName = nameof(CoinRow.Coin), CategoryPropertyName = nameof(CoinRow.Category), SortPropertyName = nameof(CoinRow.Size) };
        coin.SetDisplayColumns(new[] { nameof(CoinRow.Coin), nameof(CoinRow.Category), nameof(CoinRow.Size) }.Select(x => new DisplayColumn { ColumnHeader = x, DataBoundProperty = typeof(CoinRow).GetProperty(x) }));

        await coin.UpdatedData(new object[] { new CoinRow("BTC", "BTC", 2m), new CoinRow("XYZ", "", 1m) });

        var list = (UI_Prototypes.swGroupedCheckListBox)coin.Controls.Find("ucCheckBoxList", true).Single();
        Assert.Contains(list.Filters, x => x.Key == "BTC" && x.Value.Contains("BTC"));
    }

    [Fact]
    public async Task Size_filter_still_offers_its_bounds_when_every_value_is_the_same()
    {
        // As the positions screen's size filter, on a column of zeros: lower and upper step are both 0.
        var size = new swFilterBetween { Name = "swFilterSize", DataPropertyName = nameof(HoldingRow.Quantity) };
        size.SetDisplayColumns(new[] { new DisplayColumn { ColumnHeader = "Quantity", DataBoundProperty = typeof(HoldingRow).GetProperty(nameof(HoldingRow.Quantity)) } });

        await size.UpdatedData(new object[] { new HoldingRow { Quantity = 0m }, new HoldingRow { Quantity = 0m } });

        var boxes = new[] { "ddmMin", "ddmMax" }.Select(x => (swDropDownMenu)size.Controls.Find(x, true).Single());
        Assert.Equal(new object[] { "Any", "Any" }, boxes.Select(x => x.SelectedItem));
    }

    public record LiquidationRow(decimal? Distance);

    [Fact]
    public async Task Liquidation_filter_offers_only_the_thresholds_that_a_position_is_under()
    {
        // As on the positions screen: 0.4 is 40% from liquidation.
        var liquidation = new swFilterLiquidation { LiqPercentPropName = nameof(LiquidationRow.Distance) };
        liquidation.SetDisplayColumns(new[] { new DisplayColumn { ColumnHeader = "% to Liquidation", DataBoundProperty = typeof(LiquidationRow).GetProperty(nameof(LiquidationRow.Distance)) } });

        await liquidation.UpdatedData(new object[] { new LiquidationRow(0.4m), new LiquidationRow(null) });

        Assert.Equal(new[] { false, true, true }, new[] { "rgb25", "rgb50", "rgb75" }.Select(x => liquidation.Controls.Find(x, true).Single().Enabled));
    }

    [Fact]
    public void Watch_list_keeps_one_favourite_per_symbol_and_exchange()
    {
        var settings = new TradeScreenSettings();
        var btc = new SWInstrumentDTO { SymbolSW = "BTC-USDT", SymbolExchange = "BTCUSDT", BaseCurrency = "BTC", ExchangeName = ExchangeName.Binance };

        settings.AddFavourite(btc);
        settings.AddFavourite(btc with { SymbolExchange = "BTC_USDT" });
        settings.AddFavourite(btc with { ExchangeName = ExchangeName.OKX });
        Assert.Equal(2, settings.Favourites.Count);
        Assert.Same(btc, settings.Favourites[0].Instrument);

        settings.RemoveFavourite("BTC-USDT", ExchangeName.Binance);
        Assert.Equal(ExchangeName.OKX, Assert.Single(settings.Favourites).ExchangeName);
    }

    [Fact]
    public void Watch_list_rounds_the_last_price_to_the_instrument_price_step()
    {
        var btc = new SWInstrumentDTO { SymbolSW = "BTC-USDT", SymbolExchange = "BTCUSDT", BaseCurrency = "BTC", ExchangeName = ExchangeName.Binance, PriceStepSize = 0.1m };
        var watchList = (ucWatchList)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(ucWatchList));
        // The grid hands the formatter the row as it shows it, wrapped in a DisplayRow.
        var row = new DisplayRow<DisplayWatchListItem> { Row = new DisplayWatchListItem(new FavouriteSymbol(btc)) };

        Assert.Equal(123.5m, watchList.FormatLastPriceText(row, 123.46m, 123.46m, null));
    }

    [Fact]
    public async Task Internal_transfer_opens_on_a_from_and_to_pair_that_the_account_supports()
    {
        TestEngine.InitializeProgramServices();
        await UiThread.Run(async () =>
        {
            var funding = ExchangeInstrumentKind.Funding;
            var unified = ExchangeInstrumentKind.Unified;
            // One way only, and both ways as OKX offers them.
            foreach (var pairs in new[] { new[] { (funding, unified) }, new[] { (funding, unified), (unified, funding) } })
            {
                using var frm = new frmWalletTransfer();
                var account = (ISWExchange)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(OKXSWExchange));
                VenueTestHelpers.SetField(VenueTestHelpers.Field<swDropDownMenu>(frm, "ucAccount"), "_selectedItem", account);
                VenueTestHelpers.SetField(frm, "_selectedInternalTransfers", new ConcurrentHashSet<SupportedInternalTransfer>(
                    pairs.Select(p => new SupportedInternalTransfer { FromExchangeInstrumentKind = p.Item1, ToExchangeInstrumentKind = p.Item2, TransferableCoins = new() { "USDT" } })));

                await VenueTestHelpers.Call(frm, "SetAvailableInternalAccounts");

                var from = VenueTestHelpers.Field<swDropDownMenu>(frm, "ucFrom").SelectedItem;
                var to = VenueTestHelpers.Field<swDropDownMenu>(frm, "ucTo").SelectedItem;
                Assert.Contains(pairs, p => Equals(p.Item1, from) && Equals(p.Item2, to));
            }
        });
    }
}
