using Google.Authenticator;
using HtmlAgilityPack;
using HighCharts;
using Microsoft.Web.WebView2.WinForms;
using Sandwich.CustomControls;
using Sandwich.SupportTools.Authentication.Forms;
using Sandwich.Theming;
using Sandwich.Properties;
using Microsoft.Win32;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.TelegramBot;
using MITEVEX.Engine.Utilities;
using MITEVEX.Engine.NewDelhi;
using System.Collections.Concurrent;
using System.ComponentModel.Design.Serialization;
using System.Collections.Immutable;
using MITEVEX.Engine;
using System.Net.Sockets;
using MITEVEX.Engine.Automations;
using MITEVEX.WebService.Models;
using Newtonsoft.Json;
using MITEVEX.Engine.Emails;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Models.EngineModels;
using Sandwich.PortfolioManager.Forms.Debugging;
using Sandwich.SupportTools.Utilities;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSandwich : Form
    {
        #region Events
        private async Task OnFills(SWFillNotification e)
        {
            try
            {
                // This is checked on every fill event, so changing the setting takes effect on the
                // next batch without resubscribing.
                if (!Sandwich.Forms.UserSettings.Instance.ShowFillNotifications)
                    return;

                if (e.AddedOrUpdated.Count == 0)
                    return;

                // More than 1 fill, lets show the last one.
                var fill = e.AddedOrUpdated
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
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(OnFills));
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
                using (frmAuthentication frmReAuth = new (ServiceProviders.WinFormsServiceProvider.EmailService, ServiceProviders.WinFormsServiceProvider.Logger, ServiceProviders.WinFormsServiceProvider.OnlineMonitor, ServiceProviders.WinFormsServiceProvider.TimeHelper, ServiceProviders.WinFormsServiceProvider.SW_WebService, ServiceProviders.WinFormsServiceProvider.CredentialsManager, true))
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

        public async Task ShowMessageAndExit(string message, string caption)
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

        public async Task ShowMessage(string text, string caption, MITEVEX.Engine.UserInterface.EngineIcon icon)
        {
            var boxIcon = icon switch
            {
                MITEVEX.Engine.UserInterface.EngineIcon.Information => MessageBoxIcon.Information,
                MITEVEX.Engine.UserInterface.EngineIcon.Warning => MessageBoxIcon.Warning,
                MITEVEX.Engine.UserInterface.EngineIcon.Error => MessageBoxIcon.Error,
                _ => MessageBoxIcon.None
            };
            Action del = () => swMessageBox.Show(this, text, caption, MessageBoxButtons.OK, boxIcon);

            if (InvokeRequired)
                Invoke(del);
            else
                del.Invoke();
        }

        public async Task ShowToast(string msg, MITEVEX.Engine.UserInterface.ToastType type)
        {
            Action del = () => Sandwich.Forms.ToastNotifications.ToastManager.Instance.ShowToast(msg, type);

            if (InvokeRequired)
                Invoke(del);
            else
                del.Invoke();
        }

        public async Task ShowParallelsAfterSleepControl()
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
                await ServiceProviders.WinFormsServiceProvider.ExecutionAlgoManager.StopAllRunningAlgosBecausePCWentToSleep();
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

        public async Task AllowReloadOnParallelsAfterSleepControl()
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
                foreach (Tuple<ExchangeName, ExchangeSite> item in (from a in ServiceProviders.WinFormsServiceProvider.SubWay.GetBobDTOs() where a.Initialised select new Tuple<ExchangeName, ExchangeSite>(a.ExchangeName, a.ExchangeSite)).Distinct().ToList())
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
                foreach (Tuple<ExchangeName, ExchangeSite> item in (from a in ServiceProviders.WinFormsServiceProvider.SubWay.GetBobDTOs() where a.Initialised select new Tuple<ExchangeName, ExchangeSite>(a.ExchangeName, a.ExchangeSite)).Distinct().ToList())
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
                foreach (Tuple<ExchangeName, ExchangeSite> item in (from a in ServiceProviders.WinFormsServiceProvider.SubWay.GetBobDTOs() where a.Initialised select new Tuple<ExchangeName, ExchangeSite>(a.ExchangeName, a.ExchangeSite)).Distinct().ToList())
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
                foreach (Tuple<ExchangeName, ExchangeSite> item in (from a in ServiceProviders.WinFormsServiceProvider.SubWay.GetBobDTOs() where a.Initialised select new Tuple<ExchangeName, ExchangeSite>(a.ExchangeName, a.ExchangeSite)).Distinct().ToList())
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

        void DontUseThisCallback(object state)
        {
            // Disposing before throwing stops the timer from ever firing again. The exception
            // still leaves the timer callback unhandled.
            _testTimer?.Dispose();
            throw new Exception("This method illustrates what happens when an exception is thrown inside a System.Threading.Timer eventHandler.");
        }

        private void orderAuditToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        protected async void automationsPopupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // GetInstance is awaited, so the popup check runs after the manager is available. Any
            // exception from this async void handler is not caught.
            AutomationManager automationManager = await AutomationManager.GetInstance();
            automationManager.ShowPopupIfNecessary();
        }
    }
}
