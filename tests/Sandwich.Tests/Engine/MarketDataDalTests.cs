using MITEVEX.Engine.DB;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using Xunit;

namespace Sandwich.Tests.Engine;

/// <summary>Needs the MariaDB of the README's "Market-data database" (.ci/run starts it); the login comes from App.config.</summary>
public class MarketDataDalTests
{
    [Fact]
    public async Task Candle_logger_upserting_one_candle_twice_stores_it_once_with_the_second_values()
    {
        var dal = new DAL_MarketData();
        var start = new DateTime(2024, 1, 2, 3, 4, 0);
        var first = new MarketCandleDTO { ExchangeName = ExchangeName.VALR, SymbolSW = "TEST" + Guid.NewGuid().ToString("N").Substring(0, 8), Interval = Interval.OneMinute, StartDateTimeUTC = start, Open = 100, High = 110, Low = 90, Close = 105, Volume = 1.5m };
        var second = first with { Open = 101.25m, High = 120.5m, Low = 88.125m, Close = 119.75m, Volume = 2.000001m };

        await dal.UpsertCandle(first);
        await dal.UpsertCandle(second);

        Assert.Equal(second, Assert.Single(await dal.GetMarketCandles(ExchangeName.VALR, first.SymbolSW, Interval.OneMinute, start, start.AddMinutes(1))));
    }

    [Fact]
    public async Task Candles_asked_for_with_no_exchange_come_from_every_exchange()
    {
        var dal = new DAL_MarketData();
        var start = new DateTime(2024, 1, 2, 3, 4, 0);
        var candle = new MarketCandleDTO { ExchangeName = ExchangeName.VALR, SymbolSW = "TEST" + Guid.NewGuid().ToString("N").Substring(0, 8), Interval = Interval.OneMinute, StartDateTimeUTC = start, Open = 100, High = 110, Low = 90, Close = 105, Volume = 1.5m };

        await dal.UpsertCandle(candle);

        Assert.Equal(candle, Assert.Single(await dal.GetMarketCandles(ExchangeName.None, candle.SymbolSW, Interval.OneMinute, start, start.AddMinutes(1))));
    }
}
