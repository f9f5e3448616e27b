/*
 * Debug panel that sends single or concurrent bursts of Bitget API calls, for exercising request
 * rate limits. Each handler looks up the loaded Bitget account through the SubWay service
 * provider. Public calls also fetch a BitgetBob for its market data provider. The burst handlers
 * read a call count from a text box and an endpoint path from a combo box. They map the path to a
 * delegate with GetPublicMethod or GetPrivateMethod, start that many calls at once on a pool
 * thread and await them together. Every failure goes to the shared logger, and errors from the
 * logger itself are swallowed, so no exception escapes a handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.Bitget;
using Sandwich.ServiceProviders;
using WebService = MITEVEX.WebService;

namespace Sandwich.PortfolioManager.Forms.Debugging.RateLimitExercises
{
    public class bitgetRateLimitExerciser : UserControl
    {

        /// <summary>
        /// InitializeComponent never assigns this container, so it stays null and Dispose's null
        /// check skips it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public bitgetRateLimitExerciser()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wired to the "Private Single" button. It makes one USDT futures balance call on a pool
        /// thread so the UI thread is not blocked.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            Task.Run(async () =>
            {
                try
                {
                    // Takes the first loaded Bitget exchange. With no account loaded, the thrown
                    // exception only reaches the logger, not the user.
                    var bitget = WinFormsServiceProvider.SubWay.GetLoadedSWExchangesBase().Where(x => x.SWExchangeInfo.KeyDTO.ExchangeName == WebService.Models.ExchangeName.Bitget).FirstOrDefault();
                    if (bitget is null)
                    {
                        throw new Exception("Load an account.");
                    }
                    // The cast throws InvalidCastException if PrivateExchange is another type, and
                    // that exception is logged like any other.
                    await ((BitgetPrivateExchange)bitget.PrivateExchange).GetUSDTFuturesBalances();
                }
                catch (Exception ex)
                {
                    try
                    {
                        await WinFormsServiceProvider.Logger.Error(ex, "button1_Click");
                    }
                    catch (Exception)
                    {
                    }
                }

            });
        }

        /// <summary>
        /// Requires a loaded account, even though the ticker call itself goes through the public
        /// market data provider.
        /// </summary>
        private void publicSIngleBtn_Click(object sender, EventArgs e)
        {
            Task.Run(async () =>
            {
                try
                {
                    var bitget = WinFormsServiceProvider.SubWay.GetLoadedSWExchangesBase().Where(x => x.SWExchangeInfo.KeyDTO.ExchangeName == WebService.Models.ExchangeName.Bitget).FirstOrDefault();
                    if (bitget is null)
                    {
                        throw new Exception("Load an account.");
                    }
                    // If GetBob returns something other than a BitgetBob, `as` yields null and no
                    // call is made, with nothing logged.
                    var bob = await WinFormsServiceProvider.SubWay.GetBob(WebService.Models.ExchangeName.Bitget, WebService.Models.ExchangeSite.Live, true) as BitgetBob;
                    if (bob is not null)
                    {
                        await ((BitgetMarketDataProvider)bob.MarketDataProvider).GetSpotTicker("BTCUSDT");
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        await WinFormsServiceProvider.Logger.Error(ex, "publicSIngleBtn_Click");
                    }
                    catch (Exception)
                    {
                    }
                }

            });
        }

        /// <summary>
        /// The endpoint lookup is awaited here, on the UI thread. The burst's Task.Run is not
        /// awaited, so the handler returns as soon as the burst is scheduled. This outer catch
        /// therefore covers only parse and lookup failures.
        /// </summary>
        private async void privateBurstBtn_Click(object sender, EventArgs e)
        {
            try
            {
                // Text such as "abc" throws. "0" or a negative number passes, and the loop then
                // starts no calls, so WhenAll completes at once.
                if (!int.TryParse(rtbPrivateBurstAmount.Text, out int numCalls))
                {
                    throw new Exception("Type a number.");
                }
                var methodToBurst = await GetPrivateMethod(cbPrivate.Text);
                Task.Run(async () =>
                {
                    try
                    {
                        var tasks = new List<Task>();
                        // Each call is started without awaiting the previous one, so all numCalls
                        // requests are in flight together. The default text "50" gives 50
                        // concurrent calls.
                        for (int i = 0; i < numCalls; i++)
                        {
                            tasks.Add(methodToBurst());
                        }
                        // Because every task has already started, a failure in one does not stop
                        // the others from running.
                        await Task.WhenAll(tasks).WithAggregatedExceptions();
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            await WinFormsServiceProvider.Logger.Error(ex, "privateBurstBtn_Click");
                        }
                        catch (Exception)
                        {
                        }

                    }

                });


            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "privateBurstBtn_Click");
                }
                catch (Exception)
                {
                }
            }
        }

        private async void publicBurstBtn_Click(object sender, EventArgs e)
        {
            try
            {
                if (!int.TryParse(rtbPublicBurstAmount.Text, out int numCalls))
                {
                    throw new Exception("Type a number.");
                }
                // The combo box accepts free text. Any path that is not one of the switch cases
                // makes GetPublicMethod throw before any call is sent.
                var methodToBurst = await GetPublicMethod(cbPublic.Text);
                Task.Run(async () =>
                {
                    try
                    {
                        // Only the loaded account's presence is checked. The delegate is already
                        // bound to the provider of the bob fetched in GetPublicMethod.
                        var bitget = WinFormsServiceProvider.SubWay.GetLoadedSWExchangesBase().Where(x => x.SWExchangeInfo.KeyDTO.ExchangeName == WebService.Models.ExchangeName.Bitget).FirstOrDefault();
                        if (bitget is null)
                        {
                            throw new Exception("Load an account.");
                        }
                        var tasks = new List<Task>();
                        for (int i = 0; i < numCalls; i++)
                        {
                            // Every call in the burst uses the same symbol, BTCUSDT.
                            tasks.Add(methodToBurst("BTCUSDT"));
                        }
                        await Task.WhenAll(tasks).WithAggregatedExceptions();
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            await WinFormsServiceProvider.Logger.Error(ex, "publicBurstBtn_Click");
                        }
                        catch (Exception)
                        {
                        }

                    }

                });


            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "publicBurstBtn_Click");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Returns a method group bound to the live BitgetBob's market data provider, chosen by
        /// exact endpoint path. An unknown path, or a bob that is not a BitgetBob, falls through to
        /// the throw.
        /// </summary>
        private async Task<Func<string, Task>> GetPublicMethod(string endpoint)
        {
            var bob = await WinFormsServiceProvider.SubWay.GetBob(WebService.Models.ExchangeName.Bitget, WebService.Models.ExchangeSite.Live, true) as BitgetBob;
            if (bob is not null)
            {
                switch (endpoint)
                {
                    case "/api/v2/spot/market/tickers":
                        return ((BitgetMarketDataProvider)bob.MarketDataProvider).GetSpotTicker;
                    case "/api/v2/spot/market/fills":
                        return ((BitgetMarketDataProvider)bob.MarketDataProvider).GetSpotLatestTrade;
                    default:
                        break;
                }
            }
            throw new Exception("could not retrieve public method using this endpoint");
        }

        /// <summary>
        /// Needs both a loaded Bitget account and a BitgetBob. The returned delegate is bound to
        /// that account's private exchange, so every call in a burst uses the same instance.
        /// </summary>
        private async Task<Func<Task>> GetPrivateMethod(string endpoint)
        {
            var bitget = WinFormsServiceProvider.SubWay.GetLoadedSWExchangesBase().Where(x => x.SWExchangeInfo.KeyDTO.ExchangeName == WebService.Models.ExchangeName.Bitget).FirstOrDefault();
            if (bitget is null)
            {
                throw new Exception("Load an account.");
            }
            // The bob is only type-checked here and never used. A non-Bitget result skips the
            // switch and throws.
            if (await WinFormsServiceProvider.SubWay.GetBob(WebService.Models.ExchangeName.Bitget, WebService.Models.ExchangeSite.Live, true) is BitgetBob)
            {
                var exchg = (BitgetPrivateExchange)bitget.PrivateExchange;
                switch (endpoint)
                {
                    case "/api/v2/mix/account/accounts":
                        return exchg.GetUSDTFuturesBalances;
                    case "/api/v2/spot/account/assets":
                        return exchg.GetSpotBalances;
                    case "/api/v2/spot/account/subaccount-assets":
                        return exchg.GetSpotSubBalances;
                    case "/api/v2/spot/trade/unfilled-orders":
                        return exchg.GetSpotOrders;
                    default:
                        break;
                }
            }
            throw new Exception("could not retrieve public method using this endpoint");
        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.privateSingleBtn = new System.Windows.Forms.Button();
            this.publicBurstBtn = new System.Windows.Forms.Button();
            this.publicSIngleBtn = new System.Windows.Forms.Button();
            this.privateBurstBtn = new System.Windows.Forms.Button();
            this.rtbPublicBurstAmount = new System.Windows.Forms.RichTextBox();
            this.rtbPrivateBurstAmount = new System.Windows.Forms.RichTextBox();
            this.cbPrivate = new System.Windows.Forms.ComboBox();
            this.cbPublic = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // privateSingleBtn
            // 
            this.privateSingleBtn.Location = new System.Drawing.Point(75, 50);
            this.privateSingleBtn.Name = "privateSingleBtn";
            this.privateSingleBtn.Size = new System.Drawing.Size(98, 23);
            this.privateSingleBtn.TabIndex = 0;
            this.privateSingleBtn.Text = "Private Single";
            this.privateSingleBtn.UseVisualStyleBackColor = true;
            this.privateSingleBtn.Click += new System.EventHandler(this.button1_Click);
            // 
            // publicBurstBtn
            // 
            this.publicBurstBtn.Location = new System.Drawing.Point(201, 79);
            this.publicBurstBtn.Name = "publicBurstBtn";
            this.publicBurstBtn.Size = new System.Drawing.Size(98, 23);
            this.publicBurstBtn.TabIndex = 2;
            this.publicBurstBtn.Text = "Public Burst";
            this.publicBurstBtn.UseVisualStyleBackColor = true;
            this.publicBurstBtn.Click += new System.EventHandler(this.publicBurstBtn_Click);
            // 
            // publicSIngleBtn
            // 
            this.publicSIngleBtn.Location = new System.Drawing.Point(75, 79);
            this.publicSIngleBtn.Name = "publicSIngleBtn";
            this.publicSIngleBtn.Size = new System.Drawing.Size(98, 23);
            this.publicSIngleBtn.TabIndex = 3;
            this.publicSIngleBtn.Text = "Public Single";
            this.publicSIngleBtn.UseVisualStyleBackColor = true;
            this.publicSIngleBtn.Click += new System.EventHandler(this.publicSIngleBtn_Click);
            // 
            // privateBurstBtn
            // 
            this.privateBurstBtn.Location = new System.Drawing.Point(201, 50);
            this.privateBurstBtn.Name = "privateBurstBtn";
            this.privateBurstBtn.Size = new System.Drawing.Size(98, 23);
            this.privateBurstBtn.TabIndex = 4;
            this.privateBurstBtn.Text = "Private Burst";
            this.privateBurstBtn.UseVisualStyleBackColor = true;
            this.privateBurstBtn.Click += new System.EventHandler(this.privateBurstBtn_Click);
            // 
            // rtbPublicBurstAmount
            // 
            this.rtbPublicBurstAmount.Location = new System.Drawing.Point(338, 79);
            this.rtbPublicBurstAmount.Name = "rtbPublicBurstAmount";
            this.rtbPublicBurstAmount.Size = new System.Drawing.Size(100, 23);
            this.rtbPublicBurstAmount.TabIndex = 5;
            this.rtbPublicBurstAmount.Text = "50";
            // 
            // rtbPrivateBurstAmount
            // 
            this.rtbPrivateBurstAmount.Location = new System.Drawing.Point(338, 50);
            this.rtbPrivateBurstAmount.Name = "rtbPrivateBurstAmount";
            this.rtbPrivateBurstAmount.Size = new System.Drawing.Size(100, 23);
            this.rtbPrivateBurstAmount.TabIndex = 6;
            this.rtbPrivateBurstAmount.Text = "50";
            // 
            // cbPrivate
            // 
            this.cbPrivate.FormattingEnabled = true;
            this.cbPrivate.Items.AddRange(new object[] {
            "/api/v2/mix/account/accounts",
            "/api/v2/spot/account/assets",
            "/api/v2/spot/account/subaccount-assets",
            "/api/v2/spot/trade/unfilled-orders"});
            this.cbPrivate.Location = new System.Drawing.Point(457, 50);
            this.cbPrivate.Name = "cbPrivate";
            this.cbPrivate.Size = new System.Drawing.Size(267, 23);
            this.cbPrivate.TabIndex = 7;
            this.cbPrivate.Text = "/api/v2/mix/account/accounts";
            // 
            // cbPublic
            // 
            this.cbPublic.FormattingEnabled = true;
            this.cbPublic.Items.AddRange(new object[] {
            "/api/v2/spot/market/tickers",
            "/api/v2/spot/market/fills"});
            this.cbPublic.Location = new System.Drawing.Point(457, 79);
            this.cbPublic.Name = "cbPublic";
            this.cbPublic.Size = new System.Drawing.Size(267, 23);
            this.cbPublic.TabIndex = 8;
            this.cbPublic.Text = "/api/v2/spot/market/tickers";
            // 
            // bitgetRateLimitExerciser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbPublic);
            this.Controls.Add(this.cbPrivate);
            this.Controls.Add(this.rtbPrivateBurstAmount);
            this.Controls.Add(this.rtbPublicBurstAmount);
            this.Controls.Add(this.privateBurstBtn);
            this.Controls.Add(this.publicSIngleBtn);
            this.Controls.Add(this.publicBurstBtn);
            this.Controls.Add(this.privateSingleBtn);
            this.Name = "bitgetRateLimitExerciser";
            this.Size = new System.Drawing.Size(810, 299);
            this.ResumeLayout(false);

        }
        private Button privateSingleBtn;
        private Button publicBurstBtn;
        private Button publicSIngleBtn;
        private Button privateBurstBtn;
        private RichTextBox rtbPublicBurstAmount;
        private RichTextBox rtbPrivateBurstAmount;
        /// <summary>
        /// Item strings in both combo boxes must match the case labels in GetPrivateMethod and
        /// GetPublicMethod exactly. An item added without a matching case makes its burst throw.
        /// </summary>
        private ComboBox cbPrivate;
        private ComboBox cbPublic;
    }

    #endregion
}
