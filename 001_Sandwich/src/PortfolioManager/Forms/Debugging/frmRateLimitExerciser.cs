/*
 * Debug form handlers that each fire a burst of concurrent identical requests at one loaded
 * exchange account, to observe how the exchange responds to heavy traffic. Each click looks up an
 * account by exchange from SandwichManager, reads a request count from its own textbox, starts
 * that many calls before awaiting any of them, and then awaits them together. Every failure,
 * including a missing account or a count that is not a number, is caught and handed to the async
 * logger under the handler's name. The handlers keep no state between clicks and read the account
 * list again each time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.Bybit;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Utilities;
using MITEVEX.WebService.Models;
using MITEVEX.Engine.Exchanges.KrakenSpot;
using MITEVEX.Engine.Exchanges.OKX;

namespace Sandwich.PortfolioManager.Forms.Debugging
{
    public partial class frmRateLimitExerciser : Form
    {
        /// <summary>
        /// Targets the second Bybit account in GetAccounts order, and reads its count from the same
        /// txtPublicBybit box as btnBurst1Bybit_Click, so both Bybit bursts always send the same
        /// number of requests.
        /// </summary>
        private async void BtnBurst2Bybit_Click(object sender, EventArgs e)
        {
            try
            {
                // Skip(1) drops the first Bybit match, so with exactly one Bybit account loaded
                // FirstOrDefault yields null and the next line reports "Load an account."
                SandwichManager_Account sandwichManager_Account = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == MITEVEX.WebService.Models.ExchangeName.Bybit).Skip(1).FirstOrDefault();
                // The exception is thrown inside the try so the message reaches the logger through
                // the catch below.
                if (sandwichManager_Account == null) { throw new Exception("Load an account."); }
                Loggers.Instance?.LoggerAsync?.Info("Batch testing on account name " + sandwichManager_Account.AccountName);
                // The cast raises InvalidCastException if the account's provider is not the Bybit
                // type; that is caught and logged like any other failure.
                BybitMarketDataProvider bybitMarketDataProvider = (BybitMarketDataProvider)sandwichManager_Account.SWExchange.PrivateExchange.MarketDataProviderBase;
                // A count such as "abc" fails to parse and is logged. Zero or a negative count
                // parses, the loop body never runs, and WhenAll over the empty list completes at
                // once.
                if (!int.TryParse(this.txtPublicBybit.Text, out int number)) { throw new Exception("Type a number."); }
                List<Task> tasks = new List<Task>();
                // Each call is started and its task stored without awaiting, so all requests are
                // in flight together; awaiting inside the loop would send them one after another.
                for (int i = 0; i < number; i++)
                {
                    tasks.Add(bybitMarketDataProvider.GetSpotTickers());
                }
                // The combined task is awaited through WithAggregatedExceptions, and any exception
                // that escapes the await is logged by the catch.
                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }
            catch (Exception ex)
            {
                // In an async void handler an exception that is not caught here would be raised on
                // the UI thread's context rather than returned to the caller.
                Loggers.Instance?.LoggerAsync?.Error(ex, nameof(BtnBurst2Bybit_Click));
            }
        }

        /// <summary>
        /// Same burst as BtnBurst2Bybit_Click, but against the first Bybit account found.
        /// </summary>
        private async void btnBurst1Bybit_Click(object sender, EventArgs e)
        {
            try
            {
                SandwichManager_Account sandwichManager_Account = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == MITEVEX.WebService.Models.ExchangeName.Bybit).FirstOrDefault();
                if (sandwichManager_Account == null) { throw new Exception("Load an account."); }
                Loggers.Instance?.LoggerAsync?.Info("Batch testing on account name " + sandwichManager_Account.AccountName);
                BybitMarketDataProvider bybitMarketDataProvider = (BybitMarketDataProvider)sandwichManager_Account.SWExchange.PrivateExchange.MarketDataProviderBase;
                if (!int.TryParse(this.txtPublicBybit.Text, out int number)) { throw new Exception("Type a number."); }
                List<Task> tasks = new List<Task>();
                for (int i = 0; i < number; i++)
                {
                    tasks.Add(bybitMarketDataProvider.GetSpotTickers());
                }
                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerAsync?.Error(ex, nameof(btnBurst1Bybit_Click));
            }
        }

        private async void btnKrakenBurstPublic_Click(object sender, EventArgs e)
        {
            try
            {
                // Uses the first Kraken account, read again on each click.
                SandwichManager_Account sandwichManager_Account = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == MITEVEX.WebService.Models.ExchangeName.Kraken).FirstOrDefault();
                if (sandwichManager_Account == null) { throw new Exception("Load an account."); }
                KrakenSpotMarketDataProvider krakenSpotMarketDataProvider = (KrakenSpotMarketDataProvider)sandwichManager_Account.SWExchange.PrivateExchange.MarketDataProviderBase;
                if (!int.TryParse(this.txtKrakenBurstPublic.Text, out int number)) { throw new Exception("Type a number."); }
                // The list capacity is the parsed count, so a negative count such as "-3" throws
                // ArgumentOutOfRangeException here and is logged, whereas the Bybit handlers
                // simply send nothing.
                List<Task> tasks = new List<Task>(number);
                for (int i = 0; i < number; i++)
                {
                    // Every call asks for the same pair, written in the "XBT/USDT" form.
                    tasks.Add(krakenSpotMarketDataProvider.GetTickerInformation("XBT/USDT"));
                }
                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerAsync?.Error(ex, nameof(btnKrakenBurstPublic_Click));
            }
        }

        private async void btnKrakenPlaceBurstMatching_Click(object sender, EventArgs e)
        {
            try
            {
                SandwichManager_Account sandwichManager_Account = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == MITEVEX.WebService.Models.ExchangeName.Kraken).FirstOrDefault();
                if (sandwichManager_Account == null) { throw new Exception("Load an account."); }
                // One tester instance, built on the account's SWExchange, is shared by every call
                // in the burst.
                KrakenSpotTradeTester krakenSpotTradeTester = new KrakenSpotTradeTester(sandwichManager_Account.SWExchange);
                if (!int.TryParse(this.txtKrakenBurstPrivateMatching.Text, out int number)) { throw new Exception("Type a number."); }
                List<Task> tasks = new List<Task>();
                for (int i = 0; i < number; i++)
                {
                    // Each call passes the symbol in the "BTCUSDT" form, not the slash form used
                    // by the ticker burst.
                    tasks.Add(krakenSpotTradeTester.OpenOutTheMoneyLong("BTCUSDT"));
                }
                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerAsync?.Error(ex, nameof(btnKrakenPlaceBurstMatching_Click));
            }
        }

        private async void btnKrakenPrivateBurstNonMatching_Click(object sender, EventArgs e)
        {
            try
            {
                SandwichManager_Account sandwichManager_Account = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == MITEVEX.WebService.Models.ExchangeName.Kraken).FirstOrDefault();
                if (sandwichManager_Account == null) { throw new Exception("Load an account."); }
                if (!int.TryParse(this.txtKrakenPrivateBurstNonMatching.Text, out int number)) { throw new Exception("Type a number."); }
                // Pre-sized like the public Kraken burst, so a negative count is rejected here and
                // logged.
                List<Task> tasks = new List<Task>(number);
                for (int i = 0; i < number; i++)
                {
                    // The cast is repeated on each pass; if the private exchange is not the Kraken
                    // type it fails on the first pass, before any request starts.
                    tasks.Add(((KrakenSpotPrivateExchange)sandwichManager_Account.SWExchange.PrivateExchange).GetBalances());
                }
                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerAsync?.Error(ex, nameof(btnKrakenPrivateBurstNonMatching_Click));
            }
        }

        private async void btnOKXBurstPublic_Click(object sender, EventArgs e)
        {
            try
            {
                SandwichManager_Account sandwichManager_Account = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == MITEVEX.WebService.Models.ExchangeName.OKX).FirstOrDefault();
                if (sandwichManager_Account == null) { throw new Exception("Load an account."); }
                // Reaches the OKX market data provider through the account's private exchange; a
                // different provider type makes the cast throw and the error is logged.
                OKXMarketDataProvider oKXMarketDataProvider = (OKXMarketDataProvider)sandwichManager_Account.SWExchange.PrivateExchange.MarketDataProviderBase;
                if (!int.TryParse(this.txtOKXBurstPublic.Text, out int number)) { throw new Exception("Type a number."); }
                List<Task> tasks = new List<Task>(number);
                for (int i = 0; i < number; i++)
                {
                    // Every request asks for SWAP instrument tickers.
                    tasks.Add(oKXMarketDataProvider.GetTickers(OKXInstrumentType.SWAP));
                }
                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerAsync?.Error(ex, nameof(btnOKXBurstPublic_Click));
            }
        }

        private async void btnOKXPrivateBurst_Click(object sender, EventArgs e)
        {
            try
            {
                SandwichManager_Account sandwichManager_Account = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == MITEVEX.WebService.Models.ExchangeName.OKX).FirstOrDefault();
                if (sandwichManager_Account == null) { throw new Exception("Load an account."); }
                if (!int.TryParse(this.txtOKXPrivateBurst.Text, out int number)) { throw new Exception("Type a number."); }
                List<Task> tasks = new List<Task>(number);
                for (int i = 0; i < number; i++)
                {
                    // As in the Kraken private burst, the cast is done per pass, and every call
                    // asks the same account for its balances.
                    tasks.Add(((OKXPrivateExchange)sandwichManager_Account.SWExchange.PrivateExchange).GetBalances());
                }
                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerAsync?.Error(ex, nameof(btnOKXPrivateBurst_Click));
            }
        }

        private async void btnOKXPrivateMatchingBurst_Click(object sender, EventArgs e)
        {
            try
            {
                SandwichManager_Account sandwichManager_Account = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == MITEVEX.WebService.Models.ExchangeName.OKX).FirstOrDefault();
                if (sandwichManager_Account == null) { throw new Exception("Load an account."); }
                // The tester wraps the account's SWExchange and is reused for every call in the
                // burst.
                OKXTradeTester oKXTradeTester = new OKXTradeTester(sandwichManager_Account.SWExchange);
                if (!int.TryParse(this.txtOKXPrivateMatchingBurst.Text, out int number)) { throw new Exception("Type a number."); }
                // Unlike the other OKX handlers this list is not pre-sized, so a negative count
                // produces an empty burst instead of an exception.
                List<Task> tasks = new List<Task>();
                for (int i = 0; i < number; i++)
                {
                    // Each call passes the "BTCUSD-Perp" symbol; all the calls start before the
                    // single await below.
                    tasks.Add(oKXTradeTester.OpenOutTheMoneyLong("BTCUSD-Perp"));
                }
                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerAsync?.Error(ex, nameof(btnOKXPrivateMatchingBurst_Click));
            }
        }
    }
}
