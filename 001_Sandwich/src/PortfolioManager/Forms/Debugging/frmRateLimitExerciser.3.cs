/*
 * Debugging handlers that each pick a loaded demo or testnet account by exchange name, read a
 * count from a text box, and start that many copies of one exchange request together before
 * awaiting them all, so the effect of bursts on the exchange's rate limits can be watched. Every
 * handler follows the same path: find the account, get a provider or tester from it, parse the
 * count, fill a task list, then await the combined task. All failures, including missing accounts,
 * bad input, failed casts and request errors, end in the handler's catch block and go to the async
 * logger rather than to the user.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.AscendEX;
using MITEVEX.Engine.Exchanges.Binance;
using MITEVEX.Engine.Exchanges.BitFlyer;
using MITEVEX.Engine.Exchanges.BitMEX;
using MITEVEX.Engine.Exchanges.Deribit;
using MITEVEX.Engine.Exchanges.FTX;
using MITEVEX.Engine.Exchanges.Gate;
using MITEVEX.Engine.Exchanges.HitBTC;
using MITEVEX.Engine.Exchanges.Huobi;
using MITEVEX.Engine.Exchanges.Kraken;
using MITEVEX.Engine.Exchanges.Kucoin;
using MITEVEX.Engine.Exchanges.MEXC;
using MITEVEX.Engine.Exchanges.OKX;
using MITEVEX.Engine.Exchanges.Phemex;
using MITEVEX.Engine.Exchanges.ProBit;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Utilities;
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
        /// Sends a burst of BitMEX demo price requests for XBTUSD, with the burst size taken from
        /// textBox1.
        /// </summary>
        private async Task button2_Click(object sender, EventArgs e)
        {
            try
            {

                // Takes the first loaded account whose exchange is BitmexDemo; if none is loaded,
                // the exception below is only logged.
                var account = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == MITEVEX.WebService.Models.ExchangeName.BitmexDemo).FirstOrDefault();
                if (account == null) throw new Exception("Load an account.");

                // The direct cast throws InvalidCastException if this account's provider is of
                // another type, and that exception is logged like the rest.
                var marketDataProvider = (BitmexMarketDataProvider)account.SWExchange.PrivateExchange.MarketDataProviderBase;
                if (!int.TryParse(textBox1.Text, out int batchSize)) throw new Exception("Type a number.");

                // The count is also used as the list capacity, so a negative number throws
                // ArgumentOutOfRangeException here, before any request is sent.
                var tasks = new List<Task>(batchSize);

                // Each call starts its request when it is added, and nothing is awaited inside the
                // loop, so all requests are in flight together; a count of 0 adds none, and the
                // await below then finishes at once.
                for (int i = 0; i < batchSize; i++)
                {
                    tasks.Add(marketDataProvider.GetInstrumentPrices(new List<string>() { "XBTUSD" }));
                }


                // rethrow AggregateException with additional info of all the exceptions
                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }
            catch (Exception ex)
            {
                // If Loggers.Instance or its LoggerAsync is null, the error is dropped without any
                // trace.
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerAsync?.Error(ex, nameof(button2_Click));
            }
        }

        /// <summary>
        /// Same burst pattern against the BitMEX demo account, but each task goes through a
        /// BitmexTradeTester and the count comes from textBox3.
        /// </summary>
        private async Task button5_Click(object sender, EventArgs e)
        {
            try
            {

                var account = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == MITEVEX.WebService.Models.ExchangeName.BitmexDemo).FirstOrDefault();
                if (account == null) throw new Exception("Load an account.");

                // One tester instance is shared by every task in the batch.
                var tradeTester = new BitmexTradeTester(account.SWExchange);
                if (!int.TryParse(textBox3.Text, out int batchSize)) throw new Exception("Type a number.");

                var tasks = new List<Task>();

                for (int i = 0; i < batchSize; i++)
                {
                    // Each call is started on the same instrument string, so the batch is N
                    // concurrent identical calls; a count of 0 or less starts none.
                    tasks.Add(tradeTester.OpenOutTheMoneyLong("BTCUSD-Perp"));
                }

                // rethrow AggregateException with additional info of all the exceptions
                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerAsync?.Error(ex, nameof(button5_Click));
            }
        }

        /// <summary>
        /// Same as the BitMEX trade burst, but on the first DeribitDemo account through a
        /// DeribitTradeTester, with the count from textBox4.
        /// </summary>
        private async Task button9_Click(object sender, EventArgs e)
        {
            try
            {

                // Only the first matching account is used, even when several DeribitDemo accounts
                // are loaded.
                var account = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == MITEVEX.WebService.Models.ExchangeName.DeribitDemo).FirstOrDefault();
                if (account == null) throw new Exception("Load an account.");

                var tradeTester = new DeribitTradeTester(account.SWExchange);
                if (!int.TryParse(textBox4.Text, out int batchSize)) throw new Exception("Type a number.");

                var tasks = new List<Task>();

                for (int i = 0; i < batchSize; i++)
                {
                    tasks.Add(tradeTester.OpenOutTheMoneyLong("BTCUSD-Perp"));
                }

                // rethrow AggregateException with additional info of all the exceptions
                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerAsync?.Error(ex, nameof(button9_Click));
            }
        }

        /// <summary>
        /// Bursts Binance testnet calls to GetAllUSDTSymbolPriceTickers on the second loaded
        /// testnet account, with the count from textBox7.
        /// </summary>
        private async Task button30_Click(object sender, EventArgs e)
        {
            try
            {

                // Skip(1) selects the second BinanceTestnet account; with only one loaded,
                // FirstOrDefault returns null and the handler logs "Load an account." and stops.
                var account = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == MITEVEX.WebService.Models.ExchangeName.BinanceTestnet).Skip(1).FirstOrDefault();
                if (account == null) throw new Exception("Load an account.");

                // The account name is logged so the burst can be matched to the account it ran on.
                Loggers.Instance?.LoggerAsync?.Info("Batch testing on account name " + account.AccountName);

                var marketDataProvider = (BinanceMarketDataProvider)account.SWExchange.PrivateExchange.MarketDataProviderBase;
                if (!int.TryParse(textBox7.Text, out int batchSize)) throw new Exception("Type a number.");

                var tasks = new List<Task>();

                for (int i = 0; i < batchSize; i++)
                {
                    tasks.Add(marketDataProvider.GetAllUSDTSymbolPriceTickers());
                }

                // rethrow AggregateException with additional info of all the exceptions
                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerAsync?.Error(ex, nameof(button30_Click));
            }
        }

        /// <summary>
        /// Bursts GetAllSpotSymbolPriceTickers on the second Binance testnet account, reading its
        /// count from textBox7.
        /// </summary>
        private async Task button31_Click(object sender, EventArgs e)
        {
            try
            {

                // As above, the second matching account is chosen, so at least two BinanceTestnet
                // accounts must be loaded.
                var account = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == MITEVEX.WebService.Models.ExchangeName.BinanceTestnet).Skip(1).FirstOrDefault();
                if (account == null) throw new Exception("Load an account.");

                Loggers.Instance?.LoggerAsync?.Info("Batch testing on account name " + account.AccountName);

                var marketDataProvider = (BinanceMarketDataProvider)account.SWExchange.PrivateExchange.MarketDataProviderBase;
                if (!int.TryParse(textBox7.Text, out int batchSize)) throw new Exception("Type a number.");

                var tasks = new List<Task>();

                for (int i = 0; i < batchSize; i++)
                {
                    tasks.Add(marketDataProvider.GetAllSpotSymbolPriceTickers());
                }

                // rethrow AggregateException with additional info of all the exceptions
                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerAsync?.Error(ex, nameof(button31_Click));
            }
        }

        /// <summary>
        /// Runs the same spot ticker burst as the previous handler, but on the first BinanceTestnet
        /// account, still with the count from textBox7.
        /// </summary>
        private async Task button32_Click(object sender, EventArgs e)
        {
            try
            {

                // Without Skip, this takes the first matching account, so this handler and the
                // previous one run on different accounts when two are loaded.
                var account = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == MITEVEX.WebService.Models.ExchangeName.BinanceTestnet).FirstOrDefault();
                if (account == null) throw new Exception("Load an account.");

                Loggers.Instance?.LoggerAsync?.Info("Batch testing on account name " + account.AccountName);

                var marketDataProvider = (BinanceMarketDataProvider)account.SWExchange.PrivateExchange.MarketDataProviderBase;
                if (!int.TryParse(textBox7.Text, out int batchSize)) throw new Exception("Type a number.");

                var tasks = new List<Task>();

                for (int i = 0; i < batchSize; i++)
                {
                    tasks.Add(marketDataProvider.GetAllSpotSymbolPriceTickers());
                }

                // rethrow AggregateException with additional info of all the exceptions
                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerAsync?.Error(ex, nameof(button32_Click));
            }
        }

        /// <summary>
        /// Spot ticker burst on the first Binance testnet account with the count from textBox12,
        /// and without logging the account name first.
        /// </summary>
        private async Task button28_Click(object sender, EventArgs e)
        {
            try
            {

                var account = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == MITEVEX.WebService.Models.ExchangeName.BinanceTestnet).FirstOrDefault();
                if (account == null) throw new Exception("Load an account.");

                var marketDataProvider = (BinanceMarketDataProvider)account.SWExchange.PrivateExchange.MarketDataProviderBase;
                // Text such as "10" yields ten concurrent requests, while "abc" or an empty box
                // fails TryParse and the handler logs "Type a number."
                if (!int.TryParse(textBox12.Text, out int batchSize)) throw new Exception("Type a number.");

                var tasks = new List<Task>();

                for (int i = 0; i < batchSize; i++)
                {
                    tasks.Add(marketDataProvider.GetAllSpotSymbolPriceTickers());
                }

                // rethrow AggregateException with additional info of all the exceptions
                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerAsync?.Error(ex, nameof(button28_Click));
            }
        }
    }
}
