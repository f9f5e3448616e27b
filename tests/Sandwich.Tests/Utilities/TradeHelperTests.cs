using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using Xunit;

namespace Sandwich.Tests.Utilities;

public class TradeHelperTests
{
    static TradeHelperTests()
    {
        _ = new SWTradeHelperManager(null, new TestLogger(), new TestCurrencyConverter(), new TestEngineSettings(), null, null);
    }

    /// <summary>A BTC/USDT instrument ordered in BTC, with a limit order at 40000.</summary>
    private static async Task<SWTradeHelper> Helper(OrderType orderType = OrderType.Limit, decimal? price = 40000m)
    {
        var instrument = new AccountInstrumentDTO
        {
            ExchangeName = ExchangeName.Binance,
            SymbolSW = "BTC-USDT" + Guid.NewGuid(),
            BaseCurrency = "BTC",
            QuoteCurrency = "USDT",
            DefaultQuantityCurrencyType = CurrencyType.BaseCurrency,
            QuantityStepSize = 0.01m,
            MinQuantity = 0.01m,
            MaxQuantityMarket = 5m,
            MaxQuantityLimit = 10m,
            MinValue = 10m,
            MinValueCurrency = "USDT",
            MaxValueCurrency = "USDT",
        };
        var helper = await SWTradeHelperManager.GetHelper(instrument);
        helper.OrderType = orderType;
        helper.Price = price;
        return helper;
    }

    [Fact]
    public async Task Base_quantity_is_rounded_down_to_the_step_and_priced_in_quote()
    {
        var helper = await Helper();

        await helper.SetQty(CurrencyType.BaseCurrency, 1.239m);

        Assert.Equal(SWTradeQtyStatus.Good, helper.QtyBase.Status);
        Assert.Equal(1.23m, helper.QtyBase.Value);
        Assert.Equal(49200m, helper.QtyQuote.Value);
        Assert.Equal(49200m, helper.QtyUser.Value);
        Assert.Equal(1.23m, helper.GetQtyToTrade());
    }

    [Fact]
    public async Task Quote_amount_that_the_base_step_cannot_reach_warns_with_the_amount_sent()
    {
        var helper = await Helper();

        await helper.SetQty("USDT", 1000m);

        Assert.Equal(0.02m, helper.QtyBase.Value);
        Assert.Equal(SWTradeQtyStatus.Warning, helper.QtyQuote.Status);
        Assert.Equal(800m, helper.QtyQuote.Value);
        Assert.StartsWith("± 800", helper.QtyQuote.Feedback);
    }

    [Fact]
    public async Task Quantities_below_the_minimum_quantity_or_value_are_errors()
    {
        var helper = await Helper(price: 100m);

        await helper.SetQty(CurrencyType.BaseCurrency, 0.005m);
        Assert.Equal(SWTradeQtyStatus.Error, helper.QtyBase.Status);
        Assert.StartsWith("min = 0.01 BTC", helper.QtyBase.Feedback);

        await helper.SetQty(CurrencyType.BaseCurrency, 0.05m);
        Assert.Equal(SWTradeQtyStatus.Good, helper.QtyBase.Status);
        Assert.Equal(SWTradeQtyStatus.Error, helper.QtyQuote.Status);
        Assert.Equal("min = 10 USDT", helper.QtyQuote.Feedback);
        Assert.Equal("min ≈ 10 USDT", helper.QtyUser.Feedback);
    }

    [Fact]
    public async Task Market_and_limit_orders_are_held_to_their_own_maximum_less_the_safety_margin()
    {
        var market = await Helper(OrderType.Market);
        await market.SetQty(CurrencyType.BaseCurrency, 4.76m);
        Assert.Equal(SWTradeQtyStatus.MaxSizeWarning, market.QtyBase.Status);
        Assert.Equal("max market quantity exceeded", market.QtyBase.Feedback);

        var limit = await Helper(OrderType.Limit);
        await limit.SetQty(CurrencyType.BaseCurrency, 4.76m);
        Assert.Equal(SWTradeQtyStatus.Good, limit.QtyBase.Status);
        await limit.SetQty(CurrencyType.BaseCurrency, 9.51m);
        Assert.Equal(SWTradeQtyStatus.MaxSizeWarning, limit.QtyBase.Status);
        Assert.Equal("max limit quantity exceeded", limit.QtyBase.Feedback);
    }

    [Fact]
    public async Task Without_a_price_only_a_typed_base_quantity_is_checked()
    {
        var helper = await Helper(OrderType.Market, price: null);

        await helper.SetQty(CurrencyType.BaseCurrency, 2m);
        Assert.Equal(SWTradeQtyStatus.Good, helper.QtyBase.Status);
        Assert.Equal(SWTradeQtyStatus.Error, helper.QtyQuote.Status);
        Assert.Equal("No price to perform conversion", helper.QtyUser.Feedback);

        await helper.SetQty(CurrencyType.QuoteCurrency, 1000m);
        Assert.Equal(SWTradeQtyStatus.Error, helper.QtyBase.Status);
        Assert.Null(helper.GetQtyToTrade());
    }
}
