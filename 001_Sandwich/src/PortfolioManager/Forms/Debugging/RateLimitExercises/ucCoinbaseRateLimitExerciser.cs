/*
 * Runs manual stress tests against the first loaded Coinbase Advanced account so its request rate
 * limiting can be observed. Each button queues work with Task.Run, finds the account through
 * SubWay, fires one call or a burst of concurrent calls, and sends any exception to Logger.Error.
 * Two one-shot System.Threading.Timer fields repeat the private bursts: the start button fires a
 * burst at once and each tick re-arms its own timer with the delay set in the matching numeric
 * box. Stopping disposes the timer and clears its field, and the next start creates a new one.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.Coinbase;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static Sandwich.ServiceProviders.WinFormsServiceProvider;

namespace Sandwich.PortfolioManager.Forms.Debugging.RateLimitExercises
{
    public partial class ucCoinbaseRateLimitExerciser : UserControl
    {
        /// <summary>
        /// Repeats privateBurst while set; null means stopped. It is created lazily by the start
        /// button and set back to null by the stop button.
        /// </summary>
        private System.Threading.Timer? tmrCoinbaseAdv;
        /// <summary>
        /// Repeats privateOrderBurst with the same lifecycle as tmrCoinbaseAdv.
        /// </summary>
        private System.Threading.Timer? tmrCoinbaseAdvOrder;

        public ucCoinbaseRateLimitExerciser()
        {
            InitializeComponent();
        }

        private void btnPublicOneCoinbaseAdv_Click(object sender, EventArgs e)
        {
            // The network work runs on the thread pool, so the click handler returns at once and
            // the UI stays responsive.
            Task.Run(async () =>
            {
                try
                {
                    // Takes the first loaded exchange whose key is CoinbaseAdvanced; if none is
                    // loaded, the thrown message goes to the log below.
                    SWExchangeBase advanced = SubWay.GetLoadedSWExchangesBase().Where(x => x.SWExchangeInfo.KeyDTO.ExchangeName == ExchangeName.CoinbaseAdvanced).FirstOrDefault() ?? throw new Exception("Load an account.");
                    var adv = (CoinbaseHttpRequestor)advanced.PrivateExchange.Requestor;
                    await adv.GetServerTime();
                }
                catch (Exception ex)
                {
                    // A failure while logging is swallowed so that no exception escapes the
                    // background task.
                    try { await Logger.Error(ex); } catch (Exception) { }
                }
            });
        }

        private void btnPublicBurstCoinbaseAdv_Click(object sender, EventArgs e)
        {
            Task.Run(async () =>
            {
                try
                {
                    SWExchangeBase advanced = SubWay.GetLoadedSWExchangesBase().Where(x => x.SWExchangeInfo.KeyDTO.ExchangeName == ExchangeName.CoinbaseAdvanced).FirstOrDefault() ?? throw new Exception("Load an account.");
                    var adv = (CoinbaseHttpRequestor)advanced.PrivateExchange.Requestor;
                    // Text that isn't an integer is logged as "Type a number." A negative value
                    // passes the parse but makes the List capacity constructor below throw, which
                    // is also logged.
                    if (!int.TryParse(txtPublicBurstCoinbaseAdv.Text, out int count)) throw new Exception("Type a number.");
                    List<Task> tasks = new(count);
                    for (int i = 0; i < count; i++)
                        tasks.Add(adv.GetServerTime());
                    // All requests are started before this await, so they are in flight together.
                    // With count 50, 50 GetServerTime calls hit the rate limiter at the same
                    // moment.
                    await Task.WhenAll(tasks).WithAggregatedExceptions();
                }
                catch (Exception ex)
                {
                    try { await Logger.Error(ex); } catch (Exception) { }
                }
            });
        }

        private void btnPlaceOneCoinbaseAdv_Click(object sender, EventArgs e)
        {
            Task.Run(async () =>
            {
                try
                {
                    SWExchangeBase advanced = SubWay.GetLoadedSWExchangesBase().Where(x => x.SWExchangeInfo.KeyDTO.ExchangeName == ExchangeName.CoinbaseAdvanced).FirstOrDefault() ?? throw new Exception("Load an account.");
                    await ((CoinbasePrivateExchange)advanced.PrivateExchange).GetCoinbaseAccountsAndBalances();
                }
                catch (Exception ex)
                {
                    try { await Logger.Error(ex); } catch (Exception) { }
                }
            });
        }

        private void btnPrivateBurstCoinbaseAdv_Click(object sender, EventArgs e)
        {
            privateBurst();
        }

        /// <summary>
        /// Shared by the private Burst button and the tmrCoinbaseAdv tick. It only queues the work
        /// and returns, so a timer tick does not wait for the burst to finish.
        /// </summary>
        private void privateBurst()
        {
            Task.Run(async () =>
            {
                try
                {
                    SWExchangeBase advanced = SubWay.GetLoadedSWExchangesBase().Where(x => x.SWExchangeInfo.KeyDTO.ExchangeName == ExchangeName.CoinbaseAdvanced).FirstOrDefault() ?? throw new Exception("Load an account.");
                    if (!int.TryParse(txtPrivateBurstCoinbaseAdv.Text, out int count)) throw new Exception("Type a number.");
                    List<Task> tasks = new();
                    var priv = (CoinbasePrivateExchange)advanced.PrivateExchange;
                    // When count is zero or negative, no calls are added and WhenAll over the
                    // empty list completes at once.
                    for (int i = 0; i < count; i++)
                        tasks.Add(priv.GetCoinbasePortfolios());
                    await Task.WhenAll(tasks).WithAggregatedExceptions();
                }
                catch (Exception ex)
                {
                    try { await Logger.Error(ex); } catch (Exception) { }
                }
            });
        }

        /// <summary>
        /// Works like privateBurst but places orders, with the count read from
        /// txtPrivateBurstOrdersCoinbaseAdv. It is shared by its button and the tmrCoinbaseAdvOrder
        /// tick.
        /// </summary>
        private void privateOrderBurst()
        {
            Task.Run(async () =>
            {
                try
                {
                    SWExchangeBase advanced = SubWay.GetLoadedSWExchangesBase().Where(x => x.SWExchangeInfo.KeyDTO.ExchangeName == ExchangeName.CoinbaseAdvanced).FirstOrDefault() ?? throw new Exception("Load an account.");
                    if (!int.TryParse(txtPrivateBurstOrdersCoinbaseAdv.Text, out int count)) throw new Exception("Type a number.");
                    List<Task> tasks = new();
                    var priv = (CoinbasePrivateExchange)advanced.PrivateExchange;
                    for (int i = 0; i < count; i++)
                    {
                        // Each loop pass builds a new order with the same fields: a GTC limit buy
                        // of 0.00001 BTC-USDC at 50000.00, with the same ClientOrderId on every
                        // order.
                        CoinbasePlaceOrder order = new();
                        order.ClientOrderId = "sw|Test";
                        order.ProductId = "BTC-USDC";
                        order.Side = "BUY";
                        var lmt = new CoinbaseLimitLimitGtcPlace();
                        order.OrderConfiguration.LimitLimitGtc = lmt;
                        lmt.BaseSize = "0.00001";
                        lmt.LimitPrice = "50000.00";
                        lmt.PostOnly = false;
                        tasks.Add(priv.PlaceOrder(order));
                    }
                    await Task.WhenAll(tasks).WithAggregatedExceptions();
                }
                catch (Exception ex)
                {
                    try { await Logger.Error(ex); } catch (Exception) { }
                }
            });
        }

        private void btnCancelAllCoinbase_Click(object sender, EventArgs e)
        {
            Task.Run(async () =>
            {
                try
                {
                    SWExchangeBase advanced = SubWay.GetLoadedSWExchangesBase().Where(x => x.SWExchangeInfo.KeyDTO.ExchangeName == ExchangeName.CoinbaseAdvanced).FirstOrDefault() ?? throw new Exception("Load an account.");
                    List<SWCancelOrder> ordersToCancel = new();
                    // Only orders flagged IsActive are cancelled. Each one is tagged with the
                    // account's key id and the Debug creation source.
                    foreach (var o in advanced.GetOrders().Where(x => x.IsActive))
                    {
                        var cancelOrder = new SWCancelOrder() { ApiKeyUniqueId = advanced.SWExchangeInfo.KeyDTO.UniqueId, OrderId = o.Id };
                        cancelOrder.AddOrderCreationSource(OrderCreationSource.Debug);
                        ordersToCancel.Add(cancelOrder);
                    }
                    // All cancels go out in one SWFunnel call. The list is still passed when there
                    // are no active orders.
                    await SWFunnel.CancelOrders(ordersToCancel);

                }
                catch (Exception ex)
                {
                    try { await Logger.Error(ex); } catch (Exception) { }
                }
            });
        }

        /// <summary>
        /// The handler is async void, so the inner try keeps exceptions, logging failures included,
        /// from escaping onto the UI thread.
        /// </summary>
        private async void cbCoinbaseEnableRateLimitConsumption_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                SWExchangeBase advanced = SubWay.GetLoadedSWExchangesBase().Where(x => x.SWExchangeInfo.KeyDTO.ExchangeName == ExchangeName.CoinbaseAdvanced).FirstOrDefault() ?? throw new Exception("Load an account.");
                if (cbCoinbaseEnableRateLimitConsumption.Checked)
                    advanced.PrivateExchange.Requestor.SyncContext.ShouldConsumeRateLimitsAndWait = true;
                else
                    advanced.PrivateExchange.Requestor.SyncContext.ShouldConsumeRateLimitsAndWait = false;
            }
            catch (Exception ex)
            {
                try { await Logger.Error(ex); } catch (Exception) { }
            }
        }

        private void btnPrivateBurstOrdersCoinbaseAdv_Click(object sender, EventArgs e)
        {
            privateOrderBurst();
        }

        private void btnCoinbaseAdvTmrStart_Click(object sender, EventArgs e)
        {
            // Reuses the existing timer, so pressing start twice does not create a second timer.
            if (tmrCoinbaseAdv is null) tmrCoinbaseAdv = new(tmrCoinbaseAdv_Tick);
            // Due time 0 with period -1 fires a single tick right away. Later ticks come only from
            // the re-arm in tmrCoinbaseAdv_Tick.
            tmrCoinbaseAdv.Change(0, -1);
        }

        private void btnCoinbaseAdvTmrEnd_Click(object sender, EventArgs e)
        {
            // After disposal and the null assignment, the tick's re-arm finds no timer, and the
            // chain of ticks stops.
            tmrCoinbaseAdv?.Dispose();
            tmrCoinbaseAdv = null;
        }

        /// <summary>
        /// The tick runs on a thread-pool thread. The finally block re-arms the timer even if
        /// privateBurst throws.
        /// </summary>
        private void tmrCoinbaseAdv_Tick(object? state)
        {
            try
            {
                privateBurst();
            }
            finally
            {
                // The delay comes from nudBurstInterval (0 to 20000, default 1000). With 1000, the
                // next burst is queued about one second after this tick. ObjectDisposedException
                // is ignored because stop may dispose the timer between the null check and Change.
                try { tmrCoinbaseAdv?.Change((int)nudBurstInterval.Value, -1); } catch (ObjectDisposedException) { }
            }
        }

        private void btnCoinbaseAdvOrderTmrStart_Click(object sender, EventArgs e)
        {
            if (tmrCoinbaseAdvOrder is null) tmrCoinbaseAdvOrder = new(tmrCoinbaseAdvOrder_Tick);
            // Same one-shot start as btnCoinbaseAdvTmrStart_Click, but for the order burst timer.
            tmrCoinbaseAdvOrder.Change(0, -1);
        }

        private void btnCoinbaseAdvOrderTmrEnd_Click(object sender, EventArgs e)
        {
            tmrCoinbaseAdvOrder?.Dispose();
            tmrCoinbaseAdvOrder = null;
        }

        private void tmrCoinbaseAdvOrder_Tick(object? state)
        {
            try
            {
                privateOrderBurst();
            }
            finally
            {
                // Re-arms using nudBurstOrderInterval. A value of 0 schedules the next order burst
                // immediately.
                try { tmrCoinbaseAdvOrder?.Change((int)nudBurstOrderInterval.Value, -1); } catch (ObjectDisposedException) { }
            }
        }
    }
}
