/*
 * Runs a virtual-mode grid over items of type T, keeping four views of the data: the raw list, a
 * filtered copy, a tree of display rows keyed by item ID or group hash, and a flat memory table
 * that the grid reads by row index. Data or column changes build a DgvUpdateInformation that says
 * which stages to redo and hand it to ProcessUpdate. UpdateFromNewIncomingData and
 * RebuildTreeFromDataList reconcile the tree: they move rows whose group path key changed and then
 * prune groups left without children. CellValueNeeded maps each grid row to its memory-table entry
 * under a lock and copies that entry's selection onto the grid row. Theme, user-setting and
 * display-setting events restyle the grid and trigger updates, and the async void handlers log and
 * swallow their exceptions.
 */
using MITEVEX.Engine.Utilities.Reflection;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Sandwich.Forms;
using Sandwich.Properties;
using Sandwich.Theming;
using MITEVEX.Models;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public partial class swDataGridView<T> : DataGridView, IswDataGridView where T : IDisplayObject, IAggregator<T>, new()
    {
        #region Variables

        #region constants

        /// <summary>
        /// Column name skipped when headers are rewritten with the user's base currency.
        /// </summary>
        private const string _rightSpacerColumnName = "RightSpacerColumn";

        #endregion constants

        #region variables with public propertys

        private Rectangle _dgvMouseDownBox;
        private bool _left;
        private bool _imageMouseDown;
        private bool _highlightImage;
        private bool _gridContextMenuVisible;
        /// <summary>
        /// Read by UpdateUnderlyingDataList; while true, incoming data is not applied and
        /// DataGridChanged is raised instead.
        /// </summary>
        private bool _leftMouseDown;
        /// <summary>
        /// Flipped by each capture change on the vertical scrollbar and forced back to false when
        /// the mouse leaves it; it has the same effect on incoming data as _leftMouseDown.
        /// </summary>
        private bool _mouseDownOnVerticalScroll;

        #endregion variables with public propertys

        #region variables without public properties

        /// <summary>
        /// Cached singleton instance for T, taken once in the constructor.
        /// </summary>
        private ReflectionHelper<T> _reflectionHelper;
        private int _objectDisposedExceptionCounter;
        private DataGridViewCell _mouseInCell;
        /// <summary>
        /// Set true only while CellValueNeeded copies a row's Selected flag onto the grid row, so
        /// that change can be told apart from a user selection.
        /// </summary>
        private bool _ignoreSelectionChangedDueToCellValueNeededSettingSelection;
        private bool _ignoreSelectionChangedDueToGridRefresh;
        private bool _updatingDisplayIndexFromDisplayColumns;
        private bool _isSettingDefaultColumns;

        #endregion variables without public properties

        #region control variables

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

        #endregion control variables

        #endregion Variables

        public bool UseMinimalContextMenu { get; set; }

        public bool AutoSelectFirstRow { get; set; }

        #region Consructors, etc.

        /// <summary>
        /// Sets up handlers, theming and grid behaviour; event subscriptions come before
        /// VirtualMode is switched on and columns are cleared.
        /// </summary>
        public swDataGridView(Control parent)
        {
            InitializeComponent();

            _reflectionHelper = ReflectionHelper<T>.Instance;
            CellToolTipTextNeeded += SwDataGridView_CellToolTipTextNeeded;

            DoubleBuffered = true;
            UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;
            DisplayColumns.ListChanged += DisplayColumns_ListChanged;
            ThemeDGV.ApplyColorSchemeToDGV(this, false);
            ThemeCMS.ApplyToolstripTheme(cmsRightClickMenu, ThemeStyleOption.StyleOptionOne);

            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            ShowCellToolTips = true;

            AllowDrop               = true;
            AllowUserToOrderColumns = false;
            AutoGenerateColumns     = false;
            EnableHeadersVisualStyles = false;

            // Assigning Parent adds the grid to the parent's Controls, and Dock Fill sizes it to
            // the parent's client area.
            Parent         = parent;
            Dock           = DockStyle.Fill;

            cmsRightClickMenu.Closed += CmsRightClickMenu_Closed;
            BringToFront();

            // In virtual mode the grid asks this handler for each cell instead of holding values,
            // so rows stay in step with _displayMemoryTable.
            CellValueNeeded += SwDataGridView_CellValueNeeded;

            VirtualMode = true;
            // Removes any columns that exist at this point; columns are built later from
            // DisplayColumns.
            Columns.Clear();

            AllowUserToAddRows     = false;
            AllowUserToResizeRows  = false;
            RowHeadersVisible      = false;
            EnableHeadersVisualStyles = false;
            ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            // Starting header height; DisplaySettings_PropertyChanged replaces it with the
            // configured or theme height.
            ColumnHeadersHeight         = 30;

            SelectionMode = DataGridViewSelectionMode.FullRowSelect;

            // The vertical scrollbar is reached through the non-public VerticalScrollBar property
            // by reflection; if the lookup returns null, no scrollbar handlers are attached and
            // _mouseDownOnVerticalScroll stays false.
            var scrollbarProperty = GetType().GetProperty("VerticalScrollBar", BindingFlags.NonPublic | BindingFlags.Instance);
            if (scrollbarProperty != null)
            {
                var scrollBar = (Control)scrollbarProperty.GetValue(this, null);
                scrollBar.MouseCaptureChanged += Scrollbar_MouseCaptureChanged;
                scrollBar.MouseLeave += Scrollbar_MouseLeave;
            }

            DisplaySettings.PropertyChanged += DisplaySettings_PropertyChanged;

        }

        /// <summary>
        /// Blanks the tooltip of data-row cells; header cells arrive with RowIndex -1 and are left
        /// alone.
        /// </summary>
        private void SwDataGridView_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            if (e.RowIndex > -1)
            {
                Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText = "";
            }
        }



        /// <summary>
        /// Rebuilds each data column's header from its Name by replacing the "(User)" marker with
        /// the base currency, so a column named "Cost (User)" shows "Cost (EUR)" when the base
        /// currency is EUR. Name itself is not changed, so the marker is still there on the next
        /// settings change.
        /// </summary>
        private void Instance_OnSettingsChanged(object sender, EventArgs e)
        {
            foreach (DataGridViewColumn column in Columns)
            {
                // Grouped-on columns and the right spacer keep their own header text.
                if (!column.Name.StartsWith("GroupedOn: ") && column.Name != _rightSpacerColumnName)
                {
                    column.HeaderText = column.Name.Replace("(User)", "(" + UserSettings.Instance.UserBaseCurrency + ")");
                }
            }
        }

        /// <summary>
        /// On a theme change, display settings are reset to a new GridDisplaySettings before the
        /// colour schemes are applied again to the grid and its context menu.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                await DisplaySettings.SetValues(new GridDisplaySettings());
                ThemeDGV.ApplyColorSchemeToDGV(this, false);
                ThemeCMS.ApplyToolstripTheme(cmsRightClickMenu, ThemeStyleOption.StyleOptionOne);
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "ThemeColors_ThemeChanged");
                }
                catch (Exception)
                {
                    // We swallowed the error
                }
            }
        }

        /// <summary>
        /// Applies the display settings to the grid. A RowHeight or ColumnHeaderHeight of -1 means
        /// the theme default is used. refreshRows records whether the row template changed, because
        /// existing rows keep the template values they were created with.
        /// </summary>
        private async void DisplaySettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                bool refreshRows = false;
                // Example: RowHeight 28 with a template height of 22 sets the template to 28 and
                // marks rows for refresh; RowHeight -1 with a template of 28 and a theme height of
                // 22 sets it back to 22.
                if (DisplaySettings.RowHeight != -1 && RowTemplate.Height != DisplaySettings.RowHeight)
                {
                    RowTemplate.Height = DisplaySettings.RowHeight;
                    refreshRows = true;
                }
                else if(DisplaySettings.RowHeight == -1 && RowTemplate.Height != ThemeDGV.RowTemplateHeight)
                {
                    RowTemplate.Height = ThemeDGV.RowTemplateHeight;
                    refreshRows = true;
                }

                if (DisplaySettings.ColumnHeaderHeight != -1)
                {
                    ColumnHeadersHeight = DisplaySettings.ColumnHeaderHeight;
                }
                else
                {
                    ColumnHeadersHeight = ThemeDGV.ColumnHeaderHeight;
                }

                // The selection fore colour is set to the normal fore colour, so text keeps its
                // colour on selected rows.
                DefaultCellStyle.ForeColor = DisplaySettings.ForeColor;
                DefaultCellStyle.SelectionForeColor = DisplaySettings.ForeColor;

                if(RowTemplate.DefaultCellStyle.ForeColor != DisplaySettings.ForeColor)
                {
                    RowTemplate.DefaultCellStyle.ForeColor = DisplaySettings.ForeColor;
                    refreshRows = true;
                }
                if (RowTemplate.DefaultCellStyle.SelectionForeColor != DisplaySettings.ForeColor)
                {
                    RowTemplate.DefaultCellStyle.SelectionForeColor = DisplaySettings.ForeColor;
                    refreshRows = true;
                }

                ColumnHeadersDefaultCellStyle.BackColor = DisplaySettings.HeaderColor;
                // Each column's header style is also set, because a value set on a column's own
                // header style takes precedence over ColumnHeadersDefaultCellStyle.
                foreach (DataGridViewColumn column in Columns)
                {
                    column.HeaderCell.Style.BackColor          = DisplaySettings.HeaderColor;
                    column.HeaderCell.Style.SelectionBackColor = DisplaySettings.HeaderColor;
                }

                DefaultCellStyle.SelectionBackColor = DisplaySettings.SelectionColor;
                DefaultCellStyle.SelectionBackColor = DisplaySettings.SelectionColor;
                RowTemplate.DefaultCellStyle.SelectionBackColor = DisplaySettings.SelectionColor;

                if (refreshRows)
                {
                    // This forces all the row heights to update
                    RowCount = 0;
                }
                // Runs a full update on the existing data after styling, including when RowCount
                // was just reset to 0.
                await ProcessUpdate();
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "DisplaySettings_PropertyChanged");
                }
                catch (Exception)
                {
                    // We swallowed the error
                }
            }

        }

        private async void Scrollbar_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                // Leaving the scrollbar clears the flag, which puts the toggle in
                // Scrollbar_MouseCaptureChanged back in a known state.
                _mouseDownOnVerticalScroll = false;
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "Scrollbar_MouseLeave");
                }
                catch (Exception)
                {
                    // We swallowed the error
                }
            }
        }

        private async void Scrollbar_MouseCaptureChanged(object sender, EventArgs e)
        {
            try
            {
                // Pressing the scrollbar takes capture and releasing it gives capture back, so
                // each pair of events turns the flag on and then off.
                _mouseDownOnVerticalScroll = !_mouseDownOnVerticalScroll;
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "Scrollbar_MouseCaptureChanged");
                }
                catch (Exception)
                {
                    // We swallowed the error
                }
            }
        }

        #endregion Consructors, etc.

        #region Events

        public event EventHandler<swDataGridEventArgs> DataGridChanged;   // Parent form listens for this event to know when to recreate the query
        public event EventHandler                      ColumnTemplateChanged;

        #endregion Events

        #region public propertys

        public bool ShowGridData { get; set; } = true;
        public bool AllowUserSelection { get; set; }  = true;

        #region drag and drop

        /// <summary>
        /// A value of -1 in these drag indices means no drag or drop target is active.
        /// </summary>
        private int _draggedDisplayIndex         = -1;
        private int _hoverColumnDisplayIndex     = -1;

        private int _dragedIndex = -1;
        private int _droppedIndex = -1;
        private int _dropDisplayIndex = -1;


        #endregion drag and drop

        #region display settings and variables

        private int                       _leftRightPadding   = 10;
        private int                       _imageBlockWidth    = 16;
        private int                       _sortGlyphWidth     = 20;
        private int                       _groupedColumnWidth = 30;
        /// <summary>
        /// _dataList holds every item, and _filteredDataList holds the items that pass Filter.
        /// </summary>
        private List<T>                   _dataList           = new();
        private List<T>                   _filteredDataList   = new();
        /// <summary>
        /// Keys are item IDs as strings for leaf rows and group hashes for group rows; values link
        /// to parents and children.
        /// </summary>
        private Dictionary<string, DisplayRow<T>> _displayTree = new();
        /// <summary>
        /// Flattened, sorted, expansion-aware row order that the grid reads by index; reads and
        /// writes go through _displayMemoryTableLockObject.
        /// </summary>
        private List<DisplayRow<T>>               _displayMemoryTable = new();
        private readonly object                   _displayMemoryTableLockObject = new();
        /// <summary>
        /// Externally added menu items with a predicate that decides their visibility per click;
        /// Dictionary.Add throws if the same item is registered twice.
        /// </summary>
        private Dictionary<ToolStripItem, Func<DataGridViewCellMouseEventArgs, DisplayRow<T>, bool>> _externalToolStripItems = new();

        /// <summary>
        /// Filled by DisplayColumns_ListChanged with grouped columns that were visible when
        /// grouping was applied; nothing here removes entries.
        /// </summary>
        private List<DisplayColumn> _previouslyVisibleGroupedColumns = new();

        public BindingList<FilterBy> Filters { get; set; } = new BindingList<FilterBy>();

        public bool UpdateGridOnBindingListChange { get; set; } = true;

        #endregion display settings and variables

        #region columns, styling, and appearance

        private List<DisplayColumn> _groupByColumns = new();
        private List<DisplayColumn> _sortByColumns  = new();

        public BindingList<DisplayColumn> DisplayColumns { get; set; }   = new();
        public GridDisplaySettings              DisplaySettings { get; private set; } = new();
        public bool CollapseGroupsOnCreation    { get; set; }        = true;

        #endregion columns, styling, and appearance

        #endregion Public properties

        #region Variables
        #region Private variables

        /// <summary>
        /// Single-permit semaphore: only one holder at a time.
        /// </summary>
        private SemaphoreSlim _gridUpdateSemaphore = new SemaphoreSlim(1);
        #region Images

        private Image _hide = Resources.Hide_White;
        private Image _show = Resources.Show_White;
        private Image _dollar = Resources.Dollar_White;

        #endregion Images

        #region Column Information


        private int _contextMenuColumnsIndex = -1;
        
        #endregion Column Information

        #endregion Private variables

        #endregion Variables

        #region Properyies 

        /// <summary>
        /// Returns the live list, while FilteredDataList and DisplayRows return new list copies on
        /// each read.
        /// </summary>
        public List<T> DataList                         { get { return _dataList; } }

        public List<T> FilteredDataList                
        { 
            get { return _filteredDataList.ToList(); }
        }

        public IReadOnlyList<DisplayRow<T>> DisplayRows 
        { 
            get { return _displayMemoryTable.ToList(); }
        }


        #region Events

        /// <summary>
        /// Reacts to any DisplayColumns change. It collects the group-by and sort-by columns,
        /// renumbers their indices to run from 0, updates sort glyphs and starts an update. The
        /// tree is rebuilt only when the set or order of group columns differs from
        /// _groupByColumns.
        /// </summary>
        private async void DisplayColumns_ListChanged(object sender, ListChangedEventArgs e)
        {
            try
            {
                var groupByColumns = DisplayColumns.Where(x => x.AllowGroupBy && x.GroupByIndex != -1).OrderBy(x => x.GroupByIndex).ToList();
                var sortByColumns  = DisplayColumns.Where(x => x.AllowSortBy && x.SortByIndex != -1).OrderBy(x => x.SortByIndex).ToList();
                bool groupByColumnsChanged = !groupByColumns.SequenceEqual(_groupByColumns);
                bool sortByColumnsChanged  = !sortByColumns.SequenceEqual(_sortByColumns);

                // Renumbering assigns GroupByIndex and SortByIndex on list items; events are
                // suspended so those writes do not re-enter this handler, and the finally block
                // turns them back on even after an exception.
                DisplayColumns.RaiseListChangedEvents = false;
                if (e.PropertyDescriptor?.Name == "GroupByIndex" | groupByColumnsChanged)
                {
                    // Closes gaps in the order: group indices 2 and 5 become 0 and 1, keeping
                    // their relative order.
                    int groupByIndex = 0;
                    foreach (var column in groupByColumns.OrderBy(x => x.GroupByIndex))
                    {
                        column.GroupByIndex = groupByIndex;
                        groupByIndex++;

                        if (column.IsVisible && _previouslyVisibleGroupedColumns.Contains(column) == false)
                        {
                            _previouslyVisibleGroupedColumns.Add(column);
                        }
                    }
                }

                if (e.PropertyDescriptor?.Name == "SortByIndex" | sortByColumnsChanged)
                {
                    int sortByIndex = 0;
                    foreach (var column in sortByColumns.OrderBy(x => x.SortByIndex))
                    {
                        column.SortByIndex = sortByIndex;
                        sortByIndex++;
                    }
                }
                DisplayColumns.RaiseListChangedEvents = true;

                foreach (DataGridViewColumn column in Columns)
                {
                    // Columns are matched by DataPropertyName; if two sort columns share a
                    // property, SingleOrDefault throws and the outer catch logs it.
                    column.HeaderCell.SortGlyphDirection = sortByColumns.SingleOrDefault(x => x.DataBoundProperty.Name == column.DataPropertyName)?.SortOrder ?? SortOrder.None;
                }

                // A sort-only change keeps the tree and columns and just refills the memory table
                // from existing data.
                var updateInformation = new DgvUpdateInformation()
                {
                    UpdateDisplayTree       = groupByColumnsChanged,
                    UpdateDisplayColumns    = groupByColumnsChanged,
                    UpdateMemoryTable       = true,
                    UseExistingData         = true,
                };

                await ProcessUpdate(updateInformation);
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "DisplayColumns_ListChanged");
                }
                catch (Exception)
                {
                    // We swallowed the error
                }
            }
            finally
            {
                try
                {
                    DisplayColumns.RaiseListChangedEvents = true;
                }
                catch (Exception)
                {
                    // We swallowed the error
                }
            }
        }

        /// <summary>
        /// Supplies row state for virtual mode. It looks up the DisplayRow at the same index in
        /// _displayMemoryTable, stores it in the grid row's Tag and copies its selection.
        /// </summary>
        private async void SwDataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                // The grid can ask for rows beyond RowCount or beyond the current table while it
                // is changing; either case returns without touching the row.
                if (e.RowIndex >= RowCount) return;

                var dgvRow = Rows[e.RowIndex];
                DisplayRow<T> row = null;

                lock (_displayMemoryTableLockObject)
                {
                    // Checked again inside the lock, because the table can shrink between the
                    // RowCount test and this read.
                    if (e.RowIndex >= _displayMemoryTable.Count) return;
                    row = _displayMemoryTable[dgvRow.Index];
                }

                dgvRow.Cells[e.ColumnIndex].Style.Tag = null;

                // Tag is replaced only when it holds a different DisplayRow instance.
                if (dgvRow.Tag != null)
                {
                    var existingRow = dgvRow.Tag as DisplayRow<T>;
                    if(existingRow != null && ReferenceEquals(existingRow, row))
                    {
                        // if they're the same don't update
                    }
                    else
                    {
                        dgvRow.Tag = row;
                    }
                }
                else
                {
                    dgvRow.Tag = row;
                }

                // The DisplayRow's Selected flag decides selection; the guard flag marks this
                // write as coming from code.
                if (row.Selected != dgvRow.Selected)
                {
                    _ignoreSelectionChangedDueToCellValueNeededSettingSelection = true;
                    dgvRow.Selected = row.Selected;
                    _ignoreSelectionChangedDueToCellValueNeededSettingSelection = false;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "SwDataGridView_CellValueNeeded");
                }
                catch (Exception)
                {
                    // We swallowed the error
                }
            }
        }


        #endregion Events

        #endregion Properties

        /// <summary>
        /// Copies the given settings into DisplaySettings, then runs a full update on existing
        /// data; failures are logged, not thrown.
        /// </summary>
        public async Task SetDisplaySettings(GridDisplaySettings displaySettings)
        {
            try
            {
                    await DisplaySettings.SetValues(displaySettings);
                    await ProcessUpdate();
            }
            catch (Exception ex)
            {
                await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, "SetDisplaySettings");
            }
        }

        /// <summary>
        /// Resets to defaults without calling ProcessUpdate itself.
        /// </summary>
        public async Task ResetDisplaySettings()
        {
            try
            {
                await DisplaySettings.SetValues(new GridDisplaySettings());
            }
            catch (Exception ex)
            {
                await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, "ResetDisplaySettings");
            }
        }

        /// <summary>
        /// Replaces all display columns while list events are suspended, then ResetBindings raises
        /// one Reset notification, so DisplayColumns_ListChanged runs once instead of once per
        /// added column. A Reset carries no property descriptor, so indices are renumbered only if
        /// the group or sort sets differ.
        /// </summary>
        public void SetDisplayColumns(List<DisplayColumn> columns)
        {
            try
            {
                DisplayColumns.RaiseListChangedEvents = false;
                DisplayColumns.Clear();
                foreach (var c in columns) DisplayColumns.Add(c);
                DisplayColumns.RaiseListChangedEvents = true;
                DisplayColumns.ResetBindings();

            }
            catch (Exception ex)
            {
                ServiceProviders.WinFormsServiceProvider.Logger?.Error(ex, "SetDisplayColumns");
            }
            finally
            {
                DisplayColumns.RaiseListChangedEvents = true;
            }
        }

        /// <summary>
        /// Removes every menu item, including built-in ones, but leaves _externalToolStripItems as
        /// it is.
        /// </summary>
        public void ClearToolStripMenuItem()
        {
            cmsRightClickMenu.Items.Clear();
        }

        /// <summary>
        /// Inserts at the given position and records the predicate; inserting an item already
        /// registered throws on the dictionary Add.
        /// </summary>
        public void InsertToolStripMenuItem(int index, ToolStripItem toolStripItem, Func<DataGridViewCellMouseEventArgs, DisplayRow<T>, bool> isVisible)
        {
            cmsRightClickMenu.Items.Insert(index, toolStripItem);
            _externalToolStripItems.Add(toolStripItem, isVisible);
        }

        public void InsertToolStripItemToParentItem(int index, ToolStripMenuItem ownerItem, ToolStripItem childItem, Func<DataGridViewCellMouseEventArgs, DisplayRow<T>, bool> isVisible)
        {
            ownerItem.DropDownItems.Insert(index, childItem);
            _externalToolStripItems.Add(childItem,isVisible);
        }

        /// <summary>
        /// While the left button or the vertical scrollbar is held, the new list is not applied;
        /// DataGridChanged carries the current lists so the parent can re-query later. Otherwise
        /// the new list replaces the data and every stage is rebuilt.
        /// </summary>
        internal async Task UpdateUnderlyingDataList(List<T> displayList)
        {
            try
            {
                if (_leftMouseDown || _mouseDownOnVerticalScroll)
                {
                    DataGridChanged?.Invoke(this, new swDataGridEventArgs(_dataList.Cast<object>(), _filteredDataList.Cast<object>()));
                }
                else
                {
                    var updateInformation = new DgvUpdateInformation()
                    {
                        NewDataList = displayList,
                        UpdateDisplayTree = true,
                        UpdateDisplayColumns = true,
                        UpdateMemoryTable = true,
                        UseExistingData = false,
                    };

                    await ProcessUpdate(updateInformation);
                }
            }
            catch (Exception ex)
            {
                await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, "UpdateUnderlyingDataList");
            }
        }

        /// <summary>
        /// Public entry point for updates on existing data; each flag chooses whether that stage is
        /// redone.
        /// </summary>
        public async Task ProcessUpdate(bool updateDisplayList = true, bool updateDisplayColumns = true, bool updateMemoryTable = true)
        {
            try
            {
                var updateInformation = new DgvUpdateInformation()
                {
                    UpdateDisplayTree = updateDisplayList,
                    UpdateDisplayColumns = updateDisplayColumns,
                    UpdateMemoryTable = updateMemoryTable,
                    UseExistingData = true,
                };

                await ProcessUpdate(updateInformation);
            }
            catch (Exception ex)
            {
                await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, "ProcessUpdate");
            }
        }

        /// <summary>
        /// Merges a new data list into the existing tree. It filters the list and removes leaf rows
        /// whose IDs dropped out. Then it adds new rows and re-places existing ones whose group
        /// path changed. Finally it prunes every group that lost a child. Duplicate IDs make
        /// updatedLookupList.Add throw, and the exception is logged.
        /// </summary>
        private async Task UpdateFromNewIncomingData(DgvUpdateInformation dgvUpdateInformation, List<string> groupByPropNames)
        {
            try
            {
                var                           newGroupsToPrune = new Dictionary<string, DisplayRow<T>>();
                _dataList = dgvUpdateInformation.NewDataList.ToList();
                _filteredDataList = Filter(_dataList).ToList();
                var updatedLookupList = new Dictionary<string, T>();

                foreach (T row in _filteredDataList)
                {
                    updatedLookupList.Add(row.ID.ToString(), row);
                }
                // This removes any _displayTree rows that are no longer in the updated list (not in _filteredDataList)
                foreach (var key in _displayTree.Keys.Except(updatedLookupList.Keys).ToList())
                {
                    if (_displayTree[key].IsGroup == false)
                    {
                        var removedRow = _displayTree[key];
                        if (removedRow.ParentRow != null)
                        {
                            RemoveParent(newGroupsToPrune, removedRow);
                        }
                        _displayTree.Remove(key);
                    }
                }


                // The loop walks the unfiltered list and skips filtered-out items through the
                // lookup, so the order of the incoming data is kept.
                foreach (var updatedRow in dgvUpdateInformation.NewDataList)
                {
                    var hashKey = updatedRow.ID.ToString();
                    if (updatedLookupList.ContainsKey(hashKey) == false) continue;

                    if (!_displayTree.ContainsKey(hashKey))   // if this row's GroupPath is new
                    {
                        CreateNewDisplayRow(updatedRow, newGroupsToPrune);
                    }
                    else // else if it already exists
                    {
                        if (_displayTree.TryGetValue(hashKey, out var displayRow))
                        {
                            ManageChangedRow(newGroupsToPrune, displayRow);
                        }
                        else
                        {
                            MessageBox.Show("This shouldn't happen");
                        }
                    }
                }

                // Pruning waits until every row has moved, so a group that lost one child but
                // gained another is not removed.
                foreach (var groupToPrune in newGroupsToPrune)
                {
                    PruneDrisplayRow(groupToPrune.Value);
                }
            }
            catch (Exception ex)
            {
                await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, "UpdateFromNewIncomingData");
            }
        }

        /// <summary>
        /// Re-applies the filter to the current _dataList and reconciles the tree with it without
        /// new data. Each kept row is created or re-placed, and its parent group has ClearValues
        /// called. Leaf rows that no longer pass are removed, and groups that lost children are
        /// pruned.
        /// </summary>
        private void RebuildTreeFromDataList()
        {
            var        newGroupsToPrune = new Dictionary<string, DisplayRow<T>>();
            _filteredDataList = Filter(_dataList).ToList();
            var lookupList = new Dictionary<Guid, T>();

            foreach (var dataListItem in _filteredDataList)
            {
                // Keyed by Guid; a duplicate ID throws here.
                lookupList.Add(dataListItem.ID, dataListItem);

                if (!_displayTree.TryGetValue(dataListItem.ID.ToString(), out var displayRow))   // if this row's GroupPath is new
                {
                    displayRow = CreateNewDisplayRow(dataListItem, newGroupsToPrune);
                }
                else // else if it already exists
                {
                    ManageChangedRow(newGroupsToPrune, displayRow);
                }

                displayRow.ParentRow?.ClearValues();
            }

            // ToList takes a snapshot so entries can be removed from _displayTree while looping.
            foreach (var displayRowKvp in _displayTree.Where(x => x.Value.IsGroup == false && lookupList.ContainsKey(x.Value.Row.ID) == false).ToList())
            {
                _displayTree.Remove(displayRowKvp.Key);
                if (displayRowKvp.Value.ParentRow != null)
                {
                    RemoveParent(newGroupsToPrune, displayRowKvp.Value);
                }
            }

            foreach (var group in newGroupsToPrune)
            {
                PruneDrisplayRow(group.Value);
            }
        }

        /// <summary>
        /// Recomputes a row's group path key and, if it changed, detaches the row from its old
        /// parent and attaches it under the group for the new path. The key's '|' segments set the
        /// depth: a key "x|y|z" has three segments, giving depth 2 and parent key "x|y". A depth of
        /// 0 leaves the row without a parent.
        /// </summary>
        private void ManageChangedRow(Dictionary<string, DisplayRow<T>> groupsToPrune, DisplayRow<T> updatedRow)
        {
            string oldGroupPathKey = updatedRow.GroupPathKey;
            updatedRow.ClearValues();
            updatedRow.GroupPathKey = ComputeGroupPathKey(updatedRow);

            bool groupChanged = oldGroupPathKey != updatedRow.GroupPathKey;

            if (groupChanged) // If groupPathKey has changed then the parent has changed since adding the grouped column
            {
                if (updatedRow.ParentRow != null)
                {
                    RemoveParent(groupsToPrune, updatedRow);
                }
                var groups         = updatedRow.GroupPathKey.Split('|').ToList();
                updatedRow.GroupDepth = groups.Count - 1;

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
        /// Detaches a row from its parent and records the parent by Hash, so a group that loses
        /// several children is queued for pruning once; the parent is recorded before ParentRow is
        /// cleared.
        /// </summary>
        private void RemoveParent(Dictionary<string, DisplayRow<T>> groupsToPrune, DisplayRow<T> row)
        {
            row.ParentRow.RemoveChild(row);
            groupsToPrune[row.ParentRow.Hash] = row.ParentRow;
            row.ParentRow = null;
        }

        /// <summary>
        /// Appends rows depth-first in sorted order, with an expanded group followed by its
        /// children. Example: expanded G1 with children a and b, then collapsed G2, gives G1, a, b,
        /// G2. The table is appended to, not cleared, here. The recursive call takes the same lock
        /// again, which Monitor allows on the same thread.
        /// </summary>
        private void AddRowsToMemoryTable(IEnumerable<DisplayRow<T>> topLevelRows)
        {
            try
            {
                var sorted = Sort(topLevelRows).ToList();

                lock (_displayMemoryTableLockObject)
                {
                    foreach (var row in sorted)
                    {
                        _displayMemoryTable.Add(row);

                        if (row.IsGroup && row.GroupIsCollapsed == false)
                        {
                            AddRowsToMemoryTable(Sort(row.Groups));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ServiceProviders.WinFormsServiceProvider.Logger?.Error(ex, "AddRowsToMemoryTable");
            }

        }

        /// <summary>
        /// Removes a group that has no children from the tree and from its parent, then checks that
        /// parent the same way. Emptiness can climb the chain: if a leaf group empties, its parent
        /// may also become empty and be removed. Non-group rows and groups that still have children
        /// are left unchanged.
        /// </summary>
        private void PruneDrisplayRow(DisplayRow<T> displayRow)
        {
            var parentRowsToPrune = new List<DisplayRow<T>>();

            if (displayRow.IsGroup && displayRow.Groups.Count == 0)
            {
                _displayTree.Remove(displayRow.Hash);
                if (displayRow.ParentRow != null)
                {
                    displayRow.ParentRow.RemoveChild(displayRow);
                    parentRowsToPrune.Add(displayRow.ParentRow);
                }
            }

            foreach (var parentRow in parentRowsToPrune)
            {
                PruneDrisplayRow(parentRow);
            }
        }
    }
}
