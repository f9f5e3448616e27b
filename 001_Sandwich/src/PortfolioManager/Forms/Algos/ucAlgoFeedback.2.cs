/*
 * A WinForms user control that lists an execution algo's log entries in a grid, filtered by seven
 * event-type toggles and sorted newest first. SelectAlgo shows the algo's recent logs and, for
 * session algos, subscribes a buffered callback that reloads the grid when an event for the
 * current algo arrives. ShowHistoricalFeedbackOnly instead reads every entry from file and never
 * subscribes. Every reload goes through SetLogData, which builds the filtered query on a worker
 * thread and binds a sorted list on the calling thread. Theme changes re-run SetColors, and
 * Dispose detaches both the theme handler and the algo subscription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.Theming;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Utilities;

namespace Sandwich.PortfolioManager.Forms.Algos;

public class ucAlgoFeedback : UserControl, IAlgoInsight
{
    private frmSWLogDetail _frmLogDetail;

    private IExecutionAlgo _algo;

    /// <summary>
    /// Id returned by SubscribeToAlgoEvents; UnsubscribeFromAlgoEvents needs it to drop the buffer
    /// from the current session algo.
    /// </summary>
    private Guid? _algoEventBufferId;

    private ThemeStyleOption _styleOption = ThemeStyleOption.StyleOptionDefault;

    private IContainer components;

    private Panel pnlAlgoLogHeader;

    private swLabel lblTitle;

    private DataGridView dgvAlgoLog;

    private DataGridViewTextBoxColumn TimeUTC;

    private DataGridViewTextBoxColumn Date;

    private DataGridViewTextBoxColumn Level;

    private DataGridViewTextBoxColumn Message;

    private swToggle tglFeedback;

    private swToggle tglTradeFeedback;

    private swToggle tglException;

    private swToggle tglWarning;

    private swToggle tglState;

    private swToggle tglInfo;

    private swToggle tglFeedBackSnapshot;

    private Panel pnlHeader;

    private swButton btnShowFullLog;

    /// <summary>
    /// True makes SetLogData read RecentAlgoLogs; false makes it load the whole log file instead.
    /// </summary>
    private bool _showingLiveFeedback = true;

    public bool ShowTitle
    {
        // Hides or shows the whole title panel, not just the label.
        get => pnlHeader.Visible;
        set => pnlHeader.Visible = value;
    }

    public ThemeStyleOption StyleOption
    {
        get => _styleOption;

        set
        {
            _styleOption = value;
            SetColors();
        }
    }

    public ucAlgoFeedback()
    {
        InitializeComponent();
        SetColors();
    }

    public Task SelectAlgo(IExecutionAlgo algo)
    {
        if (_algo == algo)
        {
            return Task.CompletedTask;
        }

        // Catches a different object for the same algo, and also the case where both are null,
        // since null == null is true for Guid? comparisons.
        if (_algo?.Guid == algo?.Guid)
        {
            return Task.CompletedTask;
        }

        _showingLiveFeedback = true;
        btnShowFullLog.Visible = true;

        // Must run before _algo is reassigned, because it looks up the session through the old
        // _algo.
        UnsubscribeFromAlgoEvents();

        if (algo is ISessionAlgo sessionAlgo)
        {
            /* Subscribe to algo events. */
            SWSingleActionBuffer<AlgoEventArgs> buffer = BufferManager.Instance.CreateLastItemBuffer<AlgoEventArgs>(AlgoEventAction, 200,
                $"{nameof(ucAlgoFeedback)}_AlgoEvent|{algo.Guid}");

            _algoEventBufferId = sessionAlgo.SubscribeToAlgoEvents(buffer);
        }

        _algo = algo;

        // The UTC time column is shown only for algos implementing IHistoricAlgo.
        dgvAlgoLog.Columns["TimeUTC"].Visible = _algo is IHistoricAlgo;

        return SetLogData();
    }

    public Task ShowHistoricalFeedbackOnly(IExecutionAlgo algo)
    {
        if (_algo == algo)
        {
            return Task.CompletedTask;
        }

        if (_algo?.Guid == algo?.Guid)
        {
            return Task.CompletedTask;
        }

        _showingLiveFeedback = false;
        btnShowFullLog.Visible = false;

        UnsubscribeFromAlgoEvents();

        _algo = algo;

        dgvAlgoLog.Columns["TimeUTC"].Visible = _algo is IHistoricAlgo;

        return SetLogData();
    }

    /// <summary>
    /// Buffer callback. It ignores events whose algo Guid differs from the current one, then
    /// replaces _algo with the event's instance so the reload reads its newest logs.
    /// </summary>
    private async Task AlgoEventAction(AlgoEventArgs e)
    {
        try
        {
            if (IsDisposed || Disposing)
            {
                return;
            }

            if (_algo?.Guid != e.Algo.Guid)
            {
                return;
            }

            _algo = e.Algo;

            if (dgvAlgoLog.InvokeRequired)
            {
                // Marshals the reload onto the grid's UI thread; Invoke returns SetLogData's task,
                // which is then awaited.
                await dgvAlgoLog.Invoke(SetLogData);
            }
            else
            {
                await SetLogData();
            }
        }
        catch (ObjectDisposedException)
        {
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(AlgoEventAction));
        }
    }

    private void ucAlgoFeedback_Load(object sender, EventArgs e)
    {
        try
        {
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            dgvAlgoLog.SetDataGridDoubleBuffered();

            dgvAlgoLog.AutoGenerateColumns = false;

            dgvAlgoLog.Columns["Date"].DefaultCellStyle.Format = TimeUtils.DateFormatDefault;

            dgvAlgoLog.Columns["TimeUTC"].DefaultCellStyle.Format = TimeUtils.DateFormatUTC;
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(ucAlgoFeedback_Load));
        }
    }

    private void ThemeColors_ThemeChanged(object sender, EventArgs e)
    {
        try
        {
            SetColors();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
        }
    }

    /// <summary>
    /// Called from the constructor, the StyleOption setter and theme changes. Existing rows are
    /// restyled in the loop because RowTemplate only affects rows created later.
    /// </summary>
    private void SetColors()
    {
        BackColor = ThemeColors.AlgoMetrics_BackColor;

        pnlHeader.ApplyColorSchemeToHeaderPanel();

        dgvAlgoLog.ApplyColorSchemeToDGV();

        dgvAlgoLog.BackgroundColor = ThemeColors.AlgoMetrics_BlockBackColor;

        dgvAlgoLog.ColumnHeadersDefaultCellStyle.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;

        dgvAlgoLog.ColumnHeadersDefaultCellStyle.SelectionBackColor = ThemeColors.AlgoMetrics_BlockBackColor;

        dgvAlgoLog.DefaultCellStyle.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;

        dgvAlgoLog.RowTemplate.DefaultCellStyle.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;

        dgvAlgoLog.RowsDefaultCellStyle.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;

        // Overrides the designer's row height of 25 with 20.
        dgvAlgoLog.RowTemplate.Height = 20;

        dgvAlgoLog.ColumnHeadersHeight = 20;

        foreach (DataGridViewRow row in dgvAlgoLog.Rows)
        {
            row.DefaultCellStyle = dgvAlgoLog.DefaultCellStyle;

            row.Height = 20;
        }

        pnlAlgoLogHeader.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
    }

    /// <summary>
    /// Leaves the grid untouched when there is no algo or no log source. Each unchecked toggle
    /// chains one more Where that drops one event type. With the defaults, only Feedback is
    /// unchecked, so every type except Feedback is shown.
    /// </summary>
    private async Task SetLogData()
    {
        IEnumerable<AlgoLogEntry> logData = null;

        await Task.Run(async () =>
        {
            if (_algo == null)
            {
                return;
            }

            if (_showingLiveFeedback)
            {
                logData = _algo.RecentAlgoLogs;
            }
            else
            {
                // Historical mode reads the file, which is why the whole query is built inside
                // Task.Run.
                logData = await _algo.GetAllLogEntriesFromFile();
            }

            if (logData == null)
            {
                return;
            }

            if (!tglState.Checked)
            {
                logData = logData.Where(x => x.AlgoEventType != AlgoEventType.State);
            }

            if (!tglFeedback.Checked)
            {
                logData = logData.Where(x => x.AlgoEventType != AlgoEventType.Feedback);
            }

            if (!tglInfo.Checked)
            {
                logData = logData.Where(x => x.AlgoEventType != AlgoEventType.Info);
            }

            if (!tglWarning.Checked)
            {
                logData = logData.Where(x => x.AlgoEventType != AlgoEventType.Warning);
            }

            if (!tglException.Checked)
            {
                logData = logData.Where(x => x.AlgoEventType != AlgoEventType.Exception);
            }

            if (!tglTradeFeedback.Checked)
            {
                logData = logData.Where(x => x.AlgoEventType != AlgoEventType.TradeFeedback);
            }

            if (!tglFeedBackSnapshot.Checked)
            {
                logData = logData.Where(x => x.AlgoEventType != AlgoEventType.FeedbackSnapshot);
            }
        });

        if (logData == null)
        {
            return;
        }

        // The chained Where filters are lazy, so they are actually evaluated here on the calling
        // thread. ToList binds the grid to a fixed snapshot ordered by DateTimeUTC, newest first.
        dgvAlgoLog.DataSource = logData.OrderByDescending(x => x.DateTimeUTC).ToList();
    }

    private void UnsubscribeFromAlgoEvents()
    {
        // Only session algos with a stored buffer id have anything to unsubscribe.
        if (_algo is ISessionAlgo sessionAlgo && _algoEventBufferId.HasValue)
        {
            sessionAlgo.UnSubscribeFromAlgoEvents(_algoEventBufferId.Value);
        }
    }

    /// <summary>
    /// Shared CheckedChanged handler for all seven toggles; any change rebuilds the grid from the
    /// source.
    /// </summary>
    private async void tglFeedback_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            await SetLogData();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(tglFeedback_CheckedChanged));
        }
    }

    private void dgvAlgoLog_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
    {
        try
        {
            // A row index of -1 means the column header was double-clicked.
            if (e.RowIndex < 0)
            {
                return;
            }

            if (dgvAlgoLog.Rows[e.RowIndex].DataBoundItem is not AlgoLogEntry logEntry)
            {
                return;
            }

            // One detail window is reused; a new one is created only if none exists or the
            // previous one was closed and disposed.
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
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(dgvAlgoLog_CellMouseDoubleClick));
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        // Unhooking the static theme event and the algo buffer stops callbacks from reaching this
        // disposed control.
        ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
        UnsubscribeFromAlgoEvents();

        base.Dispose(disposing);
    }

    /// <summary>
    /// Opens a modal window holding a second instance in historical mode. That instance hides its
    /// own button, so windows cannot nest, and the using statement disposes the window after
    /// ShowDialog returns.
    /// </summary>
    private async void btnShowFullLog_Click(object sender, EventArgs e)
    {
        try
        {
            using Form f = new Form();

            f.StartPosition = FormStartPosition.CenterParent;

            f.Width = 800;

            f.Height = 800;

            f.Icon = Properties.Resources.SandwichColor;

            f.Text = $"Full Feedback - {_algo.ExecutionAlgoName} - {_algo?.ParamsBase?.AccountInstrument?.SymbolExchange}";

            f.MaximizeBox = false;

            f.MinimizeBox = false;

            ucAlgoFeedback fb = new ucAlgoFeedback();

            fb.Dock = DockStyle.Fill;

            f.Controls.Add(fb);

            // Loads the file-based entries before the dialog is shown, so the window opens already
            // populated.
            await fb.ShowHistoricalFeedbackOnly(_algo);

            f.ShowDialog();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(btnShowFullLog_Click));
        }
    }

    /// <summary>
    /// Designer layout. Controls are docked in reverse add order: title panel, toggle strip, bottom
    /// button, then the grid filling the rest. The toggles start checked except Feedback, and the
    /// TimeUTC column starts hidden until SelectAlgo decides.
    /// </summary>
    private void InitializeComponent()
    {
        pnlAlgoLogHeader = new Panel();
        btnShowFullLog = new swButton();
        tglFeedBackSnapshot = new swToggle();
        tglTradeFeedback = new swToggle();
        tglException = new swToggle();
        tglWarning = new swToggle();
        tglState = new swToggle();
        tglInfo = new swToggle();
        tglFeedback = new swToggle();
        lblTitle = new swLabel();
        dgvAlgoLog = new DataGridView();
        TimeUTC = new DataGridViewTextBoxColumn();
        Date = new DataGridViewTextBoxColumn();
        Level = new DataGridViewTextBoxColumn();
        Message = new DataGridViewTextBoxColumn();
        pnlHeader = new Panel();
        pnlAlgoLogHeader.SuspendLayout();
        ((ISupportInitialize)dgvAlgoLog).BeginInit();
        pnlHeader.SuspendLayout();
        SuspendLayout();
        // 
        // pnlAlgoLogHeader
        // 
        pnlAlgoLogHeader.Controls.Add(tglFeedBackSnapshot);
        pnlAlgoLogHeader.Controls.Add(tglTradeFeedback);
        pnlAlgoLogHeader.Controls.Add(tglException);
        pnlAlgoLogHeader.Controls.Add(tglWarning);
        pnlAlgoLogHeader.Controls.Add(tglState);
        pnlAlgoLogHeader.Controls.Add(tglInfo);
        pnlAlgoLogHeader.Controls.Add(tglFeedback);
        pnlAlgoLogHeader.Dock = DockStyle.Top;
        pnlAlgoLogHeader.Location = new Point(0, 45);
        pnlAlgoLogHeader.Name = "pnlAlgoLogHeader";
        pnlAlgoLogHeader.Padding = new Padding(10, 0, 0, 0);
        pnlAlgoLogHeader.Size = new Size(813, 24);
        pnlAlgoLogHeader.TabIndex = 3;
        // 
        // btnShowFullLog
        // 
        btnShowFullLog.Dock = DockStyle.Bottom;
        btnShowFullLog.FlatStyle = FlatStyle.Flat;
        btnShowFullLog.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        btnShowFullLog.FontStyle = FontStyle.Regular;
        btnShowFullLog.Image = null;
        btnShowFullLog.ImageDisabled = null;
        btnShowFullLog.Location = new Point(0, 745);
        btnShowFullLog.Name = "btnShowFullLog";
        btnShowFullLog.ShowBorder = false;
        btnShowFullLog.Size = new Size(813, 24);
        btnShowFullLog.Style = ThemeStyleOption.StyleOptionFour;
        btnShowFullLog.TabIndex = 16;
        btnShowFullLog.Text = "View all feedback";
        btnShowFullLog.UseVisualStyleBackColor = true;
        btnShowFullLog.Click += btnShowFullLog_Click;
        // 
        // tglFeedBackSnapshot
        // 
        tglFeedBackSnapshot.Alignment = ContentAlignment.MiddleLeft;
        tglFeedBackSnapshot.Checked = true;
        tglFeedBackSnapshot.Dock = DockStyle.Left;
        tglFeedBackSnapshot.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        tglFeedBackSnapshot.Location = new Point(516, 0);
        tglFeedBackSnapshot.Margin = new Padding(4, 3, 4, 3);
        tglFeedBackSnapshot.Name = "tglFeedBackSnapshot";
        tglFeedBackSnapshot.Size = new Size(143, 24);
        tglFeedBackSnapshot.TabIndex = 15;
        tglFeedBackSnapshot.Text = "Feedback Snapshot";
        tglFeedBackSnapshot.CheckedChanged += tglFeedback_CheckedChanged;
        // 
        // tglTradeFeedback
        // 
        tglTradeFeedback.Alignment = ContentAlignment.MiddleLeft;
        tglTradeFeedback.Checked = true;
        tglTradeFeedback.Dock = DockStyle.Left;
        tglTradeFeedback.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        tglTradeFeedback.Location = new Point(398, 0);
        tglTradeFeedback.Margin = new Padding(4, 3, 4, 3);
        tglTradeFeedback.Name = "tglTradeFeedback";
        tglTradeFeedback.Size = new Size(118, 24);
        tglTradeFeedback.TabIndex = 14;
        tglTradeFeedback.Text = "Trade Feedback";
        tglTradeFeedback.CheckedChanged += tglFeedback_CheckedChanged;
        // 
        // tglException
        // 
        tglException.Alignment = ContentAlignment.MiddleLeft;
        tglException.Checked = true;
        tglException.Dock = DockStyle.Left;
        tglException.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        tglException.Location = new Point(306, 0);
        tglException.Margin = new Padding(4, 3, 4, 3);
        tglException.Name = "tgleException";
        tglException.Size = new Size(92, 24);
        tglException.TabIndex = 13;
        tglException.Text = "Exception";
        tglException.CheckedChanged += tglFeedback_CheckedChanged;
        // 
        // tglWarning
        // 
        tglWarning.Alignment = ContentAlignment.MiddleLeft;
        tglWarning.Checked = true;
        tglWarning.Dock = DockStyle.Left;
        tglWarning.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        tglWarning.Location = new Point(220, 0);
        tglWarning.Margin = new Padding(4, 3, 4, 3);
        tglWarning.Name = "tglWarning";
        tglWarning.Size = new Size(86, 24);
        tglWarning.TabIndex = 12;
        tglWarning.Text = "Warning";
        tglWarning.CheckedChanged += tglFeedback_CheckedChanged;
        // 
        // tglState
        // 
        tglState.Alignment = ContentAlignment.MiddleLeft;
        tglState.Checked = true;
        tglState.Dock = DockStyle.Left;
        tglState.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        tglState.Location = new Point(154, 0);
        tglState.Margin = new Padding(4, 3, 4, 3);
        tglState.Name = "tglState";
        tglState.Size = new Size(66, 24);
        tglState.TabIndex = 11;
        tglState.Text = "State";
        tglState.CheckedChanged += tglFeedback_CheckedChanged;
        // 
        // tglInfo
        // 
        tglInfo.Alignment = ContentAlignment.MiddleLeft;
        tglInfo.Checked = true;
        tglInfo.Dock = DockStyle.Left;
        tglInfo.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        tglInfo.Location = new Point(96, 0);
        tglInfo.Margin = new Padding(4, 3, 4, 3);
        tglInfo.Name = "tglIfno";
        tglInfo.Size = new Size(58, 24);
        tglInfo.TabIndex = 10;
        tglInfo.Text = "Info";
        tglInfo.CheckedChanged += tglFeedback_CheckedChanged;
        // 
        // tglFeedback
        // 
        tglFeedback.Alignment = ContentAlignment.MiddleLeft;
        tglFeedback.Checked = false;
        tglFeedback.Dock = DockStyle.Left;
        tglFeedback.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        tglFeedback.Location = new Point(10, 0);
        tglFeedback.Margin = new Padding(4, 3, 4, 3);
        tglFeedback.Name = "tglFeedback";
        tglFeedback.Size = new Size(86, 24);
        tglFeedback.TabIndex = 9;
        tglFeedback.Text = "Feedback";
        tglFeedback.CheckedChanged += tglFeedback_CheckedChanged;
        // 
        // lblTitle
        // 
        lblTitle.Dock = DockStyle.Fill;
        lblTitle.FontWeighting = swLabel.FontWeight.Bold;
        lblTitle.HideInPrivacyMode = false;
        lblTitle.LabelType = swLabel.Type.SubHeading;
        lblTitle.Location = new Point(0, 0);
        lblTitle.Name = "lblTitle";
        lblTitle.Padding = new Padding(10, 0, 0, 0);
        lblTitle.PrivacyModeReplacementText = "***";
        lblTitle.Size = new Size(813, 45);
        lblTitle.TabIndex = 0;
        lblTitle.Text = "Feedback";
        lblTitle.TextAlign = ContentAlignment.MiddleLeft;
        lblTitle.WidgetLabelFontSize = 15F;
        // 
        // dgvAlgoLog
        // 
        dgvAlgoLog.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        dgvAlgoLog.Columns.AddRange(new DataGridViewColumn[] { TimeUTC, Date, Level, Message });
        dgvAlgoLog.Dock = DockStyle.Fill;
        dgvAlgoLog.Location = new Point(0, 69);
        dgvAlgoLog.Name = "dgvAlgoLog";
        dgvAlgoLog.RowTemplate.Height = 25;
        dgvAlgoLog.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgvAlgoLog.Size = new Size(813, 676);
        dgvAlgoLog.TabIndex = 5;
        dgvAlgoLog.CellMouseDoubleClick += dgvAlgoLog_CellMouseDoubleClick;
        // 
        // TimeUTC
        // 
        TimeUTC.DataPropertyName = "DateTimeUTC";
        TimeUTC.HeaderText = "TimeUTC";
        TimeUTC.Name = "TimeUTC";
        TimeUTC.Visible = false;
        TimeUTC.Width = 120;
        // 
        // Date
        // 
        Date.DataPropertyName = "DateTime";
        Date.HeaderText = "Time";
        Date.Name = "Date";
        Date.Width = 110;
        // 
        // Level
        // 
        Level.DataPropertyName = "AlgoEventType";
        Level.HeaderText = "Level";
        Level.Name = "Level";
        // 
        // Message
        // 
        Message.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        Message.DataPropertyName = "Entry";
        Message.HeaderText = "Message";
        Message.Name = "Message";
        // 
        // pnlHeader
        // 
        pnlHeader.Controls.Add(lblTitle);
        pnlHeader.Dock = DockStyle.Top;
        pnlHeader.Location = new Point(0, 0);
        pnlHeader.Name = "pnlHeader";
        pnlHeader.Size = new Size(813, 45);
        pnlHeader.TabIndex = 6;
        // 
        // ucAlgoFeedback
        // 
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(dgvAlgoLog);
        Controls.Add(btnShowFullLog);
        Controls.Add(pnlAlgoLogHeader);
        Controls.Add(pnlHeader);
        Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        Name = "ucAlgoFeedback";
        Size = new Size(813, 769);
        Load += ucAlgoFeedback_Load;
        pnlAlgoLogHeader.ResumeLayout(false);
        ((ISupportInitialize)dgvAlgoLog).EndInit();
        pnlHeader.ResumeLayout(false);
        ResumeLayout(false);
    }
}
