/*
 * Shows buffer statuses in two grids: every buffer, and an alert grid holding the same objects
 * whose Length is at least 501. The constructor subscribes DisplayBuffersUpdated to the nanny's
 * data updates. Each update reconciles the bound lists by buffer Id through a lookup dictionary:
 * known rows are updated in place, new ones are added and vanished ones are removed, with the
 * all-buffers scroll position and selected item saved before and restored after. Load binds the
 * lists, sorts both grids by Length descending, and shows the DiscardWork checkbox only to users
 * holding the permission. Painting draws a status dot in column 0 and colours the Length text,
 * both through GetColor.
 */
using Sandwich.CustomControls.SortableBindingList;
using Sandwich.Forms.TaskManager.Nannies;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Engine.Nannies;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.UtilitiesModels;
using MITEVEX.Utilities.Buffers;

namespace Sandwich.Forms.TaskManager.Insights
{
    public partial class ucBuffers : UserControl
    {
        /// <summary>
        /// Bound to dgvAllBuffers in Load; holds one DisplayBufferStatus per buffer Id.
        /// </summary>
        private swSortableBindingList<DisplayBufferStatus> _allBufferStatuses = new();
        /// <summary>
        /// Holds the same instances as _allBufferStatuses, never copies, so an in-place Update on
        /// one object shows in both grids.
        /// </summary>
        private swSortableBindingList<DisplayBufferStatus> _alertBufferStatuses = new();
        /// <summary>
        /// Must stay in step with _allBufferStatuses: an Id left here after its object left the
        /// list would be updated on return but never re-added to the grid.
        /// </summary>
        private Dictionary<Guid, DisplayBufferStatus> _bufferStatusLookup = [];
        private BuffersNanny _buffersNanny = WinFormsServiceProvider.BuffersNanny;
        private BufferManager _bufferManager = WinFormsServiceProvider.BufferManager;



        //used for the all buffers list only
        private int? _scrollRowIndex;
        private int? _scrollColIndex;
        /// <summary>
        /// Kept as an object reference rather than a row index, so the same buffer can be
        /// reselected after rows are rebuilt or re-sorted.
        /// </summary>
        private DisplayBufferStatus? _selectedItem;

        public ucBuffers()
        {
            InitializeComponent();
                    
            // Only the designer columns, bound by DataPropertyName, are shown; this must be set
            // before Load assigns the DataSource.
            dgvAllBuffers.AutoGenerateColumns = false;
            dgvAlertBuffers.AutoGenerateColumns = false;
            // Stays hidden unless Load finds the discard-work permission.
            dgvAllBuffers.Columns["DiscardWork"].Visible = false;

            SetTheme();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            Utils.SetDataGridDoubleBuffered(dgvAllBuffers);
            Utils.SetDataGridDoubleBuffered(dgvAlertBuffers);

            // The handler checks InvokeRequired itself; this subscription is undone in Dispose.
            _buffersNanny.SubscribeToDataUpdated(SWSubscribeType.Subscribe, DisplayBuffersUpdated);
            //This sets the red/green light to the middle of the columns            
            dgvAllBuffers.CellPainting += dgv_CellPainting;
            dgvAlertBuffers.CellPainting += dgv_CellPainting;
            // Formatting colours the Length column text by status light.
            dgvAllBuffers.CellFormatting += dgv_CellFormatting;
            dgvAlertBuffers.CellFormatting += dgv_CellFormatting;
        }

        private async void ucBuffers_Load(object sender, EventArgs e)
        {
            try
            {
                dgvAllBuffers.DataSource = _allBufferStatuses;
                dgvAlertBuffers.DataSource = _alertBufferStatuses;

                // The grid is made editable, then every column except DiscardWork is locked again,
                // so the checkbox is the only editable cell. This overrides the designer's
                // ReadOnly on DiscardWork.
                dgvAllBuffers.ReadOnly = false;
                foreach (DataGridViewColumn col in dgvAllBuffers.Columns)
                {
                    if (col.Name != "DiscardWork")
                        col.ReadOnly = true;
                    else
                        col.ReadOnly = false;
                }

                if (WinFormsServiceProvider.CredentialsManager.SignedInUser.Permissions.Contains(MITEVEX.WebService.Models.Permission.CanChangeBufferDiscardWork))
                {
                    dgvAllBuffers.Columns["DiscardWork"].Visible = true;
                }

                // Raises Sorted, which reapplies _selectedItem at its new position.
                dgvAllBuffers.Sort(dgvAllBuffers.Columns["Length"], System.ComponentModel.ListSortDirection.Descending);

                if (dgvAlertBuffers.Columns.Contains("Length"))
                {
                    dgvAlertBuffers.Sort(dgvAlertBuffers.Columns["Length"], System.ComponentModel.ListSortDirection.Descending);
                }
            }
            catch (Exception ex)
            {
                // The nested try keeps a logging failure from escaping this async void handler.
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ucBuffers_Load)); }
                catch (Exception) { }
            }
        }

    
        private async void dgv_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                DataGridView? dgv = sender as DataGridView;

                if (dgv != null)
                {
                    if (e.RowIndex < 0) return; // Header row

                    // Matched by header text, which is "Length" in both grids even though the
                    // column Names differ.
                    if (dgv.Columns[e.ColumnIndex].HeaderText != "Length") return;

                    if (dgv.Rows[e.RowIndex].DataBoundItem is not DisplayBufferStatus item) return;

                    DataGridViewCell cell = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    // Setting the selection colour too keeps the status colour while the row is
                    // selected, e.g. an Unstable buffer's length stays OM_Unstable.
                    cell.Style.ForeColor = cell.Style.SelectionForeColor = GetColor(item.BufferStatusLight);
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(dgv_CellFormatting)); }
                catch (Exception) { }
            }
        }


        private async void dgvAllBuffers_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            try
            {
                // A checkbox edit otherwise stays uncommitted until the cell loses focus;
                // committing here makes CellValueChanged fire on the click itself.
                if (dgvAllBuffers.IsCurrentCellDirty)
                {
                    // Commit the change immediately
                    dgvAllBuffers.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(dgvAllBuffers_CurrentCellDirtyStateChanged)); }
                catch (Exception) { }
            }
        }
        private async void dgvAllBuffers_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (dgvAllBuffers.Columns[e.ColumnIndex].Name == "DiscardWork")
                {
                    // The buffer is sent to the manager by the text of the NameBuffers cell, not
                    // by its Id; the checkbox value is cast straight to bool.
                    DataGridViewCheckBoxCell checkBoxCell = (DataGridViewCheckBoxCell)dgvAllBuffers.Rows[e.RowIndex].Cells["DiscardWork"];
                    DataGridViewTextBoxCell nameCell = (DataGridViewTextBoxCell)dgvAllBuffers.Rows[e.RowIndex].Cells["NameBuffers"];

                    await _bufferManager.SetBufferDiscardWork(nameCell.Value.ToString(), (bool)checkBoxCell.Value);
                    dgvAllBuffers.Invalidate();
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(dgvAllBuffers_CellValueChanged)); }
                catch (Exception) { }
            }
        }

        private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try { SetTheme(); }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ThemeColors_ThemeChanged)); }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Runs once from the constructor and again on every theme change; it also sets both header
        /// heights to 30 over the designer values.
        /// </summary>
        private void SetTheme()
        {
            ThemeDGV.ApplyColorSchemeToDGV(dgvAllBuffers, false);
            ThemeDGV.ApplyColorSchemeToDGV(dgvAlertBuffers, false);
            dgvAlertBuffers.MultiSelect = false;
            dgvAllBuffers.MultiSelect = false;
            pnlBlueFrame.BackColor = ThemeColors.FTR_SeparatorLineColor;
            this.BackColor = ThemeColors.FRM_BackColor_DMA;
            pnlAlertsHeader.BackColor = ThemeColors.DGV_BackColor;
            pnlAllHeader.BackColor = ThemeColors.DGV_BackColor;
            pnlBuffersHeader.BackColor = ThemeColors.WFL_TabColor;
            dgvAllBuffers.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            dgvAlertBuffers.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            splitContainer1.BackColor = ThemeColors.FRM_BackColor_DMA;
            dgvAllBuffers.ColumnHeadersHeight = 30;
            dgvAlertBuffers.ColumnHeadersHeight = 30;
            dgvAllBuffers.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
            dgvAlertBuffers.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
        }

        private async void dgv_CellPainting(object? sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                // Only Custom paint for specified column and rows
                if (e.ColumnIndex == 0 && e.RowIndex > -1)
                {
                    DataGridView? dgv = sender as DataGridView;
                    if (dgv != null)
                    {
                        if (dgv.Rows[e.RowIndex].DataBoundItem is not DisplayBufferStatus item) return;

                        // Handle selection highlight
                        if (dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Selected)
                        {
                            // The background is painted by hand below, so the selection colour
                            // must be placed in CellStyle before Paint.
                            e.CellStyle.BackColor = dgv.DefaultCellStyle.SelectionBackColor;
                        }

                        // Only background and border are drawn, so the enum text bound to this
                        // cell never appears.
                        e.Paint(e.CellBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border);

                        using (Brush brush = new SolidBrush(GetColor(item.BufferStatusLight)))
                        {
                            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                            // Centres a 12px dot: a 25 wide, 25 high cell gives (25 - 12) / 2 = 6
                            // in integer arithmetic, so the dot starts 6px in on each axis.
                            float x = e.CellBounds.Left + (e.CellBounds.Width - 12) / 2;
                            float y = e.CellBounds.Top + (e.CellBounds.Height - 12) / 2;

                            // Draw circle
                            e.Graphics.FillEllipse(brush, x, y, 12, 12);

                            // Restore smoothing
                            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
                        }

                        // Stops the grid from painting the cell again over the dot.
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error(ex, nameof(dgv_CellPainting)); } catch (Exception) { }
            }
        }

        private async void lblBuffersStatus_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Graphics g = e.Graphics;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                Rectangle rect = new(0, 0, lblBuffersStatus.Width - 1, lblBuffersStatus.Height + 1);
                int dotSize = 12;
                // The label is 20 high, so rect is 21 high and the dot sits at y = (21 - 12) / 2 =
                // 4, x = 7 inside the 25px left padding.
                Rectangle widgetLightRect = new(7, (rect.Height - dotSize) / 2, dotSize, dotSize); // Position dot on left, inside border

                // Uses the nanny's overall status, not any single buffer's light.
                var statusColor = _buffersNanny.Status.StatusLevel.GetStatusColor();
                g.FillEllipse(new SolidBrush(statusColor), widgetLightRect);

                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error(ex, nameof(lblBuffersStatus_Paint)); } catch (Exception) { }
            }

        }
        /// <summary>
        /// Any status other than the three listed falls through to the loading colour.
        /// </summary>
        private System.Drawing.Color GetColor(OnlineStatus BufferStatusLight)
        {
            switch (BufferStatusLight)
            {
                case OnlineStatus.Online:
                    return ThemeColors.OM_Online;
                case OnlineStatus.Unstable:
                    return ThemeColors.OM_Unstable;
                case OnlineStatus.Offline:
                    return ThemeColors.OM_Offline;
                default:
                    return ThemeColors.OM_Loading;
            }
        }

        private async Task DisplayBuffersUpdated(BufferSnapshots e)
        {
            try
            {
                if (InvokeRequired)
                {
                    // Re-enters on the UI thread; because the lambda is async, Invoke returns at
                    // its first await and the call is not awaited.
                    this.Invoke(new Action(async () =>
                    {
                        await DisplayBuffersUpdated(e);
                    }));
                    return;
                }

                // Captured before any list change, since adding and removing rows can move the
                // scroll position.
                _scrollRowIndex = dgvAllBuffers.FirstDisplayedScrollingRowIndex;
                _scrollColIndex = dgvAllBuffers.FirstDisplayedScrollingColumnIndex;

                StoreDGVSelection();

                // Statuses are read from the nanny's current Snapshot; the argument e is only
                // passed through on re-invocation.
                var bufferStatusLightValues = new List<BufferStatus>(_buffersNanny.Snapshot.BufferStatuses);
                // Starts with every shown object; each one matched below is struck off, leaving
                // those whose Id is absent from the snapshot.
                var statusesToRemove = new List<DisplayBufferStatus>(_allBufferStatuses.ToList());

                dgvAlertBuffers.Invalidate();

                // Every change to _allBufferStatuses between here and Updated() is made as one
                // batch.
                _allBufferStatuses.Updating();
                foreach (var status in bufferStatusLightValues)
                {
                    // A known Id updates the existing object so its row and any alert-grid row
                    // keep their identity; an unknown Id gets a new object added to both list and
                    // lookup.
                    if (_bufferStatusLookup.TryGetValue(status.Id, out var existingStatus))
                    {
                        existingStatus.Update(status);
                        statusesToRemove.Remove(existingStatus);
                    }
                    else
                    {
                        var newStatus = new DisplayBufferStatus(status);
                        _allBufferStatuses.Add(newStatus);
                        _bufferStatusLookup.Add(status.Id, newStatus);
                    }
                }

                foreach (var statusToRemove in statusesToRemove)
                {
                    _allBufferStatuses.Remove(statusToRemove);
                    _alertBufferStatuses.Remove(statusToRemove);

                    if (_bufferStatusLookup.ContainsKey(statusToRemove.Id))
                    {
                        _bufferStatusLookup.Remove(statusToRemove.Id);
                    }
                }

                // The alert threshold: a Length of 500 drops or keeps a buffer out of the alert
                // grid, 501 puts it in; the Contains check prevents a second copy on later
                // updates.
                foreach (var status in _allBufferStatuses)
                {
                    if (status.Length < 501)
                    {
                        _alertBufferStatuses.Remove(status);
                    }
                    else
                    {
                        if (!_alertBufferStatuses.Contains(status))
                        {
                            _alertBufferStatuses.Add(status);
                        }
                    }
                }

                _allBufferStatuses.Updated();


                // A null or out-of-range index is skipped, e.g. a saved row 40 when only 30 rows
                // remain.
                if (_scrollRowIndex >= 0 && _scrollRowIndex < dgvAllBuffers.Rows.Count)
                    dgvAllBuffers.FirstDisplayedScrollingRowIndex = _scrollRowIndex.Value;

                if (_scrollColIndex >= 0 && _scrollColIndex < dgvAllBuffers.Columns.Count)
                    dgvAllBuffers.FirstDisplayedScrollingColumnIndex = _scrollColIndex.Value;

                RestoreDGVSelection();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(DisplayBuffersUpdated));
            }
        }

        /// <summary>
        /// With nothing selected, the previous _selectedItem is kept.
        /// </summary>
        private void StoreDGVSelection()
        {
            if (dgvAllBuffers.SelectedRows.Count > 0)
            {
                _selectedItem = (DisplayBufferStatus)dgvAllBuffers.SelectedRows[0].DataBoundItem;
            }
        }

        private void RestoreDGVSelection()
        {
            // The list index is used as the grid row index; a removed or null item gives -1 and
            // leaves the grid with no selection.
            var bindingSourceIndex = _allBufferStatuses.IndexOf(_selectedItem);
            dgvAllBuffers.ClearSelection();

            if (bindingSourceIndex > -1)
            {
                dgvAllBuffers.Rows[bindingSourceIndex].Selected = true;
            }
        }

        /// <summary>
        /// Records whichever row is selected when a cell is pressed, so later updates and sorts
        /// reselect it.
        /// </summary>
        private void dgvAllBuffers_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (dgvAllBuffers.SelectedRows.Count > 0)
            {
                _selectedItem = (DisplayBufferStatus)dgvAllBuffers.SelectedRows[0].DataBoundItem;
            }
        }

        /// <summary>
        /// Sorting reorders the rows, so the remembered object is looked up again and reselected at
        /// its new index.
        /// </summary>
        private void dgvAllBuffers_Sorted(object sender, EventArgs e)
        {
            var bindingSourceIndex = _allBufferStatuses.IndexOf(_selectedItem);
            dgvAllBuffers.ClearSelection();

            if (bindingSourceIndex > -1)
            {
                dgvAllBuffers.Rows[bindingSourceIndex].Selected = true;
            }
        }


        /// <summary>
        /// ThemeChanged is a static event and the nanny holds the update handler, so both are
        /// detached before disposal to stop calls into a disposed control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            _buffersNanny.SubscribeToDataUpdated(SWSubscribeType.UnSubscribe, DisplayBuffersUpdated);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
