/*
 * Shows whether each exchange's public data is stable, as a grid of exchanges with LED circles, an
 * uptime sparkline and the time of the last change. Data comes from the shared StabilityNanny in
 * two ways: the Load handler reads its current Snapshot, and a DataUpdated subscription receives
 * later snapshots. Both paths go through UpdateTable, which merges the snapshot into the binding
 * list by exchange name and then invalidates the custom-drawn columns. CellPainting draws those
 * columns from each row's DTO and from the nanny's History, and the header label paints a circle
 * coloured by the nanny's status. Theme changes reapply colours, and Dispose removes every
 * subscription made in the constructor.
 */
#region

using System.ComponentModel;
using System.Drawing.Drawing2D;
using Sandwich.CustomControls;
using SortableBindingList = Sandwich.CustomControls.SortableBindingList;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Nannies;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

#endregion

namespace Sandwich.Forms.TaskManager.Insights;

public partial class ucExchangeStability : UserControl {
    #region Members

    /// <summary>
    /// Taken from the service provider when the field is initialised; the Load handler, the
    /// subscriptions and both paint handlers all read this same instance.
    /// </summary>
    private StabilityNanny                                   _stabilityNanny = WinFormsServiceProvider.StabilityNanny;
    /// <summary>
    /// Rows in the grid: the first time an exchange appears, that snapshot's DTO object is added,
    /// and later snapshots copy their values onto it.
    /// </summary>
    private SortableBindingList.swSortableBindingList<BobInfoDTO> _bindingList    = new();

    #endregion

    #region Constructors

    public ucExchangeStability() {
        InitializeComponent();
        Utils.SetDataGridDoubleBuffered(dgvStability);
        SetTheme();

        ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

        // Runs after SetTheme has turned off AutoGenerateColumns, so binding only fills the
        // designer columns through their DataPropertyName.
        dgvStability.DataSource = _bindingList;
        dgvStability.CellPainting += DgvStability_CellPainting;

        // Subscribed here and unsubscribed in Dispose; the callbacks can arrive off the UI thread,
        // which UpdateTable handles.
        _stabilityNanny.SubscribeToStatusChanged(SWSubscribeType.Subscribe, _stabilityNanny_StatusChanged);
        _stabilityNanny.SubscribeToDataUpdated(SWSubscribeType.Subscribe, _stabilityNanny_DataUpdated);
    }
    #endregion

    #region Event Handlers

    private void ucExchangeStability_Load(object sender, EventArgs e) {
        // Fills the grid straight away instead of leaving it empty until the nanny's next update.
        UpdateTable(_stabilityNanny.Snapshot);
    }

    private async Task _stabilityNanny_DataUpdated(StabilitySnapshots snapshots) {
        try {
            // Exceptions are logged here and not rethrown to the nanny.
            UpdateTable(snapshots);
        } catch (Exception innerEx) {
            await WinFormsServiceProvider.Logger.Error_UI(innerEx, "_stabilityNanny_DataUpdated");
        }
    }

    private void UpdateTable(StabilitySnapshots snapshots) {
        // Handle null snapshot or data
        if (snapshots?.LatestInfoPerExchange == null) {
            // A missing snapshot leaves the current rows as they are instead of clearing the grid.
            return;
        }

        if (InvokeRequired) {
            // Invoke blocks until the UI thread has run the update, because changes to the bound
            // list raise grid events that must run on that thread.
            Invoke(() => UpdateTable(snapshots));
            return;
        }

        // Repaints the header so PaintlblStatus picks up the nanny's current status.
        lblStatus.Invalidate(); // refresh the status indicator

        // Process or update each BobInfoDTO in the snapshot
        foreach (var kvp in snapshots.LatestInfoPerExchange) {
            var exchangeName   = kvp.Key;
            var latestInfoData = kvp.Value;

            // Its key is still in the dictionary, so a row already shown for this exchange is
            // neither updated nor removed and keeps its last values.
            if (latestInfoData == null) continue;

            // Check if this item already exists in our list
            var existingItem = _bindingList.FirstOrDefault(b => b.ExchangeName == exchangeName);

            if (existingItem != null) {
                // Update the existing item (copy properties)
                existingItem.Id                              = latestInfoData.Id;
                existingItem.ExchangeSite                    = latestInfoData.ExchangeSite;
                existingItem.PublicDataIsStable              = latestInfoData.PublicDataIsStable;
                existingItem.PublicRestDataIsStable          = latestInfoData.PublicRestDataIsStable;
                existingItem.PublicSocketDataIsStable        = latestInfoData.PublicSocketDataIsStable;
                // ExchangeName is the match key, so it is not copied, and properties not listed
                // here keep the values from the first DTO.
                existingItem.PublicDataStabilityChangedUTC   = latestInfoData.PublicDataStabilityChangedUTC;
            } else {
                // Add a new item if it doesn't already exist
                _bindingList.Add(kvp.Value);
            }
        }

        // Remove items that are no longer in the snapshot
        foreach (var item in _bindingList.Where(b => !snapshots.LatestInfoPerExchange.ContainsKey(b.ExchangeName)).ToList()) {
            // The ToList above takes a copy first, so rows can be removed without changing the
            // sequence being enumerated.
            _bindingList.Remove(item);
        }

        // Force a repaint on sparkline + state columns
        // so new sparkline data gets drawn
        var columnsToRepaint = new[] { "colSparkLines", "colCombined", "colRest", "colSocket" };
        foreach (var columnName in columnsToRepaint) {
            // A column name that is not in the grid is skipped rather than throwing.
            if (dgvStability.Columns.Contains(columnName)) {
                var colIndex = dgvStability.Columns[columnName].Index;
                for (var rowIndex = 0; rowIndex < dgvStability.Rows.Count; rowIndex++) {
                    dgvStability.InvalidateCell(colIndex, rowIndex);
                }
            }
        }
    }

    private async Task _stabilityNanny_StatusChanged(StatusChangedDTO<NannyStatus> args) {
    }

    /// <summary>
    /// async void event handler: the inner catch swallows logging failures so that nothing escapes.
    /// </summary>
    private async void ThemeColors_ThemeChanged(object? sender,
                                                EventArgs e) {
        try {
            SetTheme();
        } catch (Exception exc) {
            try {
                await WinFormsServiceProvider.Logger.Error_UI(exc, "ThemeColors_ThemeChanged");
            } catch { }
        }
    }

    /// <summary>
    /// Called from the constructor and on each theme change, so it sets the grid layout as well as
    /// the colours.
    /// </summary>
    private void SetTheme() {
        pnlHeader.BackColor = ThemeColors.WFL_TabColor;
        panel1.BackColor    = ThemeColors.FTR_SeparatorLineColor;
        BackColor           = ThemeColors.FRM_BackColor_DMA;

        // Make sure to always explicitly define a height for the grid rows
        // Make sure to also explicitly define a height for the header
        dgvStability.ClearSelection();
        // Must be false before DataSource is set, or the grid would add a column for every DTO
        // property.
        dgvStability.AutoGenerateColumns = false;
        dgvStability.ReadOnly            = true;
        dgvStability.RowTemplate.MinimumHeight = 45;
        dgvStability.ColumnHeadersHeight = 30;
        dgvStability.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
        // Replaces the designer's 60; RowTemplate only affects rows created after this.
        dgvStability.RowTemplate.Height  = 45;
        ThemeDGV.ApplyColorSchemeToDGV(dgvStability);
        // Overrides the MiddleRight alignment that the designer gave the columns.
        foreach (DataGridViewColumn column in dgvStability.Columns) {
            column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
        }
    }

    private async void PaintlblStatus(object? sender,
                                      PaintEventArgs e) {
        try {
            var g = e.Graphics;
            // Draw the color indicator circle
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // Reserve space for the indicator
            var textBounds = new Rectangle(0, 0, lblStatus.Width - 1, lblStatus.Height + 1);

            // Calculate indicator position
            var circleSize = 12;
            // The label's 25-pixel left padding keeps its text clear of the circle at x 7 to 19.
            // For example, a label 20 high gives a text height of 21, so y = (21 - 12) / 2 = 4
            // with integer division.
            var indicatorBounds = new Rectangle(7,
                                                (textBounds.Height - circleSize) / 2,
                                                circleSize,
                                                circleSize);
            var circleColor = _stabilityNanny.Status.StatusLevel.GetStatusColor();
            g.FillEllipse(new SolidBrush(circleColor), indicatorBounds);
            g.SmoothingMode = SmoothingMode.Default;
        } catch (Exception innerEx) {
            try {
                await WinFormsServiceProvider.Logger.Error(innerEx, "PaintlblStatus");
            } catch (Exception) { }
        }
    }

    private void DgvStability_CellPainting(object? sender, DataGridViewCellPaintingEventArgs e) {
        var roomPerGeniusCount = 1;

        try {
            // Header row (index -1) keeps its default painting.
            if (e.RowIndex < 0) {
                return;
            }

            var dgv = sender as DataGridView;
            if (dgv == null) return;

            var item = dgv.Rows[e.RowIndex].DataBoundItem as BobInfoDTO;
            if (item == null) return;

            if (dgv.Columns[e.ColumnIndex].Name == "colSparkLines") {
                // With Handled set below, this cell gets only the background and the sparkline;
                // the column has no bound value anyway.
                e.PaintBackground(e.ClipBounds, true);

                // Colour follows socket stability, while the plotted values follow overall
                // PublicDataIsStable.
                var lineColor = item.PublicSocketDataIsStable ? ThemeColors.OM_Online : ThemeColors.OM_Offline;

                // One point for each history snapshot that has a non-null entry for this exchange,
                // in History's order. Stable, absent and unstable gives [1, 0], because the absent
                // snapshot is skipped and not plotted as 0.
                var sparkValues = _stabilityNanny.History.Where(x => x.LatestInfoPerExchange.TryGetValue(item.ExchangeName, out var info) && info != null)
                                                 .Select(x => x.LatestInfoPerExchange[item.ExchangeName].PublicDataIsStable
                                                                 ? 1m
                                                                 : 0m)
                                                 .ToList();

                swSparkLinedgv.PaintSparkLine(e, sparkValues, roomPerGeniusCount, null, 5, 5, lineColor);
                e.Handled = true;
                return;
            }

            // For each column, we will check which bool we should use.
            string[] columnsToPaint = ["colCombined", "colRest", "colSocket"];
            var      currentColName = dgv.Columns[e.ColumnIndex].Name;
            // Exchange name and last-change columns fall through to the grid's default text
            // painting.
            if (!columnsToPaint.Contains(currentColName)) {
                return;
            }

            // Clear
            e.PaintBackground(e.ClipBounds, true);

            var boolState = currentColName switch {
                "colCombined" => item.PublicDataIsStable,
                "colRest"     => item.PublicRestDataIsStable,
                "colSocket"   => item.PublicSocketDataIsStable,
                _             => false
            };

            var ledColor = boolState ? ThemeColors.OM_Online : ThemeColors.OM_Offline;
            var circleSize = 12;
            // Float maths centres the 12-pixel circle exactly. For example, a cell at left 300
            // that is 100 wide gives x = 300 + 44 = 344, and a height of 45 gives y = top + 16.5.
            var x = e.CellBounds.Left + ((e.CellBounds.Width  - circleSize) / 2f);
            var y = e.CellBounds.Top  + ((e.CellBounds.Height - circleSize) / 2f);

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (var brush = new SolidBrush(ledColor)) {
                e.Graphics.FillEllipse(brush, x, y, circleSize, circleSize);
            }

            // Restores the mode on the shared Graphics so later cell painting is not antialiased.
            e.Graphics.SmoothingMode = SmoothingMode.Default;
            // Stops the grid from also drawing the bool value as text.
            e.Handled                = true;
        } catch (Exception exc) {
            // The handler is synchronous, so the logging call is started without awaiting it.
            WinFormsServiceProvider.Logger.Error_UI(exc, "DgvStability_CellPainting");
        }
    }

    #endregion

    #region Dispose

    /// <summary>
    /// Removes the subscriptions whatever the value of disposing, so the nanny and the theme event
    /// no longer hold delegates pointing at this control.
    /// </summary>
    protected override void Dispose(bool disposing) {
        _stabilityNanny.SubscribeToDataUpdated(SWSubscribeType.UnSubscribe, _stabilityNanny_DataUpdated);
        _stabilityNanny.SubscribeToStatusChanged(SWSubscribeType.UnSubscribe, _stabilityNanny_StatusChanged);

        ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;

        if (disposing && components != null) {
            components.Dispose();
        }

        base.Dispose(disposing);
    }
    #endregion

    #region Designer Generated Code

    private IContainer components = null;
    private Panel                          pnlHeader;
    private swLabel                        lblStatus;
    private Panel panel1;
    private SortableBindingList.swSortableDGV dgvStability;
    private DataGridViewTextBoxColumn colExchangeName;
    private DataGridViewTextBoxColumn colCombined;
    private DataGridViewTextBoxColumn colRest;
    private DataGridViewTextBoxColumn colSocket;
    /// <summary>
    /// Has no DataPropertyName; its content comes only from DgvStability_CellPainting.
    /// </summary>
    private DataGridViewTextBoxColumn colSparkLines;
    private DataGridViewTextBoxColumn colLastChange;

    /// <summary>
    /// Wires the Load and lblStatus.Paint handlers. Its row height of 60 is later replaced because
    /// the constructor calls SetTheme after this.
    /// </summary>
    private void InitializeComponent() {
        DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle7 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle8 = new DataGridViewCellStyle();
        pnlHeader = new Panel();
        lblStatus = new swLabel();
        panel1 = new Panel();
        dgvStability = new SortableBindingList.swSortableDGV();
        colExchangeName = new DataGridViewTextBoxColumn();
        colCombined = new DataGridViewTextBoxColumn();
        colRest = new DataGridViewTextBoxColumn();
        colSocket = new DataGridViewTextBoxColumn();
        colSparkLines = new DataGridViewTextBoxColumn();
        colLastChange = new DataGridViewTextBoxColumn();
        pnlHeader.SuspendLayout();
        panel1.SuspendLayout();
        ((ISupportInitialize)dgvStability).BeginInit();
        SuspendLayout();
        // 
        // pnlHeader
        // 
        pnlHeader.Controls.Add(lblStatus);
        pnlHeader.Dock = DockStyle.Top;
        pnlHeader.Location = new Point(8, 0);
        pnlHeader.Name = "pnlHeader";
        pnlHeader.Size = new Size(1107, 20);
        pnlHeader.TabIndex = 85;
        // 
        // lblStatus
        // 
        lblStatus.Dock = DockStyle.Fill;
        lblStatus.Font = new Font("Segoe UI", 9F);
        lblStatus.FontWeighting = swLabel.FontWeight.Default;
        lblStatus.HideInPrivacyMode = false;
        lblStatus.ImageAlign = ContentAlignment.MiddleLeft;
        lblStatus.LabelType = swLabel.Type.PlainText;
        lblStatus.Location = new Point(0, 0);
        lblStatus.Margin = new Padding(4, 0, 4, 0);
        lblStatus.Name = "lblStatus";
        lblStatus.Padding = new Padding(25, 0, 0, 0);
        lblStatus.PrivacyModeReplacementText = "***";
        lblStatus.Size = new Size(1107, 20);
        lblStatus.TabIndex = 26;
        lblStatus.Text = "Overall Exchange Status";
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        lblStatus.WidgetLabelFontSize = 15F;
        lblStatus.Paint += PaintlblStatus;
        // 
        // panel1
        // 
        panel1.Controls.Add(dgvStability);
        panel1.Dock = DockStyle.Fill;
        panel1.Location = new Point(8, 20);
        panel1.Name = "panel1";
        panel1.Padding = new Padding(1);
        panel1.Size = new Size(1107, 816);
        panel1.TabIndex = 86;
        // 
        // dgvStability
        // 
        dgvStability.AllowDrop = true;
        dgvStability.AllowUserToAddRows = false;
        dgvStability.AllowUserToDeleteRows = false;
        dgvStability.AllowUserToOrderColumns = true;
        dgvStability.AllowUserToResizeRows = false;
        dataGridViewCellStyle1.BackColor = Color.FromArgb(15, 35, 38);
        dgvStability.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
        dgvStability.BackgroundColor = Color.FromArgb(15, 35, 38);
        dgvStability.BorderStyle = BorderStyle.None;
        dgvStability.CellBorderStyle = DataGridViewCellBorderStyle.None;
        dgvStability.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
        dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle2.BackColor = Color.FromArgb(15, 35, 38);
        dataGridViewCellStyle2.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
        dataGridViewCellStyle2.ForeColor = Color.FromArgb(230, 230, 230);
        dataGridViewCellStyle2.SelectionBackColor = Color.FromArgb(15, 35, 38);
        dataGridViewCellStyle2.SelectionForeColor = Color.FromArgb(230, 230, 230);
        dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
        dgvStability.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
        dgvStability.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        dgvStability.Columns.AddRange(new DataGridViewColumn[] { colExchangeName, colCombined, colRest, colSocket, colSparkLines, colLastChange });
        dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle3.BackColor = Color.FromArgb(15, 35, 38);
        dataGridViewCellStyle3.Font = new Font("Segoe UI", 9F);
        dataGridViewCellStyle3.ForeColor = Color.FromArgb(230, 230, 230);
        dataGridViewCellStyle3.SelectionBackColor = Color.FromArgb(57, 56, 28);
        dataGridViewCellStyle3.SelectionForeColor = Color.FromArgb(230, 230, 230);
        dataGridViewCellStyle3.WrapMode = DataGridViewTriState.False;
        dgvStability.DefaultCellStyle = dataGridViewCellStyle3;
        dgvStability.Dock = DockStyle.Fill;
        dgvStability.EditMode = DataGridViewEditMode.EditProgrammatically;
        dgvStability.EnableHeadersVisualStyles = false;
        dgvStability.GridColor = Color.LightGray;
        dgvStability.Location = new Point(1, 1);
        dgvStability.MultiSelect = false;
        dgvStability.Name = "dgvStability";
        dgvStability.ReadOnly = true;
        dgvStability.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
        dgvStability.RowHeadersVisible = false;
        dataGridViewCellStyle5.Font = new Font("Segoe UI", 9F);
        dataGridViewCellStyle5.ForeColor = Color.FromArgb(230, 230, 230);
        dataGridViewCellStyle5.SelectionBackColor = Color.FromArgb(57, 56, 28);
        dataGridViewCellStyle5.SelectionForeColor = Color.FromArgb(230, 230, 230);
        dataGridViewCellStyle5.WrapMode = DataGridViewTriState.False;
        dgvStability.RowsDefaultCellStyle = dataGridViewCellStyle5;
        dgvStability.RowTemplate.DefaultCellStyle.BackColor = Color.FromArgb(15, 35, 38);
        dgvStability.RowTemplate.DefaultCellStyle.ForeColor = Color.FromArgb(230, 230, 230);
        dgvStability.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.FromArgb(57, 56, 28);
        dgvStability.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.FromArgb(230, 230, 230);
        dgvStability.RowTemplate.Height = 60;
        dgvStability.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgvStability.ShowCellToolTips = false;
        dgvStability.ShowEditingIcon = false;
        dgvStability.Size = new Size(1105, 814);
        dgvStability.TabIndex = 85;
        // 
        // colExchangeName
        // 
        colExchangeName.DataPropertyName = "ExchangeName";
        dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleRight;
        colExchangeName.DefaultCellStyle = dataGridViewCellStyle4;
        colExchangeName.HeaderText = "Exchange";
        colExchangeName.Name = "colExchangeName";
        colExchangeName.ReadOnly = true;
        // 
        // colCombined
        // 
        colCombined.DataPropertyName = "PublicDataIsStable";
        colCombined.HeaderText = "Overall Public";
        colCombined.DefaultCellStyle = dataGridViewCellStyle4;
        colCombined.Name = "colCombined";
        colCombined.ReadOnly = true;
        colCombined.Width = 100;
        // 
        // colRest
        // 
        colRest.DataPropertyName = "PublicRestDataIsStable";
        dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleRight;
        colRest.DefaultCellStyle = dataGridViewCellStyle6;
        colRest.HeaderText = "Public Rest";
        colRest.Name = "colRest";
        colRest.ReadOnly = true;
        colRest.Width = 100;
        // 
        // colSocket
        // 
        colSocket.DataPropertyName = "PublicSocketDataIsStable";
        dataGridViewCellStyle7.Alignment = DataGridViewContentAlignment.MiddleRight;
        dataGridViewCellStyle7.Padding = new Padding(0, 0, 30, 0);
        colSocket.DefaultCellStyle = dataGridViewCellStyle7;
        colSocket.HeaderText = "Public Socket";
        colSocket.Name = "colSocket";
        colSocket.ReadOnly = true;
        colSocket.Width = 100;
        // 
        // colSparkLines
        // 
        colSparkLines.HeaderText = "Uptime History";
        colSparkLines.Name = "colSparkLines";
        colSparkLines.ReadOnly = true;
        colSparkLines.Width = 175;
        // 
        // colLastChange
        // 
        colLastChange.DataPropertyName = "PublicDataStabilityChangedUTC";
        dataGridViewCellStyle8.Alignment = DataGridViewContentAlignment.MiddleRight;
        dataGridViewCellStyle8.Padding = new Padding(0, 0, 30, 0);
        colLastChange.DefaultCellStyle = dataGridViewCellStyle8;
        colLastChange.HeaderText = "Last Change UTC";
        colLastChange.Name = "colLastChange";
        colLastChange.ReadOnly = true;
        colLastChange.Width = 160;
        // 
        // ucExchangeStability
        // 
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(panel1);
        Controls.Add(pnlHeader);
        Name = "ucExchangeStability";
        Padding = new Padding(8, 0, 4, 0);
        Size = new Size(1119, 836);
        Load += ucExchangeStability_Load;
        pnlHeader.ResumeLayout(false);
        panel1.ResumeLayout(false);
        ((ISupportInitialize)dgvStability).EndInit();
        ResumeLayout(false);
    }
    #endregion
}
