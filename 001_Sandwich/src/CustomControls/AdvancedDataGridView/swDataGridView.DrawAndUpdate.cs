/*
 * Paints the grid's column header and data cells, and runs the update pass that rebuilds the data
 * tree, columns and display table. OnCellPainting reads state that hover, drag and update code
 * keep in fields: _mouseInCell, _hoverColumnDisplayIndex, _draggedDisplayIndex, _dropDisplayIndex,
 * _left, _highlightImage and _groupByColumns. ProcessUpdate holds _gridUpdateSemaphore, so updates
 * never overlap. Each update recomputes _groupByColumns and _sortByColumns, which the painting
 * then uses. It refills _displayMemoryTable, refreshes, invalidates on the UI thread, and always
 * raises DataGridChanged before releasing the semaphore.
 */
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using System.Collections;
using System.Collections.Concurrent;
using System.Data;
using System.Linq.Expressions;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public partial class swDataGridView<T> : DataGridView, IswDataGridView where T : IDisplayObject, IAggregator<T>, new()
    {
        #region Draw

        /// <summary>
        /// Declared async only so the catch block can await the logger. Everything before that
        /// await runs synchronously inside the paint call. Any exception is logged and the cell is
        /// left as far as it had been painted.
        /// </summary>
        protected async override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                bool isMouseOverCell = false;

                // The mouse-over colour needs a non-empty formatted value, a column with
                // UseMouseOverFormatting, and the cell under the mouse. It sets both back colours
                // so a selected cell also shows it.
                if (((e.FormattedValue ?? "") != ""))
                {
                    var col = Columns[e.ColumnIndex].Tag as DisplayColumn;

                    if (col != null &&
                        col.UseMouseOverFormatting &&
                        _mouseInCell != null &&
                        e.RowIndex == _mouseInCell.RowIndex &&
                        e.ColumnIndex == _mouseInCell.ColumnIndex)
                    {
                        e.CellStyle.BackColor = DisplaySettings.ActionCellMouseOverBackColor;
                        e.CellStyle.SelectionBackColor = DisplaySettings.ActionCellMouseOverBackColor;
                        isMouseOverCell = true;
                    }
                }

                e.PaintBackground(e.CellBounds, (e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected);

                // Row header cells (ColumnIndex -1) get only the background above and never set
                // Handled, so the grid paints the rest of them itself.
                DisplayColumn displayColumn;
                string text;
                Font font;
                Color color;
                bool showSort;
                int sortWidth;
                int actionWidth;
                Size size;
                int width;

                //Column Header
                if (e.ColumnIndex != -1)
                {

                    if (e.RowIndex == -1)
                    {
                        //Column Rectangle
                        displayColumn = Columns[e.ColumnIndex].Tag as DisplayColumn;
                        if (displayColumn == null)
                            return;

                        text = Columns[e.ColumnIndex].HeaderText.ToUpper();
                        font = ColumnHeadersDefaultCellStyle.Font;
                        color = ColumnHeadersDefaultCellStyle.ForeColor;
                        // showSort is true only for columns in the sort list; showAction is true
                        // only for the header currently hovered.
                        showSort = (displayColumn.SortByIndex != -1);
                        bool showAction = (_hoverColumnDisplayIndex == Columns[e.ColumnIndex].DisplayIndex);

                        sortWidth = showSort ? _sortGlyphWidth : 0;
                        actionWidth = (showAction && !UseMinimalContextMenu) ? _imageBlockWidth : 0;
                        // The text area is the cell minus padding on both sides, the gear block
                        // and the sort glyph. For example, a 200-pixel cell with padding 4, a
                        // 24-pixel block and a 12-pixel glyph leaves 200 - 8 - 24 - 12 = 156.
                        Rectangle textRectangle = new Rectangle(e.CellBounds.X + _leftRightPadding,
                            e.CellBounds.Y,
                            e.CellBounds.Width - (_leftRightPadding * 2) - actionWidth - sortWidth,
                            e.CellBounds.Height);

                        if (showAction && !UseMinimalContextMenu)
                        {
                            // While a column is being dragged (_draggedDisplayIndex not -1), the
                            // hovered header fills with the drag colour instead of the selection
                            // colour.
                            var solidBrush = new SolidBrush(_draggedDisplayIndex == -1 ? DisplaySettings.SelectionColor : DisplaySettings.ColumnHeaderDragColor);
                            var colArea = e.CellBounds;
                            // Shrinking by one pixel keeps the fill off the right and bottom
                            // border lines.
                            colArea.Width -= 1;
                            colArea.Height -= 1;
                            e.Graphics.FillRectangle(solidBrush, colArea);

                            Image imageChange;

                            Color gearColor = _highlightImage ? ThemeColors.DGV_EditColumnGearHover : ThemeColors.DGV_EditColumnGear;
                            imageChange = Properties.Resources.gear.ChangeColor(gearColor);

                            // Centres the gear inside the action block at the right edge, inset by
                            // the padding. For example, X 100, width 200, a 16-pixel image, a
                            // 24-pixel block and padding 4 give 300 - (16 + 4) - 4 = 276.
                            Rectangle iconRectangle = new Rectangle(e.CellBounds.X + e.CellBounds.Width - (imageChange.Width + (actionWidth - imageChange.Width) / 2) - _leftRightPadding, e.CellBounds.Y + (e.CellBounds.Height - imageChange.Height) / 2, imageChange.Width, imageChange.Height);
                            e.Graphics.DrawImage(imageChange, iconRectangle);
                        }
                        else
                        {
                            e.PaintBackground(e.ClipBounds, false);
                        }

                        // Clamping the measured width makes the sort glyph sit right after the
                        // text rather than at the column's right edge.
                        size = TextRenderer.MeasureText(text, font, textRectangle.Size, TextFormatFlags.NoPadding);
                        width = Math.Min(size.Width, textRectangle.Width);
                        textRectangle.Width = width;

                        // HideColumnHeader suppresses only the text; the gear and sort glyph are
                        // still drawn.
                        if (!displayColumn.HideColumnHeader)
                        {
                            TextRenderer.DrawText(e.Graphics, text, font, textRectangle, color, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.NoPadding);
                        }

                        // Sort Mark
                        if (showSort)
                        {
                            var str = "";
                            // SortOrder.None leaves the glyph empty, but its width stays reserved.
                            if (displayColumn.SortOrder == SortOrder.Ascending)
                                str = "▲";
                            else if (displayColumn.SortOrder == SortOrder.Descending)
                                str = "▼";

                            Rectangle textPos = new Rectangle(textRectangle.X + textRectangle.Width, e.CellBounds.Y, sortWidth, e.CellBounds.Height);
                            TextRenderer.DrawText(e.Graphics, str, new Font("Segoe UI Symbol", 7.0f), textPos, ThemeColors.DGV_SortColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Right | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.NoPadding);
                        }

                        var boundsRect = e.CellBounds;
                        // Moving one pixel left puts the left line on the boundary shared with the
                        // previous column.
                        boundsRect = new Rectangle(boundsRect.X - 1, boundsRect.Y, boundsRect.Width + 1, boundsRect.Height);

                        // Once any header is hovered, every header cell draws dashed lines on both
                        // edges, not just the hovered one.
                        if (_hoverColumnDisplayIndex != -1)
                        {
                            float[] dashValues = { 5, 2 };
                            Pen pen2 = new Pen(ThemeColors.DGV_HeaderSeparatorHoverColor);
                            pen2.DashPattern = dashValues;
                            e.Graphics.DrawLine(pen2, boundsRect.X, boundsRect.Y, boundsRect.X, boundsRect.Bottom);
                            e.Graphics.DrawLine(pen2, boundsRect.Right, boundsRect.Y, boundsRect.Right, boundsRect.Bottom);
                        }

                        // Lines to show where the head is being dropped..
                        if (_dropDisplayIndex != -1)
                        {
                            boundsRect = e.CellBounds;
                            boundsRect.Width -= 2;
                            boundsRect.Height -= 1;

                            // Built on every header paint, this maps display order to columns so
                            // neighbours can be found by position. The loops below rely on display
                            // indices running from 0 to Count - 1.
                            Dictionary<int, DataGridViewColumn> colDisplayIndex = new Dictionary<int, DataGridViewColumn>();
                            foreach (DataGridViewColumn col in Columns)
                                colDisplayIndex.Add(col.DisplayIndex, col);

                            int leftColDisplayIndex = -1;
                            // Finds the nearest displayed column left of the drop position, and
                            // the loop below finds the nearest on the right; each stays -1 if
                            // there is none.
                            for (int leftSelectColDisplayIndex = _dropDisplayIndex - 1; leftSelectColDisplayIndex >= 0; leftSelectColDisplayIndex--)
                            {
                                if (colDisplayIndex[leftSelectColDisplayIndex].Displayed)
                                {
                                    leftColDisplayIndex = colDisplayIndex[leftSelectColDisplayIndex].DisplayIndex;
                                    break;
                                }
                            }

                            int rightColDisplayIndex = -1;
                            for (int rightSelectColDisplayIndex = _dropDisplayIndex + 1; rightSelectColDisplayIndex < colDisplayIndex.Count; rightSelectColDisplayIndex++)
                            {
                                if (colDisplayIndex[rightSelectColDisplayIndex].Displayed)
                                {
                                    rightColDisplayIndex = colDisplayIndex[rightSelectColDisplayIndex].DisplayIndex;
                                    break;
                                }
                            }

                            int currentDisplayIndex = Columns[e.ColumnIndex].DisplayIndex;

                            Pen pen = new Pen(DisplaySettings.ColumnHeaderDragColor);
                            // The drop column draws on the side _left names, and the neighbour on
                            // that side draws on the shared edge. For example, with drop index 3,
                            // _left true and column 2 displayed, column 3 marks its left edge and
                            // column 2 its right edge.
                            if (currentDisplayIndex == _dropDisplayIndex)
                            {
                                if (_left)
                                    e.Graphics.DrawLine(pen, boundsRect.X, boundsRect.Y, boundsRect.X, boundsRect.Bottom);
                                else
                                    e.Graphics.DrawLine(pen, boundsRect.Right, boundsRect.Y, boundsRect.Right, boundsRect.Bottom);
                            }
                            else if (currentDisplayIndex == leftColDisplayIndex && _left)
                            {
                                e.Graphics.DrawLine(pen, boundsRect.Right, boundsRect.Y, boundsRect.Right, boundsRect.Bottom);
                            }
                            else if (currentDisplayIndex == rightColDisplayIndex && !_left)
                            {
                                e.Graphics.DrawLine(pen, boundsRect.X, boundsRect.Y, boundsRect.X, boundsRect.Bottom);
                            }
                        }
                        // Setting Handled stops the grid from painting the header over this custom
                        // drawing.
                        e.Handled = true;
                    }
                    //populated list
                    else
                    {
                        // Data cells need a DisplayRow<T> in the row Tag. A null tag returns
                        // without Handled, so default painting applies.
                        DisplayRow<T> displayRow = (DisplayRow<T>)Rows[e.RowIndex].Tag;
                        if (displayRow == null) return;

                        if (_groupByColumns.Count > 0)
                        {
                            // A group row colours its first GroupDepth columns, while a data row
                            // colours all grouped columns. With two group columns, a depth-1 group
                            // row colours column 0 and a data row colours columns 0 and 1.
                            int groupedColumns = (displayRow.IsGroup) ? displayRow.GroupDepth : _groupByColumns.Count;
                            Color groupCellColor = (displayRow.IsGroup) ? DisplaySettings.GroupColor : DisplaySettings.GroupDataColor;
                            // Priority is the edit colour, then the grouped-column colour, then
                            // mouse-over, then selection, then the row's group or data colour.
                            if (e.RowIndex != -1 && e.CellStyle.SelectionBackColor == ThemeColors.DGV_CellEditBackColor)
                            {
                                groupCellColor = e.CellStyle.SelectionBackColor;
                            }
                            else if (e.ColumnIndex < groupedColumns)
                                groupCellColor = DisplaySettings.GroupColor;
                            else if (isMouseOverCell)
                                groupCellColor = DisplaySettings.ActionCellMouseOverBackColor;
                            else
                                groupCellColor = ((e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected) ? DisplaySettings.SelectionColor : groupCellColor;

                            e.CellStyle.BackColor = groupCellColor;
                            //this is cleared if seperator lines are used. So we fill it again
                            e.Graphics.FillRectangle(new SolidBrush(groupCellColor), e.CellBounds);

                            // Cell separator
                            if (DisplaySettings.ShowVerticleLines && e.ColumnIndex < groupedColumns)
                                e.Graphics.DrawLine(new Pen(DisplaySettings.SeperatorColor), new Point(e.CellBounds.Right - 1, e.CellBounds.Top), new Point(e.CellBounds.Right - 1, e.CellBounds.Bottom));
                        }

                        displayColumn = Columns[e.ColumnIndex].Tag as DisplayColumn;
                        // Cells of columns without a DisplayColumn keep just the background and
                        // get no left or right border.
                        if (displayColumn == null)
                        {
                            e.AdvancedBorderStyle.Left = DataGridViewAdvancedCellBorderStyle.None;
                            e.AdvancedBorderStyle.Right = DataGridViewAdvancedCellBorderStyle.None;
                            e.Handled = true;
                            return;
                        }
                        if (displayRow.IsGroup)
                        {
                            bool isUnderGroupTitle = false;
                            // A cell that starts left of the group title's right edge lies under
                            // the title. It loses its side borders so the title reads across it.
                            if (e.CellBounds.X < displayRow.GroupTitleRectangle.X + displayRow.GroupTitleRectangle.Width)
                            {
                                e.AdvancedBorderStyle.Left = DataGridViewAdvancedCellBorderStyle.None;
                                e.AdvancedBorderStyle.Right = DataGridViewAdvancedCellBorderStyle.None;
                                isUnderGroupTitle = true;
                            }

                            // Cells under the title, and cells of columns hidden on grouped rows,
                            // are tagged "blank" and skip the content, prefix and suffix painting.
                            if (isUnderGroupTitle || displayColumn.HideOnGroupedRows)
                            {
                                Rows[e.RowIndex].Cells[e.ColumnIndex].Style.Tag = "blank";
                                e.Handled = true;
                                return;
                            }
                        }
                        // Content is painted before the prefix and suffix handlers so they draw on
                        // top of it.
                        e.PaintContent(e.ClipBounds);

                        HandlePrefixCellFormatting(e, displayColumn, displayRow);
                        HandleSuffexCellFormatting(e, displayColumn, displayRow);

                        // A cell in edit colour gets an outline shifted one pixel up and left.
                        if (e.RowIndex != -1 && e.CellStyle.SelectionBackColor == ThemeColors.DGV_CellEditBackColor)
                        {
                            Rectangle drawRect = e.CellBounds;
                            drawRect.X = drawRect.X - 1;
                            drawRect.Y = drawRect.Y - 1;
                            e.Graphics.DrawRectangle(new Pen(ThemeColors.NVC_PaddingFillColor), drawRect);
                        }

                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "OnCellPainting"); } catch { }              
            }
        }
        #endregion

        #region Update

        private async Task ProcessUpdate(DgvUpdateInformation dgvUpdateInformation)
        {
            // Waiting here queues concurrent updates; the outer finally always releases the
            // semaphore.
            await _gridUpdateSemaphore.WaitAsync();
            try
            {
                try
                {
                    // Both lists are rebuilt from DisplayColumns each time, ordered by their group
                    // or sort index, and OnCellPainting reads _groupByColumns.
                    _groupByColumns = DisplayColumns.Where(x => x.AllowGroupBy && x.GroupByIndex != -1).OrderBy(x => x.GroupByIndex).ToList();
                    _sortByColumns = DisplayColumns.Where(x => x.AllowSortBy && x.SortByIndex != -1).OrderBy(x => x.SortByIndex).ToList();
                    var groupByPropertyNames = _groupByColumns.Select(x => x.DataBoundProperty.Name).ToList();

                    // New data goes through UpdateFromNewIncomingData with the grouping property
                    // names, while UseExistingData only rebuilds the tree from the data list.
                    // Without UpdateDisplayTree the tree is left unchanged.
                    if (dgvUpdateInformation.UpdateDisplayTree && !dgvUpdateInformation.UseExistingData)
                        await UpdateFromNewIncomingData(dgvUpdateInformation, groupByPropertyNames);
                    else if (dgvUpdateInformation.UpdateDisplayTree)
                        RebuildTreeFromDataList();

                    if (dgvUpdateInformation.UpdateDisplayColumns)
                        UpdateColumns();

                    if (dgvUpdateInformation.UpdateMemoryTable)
                    {
                        lock (_displayMemoryTableLockObject)
                        {
                            _displayMemoryTable.Clear();
                        }

                        // Only depth-0 rows are passed in after the table is cleared under its
                        // lock.
                        var topLevelRows = _displayTree.Values.Where(x => x.GroupDepth == 0).ToList();
                        AddRowsToMemoryTable(topLevelRows);
                        await RefreshGrid(dgvUpdateInformation.AllowAutoScroll);
                    }

                    // The first row is selected only when AutoSelectFirstRow is set and no row is
                    // selected yet.
                    if (AutoSelectFirstRow && _displayMemoryTable.Count > 0)
                    {
                        if (_displayMemoryTable.All(x => !x.Selected))
                            _displayMemoryTable.First().Selected = true;
                    }

                    // Off the UI thread, Invalidate is marshalled through Invoke, and a disposed
                    // or disposing control returns early. The finally block still runs.
                    if (InvokeRequired)
                    {
                        if (IsDisposed || Disposing)
                            return;

                        Invoke(new Action(() => Invalidate()));
                    }
                    else
                    {
                        Invalidate();
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged and not rethrown, so DataGridChanged is still raised.
                    await WinFormsServiceProvider.Logger.Error(ex, "ProcessUpdate");
                }
            }
            finally
            {
                try
                {
                    // This has its own catch so a failing handler or logger cannot skip the
                    // Release below. Subscribers receive the full and filtered data lists.
                    DataGridChanged?.Invoke(this, new swDataGridEventArgs(_dataList.Cast<object>(), _filteredDataList.Cast<object>()));
                }
                catch (Exception ex)
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "ProcessUpdate");
                }

                _gridUpdateSemaphore.Release();
            }
        }

        #endregion
    }

    /// <summary>
    /// Carries the grid's full and filtered data, exposed as object sequences, to DataGridChanged
    /// subscribers.
    /// </summary>
    public class swDataGridEventArgs : EventArgs
    {
        public IEnumerable<object> Data { get; }
        public IEnumerable<object> FilteredData { get; }

        public swDataGridEventArgs(IEnumerable<object> data, IEnumerable<object> filteredData)
        {
            Data = data;
            FilteredData = filteredData;
        }
    }
}
