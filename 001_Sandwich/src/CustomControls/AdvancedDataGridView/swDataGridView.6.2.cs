/*
 * Keeps a generic grid's rows, columns and display settings in step with its data and column
 * templates. Every update passes through ProcessUpdate, which holds a semaphore so that only one
 * update runs at a time. It can rebuild the display tree from new or existing data and refresh the
 * column layout. It can also refill the memory table from the tree's top-level rows. RefreshGrid
 * then resizes the grid's rows to that table on the UI thread. Column templates go through
 * UpdateDisplayColumnsFrom, which falls back to the grid's embedded "Default" template when
 * applying a template throws.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using HtmlAgilityPack;
using Newtonsoft.Json;
using MITEVEX.Engine;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.SystemOperations;
using MITEVEX.Engine.Misc;
using MITEVEX.Models;
using Telegram.BotAPI.AvailableMethods;
using ColumnSortMode = MITEVEX.Engine.ColumnSortMode;
using Color = System.Drawing.Color;
using Control = System.Windows.Forms.Control;
using Cursors = System.Windows.Forms.Cursors;
using DataGridView = System.Windows.Forms.DataGridView;
using DataGridViewAdvancedBorderStyle = System.Windows.Forms.DataGridViewAdvancedBorderStyle;
using DataGridViewAutoSizeColumnMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode;
using DataGridViewColumn = System.Windows.Forms.DataGridViewColumn;
using DataGridViewContentAlignment = System.Windows.Forms.DataGridViewContentAlignment;
using DataGridViewHeaderBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle;
using DataGridViewSelectionMode = System.Windows.Forms.DataGridViewSelectionMode;
using DataGridViewTextBoxColumn = System.Windows.Forms.DataGridViewTextBoxColumn;
using ListSortDirection = System.ComponentModel.ListSortDirection;
using SortOrder = System.Windows.Forms.SortOrder;
using TextBox = System.Windows.Forms.TextBox;
using Timer = System.Windows.Forms.Timer;
using System.Collections.Concurrent;
using System.Drawing.Text;
using ConcurrentCollections;
using log4net;
using Exception = System.Exception;
using System.Reflection.Emit;
using System.Threading;
using System.Threading.Tasks;
using Sandwich.PortfolioManager.Forms;
using Sandwich.winform;
using System.ComponentModel.Design;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public partial class swDataGridView<T> : DataGridView, IswDataGridView where T: IDisplayObject, IAggregator<T>, new()
    {
        /// <summary>
        /// Runs one full update, with the flags in the DgvUpdateInformation choosing which stages
        /// happen. Callers await it, so they resume only after any earlier update has released the
        /// semaphore.
        /// </summary>
        private async Task ProcessUpdate(DgvUpdateInformation dgvUpdateInformation)
        {
            try
            {
                // The wait is released in the finally block, so an exception in any stage still
                // lets the next queued update run.
                await _gridUpdateSemaphore.WaitAsync();

                // Group and sort columns are recomputed from DisplayColumns on every update, and
                // an index of -1 means the column takes no part. For example, GroupByIndex values
                // 1, -1 and 0 give a grouping order of the third column, then the first.
                _groupByColumns = DisplayColumns.Where(x => x.AllowGroupBy && x.GroupByIndex != -1).OrderBy(x => x.GroupByIndex).ToList();
                _sortByColumns = DisplayColumns.Where(x => x.AllowSortBy && x.SortByIndex != -1).OrderBy(x => x.SortByIndex).ToList();
                var groupByColumnsString = _groupByColumns.Select(x => x.DataBoundProperty.Name).ToList();
            
                // New data builds the tree from NewDataList. UseExistingData rebuilds the tree
                // from the data list already held, as happens after a template or column change.
                if (dgvUpdateInformation.UpdateDisplayTree && !dgvUpdateInformation.UseExistingData) UpdateFromNewIncomingData(dgvUpdateInformation, groupByColumnsString);
                else if (dgvUpdateInformation.UpdateDisplayTree) RebuildTreeFromDataList();

                if (dgvUpdateInformation.UpdateDisplayColumns) UpdateColumns();
                
                if (dgvUpdateInformation.UpdateMemoryTable) 
                {
                    // The memory table is cleared under its lock because RefreshGrid reads its
                    // count and group rows under the same lock. It is then refilled starting from
                    // the depth-0 rows of the tree.
                    lock (_displayMemoryTableLockObject) _displayMemoryTable.Clear();
                    var topLevelRows = _displayTree.Values.Where(x => x.GroupDepth == 0).ToList();
                    AddRowsToMemoryTable(topLevelRows);
                    await RefreshGrid(dgvUpdateInformation.AllowAutoScroll);
                }
                // Selects the first row only when no row is selected yet, so an existing user
                // selection survives the refresh.
                if (AutoSelectFirstRow && _displayMemoryTable.Count > 0 && _displayMemoryTable.All(x=>x.Selected == false))  _displayMemoryTable.First().Selected = true;

                if (InvokeRequired)
                {
                    // Invalidate is marshalled to the UI thread, but skipped once the control is
                    // being torn down.
                    if(IsDisposed || Disposing) return;
                    Invoke((() => { Invalidate(); }));
                }
                else
                {
                    Invalidate();
                }
            }
            catch (Exception e)
            {
                Loggers.Instance?.LoggerSync?.Error(e, nameof(ProcessUpdate));
            }
            finally
            {
                try
                {
                    // DataGridChanged is raised even when an earlier step failed. It has its own
                    // try block so that a throwing handler cannot skip the semaphore release
                    // below.
                    DataGridChanged?.Invoke(this, new swDataGridEventArgs( _dataList.Cast<object>(), _filteredDataList.Cast<object>()));
                }
                catch (Exception e)
                {
                    Loggers.Instance?.LoggerSync?.Error(e, nameof(ProcessUpdate));
                }
                _gridUpdateSemaphore.Release();
            }
        }
        
        /// <summary>
        /// Makes the grid's RowCount match the memory table and restores the scroll position, the
        /// current cell and the group header glyphs. Off the UI thread it marshals to
        /// ProcessRefreshGrid instead.
        /// </summary>
        private async Task RefreshGrid(bool allowAutoScroll)
        {
            try
            {
                if (IsDisposed || Disposing) return;

                if (InvokeRequired) await Invoke(async () =>
                {
                    await ProcessRefreshGrid(allowAutoScroll);
                });
                else
                {
                    // On a non-STA thread that needs no Invoke, the method returns without
                    // touching the grid.
                    if(Thread.CurrentThread.ApartmentState != ApartmentState.STA) return;
                    
                    var atBottom = false;
                    if (allowAutoScroll && RowCount > 0)
                    {
                        // The view counts as "at the bottom" when the last row is shown and the
                        // first is not. In that case the grid scrolls to the new last row at the
                        // end, so appended rows stay in view.
                        if (Rows[RowCount - 1].Displayed && !Rows[0].Displayed) atBottom = true;
                    }

                    var firstScrollingRowIndex = -1;
                    var displayMemoryTableRowCount = -1;
                    
                    lock (_displayMemoryTableLockObject) displayMemoryTableRowCount = _displayMemoryTable.Count;
                    
                    // Shrinking the row count clears all rows and rebuilds them, so the current
                    // cell and the first scrolled row are saved first and restored afterwards.
                    // Growing, or an equal count, only sets RowCount.
                    if (displayMemoryTableRowCount < RowCount)
                    {
                        var currentRowIndex = CurrentCell?.RowIndex ?? 0;
                        var currentColumnIndex = CurrentCell?.ColumnIndex ?? 0;
                        
                        // The flag is held around the clear so that the selection changes caused
                        // by clearing and re-setting the current cell are marked as coming from
                        // the refresh.
                        _ignoreSelectionChangedDueToGridRefresh = true;
                        firstScrollingRowIndex = FirstDisplayedScrollingRowIndex;
                        Rows.Clear();
                        RowCount = displayMemoryTableRowCount;
                        ClearSelection();
                        // The old current cell is restored only if its row still exists after
                        // shrinking and the cell is visible.
                        if (Rows.Count > currentRowIndex)
                        {
                            var cell = Rows[currentRowIndex].Cells[currentColumnIndex];
                            if(cell.Visible) CurrentCell = cell;
                        }

                        _ignoreSelectionChangedDueToGridRefresh = false;
                    }
                    else
                    {
                        RowCount = displayMemoryTableRowCount;
                    }
                    
                    // The saved scroll position is reapplied only if that row index still exists.
                    // For example, a saved index of 40 is dropped when the table now has 30 rows.
                    if (firstScrollingRowIndex != -1 && displayMemoryTableRowCount > firstScrollingRowIndex) FirstDisplayedScrollingRowIndex = firstScrollingRowIndex;

                    // Maps each group depth to the collapse state shared by all its groups, or to
                    // null when the groups at that depth disagree. For example, depth-0 groups
                    // that are collapsed, collapsed and expanded give null.
                    var groupedRowCollapseStates = new Dictionary<int, bool?>();

                    List<DisplayRow<T>> groupsInDisplayTable = new List<DisplayRow<T>>();
                    lock (_displayMemoryTableLockObject) groupsInDisplayTable = _displayMemoryTable.Where(x => x.IsGroup).ToList();
                    foreach (var group in groupsInDisplayTable)
                    {
                        if (!groupedRowCollapseStates.ContainsKey(group.GroupDepth)) groupedRowCollapseStates[group.GroupDepth] = group.GroupIsCollapsed;
                        if (groupedRowCollapseStates[group.GroupDepth] != group.GroupIsCollapsed) groupedRowCollapseStates[group.GroupDepth] = null;
                    }

                    foreach (var groupedRowCollapseState in groupedRowCollapseStates)
                    {
                        // The group depth is used as a column index. Only columns whose Tag is not
                        // a DisplayColumn get a glyph: ⏵ when every group at that depth is
                        // collapsed, and ⏷ when they are all expanded or mixed.
                        if (Columns[groupedRowCollapseState.Key].Tag is not DisplayColumn)
                        {
                            if (groupedRowCollapseState.Value == true) Columns[groupedRowCollapseState.Key].HeaderText = "⏵";
                            else Columns[groupedRowCollapseState.Key].HeaderText = "⏷";
                        }

                    }
                    
                    if (atBottom && RowCount > 0) FirstDisplayedScrollingRowIndex = RowCount - 1;
                }
            }
            catch (Exception e)
            {
                Loggers.Instance?.LoggerSync?.Error(e, nameof(RefreshGrid));
            }
        }

        /// <summary>
        /// Replaces the settings with a fresh GridDisplaySettings but does not refresh the grid,
        /// unlike SetDisplaySettings.
        /// </summary>
        private async Task ResetDisplaySettings()
        {
            try
            {
                DisplaySettings.SetValues(new GridDisplaySettings());
            }
            catch (Exception e)
            {
                Loggers.Instance?.LoggerSync?.Error(e, nameof(ResetDisplaySettings));
            }
        }

        private async Task SetDisplaySettings(GridDisplaySettings displaySettings)
        {
            try
            {
                DisplaySettings.SetValues(displaySettings);
                // Applies the new settings by running the three-flag ProcessUpdate overload.
                await ProcessUpdate(true, true, true);
            }
            catch (Exception e)
            {
                Loggers.Instance?.LoggerSync?.Error(e, nameof(SetDisplaySettings));
            }
        }
        
        /// <summary>
        /// Copies visibility, order, width, grouping, sorting, format and affixes from a template
        /// list onto the matching DisplayColumns. The grid columns are then moved to match, and the
        /// grid is rebuilt from the existing data.
        /// </summary>
        private async Task UpdateDisplayColumnsFrom(List<DisplayColumn> displayColumnsWorkingList)
        {
            try
            {
                // List-changed events are suppressed while many properties change, and the finally
                // block turns them back on. A single ResetBindings afterwards tells bound
                // listeners about all the changes at once.
                DisplayColumns.RaiseListChangedEvents = false;
                _updatingDisplayIndexFromDisplayColumns = true;
                try
                {

                    const bool syncGroupBy = true;
                    var dgvUpdateInformation = new DgvUpdateInformation();
                    // Items are applied in ColumnIndex order. Each is matched by exact header
                    // first and then case-insensitively. If more than one column matches,
                    // SingleOrDefault throws, which sends control to the default-template path.
                    foreach (var item in displayColumnsWorkingList.OrderBy(x => x.ColumnIndex))
                    {
                        var displayColumn = DisplayColumns.SingleOrDefault(x => x.ColumnHeader == item.ColumnHeader);
                        if (displayColumn == null) displayColumn = DisplayColumns.SingleOrDefault(x => x.ColumnHeader.ToLower() == item.ColumnHeader.ToLower());
                    
                        if (displayColumn != null) 
                        {
                            displayColumn.IsVisible = item.IsVisible;
                            displayColumn.HideOnGroupedRows = item.HideOnGroupedRows;
                            displayColumn.ColumnIndex = item.ColumnIndex;
                            displayColumn.ColumnWidth = item.ColumnWidth;

                            if (syncGroupBy)
                            {
                                displayColumn.GroupByIndex = item.GroupByIndex;
                            }

                        
                            displayColumn.SortByIndex = item.SortByIndex;
                            displayColumn.SortOrder = item.SortOrder;
                            displayColumn.ColumnFormatting_SelectedFormat = item.ColumnFormatting_SelectedFormat;
                            
                            UpdateAffixDetails(displayColumn.Prefixes, item.Prefixes);
                            UpdateAffixDetails(displayColumn.Suffixes, item.Suffixes);
                        }
                        else
                        {
                            // Template entries with no matching display column are logged and
                            // skipped, and the rest of the template still applies.
                            Loggers.Instance?.LoggerSync?.Error($"Could not find display column {item.ColumnHeader} on grid {Name}", nameof(UpdateDisplayColumnsFrom));
                            continue;
                        }


                        dgvUpdateInformation = new DgvUpdateInformation
                        {
                            UpdateDisplayTree = false, UpdateDisplayColumns = true, UpdateMemoryTable = true,
                            AllowAutoScroll = false, UseExistingData = true
                        };

                        if (Columns.Contains(item.ColumnHeader))
                        {
                            var gridViewColumn = Columns[displayColumn.ColumnHeader];
                            gridViewColumn.Visible = item.IsVisible;
                            // Display positions are shifted past the group-by columns, which take
                            // the leading slots. For example, with two group-by columns,
                            // ColumnIndex 0 becomes DisplayIndex 2. The count comes from the
                            // previous ProcessUpdate.
                            gridViewColumn.DisplayIndex = item.ColumnIndex + _groupByColumns.Count;
                            gridViewColumn.Width = item.ColumnWidth;
                        }
                    }
                    
                    DisplayColumns.RaiseListChangedEvents = true;
                    _updatingDisplayIndexFromDisplayColumns = false;
                    DisplayColumns.ResetBindings();

                    ColumnTemplateChanged?.Invoke(this, EventArgs.Empty);
                    
                    dgvUpdateInformation = new DgvUpdateInformation
                    {
                        UpdateDisplayTree = true, UpdateDisplayColumns = true, UpdateMemoryTable = true,
                        AllowAutoScroll = false, UseExistingData = true
                    };
                    await ProcessUpdate(dgvUpdateInformation);
                }
                catch (Exception e)
                {
                    try
                    {
                        // Guards the fallback from recursing. If the default template also fails,
                        // this rethrow is caught just below and logged, so it does not try again.
                        if (_isSettingDefaultColumns) throw;

                        _isSettingDefaultColumns = true;
                        Loggers.Instance?.LoggerSync?.Debug($"Failed to load template for {this.Name}. Attempting to load defaults.");
                        var gridViewTemplates = JsonConvert.DeserializeObject<List<AdvancedGridViewTemplate>>(AdvancedGridViewTemplate.Json);

                        // The fallback runs only when the embedded template JSON holds exactly one
                        // "Default" template for this grid's Name. Otherwise the failure is left
                        // as it is.
                        if (gridViewTemplates != null && gridViewTemplates.Count(x => x.DataGridName == this.Name && x.TemplateName == "Default") == 1)
                        {
                            var template = gridViewTemplates.Single(x => x.DataGridName == this.Name && x.TemplateName == "Default");

                            await this.UpdateDisplayColumnsFrom(template.DisplayColumns);
                        }

                        _isSettingDefaultColumns = false;
                    }
                    catch (Exception exception)
                    {
                        Loggers.Instance?.LoggerSync?.Error_UI(exception, nameof(UpdateDisplayColumnsFrom));
                    }
                }
            }
            finally
            {
                DisplayColumns.RaiseListChangedEvents = true;
            }
        }
        
        /// <summary>
        /// Hands a new data list to the grid by running a full update that builds the tree from
        /// this list.
        /// </summary>
        private async Task UpdateUnderlyingDataList(List<T> displayList)
        {
            try
            {
                // While the left mouse button is held or the vertical scrollbar is being dragged,
                // the new list is not applied. Listeners are still told about the data lists the
                // grid already holds.
                if (_leftMouseDown || _mouseDownOnVerticalScroll)
                {
                    DataGridChanged?.Invoke(this, new swDataGridEventArgs( _dataList.Cast<object>(), _filteredDataList.Cast<object>()));
                    return;
                }
                
                var dgvUpdateInformation = new DgvUpdateInformation
                {
                    NewDataList = displayList, UpdateDisplayTree = true, UpdateDisplayColumns = true,
                    UpdateMemoryTable = true, UseExistingData = false
                };
                await ProcessUpdate(dgvUpdateInformation);
            }
            catch (Exception e)
            {
                Loggers.Instance?.LoggerSync?.Error(e, nameof(UpdateUnderlyingDataList));
            }
        }
    }
}
