using System.Reflection;
using MITEVEX.Models.DTO.Private;
using MITEVEX.WebService.Models;
using Sandwich.PortfolioManager.Forms;
using Xunit;

namespace Sandwich.Tests.Portfolio;

public class PortfolioRowsTests
{
    private static PropertyInfo Prop<T>(string name) => typeof(T).GetProperty(name);

    [Fact]
    public void Positions_row_shows_the_figures_of_the_engine_position_and_follows_its_updates()
    {
        var position = new SWPositionDTO
        {
            Id = "p1", SymbolExchange = "BTCUSDT", ExchangeName = ExchangeName.Bybit, SettlementCurrency = "USDT",
            QuantityExchange = -2m, QuantityExchangeUnit = "BTC", UnrealisedPnLUserCurrency = 12.5m,
        };
        var row = new DisplayPosition(position);

        Assert.Equal(ExchangeName.Bybit, row.ExchangeName);       // the trade items of its menu are offered by exchange
        Assert.Equal("USDT", row.SettlementCurrency);

        Assert.Equal(-2m, row.QuantityExchange);
        Assert.Equal(12.5m, row.UnrealisedPnLUserCurrency);
        Assert.Equal(MITEVEX.Models.EngineModels.BuySell.Sell, row.BuySell);
        Assert.True(row.Contains(position with { QuantityExchange = 5m }));
        Assert.False(row.Contains(position with { Id = "p2" }));

        row.Update(position with { QuantityExchange = 3m, UnrealisedPnLUserCurrency = -1m });
        Assert.Equal(3m, row.QuantityExchange);
        Assert.Equal(-1m, row.UnrealisedPnLUserCurrency);
        Assert.Equal(MITEVEX.Models.EngineModels.BuySell.Buy, row.BuySell);
    }

    [Fact]
    public void Positions_group_row_sums_only_figures_that_share_a_currency()
    {
        DisplayPosition Row(string symbol, string baseCcy, decimal qty, string unit, decimal margin) => new DisplayPosition(new SWPositionDTO
        { Id = symbol + qty, SymbolSW = symbol, QuantityExchange = qty, QuantityExchangeUnit = unit, MarginInitialBaseCurrency = margin, MarginInitialUserCurrency = margin }) { BaseCurrency = baseCcy };

        var sameCoin = new List<DisplayPosition> { Row("BTC-PERP", "BTC", 2m, "cont", 1m), Row("BTC-PERP", "BTC", 3m, "cont", 2m) };
        var twoCoins = new List<DisplayPosition> { Row("BTC-PERP", "BTC", 2m, "cont", 1m), Row("ETH-PERP", "ETH", 3m, "cont", 2m) };
        var aggregate = sameCoin[0];

        Assert.Equal(5m, aggregate.AggregateValuesForSingleProperty(Prop<DisplayPosition>(nameof(DisplayPosition.QuantityExchange)), sameCoin));
        Assert.Equal(3m, aggregate.AggregateValuesForSingleProperty(Prop<DisplayPosition>(nameof(DisplayPosition.MarginInitialBaseCurrency)), sameCoin));
        Assert.Null(aggregate.AggregateValuesForSingleProperty(Prop<DisplayPosition>(nameof(DisplayPosition.QuantityExchange)), twoCoins));
        Assert.Null(aggregate.AggregateValuesForSingleProperty(Prop<DisplayPosition>(nameof(DisplayPosition.MarginInitialBaseCurrency)), twoCoins));
        Assert.Equal(3m, aggregate.AggregateValuesForSingleProperty(Prop<DisplayPosition>(nameof(DisplayPosition.MarginInitialUserCurrency)), twoCoins));
        Assert.Equal("cont", aggregate.AggregateValuesForSingleProperty(Prop<DisplayPosition>(nameof(DisplayPosition.QuantityExchangeUnit)), twoCoins));
    }

    [Fact]
    public void Positions_group_row_adds_base_and_quote_exposures_only_for_one_currency()
    {
        DisplayPosition Row(string baseCcy, string quoteCcy, decimal exposure) => new DisplayPosition(new SWPositionDTO
        { Id = baseCcy + quoteCcy, ExposureBaseCurrency = exposure, ExposureQuoteCurrency = exposure * 10, ExposureUserCurrency = exposure })
        { BaseCurrency = baseCcy, QuoteCurrency = quoteCcy };
        var exposureBase = Prop<DisplayPosition>(nameof(DisplayPosition.ExposureBaseCurrency));
        var exposureQuote = Prop<DisplayPosition>(nameof(DisplayPosition.ExposureQuoteCurrency));
        var btcUsdt = new List<DisplayPosition> { Row("BTC", "USDT", 1m), Row("BTC", "USDT", 2m) };
        var btcAndEth = new List<DisplayPosition> { Row("BTC", "USDT", 1m), Row("ETH", "USD", 20m) };

        Assert.Equal(3m, btcUsdt[0].AggregateValuesForSingleProperty(exposureBase, btcUsdt));
        Assert.Equal(30m, btcUsdt[0].AggregateValuesForSingleProperty(exposureQuote, btcUsdt));
        Assert.Null(btcUsdt[0].AggregateValuesForSingleProperty(exposureBase, btcAndEth));
        Assert.Null(btcUsdt[0].AggregateValuesForSingleProperty(exposureQuote, btcAndEth));
        Assert.Equal(21m, btcUsdt[0].AggregateValuesForSingleProperty(Prop<DisplayPosition>(nameof(DisplayPosition.ExposureUserCurrency)), btcAndEth));
    }

    [Fact]
    public void Balances_row_names_the_coin_and_account_kind_as_the_balances_screen_shows_them()
    {
        var balance = new DisplayBalance(new SWBalanceDTO
        {
            ExchangeName = ExchangeName.Binance, BaseCurrency = "WETH", DexName = "Uniswap",
            ExchangeInstrumentKind = ExchangeInstrumentKind.InverseDerivative, BaseCurrency_WalletBalance = 1.5m,
        });

        Assert.Equal(1.5m, balance.BaseCurrency_WalletBalance);
        Assert.Equal("WETH (Uniswap)", balance.BaseCurrencyToDisplay);
        Assert.Equal("Coin Margined Derivative", balance.ExchangeInstrumentKindToDisplay);

        balance.Update(balance with { CoinGeckoSymbol = "ETH", ExchangeInstrumentKind = ExchangeInstrumentKind.CrossMargin });
        Assert.Equal("ETH", balance.BaseCurrencyToDisplay);
        Assert.Equal("Cross Margin", balance.ExchangeInstrumentKindToDisplay);

        var euro = new DisplayBalance(new SWBalanceDTO { ExchangeName = ExchangeName.Binance, ExchangeInstrumentKind = ExchangeInstrumentKind.Euro, AppName = "Binance Card", BaseCurrency = "EUR" });
        Assert.Equal("Binance Card", euro.BaseCurrencyToDisplay);
        Assert.Equal("Euro", euro.ExchangeInstrumentKindToDisplay);
    }

    [Fact]
    public void Balances_group_row_adds_coin_amounts_only_for_one_coin()
    {
        DisplayBalance Row(string coin, decimal amount, decimal? nav) => new DisplayBalance(new SWBalanceDTO { BaseCurrency = coin, BaseCurrency_WalletBalance = amount, UserCurrency_NAV = nav });
        var wallet = Prop<DisplayBalance>(nameof(DisplayBalance.BaseCurrency_WalletBalance));
        var nav = Prop<DisplayBalance>(nameof(DisplayBalance.UserCurrency_NAV));
        var oneCoin = new List<DisplayBalance> { Row("BTC", 1m, 100m), Row("BTC", 2m, null) };
        var twoCoins = new List<DisplayBalance> { Row("BTC", 1m, 100m), Row("ETH", 2m, 50m) };

        Assert.Equal(3m, oneCoin[0].AggregateValuesForSingleProperty(wallet, oneCoin));
        Assert.Null(oneCoin[0].AggregateValuesForSingleProperty(wallet, twoCoins));
        Assert.Equal(150m, oneCoin[0].AggregateValuesForSingleProperty(nav, twoCoins));
        Assert.Equal(100m, oneCoin[0].AggregateValuesForSingleProperty(nav, oneCoin));
    }
}
