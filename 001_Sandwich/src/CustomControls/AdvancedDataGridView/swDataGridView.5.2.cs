/*
 * Reacts to display-setting changes and user input on a grouped, sortable grid. Setting changes
 * reapply row heights, header heights and colors to the grid, its row template and each column
 * header. Clicks, key presses and header drag-and-drop can toggle group collapse, change sort
 * order, reorder columns or show context menus. Most of these paths end by building a
 * DgvUpdateInformation and awaiting ProcessUpdate against existing data. State shared across
 * handlers includes _displayMemoryTable under _displayMemoryTableLockObject, _groupByColumns
 * (which fill the leftmost grid positions and offset display column indexes), _sortByColumns and
 * the drag indexes, and each async void handler logs exceptions instead of rethrowing them.
 */
using MITEVEX.Engine.Extensions;
using MITEVEX.Engine.Logging;
using Sandwich.Theming;
using System.Data;
using System.Drawing.Drawing2D;
using Timer = System.Windows.Forms.Timer;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public partial class swDataGridView<T> : DataGridView, IswDataGridView where T : IDisplayObject, IAggregator<T>, new()
    {

        #region Overrides 

        // Because, once we set the row height, no other method of changing row height will work anymore. 
        // So, if at any point we need to change Theme height or DisplaySettings height, we have to create a new dgv control
        private async void DisplaySettings_PropertyChanged(object? sender, bool newDataAvailable)
        {
            // Exceptions are logged, not rethrown, because an async void handler has no caller
            // that could observe them.
            try
            {
                // Set whenever a row-template property actually changes; rows already created keep
                // the old template values, so a true value clears them at the end before the
                // update runs.
                var forceRowRecalculate = false;

                // Row Height
                if (DisplaySettings.RowHeight != -1 && RowTemplate.Height != DisplaySettings.RowHeight)
                {
                    // A RowHeight of -1 means no override. For example, RowHeight 30 with a
                    // template height of 22 sets the template to 30 and flags a row rebuild.
                    RowTemplate.Height = DisplaySettings.RowHeight;
                    forceRowRecalculate = true;
                }
                else if (DisplaySettings.RowHeight == -1 && RowTemplate.Height != ThemeDGV.RowTemplateHeight)
                {
                    // With no override, the theme height is used, and only a real difference
                    // triggers a rebuild, so repeat calls with unchanged settings keep the current
                    // rows.
                    RowTemplate.Height = ThemeDGV.RowTemplateHeight;
                    forceRowRecalculate = true;
                }

                // Header Row Height
                if (DisplaySettings.ColumnHeaderHeight != -1)
                {
                    // Unlike row height, the header height is assigned on every call, with -1
                    // again falling back to the theme value.
                    ColumnHeadersHeight = DisplaySettings.ColumnHeaderHeight;
                }
                else
                {
                    ColumnHeadersHeight = ThemeDGV.ColumnHeaderHeight;
                }

                // Colors
                DefaultCellStyle.ForeColor = DisplaySettings.ForeColor;
                // Selected text keeps the normal fore color, so selection only changes the
                // background.
                DefaultCellStyle.SelectionForeColor = DisplaySettings.ForeColor;
                ColumnHeadersDefaultCellStyle.ForeColor = DisplaySettings.ForeColor;

                // Row template colors
                if (RowTemplate.DefaultCellStyle.ForeColor != DisplaySettings.ForeColor)
                {
                    // Each template color is compared before it is set, so an unchanged color
                    // never forces the rows to be cleared.
                    RowTemplate.DefaultCellStyle.ForeColor = DisplaySettings.ForeColor;
                    forceRowRecalculate = true;
                }
                if (RowTemplate.DefaultCellStyle.SelectionForeColor != DisplaySettings.ForeColor)
                {
                    RowTemplate.DefaultCellStyle.SelectionForeColor = DisplaySettings.ForeColor;
                    forceRowRecalculate = true;
                }

                // Header column backgrounds
                ColumnHeadersDefaultCellStyle.BackColor = DisplaySettings.HeaderColor;
                // Per-column header styles take precedence over ColumnHeadersDefaultCellStyle, so
                // each existing column's header cell is set as well. The selection back color is
                // set too, so a selected header keeps the header color.
                foreach (DataGridViewColumn column in Columns)
                {
                    column.HeaderCell.Style.BackColor = DisplaySettings.HeaderColor;
                    column.HeaderCell.Style.SelectionBackColor = DisplaySettings.HeaderColor;
                }

                // Selection background color
                DefaultCellStyle.SelectionBackColor = DisplaySettings.SelectionColor;
                DefaultCellStyle.SelectionBackColor = DisplaySettings.SelectionColor;
                // Unlike the template fore colors, this template change does not set
                // forceRowRecalculate.
                RowTemplate.DefaultCellStyle.SelectionBackColor = DisplaySettings.SelectionColor;

                if (forceRowRecalculate)
                {
                    // Removes every existing row so rows are recreated from the updated
                    // RowTemplate by the update below.
                    RowCount = 0;
                }

                // Rebuilds the display list, the columns and the memory table; this overload
                // always reuses existing data.
                await ProcessUpdate(updateDisplayList: true, updateDisplayColumns: true, updateMemoryTable: true);

            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerSync?.Error(exc, "DisplaySettings_PropertyChanged");
            }
        }


        #endregion




        /// <summary>
        /// Handles cell clicks. A right click shows the column's context menu, and a left click on
        /// a data cell runs affix hit tests and then the column's own click callback.
        /// </summary>
        private async void OnCellMouseClick(object? sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // Check if the click is in the row header
                if (e.ColumnIndex == -1) return;

                // Grid columns whose Tag is not a DisplayColumn are ignored here.
                var displayColumn = Columns[e.ColumnIndex].Tag as DisplayColumn;
                if (displayColumn == null) return;

                // A right click on a data row first makes it the only selected row, so the menu
                // acts on that row. A right click on the header row (RowIndex -1) leaves the
                // selection unchanged.
                if (e.Button == MouseButtons.Right)
                {
                    // Row selection
                    if (e.RowIndex != -1)
                    {
                        ClearSelection();
                        Rows[e.RowIndex].Selected = true;
                    }

                    ShowContextMenu(e, displayColumn);

                }
                else if (e.Button == MouseButtons.Left)
                {
                    // Left mouse clicked

                    if (e.RowIndex > -1)
                    {
                        // Affix events fire before the column's CellMouseClick callback, and that
                        // callback is awaited.
                        var displayRow = (DisplayRow<T>)Rows[e.RowIndex].Tag;
                        FireDisplayColumnAffixEventsIfHit(displayRow, displayColumn, e);
                        if (displayColumn.CellMouseClick != null)
                        {
                            await displayColumn.CellMouseClick.Invoke(displayRow);
                        }
                    }



                }

            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerSync?.Error(exc, "OnCellMouseClick");
            }

        }




        /// <summary>
        /// Header clicks either toggle group collapse for a whole grouping level, open a column's
        /// settings menu, or change the sort order.
        /// </summary>
        protected override async void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            try
            {

                // While the grid context menu is open, header clicks are dropped entirely,
                // including base handling.
                if (_gridContextMenuVisible)
                {
                    return;
                }


                base.OnColumnHeaderMouseClick(e);


                // Left Click ---------------------------------------------------------
                if (e.Button == MouseButtons.Left)
                {

                    // The right spacer column never sorts or groups.
                    if (Columns[e.ColumnIndex].Name == _rightSpacerColumnName)
                    {
                        return;
                    }

                    var displayColumn = Columns[e.ColumnIndex].Tag as DisplayColumn;

                    if (displayColumn == null)
                    {
                        // Group-by columns occupy the leftmost grid positions, so an untagged
                        // column's grid index is also its index in _groupByColumns.
                        displayColumn = _groupByColumns[e.ColumnIndex];
                    }

                    if (displayColumn == null) return;



                    // Change grouping
                    if (_groupByColumns.Count > e.ColumnIndex)
                    {
                        #region Group Header Clicked

                        #region Raise Grouping Changed Event


                        // The grid index of a group header is its grouping depth; the first group
                        // column is depth 0.
                        int groupingDepth = e.ColumnIndex;
                        var buttonsAffected = new List<DisplayRow<T>>();
                        lock (_displayMemoryTableLockObject)
                        {
                            // The group rows at this depth are copied to a list under the lock, so
                            // the later state changes do not iterate the shared table.
                            buttonsAffected = _displayMemoryTable.Where(x => x.IsGroup && x.GroupDepth == groupingDepth).ToList();
                        }

                        // Check if the button states match;
                        bool? groupStateCollapsed = null;
                        // Finds a common collapsed state across the level, or null if the states
                        // are mixed.
                        foreach (var button in buttonsAffected)
                        {
                            if (groupStateCollapsed == null)
                            {
                                groupStateCollapsed = button.GroupIsCollapsed;
                            }

                            if (groupStateCollapsed != button.GroupIsCollapsed)
                            {
                                groupStateCollapsed = null;
                                break;
                            }
                        }

                        // With mixed states, only open groups are collapsed, so the level ends
                        // fully collapsed. For example, states true, false, true become all true,
                        // while all-true becomes all false. An empty level changes nothing, but
                        // the update still runs.
                        foreach (var button in buttonsAffected)
                        {
                            if (groupStateCollapsed == null)
                            {
                                // No common state
                                if (!button.GroupIsCollapsed)
                                {
                                    // At least one group is open; collapse all now
                                    button.GroupIsCollapsed = true;
                                }
                            }
                            else
                            {
                                // Common state, toggle all 
                                button.GroupIsCollapsed = !button.GroupIsCollapsed;
                            }
                        }

                        #endregion


                        // Only the memory table is rebuilt from existing data, and auto-scroll is
                        // off so the view stays in place after the collapse change.
                        var dgvUpdateInformation = new DgvUpdateInformation
                        {
                            UpdateDisplayTree = false,
                            UpdateDisplayColumns = false,
                            UpdateMemoryTable = true,
                            AllowAutoScroll = false,

                            UseExistingData = true
                        };
                        await ProcessUpdate(dgvUpdateInformation);



                        // Stops here so a group header click never falls through to sorting.
                        return;


                        #endregion
                    }
                    else if (SettingImageHit(e))
                    {
                        // If a setting button is clicked, show its menu instead of sorting
                        ShowContextMenu(e, displayColumn);
                    }
                    else
                    {
                        // Sort Column Changing / Changes
                        DisplayColumns.RaiseListChangedEvents = false;

                        var existing = _sortByColumns.SingleOrDefault(x => x.HeaderDescription == displayColumn?.HeaderDescription);
                        if (existing != null)
                        {


                            // ModifierKeys is compared exactly, so Ctrl together with another
                            // modifier does not count as Ctrl. Ctrl removes this column from the
                            // sort. Alt, or being the only sort column, reverses its direction.
                            // Otherwise it becomes the sole sort at index 0.
                            if (ModifierKeys == Keys.Control)
                            {
                                existing.SortByIndex = -1;
                            }
                            else if (_sortByColumns.Count == 1 || ModifierKeys == Keys.Alt)
                            {
                                existing.ReverseOrder();
                            }
                            else
                            {
                                // Remove other sorts;
                                foreach (var item in _sortByColumns)
                                {
                                    item.SortByIndex = -1;
                                }

                                displayColumn.SortByIndex = 0;
                            }
                        }
                        else
                        {
                            if (ModifierKeys == Keys.Control)
                            {
                                // Ctrl appends the column as the next sort level. For example,
                                // with sorts at 0 and 1, the new column gets 2.
                                displayColumn.SortByIndex = _sortByColumns.Count;
                            }
                            else
                            {
                                // Remove other sorts;
                                foreach (var item in _sortByColumns)
                                {
                                    item.SortByIndex = -1;
                                }

                                displayColumn.SortByIndex = 0;
                            }
                        }


                        DisplayColumns.RaiseListChangedEvents = true;
                        DisplayColumns.ResetBindings();
                    }

                }

            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerSync?.Error(exc, "OnColumnHeaderMouseClick");
            }
        }




        /// <summary>
        /// Reorders display columns when a DisplayColumn is dragged onto another display column's
        /// header, and then rebuilds columns and the memory table.
        /// </summary>
        protected override async void OnDragDrop(DragEventArgs drgevent)
        {
            try
            {
                base.OnDragDrop(drgevent);

                // Both indexes must have been recorded during the drag; -1 means there is no
                // source or no target.
                if (_dragedIndex == -1) return;
                if (_droppedIndex == -1) return;

                if (drgevent.Data?.GetDataPresent("DisplayColumn") == true)
                {
                    // Only drops on the header of a display column are accepted
                    var clientPoint = PointToClient(new Point(drgevent.X, drgevent.Y));
                    var hit = HitTest(clientPoint.X, clientPoint.Y);
                    // Drops on data rows are rejected, so only header drops are accepted.
                    if (hit.RowIndex != -1) return;
                    if (!(Columns[hit.ColumnIndex].Tag is DisplayColumn)) return;

                    //Get the data
                    var displayColumnBeingDragged = drgevent.Data.GetData("DisplayColumn") as DisplayColumn;

                    if (displayColumnBeingDragged == null) return;

                    // Converts a grid index into a display column index by skipping the group
                    // columns. For example, with 2 group columns, grid index 5 becomes display
                    // index 3.
                    var newColumnIndex = _droppedIndex - _groupByColumns.Count;

                    // When moving left, every column at or after the target shifts up by one, and
                    // the dragged column then takes the target index.
                    if (newColumnIndex < displayColumnBeingDragged.ColumnIndex)
                    {
                        // Increment all indexes including / after the newColumnIndex
                        foreach (var column in DisplayColumns.Where(x => x.ColumnIndex >= newColumnIndex))
                        {
                            column.ColumnIndex++;
                        }

                        displayColumnBeingDragged.ColumnIndex = newColumnIndex;
                    }
                    else
                    {
                        // When moving right, the columns between the old and new positions shift
                        // down by one. For example, with indexes 0 to 4, dragging 1 to 3 moves 2
                        // and 3 to 1 and 2, and the dragged column becomes 3.
                        foreach (var column in DisplayColumns.Where(x => x.ColumnIndex > displayColumnBeingDragged.ColumnIndex && x.ColumnIndex <= newColumnIndex))
                        {
                            column.ColumnIndex--;
                        }

                        displayColumnBeingDragged.ColumnIndex = newColumnIndex;
                    }


                    // Columns are rebuilt because their order changed, and auto-scroll is allowed
                    // here.
                    var dgvUpdateInformation = new DgvUpdateInformation
                    {
                        UpdateDisplayTree = false,
                        UpdateDisplayColumns = true,
                        UpdateMemoryTable = true,
                        AllowAutoScroll = true,
                        UseExistingData = true
                    };
                    await ProcessUpdate(dgvUpdateInformation);

                }

            }

            catch (Exception exc)
            {
                Loggers.Instance?.LoggerSync?.Error(exc, "OnDragDrop");
            }

        }





        /// <summary>
        /// With exactly one group row selected, Right expands a collapsed group and Left collapses
        /// an open one. Any other key, or any other state, falls through to the base handling.
        /// </summary>
        protected override async void OnKeyDown(KeyEventArgs e)
        {

            // Declared outside the try block so the finally block can tell whether the key was
            // used for a group toggle.
            var clearSelection = false;

            try
            {


                // Set selection highlight to off for Collapse/Expand
                if (SelectedRows.Count == 1)
                {
                    // Left / Right Arrow Key
                    if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Left)
                    {
                        var displayRow = (DisplayRow<T>?)SelectedRows[0].Tag;
                        if (displayRow != null && displayRow.IsGroup)
                        {
                            if (displayRow.GroupIsCollapsed && e.KeyCode == Keys.Right)
                            {
                                // Expand Group
                                clearSelection = true;
                            }
                            else if (!displayRow.GroupIsCollapsed && e.KeyCode == Keys.Left)
                            {
                                // Contract Group
                                clearSelection = true;
                            }

                            if (clearSelection)
                            {
                                displayRow.GroupIsCollapsed = !displayRow.GroupIsCollapsed;

                                var dgvUpdateInformation = new DgvUpdateInformation
                                {
                                    UpdateDisplayTree = false,
                                    UpdateDisplayColumns = false,
                                    UpdateMemoryTable = true,
                                    AllowAutoScroll = false,
                                    UseExistingData = true
                                };
                                await ProcessUpdate(dgvUpdateInformation);
                            }
                        }
                    }
                }

            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerSync?.Error(exc, "OnKeyDown");
            }

            finally
            {
                // A key that toggled a group skips base handling, so the arrow does not also move
                // the current cell.
                if (!clearSelection)
                {
                    base.OnKeyDown(e);
                }
            }
        }


        /// <summary>
        /// A click inside a group row's title rectangle toggles that group. Afterwards, the
        /// collapse-glyph hover state is cleared on visible rows.
        /// </summary>
        protected override async void OnMouseClick(MouseEventArgs e)
        {
            try
            {
                base.OnMouseClick(e);

                var hit = HitTest(e.X, e.Y);

                // Clicks on headers or empty areas (RowIndex -1) are ignored.
                if (hit.RowIndex <= -1)
                {
                    return;
                }

                // Right side
                var row = Rows[hit.RowIndex];

                // Right side
                var displayRow = row.Tag as DisplayRow<T>;
                if (displayRow == null)
                {
                    return;
                }

                var rectangle = displayRow.GroupTitleRectangle;
                // e.Location and the rectangle are both compared in client coordinates; clicks
                // outside the title area do nothing here.
                if (!rectangle.Contains(e.Location))
                {
                    return;
                }

                var row1 = (DisplayRow<T>)Rows[hit.RowIndex].Tag;
                if (row1 != null && row1.IsGroup)
                {
                    row1.GroupIsCollapsed = !row1.GroupIsCollapsed;

                    var dgvUpdateInformation = new DgvUpdateInformation
                    {
                        UpdateDisplayTree = false,
                        UpdateDisplayColumns = false,
                        UpdateMemoryTable = true,
                        AllowAutoScroll = false,
                        UseExistingData = true
                    };
                    await ProcessUpdate(dgvUpdateInformation);
                }

                // Clears any leftover hover glyph after the layout change. DisplayedRowCount(true)
                // includes partly visible rows, so with a first displayed row of 10 and 5 rows
                // shown, rows 10 to 14 are checked.
                var totalRowsObservable = DisplayedRowCount(true);
                var firstDisplayedIndex = FirstDisplayedCell.RowIndex;
                var lastDisplayedIndex = firstDisplayedIndex + totalRowsObservable - 1;

                for (int i = firstDisplayedIndex; i <= lastDisplayedIndex; i++)
                {
                    var displayedRow = Rows[i];
                    var displayedDisplayRow = displayedRow.Tag as DisplayRow<T>;
                    if (displayedDisplayRow != null && displayedDisplayRow.CollapseGlyphHover)
                    {
                        displayedDisplayRow.CollapseGlyphHover = false;
                        // Only rows whose hover flag was actually set are repainted.
                        InvalidateRow(displayedRow.Index);
                    }
                }
            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerSync?.Error(exc, "OnMouseClick");
            }
        }





        /// <summary>
        /// A convenience overload that maps flags onto DgvUpdateInformation with existing data
        /// reused. AllowAutoScroll keeps its default value.
        /// </summary>
        public async Task ProcessUpdate(bool updateDisplayList = false, bool updateDisplayColumns = false, bool updateMemoryTable = false)
        {
            try
            {
                var dgvUpdateInformation = new DgvUpdateInformation
                {
                    UpdateDisplayTree = updateDisplayList,
                    UpdateDisplayColumns = updateDisplayColumns,
                    UpdateMemoryTable = updateMemoryTable,
                    UseExistingData = true
                };
                await ProcessUpdate(dgvUpdateInformation);
            }
            catch (Exception exc)
            {
                // Logged here as well, because callers such as the async void handlers would not
                // observe the exception.
                Loggers.Instance?.LoggerSync?.Error(exc, "ProcessUpdate");
            }

        }
    }
}
