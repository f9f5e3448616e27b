/*
 * Debug button handlers that each send one exchange request, or one batch of order cancellations,
 * using the first loaded account of a given exchange. Every handler follows the same path: find
 * the account through SandwichManager.Instance, throw if none is loaded, cast the account's
 * exchange or market-data provider to the exchange-specific type, await the call, and log any
 * exception. Handlers share no state. Each reads SandwichManager's current accounts and orders at
 * the moment it is clicked.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.Binance;
using MITEVEX.Engine.Exchanges.BitMEX;
using MITEVEX.Engine.Exchanges.Deribit;
using MITEVEX.Engine.Logging;
using MITEVEX.WebService.Models;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.Debugging;

public partial class frmRateLimitExerciser : Form
{
    /// <summary>
    /// Because this handler is async void, an exception leaving it would surface on the UI
    /// synchronization context instead of reaching a caller, so each handler wraps its whole body
    /// in try/catch and logs.
    /// </summary>
    private async void button1_Click(object sender, EventArgs e)
    {
        try
        {
            // Only the first BitMEX account in GetAccounts order is used. Any further BitMEX
            // accounts are ignored.
            SandwichManager_Account? account = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.BitMEX).FirstOrDefault();
            // This exception is caught a few lines below, so a missing account ends up in the log
            // rather than in a dialog.
            if (account == null)
                throw new Exception("Load an account.");

            // The direct cast throws InvalidCastException if the provider is not the BitMEX type,
            // and that exception also goes to the catch.
            var x = await ((BitmexMarketDataProvider)account.SWExchange.PrivateExchange.MarketDataProviderBase).GetInstrumentPrices(new List<string> { "XBTUSD" });
        }
        catch (Exception ee)
        {
            // With both null-conditional operators, nothing is recorded when the logger or its
            // async logger has not been set up.
            Loggers.Instance?.LoggerAsync?.Error(ee, nameof(button1_Click));
        }
    }

    private async void button14_Click(object sender, EventArgs e)
    {
        try
        {
            // Here the cast targets the private exchange object itself rather than its market data
            // provider. A mismatched type throws into the catch.
            SandwichManager_Account? account = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.Deribit).FirstOrDefault();
            if (account == null)
                throw new Exception("Load an account.");

            await ((DeribitPrivateExchange)account.SWExchange.PrivateExchange).GetDeribitAccountSummary();
        }
        catch (Exception ee)
        {
            Loggers.Instance?.LoggerAsync?.Error(ee, nameof(button14_Click));
        }
    }

    private async void button16_Click(object sender, EventArgs e)
    {
        try
        {
            SandwichManager_Account? account = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.Binance).FirstOrDefault();
            if (account == null)
                throw new Exception("Load an account.");

            // Requests every USDT symbol ticker through the Binance provider. Compare
            // button24_Click, which fetches the coin-margined set through the same provider.
            await ((BinanceMarketDataProvider)account.SWExchange.PrivateExchange.MarketDataProviderBase).GetAllUSDTSymbolPriceTickers();
        }
        catch (Exception ee)
        {
            Loggers.Instance?.LoggerAsync?.Error(ee, nameof(button16_Click));
        }
    }

    private async void button17_Click(object sender, EventArgs e)
    {
        try
        {
            SandwichManager_Account? acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.Binance).FirstOrDefault();
            if (acc == null)
                throw new Exception("Load an account.");

            // Builds one cancel request per active order of kind FuturesPhysicalDelivered, each
            // carrying this account's key id and the mass-cancel source. If no order matches, the
            // list starts empty.
            List<SWCancelOrder> cancelOrders = acc.SWExchange.GetOrders().Where(x => x.IsActive() && x.ExchangeInstrumentKind == ExchangeInstrumentKind.FuturesPhysicalDelivered).Select(x => new SWCancelOrder //          Loop through flattenable orders
            {
                ApiKeyUniqueId = acc.Key.UniqueId,
                OrderId = x.Id,
                OrderActionSource = OrderActionSource.UserClickedMassCancelOrdersButton
            }).ToList();

            cancelOrders.Add(new SWCancelOrder
            {
                ApiKeyUniqueId = "blah",
                OrderId = "blahh",
                OrderActionSource = OrderActionSource.UserClickedMassCancelOrdersButton
            });

            // The whole batch goes to CancelOrders in a single call, not one call per order.
            await SandwichManager.Instance.CancelOrders(cancelOrders);
        }
        catch (Exception ee)
        {
            Loggers.Instance?.LoggerAsync?.Error(ee, nameof(button17_Click));
        }
    }

    private async void button19_Click(object sender, EventArgs e)
    {
        try
        {
            SandwichManager_Account? acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.Binance).FirstOrDefault();
            if (acc == null)
                throw new Exception("Load an account.");

            // A new BinanceTradeTester is bound to this account's exchange, and
            // OpenOutTheMoneyLong is called for BTCUSDT-Perp. button22_Click does the same for
            // BTCUSD-Perp.
            await new BinanceTradeTester(acc.SWExchange).OpenOutTheMoneyLong("BTCUSDT-Perp");
        }
        catch (Exception ee)
        {
            Loggers.Instance?.LoggerAsync?.Error(ee, nameof(button19_Click));
        }
    }

    private async void button20_Click(object sender, EventArgs e)
    {
        try
        {
            SandwichManager_Account? acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.Binance).FirstOrDefault();
            if (acc == null)
                throw new Exception("Load an account.");

            // Same selection as button17_Click, but matching FuturesInversePhysicalDelivered and
            // adding no extra request. When nothing matches, CancelOrders receives an empty list.
            List<SWCancelOrder> cancelOrders = acc.SWExchange.GetOrders().Where(x => x.IsActive() && x.ExchangeInstrumentKind == ExchangeInstrumentKind.FuturesInversePhysicalDelivered).Select(x => new SWCancelOrder //          Loop through flattenable orders
            {
                ApiKeyUniqueId = acc.Key.UniqueId,
                OrderId = x.Id,
                OrderActionSource = OrderActionSource.UserClickedMassCancelOrdersButton
            }).ToList();

            await SandwichManager.Instance.CancelOrders(cancelOrders);
        }
        catch (Exception ee)
        {
            Loggers.Instance?.LoggerAsync?.Error(ee, nameof(button20_Click));
        }
    }

    private async void button22_Click(object sender, EventArgs e)
    {
        try
        {
            SandwichManager_Account? acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.Binance).FirstOrDefault();
            if (acc == null)
                throw new Exception("Load an account.");

            // Same tester call as button19_Click, with the BTCUSD-Perp symbol instead of
            // BTCUSDT-Perp.
            await new BinanceTradeTester(acc.SWExchange).OpenOutTheMoneyLong("BTCUSD-Perp");
        }
        catch (Exception ee)
        {
            Loggers.Instance?.LoggerAsync?.Error(ee, nameof(button22_Click));
        }
    }

    private async void button24_Click(object sender, EventArgs e)
    {
        try
        {
            SandwichManager_Account? account = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.Binance).FirstOrDefault();
            if (account == null)
                throw new Exception("Load an account.");

            // Fetches the coin-margined ticker set. The provider cast has the same failure path as
            // in button16_Click.
            await ((BinanceMarketDataProvider)account.SWExchange.PrivateExchange.MarketDataProviderBase).GetAllCoinMarginedSymbolPriceTickers();
        }
        catch (Exception ee)
        {
            Loggers.Instance?.LoggerAsync?.Error(ee, nameof(button24_Click));
        }
    }

    private async void button25_Click(object sender, EventArgs e)
    {
        try
        {
            SandwichManager_Account? acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.Binance).FirstOrDefault();
            if (acc == null)
                throw new Exception("Load an account.");

            // Same batch again, this time selecting active Spot orders only.
            List<SWCancelOrder> cancelOrders = acc.SWExchange.GetOrders().Where(x => x.IsActive() && x.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot).Select(x => new SWCancelOrder //          Loop through flattenable orders
            {
                ApiKeyUniqueId = acc.Key.UniqueId,
                OrderId = x.Id,
                OrderActionSource = OrderActionSource.UserClickedMassCancelOrdersButton
            }).ToList();

            await SandwichManager.Instance.CancelOrders(cancelOrders);
        }
        catch (Exception ee)
        {
            Loggers.Instance?.LoggerAsync?.Error(ee, nameof(button25_Click));
        }
    }
}
