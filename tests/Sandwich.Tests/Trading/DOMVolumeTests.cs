using System.Reflection;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using Sandwich.PortfolioManager.Forms.DOMTrader;
using Xunit;

namespace Sandwich.Tests.Trading;

public class DOMVolumeTests
{
    private static SWTradeDTO Trade(decimal price, decimal volume, BuySell side, DateTime? time = null) =>
        new SWTradeDTO { Price = price, Volume = volume, BuySell = side, DateTimeUTC = time ?? DateTime.UtcNow };

    [Fact]
    public void Ladder_volume_columns_sum_the_trades_of_each_price_and_give_the_vwap()
    {
        using var helper = new DOMVolumeHelper();
        helper.AddTrade(Trade(100m, 2m, BuySell.Buy));
        helper.AddTrade(Trade(100m, -1m, BuySell.Sell));
        helper.AddTrade(Trade(103m, 1m, BuySell.Buy));

        var at100 = helper.GetVolumeProfiles().Single(x => x.Price == 100m);
        Assert.Equal(2m, at100.Buys);
        Assert.Equal(1m, at100.Sells);
        Assert.Equal(4m, helper.VolumeTotal);
        Assert.Equal(2m, helper.Change);
        Assert.Equal((300m + 103m) / 4m, helper.VWAP);
        Assert.Equal(103m, helper.LastBuyPrice);
        Assert.Equal(100m, helper.LastSellPrice);
        Assert.Equal(103m, helper.High);
        Assert.Equal(100m, helper.Low);
    }

    [Fact]
    public void Trades_older_than_the_profile_period_leave_the_ladder()
    {
        using var helper = new DOMVolumeHelper { VolumeProfilePeriodMinutes = 1 };
        helper.AddTrade(Trade(99m, 5m, BuySell.Sell, DateTime.UtcNow.AddMinutes(-2)));
        helper.AddTrade(Trade(101m, 1m, BuySell.Buy));

        // The helper's own expiry pass, run now instead of waiting for its timer.
        typeof(DOMVolumeHelper).GetMethod("RemoveOldTrades", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(helper, [null]);

        Assert.Equal(101m, helper.GetVolumeProfiles().Single().Price);
        Assert.Equal(1m, helper.VolumeTotal);
        Assert.Equal(101m, helper.VWAP);
    }

    [Fact]
    public void An_expiry_pass_that_ends_after_the_ladder_is_closed_does_not_throw()
    {
        var helper = new DOMVolumeHelper();
        helper.AddTrade(Trade(101m, 1m, BuySell.Buy));
        helper.Dispose();

        // The timer's pass, as when it was already running while the DOM window closed.
        typeof(DOMVolumeHelper).GetMethod("RemoveOldTrades", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(helper, [null]);
    }
}
