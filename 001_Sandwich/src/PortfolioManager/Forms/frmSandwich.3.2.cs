using Google.Authenticator;
using HtmlAgilityPack;
using HighCharts;
using Microsoft.Web.WebView2.WinForms;
using QRCoder;
using Sandwich.Auth;
using Sandwich.Charting;
using Sandwich.CustomControls;
using Sandwich.DB;
using Sandwich.Logging;
using Sandwich.Logging.Forms;
using Sandwich.Models;
using Sandwich.PortfolioManager.Forms.Algos;
using Sandwich.PortfolioManager.Forms.Algos.AlgoInspector;
using Sandwich.PortfolioManager.Forms.Algos.Charting;
using Sandwich.PortfolioManager.Forms.Automations;
using Sandwich.PortfolioManager.Forms.Charts;
using Sandwich.PortfolioManager.Forms.Debugging;
using Sandwich.Sandbox;
using Sandwich.Models.Lookups;
using Sandwich.Forms.SandwichAudit;
using Sandwich.SupportTools.Authentication.Forms;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;
using Sandwich.Forms.Billing;
using Sandwich.Forms.TradingHelpers;
using Sandwich.Forms.Pipelines;
using Sandwich.PortfolioManager.Forms.Instruments;
using Sandwich.PortfolioManager.Macro;
using Sandwich.PortfolioManager.Pages;
using Sandwich.Properties;
using Sandwich.Extensions;
using Sandwich.SupportTools.Automation;
using Microsoft.Win32;
using MITEVEX.Engine.Crew;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Instrumentation;
using MITEVEX.Engine.Database;
using MITEVEX.Engine.Trading;
using MITEVEX.Engine.Features;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Social;
using MITEVEX.Engine.Trading.Management;
using MITEVEX.Engine.Trading.Management.Investors;
using MITEVEX.Engine.Telegram;
using MITEVEX.Engine.TelegramBot;
using MITEVEX.Engine.TradeCombs;
using MITEVEX.Engine.Web;
using MITEVEX.Engine.Utilities;
using MITEVEX.Engine.NewDelhi;
using MITEVEX.Models.Chat;
using System.Collections.Concurrent;
using System.ComponentModel.Design.Serialization;
using System.Collections.Immutable;
using Sandwich.Automations.Macro;
using MITEVEX.Engine;
using System.Net.Sockets;
using MITEVEX.Engine.Alerts;
using MITEVEX.Engine.Automations;
using MITEVEX.Engine.Charting;
using MITEVEX.Engine.Emails;
using MITEVEX.Engine.Exceptions;
using MITEVEX.Engine.Exchanges.Execution;
using MITEVEX.Engine.Macro;
using MITEVEX.Engine.Tablets;
using MITEVEX.Engine.TelegramBot.LerfNarb.Alerts;
using MITEVEX.WebService.Models;
using Newtonsoft.Json;
using Sandwich.Automations.Macro.Actions;
using SpreadCurveStatsChart = Sandwich.PortfolioManager.Forms.Charts.SpreadCurveStatsChart;
using Sandwich.SeriousStuff.Deriv;
using MITEVEX.Engine.Instrumentation.CurveStats.Archive;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSandwich : Form
    {
        #region Events
        private void SandwichManager_OnFills(object sender, FillEventArgs e)
        {
            try
            {
                // This is checked on every fill event, so changing the setting takes effect on the
                // next batch without resubscribing.
                if (!Sandwich.Forms.UserSettings.Instance.ShowFillNotifications)
                    return;

                if (e.Fills.Count == 0)
                    return;

                // More than 1 fill, lets show the last one.
                SWFill? fill = e.Fills
                    .OrderByDescending(f => f.ExecutionTimeUTC)
                    .FirstOrDefault();

                if (fill == null)
                    return;

                Action del = () =>
                {
                    Sandwich.Forms.ToastNotifications.ToastManager.Instance.ShowToast(fill.ToString(), MITEVEX.Engine.UserInterface.ToastType.Fill);
                };

                // Fill events can arrive off the UI thread. The toast is marshalled with a
                // blocking Invoke, so the raising thread waits until it has been shown.
                if (InvokeRequired)
                    Invoke(del);
                else
                    del.Invoke();
            }
            catch (ObjectDisposedException) { } // This exception can happen when closing down.
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(SandwichManager_OnFills));
            }
        }

        /// <summary>
        /// Shows the sign-in dialog modally over RunningInstance on the UI thread. Anything other
        /// than OK, including closing the dialog, ends the application.
        /// </summary>
        public void RequestReAuthentication()
        {
            Action del = () =>
            {
                using (frmAuthentication frmReAuth = new (new EmailService(), true))
                {
                    frmReAuth.ShowInTaskbar = false;
                    frmReAuth.StartPosition = FormStartPosition.CenterParent;
                    if (frmReAuth.ShowDialog(RunningInstance) != DialogResult.OK)
                        Application.Exit();
                }
            };

            if (InvokeRequired)
                Invoke(del);
            else
                del.Invoke();
        }

        public void ShowMessageAndExit(string message, string caption)
        {
            Action del = () =>
            {
                swMessageBox.Show(this, message, caption);
            };

            if (InvokeRequired)
                Invoke(del);
            else
                del.Invoke();

            // Exit is requested after the message box closes, because Invoke blocks until the
            // delegate has run. It is called on whichever thread called this method.
            Application.Exit();
        }

        public void ShowParallelsAfterSleepControl()
        {
            if (InvokeRequired)
                Invoke(() => ShowParallelsAfterSleepControlOnCorrectThread());
            else
                this.ShowParallelsAfterSleepControlOnCorrectThread();
        }

        /// <summary>
        /// Suspend stops every algo run; Resume later shows the after-sleep control. Other power
        /// modes are ignored.
        /// </summary>
        async void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            if (e.Mode == PowerModes.Suspend)
            {
                // the system was about to go into Suspend Mode
                StopAllRunningAlgosBecausePCWentToSleep();
            }
            else if (e.Mode == PowerModes.Resume)
            {
                // Waits 5 seconds after resume before showing the control. The handler is async
                // void, so this wait does not hold up other power events.
                await Task.Delay((int)TimeSpan.FromSeconds(5).TotalMilliseconds);
                ShowParallelsAfterSleepControl();
            }
        }

        /// <summary>
        /// The stop is queued on the thread pool and not awaited, so the suspend handler returns at
        /// once and never waits for the algos to finish stopping. A failure inside StopAlgoRuns is
        /// not observed here.
        /// </summary>
        void StopAllRunningAlgosBecausePCWentToSleep()
        {
            // Signal all running algos to stop, because we know they will lose connection to the exchange when the computer wakes up anyway.
            Task.Run(async () =>
            {
                await MacroManager.GetInstance().StopAlgoRuns();
            });
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Must run on the UI thread; the public wrapper marshals the call here. Only one instance
        /// is ever created, so repeated wakes reuse and re-show the same control.
        /// </summary>
        void ShowParallelsAfterSleepControlOnCorrectThread()
        {
            // If this form is already up, dont show again.
            if (_ucAfterParallelsSleep == null)
                _ucAfterParallelsSleep = new ucAfterParallelsSleep(this);

            _ucAfterParallelsSleep.Show();
        }

        public void AllowReloadOnParallelsAfterSleepControl()
        {
            if (InvokeRequired)
                Invoke(() => this.AllowReloadOnParallelsAfterSleepControlOnCorrectThread());
            else
                this.AllowReloadOnParallelsAfterSleepControlOnCorrectThread();
        }
        void AllowReloadOnParallelsAfterSleepControlOnCorrectThread()
        {
            // Does nothing if the after-sleep control has never been shown.
            _ucAfterParallelsSleep?.AllowReload();
        }

        #endregion


        private void miLeverageAndMargin_Click(object sender, EventArgs e)
        {
            try
            {
                // The form is reused while it is open and created again once the user has closed
                // it and it is disposed, so there is at most one instance.
                if (_frmLeverageMarginMode == null || _frmLeverageMarginMode.IsDisposed)
                    _frmLeverageMarginMode = new frmLeverageMarginMode();

                _frmLeverageMarginMode.Show();
                _frmLeverageMarginMode.BringToFront();
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(miLeverageAndMargin_Click)); }
        }

        private void miTheme_Click(object sender, EventArgs e)
        {
            // This uses the same single-instance rule as the leverage window.
            if (_theme == null || _theme.IsDisposed)
                _theme = new frmTheme();

            _theme.Show();
            _theme.BringToFront();
        }

        private async void miSpamFillNotifications_Click(object sender, EventArgs e)
        {
        }

        private void miNewFill_Click(object sender, EventArgs e)
        {
        }

        private void miTradeHelpers_Click(object sender, EventArgs e)
        {
            try
            {
                frmTradeHelperViewer frm = new();
                frm.Show();
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(miTradeHelpers_Click)); }
        }

        private void miPhantomFinder_Click(object sender, EventArgs e)
        {
            try
            {
                frmPhantom frm = new();
                frm.Show();
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(miPhantomFinder_Click)); }
        }

        private void miRateLimitExerciser_Click(object sender, EventArgs e)
        {
            try
            {
                frmRateLimitExerciser frm = new();
                frm.Show();
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(miRateLimitExerciser_Click)); }

        }

        private void miDGVChecker_Click(object sender, EventArgs e)
        {
            List<DataGridView> dgvs = GetDGVs(this);
            string info = "";

            for (int i = 0; i < dgvs.Count; i++)
            {
                info += $"{i} - Name: {dgvs[i].Name}, Visible: {dgvs[i].Visible}\r\n";
            }

            MessageBox.Show(info);
        }

        /// <summary>
        /// Walks the control tree depth-first and returns every DataGridView, including this
        /// control itself if it is one. The returned order is the order the checker numbers from 0.
        /// </summary>
        List<DataGridView> GetDGVs(Control control)
        {
            List<DataGridView> dgvs = new List<DataGridView>();
            DataGridView dgv = control as DataGridView;
            if (dgv != null)
                dgvs.Add(dgv);
            foreach (Control childControl in control.Controls)
            {
                Control c = childControl as Control;
                if (c != null)
                    dgvs.AddRange(GetDGVs(c));
            }
            return dgvs;
        }
        private void miSWCurrencies_DropDownOpening(object sender, EventArgs e)
        {
            try
            {
                // The items are rebuilt on every opening, so the list follows whatever is
                // initialised at that moment. Clearing first stops items piling up across
                // openings.
                this.miSWCurrencies.DropDownItems.Clear();
                // Only initialised entries are listed. Distinct works here because Tuple compares
                // by value, so several entries with the same exchange and site give a single menu
                // item. The same rule is used by the instruments, prices and subscriptions menus
                // below.
                foreach (Tuple<ExchangeName, ExchangeSite> item in (from a in SubWay.Instance.GetBobDTOs() where a.Initialised select new Tuple<ExchangeName, ExchangeSite>(a.ExchangeName, a.ExchangeSite)).Distinct().ToList())
                {
                    ToolStripItem newItem = this.miSWCurrencies.DropDownItems.Add(item.Item1.ToString() + " | " + item.Item2.ToString());
                    newItem.Click += new EventHandler(this.miSWCurrenciesDropdown_click);
                    // The tuple stored in Tag is read back by the click handler, which casts it.
                    // The two must keep the same type.
                    newItem.Tag = item;
                }
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error(ex, nameof(miSWCurrencies_DropDownOpening)); }

        }
        private async void miSWCurrenciesDropdown_click(object sender, EventArgs e)
        {
            try
            {
                using (Sandwich.Forms.CurrencyDisplay.frmCurrencyDisplay frm = new Sandwich.Forms.CurrencyDisplay.frmCurrencyDisplay((Tuple<ExchangeName, ExchangeSite>)((ToolStripItem)sender).Tag))
                {
                    frm.ShowInTaskbar = false;
                    frm.StartPosition = FormStartPosition.CenterParent;
                    frm.ShowDialog();
                }
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(miSWCurrenciesDropdown_click)); }
        }

        private void miSWInstruments_DropDownOpening(object sender, EventArgs e)
        {
            try
            {
                this.miSWInstruments.DropDownItems.Clear();
                foreach (Tuple<ExchangeName, ExchangeSite> item in (from a in SubWay.Instance.GetBobDTOs() where a.Initialised select new Tuple<ExchangeName, ExchangeSite>(a.ExchangeName, a.ExchangeSite)).Distinct().ToList())
                {
                    ToolStripItem newItem = this.miSWInstruments.DropDownItems.Add(item.Item1.ToString() + " | " + item.Item2.ToString());
                    newItem.Click += new EventHandler(this.miSWInstrumentsDropdown_click);
                    newItem.Tag = item;
                }
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error(ex, nameof(miSWInstruments_DropDownOpening)); }

        }

        private async void miSWInstrumentsDropdown_click(object sender, EventArgs e)
        {
            try
            {
                using (var frm = new Sandwich.PortfolioManager.Forms.Instruments.frmSWCurrencyPairs((Tuple<ExchangeName, ExchangeSite>)((ToolStripItem)sender).Tag))
                {
                    frm.ShowInTaskbar = false;
                    frm.StartPosition = FormStartPosition.CenterParent;
                    frm.ShowDialog();
                }
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(miSWInstrumentsDropdown_click)); }
        }

        private void miCurrencyConverterPrices_DropDownOpening(object sender, EventArgs e)
        {
            try
            {
                this.miCurrencyConverterPrices.DropDownItems.Clear();
                foreach (Tuple<ExchangeName, ExchangeSite> item in (from a in SubWay.Instance.GetBobDTOs() where a.Initialised select new Tuple<ExchangeName, ExchangeSite>(a.ExchangeName, a.ExchangeSite)).Distinct().ToList())
                {
                    ToolStripItem newItem = this.miCurrencyConverterPrices.DropDownItems.Add(item.Item1.ToString() + " | " + item.Item2.ToString());
                    newItem.Click += new EventHandler(this.miCurrencyConverterPricesDropdown_click);
                    newItem.Tag = item;
                }
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error(ex, nameof(miCurrencyConverterPrices_DropDownOpening)); }

        }

        private async void miCurrencyConverterPricesDropdown_click(object sender, EventArgs e)
        {
            try
            {
                using (var frm = new Sandwich.PortfolioManager.Forms.Instruments.frmSWCurrencyPairPrices((Tuple<ExchangeName, ExchangeSite>)((ToolStripItem)sender).Tag))
                {
                    frm.ShowInTaskbar = false;
                    frm.StartPosition = FormStartPosition.CenterParent;
                    frm.ShowDialog();
                }
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(miCurrencyConverterPricesDropdown_click)); }
        }

        private void miViewSubscriptions_DropDownOpening(object sender, EventArgs e)
        {
            try
            {
                this.miViewSubscriptions.DropDownItems.Clear();
                foreach (Tuple<ExchangeName, ExchangeSite> item in (from a in SubWay.Instance.GetBobDTOs() where a.Initialised select new Tuple<ExchangeName, ExchangeSite>(a.ExchangeName, a.ExchangeSite)).Distinct().ToList())
                {
                    ToolStripItem newItem = this.miViewSubscriptions.DropDownItems.Add(item.Item1.ToString() + " | " + item.Item2.ToString());
                    newItem.Click += new EventHandler(this.miViewSubscriptionsDropdown_click);
                    newItem.Tag = item;
                }
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error(ex, nameof(miViewSubscriptions_DropDownOpening)); }

        }

        private async void miViewSubscriptionsDropdown_click(object sender, EventArgs e)
        {
            try
            {
                using (var frm = new Sandwich.Forms.Subscriptions.frmViewSubscription((Tuple<ExchangeName, ExchangeSite>)((ToolStripItem)sender).Tag))
                {
                    frm.ShowInTaskbar = false;
                    frm.StartPosition = FormStartPosition.CenterParent;
                    frm.ShowDialog();
                }
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(miViewSubscriptionsDropdown_click)); }
        }

        private void miAccountInstruments_DropDownOpening(object sender, EventArgs e)
        {
            try
            {
                this.miAccountInstruments.DropDownItems.Clear();
                foreach (SandwichManager_Account item in SandwichManager.Instance.GetAccounts())
                {
                    ToolStripItem newItem = this.miAccountInstruments.DropDownItems.Add(item.ExchangeName.ToString() + " | " + item.Site.ToString() + " | " + item.AccountName);
                    newItem.Click += new EventHandler(this.miAccountInstrumentDropdown_click);
                    // Tag holds the account, but the click handler does not read it; it opens the
                    // same window for every account.
                    newItem.Tag = item;
                }
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error(ex, nameof(miAccountInstruments_DropDownOpening)); }

        }

        private async void miAccountInstrumentDropdown_click(object sender, EventArgs e)
        {
            try
            {
                using (var frm = new Sandwich.Forms.AccountInstruments.frmAccountInstruments())
                {

                    frm.ShowInTaskbar = false;
                    frm.StartPosition = FormStartPosition.CenterParent;
                    frm.ShowDialog();
                }
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(miAccountInstrumentDropdown_click)); }
        }

        private void miAlgoHistoryTemp_Click(object sender, EventArgs e)
        {
            try
            {
                frmAlgoHistoryTemp frm = new();
                frm.Show();
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error(ex, nameof(miAlgoHistoryTemp_Click)); }
        }

        private void miThreadPerformance_Click(object sender, EventArgs e)
        {
            try
            {
                frmThreadPerformanceMeasurer frm = new();
                frm.Show();
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error(ex, nameof(miThreadPerformance_Click)); }
        }

        private void miBuffers_Click(object sender, EventArgs e)
        {
            try
            {
                frmBuffers frm = new ();
                frm.Show();
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error(ex, nameof(miBuffers_Click)); }
        }

        private void miOrderBookTester_Click(object sender, EventArgs e)
        {
            try
            {
                frmOrderBookTester frm = new ();
                frm.Show();
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(miOrderBookTester_Click)); }
        }

        /// <summary>
        /// Starts DontCallThis and returns at once. DontCallThis is async void, so after about 10
        /// half-second ticks it throws with no task to catch the exception.
        /// </summary>
        private async void miDontClickHere1_Click(object sender, EventArgs e)
        {
            Task.Run(new Action(() =>
            {
                DontCallThis();
            }));
        }

        async void DontCallThis()
        {
            int i = 0;
            do
            {
                i++;
                if (i > 10)
                {
                    throw new Exception("This method illustrates what happens when Async methods throw an unhandled exception inside an async task.");
                }
                await Task.Delay(500);
                
            } while (true);
        }
        private void miDontClickHere2_Click(object sender, EventArgs e)
        {
            _testTimer = new System.Threading.Timer(DontUseThisCallback);
            // Due time of 10 ms with period -1 makes the callback fire once and never repeat.
            _testTimer.Change(10, -1);
        }

        void DontUseThisCallback(object state)
        {
            // Disposing before throwing stops the timer from ever firing again. The exception
            // still leaves the timer callback unhandled.
            _testTimer?.Dispose();
            throw new Exception("This method illustrates what happens when an exception is thrown inside a System.Threading.Timer eventHandler.");
        }

        private void algoCacheInspectorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Get a file path to the db.
                string filePath = "";
                using (var ofd = new OpenFileDialog())
                {
                    if (ofd.ShowDialog() == DialogResult.OK)
                    {
                        filePath = ofd.FileName;                        
                    }
                }

                // Cancelling the dialog leaves the path empty, so no inspector is opened.
                if (string.IsNullOrEmpty(filePath))
                    return;

                Sandwich.PortfolioManager.Forms.Algos.frmAlgoInspector frm = new Sandwich.PortfolioManager.Forms.Algos.frmAlgoInspector(filePath);
                frm.Show();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(algoCacheInspectorToolStripMenuItem_Click));
            }
        }

        private void miBillingAccountToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (Sandwich.Forms.Billing.frmBillingAccount frm = new Sandwich.Forms.Billing.frmBillingAccount())
            {
                frm.ShowInTaskbar = false;
                frm.StartPosition = FormStartPosition.CenterParent;
                frm.ShowDialog();
            }
        }

        private void miTWAP2_Click(object sender, EventArgs e)
        {
        }

        private void testBinanceOrderFeedbackToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                frmExerciseBinanceOrders frm = new frmExerciseBinanceOrders();
                frm.Show();
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(testBinanceOrderFeedbackToolStripMenuItem_Click)); }
        }

        private void orderAuditToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void algoManagerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                var frmAlgoManager = new Algos.frmSWAlgoManager();
                frmAlgoManager.Show();
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(algoManagerToolStripMenuItem_Click)); }
        }

        private void automationsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmAutomations frm = new frmAutomations();
            frm.Show();
        }

        protected async void automationsPopupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // GetInstance is awaited, so the popup check runs after the manager is available. Any
            // exception from this async void handler is not caught.
            AutomationManager automationManager = await AutomationManager.GetInstance();
            automationManager.ShowPopupIfNecessary();
        }

        private void miDebugViewSwagger_Click(object sender, EventArgs e)
        {
            try
            {
                APISpietkop.Instance.ViewSwagger();
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error(ex.Message, nameof(miDebugViewSwagger_Click)); }
        }

        private void miDebugStartAPI_Click(object sender, EventArgs e)
        {
            try
            {
                APISpietkop.Instance.StartAPI();
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error(ex.Message, nameof(miDebugStartAPI_Click)); }
        }

        private void miDebugStopAPI_Click(object sender, EventArgs e)
        {
            try
            {
                APISpietkop.Instance.StopAPI();
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error(ex.Message, nameof(miDebugStopAPI_Click)); }
        }

        private void miClientSideLoadKeys_Click(object sender, EventArgs e)
        {
            try
            {
                frmClientSideLoadKeys frm = new();
                frm.Show();
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error(ex.Message, nameof(miClientSideLoadKeys_Click)); }
        }

        private void theBusyBastardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                frmBusyBastard frm = new();
                frm.Show();
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(theBusyBastardToolStripMenuItem_Click)); }
        }

        private void cashierToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                using (Form frm = new Form())
                {
                    frm.Width = 640;
                    frm.Height = 430;

                    PropertyGrid pg = new PropertyGrid();
                    pg.Dock = DockStyle.Fill;

                    Button btn = new Button();
                    btn.Text = "Refresh";
                    // Refresh fetches a new stats object each time instead of updating the one
                    // already shown, so the grid always displays current values.
                    btn.Click += (s, e) =>
                    {
                        pg.SelectedObject = Cashier.Instance.GetCashierStats();
                    };
                    btn.Dock = DockStyle.Bottom;

                    frm.Controls.Add(pg);
                    // Added after the grid so that docking lays out the bottom button before the
                    // fill, which keeps the grid from covering it.
                    frm.Controls.Add(btn);

                    frm.StartPosition = FormStartPosition.CenterParent;
                    pg.SelectedObject = Cashier.Instance.GetCashierStats();
                    frm.ShowDialog();
                }
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(cashierToolStripMenuItem_Click)); }
        }

        private void enableDisableAlgoChartsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // These flags are only read when an algo chart is created, so charts that are already
            // open keep their old setting.
            _chartingEnabled = !_chartingEnabled;
            GeneralAlgoChart.EnableCharting = _chartingEnabled;
            TWAPAlgoChart.EnableCharting = _chartingEnabled;
            MessageBox.Show($"Algo charting enabled is now set to {_chartingEnabled}.{Environment.NewLine}This will apply to new algo insights.");
        }

        private void enableDisableShowAlgoChartLoadTimeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _chartLoadingEnabled = !_chartLoadingEnabled;
            GeneralAlgoChart.ShowChartLoadingTimes = _chartLoadingEnabled;
            MessageBox.Show($"Show load times for algo charts is now set to {_chartLoadingEnabled}.{Environment.NewLine}This will apply to new algo insights.");
        }

        private async void spamTelegramToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!SWTelegramBot.Instance.IsRunning)
            {
                MessageBox.Show("Cannot spam telegram if the bot is not running");
                return;
            }
                
            // The same menu item both starts and stops the spam. A second click while the loop
            // runs flips the flag to false, and the awaiting first click then reports the totals.
            _telegramIsSpamming = !_telegramIsSpamming;
            this.spamTelegramToolStripMenuItem.Text = _telegramIsSpamming ? "Stop Spamming Telegram" : "Start Spamming Telegram";

            if (_telegramIsSpamming)
            {
                // This will run until _telegramIsSpamming is set to false
                int telegramSpamCount = 0;
                var tStart = DateTime.UtcNow;
                // Runs the send loop on a pool thread so the UI thread stays free to handle the
                // next click, which is the only thing that sets _telegramIsSpamming to false and
                // ends the loop. The loop never yields or delays, so it sends as fast as SendAlert
                // returns; the count and elapsed time shown afterwards measure that rate.
                await Task.Run(async () =>
                {
                    do
                    {
                        // Send a new message
                        SWTelegramBot.Instance.SendAlert($"Spamming...{Environment.NewLine}{Guid.NewGuid()}");
                        telegramSpamCount++;
                    }
                    while (_telegramIsSpamming);
                });
                var tEnd = DateTime.UtcNow;

                MessageBox.Show($"Sent {telegramSpamCount} messages in {(tEnd-tStart).TotalMilliseconds} ms.");
            }
        }

        private async void miCreateBobWeakReferences_Click(object sender, EventArgs e)
        {
            // Block the thread of the UI to illustrate how the GC Finalisers are not executed while a thread is busy.
            Task.Run(async () =>
            {
                await MITEVEX.Engine.Database.EntityDatabase.Instance.CreateBobWeakReferencesAsync();
            });

            // Wait for a bit until the garbage collector has collected and finalised.
            MessageBox.Show($"Please wait and allow the garbage collector to collect and finalise. Watch the console. Click OK when done.");

            // Now try again. This time it should be completely populated with frozen stuff, who says labour doesnt pay?
            await MITEVEX.Engine.Database.EntityDatabase.Instance.CreateBobWeakReferencesAsync();

        }
    }
}
