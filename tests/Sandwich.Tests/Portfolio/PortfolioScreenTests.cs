using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.Tests.Sandwich;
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
}
