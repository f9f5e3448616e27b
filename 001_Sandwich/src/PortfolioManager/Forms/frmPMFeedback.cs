/*
 * Shows a dockable feedback panel that gathers messages from several sources and lists the most
 * recent 100 in a read-only grid. The sources are five funnel feeds (app, trade, transfer, margin
 * and leverage, position mode) plus the rate-limit and IP-ban events of the rate-limit monitor.
 * Every handler only appends an SWAppFeedback to a pending list guarded by a semaphore. A 500 ms
 * UI timer started in Load drains that list into the bound collection with the newest rows on top.
 * Subscriptions are made in the constructor and undone in FormClosing; cell formatting colours
 * rows by log level, and a double-click copies a row's values into a reusable detail window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Linq;
using System.Reflection.Metadata;
using System.Runtime.CompilerServices;
using System.Security.Authentication.ExtendedProtection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Sandwich.ServiceProviders;
using MITEVEX.Models;
using Sandwich.CustomControls;
using MITEVEX.Models.Logging;
using Sandwich.Theming;
using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.EngineModels.GeneralFeedback;
using MITEVEX.Models.DTO.Private;
using Sandwich.Forms;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmPMFeedback : DockContent, IIconProvider
    {
        /// <summary>
        /// Pending messages written by the feed handlers, which may run on any thread, and drained
        /// by UpdateDataGrid; it is only read or changed while _appFeedbackToProcessSemaphor is
        /// held.
        /// </summary>
        List<SWAppFeedback> _appFeedbackToProcess = new List<SWAppFeedback>();
        /// <summary>
        /// Data source of the grid, changed only inside the UI-thread delegate of UpdateDataGrid;
        /// index 0 is the most recently inserted message.
        /// </summary>
        BindingList<SWAppFeedback> _appFeedbackCollection = new BindingList<SWAppFeedback>(); 
        /// <summary>
        /// An initial count of 1 makes this an async mutex; each WaitAsync is paired with a Release
        /// in a finally block.
        /// </summary>
        SemaphoreSlim _appFeedbackToProcessSemaphor = new SemaphoreSlim(1);
        /// <summary>
        /// A WinForms timer raises Tick on the UI thread; its handler is attached and the timer
        /// started in Load, after the historical messages are queued.
        /// </summary>
        System.Windows.Forms.Timer _updateTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Static, so it is shared by every instance of this form; it is only taken in the
        /// double-click handler.
        /// </summary>
        static object _dgvLockObject = new object();
        /// <summary>
        /// Row cap for _appFeedbackCollection; rows beyond it are removed from the end, where the
        /// oldest entries sit.
        /// </summary>
        static int _maxDataRows = 100;
        /// <summary>
        /// Detail window reused across double-clicks and recreated once it has been closed and
        /// disposed.
        /// </summary>
        frmSWLogDetail _frmFeedbackDetail;

        public frmPMFeedback()
        {
            InitializeComponent();
            DoubleBuffered = true;

            // Subscribing before the form is shown means messages arriving before Load are
            // buffered and appear on the first timer tick. Each subscription here is undone
            // one-for-one in FormClosing, so a feed added here needs a matching unsubscribe there.
            this.SubscribeToAppFeedback(SWSubscribeType.Subscribe);
            ServiceProviders.WinFormsServiceProvider.RateLimitMonitor.SubscribeToOnRateLimitsExceeded(SWSubscribeType.Subscribe, RateLimitMonitor_OnRateLimitsExceeded);
            ServiceProviders.WinFormsServiceProvider.RateLimitMonitor.SubscribeToOnRateLimitsRunningLow(SWSubscribeType.Subscribe, RateLimitMonitor_OnRateLimitsRunningLow);
            ServiceProviders.WinFormsServiceProvider.RateLimitMonitor.SubscribeToOnIPBanned(SWSubscribeType.Subscribe, Instance_OnIPBanned);

            GridViewLayoutManager.Instance.Add(dgvFeedback);

            ThemeDGV.ApplyColorSchemeToDGV(dgvFeedback);
            // Overrides the designer row height of 18; ThemeColors_ThemeChanged sets the same
            // 20-pixel values, so keep the two in step.
            dgvFeedback.RowTemplate.Height = 20;
            dgvFeedback.ColumnHeadersHeight = 20;

            // With auto-generation off, only the four designer columns appear, bound through their
            // DataPropertyName values TimeStamp, LogLevel, ExchangeName and Message.
            dgvFeedback.AutoGenerateColumns = false;
            dgvFeedback.DataSource = _appFeedbackCollection;            

            ThemeCMS.ApplyToolstripTheme(contextMenuStrip1);

            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        /// <summary>
        /// Reapplies the theme after a change. New rows come from RowTemplate, but rows that
        /// already exist keep their old style and height until the loop below resets them.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                ThemeDGV.ApplyColorSchemeToDGV(dgvFeedback);
                ThemeCMS.ApplyToolstripTheme(contextMenuStrip1);

                dgvFeedback.RowTemplate.Height = 20;
                dgvFeedback.ColumnHeadersHeight = 20;

                //also set datarow height for each row added
                foreach (DataGridViewRow row in dgvFeedback.Rows)
                {
                    row.DefaultCellStyle = dgvFeedback.DefaultCellStyle;
                    row.Height = 20;
                }
            }
            catch (Exception ex)
            {
                // The inner try keeps a failure while logging from leaving this async void
                // handler, where an unhandled exception would be raised on the UI synchronization
                // context.
                try { await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "ThemeColors_ThemeChanged"); }
                catch { }
            }
        }

        /// <summary>
        /// One method serves both subscribe and unsubscribe, so both directions always use the same
        /// five handler pairs.
        /// </summary>
        private void SubscribeToAppFeedback(SWSubscribeType subscribeType)
        {
            try
            {
                ServiceProviders.WinFormsServiceProvider.SWFunnel.SubscribeToAppFeedback(subscribeType, LoggerSync_OnAppFeedback);
                ServiceProviders.WinFormsServiceProvider.SWFunnel.SubscribeToTradeFeedback(subscribeType, LoggerSync_OnTradingFeedback);
                ServiceProviders.WinFormsServiceProvider.SWFunnel.SubscribeToTransferFeedback(subscribeType, LoggerSync_OnTransferFeedback);
                ServiceProviders.WinFormsServiceProvider.SWFunnel.SubscribeToMarginAndLeverageFeedback(subscribeType, LoggerSync_OnMarginAndLeverageFeedback);
                ServiceProviders.WinFormsServiceProvider.SWFunnel.SubscribeToPositionModeFeedback(subscribeType, LoggerSync_OnPositionFeedback);
            }
            catch (Exception ex)
            {
                // The Logger is null-checked here and the returned task is not awaited, so a
                // failure while logging is not observed.
                ServiceProviders.WinFormsServiceProvider.Logger?.Error_UI(ex, "SubscribeToAppFeedback");
            }
        }

        private async void frmPMFeedback_Load(object sender, EventArgs e)
        {
            try
            {
                // Historical messages go through the same AddAppFeedback path as live ones, so
                // they reach the grid on the first timer tick rather than immediately.
                var feedbackMessages = ServiceProviders.WinFormsServiceProvider.Logger?.GetHistoricalAppFeedbackEventArgs();

                if (feedbackMessages == null)
                    return;

                //add historical feedback to dgv
                foreach (SWAppFeedback feedback in feedbackMessages)
                {
                    await AddAppFeedback(feedback);
                }

                _updateTimer.Tick += _updateTimer_Tick;
                // Bursts of messages are batched, so the grid is rebuilt at most twice a second
                // however fast messages arrive.
                _updateTimer.Interval = 500;
                _updateTimer.Start();
            }
            catch (Exception ex)
            {
                try { await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "frmPMFeedback_Load"); }
                catch { }
            }
        }

        private async void _updateTimer_Tick(object? sender, EventArgs e)
        {
            try
            {
                await UpdateDataGrid();
            }
            catch (Exception ex)
            {
                try { await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "_updateTimer_Tick"); }
                catch { }
            }
        }

        #region Process Feedback
 
        /// <summary>
        /// The feed handlers below never touch the grid, so they can run off the UI thread; each
        /// one only converts its input and queues it.
        /// </summary>
        private async Task LoggerSync_OnAppFeedback(SWAppFeedback e)
        {
            try
            {
                await AddAppFeedback(e);
            }
            catch (Exception ex)
            {
                await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "LoggerSync_OnAppFeedback");
            }
        }

        private async Task LoggerSync_OnTradingFeedback(SWTradeFeedback e)
        {
            try
            {
                // Feeds other than app feedback are always queued at Info level, so CellFormatting
                // leaves them in the default colour.
                var feedback = new SWAppFeedback(e.DisplayString, LoggerLevel.Info, e.ExchangeName, null);
                await AddAppFeedback(feedback);
            }
            catch (Exception ex)
            {
                await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "LoggerSync_OnTradingFeedback");
            }
        }

        private async Task LoggerSync_OnTransferFeedback(SWTransferFeedback e)
        {
            try
            {
                var feedback = new SWAppFeedback(e.DisplayString, LoggerLevel.Info, e.ExchangeName, null);
                await AddAppFeedback(feedback);
            }
            catch (Exception ex)
            {
                await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "LoggerSync_OnTransferFeedback");
            }
        }

        private async Task LoggerSync_OnMarginAndLeverageFeedback(SWMarginAndLeverageFeedback e)
        {
            try
            {
                var feedback = new SWAppFeedback(e.DisplayString, LoggerLevel.Info, e.ExchangeName, null);
                await AddAppFeedback(feedback);
            }
            catch (Exception ex)
            {
                await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "LoggerSync_OnMarginAndLeverageFeedback");
            }
        }

        private async Task LoggerSync_OnPositionFeedback(SWPositionModeFeedback e)
        {
            try
            {
                var feedback = new SWAppFeedback(e.DisplayString, LoggerLevel.Info, e.ExchangeName, null);
                await AddAppFeedback(feedback);
            }
            catch (Exception ex)
            {
                await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "LoggerSync_OnPositionFeedback");
            }
        }

        #endregion

        #region Rate Limit Monitor Events
        private async Task RateLimitMonitor_OnRateLimitsExceeded(List<RateLimitSnapshotDTO> e)
        {
            try
            {
                // Each snapshot becomes its own Error row, which CellFormatting shows in red.
                foreach(RateLimitSnapshotDTO rateLimit in e)
                {
                    var feedback = new SWAppFeedback("Rate Limit Exceeded! Slow down calls to the exchange. Topic " + rateLimit.Topic + ".", LoggerLevel.Error, rateLimit.ExchangeName, null);
                    await AddAppFeedback(feedback);
                }
            }
            catch (Exception ex)
            {
                await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "RateLimitMonitor_OnRateLimitsExceeded");
            }
        }

        private async Task RateLimitMonitor_OnRateLimitsRunningLow(RateLimitSnapshotDTO e)
        {
            try
            {
                // Warn level, so CellFormatting shows this row in orange.
                var feedback = new SWAppFeedback("Rate Limits running low on Exchange " + e.ExchangeName.ToString() 
                                                + ". Your requests are being queued and are released as fast as possible to avoiding getting rate limited. " +
                                                "Please slow down calls to the exchange. The topic getting queued is " + e.Topic + ".", LoggerLevel.Warn, e.ExchangeName, null);
                await AddAppFeedback(feedback);
            }
            catch (Exception ex)
            {
                await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, "RateLimitMonitor_OnRateLimitsRunningLow");
            }
        }

        private async Task Instance_OnIPBanned(IPBannedDTO ipBannedInfo)
        {
            try
            {
                var feedback = new SWAppFeedback("IP banned on Exchange " + ipBannedInfo.ExchangeName.ToString() + " until " + 
                                                ipBannedInfo.BannedUntilUTC.ToString() + " UTC.", LoggerLevel.Error, ipBannedInfo.ExchangeName, null);
                await AddAppFeedback(feedback);
            }
            catch (Exception ex)
            {
                await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, "Instance_OnIPBanned");
            }
        }

        #endregion

        /// <summary>
        /// Only queues the message; it becomes visible when the next timer tick calls
        /// UpdateDataGrid.
        /// </summary>
        private async Task AddAppFeedback(SWAppFeedback e)
        {            
            await _appFeedbackToProcessSemaphor.WaitAsync();

            try
            {
                _appFeedbackToProcess.Add(e);
            }
            catch(Exception ex)
            {
                await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, "AddAppFeedback");
            }
            finally
            {
                _appFeedbackToProcessSemaphor.Release();
            }
        }

        /// <summary>
        /// Copies and clears the pending list under the semaphore, then updates the grid outside
        /// it, so feed handlers are not held up while the grid is redrawn. While the form is
        /// hidden, messages stay queued until it becomes visible again.
        /// </summary>
        private async Task UpdateDataGrid()
        {
            //reduce resource consumption - there is nothing to update if the control is not visible
            if(!this.Visible)
                return;

            List<SWAppFeedback> appFeedbackToProcess = null;
            await _appFeedbackToProcessSemaphor.WaitAsync();

            try
            {
                // Returning inside the try still runs the finally block, so the semaphore is
                // released.
                if (_appFeedbackToProcess.Count == 0)
                    return;

                appFeedbackToProcess = _appFeedbackToProcess.ToList();
                _appFeedbackToProcess.Clear();
            }
            finally
            {
                _appFeedbackToProcessSemaphor.Release();
            }

            //update datagrid in UI thread
            MethodInvoker mi = delegate
            {
                // Turning off ListChanged stops the grid from redrawing after every insert and
                // removal; the single ResetBindings call then refreshes it once.
                _appFeedbackCollection.RaiseListChangedEvents = false;
                foreach (var newMessage in appFeedbackToProcess)
                {
                    _appFeedbackCollection.Insert(0, newMessage);
                }

                //remove excess entries
                while (_appFeedbackCollection.Count > _maxDataRows)
                {
                    // Removing at index _maxDataRows repeatedly drops the oldest rows. For
                    // example, with 103 entries, three removals at position 100 leave exactly 100.
                    _appFeedbackCollection.RemoveAt(_maxDataRows);
                }

                _appFeedbackCollection.RaiseListChangedEvents = true;
                _appFeedbackCollection.ResetBindings();
            };
            // The timer normally calls this on the UI thread, so mi runs directly; Invoke covers
            // any call that comes from another thread.
            if (dgvFeedback.InvokeRequired) dgvFeedback.Invoke(mi);
            else mi();


            return;
        }

        private async void dgvFeedback_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // Row index -1 is the column header row, which has no bound item.
                if (e.RowIndex == -1)
                {
                    return;
                }
                DataGridView dgvSen = ((DataGridView)sender);
                string sColHeader = dgvSen.Columns[e.ColumnIndex].HeaderText.ToString();
                SWAppFeedback cellData = (SWAppFeedback)dgvSen.Rows[e.RowIndex].DataBoundItem;

                // Colouring SelectionForeColor as well keeps Error and Warn rows coloured while
                // they are selected; other levels keep the default colours.
                if (cellData.LogLevel == LoggerLevel.Error)
                {
                    e.CellStyle.SelectionForeColor = Color.Red;
                    e.CellStyle.ForeColor = Color.Red;
                }
                else if (cellData.LogLevel == LoggerLevel.Warn)
                {
                    e.CellStyle.SelectionForeColor = Color.Orange;
                    e.CellStyle.ForeColor = Color.Orange;
                }

                //hide exchange name if "All Exchanges"
                if (sColHeader == "Name" && cellData.ExchangeName == ExchangeName.All)
                    e.Value = "";
            }
            catch (Exception ex)
            {
                try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, "dgvFeedback_CellFormatting"); }
                catch { }
            }

            return;
        }

        private async void popupShowColumns_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Headers start hidden in the designer; CheckOnClick makes each click flip
                // Checked, which raises this handler.
                dgvFeedback.ColumnHeadersVisible = popupShowColumns.Checked;
            }
            catch (Exception ex)
            {
                try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, "popupShowColumns_CheckedChanged"); }
                catch { }
            }
        }
        private async void popupChooseColumns_Click(object sender, EventArgs e)
        {
            try
            {
                // Shown modally and disposed as soon as the chooser closes.
                using (frmColumnChooser frm = new frmColumnChooser(dgvFeedback))
                {
                    frm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, "popupChooseColumns_Click"); }
                catch { }
            }
        }        

        public Icon GetTabIcon()
        {
            return Sandwich.Forms.Utils.IconFromImage(Sandwich.Properties.Resources.Bell_Green_12);
        }

        //remove event handlers when form is closing
        private async void frmPMFeedback_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Detaches the five funnel feeds attached through SubscribeToAppFeedback, and the
                // rate-limit and theme handlers.
                this.SubscribeToAppFeedback(SWSubscribeType.UnSubscribe);
                // An exception in any step skips the remaining unsubscribes and is discarded
                // without being logged.
                ServiceProviders.WinFormsServiceProvider.RateLimitMonitor.SubscribeToOnRateLimitsExceeded(SWSubscribeType.UnSubscribe, RateLimitMonitor_OnRateLimitsExceeded);
                ServiceProviders.WinFormsServiceProvider.RateLimitMonitor.SubscribeToOnRateLimitsRunningLow(SWSubscribeType.UnSubscribe, RateLimitMonitor_OnRateLimitsRunningLow);
                ServiceProviders.WinFormsServiceProvider.RateLimitMonitor.SubscribeToOnIPBanned(SWSubscribeType.UnSubscribe, Instance_OnIPBanned);
                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            }
            catch
            {
            }
            return;
        }

        private async void dgvFeedback_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // A double-click on the header row gives -1, which has no data.
                if (e.RowIndex < 0)
                    return;

                // Only one detail window exists at a time; a closed window is disposed, so a new
                // one is created on the next double-click.
                if (this._frmFeedbackDetail == null || this._frmFeedbackDetail.IsDisposed)
                {
                    _frmFeedbackDetail = new frmSWLogDetail();
                    _frmFeedbackDetail.Text = "Feedback Detail";
                    _frmFeedbackDetail.Show();
                }
                else
                {
                    _frmFeedbackDetail.BringToFront();
                }

                lock (_dgvLockObject)
                {
                    string msg = "";
                    // Cells[i].Value holds the raw bound value rather than the CellFormatting
                    // result, so the timestamp uses its default text and an All exchange name
                    // still appears. Every column, hidden or not, is joined with a trailing space.
                    for (int i = 0; i < dgvFeedback.ColumnCount; i++)
                    {
                        msg += $"{dgvFeedback.Rows[e.RowIndex].Cells[i].Value} ";
                    }

                    _frmFeedbackDetail.LogMessage = msg;
                }
            }
            catch (Exception ex)
            {
                try { await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "dgvFeedback_CellDoubleClick"); }
                catch { }
            }
        }
    }
}
