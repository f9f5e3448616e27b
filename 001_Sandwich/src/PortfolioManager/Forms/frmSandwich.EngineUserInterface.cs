/*
 * Bridges the engine to the main window: it shows fill toasts, message boxes and a
 * re-authentication dialog, reacts to the PC sleeping and waking, and opens tool windows from the
 * menu. Each engine-facing method checks InvokeRequired and runs its UI work through Invoke, so
 * callers on any thread block until the UI thread has done it. When the PC suspends, running algos
 * are told to stop on the thread pool. On resume the form waits five seconds and then shows the
 * after-sleep control, which a later AllowReloadOnParallelsAfterSleepControl call unlocks. The
 * fields _ucAfterParallelsSleep, _frmLeverageMarginMode and _theme each keep one reused instance.
 */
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
        /// <summary>
        /// Returns early when the user setting is off or no fills were added or updated, and
        /// otherwise toasts only the fill with the latest ExecutionTimeUTC. For fills at 10:00:01
        /// and 10:00:03, only the 10:00:03 fill is shown. There is no await, so the task is already
        /// finished when this method returns.
        /// </summary>
        private async Task OnFills(SWFillNotification e)
        {
            try
            {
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

                // Invoke is synchronous, so the engine's caller waits until the toast has been
                // handed to the ToastManager.
                if (InvokeRequired)
                    Invoke(del);
                else
                    del.Invoke();
            }
            catch (ObjectDisposedException) { } // This exception can happen when closing down.
            catch (Exception ex)
            {
                // Any other failure is logged and not rethrown, so a broken toast never reaches
                // the caller.
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(OnFills));
            }
        }

        /// <summary>
        /// Shows a modal login dialog owned by RunningInstance, and any result other than OK ends
        /// the application. The using block disposes the dialog once it closes, whatever the
        /// result.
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

        /// <summary>
        /// Invoke waits until the user dismisses the box, so Application.Exit runs only after that,
        /// on whichever thread called this method.
        /// </summary>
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

            Application.Exit();
        }

        /// <summary>
        /// Maps engine icons to WinForms icons, and any unlisted value gets no icon.
        /// </summary>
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

        /// <summary>
        /// Marshals onto the UI thread, because the control is created and shown there.
        /// </summary>
        public async Task ShowParallelsAfterSleepControl()
        {
            if (InvokeRequired)
                Invoke(() => ShowParallelsAfterSleepControlOnCorrectThread());
            else
                this.ShowParallelsAfterSleepControlOnCorrectThread();
        }

        /// <summary>
        /// Suspend and Resume are the only modes handled, and any other power mode is ignored.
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
                // Waits 5000 ms after resume before prompting the user.
                await Task.Delay((int)TimeSpan.FromSeconds(5).TotalMilliseconds);
                // Not awaited, but the method it calls has no await, so it finishes synchronously.
                ShowParallelsAfterSleepControl();
            }
        }

        /// <summary>
        /// Starts the stop on the thread pool and returns at once, so the power event handler does
        /// not wait for the algos to stop.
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
        /// The control is created on first use and kept in the field, so repeated resumes reuse one
        /// instance.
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
        /// <summary>
        /// If no after-sleep control was ever created, the null-conditional call does nothing.
        /// </summary>
        void AllowReloadOnParallelsAfterSleepControlOnCorrectThread()
        {
            _ucAfterParallelsSleep?.AllowReload();
        }

        #endregion


        /// <summary>
        /// Closed forms are disposed, so a new window is created only when none exists or the old
        /// one was closed. Otherwise the open window is shown and brought to the front instead of
        /// being duplicated.
        /// </summary>
        private void miLeverageAndMargin_Click(object sender, EventArgs e)
        {
            try
            {
                if (_frmLeverageMarginMode == null || _frmLeverageMarginMode.IsDisposed)
                    _frmLeverageMarginMode = new frmLeverageMarginMode();

                _frmLeverageMarginMode.Show();
                _frmLeverageMarginMode.BringToFront();
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(miLeverageAndMargin_Click)); }
        }

        /// <summary>
        /// Follows the same single-instance pattern as the leverage window, but without a
        /// try/catch.
        /// </summary>
        private void miTheme_Click(object sender, EventArgs e)
        {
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

        /// <summary>
        /// Each click opens a separate new exerciser window.
        /// </summary>
        private void miRateLimitExerciser_Click(object sender, EventArgs e)
        {
            try
            {
                frmRateLimitExerciser frm = new();
                frm.Show();
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(miRateLimitExerciser_Click)); }

        }

        /// <summary>
        /// Lists every DataGridView in this form's control tree by index, Name and Visible, for
        /// example "0 - Name: grid, Visible: True". If there are none, the message box is empty.
        /// </summary>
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
        /// Walks the tree depth-first, adding the control itself before its children, in the order
        /// of their Controls collections.
        /// </summary>
        List<DataGridView> GetDGVs(Control control)
        {
            List<DataGridView> dgvs = new List<DataGridView>();
            DataGridView dgv = control as DataGridView;
            if (dgv != null)
                dgvs.Add(dgv);
            foreach (Control childControl in control.Controls)
            {
                Control c = childControl;
                if (c != null)
                    dgvs.AddRange(GetDGVs(c));
            }
            return dgvs;
        }

        /// <summary>
        /// On each pass the counter goes up and the loop waits 500 ms. Ten waits go by (about five
        /// seconds), and then the eleventh pass throws. Being async void, the exception is raised
        /// on the synchronization context captured when the method started, not returned to a
        /// caller.
        /// </summary>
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

        /// <summary>
        /// Has the TimerCallback signature. It disposes _testTimer when one is set and then throws
        /// from the timer's thread.
        /// </summary>
        void DontUseThisCallback(object state)
        {
            _testTimer?.Dispose();
            throw new Exception("This method illustrates what happens when an exception is thrown inside a System.Threading.Timer eventHandler.");
        }

        private void orderAuditToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

    }
}
