/*
 * Subscribes to one-minute market candles for each "exchange|symbol" line in the text box.
 * Incoming candles are buffered in memory, keyed first by exchange and symbol and then by candle
 * start time, and written to the database about once a minute. The start button parses the lines,
 * subscribes each one and arms a one-shot timer. Each timer tick drains the buffer, upserts the
 * candles and re-arms itself. Closing the form disposes the timer.
 */
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Engine.DB;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace PortfolioManager.Forms.Testing
{
    public class frmOneMinuteCandleLogger : DockContent
    {
        /// <summary>
        /// One-shot timer, re-armed only after each flush finishes, so two flushes never run at the
        /// same time even when upserts take longer than a minute.
        /// </summary>
        private System.Threading.Timer _oneMinuteTimer;
        /// <summary>
        /// Outer key is "ExchangeName|SymbolSW", for example "VALR|BTCZAR". Inner key is the
        /// candle's UTC start time, so a later update for the same minute replaces the earlier one.
        /// </summary>
        SWConcDictionary<string, SWConcDictionary<DateTime, MarketCandleDTO>> _candles =
            new SWConcDictionary<string, SWConcDictionary<DateTime, MarketCandleDTO>>();
        private DAL_MarketData _dal;

        private System.ComponentModel.IContainer components;
        private Panel panel1;
        private Button btnStartLogging;
        private Label label1;
        private TextBox textBox1;
        private CheckBox checkBoxStocks;


        public frmOneMinuteCandleLogger()
        {
            InitializeComponent();
            _dal = new DAL_MarketData();
            textBox1.Text =
                "VALR|BTCZAR" + Environment.NewLine +
                "Deribit|BTCUSD-Perp" + Environment.NewLine +
                "FXCM|USDZAR";
            FormClosing += FrmOneMinuteCandleLogger_FormClosing;
        }

        private async void btnStartLogging_Click(object sender, EventArgs e)
        {
            try
            {
                var text = textBox1.Text;
                // Lines are split on Environment.NewLine. Blank or malformed lines fail the checks
                // below and are skipped.
                var subs = text.Split(Environment.NewLine);

                foreach (var subscription in subs)
                {
                    // Each line has its own try, so one failed subscription is logged and the
                    // remaining lines are still subscribed.
                    try
                    {
                        var twoParts = subscription.Split("|");
                        // "Deribit|BTCUSD-Perp" splits into exactly two parts. A line with no pipe
                        // or with extra pipes is skipped.
                        if (twoParts.Length != 2)
                            continue;

                        // The first part must parse as an ExchangeName value, or the line is
                        // skipped.
                        if (!Enum.TryParse(twoParts[0], out ExchangeName exchangeName))
                            continue;

                        var bob = await WinFormsServiceProvider.SubWay.GetBob(exchangeName, ExchangeSite.Live, true);
                        var candleSubscription = new SWCandleSubscription()
                        {
                            Interval = Interval.OneMinute,
                            SymbolSW = twoParts[1]
                        };
                        await bob.SubscribeToSWMarketCandles(
                            SWSubscribeType.Subscribe,
                            candleSubscription,
                            CandleHandler);

                        await WinFormsServiceProvider.Logger.Info($"Subscribed to {subscription}");
                    }
                    catch (Exception ex)
                    {
                        await WinFormsServiceProvider.Logger.Error(ex, "btnStartLogging_Click");
                    }
                }

                // Only the first click creates the timer. Later clicks add subscriptions but share
                // the same flush cycle.
                if (_oneMinuteTimer == null)
                {
                    _oneMinuteTimer = new System.Threading.Timer(OnOneMinuteTimer, null, TimeSpan.FromMilliseconds(60000),
                        System.Threading.Timeout.InfiniteTimeSpan);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "btnStartLogging_Click");
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        /// <summary>
        /// Creates the per-symbol buffer on first use, then stores the candle under its start time.
        /// The key is built the same way as the text box lines, using the enum text of the
        /// exchange.
        /// </summary>
        public async Task CandleHandler(MarketCandleDTO candle)
        {
            SWConcDictionary<DateTime, MarketCandleDTO> marketCandles;
            
            var sym = candle.ExchangeName + "|" + candle.SymbolSW;
            if (!_candles.TryGetValue(sym, out marketCandles))
            {
                marketCandles = new SWConcDictionary<DateTime, MarketCandleDTO>();
                _candles.TryAdd(sym,marketCandles);
            }

            // Final true stores the candle, and null (no finality flag) also stores it. Final
            // false, an unfinished candle, is dropped, so a minute's buffered value comes from a
            // final or unflagged update.
            if (candle.Final != null)
            {
                if (candle.Final == true)
                    marketCandles[candle.StartDateTimeUTC] = candle;
            }
            else if (candle.Final == null)
            {
                marketCandles[candle.StartDateTimeUTC] = candle;
            }
        }

        private async void OnOneMinuteTimer(object? state)
        {
            try
            {
                var list = new List<MarketCandleDTO>();

                foreach (var key in _candles.Keys)
                {
                    // Removing the whole per-symbol dictionary hands it to this flush. A candle
                    // arriving afterwards goes into a fresh dictionary and is written on the next
                    // tick.
                    if (_candles.TryRemove(key, out var vales ))
                    {
                        list.AddRange(vales.Values.ToList());
                    }
                }

                foreach (var marketCandleDto in list)
                {
                    // Upserts run one at a time. An exception stops the rest of this batch, and
                    // those drained candles are not put back.
                    await _dal.UpsertCandle(marketCandleDto);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "OnOneMinuteTimer");
                }
                catch (Exception)
                {
                    // ignored
                }
            }
            finally
            {
                // The timer is re-armed in finally so a failed flush does not stop later ones. The
                // spacing between flushes is 60 s plus the flush duration.
                try
                {
                    _oneMinuteTimer?.Change(60 * 1000, Timeout.Infinite);
                }
                catch (ObjectDisposedException)
                {
                    // form closed during the flush; no further flushes
                }
            }
        }

        private void FrmOneMinuteCandleLogger_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Disposing the timer stops future ticks. A tick already running then throws
            // ObjectDisposedException when it re-arms, which is caught there.
            _oneMinuteTimer?.Dispose();
            _dal = null;
        }

        private void checkBoxStocks_CheckedChanged(object sender, EventArgs e)
        {
            // Switching the checkbox replaces the whole text box with a preset list, discarding
            // any hand edits.
            if (checkBoxStocks.Checked)
            {
                textBox1.Text =
                    "FXCM|TSLAUSD-Perp" + Environment.NewLine +
                    "FTX|TSLAUSD" + Environment.NewLine +
                    "FXCM|AAPLUSD-Perp" + Environment.NewLine +
                    "FTX|AAPLUSD" + Environment.NewLine +
                    "FXCM|METAUSD-Perp" + Environment.NewLine +
                    "FTX|FBUSD" + Environment.NewLine +
                    "FXCM|NFLXUSD-Perp" + Environment.NewLine +
                    "FTX|NFLXUSD" + Environment.NewLine +
                    "FXCM|AMZNUSD-Perp" + Environment.NewLine +
                    "FTX|AMZNUSD" + Environment.NewLine +
                    "FXCM|GOOGUSD-Perp" + Environment.NewLine +
                    "FTX|GOOGLUSD" + Environment.NewLine +
                    "FXCM|NVDAUSD-Perp" + Environment.NewLine +
                    "FTX|NVDAUSD" + Environment.NewLine +
                    "FXCM|UBERUSD-Perp" + Environment.NewLine +
                    "FTX|UBERUSD" + Environment.NewLine +
                    "FXCM|SPX500USD-Perp" + Environment.NewLine +
                    "FTX|SPYUSD" + Environment.NewLine +
                    "FXCM|XAUUSD-Perp" + Environment.NewLine +
                    "FTX|PAXGUSD-Perp";
            }
            else
            {
                textBox1.Text =
                    "VALR|BTCZAR" + Environment.NewLine +
                    "Deribit|BTCUSD-Perp" + Environment.NewLine +
                    "FXCM|USDZAR";
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a multiline text box for subscription lines, the start button and the preset
        /// checkbox, and wires their events.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.checkBoxStocks = new System.Windows.Forms.CheckBox();
            this.btnStartLogging = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.checkBoxStocks);
            this.panel1.Controls.Add(this.btnStartLogging);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.textBox1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1251, 815);
            this.panel1.TabIndex = 0;
            // 
            // checkBoxStocks
            // 
            this.checkBoxStocks.AutoSize = true;
            this.checkBoxStocks.Location = new System.Drawing.Point(463, 101);
            this.checkBoxStocks.Name = "checkBoxStocks";
            this.checkBoxStocks.Size = new System.Drawing.Size(112, 29);
            this.checkBoxStocks.TabIndex = 3;
            this.checkBoxStocks.Text = "Stock List";
            this.checkBoxStocks.UseVisualStyleBackColor = true;
            this.checkBoxStocks.CheckedChanged += new System.EventHandler(this.checkBoxStocks_CheckedChanged);
            // 
            // btnStartLogging
            // 
            this.btnStartLogging.Location = new System.Drawing.Point(110, 630);
            this.btnStartLogging.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnStartLogging.Name = "btnStartLogging";
            this.btnStartLogging.Size = new System.Drawing.Size(150, 38);
            this.btnStartLogging.TabIndex = 2;
            this.btnStartLogging.Text = "Start Logging";
            this.btnStartLogging.UseVisualStyleBackColor = true;
            this.btnStartLogging.Click += new System.EventHandler(this.btnStartLogging_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(110, 40);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(680, 25);
            this.label1.TabIndex = 1;
            this.label1.Text = "Type items you would like to log: One per line in format {ExchangeName|SymbolSW}";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(110, 97);
            this.textBox1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(331, 523);
            this.textBox1.TabIndex = 0;
            // 
            // frmOneMinuteCandleLogger
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1251, 815);
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "frmOneMinuteCandleLogger";
            this.Text = "frmOneMinuteCandleLogger";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
