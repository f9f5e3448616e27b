/*
 * Shows one row per time source together with a sync panel that follows the time-sync nanny's
 * status. The constructor fills a sortable binding list from recent nanny history, merging entries
 * by Source, and subscribes to the nanny's data and status events. The Load handler binds that
 * list to the grid, sorts it by Source and runs both refresh handlers once. Each data update
 * merges the nanny's current snapshot into the same list, with the selected row saved before the
 * merge and restored after it. Custom painting draws a status dot in the blank-header column and a
 * sparkline of each row's deltas.
 */
using Sandwich.CustomControls.SortableBindingList;
using Sandwich.Theming;
using MITEVEX.Engine.Nannies;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.UtilitiesModels;
using MITEVEX.Utilities;

namespace Sandwich.Forms.TaskManager.Insights
{
    public partial class ucTimeSync : UserControl
    {
        /// <summary>
        /// Taken from the service provider when the control is constructed; the catch blocks below
        /// mostly read the provider's Logger again instead of this field.
        /// </summary>
        private MITEVEX.Models.Interfaces.ILogger _logger = ServiceProviders.WinFormsServiceProvider.Logger;


        /// <summary>
        /// The one list bound to the grid; it holds at most one entry per Source, because every
        /// merge looks up an existing entry before adding a new one.
        /// </summary>
        private swSortableBindingList<DisplayTimeData> _allDisplayObjects = new swSortableBindingList<DisplayTimeData>();
        /// <summary>
        /// The row the user last selected. It is stored by StoreDGVSelection and CellMouseDown, and
        /// is null until a row has been selected.
        /// </summary>
        private DisplayTimeData _selectedItem;


        private TimeSyncNanny _timeSyncNanny = ServiceProviders.WinFormsServiceProvider.TimeSyncNanny;
        private InternetHealthNanny _internetHealthNanny = ServiceProviders.WinFormsServiceProvider.InternetHealthNanny;

        /// <summary>
        /// Matches SparklineCol's position in the designer's column AddRange (status light 0,
        /// Source 1, ServerTimeUTC 2, sparkline 3), so the two must be changed together.
        /// </summary>
        private const int SPARKLINE_COL = 3;

        public ucTimeSync()
        {
            InitializeComponent();
            Utils.SetDataGridDoubleBuffered(dgvTimeSync);
            // With auto-generation off, only the designer's columns appear, and each one binds
            // through its DataPropertyName.
            dgvTimeSync.AutoGenerateColumns = false;
            SetTheme();

            // Unsubscribed in Dispose.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            // Removed again in Dispose, so the nanny's handler list does not keep this control alive.
            _timeSyncNanny.SubscribeToDataUpdated(MITEVEX.Models.EngineModels.SWSubscribeType.Subscribe, TimeSyncDisplayUpdated);
            _timeSyncNanny.SubscribeToStatusChanged(MITEVEX.Models.EngineModels.SWSubscribeType.Subscribe, SyncButtonUpdated);

            // Attached here rather than in the designer; it draws the sparkline cells and the
            // status-dot cells.
            dgvTimeSync.CellPainting += dgv_CellPainting;


            List<TimeDataDTO> one = new List<TimeDataDTO>();

            // The last 20 history snapshots are flattened into one list, so a source can appear
            // several times.
            foreach (var each in _timeSyncNanny.History.TakeLast(20).ToList())
            {
                one.AddRange(each.TimeDataObjects);
            }


            // The first entry for a source creates its row, and later entries update that row. For
            // example, if two snapshots both hold source A, one row is built from the first and
            // then updated with the second.
            foreach (var datum in one)
            {
                var hit = _allDisplayObjects.Where(x => x.Source == datum.Source).FirstOrDefault();
                if (hit == null)
                {
                    var newVal = new DisplayTimeData(datum);
                    _allDisplayObjects.Add(newVal);

                }
                else
                {
                    hit.Update(datum);
                }
            }






        }
        /// <summary>
        /// async void, so every failure is caught here; logging sits in its own try so a logging
        /// error cannot escape the handler.
        /// </summary>
        private async void ucTimeSync_Load(object sender, EventArgs e)
        {
            try
            {

                // The DTO is built only as an argument; SyncButtonUpdated reads
                // _timeSyncNanny.Status directly.
                await SyncButtonUpdated(new StatusChangedDTO<NannyStatus>(new NannyStatus(NannyStatusLevel.Unknown, SWDateTime.UTCNow), _timeSyncNanny.Status));

                dgvTimeSync.DataSource = _allDisplayObjects;
                // The list is bound and sorted here, after construction has filled it.
                dgvTimeSync.Sort(dgvTimeSync.Columns["Source"], System.ComponentModel.ListSortDirection.Ascending);
                // The empty snapshot is only a placeholder, because TimeSyncDisplayUpdated merges
                // _timeSyncNanny.Snapshot and ignores its argument.
                await TimeSyncDisplayUpdated(new TimeDataSnapshot(new List<TimeDataDTO>()));
            }
            catch (Exception ex)
            {
                try { await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "ucTimeSync_Load"); }
                catch (Exception) { }
            }
        }



        private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                SetTheme();
            }
            catch (Exception ex)
            {
                try { await _logger.Error(ex, "ThemeColors_ThemeChanged"); }
                catch (Exception) { }
            }
        }


        private void SetTheme()
        {
            panel2.BackColor = ThemeColors.FTR_SeparatorLineColor;


            ThemeDGV.ApplyColorSchemeToDGV(dgvTimeSync, false);
            // Set again after the scheme call, so at most one row is selected; StoreDGVSelection
            // reads only SelectedRows[0].
            dgvTimeSync.MultiSelect = false;


            this.BackColor = ThemeColors.FRM_BackColor_DMA;
            pnlSyncNow.BackColor = ThemeColors.DGV_BackColor;
            pnlHeader.BackColor = ThemeColors.WFL_TabColor;
            splitContainer1.BackColor = ThemeColors.FRM_BackColor_DMA;

            // These values override the designer's row height of 30 and header height of 12, and
            // are applied again on every theme change.
            dgvTimeSync.RowTemplate.Height = 45;
            dgvTimeSync.ColumnHeadersHeight = 30;
            dgvTimeSync.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
        }


        /// <summary>
        /// Columns are recognised by header text, so renaming "Sparkline" or giving the status
        /// column a header changes which cells get this painting.
        /// </summary>
        private async void dgv_CellPainting(object? sender, DataGridViewCellPaintingEventArgs e)
        {
            int thresh = 2000;
            try
            {

                // A negative row index is a header row, which keeps the default painting.
                if (e.RowIndex < 0)
                {
                    return;
                }

                if (dgvTimeSync.Columns[e.ColumnIndex].HeaderText == "Sparkline")
                {
                    e.PaintBackground(e.ClipBounds, true);

                    // Rows with Unknown status use the threshold painter with thresh; all other
                    // rows get a plain sparkline in their status colour.
                    if (_allDisplayObjects[e.RowIndex].TimeDataStatusLight == NannyStatusLevel.Unknown)
                    {
                        CustomControls.swSparkLinedgv.PaintSparkLineWithThreshold(e, _allDisplayObjects[e.RowIndex].Deltas.ToList(), thresh, ThemeColors.OM_Unstable, null, 5, 5,
                        _allDisplayObjects[e.RowIndex].TimeDataStatusLight.GetStatusColor());
                    }
                    else
                    {
                        CustomControls.swSparkLinedgv.PaintSparkLine(e, _allDisplayObjects[e.RowIndex].Deltas.ToList(),
                        null, 5, 5, _allDisplayObjects[e.RowIndex].TimeDataStatusLight.GetStatusColor());
                    }
                    // Handled stops the grid from drawing the cell's default content over the
                    // sparkline.
                    e.Handled = true;
                    return;
                }

                // Only the blank-header status-light column reaches the dot drawing below.
                if (dgvTimeSync.Columns[e.ColumnIndex].HeaderText != "")
                {
                    return;
                }

                if (dgvTimeSync.Rows[e.RowIndex].DataBoundItem is not DisplayTimeData)
                {
                    return;
                }

                if (sender is DataGridView dataGridView)
                {
                    if (dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Selected)
                    {
                        // The background is painted by hand, so the selection colour has to be
                        // copied into the cell style first.
                        e.CellStyle.BackColor = dataGridView.DefaultCellStyle.SelectionBackColor;
                    }
                    e.Paint(e.CellBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border);

                    using (Brush brush = new SolidBrush(_allDisplayObjects[e.RowIndex].TimeDataStatusLight.GetStatusColor()))
                    {
                        e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                        // Centres a 12-pixel dot. With the designer's 25-pixel column, (25 - 12) /
                        // 2 gives 6 in integer division, so x is Left + 6. With the 45-pixel row
                        // height from SetTheme, y is Top + 16.
                        float x = (float)(e.CellBounds.Left + (e.CellBounds.Width - 12) / 2);
                        float y = (float)(e.CellBounds.Top + (e.CellBounds.Height - 12) / 2);
                        e.Graphics.FillEllipse(brush, x, y, 12, 12);
                        e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
                    }
                    e.Handled = true;



                }
            }
            catch (Exception ex)
            {
                try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, "dgv_CellPainting"); }
                catch (Exception) { }
            }

        }




        private void lblStatus_Paint(object sender, PaintEventArgs e)
        {
            var graphic = e.Graphics;
            graphic.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            // The dot is drawn in the left padding of 25 set in the designer. With a 20-pixel
            // label, rect is 21 high, so the dot's top is (21 - 12) / 2 = 4.
            Rectangle rect = new Rectangle(0, 0, lblStatus.Width - 1, lblStatus.Height + 1);

            // Define the position and size of the Ellipse
            int size = 12; // Diameter of the ellipse
            Rectangle ellipseRect = new Rectangle(7, (rect.Height - size) / 2, size, size); // (x, y, width, height)

            Color ellipseColor = _timeSyncNanny.Status.StatusLevel.GetStatusColor();

            // Create a brush to fill the ellipse
            graphic.FillEllipse(new SolidBrush(ellipseColor), ellipseRect);

            graphic.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
        }


        /// <summary>
        /// Handler for the nanny's data updates, which can come from another thread.
        /// </summary>
        private async Task TimeSyncDisplayUpdated(TimeDataSnapshot e)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    // Calls back on the UI thread. The async lambda runs as an Action, so Invoke
                    // returns at its first await rather than when the update finishes.
                    Invoke(new Action(async () => { await TimeSyncDisplayUpdated(e); }));
                    return;
                }

                StoreDGVSelection();



                // Copies the snapshot's items into a separate list before the merge loop runs over
                // them.
                var newSnapshot = new List<TimeDataDTO>(_timeSyncNanny.Snapshot.TimeDataObjects);

                foreach (var tdo in newSnapshot)
                {
                    var hit = _allDisplayObjects.Where(x => x.Source == tdo.Source).FirstOrDefault();
                    if (hit != null)
                    {
                        hit.Update(tdo);
                    }
                    else
                    {
                        var newVal = new DisplayTimeData(tdo);
                        _allDisplayObjects.Add(newVal);
                    }
                }

                // While the connection is unstable, the rows are merged and then cleared, so the
                // grid is empty; a later update rebuilds it from the snapshot.
                if (_internetHealthNanny.Status.OnlineStatus == OnlineStatus.Unstable)
                {
                    _allDisplayObjects.Clear();
                }


                RestoreDGVSelection();
                // The sparkline column has no data property, so a change in a row's deltas would
                // not repaint it without this call.
                dgvTimeSync.InvalidateColumn(SPARKLINE_COL);
            }
            catch (Exception ex)
            {
                await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, "TimeSyncDisplayUpdated");
            }
        }


        private void StoreDGVSelection()
        {
            if (dgvTimeSync.SelectedRows.Count > 0)
            {
                // Only the first selected row is kept, which matches the single-selection grid.
                _selectedItem = (DisplayTimeData)dgvTimeSync.SelectedRows[0].DataBoundItem;

            }
        }

        private void RestoreDGVSelection()
        {
            // Reselects by object rather than by position. If the item is gone, for example after
            // the Clear above, IndexOf gives -1 and no row is selected.
            var indexOfItem = _allDisplayObjects.IndexOf(_selectedItem);
            dgvTimeSync.ClearSelection();

            if (indexOfItem > -1 && indexOfItem < dgvTimeSync.Rows.Count)
            {
                dgvTimeSync.Rows[indexOfItem].Selected = true;
            }
        }

        private void dgvTimeSync_CellMouseDown(object? sender, DataGridViewCellMouseEventArgs e)
        {
            if (dgvTimeSync.SelectedRows.Count > 0)
            {
                // Keeps _selectedItem up to date between data updates, so a later sort or refresh
                // reselects the latest row.
                _selectedItem = (DisplayTimeData)dgvTimeSync.SelectedRows[0].DataBoundItem;
            }
        }

        private void dgvTimeSync_Sorted(object? sender, EventArgs e)
        {
            // The index found in the bound list is used as a row index, which relies on the rows
            // following the bound list's order after the sort.
            var indexOfItem = _allDisplayObjects.IndexOf(_selectedItem);
            dgvTimeSync.ClearSelection();

            if (indexOfItem > -1 && indexOfItem < dgvTimeSync.Rows.Count)
            {
                dgvTimeSync.Rows[indexOfItem].Selected = true;
            }
        }

        private void dgvTimeSync_CellFormatting(object? sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (e.RowIndex < 0)
                {
                    return;
                }


                // Only the "Delta (ms)" column is recoloured; the test is on header text, like the
                // painting code.
                if (dgvTimeSync.Columns[e.ColumnIndex].HeaderText != "Delta (ms)")
                {
                    return;
                }

                DisplayTimeData? thisItem = dgvTimeSync.Rows[e.RowIndex].DataBoundItem as DisplayTimeData;
                if (thisItem == null)
                {
                    return;
                }
                var cell = dgvTimeSync.Rows[e.RowIndex].Cells[e.ColumnIndex];
                // The selection forecolour is set too, so the delta keeps its status colour in a
                // selected row instead of the default light grey.
                cell.Style.ForeColor = cell.Style.SelectionForeColor = thisItem.TimeDataStatusLight.GetStatusColor();
            }
            catch (Exception ex)
            {
                ServiceProviders.WinFormsServiceProvider.Logger?.Error_UI(ex, "dgvTimeSync_CellFormatting");
            }
        }


        /// <summary>
        /// Sets the labels and button from _timeSyncNanny.Status, not from e. Any level other than
        /// Warning, Good or Unknown leaves them as they are.
        /// </summary>
        private async Task SyncButtonUpdated(StatusChangedDTO<NannyStatus> e)
        {
            try
            {
                // Runs before the thread check, so the header dot is repainted from the nanny's
                // current status.
                lblStatus.Invalidate();

                if (this.InvokeRequired)
                {
                    Invoke(new Action(async () => { await SyncButtonUpdated(e); }));
                    return;
                }

                if (_timeSyncNanny.Status.StatusLevel == NannyStatusLevel.Warning)
                {
                    // A Warning with an unstable connection disables syncing, because the time
                    // difference comes from the network.
                    if (_internetHealthNanny.Status.OnlineStatus == OnlineStatus.Unstable)
                    {
                        lblSyncStatus.Text = "Network offline";
                        lblText.Text = "PC time out of synced status at: " + DateTime.UtcNow.ToString("g");
                        btnSync.Enabled = false;
                        btnSync.Text = "Unavailable";
                        pnlSyncNow.Invalidate();
                    }
                    else
                    {
                        lblSyncStatus.Text = "Out of Sync";
                        lblText.Text = "PC time out of synced status at: " + DateTime.UtcNow.ToString("g");
                        btnSync.Enabled = true;
                        btnSync.Text = "Sync Now";
                    }
                }
                else if (_timeSyncNanny.Status.StatusLevel == NannyStatusLevel.Good || _timeSyncNanny.Status.StatusLevel == NannyStatusLevel.Unknown)
                {
                    lblSyncStatus.Text = "Synced";
                    // Unknown shows as synced as well, so the button stays disabled until a
                    // Warning.
                    lblText.Text = "PC time in synced status at: " + DateTime.UtcNow.ToString("g");
                    btnSync.Enabled = false;
                    btnSync.Text = "Synced";
                }



            }
            catch (Exception ex)
            {
                await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "SyncButtonUpdated");
            }
        }

        private async void btnSync_Click(object sender, EventArgs e)
        {
            try
            {
                lblSyncStatus.Text = "Syncing";
                lblText.Text = "PC time out of synced status at: " + DateTime.UtcNow.ToString("g");
                btnSync.Enabled = false;
                btnSync.Text = "Syncing Now";
                // Applies the nanny's current time difference to the PC clock, then refreshes the
                // panel from whatever status the nanny reports.
                TimeHelper.SetPCDateTimeUsingDiff(_timeSyncNanny.SyncTimeDifference);
                await SyncButtonUpdated(new StatusChangedDTO<NannyStatus>(new NannyStatus(NannyStatusLevel.Good, SWDateTime.UTCNow), _timeSyncNanny.Status));

            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "btnSync_Click");

                }
                catch (Exception) { }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The handlers are removed before the components are released.
            ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            // Both handlers are removed, so the nanny neither keeps this control reachable nor
            // calls into it after disposal.
            _timeSyncNanny.SubscribeToDataUpdated(MITEVEX.Models.EngineModels.SWSubscribeType.UnSubscribe, TimeSyncDisplayUpdated);
            _timeSyncNanny.SubscribeToStatusChanged(MITEVEX.Models.EngineModels.SWSubscribeType.UnSubscribe, SyncButtonUpdated);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
