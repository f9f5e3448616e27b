/*
 * Filters and sorts the grid's data and handles its keyboard and mouse input. Filter narrows data
 * objects by each column filter, Sort orders display rows by several columns, and two helpers hide
 * grouped columns and later restore them through the shared _previouslyVisibleGroupedColumns list.
 * The input overrides toggle group collapse with the arrow keys or a click on a group title, and
 * start column-header drags. They share state across events: _dgvMouseDownBox is set on mouse down
 * and read on mouse move, and hover state lives in _hoverColumnDisplayIndex, _mouseInCell and each
 * row's CollapseGlyphHover. Handler exceptions are logged through Logger.Error_UI.
 */
using Sandwich.Theming;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Image = System.Drawing.Image;
using Sandwich.ServiceProviders;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public partial class swDataGridView<T> :
                DataGridView, 
                IswDataGridView 
        where T : IDisplayObject, IAggregator<T>, new()
    {
        /// <summary>
        /// Narrows the data objects by every entry in Filters in turn, so filters combine with AND:
        /// each Where wraps the sequence built by the previous one. The reflection lookups and
        /// casts run only when the caller enumerates the result, but unsupported column types throw
        /// at once, while the chain is built.
        /// </summary>
        private IEnumerable<T> Filter(IEnumerable<T> list)
        {
            // With no filters the input sequence itself is returned unwrapped.
            if (Filters.Count == 0)
                return list;

            var rtnVal = list;

            foreach (var filter in Filters)
            {
                // A filter with no value, or whose column has no data-bound property type, adds no
                // restriction and is skipped.
                if (filter.Value == null)
                    continue;

                if (filter.FilterByColumn?.DataBoundProperty?.PropertyType == null)
                    continue;

                switch (filter.FilterOperator)
                {
                    case FilterOperator.NoFilter:
                        break;
                    case FilterOperator.Equals:
                        // String columns compare case-insensitively, with both sides lower-cased,
                        // and a null property reads as an empty string; a filter of "abc" matches
                        // "ABC" but not null.
                        if (filter.FilterByColumn.DataBoundProperty.PropertyType == typeof(string) && filter.Value is string)
                        {
                            rtnVal = rtnVal.Where(x => ((string)(GetReflectionValue(filter.FilterByColumn.DataBoundProperty, x) ?? "")).ToLowerInvariant().Equals((filter.Value as string).ToLower()));
                        }
                        else
                        {
                            // Other types use the boxed value's Equals. A null property becomes
                            // false, so a null row matches only a filter value of false.
                            rtnVal = rtnVal.Where(x => (GetReflectionValue(filter.FilterByColumn.DataBoundProperty, x) ?? false).Equals(filter.Value));
                        }

                        break;

                    // Negation of the equality tests above. Rows with a null property are kept
                    // unless the filter value equals their substitute ("" or false).
                    case FilterOperator.NotEquals:
                        if (filter.FilterByColumn.DataBoundProperty.PropertyType == typeof(string) && filter.Value is string)
                        {
                            rtnVal = rtnVal.Where(x => !((string)(GetReflectionValue(filter.FilterByColumn.DataBoundProperty, x) ?? "")).ToLowerInvariant().Equals((filter.Value as string).ToLower()));
                        }
                        else
                        {
                            rtnVal = rtnVal.Where(x => !(GetReflectionValue(filter.FilterByColumn.DataBoundProperty, x) ?? false).Equals(filter.Value));
                        }

                        break;

                    case FilterOperator.Between:
                        // Without a second bound the range filter adds no restriction.
                        if (filter.Value2 != null)
                        {
                            // Both bounds are exclusive: with bounds 10 and 20, an int of 10 or 20
                            // is dropped and 15 is kept. A null property becomes MinValue for the
                            // lower test, which then fails, so rows without a value are dropped.
                            // Value and Value2 must be boxed as the exact column type, because the
                            // unboxing casts accept nothing else.
                            if (filter.FilterByColumn.DataBoundProperty.PropertyType == typeof(DateTime) || filter.FilterByColumn.DataBoundProperty.PropertyType == typeof(DateTime?))
                            {
                                rtnVal = rtnVal.Where(x => (DateTime)(GetReflectionValue(filter.FilterByColumn.DataBoundProperty, x) ?? DateTime.MinValue) > ((DateTime)filter.Value)
                                                                      && (DateTime)(GetReflectionValue(filter.FilterByColumn.DataBoundProperty, x) ?? DateTime.MaxValue) < ((DateTime)filter.Value2));
                            }
                            else if (filter.FilterByColumn.DataBoundProperty.PropertyType == typeof(int) || filter.FilterByColumn.DataBoundProperty.PropertyType == typeof(int?))
                            {
                                rtnVal = rtnVal.Where(x => (int)(GetReflectionValue(filter.FilterByColumn.DataBoundProperty, x) ?? int.MinValue) > ((int)filter.Value)
                                    && (int)(GetReflectionValue(filter.FilterByColumn.DataBoundProperty, x) ?? int.MaxValue) < ((int)filter.Value2));
                            }
                            else if (filter.FilterByColumn.DataBoundProperty.PropertyType == typeof(decimal) || filter.FilterByColumn.DataBoundProperty.PropertyType == typeof(decimal?))
                            {
                                rtnVal = rtnVal.Where(x => (decimal)(GetReflectionValue(filter.FilterByColumn.DataBoundProperty, x) ?? decimal.MinValue) > ((decimal)filter.Value)
                                    && (decimal)(GetReflectionValue(filter.FilterByColumn.DataBoundProperty, x) ?? decimal.MaxValue) < ((decimal)filter.Value2));
                            }
                            else
                            {
                                // Range filters work only for DateTime, int and decimal and their
                                // nullable forms; any other type throws while the query is built.
                                throw new Exception($"The between operator cannot be used with the {filter.FilterByColumn.DataBoundProperty.PropertyType} type.");
                            }
                        }

                        break;
                    case FilterOperator.NotBetween:
                        if (filter.Value2 != null)
                        {
                            // Complement of the range above: values at or below Value, or at or
                            // above Value2, pass, so with bounds 10 and 20 both 10 and 20 are
                            // kept. A null maps to MaxValue for the first test and MinValue for
                            // the second, so both fail and nulls are excluded here too.
                            if (filter.FilterByColumn?.DataBoundProperty.PropertyType == typeof(DateTime) || filter.FilterByColumn.DataBoundProperty.PropertyType == typeof(DateTime?))
                            {
                                rtnVal = rtnVal.Where(x => (DateTime)(GetReflectionValue(filter.FilterByColumn.DataBoundProperty, x) ?? DateTime.MaxValue) <= ((DateTime)filter.Value)
                                    || (DateTime)(GetReflectionValue(filter.FilterByColumn.DataBoundProperty, x) ?? DateTime.MinValue) >= ((DateTime)filter.Value2));
                            }
                            else if (filter.FilterByColumn.DataBoundProperty.PropertyType == typeof(int) || filter.FilterByColumn.DataBoundProperty.PropertyType == typeof(int?))
                            {
                                rtnVal = rtnVal.Where(x => (int)(GetReflectionValue(filter.FilterByColumn.DataBoundProperty, x) ?? int.MaxValue) <= ((int)filter.Value)
                                    || (int)(GetReflectionValue(filter.FilterByColumn.DataBoundProperty, x) ?? int.MinValue) >= ((int)filter.Value2));
                            }
                            else if (filter.FilterByColumn.DataBoundProperty.PropertyType == typeof(decimal) || filter.FilterByColumn.DataBoundProperty.PropertyType == typeof(decimal?))
                            {
                                rtnVal = rtnVal.Where(x => (decimal)(GetReflectionValue(filter.FilterByColumn.DataBoundProperty, x) ?? decimal.MaxValue) <= ((decimal)filter.Value)
                                    || (decimal)(GetReflectionValue(filter.FilterByColumn.DataBoundProperty, x) ?? decimal.MinValue) >= ((decimal)filter.Value2));
                            }
                            else
                            {
                                throw new Exception($"The between operator cannot be used with the {filter.FilterByColumn.DataBoundProperty.PropertyType} type.");
                            }
                        }

                        break;

                    case FilterOperator.LessThan:
                        // Strict comparison. Null property values map to MaxValue, so they never
                        // pass a less-than test.
                        if (filter.FilterByColumn.DataBoundProperty.PropertyType == typeof(DateTime) || filter.FilterByColumn.DataBoundProperty.PropertyType == typeof(DateTime?))
                        {
                            rtnVal = rtnVal.Where(x => (DateTime)(GetReflectionValue(filter.FilterByColumn.DataBoundProperty, x) ?? DateTime.MaxValue) < (DateTime)filter.Value);
                        }
                        else if (filter.FilterByColumn.DataBoundProperty.PropertyType == typeof(int) || filter.FilterByColumn.DataBoundProperty.PropertyType == typeof(int?))
                        {
                            rtnVal = rtnVal.Where(x => (int)(GetReflectionValue(filter.FilterByColumn.DataBoundProperty, x) ?? int.MaxValue) < (int)filter.Value);
                        }
                        else if (filter.FilterByColumn.DataBoundProperty.PropertyType == typeof(decimal) || filter.FilterByColumn.DataBoundProperty.PropertyType == typeof(decimal?))
                        {
                            rtnVal = rtnVal.Where(x => (decimal)(GetReflectionValue(filter.FilterByColumn.DataBoundProperty, x) ?? decimal.MaxValue) < (decimal)filter.Value);
                        }
                        else
                        {
                            throw new Exception($"The between operator cannot be used with the {filter.FilterByColumn.DataBoundProperty.PropertyType} type.");
                        }

                        break;

                    case FilterOperator.GreaterThan:
                        // Null maps to MinValue, so it never passes. A filter of 5 keeps 6 but
                        // drops 5 and null.
                        if (filter.FilterByColumn.DataBoundProperty.PropertyType == typeof(DateTime) || filter.FilterByColumn.DataBoundProperty.PropertyType == typeof(DateTime?))
                        {
                            rtnVal = rtnVal.Where(x => (DateTime)(GetReflectionValue(filter.FilterByColumn.DataBoundProperty, x) ?? DateTime.MinValue) > (DateTime)filter.Value);
                        }
                        else if (filter.FilterByColumn.DataBoundProperty.PropertyType == typeof(int) || filter.FilterByColumn.DataBoundProperty.PropertyType == typeof(int?))
                        {
                            rtnVal = rtnVal.Where(x => (int)(GetReflectionValue(filter.FilterByColumn.DataBoundProperty, x) ?? int.MinValue) > (int)filter.Value);
                        }
                        else if (filter.FilterByColumn.DataBoundProperty.PropertyType == typeof(decimal) || filter.FilterByColumn.DataBoundProperty.PropertyType == typeof(decimal?))
                        {
                            rtnVal = rtnVal.Where(x => (decimal)(GetReflectionValue(filter.FilterByColumn.DataBoundProperty, x) ?? decimal.MinValue) > (decimal)filter.Value);
                        }
                        else
                        {
                            throw new Exception($"The between operator cannot be used with the {filter.FilterByColumn.DataBoundProperty.PropertyType} type.");
                        }

                        break;

                    case FilterOperator.In:
                        try
                        {
                            // Value must be an IEnumerable<object> of accepted values. For an enum
                            // column with string entries, the property is compared by its ToString
                            // name, so the entry "Open" matches the member Open. Otherwise each
                            // boxed property value is matched with default equality, so the list
                            // must hold values of the column's own type.
                            if (filter.FilterByColumn.DataBoundProperty.PropertyType.IsEnum && (filter.Value as IEnumerable<object>).OfType<string>().Any())
                            {
                                rtnVal = rtnVal.Where(x => (filter.Value as IEnumerable<object>).OfType<string>().Contains(GetReflectionValue(filter.FilterByColumn.DataBoundProperty, x).ToString()));
                            }
                            else
                            {
                                rtnVal = rtnVal.Where(x => (filter.Value as IEnumerable<object>).Contains(GetReflectionValue(filter.FilterByColumn.DataBoundProperty, x)));
                            }
                        }
                        catch (Exception)
                        {
                            throw;
                        }

                        break;

                    case FilterOperator.Contains:
                        // Case-insensitive substring match on string columns. Null text is treated
                        // as empty, so it matches only an empty filter.
                        if (filter.FilterByColumn.DataBoundProperty.PropertyType == typeof(string) && filter.Value is string)
                        {
                            rtnVal = rtnVal.Where(x => ((GetReflectionValue(filter.FilterByColumn.DataBoundProperty, x) as string) ?? "").ToLowerInvariant().Contains((filter.Value as string).ToLower()));
                        }
                        else
                        {
                            // Contains on a non-string column, or with a non-string value, throws
                            // while the query is built.
                            throw new Exception($"Contains operator cannot be used on column of type {filter.FilterByColumn.DataBoundProperty.PropertyType} with data of type {filter.Value.GetType()}.");
                        }

                        break;

                    default:
                        // A FilterOperator member without a case here fails when the query is
                        // built rather than being ignored.
                        throw new Exception($"Unknown filter operator {filter.FilterOperator}. This needs to still be implemented.");
                }
            }

            return rtnVal;
        }

        /// <summary>
        /// Orders display rows by _sortByColumns in list order. The first column is the primary
        /// key, and each later one breaks ties, each with its own direction. The ordering is
        /// deferred until the result is enumerated.
        /// </summary>
        private IEnumerable<DisplayRow<T>> Sort(IEnumerable<DisplayRow<T>> list)
        {
            if (_sortByColumns.Count == 0)
            {
                return list;
            }
            else
            {
                IOrderedEnumerable<DisplayRow<T>> orderedList;

                // Enum columns sort by ToString name, not underlying number, so members order
                // alphabetically. A null value gives a null key, which the default string comparer
                // places first in ascending order.
                if (_sortByColumns[0].DataBoundProperty.PropertyType.IsEnum)
                {
                    orderedList = _sortByColumns[0].SortOrder == SortOrder.Ascending ? list.OrderBy(x => x.GetValue(_sortByColumns[0].DataBoundProperty)?.ToString()) : list.OrderByDescending(x => x.GetValue(_sortByColumns[0].DataBoundProperty)?.ToString());
                }
                else
                {
                    // Other columns sort by the boxed value with the default comparer, so values
                    // within a column must implement IComparable and share one type.
                    orderedList = _sortByColumns[0].SortOrder == SortOrder.Ascending ? list.OrderBy(x => x.GetValue(_sortByColumns[0].DataBoundProperty)) :  list.OrderByDescending(x => x.GetValue(_sortByColumns[0].DataBoundProperty));
                }

                if (_sortByColumns.Count == 1)
                {
                    return orderedList;
                }
                else
                {
                    // Skip(1) because the first column already set the primary order. Later keys
                    // must chain with ThenBy on the ordered sequence; another OrderBy would make
                    // that column the primary key.
                    foreach (var column in _sortByColumns.Skip(1))
                    {
                        if (column.DataBoundProperty.PropertyType.IsEnum)
                        {
                            orderedList = column.SortOrder == SortOrder.Ascending ? orderedList.ThenBy(x => x.GetValue(column.DataBoundProperty)?.ToString()) : orderedList.ThenByDescending(x => x.GetValue(column.DataBoundProperty)?.ToString());
                        }
                        else
                        {
                            orderedList = column.SortOrder == SortOrder.Ascending ? orderedList.ThenBy(x => x.GetValue(column.DataBoundProperty)) : orderedList.ThenByDescending(x => x.GetValue(column.DataBoundProperty));
                        }
                    }

                    return orderedList;
                }
            }
        }

        /// <summary>
        /// Records each visible grouped column in _previouslyVisibleGroupedColumns, in GroupByIndex
        /// order and without duplicates, so SetPreviouslyVisibleColumnsToVisible can restore it.
        /// Columns are hidden only when DisplaySettings.HideGroupedColumns is on. Columns already
        /// hidden are not recorded, so a restore leaves them hidden.
        /// </summary>
        private void HideAllGroupedColumns()
        {
            foreach (var column in _groupByColumns.OrderBy(x => x.GroupByIndex))
            {
                if (column.IsVisible)
                {
                    if (!_previouslyVisibleGroupedColumns.Contains(column))
                        _previouslyVisibleGroupedColumns.Add(column);

                    if (DisplaySettings.HideGroupedColumns)
                        column.IsVisible = false;
                }
            }
        }

        private void SetPreviouslyVisibleColumnsToVisible()
        {
            // Walks backwards because matching entries are removed inside the loop; a forward
            // index would skip the entry after each removal.
            for (int i = (_previouslyVisibleGroupedColumns.Count - 1); i >= 0; i--)
            {
                var column = _previouslyVisibleGroupedColumns[i];
                // A column is restored when hiding is off or it is no longer grouped. A column
                // still grouped while hiding is on stays hidden and stays in the list for a later
                // call.
                if (!DisplaySettings.HideGroupedColumns || !_groupByColumns.Contains(column))
                {
                    column.IsVisible = true;
                    _previouslyVisibleGroupedColumns.Remove(column);
                }
            }
        }

        /// <summary>
        /// Arrow keys expand or collapse a single selected group row: Right expands a collapsed
        /// group and Left collapses an expanded one. Every other case, early returns included,
        /// reaches finally with handled false and passes the key to the base grid for normal
        /// navigation.
        /// </summary>
        protected override async void OnKeyDown(KeyEventArgs e)
        {
            bool handled = false;
            try
            {
                if (SelectedRows.Count != 1)
                {
                    return;
                }

                if (e.KeyCode != Keys.Left && e.KeyCode != Keys.Right)
                    return;

                // The selected row's Tag is cast directly to DisplayRow<T>; a different Tag type
                // throws and is logged below.
                var rowToUpdate = ((DisplayRow<T>)SelectedRows[0].Tag);

                if (rowToUpdate == null)
                {
                    return;
                }

                if (!rowToUpdate.IsGroup)
                {
                    return;
                }
             
                // Right on an expanded group, or Left on a collapsed one, is left to the base
                // grid, so the key still moves the current cell.
                if (rowToUpdate.GroupIsCollapsed && e.KeyCode == Keys.Right)
                    handled = true;
                else if (!rowToUpdate.GroupIsCollapsed && e.KeyCode == Keys.Left)
                    handled = true;

                if (handled)
                {
                    rowToUpdate.GroupIsCollapsed = !rowToUpdate.GroupIsCollapsed;

                    // Only the collapse state changed, so the refresh reuses existing data and
                    // rebuilds the memory table. The display tree and columns are left alone, and
                    // the scroll position is kept.
                    var updateInfo = new DgvUpdateInformation()
                    {
                        UpdateDisplayTree = false,
                        UpdateDisplayColumns = false,
                        UpdateMemoryTable = true,
                        AllowAutoScroll = false,
                        UseExistingData = true
                    };

                    await ProcessUpdate(updateInfo);
                }
            }
            catch (Exception ex)
            {
                // The logging call is wrapped so its own failure cannot escape this async void
                // handler. An unhandled exception there would be raised on the UI synchronization
                // context.
                try
                { 
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "OnKeyDown");
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                // Base handling is skipped only after this override toggled a group, so the grid
                // does not also move the current cell for that key.
                if (!handled)
                    base.OnKeyDown(e);
            }
        }

        /// <summary>
        /// Sets _leftMouseDown on a left press; OnCellMouseUp clears it. The base handler runs
        /// before SetDragBox so the grid's own selection handling happens first.
        /// </summary>
        protected override async void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    _leftMouseDown = true;
                }

                base.OnCellMouseDown(e);
                await SetDragBox(e);
            }
            catch (Exception exc)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exc, "OnCellMouseDown");
                }
                catch(Exception)
                {
                }
            }
        }

        protected override void OnCellMouseUp(DataGridViewCellMouseEventArgs e)
        {
            // Cleared on release of any button, not only the left one.
            _leftMouseDown = false;

            base.OnCellMouseUp(e);
        }
        
        /// <summary>
        /// Prepares _dgvMouseDownBox, which OnCellMouseMove checks to decide when a header press
        /// has moved far enough to start a column drag. An empty rectangle means no drag can start
        /// from this press.
        /// </summary>
        private async Task SetDragBox(DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // Only column-header presses (row -1) can start a drag, and only on columns whose
                // index is at least _groupByColumns.Count. With two grouped columns, presses on
                // columns 0 and 1 cannot.
                if (e.RowIndex != -1 || e.ColumnIndex < _groupByColumns.Count)
                {
                    _dgvMouseDownBox = Rectangle.Empty;
                    return;
                }

                var xtreshold = 5;

                // A press within 5 pixels of either header edge is taken as a divider grab for
                // resizing, not a drag. On a 100-pixel column, an X of 3 or 96 clears the box.
                if(e.X <= xtreshold || (Columns[e.ColumnIndex].Width - e.X) <= xtreshold)
                {
                    _dgvMouseDownBox = Rectangle.Empty;
                    return;
                }

                // The test compares the whole modifier set, so only Shift alone or Control alone
                // cancels the drag; Shift+Control together does not match.
                if (ModifierKeys == Keys.Shift || ModifierKeys == Keys.Control)
                {
                    _dgvMouseDownBox = Rectangle.Empty;
                    return;
                }

                // e.X and e.Y are relative to the cell; the hit test needs grid coordinates.
                var cellBounds = GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
                // The cell-relative press point is converted to grid coordinates, and the hit test
                // must confirm a column header before the box is set.
                var hitResults = HitTest(cellBounds.X + e.X, cellBounds.Y + e.Y);

                if (hitResults.RowIndex == -1 && hitResults.ColumnIndex != -1)
                {
                    // Only columns carrying a Tag get a drag box.
                    if (Columns[e.ColumnIndex].Tag != null)
                    {
                        var dragDropBoxSize = SystemInformation.DragSize;
                        // The box is centred on the press in the same cell-relative coordinates
                        // that e.Location uses in OnCellMouseMove. A 4×4 drag size and a press at
                        // (50, 10) give a box from (48, 8) to (52, 12).
                        _dgvMouseDownBox = new System.Drawing.Rectangle(new System.Drawing.Point(e.X - dragDropBoxSize.Width / 2, e.Y - dragDropBoxSize.Height / 2), dragDropBoxSize);
                    }
                }
                else
                {
                    _dgvMouseDownBox = Rectangle.Empty;
                }
            }
            catch (Exception exc)
            {
                // Logger.Error is not guarded here, so a logging failure propagates to
                // OnCellMouseDown, whose own catch handles it.
                await WinFormsServiceProvider.Logger.Error(exc, "SetDragBox");
            }
        }

        /// <summary>
        /// Routes clicks on columns tagged with a DisplayColumn; other columns are ignored. A right
        /// click selects the row under the cursor and opens the context menu. A left click on a
        /// data row fires the column's affix events, then awaits its CellMouseClick callback with
        /// that row.
        /// </summary>
        protected override async void OnCellMouseClick(DataGridViewCellMouseEventArgs e)
        {
            try
            {                 
                if (e.ColumnIndex == -1)
                    return;

                if (!(this.Columns[e.ColumnIndex].Tag is DisplayColumn column))
                {
                    return;
                }                 

                if (e.Button == MouseButtons.Right)
                {
                    // On a data row, the selection is cleared first so the context menu acts on
                    // exactly the clicked row; header right clicks leave the selection unchanged.
                    if (e.RowIndex != -1)
                    {
                        ClearSelection();
                        this.Rows[e.RowIndex].Selected = true;
                    }

                    ShowContextMenu(e, column);
                }
                else if (e.Button == MouseButtons.Left && e.RowIndex > -1)
                {
                    // The row Tag is cast directly, so a data row without a DisplayRow<T> tag
                    // throws and is logged.
                    var row = (DisplayRow<T>)this.Rows[e.RowIndex].Tag;
                    FireDisplayColumnAffixEventsIfHit(row, column, e);

                    if (column.CellMouseClick != null)
                        await column.CellMouseClick(row);
                }
            }
            catch (Exception exc)
            {
                try
                { 
                    await WinFormsServiceProvider.Logger.Error_UI(exc, "OnCellMouseClick");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Handles header hover and drag start. On the header row it colours the collapse glyph,
        /// then either starts a column drag once a left-button press leaves _dgvMouseDownBox, or
        /// tracks the boundary under the cursor in _hoverColumnDisplayIndex. Last, it flags whether
        /// the cursor is over the header image area.
        /// </summary>
        protected override async void OnCellMouseMove(DataGridViewCellMouseEventArgs e)
        {
            base.OnCellMouseMove(e);

            //The margin at the point the cursor position is considered the left or right side of the header
            int xMargin = 5;

            try
            {
                if (e.RowIndex == -1)
                {
                    if (CollapseGlyphHit(e))
                    {
                        // Header text colour marks a hover over the collapse glyph; any other
                        // header position resets it to the normal header colour.
                        Columns[e.ColumnIndex].HeaderCell.Style.ForeColor = ThemeColors.DGV_CollapeGlyphHoverColor;
                    }
                    else
                    {
                        Columns[e.ColumnIndex].HeaderCell.Style.ForeColor = ThemeColors.DGV_HeaderForeColor;
                    }
                }

                //This is our logic for highlighting moving columns (displayindex)
                if (e.RowIndex == -1)
                {
                    if (e.Button == MouseButtons.Left && !_dgvMouseDownBox.IsEmpty && _draggedDisplayIndex == -1)
                    {
                        //Start dragging the column
                        if (!_dgvMouseDownBox.Contains(e.Location) && _draggedDisplayIndex != Columns[e.ColumnIndex].DisplayIndex)
                        {
                            // _draggedDisplayIndex is set and the header repainted before
                            // DoDragDrop, which runs a modal drag loop until the drop ends. The
                            // data object carries the DisplayColumn and this grid as "Source" for
                            // the drop target.
                            _draggedDisplayIndex = Columns[e.ColumnIndex].DisplayIndex;
                            Invalidate(new Rectangle(0, 0, this.Width, ColumnHeadersHeight));
                            DataObject dragDropObject = new();
                            dragDropObject.SetData("DisplayColumn", this.Columns[e.ColumnIndex].Tag);
                            dragDropObject.SetData("Source", this);

                            this.DoDragDrop(dragDropObject, DragDropEffects.Move);
                        }
                    }
                    else if(e.Button != MouseButtons.Left)
                    {
                        int hoverIndex = Columns[e.ColumnIndex].DisplayIndex;
                        // Within xMargin of a header's left edge, the hover moves to the previous
                        // display index. DisplayIndex 3 with e.X 2 gives 2, the boundary between
                        // columns 2 and 3.
                        hoverIndex -= e.X < xMargin ? 1 : 0;
                        // The header strip is repainted only when the index changes, not on every
                        // mouse move.
                        if (_hoverColumnDisplayIndex != hoverIndex)
                        {
                            _hoverColumnDisplayIndex = hoverIndex;
                            Invalidate(new Rectangle(0, 0, this.Width, ColumnHeadersHeight));
                        }
                    }

                    SetHightlightImageBool(false);

                    // The cursor position is re-read in grid client coordinates, because e.X is
                    // cell-relative while the image bounds are built from ColumnX.
                    var point = PointToClient(Cursor.Position);
                    var hit = HitTest(point.X, point.Y);
                    // The image area is the _imageBlockWidth strip that ends _leftRightPadding
                    // pixels before the column's right edge. ColumnX 100, width 120, padding 4 and
                    // image 16 give 200 < X < 216. The header-type test comes first, so
                    // ColumnIndex is valid before Columns is indexed.
                    if (hit.Type == DataGridViewHitTestType.ColumnHeader && (((hit.ColumnX + Columns[hit.ColumnIndex].Width - _leftRightPadding) - _imageBlockWidth) < point.X) && (point.X < (hit.ColumnX + Columns[hit.ColumnIndex].Width - _leftRightPadding)))
                    {
                        SetHightlightImageBool(true);
                        return;
                    }
                }
                else if (_hoverColumnDisplayIndex != -1)
                {
                    // Moving over data cells clears any header boundary highlight left from
                    // hovering the header.
                    _hoverColumnDisplayIndex = -1;
                    Invalidate(new Rectangle(0, 0, this.Width, ColumnHeadersHeight));
                }
            }
            catch (Exception exc)
            {
                try
                { 
                    await WinFormsServiceProvider.Logger.Error_UI(exc, "OnCellMouseMove");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The header strip is invalidated only when the flag actually changes, so repeated calls
        /// with the same value cause no repaint.
        /// </summary>
        private void SetHightlightImageBool(bool hightLightImage)
        {
            if (_highlightImage != hightLightImage)
            {
                _highlightImage = hightLightImage;
                Invalidate(new Rectangle(0, 0, this.Width, ColumnHeadersHeight));
            }
        }

        /// <summary>
        /// Tracks the data cell under the cursor in _mouseInCell and repaints it so hover styling
        /// appears; OnCellMouseLeave repaints the cell being left.
        /// </summary>
        protected override async void OnCellMouseEnter(DataGridViewCellEventArgs e)
        {
            base.OnCellMouseEnter(e);
            try
            {
                //We will keep track of which cell is under the cursor
                if (e.RowIndex > -1 && e.ColumnIndex > -1)
                {
                    var thisCell = this.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    if (thisCell != _mouseInCell)
                    {
                        _mouseInCell = thisCell;
                        InvalidateCell(_mouseInCell);
                    }
                }
            }
            catch (Exception exc)
            {
                try
                { 
                    await WinFormsServiceProvider.Logger.Error_UI(exc, "OnCellMouseEnter");
                }
                catch (Exception)
                {
                }
            }
        }

        protected override async void OnCellMouseLeave(DataGridViewCellEventArgs e)
        {
            base.OnCellMouseLeave(e);
            try
            {
                // The hover cell is cleared before the repaint so it redraws without hover. The
                // index check skips cells no longer in the grid, whose indexes are -1.
                if (_mouseInCell != null)
                {
                    DataGridViewCell oldCell = _mouseInCell;
                    _mouseInCell = null;

                    if (oldCell.RowIndex >= 0 && oldCell.ColumnIndex >= 0)
                        InvalidateCell(oldCell);
                }

                // While the grid's context menu is open, the header colour and hover index are
                // left as they are.
                if (_gridContextMenuVisible)
                    return;

                if (e.RowIndex == -1)
                {
                    Columns[e.ColumnIndex].HeaderCell.Style.ForeColor = ThemeColors.DGV_HeaderForeColor;

                    // The hover boundary is kept when the cursor leaves a header during a column
                    // drag or while the left button is held.
                    if (_draggedDisplayIndex == -1 && MouseButtons != MouseButtons.Left)
                    {
                        _hoverColumnDisplayIndex = -1;
                        Invalidate(new Rectangle(0, 0, this.Width, ColumnHeadersHeight));
                    }
                }
                else
                {
                    // Leaving a data row drops its collapse glyph hover, with a repaint only if
                    // the flag was set.
                    var row = this.Rows[e.RowIndex].Tag as DisplayRow<T>;

                    if (row != null && row.CollapseGlyphHover)
                    {
                        row.CollapseGlyphHover = false;
                        InvalidateRow(e.RowIndex);
                    }
                }
            }
            catch (Exception exc)
            {
                try
                { 
                    await WinFormsServiceProvider.Logger.Error_UI(exc, "OnCellMouseLeave");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// A click inside a row's GroupTitleRectangle, tested against control-relative mouse
        /// coordinates, toggles the collapse state of a group row. The refresh then runs without
        /// rebuilding columns or scrolling.
        /// </summary>
        protected override async void OnMouseClick(MouseEventArgs e)
        {
            try
            {
                base.OnMouseClick(e);

                var hitTestInfo = HitTest(e.X, e.Y);

                if (hitTestInfo.RowIndex > -1)
                {
                    var row = this.Rows[hitTestInfo.RowIndex].Tag as DisplayRow<T>;

                    if (row != null)
                    {
                        if (row.GroupTitleRectangle.Contains(e.Location))
                        {
                            var rowToUpdate = ((DisplayRow<T>)this.Rows[hitTestInfo.RowIndex].Tag);
                                                       

                            if (rowToUpdate != null)
                            {
                                if (rowToUpdate.IsGroup)
                                {
                                    rowToUpdate.GroupIsCollapsed = !rowToUpdate.GroupIsCollapsed;

                                    var updateInfo = new DgvUpdateInformation()
                                    {
                                        UpdateDisplayTree = false,
                                        UpdateDisplayColumns = false,
                                        UpdateMemoryTable = true,
                                        AllowAutoScroll = false,
                                        UseExistingData = true
                                    };

                                    await ProcessUpdate(updateInfo);
                                }                                    
                                                                                             
                                // After the click, glyph hover is cleared on every displayed row,
                                // because the refresh can put different rows under the cursor.
                                // With row 10 first and 20 rows displayed, rows 10 through 29 are
                                // scanned.
                                var displayedRows = DisplayedRowCount(true);
                                int firstDisplayedRow = FirstDisplayedCell.RowIndex;
                                var lastDisplayedRow = firstDisplayedRow + displayedRows - 1;

                                for (int rowInView = firstDisplayedRow; rowInView <= lastDisplayedRow; rowInView++)
                                {
                                    DataGridViewRow gridViewRow = Rows[rowInView];
                                    var displayRow = gridViewRow.Tag as DisplayRow<T>;

                                    if (displayRow != null && displayRow.CollapseGlyphHover)
                                    {
                                        displayRow.CollapseGlyphHover = false;
                                        InvalidateRow(gridViewRow.Index);
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception exc)
            {
                try
                { 
                    await WinFormsServiceProvider.Logger.Error_UI(exc, "OnMouseClick");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Keeps CollapseGlyphHover in step with whether the cursor is inside the hovered row's
        /// group title rectangle. The row is invalidated only when the flag flips, not on every
        /// move.
        /// </summary>
        protected override async void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            try
            {
                var hitTestInfo = HitTest(e.X, e.Y);

                if (hitTestInfo.RowIndex > -1)
                {
                    var row = this.Rows[hitTestInfo.RowIndex].Tag as DisplayRow<T>;

                    if (row != null)
                    {
                        if (row.GroupTitleRectangle.Contains(e.Location) && !row.CollapseGlyphHover)
                        {
                            row.CollapseGlyphHover = true;
                            InvalidateRow(hitTestInfo.RowIndex);
                        }

                        if (!row.GroupTitleRectangle.Contains(e.Location) && row.CollapseGlyphHover)
                        {
                            row.CollapseGlyphHover = false;
                            InvalidateRow(hitTestInfo.RowIndex);
                        }
                    }
                }
            }
            catch(Exception exc)
            {
                try
                { 
                    await WinFormsServiceProvider.Logger.Error_UI(exc, "OnMouseMove");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// AutoResizeColumn fits the column to its displayed cells, and setting Handled stops the
        /// base call from applying its own automatic resize. AutoSizeColumn then applies this
        /// grid's sizing, and the base call still raises the ColumnDividerDoubleClick event.
        /// </summary>
        protected override async void OnColumnDividerDoubleClick(DataGridViewColumnDividerDoubleClickEventArgs e)
        {
            try
            {
                AutoResizeColumn(e.ColumnIndex, DataGridViewAutoSizeColumnMode.DisplayedCells);
                e.Handled = true;
                AutoSizeColumn(e.ColumnIndex);
                base.OnColumnDividerDoubleClick(e);
            }
            catch (Exception exc)
            {
                try
                { 
                    await WinFormsServiceProvider.Logger.Error_UI(exc, "OnColumnDividerDoubleClick");
                }
                catch (Exception)
                {
                }
            }
        }

    }
}
