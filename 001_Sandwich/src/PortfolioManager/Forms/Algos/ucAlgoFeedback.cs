/*
 * Shows an algo's log entries in a grid, filtered by event-type toggles and sorted newest first.
 * SelectAlgo puts the control in live mode: it drops the previous algo's feedback subscription,
 * subscribes to the new algo unless it was loaded from cache, and each notification reloads the
 * recent logs through OnAlgoFeedback. ShowHistoricalFeedbackOnly instead reads all entries from
 * file and makes no subscription; the full-log button opens a modal popup holding a second
 * instance in that mode. Every reload goes through RetrieveLogData and then SetLogData, which
 * moves the grid update onto the UI thread.
 */
#region

using MITEVEX.Core.Utilities;
using MITEVEX.Engine;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces.Algos.Execution;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.Properties;
using Sandwich.ServiceProviders;
using Sandwich.Theming;

#endregion

namespace Sandwich.PortfolioManager.Forms.Algos;

public partial class ucAlgoFeedback : UserControl, IAlgoInsight
{
    /// <summary>
    /// Reused across double-clicks, so repeated clicks update one window; a new one is created only
    /// when this is null or has been closed and disposed.
    /// </summary>
    private frmSWLogDetail _frmLogDetail;
    /// <summary>
    /// Counts ObjectDisposedExceptions swallowed in OnAlgoFeedback for the control's lifetime; it
    /// is never reset.
    /// </summary>
    private int _objectDisposedExceptionCounter;
    private ISessionAlgo _algo;

    public ucAlgoFeedback()
    {
        InitializeComponent();
        // Runs after InitializeComponent because SetColors styles the designer-created panels and
        // grid.
        SetColors();
    }

    public bool ShowTitle { get => pnlHeader.Visible; set => pnlHeader.Visible = value; }

    private ThemeStyleOption _styleOption;

    public ThemeStyleOption StyleOption
    {
        get => _styleOption;
        set
        {
            _styleOption = value;
            SetColors();
        }
    }

    /// <summary>
    /// True reads the algo's recent in-memory logs; false reads every entry from file. SelectAlgo
    /// sets it to true and ShowHistoricalFeedbackOnly sets it to false.
    /// </summary>
    private bool _showingLiveFeedback = true;

    public async Task SelectAlgo(ISessionAlgo algo)
    {
        if (_algo == algo) return;
        #pragma warning disable CS8073
        // Returns early for the same instance or the same AlgoGuid, so reselecting the current
        // algo neither resubscribes nor reloads the grid.
        if(_algo?.GetAlgoInfo().AlgoGuid == algo?.GetAlgoInfo().AlgoGuid) return;
        #pragma warning restore CS8073

        _showingLiveFeedback = true;
        
        btnShowFullLog.Visible = true;

        // Must run before _algo is replaced, because UnsubscribeFromAlgoFeedback reads _algo to
        // know which algo to detach from.
        await UnsubscribeFromAlgoFeedback();
        
        _algo = algo;

        // Cached algos get no notifications, so for them the grid is filled only once, by the load
        // below.
        if (!algo.WasLoadedFromCache()) await algo.SubscribeToFeedbackNotifications(SWSubscribeType.Subscribe, OnAlgoFeedback);

        // The UTC column is shown only for algos loaded from cache.
        dgvAlgoLog.Columns["TimeUTC"].Visible = _algo.WasLoadedFromCache();
        
        await RetrieveAndSetLogData();
    }

    public async Task ShowHistoricalFeedbackOnly(ISessionAlgo algo)
    {
        if (_algo == algo) return;
        #pragma warning disable CS8073
        if(_algo?.GetAlgoInfo().AlgoGuid == algo?.GetAlgoInfo().AlgoGuid) return;
        #pragma warning restore CS8073

        _showingLiveFeedback = false;
        
        // Hiding the button stops the popup instance from opening further popups of its own.
        btnShowFullLog.Visible = false;
        
        _algo = algo;
        
        dgvAlgoLog.Columns["TimeUTC"].Visible = _algo.WasLoadedFromCache();
        
        await RetrieveAndSetLogData();
    }

    private async Task OnAlgoFeedback(ExecutionAlgoFeedbackDTO e)
    {
        try
        {
            // A notification can arrive after disposal or while the control is hidden; skipping
            // the reload then avoids touching the grid. This check can still race with disposal,
            // so the catch below handles that case.
            if (IsDisposed || Disposing || !Visible) return;

            await RetrieveAndSetLogData();
        }
        catch (ObjectDisposedException)
        {
            // With the counter at 5, 10, 15 and so on, the warning is logged; other counts pass
            // silently.
            _objectDisposedExceptionCounter++;
            /* Every 5 */
            if (_objectDisposedExceptionCounter % 5 == 0)
            {
                await WinFormsServiceProvider.Logger.LogWarningMessageOnce($"{this.Name} has encountered {_objectDisposedExceptionCounter} ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
            }
        }
        catch (Exception ex)
        {
            await WinFormsServiceProvider.Logger.Error_UI(ex);
        }
    }


    #region Event Handlers

    private async void ucAlgoFeedback_Load(object sender, EventArgs e)
    {
        try
        {
            // Hooked here and unhooked in Dispose, so the control stops receiving theme changes
            // once disposed.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            dgvAlgoLog.SetDataGridDoubleBuffered();

            // Without this, binding would add a column for every DTO property; only the four
            // designer columns are used, matched by their DataPropertyName.
            dgvAlgoLog.AutoGenerateColumns = false;

            #pragma warning disable CS8604
            dgvAlgoLog.Columns["Date"].DefaultCellStyle.Format = TimeUtils.DateFormatDefault;
            dgvAlgoLog.Columns["TimeUTC"].DefaultCellStyle.Format = TimeUtils.DateFormatUTC;
            #pragma warning restore CS8604
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }

    private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
    {
        try
        {
            SetColors();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }

    #endregion

    #region Internal methods

    private void SetColors()
    {
        BackColor = ThemeColors.AlgoMetrics_BackColor;

        ThemeHeaderPanel.ApplyColorSchemeToHeaderPanel(pnlHeader);

        ThemeDGV.ApplyColorSchemeToDGV(dgvAlgoLog);
        dgvAlgoLog.BackgroundColor = ThemeColors.AlgoMetrics_BlockBackColor;
        dgvAlgoLog.ColumnHeadersDefaultCellStyle.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
        dgvAlgoLog.ColumnHeadersDefaultCellStyle.SelectionBackColor = ThemeColors.AlgoMetrics_BlockBackColor;
        dgvAlgoLog.DefaultCellStyle.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
        dgvAlgoLog.RowTemplate.DefaultCellStyle.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
        dgvAlgoLog.RowsDefaultCellStyle.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
        // Overrides the designer's row height of 25. RowTemplate affects only new rows, so the
        // loop below resizes and restyles rows that already exist.
        dgvAlgoLog.RowTemplate.Height = 20;
        dgvAlgoLog.ColumnHeadersHeight = 20;

        foreach (DataGridViewRow row in dgvAlgoLog.Rows)
        {
            row.DefaultCellStyle = dgvAlgoLog.DefaultCellStyle;
            row.Height = 20;
        }

        pnlAlgoLogHeader.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
    }

    private async Task RetrieveAndSetLogData()
    {
        SetLogData(await RetrieveLogData());
    }

    private async Task<List<AlgoLogEntryDTO>> RetrieveLogData()
    {
        // An empty list clears the grid rather than leaving stale rows.
        if (_algo == null) return [];

        IEnumerable<AlgoLogEntryDTO> logData = null;

        if(_showingLiveFeedback) logData = _algo.GetRecentAlgoLogs();
        else logData = await _algo.GetAllLogEntriesFromFile();

        if (logData == null) return [];

        // Each unchecked toggle stacks another Where; nothing is evaluated until ToList.
        // tglFeedback starts unchecked in the designer, so Feedback entries are hidden at first.
        if (!tglState.Checked) logData = logData.Where(x => x.AlgoEventType != AlgoEventType.State);
        if (!tglFeedback.Checked) logData = logData.Where(x => x.AlgoEventType != AlgoEventType.Feedback);
        if (!tglInfo.Checked) logData = logData.Where(x => x.AlgoEventType != AlgoEventType.Info);
        if (!tglWarning.Checked) logData = logData.Where(x => x.AlgoEventType != AlgoEventType.Warning);
        if (!tglException.Checked) logData = logData.Where(x => x.AlgoEventType != AlgoEventType.Exception);
        if (!tglTradeFeedback.Checked) logData = logData.Where(x => x.AlgoEventType != AlgoEventType.TradeFeedback);
        if (!tglFeedBackSnapshot.Checked) logData = logData.Where(x => x.AlgoEventType != AlgoEventType.FeedbackSnapshot);

        if(logData == null) return [];

        // Sorted by UTC time, newest first, whichever column is visible.
        return logData.OrderByDescending(x => x.DateTimeUTC).ToList();
    }

    private void SetLogData(List<AlgoLogEntryDTO> logData)
    {
        // A null list leaves the grid unchanged.
        if (logData == null) return;

        // Feedback notifications may arrive off the UI thread; Invoke re-enters this method on the
        // grid's thread before binding.
        if (dgvAlgoLog.InvokeRequired)
        {
            dgvAlgoLog.Invoke(() => SetLogData(logData));
            return;
        }

        // Assigning a new list rebinds the whole grid, so each reload replaces every row.
        dgvAlgoLog.DataSource = logData;
    }

    private async Task UnsubscribeFromAlgoFeedback()
    {
        // Cached algos were never subscribed in SelectAlgo, so there is nothing to detach for
        // them.
        if (_algo != null && !_algo.WasLoadedFromCache()) await _algo.SubscribeToFeedbackNotifications(SWSubscribeType.UnSubscribe, OnAlgoFeedback);
    }

    #endregion

    private async void tglFeedback_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            await RetrieveAndSetLogData();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }

    private async void dgvAlgoLog_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
    {
        try
        {
            // A RowIndex of -1 means the column header was double-clicked.
            if (e.RowIndex < 0) return;

            // DataBoundItem is the DTO because DataSource is a List of AlgoLogEntryDTO.
            AlgoLogEntryDTO logEntry = dgvAlgoLog.Rows[e.RowIndex].DataBoundItem as AlgoLogEntryDTO;

            if (logEntry == null) return;

            if (_frmLogDetail == null || _frmLogDetail.IsDisposed)
            {
                _frmLogDetail = new frmSWLogDetail();
                _frmLogDetail.Show();
            }

            _frmLogDetail.BringToFront();

            _frmLogDetail.LogMessage = logEntry.ToString();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null) components.Dispose();
        // Unhooking the theme event stops it from calling SetColors on a disposed control.
        if (disposing) ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;

        // The unsubscribe runs on the thread pool and is not awaited, so Dispose returns before it
        // finishes; any failure is only logged.
        Task.Run(async () =>
        {
            try
            {
                await UnsubscribeFromAlgoFeedback();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        });

        base.Dispose(disposing);
    }

    private async void btnShowFullLog_Click(object sender, EventArgs e)
    {
        try
        {
            // The using block disposes the popup and its child control when ShowDialog returns.
            using (Form popup = new Form())
            {
                popup.StartPosition = FormStartPosition.CenterParent;
                popup.Width = 800;
                popup.Height = 800;
                popup.Icon = Resources.SandwichColor;
                
                popup.Text = $"Full Feedback - {_algo.GetAlgoInfo().AlgoName} - {_algo?.GetParamsBase()?.AccountInstrument?.SymbolExchange}";
                popup.MaximizeBox = false;
                popup.MinimizeBox = false;
                
                ucAlgoFeedback ucInfo = new ucAlgoFeedback();
                ucInfo.Dock = DockStyle.Fill;
                popup.Controls.Add(ucInfo);
                
                // Loaded before ShowDialog because ShowDialog blocks until the popup is closed.
                await ucInfo.ShowHistoricalFeedbackOnly(_algo);
                popup.ShowDialog();
            }
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }
}
