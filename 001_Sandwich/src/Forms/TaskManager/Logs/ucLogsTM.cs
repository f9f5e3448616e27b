/*
 * Shows log messages in a grid, newest at the top, and opens a detail window on double-click. The
 * constructor subscribes to the logger's live events and to theme changes, and Dispose
 * unsubscribes from both. On load the grid is filled from the logger's history, capped at 100
 * entries. Live events then come through LoggerSync_OnLog, which moves work to the UI thread and
 * trims the grid back to 100 rows. Every grid access happens under one static lock.
 */
using MITEVEX.Models.Logging;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms;
using Sandwich.ServiceProviders;
using System;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.Forms.TaskManager.Logs
{
    public partial class ucLogsTM : UserControl
    {
        private frmSWLogDetail _frmLogDetail;
        /// <summary>
        /// Static, so a single lock is shared by every instance of this control.
        /// </summary>
        private static readonly object _dgvLockObject = new object();
        /// <summary>
        /// Caps both the history loaded at start and the rows kept as live events arrive.
        /// </summary>
        private static readonly int _maxDataRows = 100; // Limit rows to prevent memory bloat

        public ucLogsTM()
        {
            InitializeComponent();

            // Set double buffering for better rendering performance
            Utils.SetDataGridDoubleBuffered(dgvLog);

            // SetTheme contains no await outside its catch, so its body runs synchronously and
            // colors are applied before the constructor returns.
            SetTheme();

            // Subscribe to log events
            WinFormsServiceProvider.Logger.SubscribeToLogEvents(MITEVEX.Models.EngineModels.SWSubscribeType.Subscribe, LoggerSync_OnLog);
            Theming.ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        /// <summary>
        /// Unsubscribes before base disposal so the logger and theme source stop calling into this
        /// control once it is gone.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Unsubscribe from events
            WinFormsServiceProvider.Logger.SubscribeToLogEvents(MITEVEX.Models.EngineModels.SWSubscribeType.UnSubscribe, LoggerSync_OnLog);
            Theming.ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Theming

        private async Task SetTheme()
        {
            try
            {
                lock (_dgvLockObject)
                {
                    Theming.ThemeDGV.ApplyColorSchemeToDGV(dgvLog, false);
                    // Replaces the designer's row height of 20 with 25.
                    dgvLog.RowTemplate.Height = 25;
                    dgvLog.ColumnHeadersHeight = 25;
                    panel2.BackColor = Theming.ThemeColors.FTR_SeparatorLineColor;
                    BackColor = Theming.ThemeColors.FRM_BackColor_DMA;
                    pnlHeader.BackColor = Theming.ThemeColors.WFL_TabColor;
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex);
            }
        }

        /// <summary>
        /// An async void handler cannot pass exceptions to a caller, so they are logged here. A
        /// failure while logging is itself swallowed.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                await SetTheme();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error(ex); }
                catch (Exception) { }
            }
        }

        #endregion

        private async void ucLogsTM_Load(object sender, EventArgs e)
        {
            try
            {
                // Load can fire on a control that is already being torn down; in that case nothing
                // is added.
                if (IsDisposed || Disposing)
                    return;

                // Get historical log events with limiting
                var lstLoggerPublishedMessagesSincePageLoad =
                    WinFormsServiceProvider.Logger?.GetHistoricalLogEventArgs();

                // Limit to recent messages only
                lstLoggerPublishedMessagesSincePageLoad =
                    lstLoggerPublishedMessagesSincePageLoad.TakeLast(_maxDataRows).ToList();

                // Each event is inserted at index 0, so history A, B, C ends up as rows C, B, A.
                // The newest entry is on top, matching the order used for live events.
                lock (_dgvLockObject)
                {
                    foreach (var oEvent in lstLoggerPublishedMessagesSincePageLoad)
                    {
                        dgvLog.Rows.Insert(0, [""]);
                        // Time in a format like 14:05:09.1234.
                        dgvLog.Rows[0].Cells[nameof(TimeColumn)].Value = DateTime.Now.ToString("HH:mm:ss.ffff");
                        dgvLog.Rows[0].Cells[nameof(MessageColumn)].Value = oEvent.Message;
                    }
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); }
                catch (Exception) { }
            }
        }

        private async Task LoggerSync_OnLog(SWLogEvent e)
        {
            try
            {
                if (IsDisposed || Disposing)
                    return;

                // All row changes go through this delegate so that they run on the UI thread.
                MethodInvoker del = delegate
                {
                    lock (_dgvLockObject)
                    {
                        dgvLog.Rows.Insert(0, [""]);
                        dgvLog.Rows[0].Cells[nameof(TimeColumn)].Value = DateTime.Now.ToString("HH:mm:ss.ffff");
                        dgvLog.Rows[0].Cells[nameof(MessageColumn)].Value = e.Message;

                        // Trim rows to maximum allowed to prevent memory issues
                        while (dgvLog.Rows.Count > _maxDataRows)
                        {
                            // Rows 0 to 99 are kept. For example, with 101 rows, removing index
                            // 100 drops the oldest entry at the bottom.
                            dgvLog.Rows.RemoveAt(_maxDataRows);
                        }
                    }
                };

                // Invoke blocks the logging thread until the UI thread has added the row.
                if (InvokeRequired)
                    Invoke(del);
                else
                    del.Invoke();
            }
            catch (Exception) { }
        }

        private async void dgvLog_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // A row index of -1 means the header was clicked, so no detail is shown.
                if (e.RowIndex < 0) return;

                // A single detail form is reused. A new one is created only when none exists or
                // the previous one was closed.
                if (_frmLogDetail == null || _frmLogDetail.IsDisposed)
                {
                    _frmLogDetail = new frmSWLogDetail();
                    _frmLogDetail.Show();
                }
                else
                {
                    _frmLogDetail.BringToFront();
                }

                lock (_dgvLockObject)
                {
                    // Cells 0 and 1 are the time and message columns, in the order the designer
                    // adds them.
                    _frmLogDetail.LogMessage = $"{dgvLog.Rows[e.RowIndex].Cells[0].Value.ToString()} - {dgvLog.Rows[e.RowIndex].Cells[1].Value.ToString()}";
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); }
                catch (Exception) { }
            }
        }
    }
}
