/*
 * Shows a feed of application messages in a docked grid. Logger and rate-limit events arrive as
 * AppFeedbackEventArgs and go into a pending list guarded by a semaphore. A half-second UI timer
 * drains that list into a bound BindingList, shown newest first and capped at 100 rows. Trade,
 * transfer and margin feedback are wrapped as Message-level items, while rate-limit and IP-ban
 * events become Warning or Error items. Every subscription made in the constructor is removed
 * again in FormClosing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.Forms;
using Sandwich.Theming;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.WebService.Models;
using WeifenLuo.WinFormsUI.Docking;

namespace Sandwich.PortfolioManager.Forms
{
#pragma warning disable CS4014
    public partial class frmPMFeedback : DockContent, IIconProvider
    {
        /// <summary>
        /// Static, so every instance of this form shares one lock; it is taken only while the
        /// double-click handler reads a grid row.
        /// </summary>
        private static readonly object _dgvLockObject = new();
        /// <summary>
        /// Buffer between event handlers and the grid: handlers append here and UpdateDataGrid
        /// snapshots and clears it. Every read and write happens while holding
        /// _appFeedbackToProcessSemaphor.
        /// </summary>
        private readonly List<AppFeedbackEventArgs> _appFeedbackToProcess = new();

        /// <summary>
        /// Bound as the grid's DataSource; index 0 holds the newest item and the count is trimmed
        /// to _maxDataRows on each update.
        /// </summary>
        private readonly BindingList<AppFeedbackEventArgs> _appFeedbackCollection = new();
        /// <summary>
        /// An initial count of 1 makes this a mutual-exclusion lock that, unlike the lock
        /// statement, can be awaited with WaitAsync.
        /// </summary>
        private readonly SemaphoreSlim _appFeedbackToProcessSemaphor = new(1);
        /// <summary>
        /// Upper bound on rows kept in _appFeedbackCollection; older rows beyond it are dropped.
        /// </summary>
        private static readonly int _maxDataRows = 100;
        /// <summary>
        /// Single detail window reused by every double-click; recreated only after it has been
        /// disposed.
        /// </summary>
        private frmSWLogDetail _frmFeedbackDetail;
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so UpdateDataGrid normally runs
        /// without needing Invoke.
        /// </summary>
        private System.Windows.Forms.Timer _updateTimer = new();
        public frmPMFeedback()
        {
            InitializeComponent();
            DoubleBuffered = true;

            // These handlers hold a reference to this form in the singletons, which is why
            // FormClosing removes each one again.
            Loggers.Instance.LoggerSync.OnAppFeedback += LoggerSync_OnAppFeedback;
            Loggers.Instance.LoggerSync.OnTradeFeedback += LoggerSync_OnTradingFeedback;
            Loggers.Instance.LoggerSync.OnTransferFeedback += LoggerSync_OnTransferFeedback;
            Loggers.Instance.LoggerSync.OnMarginAndLeverageFeedback += LoggerSync_OnMarginAndLeverageFeedback;

            // Rate-limit and IP-ban notifications become feedback rows alongside the logger
            // events.
            RateLimitMonitor.Instance.OnRateLimitsExceeded += RateLimitMonitor_OnRateLimitsExceeded;
            RateLimitMonitor.Instance.OnRateLimitsRunningLow += RateLimitMonitor_OnRateLimitsRunningLow;
            RateLimitMonitor.Instance.OnIPBanned += Instance_OnIPBanned;

            //Add to the grid view layout manager so it saves and restores the grid view columns in the layout.
            GridViewLayoutManager.Instance.Add(dgvFeedback);

            //theme stuff
            ThemeDGV.ApplyColorSchemeToDGV(dgvFeedback, false);

            //Using images in data grid row causes the rows to expand in height
            //Setting the height in the data source bound data grid view doesn't work
            //so set it after setting the data source and then resize the rows
            dgvFeedback.RowTemplate.Height = 20;
            // Header height is fixed too, so it matches the 20-pixel rows when headers are shown
            // from the context menu.
            dgvFeedback.ColumnHeadersHeight = 20;

            // Must be false before DataSource is set, so only the designer columns appear, bound
            // through their DataPropertyName values.
            dgvFeedback.AutoGenerateColumns = false;
            dgvFeedback.DataSource = _appFeedbackCollection;

            //theme stuff
            ThemeCMS.ApplyToolstripTheme(contextMenuStrip1, ThemeStyleOption.StyleOptionOne);

            // Removed again in FormClosing.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        /// <summary>
        /// Reapplies the grid and menu theme and row sizing when the application theme changes.
        /// </summary>
        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                ThemeDGV.ApplyColorSchemeToDGV(dgvFeedback, false);

                ThemeCMS.ApplyToolstripTheme(contextMenuStrip1, ThemeStyleOption.StyleOptionOne);

                //Using images in data grid row causes the rows to expand in height
                //Setting the height in the data source bound data grid view doesn't work
                //so set it after setting the data source and then resize the rows
                dgvFeedback.RowTemplate.Height = 20;
                dgvFeedback.ColumnHeadersHeight = 20;

                //Resize the pre-existing rows
                foreach (DataGridViewRow dr in dgvFeedback.Rows)
                {
                    // Existing rows keep their own style objects, so each one is pointed at the
                    // grid's new default style and height.
                    dr.DefaultCellStyle = dgvFeedback.DefaultCellStyle;
                    dr.Height = 20;
                }
            }
            catch (Exception ee)
            {
                // Theme errors are logged instead of thrown, so a theme switch cannot close the
                // form.
                Loggers.Instance?.LoggerSync?.Error_UI(ee);
            }
        }

        /// <summary>
        /// Seeds the feed with historical events, then starts the refresh timer.
        /// </summary>
        private void frmPMFeedback_Load(object sender, EventArgs e)
        {
            try
            {
                //Show the hisotrical app events in the grid
                var historicalAppEvents = Loggers.Instance?.LoggerSync?.GetHistoricalAppFeedbackEventArgs();
                // A null result returns before the timer setup below, so no Tick handler is
                // attached for this form instance.
                if (historicalAppEvents == null)
                {
                    return;
                }

                foreach (var aa in historicalAppEvents)
                {
                    // Historical items take the same pending path as live events and show up on
                    // the first timer tick.
                    AddAppFeedback(aa);
                }

                //Setup and start timer that checks queue for items to be output in data grid view
                _updateTimer.Tick += _updateTimer_Tick;
                // Buffered items reach the grid at most about half a second after they are added.
                _updateTimer.Interval = 500; //500 milliseconds = half a second
                _updateTimer.Start();
            }
            catch (Exception ee)
            {
            }
        }

        /// <summary>
        /// async void because it is an event handler; an exception from the awaited task is caught
        /// below rather than escaping to the message loop.
        /// </summary>
        private async void _updateTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                //update the data grid
                //NOTE: That this is an async method to await in order not to block the UI.
                await UpdateDataGrid();
            }
            catch (Exception ee)
            {
                Loggers.Instance?.LoggerSync.Error_UI(ee);
            }
        }

        private void LoggerSync_OnAppFeedback(object sender, AppFeedbackEventArgs e)
        {
            try
            {
                // Exceptions here are swallowed, so a failing add cannot break the logger that
                // raised the event.
                AddAppFeedback(e);
            }
            catch (Exception ee)
            {
            }
        }

        private void LoggerSync_OnTradingFeedback(object sender, TradeFeedbackEventArgs e)
        {
            try
            {
                // Trade feedback keeps its display text and exchange but is always shown at
                // Message level.
                var textOutputProxy = new AppFeedbackEventArgs(e.SWTradeFeedback.DisplayString, LoggerLevel.Message, e.SWTradeFeedback.ExchangeName);
                AddAppFeedback(textOutputProxy);
            }
            catch (Exception ee)
            {
            }
        }

        private void LoggerSync_OnTransferFeedback(object sender, TransferFeedbackEventArgs e)
        {
            try
            {
                // Same wrapping as trade feedback, for transfers.
                var textOutputProxy = new AppFeedbackEventArgs(e.SWTransferFeedback.DisplayString, LoggerLevel.Message, e.SWTransferFeedback.ExchangeName);
                AddAppFeedback(textOutputProxy);
            }
            catch (Exception ee)
            {
            }
        }

        private void LoggerSync_OnMarginAndLeverageFeedback(object sender, MarginAndLeverageFeedbackEventArgs e)
        {
            try
            {
                // Same wrapping as trade feedback, for margin and leverage changes.
                var textOutputProxy = new AppFeedbackEventArgs(e.SWMarginAndLeverageFeedback.DisplayString, LoggerLevel.Message, e.SWMarginAndLeverageFeedback.ExchangeName);
                AddAppFeedback(textOutputProxy);
            }
            catch (Exception ee)
            {
            }
        }

        private void RateLimitMonitor_OnRateLimitsExceeded(object sender, List<RateLimitSnapshot> e)
        {
            try
            {
                // One Error row per snapshot; for example, a list of three snapshots adds three
                // rows.
                foreach (var ee in e)
                {
                    var appFeedbackItem = new AppFeedbackEventArgs($"Rate Limit Exceeded! Slow down calls to the exchange. Topic {ee.Topic}.", LoggerLevel.Error, ee.ExchangeName);
                    AddAppFeedback(appFeedbackItem);
                }
            }
            catch (Exception eee)
            {
                Loggers.Instance?.LoggerSync?.Error(eee);
            }
        }

        private void RateLimitMonitor_OnRateLimitsRunningLow(object sender, RateLimitSnapshot e)
        {
            try
            {
                // Queued requests are reported as a Warning, so CellFormatting colours the row
                // orange.
                var appFeedbackItem = new AppFeedbackEventArgs($"Rate Limits running low on Exchange {e.ExchangeName.ToString()}. Your requests are being queued and are released as fast as possible to avoiding getting rate limited. Please slow down calls to the exchange. The topic getting queued is {e.Topic}.", LoggerLevel.Warning, e.ExchangeName);
                AddAppFeedback(appFeedbackItem);
            }
            catch (Exception ee)
            {
                Loggers.Instance?.LoggerSync?.Error(ee);
            }
        }

        private void Instance_OnIPBanned(object sender, IPBannedInfo ipBannedInfo)
        {
            try
            {

                // The ban end time comes from BannedUntilUTC and is shown with a UTC suffix.
                var appFeedbackItem = new AppFeedbackEventArgs($"IP banned on Exchange {ipBannedInfo.ExchangeName.ToString()} until {ipBannedInfo.BannedUntilUTC.ToString()} UTC.", LoggerLevel.Error, ipBannedInfo.ExchangeName);
                AddAppFeedback(appFeedbackItem);
            }
            catch (Exception e)
            {
                Loggers.Instance?.LoggerSync?.Error(e);
            }
        }

        /// <summary>
        /// async void, so callers do not wait: if the semaphore is busy, control returns to them at
        /// the await and the item is added later.
        /// </summary>
        private async void AddAppFeedback(AppFeedbackEventArgs e)
        {
            // Waits for the semaphore before touching the pending list, which UpdateDataGrid may
            // be snapshotting and clearing.
            await _appFeedbackToProcessSemaphor.WaitAsync();
            try
            {
                _appFeedbackToProcess.Add(e);
            }
            finally
            {
                _appFeedbackToProcessSemaphor.Release();
            }
        }

        /// <summary>
        /// Moves pending items into the bound collection, then trims it to the cap.
        /// </summary>
        private async Task UpdateDataGrid()
        {
            // While the form is hidden nothing is drained, so pending items accumulate until it
            // becomes visible again.
            if (!this.Visible)
            {
                return;
            }

            List<AppFeedbackEventArgs> appFeedbackToProcess = null;

            await _appFeedbackToProcessSemaphor.WaitAsync();
            try
            {
                if (_appFeedbackToProcess.Count == 0)
                {
                    return;
                }

                // Copies and clears the list under the semaphore, so handlers can keep adding
                // while the grid is being updated.
                appFeedbackToProcess = _appFeedbackToProcess.ToList();
                _appFeedbackToProcess.Clear();
            }
            finally
            {
                _appFeedbackToProcessSemaphor.Release();
            }

            // Runs on the UI thread, because changes to a bound list update the grid control.
            MethodInvoker methodInvoker = delegate
            {
                // Turns off per-insert notifications; the single ResetBindings call below redraws
                // the grid once for the whole batch.
                _appFeedbackCollection.RaiseListChangedEvents = false;
                foreach (var appFeedbackItem in appFeedbackToProcess)
                {
                    // Each item in turn goes to the top. For example, a batch A, B, C in arrival
                    // order ends up as C, B, A above the existing rows.
                    _appFeedbackCollection.Insert(0, appFeedbackItem);
                }

                // For example, 95 rows plus 10 new ones gives 105; index 100 is removed five
                // times, dropping the five oldest rows.
                while (_appFeedbackCollection.Count > _maxDataRows)
                {
                    _appFeedbackCollection.RemoveAt(_maxDataRows);
                }

                _appFeedbackCollection.RaiseListChangedEvents = true;
                _appFeedbackCollection.ResetBindings();
            };

            // Timer ticks already arrive on the UI thread, so Invoke is only used if this method
            // runs elsewhere.
            if (dgvFeedback.InvokeRequired)
            {
                dgvFeedback.Invoke(methodInvoker);
            }
            else
            {
                methodInvoker();
            }
        }

        #region Object Navigation

        /// <summary>
        /// Colours each cell by the log level of its row and blanks the Name cell for items that
        /// use ExchangeName.All.
        /// </summary>
        private void dgvFeedback_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // A row index of -1 is the header row, which has no bound item.
                if (e.RowIndex == -1)
                {
                    //The sort up and sort down arrows come through here
                    return;
                }

                var dgv = (DataGridView)sender;
                // The column is matched by header text, so the Name check below depends on the
                // header staying "Name".
                var columnName = dgv.Columns[e.ColumnIndex].HeaderText;

                //Get the log item the row represents
                var appFeedback = (AppFeedbackEventArgs)dgv.Rows[e.RowIndex].DataBoundItem;

                //Give the text color coding for log level
                if (appFeedback.LogLevel == LoggerLevel.Error)
                {
                    // Setting the selection colour too keeps error rows red while they are
                    // selected.
                    e.CellStyle.SelectionForeColor = System.Drawing.Color.Red;
                    e.CellStyle.ForeColor = System.Drawing.Color.Red;
                }
                else if (appFeedback.LogLevel == LoggerLevel.Warning)
                {
                    e.CellStyle.SelectionForeColor = System.Drawing.Color.Orange;
                    e.CellStyle.ForeColor = System.Drawing.Color.Orange;
                }

                // Items that use ExchangeName.All show an empty Name cell, while the bound value
                // itself stays unchanged.
                if (columnName == "Name" && appFeedback.ExchangeName == ExchangeName.All)
                {
                    e.Value = "";
                }
            }
            catch (Exception ee)
            {
                Loggers.Instance?.LoggerSync?.Error(ee);
            }
        }

        /// <summary>
        /// Because the menu item has CheckOnClick set, each click toggles the header bar.
        /// </summary>
        private void popupShowColumns_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                //Show hide column header bar
                dgvFeedback.ColumnHeadersVisible = popupShowColumns.Checked;
            }
            catch (Exception eee)
            {
                Loggers.Instance?.LoggerSync?.Error(eee);
            }
        }

        private void popupChooseColumns_Click(object sender, EventArgs e)
        {
            try
            {
                //Show column chooser
                using var cForm = new frmColumnChooser(dgvFeedback);
                // Modal: the feedback form waits until the column chooser closes.
                cForm.ShowDialog();
            }
            catch (Exception eee)
            {
                Loggers.Instance?.LoggerSync?.Error(eee);
            }
        }

        /// <summary>
        /// Icon shown on this form's docking tab.
        /// </summary>
        public System.Drawing.Icon GetTabIcon()
        {
            return Utils.IconFromImage(Properties.Resources.Bell_Green_12);
        }

        /// <summary>
        /// Detaches every handler attached in the constructor; errors are swallowed so closing
        /// always proceeds.
        /// </summary>
        private void frmPMFeedback_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // The logger, rate-limit and theme events are removed here.
                Loggers.Instance.LoggerSync.OnAppFeedback -= LoggerSync_OnAppFeedback;
                Loggers.Instance.LoggerSync.OnTradeFeedback -= LoggerSync_OnTradingFeedback;
                Loggers.Instance.LoggerSync.OnTransferFeedback -= LoggerSync_OnTransferFeedback;
                Loggers.Instance.LoggerSync.OnMarginAndLeverageFeedback -= LoggerSync_OnMarginAndLeverageFeedback;

                RateLimitMonitor.Instance.OnRateLimitsExceeded -= RateLimitMonitor_OnRateLimitsExceeded;
                RateLimitMonitor.Instance.OnRateLimitsRunningLow -= RateLimitMonitor_OnRateLimitsRunningLow;
                RateLimitMonitor.Instance.OnIPBanned -= Instance_OnIPBanned;

                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            }
            catch (Exception ee)
            {
            }
        }

        private void dgvFeedback_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Double-clicks on the header row, where the index is -1, are ignored.
                if (e.RowIndex < 0)
                {
                    return;
                }

                // Shows the detail window if it is absent or was closed, and otherwise just brings
                // it forward.
                if (_frmFeedbackDetail == null || _frmFeedbackDetail.IsDisposed)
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
                    var message = "";
                    // Joins the raw Value of every column, including hidden ones, with a space
                    // after each. CellFormatting does not apply here, so the timestamp and
                    // ExchangeName.All appear unformatted.
                    for (var x = 0; x < dgvFeedback.ColumnCount; x++)
                    {
                        message += $"{dgvFeedback.Rows[e.RowIndex].Cells[x].Value} ";
                    }

                    // The detail window receives the text already built, replacing whatever it
                    // showed before.
                    _frmFeedbackDetail.LogMessage = message;
                }
            }
            catch (Exception ee)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ee);
            }
        }
        #endregion
    }
#pragma warning restore CS4014
}
