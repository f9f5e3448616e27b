/*
 * Debugging panel that sends single calls and bursts of concurrent requests through the loaded
 * UPBIT connection so its rate limiting can be watched. Every handler first finds the first loaded
 * exchange whose API key names UPBIT. The burst handlers then read a count from a text box, start
 * that many calls before awaiting any of them, and await them together. Most handlers run inside
 * Task.Run, so the click returns at once and any failure, including a missing account or an
 * unparsable count, ends up only in the shared logger. The checkbox turns the requestor's
 * rate-limit waiting on or off, which decides whether bursts are paced or sent straight through.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.UPbit;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Core.Utilities;

namespace Sandwich.PortfolioManager.Forms.Debugging.RateLimitExercises
{
    /// <summary>
    /// Hand-built WinForms control: layout and event wiring live in InitializeComponent below, and
    /// every action goes through the static WinFormsServiceProvider rather than state held by this
    /// control.
    /// </summary>
    public class UPbitRateLimitExerciser : UserControl
    {
        /// <summary>
        /// Only read by Dispose; nothing in InitializeComponent adds to it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Label label31;
        /// <summary>
        /// Rate used by the "Try Get Banned" test, defaulting to 200.
        /// </summary>
        private TextBox txtReqPerSecUPbit;
        private Label label30;
        private Label label29;
        private Button btnBannedUPbit;
        private Label ltlIPBannedUPbit;
        private CheckBox cbConsumeUPbit;
        private Button btnCancelAllUPbit;
        private Button btnPrivateBurstUPbit;
        /// <summary>
        /// Count shared by both private burst buttons, defaulting to 20.
        /// </summary>
        private TextBox txtPrivateUPbit;
        private Button btnPlaceOneUPbit;
        private Label lblPrivateUPbit;
        private Label lblBurstUPbit;
        private Label lblSingleUPbit;
        private Button btnPublicBurstGetTickersUPbit;
        /// <summary>
        /// Count shared by the three public burst buttons, defaulting to 50.
        /// </summary>
        private TextBox txtPublicUPbit;
        private Button btnOneUPbit;
        private Label lblPublicUPbit;
        private Button btnPublicBurstGetMarketsUPbit;
        private Button btnPublicBurstGetTradesUPbit;
        private Button btnPrivateBurstGetAccountsUPbit;

        public UPbitRateLimitExerciser()
        {
            InitializeComponent();
        }

        private void btnOneUPbit_Click(object sender, EventArgs e)
        {
            // The result is discarded, so nothing observes this task; the catch below is the only
            // place its errors go.
            _ = Task.Run(async () =>
            {
                try
                {
                    // Matches on the API key's exchange name and takes the first hit, so with
                    // several accounts loaded only one is exercised.
                    var exch = ServiceProviders.WinFormsServiceProvider.SubWay.GetLoadedSWExchangesBase().Where(x => x.SWExchangeInfo.KeyDTO.ExchangeName == MITEVEX.WebService.Models.ExchangeName.UPBIT).FirstOrDefault();
                    // Thrown only to reach the logger in the catch; the user sees nothing else.
                    if (exch == null) throw new Exception("Load an account.");

                    var pm = exch.PrivateExchange.MarketDataProviderBase as UPbitMarketDataProvider;
                    await pm.GetTickers();

                }
                catch (Exception ex)
                {
                    // Logging is wrapped again so a logger failure cannot escape the
                    // fire-and-forget task.
                    try
                    {
                        await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(btnOneUPbit_Click));
                    }
                    catch (Exception) { }
                }
            });
        }


        private void btnPublicBurstGetTickersUPbit_Click(object sender, EventArgs e)
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    var exch = ServiceProviders.WinFormsServiceProvider.SubWay.GetLoadedSWExchangesBase().Where(x => x.SWExchangeInfo.KeyDTO.ExchangeName == MITEVEX.WebService.Models.ExchangeName.UPBIT).FirstOrDefault();
                    if (exch == null) throw new Exception("Load an account.");

                    var pm = exch.PrivateExchange.MarketDataProviderBase as UPbitMarketDataProvider;
                    // Non-numeric text stops the burst before any request is sent.
                    var success = int.TryParse(txtPublicUPbit.Text, out int numReqPerSec);
                    if (!success) throw new Exception("Type a number.");

                    // Every GetTickers call is started in this loop before any is awaited, so with
                    // 50 in the box all 50 are in flight at once.
                    var tasks = new List<Task>(numReqPerSec);
                    for (int i = 0; i < numReqPerSec; i++)
                    {
                        tasks.Add(pm.GetTickers());
                    }

                    // Awaiting all together means one failed request surfaces only after every
                    // other one has settled.
                    _ = await Task.WhenAll(tasks).WithAggregatedExceptions();

                }
                catch (Exception ex)
                {
                    try
                    {
                        await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(btnPublicBurstGetTickersUPbit_Click));
                    }
                    catch (Exception) { }
                }
            });
        }


        private void btnPublicBurstGetMarketsUPbit_Click(object sender, EventArgs e)
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    var exch = ServiceProviders.WinFormsServiceProvider.SubWay.GetLoadedSWExchangesBase().Where(x => x.SWExchangeInfo.KeyDTO.ExchangeName == MITEVEX.WebService.Models.ExchangeName.UPBIT).FirstOrDefault();
                    if (exch == null) throw new Exception("Load an account.");

                    var pm = exch.PrivateExchange.MarketDataProviderBase as UPbitMarketDataProvider;
                    var success = int.TryParse(txtPublicUPbit.Text, out int numReqPerSec);
                    if (!success) throw new Exception("Type a number.");

                    var tasks = new List<Task>(numReqPerSec);
                    for (int i = 0; i < numReqPerSec; i++)
                    {
                        // Same burst shape as the tickers button, but against GetMarkets, sharing
                        // the same count box.
                        tasks.Add(pm.GetMarkets());
                    }

                    _ = await Task.WhenAll(tasks).WithAggregatedExceptions();

                }
                catch (Exception ex)
                {
                    try
                    {
                        await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(btnPublicBurstGetMarketsUPbit_Click));
                    }
                    catch (Exception) { }
                }
            });
        }


        private void btnPublicBurstGetTradesUPbit_Click(object sender, EventArgs e)
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    var exch = ServiceProviders.WinFormsServiceProvider.SubWay.GetLoadedSWExchangesBase().Where(x => x.SWExchangeInfo.KeyDTO.ExchangeName == MITEVEX.WebService.Models.ExchangeName.UPBIT).FirstOrDefault();
                    if (exch == null) throw new Exception("Load an account.");

                    var pm = exch.PrivateExchange.MarketDataProviderBase as UPbitMarketDataProvider;
                    var success = int.TryParse(txtPublicUPbit.Text, out int numReqPerSec);
                    if (!success) throw new Exception("Type a number.");

                    var tasks = new List<Task>(numReqPerSec);
                    for (int i = 0; i < numReqPerSec; i++)
                    {
                        // The market code is fixed here, so every request in the burst asks for
                        // the same pair.
                        tasks.Add(pm.GetTrades("BTC-SOL"));
                    }

                    _ = await Task.WhenAll(tasks).WithAggregatedExceptions();

                }
                catch (Exception ex)
                {
                    try
                    {
                        await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(btnPublicBurstGetTradesUPbit_Click));
                    }
                    catch (Exception) { }
                }
            });
        }


        private void btnPlaceOneUPbit_Click(object sender, EventArgs e)
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    var exch = ServiceProviders.WinFormsServiceProvider.SubWay.GetLoadedSWExchangesBase().Where(x => x.SWExchangeInfo.KeyDTO.ExchangeName == MITEVEX.WebService.Models.ExchangeName.UPBIT).FirstOrDefault();
                    if (exch == null) throw new Exception("Load an account.");

                    // The tester wraps the exchange together with the shared logger, execution
                    // helper and currency converter, and is built fresh on each click.
                    var tester = new MITEVEX.Engine.Exchanges.UPbit.UPbitFunctionalTester(exch, ServiceProviders.WinFormsServiceProvider.Logger, ServiceProviders.WinFormsServiceProvider.ExecutionAlgoHelper, ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter);


                    // Sends one real order on the "BTCKRW" market.
                    _ = await tester.OpenOutTheMoneyLong("BTCKRW");


                }
                catch (Exception ex)
                {
                    try
                    {
                        await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(btnPlaceOneUPbit_Click));
                    }
                    catch (Exception) { }
                }
            });
        }


        private void btnPrivateBurstUPbit_Click(object sender, EventArgs e)
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    var exch = ServiceProviders.WinFormsServiceProvider.SubWay.GetLoadedSWExchangesBase().Where(x => x.SWExchangeInfo.KeyDTO.ExchangeName == MITEVEX.WebService.Models.ExchangeName.UPBIT).FirstOrDefault();
                    if (exch == null) throw new Exception("Load an account.");

                    // One tester instance is shared by every order in the burst.
                    var tester = new MITEVEX.Engine.Exchanges.UPbit.UPbitFunctionalTester(exch, ServiceProviders.WinFormsServiceProvider.Logger, ServiceProviders.WinFormsServiceProvider.ExecutionAlgoHelper, ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter);

                    var success = int.TryParse(txtPrivateUPbit.Text, out int numReqPerSec);
                    if (!success) throw new Exception("Type a number.");

                    var tasks = new List<Task>();

                    for (int i = 0; i < numReqPerSec; i++)
                    {
                        // With the default of 20, twenty orders are started concurrently against
                        // the same market.
                        tasks.Add(tester.OpenOutTheMoneyLong("BTCKRW"));
                    }

                    _ = await Task.WhenAll(tasks).WithAggregatedExceptions();


                }
                catch (Exception ex)
                {
                    try
                    {
                        await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(btnPrivateBurstUPbit_Click));
                    }
                    catch (Exception) { }
                }
            });
        }


        private void btnCancelAllUPbit_Click(object sender, EventArgs e)
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    var exch = ServiceProviders.WinFormsServiceProvider.SubWay.GetLoadedSWExchangesBase().Where(x => x.SWExchangeInfo.KeyDTO.ExchangeName == MITEVEX.WebService.Models.ExchangeName.UPBIT).FirstOrDefault();
                    if (exch == null) throw new Exception("Load an account.");

                    // Builds one cancel per order whose IsActive is true; with none active an
                    // empty list is still passed to CancelOrders.
                    var cancels = new List<SWCancelOrder>();
                    foreach (var order in exch.GetOrders().Where(x => x.IsActive))
                    {
                        var cancel = new SWCancelOrder()
                        {
                            ApiKeyUniqueId = exch.SWExchangeInfo.KeyDTO.UniqueId,
                            OrderId = order.Id,
                        };
                        // Tags each cancel as coming from the UI.
                        cancel.AddOrderCreationSource(MITEVEX.WebService.Models.OrderCreationSource.UI);
                        cancels.Add(cancel);
                    }

                    // All cancels go out in a single funnel call rather than per order.
                    _ = await ServiceProviders.WinFormsServiceProvider.SWFunnel.CancelOrders(cancels);
                }
                catch (Exception ex)
                {
                    try
                    {
                        await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(btnCancelAllUPbit_Click));
                    }
                    catch (Exception) { }
                }
            });

        }

        private void btnPrivateBurstGetAccountsUPbit_Click(object sender, EventArgs e)
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    var exch = ServiceProviders.WinFormsServiceProvider.SubWay.GetLoadedSWExchangesBase().Where(x => x.SWExchangeInfo.KeyDTO.ExchangeName == MITEVEX.WebService.Models.ExchangeName.UPBIT).FirstOrDefault();
                    if (exch == null) throw new Exception("Load an account.");

                    var tasks = new List<Task>();

                    var success = int.TryParse(txtPrivateUPbit.Text, out int numReqPerSec);
                    if (!success) throw new Exception("Type a number.");


                    for (int i = 0; i < numReqPerSec; i++)
                    {
                        // The cast to UPbitPrivateExchange is repeated for each request; every
                        // GetAccounts call starts before any is awaited.
                        tasks.Add((exch.PrivateExchange as UPbitPrivateExchange).GetAccounts());
                    }

                    _ = await Task.WhenAll(tasks).WithAggregatedExceptions();
                }
                catch (Exception ex)
                {
                    try
                    {
                        await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(btnPrivateBurstGetAccountsUPbit_Click));
                    }
                    catch (Exception) { }
                }
            });
        }

        private void btnBannedUPbit_Click(object sender, EventArgs e)
        {
            // Unlike the other handlers, the lookup and parsing run on the UI thread, outside any
            // try block, before the background tasks start.
            var exch = ServiceProviders.WinFormsServiceProvider.SubWay.GetLoadedSWExchangesBase().Where(x => x.SWExchangeInfo.KeyDTO.ExchangeName == MITEVEX.WebService.Models.ExchangeName.UPBIT).FirstOrDefault();
            if (exch == null) throw new Exception("Load an account.");

            var success = int.TryParse(txtReqPerSecUPbit.Text, out int requestsPerSec);
            if (!success) throw new Exception("Type a number.");

            var mdp = exch.PrivateExchange.MarketDataProviderBase as UPbitMarketDataProvider;

            // run the whole thing 5 times for good measure
            for (int j = 0; j < 5; j++)
            {
                // Five independent loops run side by side, each sending at the typed rate, so the
                // combined rate is about five times the box value.
                _ = Task.Run(async () =>
                {
                    try
                    {
                        int seconds = 10;
                        // With the default of 200 this gives 2000 requests per loop, spread over
                        // roughly 10 seconds.
                        int numTasks = requestsPerSec * seconds;

                        var tasks = new List<Task>();

                        for (int i = 0; i < numTasks; i++)
                        {
                            tasks.Add(mdp.GetTickers());
                            // Integer division sets the gap between starts: 200 gives 5 ms, but
                            // 300 gives 3 ms, about 333 per second rather than 300.
                            await Task.Delay(1000 / requestsPerSec);
                        }

                        // Each loop waits for all of its own requests only after it has finished
                        // starting them.
                        _ = await Task.WhenAll(tasks).WithAggregatedExceptions();


                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(btnBannedUPbit_Click));
                        }
                        catch (Exception) { }
                    }
                });

            }

        }


        /// <summary>
        /// async void is acceptable here because every exception is caught inside, so none reaches
        /// the WinForms message loop.
        /// </summary>
        private async void cbConsumeUPbit_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                var exchange = ServiceProviders.WinFormsServiceProvider.SubWay.GetLoadedSWExchangesBase().Where(x => x.SWExchangeInfo.KeyDTO.ExchangeName == MITEVEX.WebService.Models.ExchangeName.UPBIT).FirstOrDefault();
                if (exchange == null) throw new Exception("Load an account.");

                // CheckedChanged fires only on a change, and InitializeComponent sets Checked
                // before attaching this handler, so the requestor's flag is not set from the box
                // until the user first clicks it.
                if (cbConsumeUPbit.Checked)
                {
                    ((NativeWebBase)exchange.PrivateExchange).Requestor.SyncContext.ShouldConsumeRateLimitsAndWait = true;
                }
                else
                {
                    ((NativeWebBase)exchange.PrivateExchange).Requestor.SyncContext.ShouldConsumeRateLimitsAndWait = false;
                }

            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(cbConsumeUPbit_CheckedChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Standard designer disposal; components is disposed only when disposing is true, then the
        /// base control cleans up its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and positions the controls and subscribes each button and the checkbox to its
        /// handler above; layout is suspended until all controls are added.
        /// </summary>
        private void InitializeComponent()
        {
            label31 = new Label();
            txtReqPerSecUPbit = new TextBox();
            label30 = new Label();
            label29 = new Label();
            btnBannedUPbit = new Button();
            ltlIPBannedUPbit = new Label();
            cbConsumeUPbit = new CheckBox();
            btnCancelAllUPbit = new Button();
            btnPrivateBurstUPbit = new Button();
            txtPrivateUPbit = new TextBox();
            btnPlaceOneUPbit = new Button();
            lblPrivateUPbit = new Label();
            lblBurstUPbit = new Label();
            lblSingleUPbit = new Label();
            btnPublicBurstGetTickersUPbit = new Button();
            txtPublicUPbit = new TextBox();
            btnOneUPbit = new Button();
            lblPublicUPbit = new Label();
            btnPublicBurstGetMarketsUPbit = new Button();
            btnPublicBurstGetTradesUPbit = new Button();
            btnPrivateBurstGetAccountsUPbit = new Button();
            SuspendLayout();
            // 
            // label31
            // 
            label31.AutoSize = true;
            label31.Location = new Point(425, 312);
            label31.Name = "label31";
            label31.Size = new Size(34, 15);
            label31.TabIndex = 70;
            label31.Text = "req/s";
            // 
            // txtReqPerSecUPbit
            // 
            txtReqPerSecUPbit.Location = new Point(309, 304);
            txtReqPerSecUPbit.Name = "txtReqPerSecUPbit";
            txtReqPerSecUPbit.Size = new Size(100, 23);
            txtReqPerSecUPbit.TabIndex = 69;
            txtReqPerSecUPbit.Text = "200";
            // 
            // label30
            // 
            label30.AutoSize = true;
            label30.Location = new Point(111, 375);
            label30.Name = "label30";
            label30.Size = new Size(383, 15);
            label30.TabIndex = 68;
            label30.Text = "This kicks off 5 parallel tasks that place 200 req/s for 10s (trial and error).";
            // 
            // label29
            // 
            label29.AutoSize = true;
            label29.Location = new Point(111, 347);
            label29.Name = "label29";
            label29.Size = new Size(241, 15);
            label29.TabIndex = 67;
            label29.Text = "Limit is 120 req/s for 5 consecutive seconds. ";
            // 
            // btnBannedUPbit
            // 
            btnBannedUPbit.Location = new Point(111, 308);
            btnBannedUPbit.Name = "btnBannedUPbit";
            btnBannedUPbit.Size = new Size(112, 23);
            btnBannedUPbit.TabIndex = 66;
            btnBannedUPbit.Text = "Try Get Banned";
            btnBannedUPbit.UseVisualStyleBackColor = true;
            btnBannedUPbit.Click += btnBannedUPbit_Click;
            // 
            // ltlIPBannedUPbit
            // 
            ltlIPBannedUPbit.AutoSize = true;
            ltlIPBannedUPbit.Location = new Point(14, 312);
            ltlIPBannedUPbit.Name = "ltlIPBannedUPbit";
            ltlIPBannedUPbit.Size = new Size(60, 15);
            ltlIPBannedUPbit.TabIndex = 65;
            ltlIPBannedUPbit.Text = "IP Banned";
            // 
            // cbConsumeUPbit
            // 
            cbConsumeUPbit.AutoSize = true;
            cbConsumeUPbit.Checked = true;
            cbConsumeUPbit.CheckState = CheckState.Checked;
            cbConsumeUPbit.Location = new Point(148, 7);
            cbConsumeUPbit.Name = "cbConsumeUPbit";
            cbConsumeUPbit.Size = new Size(261, 19);
            cbConsumeUPbit.TabIndex = 64;
            cbConsumeUPbit.Text = "Enable (ShouldConsumeRateLimitsAndWait)";
            cbConsumeUPbit.UseVisualStyleBackColor = true;
            cbConsumeUPbit.CheckedChanged += cbConsumeUPbit_CheckedChanged;
            // 
            // btnCancelAllUPbit
            // 
            btnCancelAllUPbit.Location = new Point(111, 245);
            btnCancelAllUPbit.Name = "btnCancelAllUPbit";
            btnCancelAllUPbit.Size = new Size(112, 23);
            btnCancelAllUPbit.TabIndex = 63;
            btnCancelAllUPbit.Text = "Cancel All";
            btnCancelAllUPbit.UseVisualStyleBackColor = true;
            btnCancelAllUPbit.Click += btnCancelAllUPbit_Click;
            // 
            // btnPrivateBurstUPbit
            // 
            btnPrivateBurstUPbit.Location = new Point(425, 215);
            btnPrivateBurstUPbit.Name = "btnPrivateBurstUPbit";
            btnPrivateBurstUPbit.Size = new Size(130, 23);
            btnPrivateBurstUPbit.TabIndex = 62;
            btnPrivateBurstUPbit.Text = "Place Burst";
            btnPrivateBurstUPbit.UseVisualStyleBackColor = true;
            btnPrivateBurstUPbit.Click += btnPrivateBurstUPbit_Click;
            // 
            // txtPrivateUPbit
            // 
            txtPrivateUPbit.Location = new Point(309, 216);
            txtPrivateUPbit.Name = "txtPrivateUPbit";
            txtPrivateUPbit.Size = new Size(100, 23);
            txtPrivateUPbit.TabIndex = 61;
            txtPrivateUPbit.Text = "20";
            // 
            // btnPlaceOneUPbit
            // 
            btnPlaceOneUPbit.Location = new Point(111, 216);
            btnPlaceOneUPbit.Name = "btnPlaceOneUPbit";
            btnPlaceOneUPbit.Size = new Size(112, 23);
            btnPlaceOneUPbit.TabIndex = 60;
            btnPlaceOneUPbit.Text = "Place One";
            btnPlaceOneUPbit.UseVisualStyleBackColor = true;
            btnPlaceOneUPbit.Click += btnPlaceOneUPbit_Click;
            // 
            // lblPrivateUPbit
            // 
            lblPrivateUPbit.AutoSize = true;
            lblPrivateUPbit.Location = new Point(14, 224);
            lblPrivateUPbit.Name = "lblPrivateUPbit";
            lblPrivateUPbit.Size = new Size(69, 15);
            lblPrivateUPbit.TabIndex = 59;
            lblPrivateUPbit.Text = "Private calls";
            // 
            // lblBurstUPbit
            // 
            lblBurstUPbit.AutoSize = true;
            lblBurstUPbit.Location = new Point(309, 56);
            lblBurstUPbit.Name = "lblBurstUPbit";
            lblBurstUPbit.Size = new Size(34, 15);
            lblBurstUPbit.TabIndex = 58;
            lblBurstUPbit.Text = "Burst";
            // 
            // lblSingleUPbit
            // 
            lblSingleUPbit.AutoSize = true;
            lblSingleUPbit.Location = new Point(111, 56);
            lblSingleUPbit.Name = "lblSingleUPbit";
            lblSingleUPbit.Size = new Size(39, 15);
            lblSingleUPbit.TabIndex = 57;
            lblSingleUPbit.Text = "Single";
            // 
            // btnPublicBurstGetTickersUPbit
            // 
            btnPublicBurstGetTickersUPbit.Location = new Point(425, 113);
            btnPublicBurstGetTickersUPbit.Name = "btnPublicBurstGetTickersUPbit";
            btnPublicBurstGetTickersUPbit.Size = new Size(130, 23);
            btnPublicBurstGetTickersUPbit.TabIndex = 56;
            btnPublicBurstGetTickersUPbit.Text = "Burst GetTickers";
            btnPublicBurstGetTickersUPbit.UseVisualStyleBackColor = true;
            btnPublicBurstGetTickersUPbit.Click += btnPublicBurstGetTickersUPbit_Click;
            // 
            // txtPublicUPbit
            // 
            txtPublicUPbit.Location = new Point(309, 114);
            txtPublicUPbit.Name = "txtPublicUPbit";
            txtPublicUPbit.Size = new Size(100, 23);
            txtPublicUPbit.TabIndex = 55;
            txtPublicUPbit.Text = "50";
            // 
            // btnOneUPbit
            // 
            btnOneUPbit.Location = new Point(111, 114);
            btnOneUPbit.Name = "btnOneUPbit";
            btnOneUPbit.Size = new Size(112, 23);
            btnOneUPbit.TabIndex = 54;
            btnOneUPbit.Text = "One";
            btnOneUPbit.UseVisualStyleBackColor = true;
            btnOneUPbit.Click += btnOneUPbit_Click;
            // 
            // lblPublicUPbit
            // 
            lblPublicUPbit.AutoSize = true;
            lblPublicUPbit.Location = new Point(14, 122);
            lblPublicUPbit.Name = "lblPublicUPbit";
            lblPublicUPbit.Size = new Size(66, 15);
            lblPublicUPbit.TabIndex = 53;
            lblPublicUPbit.Text = "Public calls";
            // 
            // btnPublicBurstGetMarketsUPbit
            // 
            btnPublicBurstGetMarketsUPbit.Location = new Point(425, 142);
            btnPublicBurstGetMarketsUPbit.Name = "btnPublicBurstGetMarketsUPbit";
            btnPublicBurstGetMarketsUPbit.Size = new Size(130, 23);
            btnPublicBurstGetMarketsUPbit.TabIndex = 71;
            btnPublicBurstGetMarketsUPbit.Text = "Burst GetMarkets";
            btnPublicBurstGetMarketsUPbit.UseVisualStyleBackColor = true;
            btnPublicBurstGetMarketsUPbit.Click += btnPublicBurstGetMarketsUPbit_Click;
            // 
            // btnPublicBurstGetTradesUPbit
            // 
            btnPublicBurstGetTradesUPbit.Location = new Point(425, 171);
            btnPublicBurstGetTradesUPbit.Name = "btnPublicBurstGetTradesUPbit";
            btnPublicBurstGetTradesUPbit.Size = new Size(130, 23);
            btnPublicBurstGetTradesUPbit.TabIndex = 72;
            btnPublicBurstGetTradesUPbit.Text = "Burst GetTrades";
            btnPublicBurstGetTradesUPbit.UseVisualStyleBackColor = true;
            btnPublicBurstGetTradesUPbit.Click += btnPublicBurstGetTradesUPbit_Click;
            // 
            // btnPrivateBurstGetAccountsUPbit
            // 
            btnPrivateBurstGetAccountsUPbit.Location = new Point(425, 244);
            btnPrivateBurstGetAccountsUPbit.Name = "btnPrivateBurstGetAccountsUPbit";
            btnPrivateBurstGetAccountsUPbit.Size = new Size(130, 23);
            btnPrivateBurstGetAccountsUPbit.TabIndex = 73;
            btnPrivateBurstGetAccountsUPbit.Text = "Burst GetAccounts";
            btnPrivateBurstGetAccountsUPbit.UseVisualStyleBackColor = true;
            btnPrivateBurstGetAccountsUPbit.Click += btnPrivateBurstGetAccountsUPbit_Click;
            // 
            // UPbitRateLimitExerciser
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(btnPrivateBurstGetAccountsUPbit);
            Controls.Add(btnPublicBurstGetTradesUPbit);
            Controls.Add(btnPublicBurstGetMarketsUPbit);
            Controls.Add(label31);
            Controls.Add(txtReqPerSecUPbit);
            Controls.Add(label30);
            Controls.Add(label29);
            Controls.Add(btnBannedUPbit);
            Controls.Add(ltlIPBannedUPbit);
            Controls.Add(cbConsumeUPbit);
            Controls.Add(btnCancelAllUPbit);
            Controls.Add(btnPrivateBurstUPbit);
            Controls.Add(txtPrivateUPbit);
            Controls.Add(btnPlaceOneUPbit);
            Controls.Add(lblPrivateUPbit);
            Controls.Add(lblBurstUPbit);
            Controls.Add(lblSingleUPbit);
            Controls.Add(btnPublicBurstGetTickersUPbit);
            Controls.Add(txtPublicUPbit);
            Controls.Add(btnOneUPbit);
            Controls.Add(lblPublicUPbit);
            Name = "UPbitRateLimitExerciser";
            Size = new Size(583, 418);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
