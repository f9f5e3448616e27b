/*
 * Subscribes to one-minute market candle feeds for the exchange|symbol pairs typed into the text
 * box, and writes the buffered candles to the database about once a minute. The start button
 * parses each line, gets a connection from SubWay.Instance.GetBob and registers CandleHandler as
 * the callback. CandleHandler files each candle into _candles by key and start time. A one-shot
 * timer drains _candles, upserts every collected candle through _dal and then rearms itself.
 * Closing the form disposes the timer.
 */
using MITEVEX.Engine.DB;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Models.Orders;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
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
        /// The outer key is "ExchangeName|SymbolSW" as built in CandleHandler, and the inner key is
        /// the candle start time in UTC. A later update for the same minute overwrites the earlier
        /// one until the timer drains the outer entry.
        /// </summary>
        ConcurrentDictionary<string, ConcurrentDictionary<DateTime, MarketCandle>> _candles = new ConcurrentDictionary<string, ConcurrentDictionary<DateTime, MarketCandle>>();
        /// <summary>
        /// Created once on the first start click with an infinite period, so it fires a single
        /// time. OnOneMinuteTimer rearms it after each save, so saves never overlap.
        /// </summary>
        private System.Threading.Timer _oneMinuteTimer;

        private DAL_MarketData _dal;

        private IContainer components;
        private Panel panel1;
        private Button btnStartLogging;
        private Label label1;
        private TextBox textBox1;
        private CheckBox checkBoxStocks;

        public frmOneMinuteCandleLogger()
        {
            InitializeComponent();
            _dal = new DAL_MarketData();
            // The default watch list: each line is Exchange|Symbol, and the start handler splits
            // it on "|".
            textBox1.Text = "VALR|BTCZAR" + Environment.NewLine +
                            "Deribit|BTCUSD-Perp" + Environment.NewLine +
                            "FXCM|USDZAR";

            this.FormClosing += FrmOneMinuteCandleLogger_FormClosing;
        }
        private async void btnStartLogging_Click(object sender, EventArgs e)
        {
            try
            {
                // Splits on the Environment.NewLine string, so lines separated some other way stay
                // joined and fail the two-part check below.
                string[] lines = textBox1.Text.Split(Environment.NewLine);

                foreach (var line in lines)
                {
                    // This per-line try logs one failing subscription and lets the remaining lines
                    // still subscribe.
                    try
                    {
                        string[] exchangeSymbol = line.Split("|");
                        // A line without exactly one "|", such as an empty trailing line, is
                        // skipped silently. An exchange name that Enum.TryParse rejects is also
                        // skipped without a log entry.
                        if (exchangeSymbol.Length == 2)
                        {
                            if (Enum.TryParse(exchangeSymbol[0], out ExchangeName exchangeName))
                            {
                                var bob = await SubWay.Instance.GetBob(exchangeName, ExchangeSite.Primary, true);
                                var subscription = new SWCandleSubscription()
                                {
                                    Interval = Interval.OneMinute,
                                    SymbolSW = exchangeSymbol[1]
                                };

                                await bob.SubscribeToSWMarketCandles(SWSubscribeType.NewUpdatesOnly, subscription, CandleHandler);
                                Loggers.Instance?.LoggerSync?.Info("Subscribed to " + line);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Loggers.Instance?.LoggerSync?.Error(ex, nameof(btnStartLogging_Click));
                    }
                }


                // A second click subscribes the listed lines again but keeps the existing timer,
                // so only one save loop runs.
                if (_oneMinuteTimer == null)
                {
                    _oneMinuteTimer = new System.Threading.Timer(OnOneMinuteTimer, null, 60000, Timeout.Infinite); // 60,000 milliseconds = 1 minute
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(btnStartLogging_Click));
            }
        }
        /// <summary>
        /// Creates the per-symbol dictionary the first time a key is seen, then stores candles
        /// whose Final is true or null and ignores those with Final false. Example: updates for
        /// 10:05 arriving with Final null and then Final true leave only the last one under 10:05.
        /// </summary>
        public async Task CandleHandler(MarketCandle candle)
        {
                    if (!_candles.TryGetValue(candle.ExchangeName + "|" + candle.SymbolSW, out var dict))
                    {
                        dict = new ConcurrentDictionary<DateTime, MarketCandle>();
                        _candles.TryAdd(candle.ExchangeName + "|" + candle.SymbolSW, dict);
                    }
                    if (candle.Final != null && (bool)candle.Final)
                    {
                        dict[candle.StartDateTimeUTC] = candle;
                    }
                    else
                    {
                        if (candle.Final == null)
                        {
                            dict[candle.StartDateTimeUTC] = candle;
                        }
                    }
        }

        /// <summary>
        /// Removes each outer key rather than clearing values, so candles arriving during the save
        /// go into a fresh dictionary for the next cycle. It then upserts the collected candles one
        /// at a time.
        /// </summary>
        private async void OnOneMinuteTimer(object state)
        {
            try
            {
                List<MarketCandle> list = new List<MarketCandle>();
                foreach (var exchange in _candles.Keys)
                {
                    if (_candles.TryRemove(exchange, out var dict))
                    {
                        list.AddRange(dict.Values.ToList());
                    }
                }
                foreach(var candle in list)
                {
                    await _dal.UpsertCandle(candle);
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(OnOneMinuteTimer));
            }
            finally
            {
                try
                {
                    // Rearming in finally keeps the cycle going after an error. The next save
                    // starts 60 seconds after this one ends, so the interval grows by the time
                    // each save takes.
                    _oneMinuteTimer?.Change(60000, Timeout.Infinite);
                }
                catch (ObjectDisposedException)
                {
                    // The form closed and disposed the timer during this save.
                }
            }
        }

        private void FrmOneMinuteCandleLogger_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Disposing stops further callbacks. A save already running gets
            // ObjectDisposedException when it rearms, and its finally block catches that.
            _oneMinuteTimer?.Dispose();
            _dal = null;
        }
        /// <summary>
        /// Swaps the text between the stock list and the default list. It only edits text, so
        /// existing subscriptions stay unchanged until Start is pressed again.
        /// </summary>
        private void checkBoxStocks_CheckedChanged(object sender, EventArgs e)
        {
            if(checkBoxStocks.Checked == true)
            {
                textBox1.Text = "FXCM|TSLAUSD-Perp" + Environment.NewLine +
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
                textBox1.Text = "VALR|BTCZAR" + Environment.NewLine +
                            "Deribit|BTCUSD-Perp" + Environment.NewLine +
                            "FXCM|USDZAR";
            }
        }

        /// <summary>
        /// Disposes the designer components, while the timer is disposed in FormClosing.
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
        /// Builds a filling panel that holds the symbol text box, its label, the stock-list check
        /// box and the start button, and wires the check-box and click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.checkBoxStocks = new CheckBox();
            this.btnStartLogging = new Button();
            this.label1 = new Label();
            this.textBox1 = new TextBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.checkBoxStocks);
            this.panel1.Controls.Add(this.btnStartLogging);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.textBox1);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Margin = new Padding(4, 5, 4, 5);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(1251, 815);
            this.panel1.TabIndex = 0;
            // 
            // checkBoxStocks
            // 
            this.checkBoxStocks.AutoSize = true;
            this.checkBoxStocks.Location = new Point(463, 101);
            this.checkBoxStocks.Name = "checkBoxStocks";
            this.checkBoxStocks.Size = new Size(112, 29);
            this.checkBoxStocks.TabIndex = 3;
            this.checkBoxStocks.Text = "Stock List";
            this.checkBoxStocks.UseVisualStyleBackColor = true;
            this.checkBoxStocks.CheckedChanged += new EventHandler(this.checkBoxStocks_CheckedChanged);
            // 
            // btnStartLogging
            // 
            this.btnStartLogging.Location = new Point(110, 630);
            this.btnStartLogging.Margin = new Padding(4, 5, 4, 5);
            this.btnStartLogging.Name = "btnStartLogging";
            this.btnStartLogging.Size = new Size(150, 38);
            this.btnStartLogging.TabIndex = 2;
            this.btnStartLogging.Text = "Start Logging";
            this.btnStartLogging.UseVisualStyleBackColor = true;
            this.btnStartLogging.Click += new EventHandler(this.btnStartLogging_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(110, 40);
            this.label1.Margin = new Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(680, 25);
            this.label1.TabIndex = 1;
            this.label1.Text = "Type items you would like to log: One per line in format {ExchangeName|SymbolSW}";
            // 
            // textBox1
            // 
            this.textBox1.Location = new Point(110, 97);
            this.textBox1.Margin = new Padding(4, 5, 4, 5);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new Size(331, 523);
            this.textBox1.TabIndex = 0;
            // 
            // frmOneMinuteCandleLogger
            // 
            this.AutoScaleDimensions = new SizeF(10F, 25F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1251, 815);
            this.Controls.Add(this.panel1);
            this.Margin = new Padding(4, 5, 4, 5);
            this.Name = "frmOneMinuteCandleLogger";
            this.Text = "frmOneMinuteCandleLogger";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
