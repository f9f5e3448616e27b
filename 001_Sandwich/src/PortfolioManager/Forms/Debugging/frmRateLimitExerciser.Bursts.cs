/*
 * Fires bursts of concurrent exchange requests from button clicks, so request rate limits can be
 * exercised. Each handler takes the first loaded account whose requestor key matches one exchange,
 * reads a burst size from its own text box, issues that many identical calls and awaits them
 * together. The calls are OpenOutTheMoneyLong through a functional tester, ticker reads through
 * the account's market data provider, or an account summary read. Any failure, from a missing
 * account or an unparsable count to the calls themselves, ends in the handler's catch and goes to
 * the asynchronous logger rather than to the user.
 */
using MITEVEX.Core.Utilities;
using Sandwich.ServiceProviders;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.Binance;
using MITEVEX.Engine.Exchanges.Bybit;
using MITEVEX.Engine.Exchanges.Deribit;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Utilities;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.Debugging
{
    public partial class frmRateLimitExerciser : Form
    {
        /// <summary>
        /// Wired to the Bybit Private button. txtPrivateBybit defaults to 100, so one click with
        /// the default issues 100 calls.
        /// </summary>
        private async void btnPrivateBurstBybit_Click(object sender, EventArgs e)
        {
            // The event signature forces async void, so this catch is what keeps an exception from
            // escaping to the UI thread's synchronization context unhandled.
            try
            {
                // FirstOrDefault picks the first matching account in the loaded list's order. With
                // several Bybit accounts loaded, only that one is exercised; with none, it yields
                // null.
                var oAccount = WinFormsServiceProvider.SubWay.GetLoadedSWExchangesBase().Where(x => x.PrivateExchange.Requestor.Key.ExchangeName == ExchangeName.Bybit).FirstOrDefault();

                // This check runs before the count is parsed, so with no account loaded the log
                // shows this message even if the text box is also invalid.
                if (oAccount is null)
                {
                    throw new Exception("Load an account.");
                }

                // One tester is built per click and shared by every call in the burst.
                var oTradeTester = new BybitFunctionalTester(oAccount, WinFormsServiceProvider.Logger, WinFormsServiceProvider.ExecutionAlgoHelper, WinFormsServiceProvider.TheCurrencyConverter);

                // TryParse accepts zero and negative numbers, and either leaves the loop with no
                // iterations, so WhenAll completes at once and nothing is sent. Text such as "abc"
                // or "1e3" fails here and is logged.
                if (!int.TryParse(txtPrivateBybit.Text, out int count))
                {
                    throw new Exception("Type a number.");
                }

                var tasks = new List<Task>();

                // Each call is started inside the loop and only awaited after it, so the requests
                // overlap as far as the called method allows instead of running one after another.
                for (int i = 0; i < count; i++)
                {
                    tasks.Add(oTradeTester.OpenOutTheMoneyLong("BTCUSD-Perp"));
                }

                // If any call fails, the exception raised by this await lands in the catch.
                // Nothing here cancels or reverses the other calls in the burst.
                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }
            catch (Exception exc)
            {
                // Because of the null-conditional access, the exception is dropped silently when
                // no logger instance exists. nameof keeps the logged source in step with the
                // handler name.
                Loggers.Instance?.LoggerAsync?.Error(exc, nameof(btnPrivateBurstBybit_Click));
            }
        }

        /// <summary>
        /// Wired to the Bybit Public button, with its count read from txtPublicBybit.
        /// </summary>
        private async void btnPublicBurstBybit_Click(object sender, EventArgs e)
        {
            try
            {
                var oAccount = WinFormsServiceProvider.SubWay.GetLoadedSWExchangesBase().Where(x => x.PrivateExchange.Requestor.Key.ExchangeName == ExchangeName.Bybit).FirstOrDefault();

                if (oAccount is null)
                {
                    throw new Exception("Load an account.");
                }

                // This is a direct cast: if the account's provider is some other type,
                // InvalidCastException is thrown and logged like any other failure.
                var oMarketDataProvider = (BybitMarketDataProvider)oAccount.PrivateExchange.MarketDataProviderBase;

                if (!int.TryParse(txtPublicBybit.Text, out int count))
                {
                    throw new Exception("Type a number.");
                }

                // The capacity constructor throws ArgumentOutOfRangeException for a negative
                // capacity, so a count of -1 is logged as an error here. Handlers that use the
                // parameterless constructor simply send nothing for that count.
                var tasks = new List<Task>(count);

                for (int i = 0; i < count; i++)
                {
                    tasks.Add(oMarketDataProvider.GetLinearTickerInfo("BTCUSDT"));
                }

                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerAsync?.Error(exc, nameof(btnPublicBurstBybit_Click));
            }
        }

        /// <summary>
        /// Wired to the Deribit Public button, with its count read from textBox5.
        /// </summary>
        private async void button11_Click(object sender, EventArgs e)
        {
            try
            {
                var oAccount = WinFormsServiceProvider.SubWay.GetLoadedSWExchangesBase().Where(x => x.PrivateExchange.Requestor.Key.ExchangeName == ExchangeName.Deribit).FirstOrDefault();

                if (oAccount is null)
                {
                    throw new Exception("Load an account.");
                }

                if (!int.TryParse(textBox5.Text, out int count))
                {
                    throw new Exception("Type a number.");
                }

                var tasks = new List<Task>(count);

                for (int i = 0; i < count; i++)
                {
                    throw new NotSupportedException("Use another endpoint");
                }

                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerAsync?.Error(exc, nameof(button11_Click));
            }
        }

        /// <summary>
        /// Wired to the Deribit Private button, with its count read from textBox6.
        /// </summary>
        private async void button13_Click(object sender, EventArgs e)
        {
            try
            {
                var oAccount = WinFormsServiceProvider.SubWay.GetLoadedSWExchangesBase().Where(x => x.PrivateExchange.Requestor.Key.ExchangeName == ExchangeName.Deribit).FirstOrDefault();

                if (oAccount is null)
                {
                    throw new Exception("Load an account.");
                }

                if (!int.TryParse(textBox6.Text, out int count))
                {
                    throw new Exception("Type a number.");
                }

                var tasks = new List<Task>(count);

                for (int i = 0; i < count; i++)
                {
                    // The cast sits inside the loop. With count 0, an exchange of another type
                    // goes unnoticed; with any positive count, the first iteration throws before
                    // any task is added.
                    tasks.Add(((DeribitPrivateExchange)oAccount.PrivateExchange).GetDeribitAccountSummary());
                }

                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerAsync?.Error(exc, nameof(button13_Click));
            }
        }

        /// <summary>
        /// Wired to btnPublicBurstBinanceUsdtPerp, with its count read from textBox7.
        /// </summary>
        private async void button15_Click(object sender, EventArgs e)
        {
            try
            {
                var oAccount = WinFormsServiceProvider.SubWay.GetLoadedSWExchangesBase().Where(x => x.PrivateExchange.Requestor.Key.ExchangeName == ExchangeName.Binance).FirstOrDefault();

                if (oAccount is null)
                {
                    throw new Exception("Load an account.");
                }

                // This is logged before the cast and the count parse, so the chosen account name
                // appears even when the burst then fails on either.
                Loggers.Instance?.LoggerAsync?.Info("Batch testing on account name " + oAccount.PrivateExchange.Requestor.Key.AccountName);

                var oMarketDataProvider = (BinanceMarketDataProvider)oAccount.PrivateExchange.MarketDataProviderBase;

                if (!int.TryParse(textBox7.Text, out int count))
                {
                    throw new Exception("Type a number.");
                }

                var tasks = new List<Task>();

                for (int i = 0; i < count; i++)
                {
                    tasks.Add(oMarketDataProvider.GetAllUSDTSymbolPriceTickers());
                }

                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerAsync?.Error(exc, nameof(button15_Click));
            }
        }

        /// <summary>
        /// Wired to btnPrivateBurstBinanceUsdtPerp, with its count read from textBox8.
        /// </summary>
        private async void button18_Click(object sender, EventArgs e)
        {
            try
            {
                var oAccount = WinFormsServiceProvider.SubWay.GetLoadedSWExchangesBase().Where(x => x.PrivateExchange.Requestor.Key.ExchangeName == ExchangeName.Binance).FirstOrDefault();

                if (oAccount is null)
                {
                    throw new Exception("Load an account.");
                }

                var oTradeTester = new BinanceFunctionalTester(oAccount, WinFormsServiceProvider.Logger, WinFormsServiceProvider.ExecutionAlgoHelper, WinFormsServiceProvider.TheCurrencyConverter);

                if (!int.TryParse(textBox8.Text, out int count))
                {
                    throw new Exception("Type a number.");
                }

                var tasks = new List<Task>();

                for (int i = 0; i < count; i++)
                {
                    tasks.Add(oTradeTester.OpenOutTheMoneyLong("BTCUSDT-Perp"));
                }

                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerAsync?.Error(exc, nameof(button18_Click));
            }
        }

        /// <summary>
        /// Wired to btnPrivateBurstBinanceCoinmarginPerp. It follows the same flow as
        /// button18_Click with a different symbol, and reads its count from textBox9.
        /// </summary>
        private async void button21_Click(object sender, EventArgs e)
        {
            try
            {
                var oAccount = WinFormsServiceProvider.SubWay.GetLoadedSWExchangesBase().Where(x => x.PrivateExchange.Requestor.Key.ExchangeName == ExchangeName.Binance).FirstOrDefault();

                if (oAccount is null)
                {
                    throw new Exception("Load an account.");
                }

                var oTradeTester = new BinanceFunctionalTester(oAccount, WinFormsServiceProvider.Logger, WinFormsServiceProvider.ExecutionAlgoHelper, WinFormsServiceProvider.TheCurrencyConverter);

                if (!int.TryParse(textBox9.Text, out int count))
                {
                    throw new Exception("Type a number.");
                }

                var tasks = new List<Task>();

                for (int i = 0; i < count; i++)
                {
                    tasks.Add(oTradeTester.OpenOutTheMoneyLong("BTCUSD-Perp"));
                }

                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerAsync?.Error(exc, nameof(button21_Click));
            }
        }

        /// <summary>
        /// Both coin-margined Public buttons are wired to this handler, so either one reads
        /// textBox10 and sends the same GetAllCoinMarginedSymbolPriceTickers burst.
        /// </summary>
        private async void button23_Click(object sender, EventArgs e)
        {
            try
            {
                var oAccount = WinFormsServiceProvider.SubWay.GetLoadedSWExchangesBase().Where(x => x.PrivateExchange.Requestor.Key.ExchangeName == ExchangeName.Binance).FirstOrDefault();

                if (oAccount is null)
                {
                    throw new Exception("Load an account.");
                }

                var oMarketDataProvider = (BinanceMarketDataProvider)oAccount.PrivateExchange.MarketDataProviderBase;

                if (!int.TryParse(textBox10.Text, out int count))
                {
                    throw new Exception("Type a number.");
                }

                var tasks = new List<Task>();

                for (int i = 0; i < count; i++)
                {
                    tasks.Add(oMarketDataProvider.GetAllCoinMarginedSymbolPriceTickers());
                }

                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerAsync?.Error(exc, nameof(button23_Click));
            }
        }

        /// <summary>
        /// Wired to btnPrivateBurstBinanceCoinmarginUsdq, with its count read from textBox11.
        /// </summary>
        private async void button26_Click(object sender, EventArgs e)
        {
            try
            {
                var oAccount = WinFormsServiceProvider.SubWay.GetLoadedSWExchangesBase().Where(x => x.PrivateExchange.Requestor.Key.ExchangeName == ExchangeName.Binance).FirstOrDefault();

                if (oAccount is null)
                {
                    throw new Exception("Load an account.");
                }

                var oTradeTester = new BinanceFunctionalTester(oAccount, WinFormsServiceProvider.Logger, WinFormsServiceProvider.ExecutionAlgoHelper, WinFormsServiceProvider.TheCurrencyConverter);

                if (!int.TryParse(textBox11.Text, out int count))
                {
                    throw new Exception("Type a number.");
                }

                var tasks = new List<Task>();

                for (int i = 0; i < count; i++)
                {
                    tasks.Add(oTradeTester.OpenOutTheMoneyLong("BTCUSDT"));
                }

                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerAsync?.Error(exc, nameof(button26_Click));
            }
        }
    }
}
