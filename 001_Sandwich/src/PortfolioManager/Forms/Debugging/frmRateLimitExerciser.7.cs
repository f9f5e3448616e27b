/*
 * Debug buttons that each find the first loaded account for one exchange and run a single action
 * against it: open an out-of-the-money long, fetch all spot tickers, cancel every active order, or
 * flood one ticker endpoint. Each handler is an async void event handler, so every step sits
 * inside a try/catch that sends any failure to the async logger instead of letting it escape to
 * the UI thread. A missing account is reported the same way, as a thrown exception. If the logger
 * or its async logger is null, the error is dropped without a trace.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.Binance;
using MITEVEX.Engine.Exchanges.BitMEX;
using MITEVEX.Engine.Exchanges.Bybit;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Utilities;
using MITEVEX.WebService.Models;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.Debugging;

public partial class frmRateLimitExerciser : Form
{
    private async void button27_Click(object sender, EventArgs e)
    {
        try
        {
            // Only the first Binance account found is used; other Binance accounts are ignored.
            var account = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.Binance).FirstOrDefault();

            if (account == null)
                throw new Exception("Load an account.");

            await new BinanceTradeTester(account.SWExchange).OpenOutTheMoneyLong("BTCUSDT");

        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerAsync?.Error(ex);
        }
    }

    private async void button29_Click(object sender, EventArgs e)
    {
        try
        {
            var account = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.Binance).FirstOrDefault();

            if (account == null)
                throw new Exception("Load an account.");

            // The cast throws if this account's provider is not a Binance one, and that failure is
            // logged like any other.
            var mdp = (BinanceMarketDataProvider)account.SWExchange.PrivateExchange.MarketDataProviderBase;
            await mdp.GetAllSpotSymbolPriceTickers();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerAsync?.Error(ex);
        }
    }

    private async void button6_Click(object sender, EventArgs e)
    {
        try
        {
            var account = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.Bitmex).FirstOrDefault();

            if (account == null)
                throw new Exception("Load an account.");

            await new BitmexTradeTester(account.SWExchange).OpenOutTheMoneyLong("BTCUSD-Perp");

        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerAsync?.Error(ex);
        }
    }

    private async void button7_Click(object sender, EventArgs e)
    {
        try
        {
            var acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.Bitmex).FirstOrDefault();

            if (acc == null)
                throw new Exception("Load an account.");

            // Inactive orders are filtered out, and each remaining order is turned into a cancel
            // request tied to this account's key and marked as coming from the client.
            var cancelOrderList = acc.SWExchange.GetOrders()
                .Where(x => x.IsActive())
                .Select(x => new SWCancelOrder() { ApiKeyUniqueId = acc.Key.UniqueId, OrderId = x.Id, OrderActionSource = OrderActionSource.Client })
                .ToList();

            // All cancels go through the shared manager in one call rather than straight to the
            // exchange.
            await SandwichManager.Instance.CancelOrders(cancelOrderList);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerAsync?.Error(ex);
        }
    }

    private async void button8_Click(object sender, EventArgs e)
    {
        try
        {
            var acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.ByBit).FirstOrDefault();

            if (acc == null)
                throw new Exception("Load an account.");

            // Same cancel path as the BitMEX button, applied to the first Bybit account.
            var cancelOrderList = acc.SWExchange.GetOrders()
                .Where(x => x.IsActive())
                .Select(x => new SWCancelOrder() { ApiKeyUniqueId = acc.Key.UniqueId, OrderId = x.Id, OrderActionSource = OrderActionSource.Client })
                .ToList();

            await SandwichManager.Instance.CancelOrders(cancelOrderList);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerAsync?.Error(ex);
        }
    }

    private async void btnBannedBybit_Click(object sender, EventArgs e)
    {
        try
        {
            var account = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.ByBit).FirstOrDefault();

            if (account == null)
                throw new Exception("Load an account.");

            var mdp = (BybitMarketDataProvider)account.SWExchange.PrivateExchange.MarketDataProviderBase;
            const int seconds = 10;

            var requestsPerSec = 20;
            // With 20 per second for 10 seconds this gives 200 requests.
            var totalRequests = requestsPerSec * seconds;

            var taskList = new List<Task>();

            for (var i = 0; i < totalRequests; i++)
            {
                // The task is stored without being awaited, so later requests start while earlier
                // replies are still pending.
                taskList.Add(mdp.GetLinearTickerInfo("BTCUSDT"));

                // Integer division gives a 50 ms gap here, which spaces the 200 requests over
                // about 10 seconds.
                await Task.Delay(1000 / requestsPerSec);
            }

            // Waits for every request only after all of them have been sent, so failures surface
            // together at the end.
            await Task.WhenAll(taskList).WithAggregatedExceptions();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerAsync?.Error(ex);
        }
    }
}
