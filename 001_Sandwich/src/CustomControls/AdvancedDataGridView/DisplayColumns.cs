/*
 * Holds the models behind a custom data grid: per-column display, sort, group and format settings;
 * filter criteria; a tree of display rows; grid-wide display settings; and two custom-painted cell
 * types. Group rows compute aggregated values from the leaf items beneath them. They cache both
 * those values and the flattened leaf list, and adding or removing a child clears the caches from
 * that row up through its parents. Column and grid settings raise PropertyChanged only when a
 * value actually changes. Grid settings can also be bulk-copied with notifications switched off,
 * followed by one notification for all properties. Members marked JsonIgnore, such as delegates,
 * images and reflection metadata, stay out of the persisted JSON.
 */
using Newtonsoft.Json;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Sandwich.CustomControls.AdvancedDataGridView;


/// <summary>
/// Settings for one grid column. Only SortOrder, SortByIndex, GroupByIndex and HideOnGroupedRows
/// notify listeners when they change; every other property, IsVisible included, is set silently.
/// </summary>
[Serializable]
public class DisplayColumn : INotifyPropertyChanged
{
    #region Private Variables

    private bool _isVisible = true;

    #endregion Private Variables

    #region Constructors

    public DisplayColumn()
    {
    }

    #endregion Constructors

    #region Display Settings

    /// <summary>
    /// Each new instance gets a fresh GUID; on deserialization an ID stored in the JSON replaces
    /// it.
    /// </summary>
    public Guid ID { get; set; } = Guid.NewGuid();

    public bool HideColumnHeader { get; set; } = false;

    public string ColumnHeader { get; set; }

    public bool AllowUserToChangeVisibility { get; set; } = true;

    [JsonIgnore]
    public DataGridViewColumnType DataGridViewColumnType { get; set; }

    [JsonIgnore]
    public Image Image { get; set; }

    public bool IsVisible
    {
        get { return _isVisible; }
        set
        {
            _isVisible = value;
        }
    }

    /// <summary>
    /// Starts at -1; in debug builds ToString shows it beside the header.
    /// </summary>
    public int ColumnIndex { get; set; } = -1;
    public int ColumnWidth { get; set; }

    public string DefaultFormat { get; set; }

    public bool Frozen { get; set; } = false;

    public DataGridViewContentAlignment ColumnAlignment { get; set; } = DataGridViewContentAlignment.MiddleLeft;

    #endregion Display Settings

    #region Sorting
    /// <summary>
    /// Defaults to SortOrder.None, the enum's zero value.
    /// </summary>
    private SortOrder _sortOrder;
    public SortOrder SortOrder
    {
        get { return _sortOrder; }
        set { RaisePropertyChanged(ref _sortOrder, value); }
    }
    private int _sortByIndex = -1;
    /// <summary>
    /// -1 takes the column out of the sort. Any other index gives the column a direction if it has
    /// none yet.
    /// </summary>
    public int SortByIndex
    {
        get { return _sortByIndex; }
        set
        {
            RaisePropertyChanged(ref _sortByIndex, value);

            // Writes the field directly, so no SortOrder notification is raised when the index is
            // cleared.
            if (_sortByIndex == -1)
            {
                this._sortOrder = SortOrder.None;
                return;
            }

            // Picks a default direction only when none is set. Example: SortByIndex = 0 on a
            // decimal? column whose order is None gives Descending, and on a string column gives
            // Ascending. DataBoundProperty must be set by the time this branch runs.
            if (this._sortOrder == SortOrder.None )
            {
                // This check runs even when the index did not change, because RaisePropertyChanged
                // returning early does not stop the rest of this setter.
                if (DataBoundProperty.PropertyType == typeof(decimal) || DataBoundProperty.PropertyType == typeof(decimal?))
                    this._sortOrder = SortOrder.Descending;
                else
                    this._sortOrder = SortOrder.Ascending;
            }
        }
    }

    /// <summary>
    /// Anything other than Ascending, including None, becomes Ascending. The change goes through
    /// the property, so listeners are notified.
    /// </summary>
    public void ReverseOrder()
    {
        if (this.SortOrder == SortOrder.Ascending)
            this.SortOrder = SortOrder.Descending;
        else
            this.SortOrder = SortOrder.Ascending;

    }
    /// <summary>
    /// Steps through None, Ascending, Descending and back to None, one step per call, notifying
    /// listeners through the property.
    /// </summary>
    public void CycleOrder()
    {
        switch (this.SortOrder)
        {
            case SortOrder.None:
                this.SortOrder = SortOrder.Ascending;
                break;
            case SortOrder.Ascending:
                this.SortOrder = SortOrder.Descending;
                break;
            case SortOrder.Descending:
                this.SortOrder = SortOrder.None;
                break;
        }
    }


    #endregion Sorting

    #region Grouping

    /// <summary>
    /// Defaults to -1, the same sentinel that SortByIndex treats as unsorted.
    /// </summary>
    private int _groupByIndex = -1;
    public int GroupByIndex
    {
        get { return _groupByIndex; }
        set { RaisePropertyChanged(ref _groupByIndex, value); }
    }
    #endregion Grouping

    #region Formatting

    [JsonIgnore]
    public string PrivacyModeReplacementText { get; set; } = "***";

    [JsonIgnore]
    public bool ColumnFormatting_AllowUserToSetFormat { get; set; } = false;

    public ColumnFormatting ColumnFormatting_SelectedFormat { get; set; }

    [JsonIgnore]
    public bool HideInPrivacyMode { get; set; } = false;

    [JsonIgnore]
    public bool AllowSortBy { get; set; } = true;

    [JsonIgnore]
    public bool AllowGroupBy { get; set; } = false;

    [JsonIgnore]
    public List<object> FormatCellValueOptions { get; set; } = new List<object>();

    [JsonIgnore]
    public PropertyInfo DataBoundProperty { get; set; }

    [JsonIgnore]
    public Func<object, Task> CellMouseClick { get; set; } = null;

    [JsonIgnore]
    public string FormatCellMenuItemText { get; set; } = null;

    [JsonIgnore]
    public object FormatCellValueSelectedOption { get; set; } = null;

    [JsonIgnore]
    public Func<object, object, object, object, object> FormatCellValueText { get; set; } = null;

    [JsonIgnore]
    public bool UseMouseOverFormatting { get; set; } = false;

    [JsonIgnore]
    public Func<object, object, DataGridViewCellStyle, DataGridViewCellStyle> ConditionalCellStyle { get; set; } = null;

    [JsonIgnore]
    public Func<object, object, DataGridViewCellStyle, DataGridViewCellStyle> ConditionalGroupRowCellStyle { get; set; } = null;

    private bool _hideOnGroupedRows;
    public bool HideOnGroupedRows
    {
        get { return _hideOnGroupedRows; }
        set { RaisePropertyChanged(ref _hideOnGroupedRows, value); }
    }

    public bool DisplayZeroValuesAsBlank { get; set; } = false;

    [JsonIgnore]
    public List<object> DisplayEnumValuesAsBlank { get; set; } = new List<object>();

    /// <summary>
    /// The property is get-only, yet Json.NET still fills it on load by adding items into the
    /// existing list.
    /// </summary>
    public List<Affix> Prefixes { get; } = new List<Affix>();

    public List<Affix> Suffixes { get; } = new List<Affix>();

    public string ToolTipText { get; set; } = null;

    [JsonIgnore]public DataGridViewAutoSizeColumnMode AutoSizeMode { get; set; }
    #endregion Formatting

    #region INotifyPropertyChanged

    /// <summary>
    /// Compares with object.Equals, so nulls and boxed value types compare by value. Equal values
    /// return before assigning or notifying. An empty or whitespace member name still assigns the
    /// value but raises no event. Example: setting SortOrder to its current value changes nothing
    /// and notifies no one.
    /// </summary>
    public void RaisePropertyChanged<T>(ref T currentValue, T newValue, [CallerMemberName] string memberName = "")
    {
        if (object.Equals(currentValue, newValue))
            return;
        currentValue = newValue;
        if (!string.IsNullOrWhiteSpace(memberName))
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(memberName));
    }

    public event PropertyChangedEventHandler PropertyChanged;

    #endregion INotifyPropertyChanged

    #region Override

    /// <summary>
    /// Debug builds show the index too, for example "Price (3)". Otherwise a null header yields an
    /// empty string.
    /// </summary>
    public override string ToString()
    {
        if(BuildConfigStatics.IsDebug)
        {
            return $"{ColumnHeader} ({ColumnIndex})";
        }
        return ColumnHeader ?? "";
    }

    #endregion Override
}

/// <summary>
/// One filter criterion applied to a column. Listeners hear FilterOperatorChanged only when the
/// operator really changes; changing Value, Value2 or Tag raises nothing.
/// </summary>
[Serializable]
public class FilterBy
{
    public DisplayColumn FilterByColumn { get; set; }

    public FilterOperator _filterOperator;
    public FilterOperator FilterOperator
    {
        get { return _filterOperator; }
        set
        {
            if (_filterOperator != value)
            {
                _filterOperator = value;
                FilterOperatorChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public event EventHandler FilterOperatorChanged;

    public object Value { get; set; }

    public object Value2 { get; set; }

    public bool HiddenFilter { get; set; } = false;

    public object Tag { get; set; }
}

/// <summary>
/// Node in the grid's row tree. A leaf wraps one T item. A group row keeps its children in _groups
/// and uses its own Row instance to aggregate values over every leaf item below it, so a group row
/// also needs a non-null Row.
/// </summary>
public class DisplayRow<T> : IDisplayRow where T : IDisplayObject, IAggregator<T>, new()
{

    #region Row Properties
    public event EventHandler GroupContentChanged;

    private T _row;
    public T Row
    {
        get => _row;
        set => _row = value;
    }

    /// <summary>
    /// Group rows are identified by their path key and leaf rows by their item's ID, so a leaf row
    /// needs a non-null Row here.
    /// </summary>
    public string Hash
    {
        get
        {
            if (IsGroup)
            {
                return GroupPathKey;
            }

            return Row.ID.ToString();
        }
    }

    public DisplayRow<T> ParentRow { get; set; }

    /// <summary>
    /// Values cached per property by GetValue. ClearValues and SetGroups empty it.
    /// </summary>
    private Dictionary<PropertyInfo, object> _rowValues = new Dictionary<PropertyInfo, object>();

    public bool Selected { get; set; }
    #endregion Row Properties

    #region Group Properties
    public bool IsGroup { get; set; }

    public string GroupName { get; set; }

    public bool GroupIsCollapsed { get; set; } = true;

    public PropertyInfo GroupedOn { get; set; }

    /// <summary>
    /// Direct children of a group row; for a leaf row it stays empty.
    /// </summary>
    private List<DisplayRow<T>> _groups { get; set; } = new List<DisplayRow<T>>();

    /// <summary>
    /// Cache of all leaf items under this row. An empty list counts as not yet computed, so a group
    /// with no leaves is walked again on every call.
    /// </summary>
    private List<T> _flattenedList = new List<T>();

    internal Rectangle GroupTitleRectangle { get; set; }

    public bool CollapseGlyphHover { get; set; }

    public int GroupDepth { get; set; }

    public string GroupPathKey { get; set; }

    public IReadOnlyList<DisplayRow<T>> Groups => _groups;

    #endregion Group Properties

    #region Methods

    /// <summary>
    /// The first call for a property computes and stores the value, and later calls return the
    /// stored one, null included. A group row aggregates over its flattened leaves; a leaf row
    /// reads the property by reflection. Any exception, including a null propertyInfo rejected by
    /// the dictionary, yields null and caches nothing.
    /// </summary>
    public object GetValue(PropertyInfo propertyInfo)
    {
        try
        {
            if (!_rowValues.ContainsKey(propertyInfo))
            {
                object value = null;

                if (IsGroup)
                {
                    value = this.Row.AggregateValuesForSingleProperty(propertyInfo, FlattenCollection(Groups));
                }
                else
                {
                    value = propertyInfo.GetValue(_row);
                }

                _rowValues[propertyInfo] = value;
                return value;
            }

            return _rowValues[propertyInfo];
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Climbs to the root first, so every ancestor's aggregates are recomputed on its next read.
    /// Children keep their caches.
    /// </summary>
    public void ClearValues()
    {
        if (ParentRow != null)
        {
            ParentRow.ClearValues();
        }
        _rowValues.Clear();
        _flattenedList.Clear();
    }

    /// <summary>
    /// A top-level call returns this row's cached list when it has one, whatever collection is
    /// passed in. Callers receive that same list instance, not a copy. Nested calls pass
    /// isRecursive, so they build fresh lists and leave every cache alone. Example: children [a,
    /// H[b, c]] flatten depth-first to [a, b, c].
    /// </summary>
    public List<T> FlattenCollection(IReadOnlyList<DisplayRow<T>> collection, bool isRecursive = false)
    {
        if (!isRecursive && _flattenedList.Count > 0)
        {
            return _flattenedList;
        }

        List<T> flattenedList = new List<T>();

        foreach (DisplayRow<T> row in collection)
        {
            if (row.IsGroup)
            {
                // Runs on this instance, not on the child, so the child's own cache is neither
                // read nor filled.
                flattenedList.AddRange(FlattenCollection(row.Groups, true));
            }
            else
            {
                flattenedList.Add(row.Row);
            }
        }

        if (!isRecursive)
        {
            _flattenedList = flattenedList;
        }

        return flattenedList;
    }

    /// <summary>
    /// Returns only group rows, each placed after its own descendant groups; leaf rows are left
    /// out. Example: [G[H[leaf]], leaf] gives [H, G]. A null collection gives an empty list.
    /// </summary>
    public static IReadOnlyList<DisplayRow<T>> FlattenGroupedCollectionAsDisplayRows(IReadOnlyList<DisplayRow<T>> collection)
    {
        List<DisplayRow<T>> flattenedList = new List<DisplayRow<T>>();

        if (collection == null)
        {
            return flattenedList;
        }

        foreach (DisplayRow<T> row in collection)
        {
            if (row.IsGroup)
            {
                flattenedList.AddRange(FlattenGroupedCollectionAsDisplayRows(row.Groups));
                flattenedList.Add(row);
            }
        }

        return flattenedList;
    }

    /// <summary>
    /// Keeps the passed list itself as the children. It clears only this row's caches, not those of
    /// its ancestors.
    /// </summary>
    internal void SetGroups(List<DisplayRow<T>> groupedChildren)
    {
        _groups = groupedChildren;
        _flattenedList.Clear();
        _rowValues.Clear();
    }

    /// <summary>
    /// Two group rows are equal when they share GroupedOn, the value computed for it, and
    /// GroupPathKey. When both values are null, GroupedOn and the path key decide. When exactly one
    /// value is null, they differ. A group compared with a leaf falls through to comparing Row
    /// items. A null Row on either side makes rows unequal.
    /// </summary>
    public override bool Equals(object obj)
    {
        DisplayRow<T> dobj = obj as DisplayRow<T>;
        if (dobj == null)
            return false;
        if (IsGroup && dobj.IsGroup)
        {
            // Computing the value of a group row runs the aggregation for GroupedOn over all its
            // leaves, unless that value is already cached.
            var valA = GetValue(GroupedOn);
            var valB = dobj.GetValue(GroupedOn);
            if (valA == null ^ valB == null)
                return false;

            if (GroupedOn == dobj.GroupedOn && valA == null && valB == null)
            {
                return GroupPathKey == dobj.GroupPathKey;
            }
            return GroupedOn == dobj.GroupedOn && valA.Equals(valB) && GroupPathKey == dobj.GroupPathKey;
        }
        if (this.Row == null || dobj.Row == null)
            return false;
        return this.Row.Equals(dobj.Row);
    }

    /// <summary>
    /// Clears the caches after the change, so this row and its ancestors re-aggregate. The child's
    /// ParentRow is left as it was.
    /// </summary>
    internal void RemoveChild(DisplayRow<T> child)
    {
        _groups.Remove(child);

        ClearValues();
    }

    /// <summary>
    /// Same cache rule as RemoveChild. The caller is responsible for setting the child's ParentRow.
    /// </summary>
    internal void AddChild(DisplayRow<T> child)
    {
        _groups.Add(child);

        ClearValues();
    }

    #endregion Methods
}

public class CellAffixClickEventArgs : EventArgs
{
    public object DataBoundRowItem { get; set; } = null;
    public int ColumnIndex { get; set; }
    public int RowIndex { get; set; }
}


/// <summary>
/// Grid-wide appearance settings. Each setter notifies listeners on a real change unless SetValues
/// has switched notifications off. Colors use Color.Empty to mean unset.
/// </summary>
[Serializable]
public class GridDisplaySettings : INotifyPropertyChanged
{

    #region Display Settings
    /// <summary>
    /// Set to false only while SetValues copies another instance.
    /// </summary>
    private bool _raisePropertyChangedEvent { get; set; } = true;

    private int _columnHeaderHeight = -1;
    public int ColumnHeaderHeight
    {
        get { return _columnHeaderHeight; }
        set { RaisePropertyChanged(ref _columnHeaderHeight, value); }
    }

    private int _rowHeight = -1;
    public int RowHeight
    {
        get { return _rowHeight; }
        set { RaisePropertyChanged(ref _rowHeight, value); }
    }

    private bool _showGroupCount = true;
    public bool ShowGroupCount
    {
        get { return _showGroupCount; }
        set { RaisePropertyChanged(ref _showGroupCount, value); }
    }

    private bool _hideGroupedColumns;
    public bool HideGroupedColumns
    {
        get { return _hideGroupedColumns; }
        set { RaisePropertyChanged(ref _hideGroupedColumns, value); }
    }

    private bool _showHorizontalLines = true;
    public bool ShowHorizontalLines
    {
        get { return _showHorizontalLines; }
        set { RaisePropertyChanged(ref _showHorizontalLines, value); }
    }

    private bool _showVerticleLines = true;
    public bool ShowVerticleLines
    {
        get { return _showVerticleLines; }
        set { RaisePropertyChanged(ref _showVerticleLines, value); }
    }

    private bool _boldAggregateValues = true;
    public bool BoldAggregateValues
    {
        get { return _boldAggregateValues; }
        set { RaisePropertyChanged(ref _boldAggregateValues, value); }
    }
        
    /// <summary>
    /// On first read an unset color takes the current theme value and keeps it, without notifying
    /// anyone, so later theme changes are not picked up. Setting Color.Empty makes the next read
    /// fetch the theme value again.
    /// </summary>
    private Color _actionCellMouseOverBackColor = Color.Empty;
    public Color ActionCellMouseOverBackColor
    {
        get
        {
            if (_actionCellMouseOverBackColor == Color.Empty)
            {
                _actionCellMouseOverBackColor = ThemeColors.DGV_ActionCellMouseOverBackColor;
            }
            return _actionCellMouseOverBackColor;
        }
        set { RaisePropertyChanged(ref _actionCellMouseOverBackColor, value); }
    }

    private Color _seperatorColor = Color.Empty;
    public Color SeperatorColor
    {
        get
        {
            if (_seperatorColor == Color.Empty)
            {
                _seperatorColor = ThemeColors.DGV_SeparatorColor;
            }
            return _seperatorColor;
        }
        set { RaisePropertyChanged(ref _seperatorColor, value); }
    }

    private Color _groupColor = Color.Empty;
    public Color GroupColor
    {
        get
        {
            if (_groupColor == Color.Empty)
            {
                _groupColor = ThemeColors.DGV_BackColourGroup;
            }
            return _groupColor;
        }
        set { RaisePropertyChanged(ref _groupColor, value); }
    }

    private Color _groupDataColor = Color.Empty;
    public Color GroupDataColor
    {
        get
        {
            if (_groupDataColor == Color.Empty)
            {
                _groupDataColor = ThemeColors.DGV_BackColourGroupData;
            }
            return _groupDataColor;
        }
        set { RaisePropertyChanged(ref _groupDataColor, value); }
    }

    private Color _foreColor = Color.Empty;
    public Color ForeColor
    {
        get
        {
            if (_foreColor == Color.Empty)
            {
                _foreColor = ThemeColors.DGV_ForeColor;
            }
            return _foreColor;
        }
        set { RaisePropertyChanged(ref _foreColor, value); }
    }

    private Color _headerColor = Color.Empty;
    public Color HeaderColor
    {
        get
        {
            if (_headerColor == Color.Empty)
            {
                _headerColor = ThemeColors.DGV_HeaderBackColor;
            }
            return _headerColor;
        }
        set { RaisePropertyChanged(ref _headerColor, value); }
    }

    private Color _selectionColor = Color.Empty;
    public Color SelectionColor
    {
        get
        {
            if (_selectionColor == Color.Empty)
            {
                _selectionColor = ThemeColors.DGV_SelectionBackColor;
            }
            return _selectionColor;
        }
        set { RaisePropertyChanged(ref _selectionColor, value); }
    }

    private Color _columnHeaderDragColor = Color.Empty;
    public Color ColumnHeaderDragColor
    {
        get
        {
            if (_columnHeaderDragColor == Color.Empty)
            {
                _columnHeaderDragColor = ThemeColors.DGV_ColumnHeaderDragColor;
            }
            return _columnHeaderDragColor;
        }
        set { RaisePropertyChanged(ref _columnHeaderDragColor, value); }
    }

    #endregion Display Settings

    #region INotifyPropertyChanged

    /// <summary>
    /// Same change test as the column version, but the event is also held back while
    /// _raisePropertyChangedEvent is false. The value is still assigned either way.
    /// </summary>
    public void RaisePropertyChanged<T>(ref T currentValue, T newValue, [CallerMemberName] string memberName = "")
    {
        if (object.Equals(currentValue, newValue))
            return;
        currentValue = newValue;
        if (_raisePropertyChangedEvent && !string.IsNullOrWhiteSpace(memberName))
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(memberName));
    }

    public event PropertyChangedEventHandler PropertyChanged;

    #endregion INotifyPropertyChanged

    /// <summary>
    /// Copies every setting from another instance without per-property events. Reading the source's
    /// colors fills any unset source color from the theme. If copying throws, the error is logged
    /// and the all-properties event is skipped. The finally block switches notifications back on in
    /// both cases.
    /// </summary>
    internal async Task SetValues(GridDisplaySettings displaySettings)
    {
        try
        {
            try
            {
                this._raisePropertyChangedEvent = false;

                this.ColumnHeaderHeight = displaySettings.ColumnHeaderHeight;
                this.RowHeight = displaySettings.RowHeight;
                this.ShowGroupCount = displaySettings.ShowGroupCount;
                this.HideGroupedColumns = displaySettings.HideGroupedColumns;
                this.ShowHorizontalLines = displaySettings.ShowHorizontalLines;
                this.ShowVerticleLines = displaySettings._showVerticleLines;
                this.BoldAggregateValues = displaySettings.BoldAggregateValues;

                this.SeperatorColor = displaySettings.SeperatorColor;
                this.GroupColor = displaySettings.GroupColor;
                this.GroupDataColor = displaySettings.GroupDataColor;
                this.ForeColor = displaySettings.ForeColor;
                this.HeaderColor = displaySettings.HeaderColor;
                this.SelectionColor = displaySettings.SelectionColor;
                this.ColumnHeaderDragColor = displaySettings.ColumnHeaderDragColor;
                this.ActionCellMouseOverBackColor = displaySettings.ActionCellMouseOverBackColor;

                // A null property name signals that every property may have changed.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex, nameof(SetValues));
            }
        }
        finally
        {
            _raisePropertyChangedEvent = true;
        }
    }
}

/// <summary>
/// Column whose cells draw an integer as a percentage bar.
/// </summary>
public class DataGridViewProgressColumn : DataGridViewColumn
{
    public DataGridViewProgressColumn() : base(new DataGridViewProgressCell())
    {
        CellTemplate = new DataGridViewProgressCell();
    }
}

public class DataGridViewProgressCell : DataGridViewCell
{
    public DataGridViewProgressCell()
        : base()
    {
        // Default format to integer number 
        this.ValueType = typeof(int);
    }

    /// <summary>
    /// A null or non-int value is drawn as 0. Example: 40 in a 120-pixel-wide cell gives a
    /// 100-pixel outline, inset 10 on each side, with a 40-pixel filled bar and "40%" centered on
    /// top.
    /// </summary>
    protected override void Paint(Graphics g, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
    {
        try
        {
            if (formattedValue == null)
            {
                formattedValue = 0;
            }

            if (!(formattedValue is int))
            {
                formattedValue = 0;
            }
            int percentage = (int)formattedValue;
            // Calculate scale 
            float fScale = (float)(((float)percentage) / 100.00);

            // Uses the selection back color only when the row is in SelectedRows, so the whole
            // cell is repainted to match the row's state.
            Color color = DataGridView.SelectedRows.Contains(DataGridView.Rows[rowIndex]) ? cellStyle.SelectionBackColor : cellStyle.BackColor;
            g.FillRectangle(new SolidBrush(color), cellBounds);

            // -1 paints only the background, with no outline, bar or text.
            if (formattedValue.Equals(-1))
            {
                return;
            }

            //Draw outline area
            Rectangle outlineArea = new Rectangle(cellBounds.X + 10, cellBounds.Y + 5, cellBounds.Width - 20, cellBounds.Height - 10);
            g.DrawRectangle(new Pen(cellStyle.ForeColor), outlineArea);

            // Calculate the value bar 
            Rectangle valueArea = new Rectangle(cellBounds.X + 10, cellBounds.Y + 5, (int)(fScale * (cellBounds.Width - 20)), cellBounds.Height - 10);

            // Draw the value bar 
            if (fScale > 0)
            {
                g.FillRectangle(new SolidBrush(cellStyle.ForeColor), valueArea);
            }

            // Draw Text over this 
            TextRenderer.DrawText(g, percentage.ToString() + "%", cellStyle.Font, cellBounds, ThemeColors.DGV_ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
        catch (Exception ex)
        {
            // Paint errors are logged only when a logger exists; the cell is then left as far as
            // it got.
            WinFormsServiceProvider.Logger?.Error_UI(ex, nameof(Paint));
        }
    }
}

/// <summary>
/// Column whose cells draw an instrument's symbol followed by a smaller kind label.
/// </summary>
public class DataGridViewDisplayInstrumnetColumn : DataGridViewColumn
{
    public DataGridViewDisplayInstrumnetColumn() : base(new DataGridViewDisplayInstrumnetCell())
    {
        CellTemplate = new DataGridViewDisplayInstrumnetCell();
    }
}

public class DataGridViewDisplayInstrumnetCell : DataGridViewCell
{
    public DataGridViewDisplayInstrumnetCell()
        : base()
    {
        this.ValueType = typeof(DisplayInstrument);
    }

    /// <summary>
    /// Header cells and values that are not a DisplayInstrument draw nothing, not even the
    /// background.
    /// </summary>
    protected override void Paint(Graphics g, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
    {
        try
        {
            if(rowIndex == -1)
            {
                return;
            }
            var displayInstrument = formattedValue as DisplayInstrument;
            if (displayInstrument == null)
            {
                return;
            }

            bool rowIsSelected = this.DataGridView.SelectedRows.Contains(this.DataGridView.Rows[rowIndex]);

            // On selected rows the symbol uses the active link color, so it stands out from the
            // selection background.
            Color symbolForeColor = rowIsSelected ? ThemeColors.LBL_ActiveLinkColor : ThemeColors.DGV_ForeColor;
            Color subForeColor = ThemeColors.LBL_DMASubText;
            var subscript = FontStyle.Regular;

            string symbol = displayInstrument?.SymbolExchange ?? "";
            string securityType = displayInstrument?.GetInstrumentKindSW().ToDisplayString() ?? "";

            Color color = rowIsSelected ? cellStyle.SelectionBackColor : cellStyle.BackColor;
            g.FillRectangle(new SolidBrush(color), cellBounds);
            var textFormatFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter; 
            Font symbolFont = new Font("Segoe UI Semibold", 8, subscript);
            Font securityTypeFont = new Font(cellStyle.Font.FontFamily, 7, subscript);
            var symbolSize = TextRenderer.MeasureText(symbol ?? "", symbolFont);


            // The kind label starts right after the measured symbol, clamped to the cell's right
            // edge. Example: in a cell spanning 0 to 80, a 50-pixel symbol fills 0 to 50 and the
            // label gets 50 to 80. A 100-pixel symbol is cut short with an ellipsis and the label
            // is skipped.
            var subX = Math.Min(cellBounds.Left + symbolSize.Width, cellBounds.Right);

            var toRect = new Rectangle(cellBounds.Left, cellBounds.Top, subX - cellBounds.Left, cellBounds.Height);
            TextRenderer.DrawText(g, symbol ?? "", symbolFont, toRect, symbolForeColor, textFormatFlags);

            if(subX == cellBounds.Right) 
            { 
                //dont draw second string if it doesnt fit
                return;
            }

            toRect = new Rectangle(subX, cellBounds.Top, cellBounds.Right - subX, cellBounds.Height);
            TextRenderer.DrawText(g, securityType, securityTypeFont, toRect, subForeColor, textFormatFlags);
        }
        catch (Exception ex)
        {
            // Errors are logged only when a logger exists; nothing is drawn after the point of
            // failure.
            WinFormsServiceProvider.Logger?.Error_UI(ex, nameof(Paint));
        }
    }
}
