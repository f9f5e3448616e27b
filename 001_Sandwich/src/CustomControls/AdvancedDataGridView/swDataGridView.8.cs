/*
 * Shows a generic list of items in a virtual-mode WinForms grid, keeping four structures in step:
 * the raw item list, its filtered copy, a dictionary tree of display rows (leaves and group
 * headers), and a flat memory table whose index is the grid row index read by CellValueNeeded.
 * Every refresh goes through the private ProcessUpdate, which takes a one-slot semaphore without
 * waiting, so a refresh that arrives while another runs is dropped rather than queued. New data is
 * diffed against the tree by item ID: vanished rows are detached, new rows get a leaf and any
 * missing group rows built from a '|'-separated group path key, and kept rows move if their path
 * changed. Groups left empty are then pruned upward, and the memory table is filled depth-first in
 * sorted order, descending only into expanded groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Utilities;
using Sandwich.Theming;
using MITEVEX.Models;
using Sandwich.Forms;
using Sandwich.Properties;
using Sandwich.Managers;
using System.Drawing;
using System.Threading.Tasks;
using System.Reflection;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public partial class swDataGridView<T> : DataGridView, IswDataGridView where T : IDisplayObject, IAggregator<T>, new()
    {
        #region Public Properties

        public bool UseMinimalContextMenu { get; set; }
        /// <summary>
        /// Copied into the tmiAutoSelectFirstRow check state at the end of each ProcessUpdate run
        /// that gets past its early exits.
        /// </summary>
        public bool AutoSelectFirstRow { get; set; }

        public event EventHandler<swDataGridEventArgs> DataGridChanged;
        public event EventHandler ColumnTemplateChanged;

        public bool ShowGridData { get; set; } = true;
        public bool AllowUserSelection { get; set; } = true;

        /// <summary>
        /// Instance_OnSettingsChanged skips the column with this name when it rewrites header text.
        /// </summary>
        private const string _rightSpacerColumnName = "RightSpacerColumn";
        #endregion
        #region Private Fields

        #region Drag & Drop
        /// <summary>
        /// Drag-and-drop column positions; -1 is their starting value.
        /// </summary>
        private int _draggedDisplayIndex = -1;
        private int _hoverColumnDisplayIndex = -1;
        private int _dragedIndex = -1;
        private int _droppedIndex = -1;
        private int _dropDisplayIndex = -1;
        #endregion
        private int _leftRightPadding = 10;
        private int _imageBlockWidth = 16;
        private int _sortGlyphWidth = 20;
        private int _groupedColumnWidth = 30;

        private Rectangle _dgvMouseDownBox;
        private bool _left = false;

        private bool _imageMouseDown;
        private bool _highlightImage;
        private bool _gridContextMenuVisible;
        private bool _leftMouseDown = false;
        /// <summary>
        /// Flipped on every mouse-capture change of the inner vertical scroll bar and forced back
        /// to false when the mouse leaves it.
        /// </summary>
        private bool _mouseDownOnVerticalScroll;

        /// <summary>
        /// Replaced by a copy of the incoming list on each data update; the DataList getter hands
        /// out this list itself, not a copy.
        /// </summary>
        private List<T> _dataList = new List<T>();
        /// <summary>
        /// The output of Filter over _dataList; FilteredDataList returns a fresh copy each time.
        /// </summary>
        private List<T> _filteredDataList = new List<T>();

        /// <summary>
        /// Leaves and groups are both stored under DisplayRow.Hash, while lookups use item ID
        /// strings for leaves and path keys for groups, so a row is found only when its Hash
        /// matches the key it is looked up by.
        /// </summary>
        private Dictionary<string, DisplayRow<T>> _displayTree = new Dictionary<string, DisplayRow<T>>();
        /// <summary>
        /// Rows in display order; entry n backs grid row n in CellValueNeeded, and reads and writes
        /// take _displayMemoryTableLockObject.
        /// </summary>
        private List<DisplayRow<T>> _displayMemoryTable = new List<DisplayRow<T>>();

        private ReflectionHelper<T> _reflectionHelper;

        private DataGridViewCell _mouseInCell = null;

        /// <summary>
        /// Each item added through InsertToolStripMenuItem, mapped to the predicate it was
        /// registered with, which takes the mouse event and the clicked display row.
        /// </summary>
        private Dictionary<ToolStripItem, Func<DataGridViewCellMouseEventArgs, DisplayRow<T>, bool>> _externalToolStripItems = 
            new Dictionary<ToolStripItem, Func<DataGridViewCellMouseEventArgs, DisplayRow<T>, bool>>();

        /// <summary>
        /// Set only while CellValueNeeded copies a display row's selection onto the grid row, so
        /// that change can be told apart from a user selection.
        /// </summary>
        private bool _ignoreSelectionChangedDueToCellValueNeededSettingSelection = false;
        private bool _ignoreSelectionChangedDueToGridRefresh = false;
        private bool _updatingDisplayIndexFromDisplayColumns = false;

        private bool _isSettingDefaultColumns = false;

        #endregion
        #region Sorting, Filtering, Grouping

        public BindingList<FilterBy> Filters { get; set; } = new BindingList<FilterBy>();
        public bool UpdateGridOnBindingListChange { get; set; } = true;

        private List<DisplayColumn> _previouslyVisibleGroupedColumns = new List<DisplayColumn>();
        /// <summary>
        /// Order matters: column n supplies segment n of every group path key and the grouping
        /// column for groups at depth n.
        /// </summary>
        private List<DisplayColumn> _groupByColumns = new List<DisplayColumn>();
        private List<DisplayColumn> _sortByColumns = new List<DisplayColumn>();

        #endregion

        #region Display Columns

        public BindingList<DisplayColumn> DisplayColumns { get; set; } = new BindingList<DisplayColumn>();
        #endregion

        #region Display Settings
        public GridDisplaySettings DisplaySettings { get; private set; } = new GridDisplaySettings();
        public bool CollapseGroupsOnCreation { get; set; } = true;
        #endregion
        #region gridUpdateLock
        /// <summary>
        /// Count of one; ProcessUpdate waits on it with a zero timeout, so at most one update runs
        /// and the rest return at once.
        /// </summary>
        private SemaphoreSlim _gridUpdateSemaphore = new SemaphoreSlim(1);
        #endregion

        private System.ComponentModel.IContainer components;
        private ContextMenuStrip cmsRightClickMenu;
        private swToolStripMenuItem tmiCopyValue;
        private ToolStripSeparator tmiCopyBreak;
        private swToolStripMenuItem tmiShowPrefix;
        private swToolStripMenuItem tmiShowSuffix;
        private ToolStripSeparator tmiShowAffixBreak;
        private swToolStripMenuItem tmiHideCurrentColumn;
        private swToolStripMenuItem tmiColumnView;
        private swToolStripMenuItem tmiPopupColumnPicker;
        private swToolStripMenuItem tmiColumnFormat;

        private Image _hide = Resources.Hide_White;
        private Image _show = Resources.Show_White;
        private Image _dollar = Resources.Dollar_White;

        /// <summary>
        /// -1 is its starting value.
        /// </summary>
        private int _contextMenuColumnsIndex = -1;

        #region Constructors
        public swDataGridView(Control parent)
        {
            InitializeComponent();

            // ReflectionHelper<T>.Instance is read here once per grid and kept for the grid's
            // lifetime.
            _reflectionHelper = ReflectionHelper<T>.Instance;

            base.CellToolTipTextNeeded += SwDataGridView_CellToolTipTextNeeded;

            this.DoubleBuffered = true;
            // These handlers attach the grid to UserSettings.Instance and ThemeColors, and nothing
            // in this constructor detaches them.
            UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;

            DisplayColumns.ListChanged += DisplayColumns_ListChanged;
            ThemeDGV.ApplyColorSchemeToDGV(this, false);
            ThemeCMS.ApplyToolstripTheme(cmsRightClickMenu, ThemeStyleOption.StyleOptionOne);
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            ShowCellToolTips = true;
            AllowDrop = true;

            AllowUserToOrderColumns = false;
            AutoGenerateColumns = false;            
            EnableHeadersVisualStyles = false;                        
            Parent = parent;

            Dock = DockStyle.Fill;
            cmsRightClickMenu.Closed += CmsRightClickMenu_Closed;

            base.BringToFront();
            // The handler is attached before virtual mode is turned on, so the first cell requests
            // already reach it.
            base.CellValueNeeded += SwDataGridView_CellValueNeeded;
            base.VirtualMode = true;

            base.Columns.Clear();
            base.AllowUserToAddRows = false;
            base.AllowUserToResizeRows = false;

            base.RowHeadersVisible = false;
            base.EnableHeadersVisualStyles = false;
            base.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            base.ColumnHeadersHeight = 30;

            base.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

            // Reads DataGridView's non-public VerticalScrollBar property by reflection; if it is
            // not found, scroll-bar tracking is not wired up and _mouseDownOnVerticalScroll stays
            // false.
            var vbar = this.GetType().GetProperty("VerticalScrollBar", BindingFlags.Instance | BindingFlags.NonPublic);
            if (vbar != null)
            {
                var scrollbar = (Control)(ScrollBar)vbar.GetValue(this, null);
                scrollbar.MouseCaptureChanged += Scrollbar_MouseCaptureChanged;
                scrollbar.MouseLeave += Scrollbar_MouseLeave;
            }

            // Every display-setting change starts a full ProcessUpdate with all three reset flags
            // set.
            DisplaySettings.PropertyChanged += DisplaySettings_PropertyChanged;
        }

        /// <summary>
        /// Blanks the tooltip of each data cell as it is requested; header cells, with RowIndex -1,
        /// are left as they are.
        /// </summary>
        private void SwDataGridView_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            if (e.RowIndex > -1)
            {
                Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText = "";
            }
        }

        /// <summary>
        /// Rebuilds header text from the column Name, not the current header, so the "(User)" token
        /// is always still there: with base currency USD, a column named "Price (User)" gets the
        /// header "Price (USD)". Grouped-on and spacer columns are left alone.
        /// </summary>
        private void Instance_OnSettingsChanged(object sender, EventArgs e)
        {
            foreach (DataGridViewColumn column in Columns)
            {
                if (!column.Name.StartsWith("GroupedOn: ") && column.Name != _rightSpacerColumnName)
                {
                    column.HeaderText = column.Name.Replace("(User)", $"({UserSettings.Instance.UserBaseCurrency})");
                }
            }
        }

        /// <summary>
        /// Resets display settings to defaults, then reapplies the theme colours to the grid and
        /// the context menu; failures are logged, not thrown.
        /// </summary>
        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                DisplaySettings.SetValues(new GridDisplaySettings());

                ThemeDGV.ApplyColorSchemeToDGV(this, false);
                ThemeCMS.ApplyToolstripTheme(cmsRightClickMenu, ThemeStyleOption.StyleOptionOne);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// async void event handler: ProcessUpdate catches and logs its own errors, and if another
        /// update holds the semaphore this call just returns.
        /// </summary>
        private async void DisplaySettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            await ProcessUpdate();
        }

        #endregion


        #region Scrollbar
        private void Scrollbar_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                _mouseDownOnVerticalScroll = false;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// Relies on capture changes alternating, true on capture and false on release; MouseLeave
        /// resets the flag in case a release is missed.
        /// </summary>
        private void Scrollbar_MouseCaptureChanged(object sender, EventArgs e)
        {
            try
            {
                _mouseDownOnVerticalScroll = !_mouseDownOnVerticalScroll;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }
        #endregion

        #region Other DataGridView Controls (Control Encapsulation)
        /// <summary>
        /// Callers get the live list, so changes they make to it are not filtered or shown until
        /// the next update replaces it.
        /// </summary>
        public List<T> DataList
        {
            get
            {
                return _dataList;
            }
        }

        public List<T> FilteredDataList
        {
            get
            {
                return _filteredDataList.ToList();
            }
        }

        /// <summary>
        /// A snapshot copy, so callers do not see later rebuilds of the memory table.
        /// </summary>
        public IReadOnlyList<DisplayRow<T>> DisplayRows => _displayMemoryTable.ToList();

        private async void DisplayColumns_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (_updatingDisplayIndexFromDisplayColumns)
            {
                return;
            }
        }

        /// <summary>
        /// Sets no cell value; it keeps the grid row's Tag and selection in step with the
        /// memory-table entry at the same index, which other code reads to draw the cell. Two
        /// bounds checks are needed because the grid's RowCount and the memory table's length can
        /// differ while a refresh is underway.
        /// </summary>
        private void SwDataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                if (e.RowIndex >= this.RowCount)
                {
                    return;
                }

                DataGridViewRow currentRow = this.Rows[e.RowIndex];
                DisplayRow<T> newDisplayRow = null;

                lock (_displayMemoryTableLockObject)
                {
                    if (e.RowIndex >= _displayMemoryTable.Count)
                    {
                        return;
                    }

                    // currentRow.Index equals e.RowIndex here, since the row was fetched by that
                    // index.
                    newDisplayRow = _displayMemoryTable[currentRow.Index];
                }

                currentRow.Cells[e.ColumnIndex].Style.Tag = null;

                var dr = currentRow.Tag as DisplayRow<T>;

                // Tag is swapped only when a different DisplayRow now sits at this index, e.g.
                // after the memory table was rebuilt with rows in a new order.
                if (dr == null || !ReferenceEquals(dr, newDisplayRow))
                {
                    currentRow.Tag = newDisplayRow;
                }

                // Selection is owned by the DisplayRow and pushed onto the grid row; the flag is
                // cleared right after, so only this assignment is marked.
                if (newDisplayRow.Selected != currentRow.Selected)
                {
                    // During this Column requested operation a change to the selected state was requested.
                    _ignoreSelectionChangedDueToCellValueNeededSettingSelection = true;

                    currentRow.Selected = newDisplayRow.Selected;

                    _ignoreSelectionChangedDueToCellValueNeededSettingSelection = false;
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }
        #endregion

        public async Task SetDisplaySettings(GridDisplaySettings displaySettings)
        {
            return;
        }


        /// <summary>
        /// The element type of _dataList, a List&lt;T&gt;, is T, so default columns are built for
        /// T; then a full update runs.
        /// </summary>
        public async Task ResetDisplaySettings()
        {
            try
            {
                DisplaySettings.SetValues(new GridDisplaySettings());

                await SetDefaultDisplayColumnsForType(_dataList.GetType().GenericTypeArguments[0]);
                await ProcessUpdate();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        #region Display Columns (by group or by context selection)
        /// <summary>
        /// Suppresses per-item ListChanged events while the list is refilled, then raises one reset
        /// notification; the finally block turns events back on even if the copy throws, e.g. on a
        /// null list, which leaves DisplayColumns empty.
        /// </summary>
        public void SetDisplayColumns(List<DisplayColumn> columns)
        {
            try
            {
                DisplayColumns.RaiseListChangedEvents = false;
             
                DisplayColumns.Clear();
                
                foreach (var column in columns)
                {
                    DisplayColumns.Add(column);
                }

                DisplayColumns.RaiseListChangedEvents = true;
                DisplayColumns.ResetBindings();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
            finally
            {
                DisplayColumns.RaiseListChangedEvents = true;
            }
        }
        #endregion

        #region MenuStrip Interactions
        /// <summary>
        /// The item is inserted into the menu before it is registered, so inserting the same item
        /// twice throws from Dictionary.Add with the item already in the menu.
        /// </summary>
        public void InsertToolStripMenuItem(int index, ToolStripItem toolStripItem, 
            Func<DataGridViewCellMouseEventArgs, DisplayRow<T>, bool> isVisible)
        {
            cmsRightClickMenu.Items.Insert(index, toolStripItem);
            _externalToolStripItems.Add(toolStripItem, isVisible);
        }
        #endregion


        #region Underlying Data Management

        /// <summary>
        /// Takes the data-only path of ProcessUpdate: replaces the data and rebuilds the tree and
        /// memory table, but skips the column reset and first-row selection.
        /// </summary>
        internal async Task UpdateUnderlyingDataList(List<T> displayList)
        {
            await ProcessUpdate(new DgvUpdateInformation()
            {
                OnlyUpdateData = true,
                NewDataList = displayList
            });
        }

        /// <summary>
        /// Each flag maps to one DgvUpdateInformation reset field; with the defaults, data, columns
        /// and memory table are all rebuilt.
        /// </summary>
        public async Task ProcessUpdate(
            bool updateDisplayList = true,
            bool updateDisplayColumns = true,
            bool updateMemoryTable = true)
        {
            await ProcessUpdate(new DgvUpdateInformation()
            {
                ResetDisplayList = updateDisplayList,
                ResetDisplayColumns = updateDisplayColumns,
                ResetMemoryTable = updateMemoryTable,
            });
        }

        /// <summary>
        /// Any return inside the try still passes through the finally, which clears UpdatingGrid,
        /// repaints column 0 and releases the semaphore, but only when this call acquired it. A
        /// call that found the semaphore taken changes nothing.
        /// </summary>
        private async Task ProcessUpdate(DgvUpdateInformation dgvUpdateInformation)
        {
            bool acquired = false;
            try
            {
                if (Disposing || IsDisposed)
                {
                    return;
                }

                acquired = await _gridUpdateSemaphore.WaitAsync(0);
                bool exit = !acquired;

                if (exit)
                {
                    return;
                }

                DisplaySettings.UpdatingGrid = true;
                // Row headers are turned off in the constructor; their width is also zeroed on
                // every update.
                this.RowHeadersWidth = 0;

                lock (_imageHoverCellLockObject)
                {
                    // Clears the remembered hover cell under its own lock, since the rows under it
                    // may change in this update.
                    _lastImageHoverCell = null;
                }

                if (dgvUpdateInformation.OnlyUpdateData)
                {
                    UpdateFromNewIncomingData(dgvUpdateInformation, null);

                    await UpdateDisplayTreeAndMemoryTable();
                    return;
                }

                if (dgvUpdateInformation.ResetDisplayList)
                {
                    UpdateFromNewIncomingData(dgvUpdateInformation, null);
                }

                if (dgvUpdateInformation.ResetDisplayColumns)
                {
                    SetGroupAndSortByColumns();

                    // With no display columns, default columns for T are set and the method
                    // returns before the memory table and selection steps.
                    if (DisplayColumns.Count == 0)
                    {
                        await SetDefaultDisplayColumnsForType(_dataList.GetType().GenericTypeArguments[0]);
                        return;
                    }

                    ToggleGroupedColumnVisibility(DisplaySettings.ShowGroupedColumns);
                }

                if (dgvUpdateInformation.ResetMemoryTable)
                {
                    await UpdateDisplayTreeAndMemoryTable();
                }

                // HandleFirstDisplayedRowSelection runs only when the grid has rows.
                if (base.RowCount > 0)
                {
                    HandleFirstDisplayedRowSelection();
                }
                
                tmiAutoSelectFirstRow.Checked = AutoSelectFirstRow;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
            finally
            {
                if (acquired)
                {
                    DisplaySettings.UpdatingGrid = false;

                    this.InvalidateColumn(0);
                    _gridUpdateSemaphore.Release();
                }
            }
        }

        /// <summary>
        /// Diffs the incoming list against _displayTree by item ID. Any exception is logged, and
        /// the update may then be left half applied: a null NewDataList fails in the List
        /// constructor, and a duplicate ID in the filtered data fails in lookupList.Add after
        /// _dataList and _filteredDataList are already replaced.
        /// </summary>
        private void UpdateFromNewIncomingData(DgvUpdateInformation dgvUpdateInformation, List<string> groupByPropNames)
        {
            try
            {
                var groupsToPrune = new Dictionary<string, DisplayRow<T>>();

                _dataList = new List<T>(dgvUpdateInformation.NewDataList);
                _filteredDataList = Filter(_dataList).ToList();

                var lookupList = new Dictionary<string, T>();
                foreach (var row in _filteredDataList)
                {
                    lookupList.Add(row.ID.ToString(), row);
                }

                // Tree keys with no matching filtered ID include group keys, but only leaves are
                // removed here; groups go only through pruning once empty.
                var userReleasedRows = _displayTree.Keys.Except(lookupList.Keys.ToList());

                foreach (var ur in userReleasedRows)
                {
                    if (_displayTree[ur].IsGroup == false)
                    {
                        var userReleasedRow = _displayTree[ur];
                        
                        if (userReleasedRow.ParentRow != null)
                        {
                            RemoveParent(groupsToPrune, userReleasedRow);
                        }

                        _displayTree.Remove(ur);
                    }
                }                

                // Walks the unfiltered incoming list so rows are handled in incoming order,
                // skipping any the filter removed.
                foreach (var row in dgvUpdateInformation.NewDataList)
                {
                    var rowKey = row.ID.ToString();

                    if (!lookupList.ContainsKey(rowKey))
                    {
                        continue;
                    }

                    if (!_displayTree.ContainsKey(rowKey))
                    {
                        CreateNewDisplayRow(row, groupsToPrune);
                        continue;
                    }

                    if (_displayTree.TryGetValue(rowKey, out DisplayRow<T> updatedRow))
                    {
                        ManageChangedRow(groupsToPrune, updatedRow);
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("This shouldn't happen");
                    }
                }


                // Pruning waits until all rows are placed, so a group emptied by one row and
                // refilled by another in the same pass survives.
                foreach (var group in groupsToPrune)
                {
                    PruneDrisplayRow(group.Value);
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        /// <summary>
        /// Refilters the current _dataList without new data and brings the tree in line with the
        /// result. Unlike UpdateFromNewIncomingData it has no try/catch, so a duplicate ID throws
        /// to the caller. ClearValues is called on the parent of each kept row.
        /// </summary>
        private void RebuildTreeFromDataList()
        {
            var groupsToPrune = new Dictionary<string, DisplayRow<T>>();

            _filteredDataList = Filter(_dataList).ToList();

            Dictionary<Guid, T> lookupList = new Dictionary<Guid, T>();

            foreach (var row in _filteredDataList)
            {
                lookupList.Add(row.ID, row);

                if (!_displayTree.TryGetValue(row.ID.ToString(), out DisplayRow<T> displayRow))
                {
                    displayRow = CreateNewDisplayRow(row, groupsToPrune);
                }
                else
                {
                    ManageChangedRow(groupsToPrune, displayRow);
                }
                displayRow.ParentRow?.ClearValues();
            }

            // Removals are collected with ToList before the loop, so the dictionary is not changed
            // while it is being enumerated.
            var removeKeyValuePairs = _displayTree.Where(x => !x.Value.IsGroup && !lookupList.ContainsKey(x.Value.Row.ID)).ToList();
            
            foreach (var removal in removeKeyValuePairs)
            {
                _displayTree.Remove(removal.Key);

                if (removal.Value.ParentRow != null)
                {
                    RemoveParent(groupsToPrune, removal.Value);
                }
            }

            foreach (var group in groupsToPrune)
            {
                PruneDrisplayRow(group.Value);
            }
        }

        /// <summary>
        /// Recomputes a kept row's group path key. If it is unchanged the row stays under its
        /// parent, with only ClearValues applied. If it changed, the row leaves its old parent,
        /// which is then queued for pruning, and is attached under the group for its new path.
        /// Example: grouped by Region then Status, key "EU|Open|h" gives depth 2 and parent
        /// "EU|Open"; with no grouping the key is just "h", giving depth 0 and no parent.
        /// </summary>
        private void ManageChangedRow(Dictionary<string, DisplayRow<T>> groupsToPrune, DisplayRow<T> updatedRow)
        {
            var original = updatedRow.GroupPathKey;

            updatedRow.ClearValues();
            updatedRow.GroupPathKey = ComputeGroupPathKey(updatedRow);

            if (original != updatedRow.GroupPathKey)
            {
                if (updatedRow.ParentRow != null)
                {
                    RemoveParent(groupsToPrune, updatedRow);
                }

                var grouppath = updatedRow.GroupPathKey.Split('|').ToList();
                
                updatedRow.GroupDepth = grouppath.Count - 1;

                if (updatedRow.GroupDepth > 0)
                {
                    updatedRow.ParentRow = GetOrCreateGroupDisplayRowFromPathKey(updatedRow.GroupPathKey.Substring(0, updatedRow.GroupPathKey.LastIndexOf('|')));
                }

                if (updatedRow.ParentRow != null)
                {
                    updatedRow.ParentRow.AddChild(updatedRow);
                }
            }
        }

        /// <summary>
        /// Needs a non-null ParentRow. The queue is keyed by the parent's Hash, so a group losing
        /// several children is queued once.
        /// </summary>
        private void RemoveParent(Dictionary<string, DisplayRow<T>> groupsToPrune, DisplayRow<T> row)
        {
            row.ParentRow.RemoveChild(row);
            groupsToPrune[row.ParentRow.Hash] = row.ParentRow;
            row.ParentRow = null;
        }

        /// <summary>
        /// Appends to the table without clearing it, so the caller must clear it first. Monitor
        /// locks are re-entrant, so the recursive call on the same thread takes the lock again
        /// without blocking. Example: an expanded group G with children a and b, then a top-level
        /// row c, gives G, a, b, c; a collapsed group adds only its own row.
        /// </summary>
        private void AddRowsToMemoryTable(IEnumerable<DisplayRow<T>> topLevelRows)
        {
            try
            {
                var sortedTopLevelRows = Sort(topLevelRows).ToList();

                lock (_displayMemoryTableLockObject)
                {
                    foreach (var row in sortedTopLevelRows)
                    {
                        _displayMemoryTable.Add(row);

                        if (row.IsGroup && !row.GroupIsCollapsed)
                        {
                            AddRowsToMemoryTable(Sort(row.Groups));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        /// <summary>
        /// Removes only groups with no children, then checks the former parent, which goes as well
        /// only if that removal left it empty. Leaves and non-empty groups are left untouched.
        /// </summary>
        private void PruneDrisplayRow(DisplayRow<T> displayRow)
        {
            var removeRowsFromParent = new List<DisplayRow<T>>();

            if (displayRow.IsGroup && displayRow.Groups.Count == 0)
            {
                _displayTree.Remove(displayRow.Hash);

                if (displayRow.ParentRow != null)
                {
                    displayRow.ParentRow.RemoveChild(displayRow);
                    removeRowsFromParent.Add(displayRow.ParentRow);
                }
            }

            foreach (var parent in removeRowsFromParent)
            {
                PruneDrisplayRow(parent);
            }
        }

        /// <summary>
        /// A leaf's depth is the number of grouping columns, and its parent path is its own key
        /// minus the last (hash) segment: "EU|Open|h" gives parent "EU|Open". With no grouping the
        /// parent path is empty, so no parent is found and the row is top-level. _displayTree.Add
        /// throws if the Hash is already present.
        /// </summary>
        private DisplayRow<T> CreateNewDisplayRow(T item, Dictionary<string, DisplayRow<T>> groupsToPrune)
        {
            var row = new DisplayRow<T> { Row = item };
            row.IsGroup = false;            
            row.GroupPathKey = ComputeGroupPathKey(row);
            row.GroupDepth = _groupByColumns.Count;

            var grouppath = row.GroupPathKey.Split('|').ToList();
            grouppath.RemoveAt(grouppath.Count - 1);
            var parentpath = string.Join('|', grouppath);
          
            var add = GetOrCreateGroupDisplayRowFromPathKey(parentpath);

            if (add != null)
            {
                row.ParentRow = add;
                add.AddChild(row);
            }

            _displayTree.Add(row.Hash, row);
            return row;
        }

        /// <summary>
        /// Joins one value per grouping column with '|'. Null values become "Other", leaves add
        /// their Hash as a final segment, and a trailing '|' is trimmed. Example: with Region EU
        /// and a null Status, a leaf with hash h gives "EU|Other|h" and a group row gives
        /// "EU|Other".
        /// </summary>
        private string ComputeGroupPathKey(DisplayRow<T> displayRow)
        {
            var keyBuilder = string.Empty;

            foreach (var column in _groupByColumns)
            {
                object value = displayRow.GetValue(column.DataBoundProperty);

                if (value == null || value == (object)"")
                {
                    value = "Other";
                }

                keyBuilder = $"{keyBuilder}{value}|";
            }

            if (!displayRow.IsGroup)
            {
                keyBuilder += displayRow.Hash;
            }

            if (keyBuilder.EndsWith("|"))
            {
                keyBuilder = keyBuilder.Remove(keyBuilder.Length - 1);
            }

            return keyBuilder;
        }

        /// <summary>
        /// Returns null for an empty key and an existing row if the key is already in the tree.
        /// Otherwise it builds a group row around a new T() as its item. A trailing segment that
        /// parses as a Guid is dropped first, so a leaf's key may be passed. The grouping column is
        /// picked by segment count: "EU|Open" uses _groupByColumns[1] at depth 1, after recursively
        /// creating or finding "EU" at depth 0 and attaching to it. A key with more segments than
        /// grouping columns throws on the index.
        /// </summary>
        private DisplayRow<T> GetOrCreateGroupDisplayRowFromPathKey(string groupPathKey)
        {
            if (string.IsNullOrEmpty(groupPathKey))
            {
                return null;
            }

            if (_displayTree.ContainsKey(groupPathKey))
            {
                return _displayTree[groupPathKey];
            }

            var t = new T();

            var group = groupPathKey.Split('|').ToList();

            if (Guid.TryParse(group.Last(), out _))
            {
                group.RemoveAt(group.Count - 1);
            }

            var gc = _groupByColumns[group.Count - 1];

            var displayRow = new DisplayRow<T>()
            {
                Row = t,
                IsGroup = true,
                GroupDepth = group.Count - 1,
                GroupPathKey = groupPathKey,
                GroupName = gc.ColumnHeader,
                GroupedOn = gc.DataBoundProperty,
                GroupIsCollapsed = CollapseGroupsOnCreation
            };

            if (group.Count > 1)
            {
                displayRow.ParentRow = GetOrCreateGroupDisplayRowFromPathKey(string.Join('|', group.Take(group.Count - 1)));
                displayRow.ParentRow.ClearValues();
                displayRow.ParentRow.AddChild(displayRow);
            }

            _displayTree[displayRow.Hash] = displayRow;

            return displayRow;
        }

        /// <summary>
        /// accumulatedCollapsed is true when no row at this level is expanded, including an empty
        /// level. Rows not found in currentStates by Equals take that state; with a null
        /// currentStates nothing changes at any level, though children are still visited. Each
        /// child level is checked against the same currentStates.
        /// </summary>
        private void SetCollapseStateForNewRows(IEnumerable<DisplayRow<T>> underlyingDisplayList, IReadOnlyList<DisplayRow<T>> currentStates)
        {
            var accumulatedCollapsed = underlyingDisplayList.Count(x => x.GroupIsCollapsed == false) == 0;

            foreach (var item in underlyingDisplayList)
            {
                if (currentStates != null && currentStates.Count(x => item.Equals(x)) == 0)
                {
                    item.GroupIsCollapsed = accumulatedCollapsed;
                }

                SetCollapseStateForNewRows(item.Groups, currentStates);
            }
        }
        #endregion
    }
}
