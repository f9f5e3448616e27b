/*
 * Shows the system status nanny's performance metrics as a sortable grid, one row per metric, with
 * a status dot, a sparkline of the metric's history and its last, average, max and min values. The
 * constructor subscribes to the nanny's data and status events, and Dispose drops those
 * subscriptions. Each data update runs MetricsUpdated on the UI thread. It refreshes or adds rows
 * in _blMetricData from the nanny's current Snapshot and History, then restores the scroll
 * position and the selected row. Cell painting draws the dot and sparkline from the same list, and
 * the header label paints the nanny's overall status as a dot.
 */
using MITEVEX.Engine.Nannies;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using Sandwich.CustomControls;
using Sandwich.CustomControls.SortableBindingList;
using Sandwich.ServiceProviders;
using Sandwich.Theming;

namespace Sandwich.Forms.TaskManager.Insights
{
    public partial class ucSystem : UserControl
    {
        private ILogger _logger = WinFormsServiceProvider.Logger;
        /// <summary>
        /// Grid data source. Painting and selection code use its list index as the grid row index,
        /// which holds while the grid is bound to it.
        /// </summary>
        private swSortableBindingList<PerformanceMetricData> _blMetricData = new();
        private SystemStatusNanny _systemStatusNanny = WinFormsServiceProvider.SystemStatusNanny;

        /// <summary>
        /// Scroll position saved before a refresh and reapplied after it; null or -1 means there is
        /// nothing to restore.
        /// </summary>
        private int? _scrollRowIndex;
        private int? _scrollColIndex;
        /// <summary>
        /// Data item of the selected row, kept across refreshes and sorts. It is found again with
        /// IndexOf, so rows must keep the same object across updates.
        /// </summary>
        private PerformanceMetricData? _selectedItem;

        public ucSystem()
        {
            InitializeComponent();
    
            // Only the designer's columns appear, bound through DataPropertyName; this must be set
            // before Load assigns the DataSource.
            dgvMemory.AutoGenerateColumns = false;
            dgvMemory.SetDataGridDoubleBuffered();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            // Both subscriptions are undone in Dispose; without that the nanny would keep calling
            // into a disposed control.
            _systemStatusNanny.SubscribeToDataUpdated(SWSubscribeType.Subscribe, MetricsUpdated);
            _systemStatusNanny.SubscribeToStatusChanged(SWSubscribeType.Subscribe, _systemStatusNanny_StatusChanged);

            // Applying the theme here sets RowTemplate.Height before any rows exist, so rows
            // created on binding get the 45 pixel height.
            SetTheme();
        }

        private async Task _systemStatusNanny_StatusChanged(StatusChangedDTO<NannyStatus> e)
        {
            // Forces PaintlblStatus to redraw the header dot with the nanny's new overall status.
            lblStatus.Invalidate();
        }

        private async void ucSystem_Load(object sender, EventArgs e)
        {
            try
            {
                dgvMemory.DataSource = _blMetricData;
                dgvMemory.CellBorderStyle = DataGridViewCellBorderStyle.None;
                // The argument is only forwarded. MetricsUpdated reads the nanny's current
                // Snapshot, so this fills the grid with whatever the nanny already holds.
                await MetricsUpdated(new SystemPerformanceSnapshot());
                // Sorting fires dgvMemory_Sorted, which reselects the stored item at its new
                // position.
                dgvMemory.Sort(dgvMemory.Columns[Column4.Name], ListSortDirection.Ascending);
            }
            catch (Exception x)
            {
                try
                {
                    await _logger.Error(x, "ucSystem_Load");
                }
                catch (Exception)
                {
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Detaches from the static theme event and the nanny before disposing child
            // components.
            ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            _systemStatusNanny.SubscribeToDataUpdated(SWSubscribeType.UnSubscribe, MetricsUpdated);
            _systemStatusNanny.SubscribeToStatusChanged(SWSubscribeType.UnSubscribe, _systemStatusNanny_StatusChanged);

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                SetTheme();
            }
            catch (Exception x)
            {
                try
                {
                    await _logger.Error(x, "ThemeColors_ThemeChanged");
                }
                catch (Exception)
                {
                }
            }
        }

        private void SetTheme()
        {
            pnlHeader.BackColor = ThemeColors.WFL_TabColor;
            pnlDGV.BackColor = ThemeColors.FTR_SeparatorLineColor;
            this.BackColor = ThemeColors.FRM_BackColor_DMA;
            ThemeDGV.ApplyColorSchemeToDGV(dgvMemory, false);
            dgvMemory.MultiSelect = false;

            foreach (DataGridViewColumn column in dgvMemory.Columns)
            {
                // Only the last four columns match. With eight columns, Count - 5 is 3, so indices
                // 4 to 7 (Last, Average, Max, Min) get right alignment and the two-decimal N2
                // format.
                if (column.Index > dgvMemory.Columns.Count - 5)
                {
                    column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                    column.DefaultCellStyle.Format = "N2";
                }
            }
            dgvMemory.RowTemplate.Height = 45;
            dgvMemory.ColumnHeadersHeight = 30;
            dgvMemory.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
        }

        private async void OnDgvMemoryCellPaint(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                // A negative row index is the header row, which is left to default painting.
                if (e.RowIndex < 0)
                    return;

                if (dgvMemory.Columns[e.ColumnIndex].Name == "colSparkLines")
                {
                    // Paints only the background; the sparkline is drawn on top, and Handled stops
                    // the default text paint.
                    e.PaintBackground(e.ClipBounds, true);

                    // Warning rows also draw the unstable threshold line in the theme's unstable
                    // colour; other statuses draw only the value line in the status colour.
                    if (_blMetricData[e.RowIndex].PerformanceStatus == NannyStatusLevel.Warning)
                    {
                            swSparkLinedgv.PaintSparkLineWithThreshold(e,
                            _blMetricData[e.RowIndex].Values,
                            _blMetricData[e.RowIndex].UnstableThreshold,
                            ThemeColors.OM_Unstable, null, 5, 5, _blMetricData[e.RowIndex].PerformanceStatus.GetStatusColor());
                    }
                    else
                    {
                        swSparkLinedgv.PaintSparkLine(e, _blMetricData[e.RowIndex].Values, null, 5, 5, _blMetricData[e.RowIndex].PerformanceStatus.GetStatusColor());
                    }

                    e.Handled = true;
                    return;
                }

                // Column 0 is colStatus; its text is replaced by a status-coloured dot.
                if (e.ColumnIndex == 0 && sender is DataGridView dataGrid)
                {
                    //selected
                    if (dgvMemory.Rows[e.RowIndex].Cells[e.ColumnIndex].Selected)
                        e.CellStyle.BackColor = dgvMemory.DefaultCellStyle.SelectionBackColor;

                    // Selected cells get the selection back colour first, so the dot sits on the
                    // same highlight as the rest of the row.
                    e.Paint(e.CellBounds, DataGridViewPaintParts.Background);

                    using (Brush brush = new SolidBrush(_blMetricData[e.RowIndex].PerformanceStatus.GetStatusColor()))
                    {
                        e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

                        // Centres the 12 pixel dot; for the 25 pixel wide column, (25 - 12) / 2 is
                        // 6 with integer division.
                        var x = e.CellBounds.Left + (e.CellBounds.Width - 12) / 2;
                        var y = e.CellBounds.Top + (e.CellBounds.Height - 12) / 2;

                        e.Graphics.FillEllipse(brush, x, y, 12, 12);
                        e.Graphics.SmoothingMode = SmoothingMode.Default;
                    }

                    e.Handled = true;
                }
            }
            catch (Exception x)
            {
                try
                {
                    await _logger.Error(x, "OnDgvMemoryCellPaint");
                }
                catch (Exception)
                {
                }
            }
        }

        private async void PaintlblStatus(object sender, PaintEventArgs e)
        {
            try
            {
                Graphics g = e.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;

                Rectangle bounds = new Rectangle(0, 0, lblStatus.Width - 1, lblStatus.Height + 1);

                int circleSize = 12;

                // The dot sits 7 pixels from the left, inside the label's 25 pixel left padding.
                // With a 20 pixel label the bounds height is 21, so the top is (21 - 12) / 2 = 4.
                Rectangle circleBounds = new Rectangle(7, (bounds.Height - circleSize) / 2, circleSize, circleSize);

                Color color = _systemStatusNanny.Status.StatusLevel.GetStatusColor();

                g.FillEllipse(new SolidBrush(color), circleBounds);
                g.SmoothingMode = SmoothingMode.Default;
            }
            catch (Exception x)
            {
                try
                {
                    await _logger.Error(x, "PaintlblStatus");
                }
                catch (Exception)
                {
                }
            }
        }

        private List<decimal?> GetMetricOverTime(string metric)
        {
            List<decimal?> metricData = new List<decimal?>();

            // Walks History in order and keeps values only from snapshots that contain the metric.
            // The list can therefore be shorter than History, can be empty, and may hold null
            // entries.
            foreach (var snapshot in _systemStatusNanny.History)
            {
                decimal? x;
                if (snapshot.Metrics.TryGetValue(metric, out x))
                {
                    metricData.Add(x);
                }
            }

            return metricData;
        }

        private async Task MetricsUpdated(SystemPerformanceSnapshot e)
        {
            try
            {
                // Nanny events can arrive during or after disposal, when touching the grid would
                // fail.
                if (this.Disposing)
                    return;
                if (this.IsDisposed)
                    return;
                if (this.InvokeRequired)
                {
                    // Nanny callbacks can come from another thread; this reruns the method on the
                    // UI thread and returns.
                    this.Invoke(new Action(async () => await MetricsUpdated(e)));
                    return;
                }

                // Saved before the list changes, because updating the bound list can move the
                // scroll position and selection.
                _scrollRowIndex = dgvMemory.FirstDisplayedScrollingRowIndex;
                _scrollColIndex = dgvMemory.FirstDisplayedScrollingColumnIndex;
                StoreDGVSelection();

                _blMetricData.Updating();

                // Rows are matched by metric name, so each metric gets at most one row. Metrics
                // without an entry in Statuses are skipped entirely.
                foreach (var metric in _systemStatusNanny.Snapshot.Metrics.Keys)
                {
                    var index = _blMetricData.ToList().FindIndex(item => item.PerformanceMetric == metric);

                    if (index < 0)
                    {
                        NannyStatusLevel statusLevel;

                        bool hasStatus = _systemStatusNanny.Snapshot.Statuses.TryGetValue(
                             metric,
                             out statusLevel);

                        if (hasStatus)
                        {
                            _blMetricData.Add(new PerformanceMetricData(
                                metric,
                                GetMetricOverTime(metric),
                                DateTime.UtcNow,
                                statusLevel,
                                _systemStatusNanny.Snapshot.UnstableThresholds[metric]
                            ));
                        }
                    }
                    else
                    {
                        NannyStatusLevel statusLevel;

                        bool hasStatus = _systemStatusNanny.Snapshot.Statuses.TryGetValue(
                             metric,
                             out statusLevel);

                        if (hasStatus)
                        {
                            // A new PerformanceMetricData computes the derived values, which are
                            // then copied into the existing row object. Replacing the object would
                            // break the reference that _selectedItem and IndexOf rely on.
                            var d = new PerformanceMetricData(
                                metric, GetMetricOverTime(metric),
                                DateTime.UtcNow,
                                statusLevel,
                                _systemStatusNanny.Snapshot.UnstableThresholds[metric]);

                            _blMetricData[index].AvgValue = d.AvgValue;
                            _blMetricData[index].TimeReceived = d.TimeReceived;
                            _blMetricData[index].Values = d.Values;
                            _blMetricData[index].UsageValue = d.UsageValue;
                            _blMetricData[index].MaxValue = d.MaxValue;
                            _blMetricData[index].MinValue = d.MinValue;
                            _blMetricData[index].LastValue = d.LastValue;
                            _blMetricData[index].PerformanceStatus = d.PerformanceStatus;
                        }
                    }
                }

                _blMetricData.Updated();

                dgvMemory.Invalidate();

                // Lifted comparisons are false for null, and FirstDisplayedScrollingRowIndex is -1
                // when there are no rows, so either case skips the restore.
                if (_scrollRowIndex >= 0 && _scrollRowIndex < dgvMemory.Rows.Count && _scrollRowIndex != null)
                    dgvMemory.FirstDisplayedScrollingRowIndex = _scrollRowIndex.Value;

                if (_scrollColIndex >= 0 && _scrollColIndex < dgvMemory.Columns.Count && _scrollColIndex != null)
                    dgvMemory.FirstDisplayedScrollingColumnIndex = _scrollColIndex.Value;

                RestoreDGVSelection();
            }
            catch (Exception x)
            {
                await _logger.Error(x, "MetricsUpdated");
            }
        }

        private void StoreDGVSelection()
        {
            // When nothing is selected, the previously stored item is kept.
            if (dgvMemory.SelectedRows.Count > 0)
                _selectedItem = (PerformanceMetricData)dgvMemory.SelectedRows[0].DataBoundItem;
        }

        private void RestoreDGVSelection()
        {
            var index = _blMetricData.IndexOf(_selectedItem!);
            // If the stored item is no longer in the list, the grid is left with no selected row.
            dgvMemory.ClearSelection();

            if(index > -1)
                dgvMemory.Rows[index].Selected = true;
        }

        private void dgvMemory_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Records the selected row's item so later refreshes and sorts can reselect it.
            if (dgvMemory.SelectedRows.Count > 0)
                _selectedItem = (PerformanceMetricData)dgvMemory.SelectedRows[0].DataBoundItem;
        }

        private void dgvMemory_Sorted(object? sender, EventArgs e)
        {
            // Sorting reorders the list, so the stored item's new list index is its new row index.
            var index = _blMetricData.IndexOf(_selectedItem!);
           
            dgvMemory.ClearSelection();

            if (index > -1)
                dgvMemory.Rows[index].Selected = true;
        }
    }
}
