using MITEVEX.Engine.Exchanges.SimExchange;
using MITEVEX.Engine.Exchanges.SimExchange.Matching;
using MITEVEX.Models.EngineModels;
using Xunit;

namespace Sandwich.Tests.SimExchange;

public class SimulationEngineTests
{
    private readonly SimulationEngine _engine = new(new SimulationConfiguration
    {
        Symbol = "BTCUSDT",
        FeeProvider = new FeeProvider(),
        StepSize = 0.01m,
        QuoteCurrencyDecimalPlaces = 8,
        MidPrice = 100
    }, null);

    private readonly List<SimExchangeSocketMessage> _public = new();

    public SimulationEngineTests()
    {
        _engine.AddPublicSubscriber(m => { _public.Add(m); return Task.CompletedTask; });
    }

    private List<SimExchangeSocketMessage> Subscribe(long userId)
    {
        var messages = new List<SimExchangeSocketMessage>();
        _engine.AddPrivateSubscriber(m => { messages.Add(m); return Task.CompletedTask; }, new UserId(userId));
        return messages;
    }

    private async Task<SimExchangeOrder> Place(long userId, bool isBuy, decimal price, decimal quantity, SimExchangeTimeInForce timeInForce = SimExchangeTimeInForce.GoodTillCancel)
    {
        var order = new SimExchangeOrder { Symbol = "BTCUSDT", UserId = userId, IsBuy = isBuy, Price = price, Quantity = quantity, TimeInForce = timeInForce };
        var result = await _engine.PlaceOrder(order);
        Assert.Equal(SimExchangeOrderMatchingResultStatus.OK, result.OrderMatchingStatus);
        return order;
    }

    private static List<SimExchangeFill> Fills(List<SimExchangeSocketMessage> messages) =>
        messages.Where(m => m.Topic == SimExchangeSocketTopic.fills).Select(m => (SimExchangeFill)m.Data).ToList();

    [Fact]
    public async Task Crossing_limit_order_fills_against_the_best_price_then_the_oldest_order_at_it()
    {
        var buyer = Subscribe(1);
        var worse = await Place(2, false, 101m, 1m);
        var first = await Place(3, false, 100m, 1m);
        var second = await Place(4, false, 100m, 1m);

        var buy = await Place(1, true, 102m, 1.5m);

        var fills = Fills(buyer);
        Assert.Equal(new[] { 100m, 100m }, fills.Select(f => f.Price));
        Assert.Equal(new[] { 1m, 0.5m }, fills.Select(f => f.FilledQuantity));
        Assert.All(fills, f => Assert.False(f.IsMaker));
        Assert.Equal($"{buy.OrderId}_{first.OrderId}", fills[0].TradeId);
        Assert.Equal(SimExchangeOrderStatus.Filled, buy.OrderStatus);
        Assert.Equal(SimExchangeOrderStatus.Filled, first.OrderStatus);
        Assert.Equal(SimExchangeOrderStatus.PartFilled, second.OrderStatus);
        Assert.Equal(0m, worse.FilledQuantity);
        Assert.Equal(150m, buy.Cost);
        Assert.Equal(100m, buy.AveragePrice);
    }

    [Fact]
    public async Task Partial_fill_rests_the_rest_on_the_book_and_cancel_removes_it()
    {
        await Place(2, false, 100m, 1m);
        var buy = await Place(1, true, 100m, 3m);

        Assert.Equal(SimExchangeOrderStatus.PartFilled, buy.OrderStatus);
        Assert.Same(buy, await _engine.GetOrder(buy.OrderId));
        await Place(3, false, 105m, 1m);
        var book = (SimExchangeOrderBookSnapshot)_public.Last(m => m.Topic == SimExchangeSocketTopic.book).Data;
        Assert.Equal("BTCUSDT", book.Symbol);
        Assert.Equal(100m, book.Bids.Single().Price);
        Assert.Equal(2m, book.Bids.Single().Quantity);
        var bbo = (SimExchangeBBO)_public.Last(m => m.Topic == SimExchangeSocketTopic.bbo).Data;
        Assert.Equal((100m, 2m, 105m, 1m), (bbo.BestBidPrice, bbo.BestBidQuantity, bbo.BestAskPrice, bbo.BestAskQuantity));

        Assert.Equal(SimExchangeOrderMatchingResultStatus.CancelAccepted, await _engine.CancelOrder(buy.OrderId));
        Assert.Equal(SimExchangeOrderStatus.Cancelled, buy.OrderStatus);
        Assert.Equal(SimExchangeCancelReason.UserRequested, buy.CancelReason);
        Assert.Equal(SimExchangeOrderMatchingResultStatus.OrderDoesNotExist, await _engine.CancelOrder(buy.OrderId));
        var sell = await Place(4, false, 100m, 1m);
        Assert.Equal(0m, sell.FilledQuantity);
    }

    [Fact]
    public async Task Fees_are_charged_in_percent_as_the_fee_provider_says_taker_and_maker()
    {
        var maker = await Place(2, false, 200m, 1m);
        var taker = await Place(1, true, 200m, 1m);

        var fee = new FeeProvider().GetFee(0);
        Assert.Equal(200m * fee.TakerFee / 100m, taker.Fee);
        Assert.Equal(200m * fee.MakerFee / 100m, maker.Fee);
        Assert.Equal(0.3m, taker.Fee);
        Assert.Equal(0.1m, maker.Fee);
    }

    [Fact]
    public async Task Time_in_force_and_market_orders_cancel_what_cannot_rest()
    {
        await Place(2, false, 100m, 1m);

        var postOnly = await Place(1, true, 100m, 1m, SimExchangeTimeInForce.PostOnly);
        Assert.Equal((SimExchangeOrderStatus.Cancelled, SimExchangeCancelReason.PostOnly, 0m), (postOnly.OrderStatus, postOnly.CancelReason.Value, postOnly.FilledQuantity));

        var fillOrKill = await Place(1, true, 100m, 2m, SimExchangeTimeInForce.FillOrKill);
        Assert.Equal((SimExchangeOrderStatus.Cancelled, SimExchangeCancelReason.FillOrKill, 0m), (fillOrKill.OrderStatus, fillOrKill.CancelReason.Value, fillOrKill.FilledQuantity));

        var immediate = await Place(1, true, 100m, 0.4m, SimExchangeTimeInForce.ImmediateOrCancel);
        Assert.Equal(0.4m, immediate.FilledQuantity);

        var market = new SimExchangeOrder { Symbol = "BTCUSDT", UserId = 1, IsBuy = true, OrderType = SimExchangeOrderType.Market, Quantity = 1m };
        await _engine.PlaceOrder(market);
        Assert.Equal((SimExchangeOrderStatus.Cancelled, SimExchangeCancelReason.NoLiquidity, 0.6m), (market.OrderStatus, market.CancelReason.Value, market.FilledQuantity));

        var immediateRest = await Place(1, true, 99m, 1m, SimExchangeTimeInForce.ImmediateOrCancel);
        Assert.Equal(SimExchangeCancelReason.ImmediateOrCancel, immediateRest.CancelReason);
        Assert.True((await _engine.GetOrders(2)).Single().IsFilled);

        var offStep = await _engine.PlaceOrder(new SimExchangeOrder { UserId = 1, IsBuy = true, Price = 100m, Quantity = 0.005m });
        Assert.Equal(SimExchangeOrderMatchingResultStatus.QuantityNotMatchingStepSize, offStep.OrderMatchingStatus);
    }

    [Fact]
    public async Task A_simulation_started_again_after_a_stop_takes_subscribers_and_orders()
    {
        _engine.SetTradingHalted(true);
        _engine.Start();
        await Task.Delay(200);
        _engine.Stop();
        // The order loop ends after its current wait.
        await Task.Delay(1000);

        _engine.Start();
        try
        {
            var messages = Subscribe(1);
            await Place(2, false, 100m, 1m);
            await Place(1, true, 100m, 1m);
            Assert.Single(Fills(messages));
        }
        finally
        {
            _engine.Stop();
        }
    }

    [Fact]
    public async Task Trades_build_the_live_candle_and_the_history()
    {
        await Place(2, false, 100m, 1m);
        await Place(2, false, 103m, 1m);
        await Place(1, true, 100m, 0.5m);
        await Place(1, true, 103m, 1.5m);

        var candle = (SimExchangeMarketCandle)_public.Last(m => m.Topic == SimExchangeSocketTopic.candles).Data;
        Assert.Equal(Interval.OneMinute, candle.Interval);
        Assert.Equal((100m, 103m, 100m, 103m, 2m), (candle.Open, candle.High, candle.Low, candle.Close, candle.Volume));
        var trades = _public.Where(m => m.Topic == SimExchangeSocketTopic.trades).Select(m => (SimExchangeMarketTrade)m.Data).ToList();
        Assert.Equal(new[] { 100m, 100m, 103m }, trades.Select(t => t.Price));
        Assert.True(trades.All(t => t.TakerSide));

        var history = await _engine.GetHistoricalCandles(Interval.OneMinute, candle.StartDateTimeUTC, candle.StartDateTimeUTC.AddMinutes(1));
        Assert.Equal(2m, history.Single().Volume);
    }

    [Fact]
    public async Task Callbacks_added_during_a_broadcast_leave_the_rest_of_it_going_out()
    {
        var buyer = new List<SimExchangeSocketMessage>();
        var market = new List<SimExchangeSocketMessage>();
        _engine.AddPrivateSubscriber(_ => { _engine.AddPrivateSubscriber(_ => Task.CompletedTask, new UserId(1)); return Task.CompletedTask; }, new UserId(1));
        _engine.AddPrivateSubscriber(m => { buyer.Add(m); return Task.CompletedTask; }, new UserId(1));
        _engine.AddPublicSubscriber(_ => { _engine.AddPublicSubscriber(_ => Task.CompletedTask); return Task.CompletedTask; });
        _engine.AddPublicSubscriber(m => { market.Add(m); return Task.CompletedTask; });

        await Place(2, false, 100m, 1m);
        await Place(1, true, 100m, 1m);

        Assert.Equal(new List<SimExchangeSocketTopic> { SimExchangeSocketTopic.orders, SimExchangeSocketTopic.orders, SimExchangeSocketTopic.fills }, buyer.Select(m => m.Topic).ToList());
        Assert.Equal(SimExchangeSocketTopic.price, market.First().Topic);
    }
}
