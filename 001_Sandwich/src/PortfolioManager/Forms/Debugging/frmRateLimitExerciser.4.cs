/*
 * Debug-form handlers that send order traffic to whichever exchange accounts are loaded in the
 * SandwichManager singleton, one exchange per handler. Each handler looks up the first account for
 * its exchange and throws if none is loaded. It sends every exception, including that one, to the
 * async logger so none escapes. The placing handlers wrap the account's SWExchange in an
 * exchange-specific trade tester, cast it to TradeTesterBase, and ask it for out-of-the-money
 * orders on a fixed symbol. The cancelling handlers turn the exchange's active orders into
 * SWCancelOrder requests tagged with the account key and RateLimitTester as source, and submit
 * them in one CancelOrders call. Handlers declared async Task run their body on the caller's
 * thread, while the void handlers hand the work to Task.Run.
 */
using Google.Authenticator;
using HighCharts.Wrapper;
using Newtonsoft.Json;
using MITEVEX.Engine;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.OKX;
using MITEVEX.Engine.Logging;
using MITEVEX.Models;
using MITEVEX.Models.Exchanges.OKX;
using MITEVEX.WebService.Models;

namespace Sandwich.PortfolioManager.Forms.Debugging
{
    public partial class frmRateLimitExerciser : Form
    {
        /// <summary>
        /// The body contains no await, so it runs to completion synchronously on the caller's
        /// thread before the returned Task is handed back.
        /// </summary>
        public async Task btnBybitOpenMatchingUsdt_Click()
        {
            try
            {
                // FirstOrDefault takes the first ByBit account in the order GetAccounts returns
                // them, so with several ByBit accounts only that one is exercised; with none it
                // yields null.
                SandwichManager_Account acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.ByBit).FirstOrDefault();

                // This exception goes straight to the catch below and is only logged, so the
                // caller sees nothing beyond the log entry.
                if (acc == null)
                    throw new Exception("Load an account.");

                // The tester is built around this account's own SWExchange, so its orders go
                // through that account's exchange instance; the symbol is a literal fixed for this
                // exchange.
                var x = ((TradeTesterBase)new MITEVEX.Engine.Exchanges.BybitFutures.BybitFuturesTradeTester(acc.SWExchange)).OpenOutTheMoneyBuySellUsdt("BTCUSDT");
            }

            catch (Exception ex)
            {
                // Because of the null-conditional access, the error is dropped without any output
                // if the logger singleton or its async logger is not set.
                Loggers.Instance?.LoggerAsync?.Error(ex, nameof(btnBybitOpenMatchingUsdt_Click));
            }
        }

        /// <summary>
        /// Same flow as the Bybit handler, using the first Binance account and the Binance futures
        /// tester.
        /// </summary>
        public async Task btnBinanceOpenMatchingUsdt_Click()
        {
            try
            {
                SandwichManager_Account acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.Binance).FirstOrDefault();

                if (acc == null)
                    throw new Exception("Load an account.");

                var x = ((TradeTesterBase)new MITEVEX.Engine.Exchanges.BinanceFutures.BinanceFuturesTradeTester(acc.SWExchange)).OpenOutTheMoneyBuySellUsdt("BTCUSDT");
            }

            catch (Exception ex)
            {
                Loggers.Instance?.LoggerAsync?.Error(ex, nameof(btnBinanceOpenMatchingUsdt_Click));
            }
        }

        /// <summary>
        /// Kraken goes through the spot tester and its OpenOutTheMoneyLong member instead of the
        /// buy/sell member that the futures handlers use.
        /// </summary>
        public async Task btnKrakenOpenMatchingUsdt_Click()
        {
            try
            {
                SandwichManager_Account acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.Kraken).FirstOrDefault();

                if (acc == null)
                    throw new Exception("Load an account.");

                var x = ((TradeTesterBase)new MITEVEX.Engine.Exchanges.KrakenSpot.KrakenSpotTradeTester(acc.SWExchange)).OpenOutTheMoneyLong("BTCUSDT");
            }

            catch (Exception ex)
            {
                Loggers.Instance?.LoggerAsync?.Error(ex, nameof(btnKrakenOpenMatchingUsdt_Click));
            }
        }

        public async Task btnOkxOpenMatchingUsdt_Click()
        {
            try
            {
                SandwichManager_Account acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.OKX).FirstOrDefault();

                if (acc == null)
                    throw new Exception("Load an account.");

                // OKX takes the hyphenated symbol form and the OpenOutTheMoneyBuySell member
                // without the Usdt suffix; the tester type comes from the imported OKX namespace.
                var x = ((TradeTesterBase)new OKXTradeTester(acc.SWExchange)).OpenOutTheMoneyBuySell("BTC-USDT");
            }

            catch (Exception ex)
            {
                Loggers.Instance?.LoggerAsync?.Error(ex, nameof(btnOkxOpenMatchingUsdt_Click));
            }
        }

        public async Task btnKucoinOpenMatchingUsdt_Click()
        {
            try
            {
                SandwichManager_Account acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.KuCoin).FirstOrDefault();

                if (acc == null)
                    throw new Exception("Load an account.");

                // KuCoin futures passes its own contract symbol literal, not the BTCUSDT string
                // used by the Bybit and Binance handlers.
                var x = ((TradeTesterBase)new MITEVEX.Engine.Exchanges.KuCoinFutures.KuCoinFuturesTradeTester(acc.SWExchange)).OpenOutTheMoneyBuySellUsdt("XBTUSDTM");
            }

            catch (Exception ex)
            {
                Loggers.Instance?.LoggerAsync?.Error(ex, nameof(btnKucoinOpenMatchingUsdt_Click));
            }
        }

        /// <summary>
        /// The futures qualifier exists only in the handler name; the account filter matches on
        /// ExchangeName.KuCoin alone.
        /// </summary>
        public async Task btnKucoinFuturesCancelAll_Click()
        {
            try
            {
                SandwichManager_Account acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.KuCoin).FirstOrDefault();

                if (acc == null)
                    throw new Exception("Load an account.");

                // Each order from GetOrders that reports IsActive becomes one SWCancelOrder
                // carrying the account key's UniqueId, the order Id and RateLimitTester as source.
                // For example, three active orders and two filled ones give a list of three.
                // GetAwaiter().GetResult() blocks until CancelOrders finishes and rethrows its
                // exception unwrapped, so the catch logs the original error rather than an
                // AggregateException.
                var x = SandwichManager.Instance.CancelOrders(
                       acc.SWExchange.GetOrders().Where(x => x.IsActive())
                       .Select(x => new SWCancelOrder
                       {
                           ApiKeyUniqueId = acc.Key.UniqueId,
                           OrderId = x.Id,
                           OrderActionSource = OrderActionSource.RateLimitTester
                       }).ToList()
                    ).GetAwaiter().GetResult();
            }

            catch (Exception ex)
            {
                Loggers.Instance?.LoggerAsync?.Error(ex, nameof(btnKucoinFuturesCancelAll_Click));
            }
        }

        /// <summary>
        /// Same cancel-all flow, for the first OKX account.
        /// </summary>
        public async Task btnOkxCancelAll_Click()
        {
            try
            {
                SandwichManager_Account acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.OKX).FirstOrDefault();

                if (acc == null)
                    throw new Exception("Load an account.");

                var x = SandwichManager.Instance.CancelOrders(
                       acc.SWExchange.GetOrders().Where(x => x.IsActive())
                       .Select(x => new SWCancelOrder
                       {
                           ApiKeyUniqueId = acc.Key.UniqueId,
                           OrderId = x.Id,
                           OrderActionSource = OrderActionSource.RateLimitTester
                       }).ToList()
                    ).GetAwaiter().GetResult();
            }

            catch (Exception ex)
            {
                Loggers.Instance?.LoggerAsync?.Error(ex, nameof(btnOkxCancelAll_Click));
            }
        }

        /// <summary>
        /// Takes sender and EventArgs but, like the other async Task handlers, blocks inside its
        /// body until the cancellations complete.
        /// </summary>
        private async Task btnBinanceCancelAll_Click(object sender, EventArgs e)
        {
            try
            {
                SandwichManager_Account acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.Binance).FirstOrDefault();

                if (acc == null)
                    throw new Exception("Load an account.");

                var x = SandwichManager.Instance.CancelOrders(
                       acc.SWExchange.GetOrders().Where(x => x.IsActive())
                       .Select(x => new SWCancelOrder
                       {
                           ApiKeyUniqueId = acc.Key.UniqueId,
                           OrderId = x.Id,
                           OrderActionSource = OrderActionSource.RateLimitTester
                       }).ToList()
                    ).GetAwaiter().GetResult();
            }

            catch (Exception ex)
            {
                Loggers.Instance?.LoggerAsync?.Error(ex, nameof(btnBinanceCancelAll_Click));
            }
        }

        /// <summary>
        /// Returns at once while the lookup and cancellation run on a thread-pool thread. The Task
        /// from Task.Run is discarded, so failures surface only through the catch inside the
        /// lambda.
        /// </summary>
        private void btnBybitCancelAll_Click(object sender, EventArgs e)
        {
            Task.Run(async () =>
            {
                try
                {
                    SandwichManager_Account acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.ByBit).FirstOrDefault();

                    if (acc == null)
                        throw new Exception("Load an account.");

                    // CancelOrders is awaited here rather than blocked on, so the pool thread is
                    // not held while the cancellations are in flight.
                    await SandwichManager.Instance.CancelOrders(
                           acc.SWExchange.GetOrders().Where(x => x.IsActive())
                           .Select(x => new SWCancelOrder
                           {
                               ApiKeyUniqueId = acc.Key.UniqueId,
                               OrderId = x.Id,
                               OrderActionSource = OrderActionSource.RateLimitTester
                           }).ToList()
                        );
                }

                catch (Exception ex)
                {
                    // The tag is a fixed string rather than nameof, so it does not follow renames
                    // of this method.
                    Loggers.Instance?.LoggerAsync?.Error(ex, "btnCancelAllBybit_Click");
                }
            });
        }

        /// <summary>
        /// Kraken cancel-all, following the same background pattern as the Bybit handler.
        /// </summary>
        private void btnKrakenCancelAll_Click(object sender, EventArgs e)
        {
            Task.Run(async () =>
            {
                try
                {
                    SandwichManager_Account acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.Kraken).FirstOrDefault();

                    if (acc == null)
                        throw new Exception("Load an account.");

                    await SandwichManager.Instance.CancelOrders(
                           acc.SWExchange.GetOrders().Where(x => x.IsActive())
                           .Select(x => new SWCancelOrder
                           {
                               ApiKeyUniqueId = acc.Key.UniqueId,
                               OrderId = x.Id,
                               OrderActionSource = OrderActionSource.RateLimitTester
                           }).ToList()
                        );
                }

                catch (Exception ex)
                {
                    Loggers.Instance?.LoggerAsync?.Error(ex, nameof(btnKrakenCancelAll_Click));
                }
            });
        }

        /// <summary>
        /// Background counterpart of btnKrakenOpenMatchingUsdt_Click: it does the same account
        /// lookup and tester call, but runs them through Task.Run.
        /// </summary>
        private void btnKrakenPlaceOneMatching_Click(object sender, EventArgs e)
        {
            Task.Run(async () =>
            {
                try
                {
                    SandwichManager_Account acc = SandwichManager.Instance.GetAccounts().Where(x => x.ExchangeName == ExchangeName.Kraken).FirstOrDefault();

                    if (acc == null)
                        throw new Exception("Load an account.");

                    // Because the placement is awaited, an exception from the placement itself
                    // reaches the catch below and is logged under this handler's name.
                    await ((TradeTesterBase)new MITEVEX.Engine.Exchanges.KrakenSpot.KrakenSpotTradeTester(acc.SWExchange)).OpenOutTheMoneyLong("BTCUSDT");
                }

                catch (Exception ex)
                {
                    Loggers.Instance?.LoggerAsync?.Error(ex, nameof(btnKrakenPlaceOneMatching_Click));
                }
            });
        }
    }
}
