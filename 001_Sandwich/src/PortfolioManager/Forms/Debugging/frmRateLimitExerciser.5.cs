/*
 * Button handlers on a debugging form, each of which sends one request to an account on Kraken
 * spot, OKX, Bybit or Deribit so that exchange rate limits can be exercised by hand. Each handler
 * takes the first loaded account for its exchange from SandwichManager and throws "Load an
 * account." if there is none. It then either casts the account's private exchange or market data
 * provider to the exchange-specific type, or wraps the account's SWExchange in a trade tester, and
 * awaits a single call. Every exception is caught and handed to the async logger, because an
 * exception escaping an async void handler would reach the UI thread.
 */
#region

using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.Bybit;
using MITEVEX.Engine.Exchanges.Deribit;
using MITEVEX.Engine.Exchanges.KrakenSpot;
using MITEVEX.Engine.Exchanges.OKX;
using MITEVEX.Engine.Exchanges.SW_Broker;
using MITEVEX.Engine.Logging;
using MITEVEX.WebService.Models;

#endregion

namespace Sandwich.PortfolioManager.Forms.Debugging;

public partial class frmRateLimitExerciser : Form
{
    #region Method Implementations

    #region Kraken

    /// <summary>
    /// Calls the private balances endpoint once, using the first Kraken spot account.
    /// </summary>
    private async void btnKrakenPrivateOne_Click(object sender, EventArgs e)
    {
        try
        {
            // FirstOrDefault keeps the order of GetAccounts, so when several Kraken spot accounts
            // are loaded only the first is used.
            var acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.KrakenSpot).FirstOrDefault();
            if (acc is null)
            {
                throw new Exception("Load an account.");
            }

            // If the private exchange is not a KrakenSpotPrivateExchange, the as-cast yields null
            // despite the ! operator, and the resulting NullReferenceException is caught and
            // logged below.
            await (acc.SWExchange.PrivateExchange as KrakenSpotPrivateExchange)!.GetBalances();
        }
        catch (Exception ex)
        {
            // Because of the null-conditional operators, the error is silently dropped when
            // Loggers.Instance or LoggerAsync is null.
            Loggers.Instance?.LoggerAsync?.Error(ex);
        }
    }

    /// <summary>
    /// Sends one public ticker request, reached through the market data provider attached to the
    /// account's private exchange.
    /// </summary>
    private async void btnKrakenSinglePublic_Click(object sender, EventArgs e)
    {
        try
        {
            var acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.KrakenSpot).FirstOrDefault();
            if (acc is null)
            {
                throw new Exception("Load an account.");
            }

            await (acc.SWExchange.PrivateExchange.MarketDataProviderBase as KrakenSpotMarketDataProvider)!.GetTickerInformation("XBT/USDT");
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerAsync?.Error(ex);
        }
    }

    #endregion

    #region OKX

    /// <summary>
    /// Cancels every active order on the first OKX account in one batch through SandwichManager
    /// rather than through the exchange object directly.
    /// </summary>
    private async void btnOKXPrivateCancelAll_Click(object sender, EventArgs e)
    {
        try
        {
            var acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.OKX).FirstOrDefault();
            if (acc is null)
            {
                throw new Exception("Load an account.");
            }

            // Only orders whose IsActive() is true are included. Each request carries the account
            // key's UniqueId and is marked as UI-requested. ToList builds the whole list before
            // the await, so the order snapshot is fixed at this point.
            var orderList = acc.SWExchange.GetOrders().Where(x => x.IsActive()).Select(x => new SWCancelOrder
            {
                ApiKeyUniqueId = acc.Key.UniqueId,
                OrderId = x.Id,
                OrderActionSource = OrderActionSource.UIRequested
            }).ToList();

            await SandwichManager.Instance.CancelOrders(orderList);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerAsync?.Error(ex);
        }
    }

    /// <summary>
    /// Places one test order through OKXTradeTester, which wraps the account's SWExchange, and so
    /// exercises the order-matching limit rather than a read endpoint.
    /// </summary>
    private async void btnOKXPrivateMatchingSingle_Click(object sender, EventArgs e)
    {
        try
        {
            var acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.OKX).FirstOrDefault();
            if (acc is null)
            {
                throw new Exception("Load an account.");
            }

            await new OKXTradeTester(acc.SWExchange).OpenOutTheMoneyLong("BTCUSD-Perp");
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerAsync?.Error(ex);
        }
    }

    /// <summary>
    /// Calls the OKX private balances endpoint once.
    /// </summary>
    private async void btnOKXPrivateSingle_Click(object sender, EventArgs e)
    {
        try
        {
            var acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.OKX).FirstOrDefault();
            if (acc is null)
            {
                throw new Exception("Load an account.");
            }

            await (acc.SWExchange.PrivateExchange as OKXPrivateExchange)!.GetBalances();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerAsync?.Error(ex);
        }
    }

    /// <summary>
    /// Requests tickers for the Swap instrument type in a single public call.
    /// </summary>
    private async void btnOKXSinglePublic_Click(object sender, EventArgs e)
    {
        try
        {
            var acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.OKX).FirstOrDefault();
            if (acc is null)
            {
                throw new Exception("Load an account.");
            }

            await (acc.SWExchange.PrivateExchange.MarketDataProviderBase as OKXMarketDataProvider)!.GetTickers(OKXInstrumentType.Swap);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerAsync?.Error(ex);
        }
    }

    #endregion

    #region Bybit

    /// <summary>
    /// Bybit counterpart of the OKX single-order test, with the same symbol string passed to
    /// BybitTradeTester.
    /// </summary>
    private async void btnPlaceOneBybit_Click(object sender, EventArgs e)
    {
        try
        {
            var acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.Bybit).FirstOrDefault();
            if (acc is null)
            {
                throw new Exception("Load an account.");
            }

            await new BybitTradeTester(acc.SWExchange).OpenOutTheMoneyLong("BTCUSD-Perp");
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerAsync?.Error(ex);
        }
    }

    /// <summary>
    /// Queries one linear ticker; the symbol is written without a separator, unlike the Kraken
    /// call.
    /// </summary>
    private async void btnPublicOneBybit_Click(object sender, EventArgs e)
    {
        try
        {
            var acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.Bybit).FirstOrDefault();
            if (acc is null)
            {
                throw new Exception("Load an account.");
            }

            await (acc.SWExchange.PrivateExchange.MarketDataProviderBase as BybitMarketDataProvider)!.GetLinearTickerInfo("BTCUSDT");
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerAsync?.Error(ex);
        }
    }

    #endregion

    #region Deribit

    /// <summary>
    /// Places one Deribit test order through DeribitTradeTester, using the same symbol string as
    /// the OKX and Bybit tests.
    /// </summary>
    private async void button10_Click(object sender, EventArgs e)
    {
        try
        {
            var acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.Deribit).FirstOrDefault();
            if (acc is null)
            {
                throw new Exception("Load an account.");
            }

            await new DeribitTradeTester(acc.SWExchange).OpenOutTheMoneyLong("BTCUSD-Perp");
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerAsync?.Error(ex);
        }
    }

    /// <summary>
    /// The account check runs first, so with no Deribit account loaded the logged message is "Load
    /// an account." rather than the one thrown below.
    /// </summary>
    private async void button12_Click(object sender, EventArgs e)
    {
        try
        {
            var acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.Deribit).FirstOrDefault();
            if (acc is null)
            {
                throw new Exception("Load an account.");
            }

            throw new NotImplementedException("Use another endpoint");
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerAsync?.Error(ex);
        }
    }

    #endregion

    #endregion
}
