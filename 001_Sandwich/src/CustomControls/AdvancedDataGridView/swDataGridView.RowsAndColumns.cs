/*
 * Builds a tree of display rows for a grouped grid and keeps the WinForms columns and row count in
 * step with it. Each row gets a path key made of its grouped-column values joined by '|' plus its
 * hash; CreateNewDisplayRow drops the last segment and asks GetOrCreateGroupDisplayRowFromPathKey
 * for the parent, which recursively creates any missing ancestor groups and stores them in
 * _displayTree. UpdateColumns matches Columns to _groupByColumns and DisplayColumns: frozen group
 * columns are inserted first, display columns follow in ColumnIndex order, stale columns are
 * removed, and a fill spacer is added when no column fills. RefreshGrid sizes the grid to
 * _displayMemoryTable, read under its lock, keeps the scroll position and current cell, and sets
 * the group header arrows. The methods that touch the control re-run themselves on the UI thread
 * and return early while the control is disposing.
 */
#nullable disable

using Sandwich.ServiceProviders;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace Sandwich.CustomControls.AdvancedDataGridView;

public partial class swDataGridView<T> : DataGridView, IswDataGridView where T : IDisplayObject, IAggregator<T>, new()
{
    /// <summary>
    ///     Creates the base display row to be used in the displayed tree
    ///     Ensures the parent also gets created if the parent is requested
    /// </summary>
    /// <param name="item"></param>
    /// <param name="groupsToPrune"></param>
    /// <returns></returns>
    private DisplayRow<T> CreateNewDisplayRow(T item, Dictionary<string, DisplayRow<T>> groupsToPrune)
    {
        // The leaf row carries the caller's item, while group rows are built separately with a
        // fresh T as their Row.
        var displayRow = new DisplayRow<T> { Row = item };

        displayRow.IsGroup = false;
        // With grouping on two columns holding "EU" and an empty value, and row hash H, the key is
        // "EU|Other|H".
        displayRow.GroupPathKey = ComputeGroupPathKey(displayRow);
        // A leaf always sits one level below the deepest group, so its depth is the number of
        // grouped columns.
        displayRow.GroupDepth = _groupByColumns.Count;

        var parentKeys = displayRow.GroupPathKey.Split('|', StringSplitOptions.None).ToList();
        // Dropping the hash segment leaves the parent group's key; "EU|Other|H" becomes
        // "EU|Other". With no grouping the key is only the hash, so the parent key is empty.
        parentKeys.RemoveAt(parentKeys.Count - 1); //remove this row

        // An empty parent key returns null, so ungrouped rows are added to the tree without a
        // parent.
        var parentRow = GetOrCreateGroupDisplayRowFromPathKey(string.Join('|', parentKeys));

        if (parentRow != null)
        {
            displayRow.ParentRow = parentRow;
            parentRow.AddChild(displayRow);
        }

        _displayTree.Add(displayRow.Hash, displayRow);
        return displayRow;
    }

    /// <summary>
    ///     Creates a path that represents the value of all the grouped columns plus the object hash at the end
    /// </summary>
    /// <param name="displayRow"></param>
    /// <returns></returns>
    private string ComputeGroupPathKey(DisplayRow<T> displayRow)
    {
        // Group rows and leaf rows share this format so that a leaf's key minus its last segment
        // equals its parent group's key.
        var groupingKey = string.Empty;
        foreach (var column in _groupByColumns)
        {
            var val = displayRow.GetValue(column.DataBoundProperty);

            if (val == null || val == "")
            {
                // Empty values are grouped under "Other" so the key keeps one segment per grouped
                // column.
                val = "Other";
            }
            groupingKey = $"{groupingKey}{val}|";
        }

        if (!displayRow.IsGroup)
        {
            // Only leaf rows get the hash suffix; a group's key ends in its last grouped value.
            groupingKey += displayRow.Hash;
        }

        if (groupingKey.EndsWith("|"))
        {
            // Strips the trailing separator that group rows, and leaves with no grouping, would
            // otherwise keep.
            groupingKey = groupingKey.Remove(groupingKey.Length - 1);
        }

        return groupingKey;
    }

    /// <summary>
    ///     Builds the display row if this specific group has not been displayed before
    /// </summary>
    /// <param name="groupPathKey"></param>
    /// <returns></returns>
    private DisplayRow<T> GetOrCreateGroupDisplayRowFromPathKey(string groupPathKey)
    {

        // An empty key means the caller has no parent group; this is how top-level groups and
        // ungrouped rows end the recursion.
        if (string.IsNullOrEmpty(groupPathKey))
        {
            return null;
        }

        // Groups already built are returned as they are, so a group is created only once however
        // many leaves land in it.
        if (_displayTree.ContainsKey(groupPathKey))
        {
            return _displayTree[groupPathKey];
        }

        //create new object
        var newRowObject = new T();

        var allPathKeys = groupPathKey.Split('|', StringSplitOptions.None).ToList();

        //Pull off latest key, this is the ObjectHash value, we don't care about this for the grid because this is a group
        if (Guid.TryParse(allPathKeys.Last(), out _))
        {
            // A segment that parses as a Guid is taken to be a row hash, so it does not count
            // toward the group depth.
            allPathKeys.RemoveAt(allPathKeys.Count - 1);
        }

        // The number of segments picks the grouped column: "EU|Other" has two segments, so this
        // group uses the second grouped column and gets depth 1.
        var thisDisplayColumn = _groupByColumns[allPathKeys.Count - 1];

        // The group's Row is a new T with no source item; the group is marked and labelled from
        // the grouped column's header and bound property.
        var groupRow = new DisplayRow<T>
        {
            //setting to groupby index causes problems because rows can be non grouped
            Row = newRowObject,
            IsGroup = true,
            GroupDepth = allPathKeys.Count - 1,
            GroupPathKey = groupPathKey,
            GroupName = thisDisplayColumn.ColumnHeader,
            GroupedOn = thisDisplayColumn.DataBoundProperty,
            GroupIsCollapsed = CollapseGroupsOnCreation
        };

        // A key with more than one segment has a parent group; "EU|Other" recurses with "EU",
        // which is created first if it is missing.
        if (allPathKeys.Count > 1)
        {
            groupRow.ParentRow = GetOrCreateGroupDisplayRowFromPathKey(
                string.Join('|', allPathKeys.Take(allPathKeys.Count - 1)));
            // The parent's values are cleared when a child group is attached, before the child is
            // added.
            groupRow.ParentRow.ClearValues();
            groupRow.ParentRow.AddChild(groupRow);
        }

        // The indexer assignment overwrites rather than throws if an entry with the same hash is
        // already present.
        _displayTree[groupRow.Hash] = groupRow;
        return groupRow;
    }

    /// <summary>
    ///     This is needed due to grouping being auto collapsed on refresh, this just ensures all the underlying data groups
    ///     maintain their state
    /// </summary>
    /// <param name="underlyingDisplayList"></param>
    /// <param name="currentStates"></param>
    private void SetCollapseStateForNewRows(IEnumerable<DisplayRow<T>> underlyingDisplayList, IReadOnlyList<DisplayRow<T>> currentStates)
    {
        // True only when no sibling at this level is expanded, including an empty level. New rows
        // then follow their siblings: all collapsed keeps new ones collapsed, and any expanded
        // sibling makes new ones expanded.
        var collapsedByDefault = underlyingDisplayList.Count(x => !x.GroupIsCollapsed) == 0;
        foreach (var item in underlyingDisplayList)
        {
            // Rows already in currentStates, matched by Equals, keep their state. With a null
            // currentStates nothing is changed, but the recursion still walks every level.
            if (currentStates != null && currentStates.Count(x => item.Equals(x)) == 0)
            {
                item.GroupIsCollapsed = collapsedByDefault;
            }

            // Recurses into child groups, each level working out its own default from its own
            // siblings.
            SetCollapseStateForNewRows(item.Groups, currentStates);
        }

    }

    /// <summary>
    ///     Updates the gridview columns where necessary
    /// </summary>
    private void UpdateColumns()
    {
        try
        {
            // Returning here avoids touching Columns on a control that is being torn down.
            if (IsDisposed || Disposing)
            {
                //Disposing can cause this to fire, since this is no longer important, just ignore
                return;
            }

            if (InvokeRequired)
            {
                // Column edits must run on the UI thread, so the call is replayed there and this
                // pass ends.
                Invoke(() => { UpdateColumns(); });
                return;
            }
            //Start with what is currently displayed
            var currentlyDisplayed = new List<string>();
            // Starts with every current column name. Names still in this list at the end have no
            // matching group or display column and are removed.
            foreach (DataGridViewColumn col in Columns)
            {
                currentlyDisplayed.Add(col.Name);
            }

            if (DisplayColumns.Count > 0)
            {
                var counter = 0;
                // Columns with ColumnIndex -1 have no position and are given one after the highest
                // set index. If all are -1, max becomes 0 and three such columns get 0, 1 and 2.
                var max = DisplayColumns.Max(x => x.ColumnIndex);
                if (max == -1) max = 0; //case where all columns are -1
                foreach (var setCol in DisplayColumns.Where(x => x.ColumnIndex == -1))
                {
                    setCol.ColumnIndex = counter + max;
                    counter++;
                }

                // Group columns go at positions 0 to n-1 in grouping order. RefreshGrid relies on
                // this, because it looks up Columns by group depth.
                for (var g = 0; g < _groupByColumns.Count; g++)
                {
                    var groupName = "GroupedOn: " + _groupByColumns[g].ColumnHeader;
                    if (currentlyDisplayed.Count(x => x == groupName) == 0)
                    {
                        var column = new DataGridViewColumn
                        {
                            Name = groupName,
                            HeaderText = "⏷",
                            DataPropertyName = "GroupName",
                            CellTemplate = new DataGridViewTextBoxCell(),
                            Width = _groupedColumnWidth,
                            Frozen = true,
                            Resizable = DataGridViewTriState.False,
                            Tag = _groupByColumns[g].DataBoundProperty,
                            ToolTipText = ""
                        };
                        column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                        Columns.Insert(g, column);
                    }
                    else
                    {
                        // Taking a still-needed group column off the list keeps the cleanup below
                        // from removing it.
                        currentlyDisplayed.Remove(groupName); //Don't remove
                    }
                }

                //Remove any columns not displayed
                foreach (var columnName in currentlyDisplayed)
                {
                    // Only columns without a DisplayColumn tag are removed here, which is how
                    // stale group columns go. Display columns are dealt with by name in the loop
                    // below and in the final sweep.
                    if (Columns.Contains(columnName) && Columns[columnName].Tag is not DisplayColumn && columnName != _rightSpacerColumnName)
                    {
                        Columns.Remove(columnName);
                    }
                }

                var colCount = 0;
                foreach (var col in DisplayColumns.OrderBy(x => x.ColumnIndex))
                {
                    var isVisible = col.IsVisible;
                    // Grouped columns are hidden when the settings ask for it, since their values
                    // already show in the group rows.
                    if (col.GroupByIndex > -1 && DisplaySettings.HideGroupedColumns)
                    {
                        isVisible = false;

                    }
                    var colName = col.ColumnHeader;
                    // A column with an empty header is named by its position in order, so its name
                    // is still unique.
                    if (colName == "")
                    {
                        colName = colCount + "";
                    }

                    if (currentlyDisplayed.Count(x => x == colName) == 0)
                    {
                        var column = CreateColumn(col);
                        column.Name = colName;
                        // The "(User)" marker in a header becomes the user's base currency in
                        // parentheses.
                        column.HeaderText = col.ColumnHeader.Replace("(User)", "(" + Sandwich.Forms.UserSettings.Instance.UserBaseCurrency + ")");
                        column.DataPropertyName = col.DataBoundProperty.Name;

                        column.Tag = col;
                        column.CellTemplate = CreateCellTemplate(col.DataGridViewColumnType);
                        // A width of 0 means no width was set, so the column defaults to 100
                        // pixels.
                        column.Width = col.ColumnWidth == 0 ? 100 : col.ColumnWidth;
                        column.SortMode = DataGridViewColumnSortMode.Programmatic; //so inbuilt sort images don't get in the way
                        column.Frozen = col.Frozen;
                        column.ToolTipText = col.ToolTipText;
                        column.Visible = isVisible;
                        column.DefaultCellStyle.Alignment = col.ColumnAlignment;
                        column.AutoSizeMode = col.AutoSizeMode;
                        if (col.AutoSizeMode == DataGridViewAutoSizeColumnMode.Fill)
                        {
                            //Givin a min width to ensure columns appear as this behaves in very weird ways
                            column.MinimumWidth = col.ColumnWidth == 0 ? 100 : col.ColumnWidth;
                        }

                        // Left and right cell padding reserve room for visible prefix and suffix
                        // affixes, and keep the existing top and bottom padding.
                        var suffixPixels = GetTotalAffixPlaceHolderSize(col.Suffixes);
                        var prefixPixels = GetTotalAffixPlaceHolderSize(col.Prefixes);
                        column.DefaultCellStyle.Padding = new Padding(prefixPixels, column.DefaultCellStyle.Padding.Top,
                            suffixPixels, column.DefaultCellStyle.Padding.Bottom);

                        if (!string.IsNullOrWhiteSpace(col.DefaultFormat))
                        {
                            column.DefaultCellStyle.Format = col.DefaultFormat;
                        }

                        Columns.Add(column);
                        // Display columns are placed after the group columns, so the group columns
                        // stay leftmost.
                        column.DisplayIndex = colCount + _groupByColumns.Count;
                    }
                    else
                    {
                        // Existing columns are updated in place for visibility, order and affix
                        // padding. Type, width and format set at creation are not re-applied.
                        Columns[colName].Visible = isVisible;
                        Columns[colName].DisplayIndex = colCount + _groupByColumns.Count;

                        var suffixPixels = GetTotalAffixPlaceHolderSize(col.Suffixes);
                        var prefixPixels = GetTotalAffixPlaceHolderSize(col.Prefixes);
                        Columns[colName].DefaultCellStyle.Padding = new Padding(prefixPixels, Columns[colName].DefaultCellStyle.Padding.Top,
                            suffixPixels, Columns[colName].DefaultCellStyle.Padding.Bottom);

                        currentlyDisplayed.Remove(colName);  //remove from this list as its still present
                    }
                    colCount++;

                }

            }

            // Removes every name still listed, including display columns that are gone. The spacer
            // is never taken off the list, so it is removed here too and re-added below when
            // needed.
            foreach (var columnName in currentlyDisplayed)
            {
                if (Columns.Contains(columnName))
                {
                    Columns.Remove(columnName);
                }

            }

            // Without a Fill column the grid would leave empty space on the right, so a narrow
            // spacer column takes up the rest.
            if (!DisplayColumns.Any(x => x.AutoSizeMode == DataGridViewAutoSizeColumnMode.Fill))
            {
                var manageWidth = new DataGridViewColumn
                {
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                    CellTemplate = new DataGridViewTextBoxCell(),
                    MinimumWidth = 2,
                    Name = _rightSpacerColumnName,
                    HeaderText = "",

                };
                Columns.Add(manageWidth);
            }
        }
        catch (ObjectDisposedException)
        {
            // Disposal races are counted rather than logged each time; a warning goes out on every
            // fifth one.
            _objectDisposedExceptionCounter++;
            if (_objectDisposedExceptionCounter % 5 == 0)
            {
                WinFormsServiceProvider.Logger.LogWarningMessageOnce(Name + " has encountered " + _objectDisposedExceptionCounter + 
                                                                     " ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
            }
        }
        catch (Exception ex)
        {
            // Any other failure is logged and swallowed, so the grid keeps whatever column state
            // it reached.
            WinFormsServiceProvider.Logger?.Error(ex, "UpdateColumns");
        }
    }

    /// <summary>
    /// Adds up the reserved pixel width of visible affixes that have a type. Affixes of 12 and 8
    /// pixels give 20, an empty list gives 0.
    /// </summary>
    private int GetTotalAffixPlaceHolderSize(List<Affix> affixes)
    {
        var sum = 0;
        foreach (var prefix in affixes)
        {
            if (prefix.Type != DisplayColumnAffixType.None && prefix.IsVisible)
            {
                sum += prefix.PlaceHolderSize;
            }
        }
        return sum;
    }

    /// <summary>
    ///     This is taken from progress dialog form, doing this singa on suspending layouts causes instability,
    ///     should invest some time to understand why
    /// </summary>
    /// <param name="suspend"></param>
    private void InvokeLayoutOperation(bool suspend)
    {
        // Layout suspend and resume must run on the UI thread. Callers need to pair a suspend with
        // a resume, or layout stays suspended.
        if (InvokeRequired)
        {
            if (IsDisposed || Disposing)
            {
                //Disposing can cause this to fire, since this is no longer important, just ignore
                return;
            }

            Invoke(() => { InvokeLayoutOperation(suspend); });
            return;
        }

        if (suspend)
        {
            SuspendLayout();
        }
        else
        {
            ResumeLayout();
        }
    }

    /// <summary>
    ///     Converts the dataGridViewColumnType into a DataGridViewCell class type instance
    /// </summary>
    /// <param name="dataGridViewColumnType"></param>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    private DataGridViewCell CreateCellTemplate(DataGridViewColumnType dataGridViewColumnType)
    {
        // Maps the column type to its cell template. It must match CreateColumn for the same type,
        // and an unknown type throws.
        switch (dataGridViewColumnType)
        {
            case DataGridViewColumnType.DataGridViewTextBoxColumn:
                return new DataGridViewTextBoxCell();
            case DataGridViewColumnType.DataGridViewCheckBoxColumn:
                return new DataGridViewCheckBoxCell();
            case DataGridViewColumnType.DataGridViewImageColumn:
                return new DataGridViewImageCell();
            case DataGridViewColumnType.DataGridViewButtonColumn:
                // The button cell is given a flat style with a transparent back colour so it
                // blends into the grid.
                return new swDataGridViewButtonCell() //for some reason this cell was missing the flat setting, had to manually set
                {
                    FlatStyle = FlatStyle.Flat,
                    Style =
                    {
                        BackColor = Color.Transparent
                    }
                };
            case DataGridViewColumnType.DataGridViewComboBoxColumn:
                return new DataGridViewComboBoxCell();
            case DataGridViewColumnType.DataGridViewLinkColumn:
                return new DataGridViewLinkCell();
            case DataGridViewColumnType.DataGridViewProgressColumn:
                return new DataGridViewProgressCell();
            case DataGridViewColumnType.DataGridViewSWInstrumentCell:
                return new DataGridViewDisplayInstrumnetCell();
            default:
                throw new Exception($"Unknown DataGridView Column type {dataGridViewColumnType}");
        }
    }

    /// <summary>
    ///     Converts the dataGridViewColumnType into a DataGridViewColumn class type instance
    /// </summary>
    /// <param name="displayColumn"></param>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    private DataGridViewColumn CreateColumn(DisplayColumn displayColumn)
    {
        // An image column takes its image from the DisplayColumn; the other types are built with
        // defaults and set up in UpdateColumns.
        switch (displayColumn.DataGridViewColumnType)
        {
            case DataGridViewColumnType.DataGridViewTextBoxColumn:
                return new DataGridViewTextBoxColumn();
            case DataGridViewColumnType.DataGridViewCheckBoxColumn:
                return new DataGridViewCheckBoxColumn();
            case DataGridViewColumnType.DataGridViewImageColumn:
                return new DataGridViewImageColumn { Image = displayColumn.Image };
            case DataGridViewColumnType.DataGridViewButtonColumn:
                return new DataGridViewButtonColumn();
            case DataGridViewColumnType.DataGridViewComboBoxColumn:
                return new DataGridViewComboBoxColumn();
            case DataGridViewColumnType.DataGridViewLinkColumn:
                return new DataGridViewLinkColumn();
            case DataGridViewColumnType.DataGridViewProgressColumn:
                return new DataGridViewProgressColumn();
            case DataGridViewColumnType.DataGridViewSWInstrumentCell:
                return new DataGridViewDisplayInstrumnetColumn();
            default:
                throw new Exception("Unknown DataGridView Column type " + displayColumn.DataGridViewColumnType);
        }
    }

    /// <summary>
    ///     Refreshes the grid to display any pending changes, this uses a lot of memory 
    /// </summary>
    /// <param name="allowAutoScroll"></param>
    /// <returns></returns>
    private async Task RefreshGrid(bool allowAutoScroll)
    {
        try
            {
                if (IsDisposed || Disposing)
                {
                    //Disposing can cause this to fire, since this is no longer important, just ignore
                    return;
                }

                if (InvokeRequired)
                {
                    // Invoke runs the lambda on the UI thread and hands back its Task, which is
                    // awaited so the caller waits for the refresh to finish.
                    await (Task)Invoke(new Func<Task>(async () =>
                    {
                        await RefreshGrid(allowAutoScroll);
                    }));
                    return;
                }

                // Grid work is skipped if this thread is not single-threaded apartment, even after
                // the marshalling above.
                if (Thread.CurrentThread.ApartmentState != ApartmentState.STA)
                {
                    return;
                }

                var autoScrollNeeded = false;
                // The grid is treated as pinned to the bottom when the last row shows and the
                // first does not; such a view is scrolled back to the last row after the refresh.
                if (allowAutoScroll && RowCount > 0 && Rows[RowCount - 1].Displayed && !Rows[0].Displayed)
                {
                    autoScrollNeeded = true;
                }

                //This is to ensure when new grid items arrive, grid doesn't jump around
                var topRowDisplayIndex = -1;

                //This nasty little excursion is because RowCount = XXX will cause an exception if its being used
                //by another thread and exceptions cause flooring of the grid and its best to avoid then
                var displayingRowCount = -1;
                lock (_displayMemoryTableLockObject)
                {
                    // Only the count is read under the lock, so the table can change again before
                    // RowCount is set.
                    displayingRowCount = _displayMemoryTable.Count;
                }

                // Shrinking goes through a full clear, with the top row, current cell and
                // selection saved and restored. Growing only raises RowCount.
                if (displayingRowCount < RowCount)
                {
                    var oldRowIndex = CurrentCell?.RowIndex ?? 0;
                    var oldColumnIndex = CurrentCell?.ColumnIndex ?? 0;
                    // Raised while rows are cleared and the current cell restored, so
                    // selection-changed handling can ignore these changes.
                    _ignoreSelectionChangedDueToGridRefresh = true;
                    topRowDisplayIndex = FirstDisplayedScrollingRowIndex;
                    Rows.Clear();

                    //this clearing code slows down refreshes by a LOT
                    RowCount = displayingRowCount;
                    ClearSelection();

                    // The old current cell is restored only if its row still exists and the cell
                    // is visible; otherwise nothing is selected.
                    if (Rows.Count > oldRowIndex)
                    {
                        var oldCell = Rows[oldRowIndex].Cells[oldColumnIndex];
                        if (oldCell.Visible)
                        {
                            CurrentCell = oldCell;
                        }
                    }
                    _ignoreSelectionChangedDueToGridRefresh = false;
                }
                else
                {
                    RowCount = displayingRowCount;
                }

                // The saved top row is restored only if it still exists after shrinking, so the
                // view does not jump to the top.
                if (topRowDisplayIndex != -1 && displayingRowCount > topRowDisplayIndex)
                {
                    FirstDisplayedScrollingRowIndex = topRowDisplayIndex;
                }

                //Colors groups based on depth, this is just a visual thing
                var lastTagAndCollapseState = new Dictionary<int, bool?>();
                var groups = new List<DisplayRow<T>>();
                lock (_displayMemoryTableLockObject)
                {
                    groups = _displayMemoryTable.Where(x => x.IsGroup).ToList();
                }

                foreach (var group in groups)
                {
                    if (!lastTagAndCollapseState.ContainsKey(group.GroupDepth))
                    {
                        lastTagAndCollapseState[group.GroupDepth] = group.GroupIsCollapsed;
                    }

                    // Once groups at a depth differ, the entry becomes null and stays null,
                    // because null never equals a group's bool state.
                    if (lastTagAndCollapseState[group.GroupDepth] != group.GroupIsCollapsed)
                    {
                        lastTagAndCollapseState[group.GroupDepth] = null;
                    }

                }

                foreach (var pair in lastTagAndCollapseState)
                {
                    // The key is the group depth, which is also the index of that depth's group
                    // column. The tag check leaves display columns unchanged.
                    if (Columns[pair.Key].Tag is not DisplayColumn)
                    {
                        // ⏵ shows only when every group at that depth is collapsed; mixed or
                        // expanded depths show ⏷.
                        if (pair.Value ?? false)
                        {
                            Columns[pair.Key].HeaderText = "⏵";
                        }
                        else
                        {
                            Columns[pair.Key].HeaderText = "⏷";

                        }
                    }

                }

                if (autoScrollNeeded && RowCount > 0)
                {
                    // Scrolls to the new last row so a grid pinned to the bottom follows the
                    // arriving rows.
                    FirstDisplayedScrollingRowIndex = RowCount - 1;
                }

            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex, "RefreshGrid");
            }
        }

    /// <summary>
    /// Hides the base Invalidate so nothing is repainted while ShowGridData is false.
    /// </summary>
    public void Invalidate()
    {
        if (ShowGridData)
        {
            base.Invalidate();
        }
    }


}
