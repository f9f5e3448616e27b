/*
 * Builds a filter editor for an IswDataGridView. The user picks a column in cmbFilter, and each
 * pick adds a row panel holding the column name, an operator combo, a value input and a ✖ remove
 * label, plus a FilterBy appended to the grid's Filters. _appliedFilters ties each row panel to
 * its FilterBy; the input handlers climb from the input through the inputs panel to the row panel
 * to find that entry, write Value or Value2, then call ProcessUpdate on the grid. AttachToGrid
 * must run first: it stores the grid, hooks both list-change events and resets the panel. Changes
 * to the grid's Filters list rebuild cmbFilter, so columns that already have a filter are not
 * offered again.
 */
using PresentationControls;
using System.ComponentModel;
using System.Reflection;
using MITEVEX.Engine.Logging;

namespace Sandwich.CustomControls.AdvancedDataGridView;

public partial class swTableAdvancedFilterPanel : UserControl
{
    /// <summary>
    /// Set only by AttachToGrid; every handler dereferences it, so none of them can do useful work
    /// before the control is attached.
    /// </summary>
    private IswDataGridView _customDataGridView;
    /// <summary>
    /// One font shared by all generated row controls; the remove label builds its own symbol font
    /// at this size.
    /// </summary>
    private Font _font = new Font("Segoe UI", 10);
    /// <summary>
    /// Keyed by row panel. An entry is added in CreateFilterPanel before the row's inputs are
    /// built, and removed when the row is removed or all filters are reset. The handlers' indexer
    /// lookups assume the entry exists.
    /// </summary>
    private Dictionary<Panel, FilterBy> _appliedFilters = new Dictionary<Panel, FilterBy>();
    /// <summary>
    /// When it has items, cmbFilter offers these columns instead of the grid's DisplayColumns; once
    /// AttachToGrid hooks it, any change to it resets every filter.
    /// </summary>
    public BindingList<DisplayColumn> AvailableFilterOnColumns { get; } = new BindingList<DisplayColumn>();

    public swTableAdvancedFilterPanel()
    {
        InitializeComponent();
        // Items are DisplayColumn objects, so the combo shows each one's ColumnHeader text.
        cmbFilter.DisplayMember = nameof(DisplayColumn.ColumnHeader);
        cmbFilter.SelectedIndex = -1;
    }

    public void AttachToGrid(IswDataGridView customDataGridView)
    {
        // An attached grid must have display columns, because UpdateFilterPanel falls back to
        // DisplayColumns for cmbFilter's list when AvailableFilterOnColumns is empty.
        if (customDataGridView.DisplayColumns.Count == 0)
            throw new Exception(
                "Display columns on the AdvancedCustomDataGridView must be setup before calling AttachToGrid on the AdvancedFilterPanel");
        _customDataGridView = customDataGridView;
        // From here on, editing AvailableFilterOnColumns resets all filters, and any change to the
        // grid's Filters list rebinds cmbFilter.
        AvailableFilterOnColumns.ListChanged += AvailableFilterOnProperties_ListChanged;
        _customDataGridView.Filters.ListChanged += Filters_ListChanged;


        //Update what is currently used to use the same method.
        UpdateFilterPanel();
    }

    private void cmbFilter_SelectionChangeCommitted(object sender, EventArgs e)
    {
        try
        {
            // The chosen column becomes a new row and a new FilterBy in the grid's Filters. When
            // Filters raises ListChanged for that add, Filters_ListChanged rebinds cmbFilter
            // without this column.
            CreateFilterPanel((DisplayColumn)cmbFilter.SelectedItem);
            // Clears the box so no column stays shown as chosen and the next pick is a fresh
            // commit.
            cmbFilter.SelectedIndex = -1;
        }
        catch (Exception ex)
        {
            // Errors are logged when a logger is available and never rethrown, as in every handler
            // here, so a failing event does not escape into the WinForms message loop.
            Loggers.Instance?.LoggerSync?.Error(ex, nameof(cmbFilter_SelectionChangeCommitted));
        }
    }


    private void AvailableFilterOnProperties_ListChanged(object sender, ListChangedEventArgs e)
    {
        try
        {
            // The flag is false only while the full reset runs, and is set true afterwards
            // whatever its value was before.
            _customDataGridView.UpdateGridOnBindingListChange = false;
            //Whole list has changed, just update the whole thing.
            //Probably just a list cleared or changed to a new list?
            UpdateFilterPanel();
            _customDataGridView.UpdateGridOnBindingListChange = true;
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, nameof(AvailableFilterOnProperties_ListChanged));
        }
    }

    private void Filters_ListChanged(object sender, ListChangedEventArgs e)
    {
        try
        {
            // Keeps the existing rows (clearFilters false) and only rebinds cmbFilter to the
            // columns not yet in Filters; Refresh then repaints the rows.
            UpdateFilterPanel(false);
            pnlFilters.Refresh();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, nameof(Filters_ListChanged));
        }
    }

    /// <summary>
    /// With the default true, it clears the grid's Filters, _appliedFilters and every row panel
    /// before rebinding cmbFilter; with false, only cmbFilter's list of pickable columns is
    /// rebuilt.
    /// </summary>
    private void UpdateFilterPanel(bool clearFilters = true)
    {
        pnlFilters.SuspendLayout();
        if (clearFilters)
        {
            _customDataGridView.Filters.Clear();
            _appliedFilters.Clear();
            // Row panels are collected first because disposing a control removes it from
            // pnlFilters.Controls, which would break the foreach enumeration.
            var listToRemove = new List<Panel>();
            foreach (var control in pnlFilters.Controls)
            {
                if (control is Panel panel)
                    listToRemove.Add(panel);
            }

            // Disposing a row panel also disposes the label, combo and inputs inside it.
            while (listToRemove.Count > 0)
            {
                var panelToRemove = listToRemove[0];
                listToRemove.Remove(panelToRemove);
                panelToRemove.Dispose();
            }
        }

        // BeginUpdate and EndUpdate keep the combo from repainting while its list is replaced.
        cmbFilter.BeginUpdate();
        if (AvailableFilterOnColumns.Count > 0)
        {
            // Offers only columns without a filter. Except compares with DisplayColumn's equality
            // and also drops duplicates, and OrderBy sorts by header. Example: available Name, Age
            // and Date with an Age filter gives Date, Name.
            cmbFilter.DataSource = AvailableFilterOnColumns.Except(_customDataGridView.Filters.Select(x => x.FilterByColumn))
                .OrderBy(x => x.ColumnHeader).ToList();
        }
        else
        {
            // Used when no explicit column list is set: every grid display column not yet
            // filtered, sorted the same way.
            cmbFilter.DataSource = _customDataGridView.DisplayColumns.Except(
                _customDataGridView.Filters.Select(x => x.FilterByColumn)).OrderBy(x => x.ColumnHeader).ToList();
        }

        // Binding a non-empty DataSource selects its first item, so the selection is cleared
        // again; otherwise the first column would look chosen.
        cmbFilter.SelectedIndex = -1;
        cmbFilter.EndUpdate();

        pnlFilters.ResumeLayout(true);
    }


    /// <summary>
    /// Order matters here: the FilterBy goes into _appliedFilters before ConfigureFilterInputs,
    /// which looks it up, and into the grid's Filters only at the end, after layout resumes, so
    /// handlers reacting to that list see a finished row.
    /// </summary>
    private void CreateFilterPanel(DisplayColumn filterOnColumn)
    {
        //Create panel
        pnlFilters.SuspendLayout();

        // Each row is 35 pixels high, docked to the top of pnlFilters, with 5 pixels of padding
        // above and below its controls.
        var pnlFilterPanel = new Panel();
        pnlFilterPanel.Name = "pnlFilterPanel";
        pnlFilterPanel.Height = 35;
        pnlFilterPanel.Parent = pnlFilters;
        pnlFilterPanel.Dock = DockStyle.Top;
        pnlFilterPanel.Padding = new Padding { Top = 5, Bottom = 5 };

        //Create components to have a total height of:
        //25 to 30 pixels max per component.

        //add label with propertyname
        var lblPropertyName = new Label
        {
            Text = filterOnColumn.ColumnHeader,
            Name = "lblPropertyName",
            Padding = new Padding
            {
                Top = 4
            },
            AutoSize = true,
            Parent = pnlFilterPanel,
            Dock = DockStyle.Left,
            Font = _font
        };

        //Add combo box with filteroptions
        var cmbFilterByOperator = new ComboBox
        {
            Name = "cmbFilterByOperator",
            Parent = pnlFilterPanel,
            Dock = DockStyle.Right,
            Font = _font
        };


        // The operators offered depend on the column's property type; see
        // CreateFilterOperationDataSource.
        cmbFilterByOperator.DataSource = CreateFilterOperationDataSource(filterOnColumn.DataBoundProperty);
        // Subscribed after DataSource is set, so the selection made by binding does not reach the
        // handler, which would find no _appliedFilters entry for this row yet. The first inputs
        // are built from the FilterOperator the new FilterBy starts with, not read from the combo.
        cmbFilterByOperator.SelectedIndexChanged += cmbFilterOperator_SelectedIndexChanged;

        var newFilter = new FilterBy { FilterByColumn = filterOnColumn };
        // This row panel is the key that every input handler later reaches through its Parent
        // chain.
        _appliedFilters[pnlFilterPanel] = newFilter;
        //Create panel for input field/s

        var pnlFilterInputs = ConfigureFilterInputs(pnlFilterPanel);
        pnlFilterInputs.Padding = new Padding() { Left = 10 };
        pnlFilterInputs.Dock = DockStyle.Right;


        //add remove button

        var lblRemoveFilterLabel = new Label
        {
            Name = "lblRemoveFilter",
            Padding = new Padding
            {
                Top = 4
            },
            Parent = pnlFilterPanel,
            Dock = DockStyle.Right
        };

        lblRemoveFilterLabel.Font = new Font("Segoe UI Symbol", _font.Size);
        lblRemoveFilterLabel.Text = "✖";
        // Clicking the ✖ removes this row and its FilterBy.
        lblRemoveFilterLabel.Click += removelFilterLabel_Click;

        //Add controls to form, top to bottom

        pnlFilterPanel.Controls.SetChildIndex(lblPropertyName, 0);
        // WinForms docks children from the highest index down. The ✖ label at index 3 takes the
        // right edge, the inputs panel and then the operator combo go to its left, and the name
        // label sits left, so the row reads name, operator, value, ✖.
        pnlFilterPanel.Controls.SetChildIndex(cmbFilterByOperator, 1);
        pnlFilterPanel.Controls.SetChildIndex(pnlFilterInputs, 2);
        pnlFilterPanel.Controls.SetChildIndex(lblRemoveFilterLabel, 3);

        //Add Filter to grid as a new filter
        pnlFilters.ResumeLayout(true);
        _customDataGridView.Filters.Add(newFilter);
    }

    /// <summary>
    /// Text-like, object and boolean columns get only Equals and NotEquals. Numeric, date and enum
    /// columns get all operators, In only for enum columns.
    /// </summary>
    private List<FilterOperator> CreateFilterOperationDataSource(PropertyInfo filterOnProperty)
    {
        // Type.GetTypeCode of an enum gives its underlying integer code, so enum columns fall into
        // the numeric case. In is offered only to enum columns.
        switch (Type.GetTypeCode(GetUnderlyingTypeIfNullable(filterOnProperty.PropertyType)))
        {
            //string, don't allow greater then and less than since we would get two textboxes?
            case TypeCode.Empty:
            case TypeCode.Object:
            case TypeCode.DBNull:
            case TypeCode.Boolean:
            case TypeCode.Char:
            case TypeCode.String:
                return new List<FilterOperator> { FilterOperator.Equals, FilterOperator.NotEquals };
            //numerical
            case TypeCode.SByte:
            case TypeCode.Byte:
            case TypeCode.Int16:
            case TypeCode.UInt16:
            case TypeCode.Int32:
            case TypeCode.UInt32:
            case TypeCode.Int64:
            case TypeCode.UInt64:
            case TypeCode.Single:
            case TypeCode.Double:
            case TypeCode.Decimal:
            case TypeCode.DateTime:
                // Lists every FilterOperator value in declaration order and keeps In only when the
                // declared type is an enum. A nullable enum's declared type is Nullable<T>, so it
                // gets every operator except In.
                return Enum.GetValues(typeof(FilterOperator)).Cast<FilterOperator>()
                    .Where(x => x != FilterOperator.In || filterOnProperty.PropertyType.IsEnum)
                    .ToList();
            default:
                return new List<FilterOperator> { FilterOperator.Equals };
        }
    }

    /// <summary>
    /// Unwraps Nullable&lt;T&gt;, so int? is treated as int; any other type, such as string, is
    /// returned as is.
    /// </summary>
    private static Type GetUnderlyingTypeIfNullable(Type propType)
    {
        var underlyingType = Nullable.GetUnderlyingType(propType);
        if (underlyingType != null)
        {
            propType = underlyingType;
        }

        return propType;
    }

    /// <summary>
    /// Runs when the user picks another operator. It stores the operator on the row's FilterBy and
    /// rebuilds the value inputs to match; for example, switching to Between swaps one input for
    /// two.
    /// </summary>
    private void cmbFilterOperator_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            var comboBox = sender as ComboBox;
            if (comboBox == null)
                return;
            // The operator combo's parent is the row panel itself, so one Parent step reaches the
            // _appliedFilters key, where the input handlers need two.
            var pnlFilterPanel = (Panel)comboBox.Parent;
            if (pnlFilterPanel == null)
                return;
            _appliedFilters[pnlFilterPanel].FilterOperator = (FilterOperator)comboBox.SelectedItem;

            // ConfigureFilterInputs reuses the row's existing inputs panel, so each row keeps a
            // single one.
            var pnlFilterValuePanel = ConfigureFilterInputs(pnlFilterPanel);
            pnlFilterValuePanel.Dock = DockStyle.Right;
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, nameof(cmbFilterOperator_SelectedIndexChanged));
        }
    }

    private void removelFilterLabel_Click(object sender, EventArgs e)
    {
        try
        {
            var appliedfilterLabel = sender as Label;
            if (appliedfilterLabel == null)
                return;
            var pnlFilterPanel = (Panel)appliedfilterLabel.Parent;
            if (pnlFilterPanel == null)
                return;

            // When the grid's Filters raises ListChanged for this removal, the column returns to
            // cmbFilter. The grid is refreshed, and the row is disposed last, after its entry is
            // gone.
            var filterBy = _appliedFilters[pnlFilterPanel];
            //Remove filter
            _customDataGridView.Filters.Remove(filterBy);
            _appliedFilters.Remove(pnlFilterPanel);
            _customDataGridView.ProcessUpdate(true, true, true);

            //Remove panel
            pnlFilterPanel.Dispose();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, nameof(removelFilterLabel_Click));
        }
    }

    /// <summary>
    /// Finds the row's inputs panel by name among its direct children, or creates it, then empties
    /// it and fills it for the FilterBy's current operator. Equals, NotEquals, LessThan and
    /// GreaterThan share one input; an operator not named in the switch leaves the panel empty.
    /// </summary>
    private Panel ConfigureFilterInputs(Panel pnlFilterPanel)
    {
        const string pnlFilterInputPanelName = "pnlFilterInputPanel";

        var filterBy = _appliedFilters[pnlFilterPanel];
        // Find or create
        var control = pnlFilterPanel.Controls.Find(pnlFilterInputPanelName, searchAllChildren: false).SingleOrDefault();
        if (control == null)
        {
            control = new Panel { Name = pnlFilterInputPanelName };
        }
        var pnlFilterInputs = (Panel)control;
        // Detaches the previous operator's inputs before the new ones are added.
        pnlFilterInputs.Controls.Clear();
        pnlFilterInputs.Parent = pnlFilterPanel;
        pnlFilterInputs.Width = 300;
        pnlFilterInputs.Height = 20;
        pnlFilterInputs.Dock = DockStyle.Right;

        switch (filterBy.FilterOperator)
        {
            case FilterOperator.Equals:
            case FilterOperator.NotEquals:
            case FilterOperator.LessThan:
            case FilterOperator.GreaterThan:
                CreateEqualsFilterInput(pnlFilterInputs, filterBy);
                break;
            case FilterOperator.Between:
                CreateBetweenFilterInputs(pnlFilterInputs, filterBy);
                break;
            case FilterOperator.In:
                CreateInFilterInputs(pnlFilterInputs, filterBy);
                break;
        }

        return pnlFilterInputs;
    }

    /// <summary>
    /// Throws for non-enum columns, and the calling handler logs it. The operator list offers In
    /// only when the declared type is an enum.
    /// </summary>
    private void CreateInFilterInputs(Panel filterInputsPanel, FilterBy filterBy)
    {
        if (filterBy.FilterByColumn.DataBoundProperty.PropertyType.IsEnum)
        {
            CreateEnumBasedCheckedComboBoxFilterInput(filterInputsPanel, filterBy.FilterByColumn.DataBoundProperty.PropertyType);
        }
        else
            throw new Exception("The in operator can only be used with enums.");
    }

    /// <summary>
    /// Enum columns get a combo of their values. Otherwise the unwrapped type code picks a boolean
    /// combo, a numeric up-down, a date picker, or a text box for Char, Object, String and the
    /// rest. A nullable enum is not IsEnum, so it reaches the numeric case through its underlying
    /// integer code.
    /// </summary>
    private void CreateEqualsFilterInput(Panel filterInputsPanel, FilterBy filterBy)
    {
        if (filterBy.FilterByColumn.DataBoundProperty.PropertyType.IsEnum)
        {
            CreateEnumBasedComboBoxFilterInput(filterInputsPanel, filterBy.FilterByColumn.DataBoundProperty.PropertyType);
        }
        else
        {
            switch (Type.GetTypeCode(GetUnderlyingTypeIfNullable(filterBy.FilterByColumn.DataBoundProperty.PropertyType)))
            {
                case TypeCode.Boolean:
                    CreateBooleanFilterInput(filterInputsPanel);
                    break;
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    CreateNumberFilterInput(filterInputsPanel, DockStyle.Fill, FilterNumeric_ValueChanged);
                    break;
                case TypeCode.DateTime:
                    CreateDateFilterInput(filterInputsPanel, DockStyle.Fill, FilterDateTimePicker_ValueChanged);
                    break;
                case TypeCode.Empty:
                case TypeCode.String:
                default:
                    CreateTextBoxFilterInput(filterInputsPanel);
                    break;
            }
        }
    }

    /// <summary>
    /// Every keystroke stores the whole text as the filter Value and refreshes the grid.
    /// </summary>
    private void CreateTextBoxFilterInput(Panel filterInputsPanel)
    {
        var txtFilter = new TextBox();
        txtFilter.Width = 100;
        txtFilter.Dock = DockStyle.Fill;
        txtFilter.Font = _font;
        txtFilter.Parent = filterInputsPanel;
        txtFilter.TextChanged += FilterTextBox_TextChanged;
    }

    private void FilterTextBox_TextChanged(object sender, EventArgs e)
    {
        try
        {
            var cmbFilter = sender as TextBox;
            if (cmbFilter == null)
                return;
            // Walks from the TextBox to the inputs panel to the row panel; pnlFilterInputsPanel
            // holds the row panel that keys _appliedFilters.
            var filterInputPanel = (Panel)cmbFilter.Parent;
            if (filterInputPanel == null)
                return;
            var pnlFilterInputsPanel = (Panel)filterInputPanel.Parent;
            if (pnlFilterInputsPanel == null)
                return;
            // Value here is always the text box's string, whatever the column type that led to a
            // text box.
            _appliedFilters[pnlFilterInputsPanel].Value = cmbFilter.Text;
            _customDataGridView.ProcessUpdate(true, true, true);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, nameof(FilterTextBox_TextChanged));
        }
    }


    /// <summary>
    /// Builds a single-choice enum combo whose Value is the enum value itself; for an enum with no
    /// members, FirstOrDefault leaves Value null.
    /// </summary>
    private void CreateEnumBasedComboBoxFilterInput(Panel filterInputsPanel, Type propertyType)
    {
        // Starts as the first enum value, which the box shows. A committed selection replaces it.
        _appliedFilters[(Panel)filterInputsPanel.Parent].Value = Enum.GetValues(propertyType).Cast<object>().FirstOrDefault();

        var cmbFilter = new ComboBox();
        cmbFilter.Width = 100;
        cmbFilter.Dock = DockStyle.Fill;
        cmbFilter.Font = _font;
        cmbFilter.Parent = filterInputsPanel;
        cmbFilter.DataSource = Enum.GetValues(propertyType);
        // SelectionChangeCommitted fires only on a user choice; the item shown at first is already
        // the Value set above.
        cmbFilter.SelectionChangeCommitted += CmbFilterEnumComboBox_SelectionChangeCommitted;
    }

    /// <summary>
    /// Builds the multi-select list used by In. Value starts as an empty List&lt;object&gt; that
    /// the checkbox handler edits in place, so no checked items means an empty list, not null.
    /// </summary>
    private void CreateEnumBasedCheckedComboBoxFilterInput(Panel filterInputsPanel, Type propertyType)
    {
        _appliedFilters[(Panel)filterInputsPanel.Parent].Value = new List<object>();

        var cmbFilter = new CheckBoxComboBox();
        cmbFilter.Width = 100;
        cmbFilter.Dock = DockStyle.Fill;
        cmbFilter.Font = _font;
        cmbFilter.Parent = filterInputsPanel;
        foreach (var item in Enum.GetValues(propertyType))
        {
            cmbFilter.Items.Add(item);
        }
        cmbFilter.CheckBoxCheckedChanged += CmbFilterEnumComboBox_CheckBoxCheckedChanged;
    }

    /// <summary>
    /// The sender is the checkbox item. Its owning CheckBoxComboBox sits in the inputs panel, so
    /// the row panel is two Parent steps above that box. Checking adds the item's enum value to the
    /// shared list, and unchecking removes one equal entry; this handler never replaces the list
    /// object.
    /// </summary>
    private void CmbFilterEnumComboBox_CheckBoxCheckedChanged(object sender, EventArgs e)
    {
        try
        {
            if (!(sender is CheckBoxComboBoxItem cmb))
                return;
            var filterInputPanel = (Panel)cmb.OwningCheckBoxComboBox.Parent;
            if (filterInputPanel == null)
                return;
            var pnlFilterInputsPanel = (Panel)filterInputPanel.Parent;
            if (pnlFilterInputsPanel == null)
                return;
            if (cmb.Checked)
            {
                var listInFilter = (List<object>)_appliedFilters[pnlFilterInputsPanel].Value;
                listInFilter.Add(cmb.ComboBoxItem);
            }
            else
            {
                var listInFilter = (List<object>)_appliedFilters[pnlFilterInputsPanel].Value;
                listInFilter.Remove(cmb.ComboBoxItem);
            }

            _customDataGridView.ProcessUpdate(true, true, true);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, nameof(CmbFilterEnumComboBox_CheckBoxCheckedChanged));
        }
    }

    private void CmbFilterEnumComboBox_SelectionChangeCommitted(object sender, EventArgs e)
    {
        try
        {
            var cmbFilter = sender as ComboBox;
            if (cmbFilter == null)
                return;
            var filterInputPanel = (Panel)cmbFilter.Parent;
            if (filterInputPanel == null)
                return;
            var pnlFilterInputsPanel = (Panel)filterInputPanel.Parent;
            if (pnlFilterInputsPanel == null)
                return;
            _appliedFilters[pnlFilterInputsPanel].Value = cmbFilter.SelectedItem;
            _customDataGridView.ProcessUpdate(true, true, true);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, nameof(CmbFilterEnumComboBox_SelectionChangeCommitted));
        }
    }


    /// <summary>
    /// Creates a NumericUpDown wired to the given handler, which decides whether it writes Value or
    /// Value2. Two decimal places are shown, so 3 displays as 3.00.
    /// </summary>
    private void CreateNumberFilterInput(Panel filterInputsPanel, DockStyle dockStyle,
        EventHandler filterNumeric_ValueChanged)
    {
        // Accepts any decimal value, negative or fractional, across the full decimal range.
        var filterUpDown = new NumericUpDown()
        {
            Minimum = decimal.MinValue,
            Maximum = decimal.MaxValue,
            DecimalPlaces = 2,
            Width = 30,
            Dock = dockStyle,
            Font = _font,
            Parent = filterInputsPanel
        };

        filterUpDown.ValueChanged += filterNumeric_ValueChanged;
    }

    /// <summary>
    /// Value is stored as a decimal whatever the column's numeric type, so an Int32 column filtered
    /// at 5 receives decimal 5. Nothing is written before the first change.
    /// </summary>
    private void FilterNumeric_ValueChanged(object sender, EventArgs e)
    {
        try
        {
            if (!(sender is NumericUpDown numericUpDown))
                return;
            var filterInputPanel = (Panel)numericUpDown.Parent;
            if (filterInputPanel == null)
                return;
            var pnlFilterInputsPanel = (Panel)filterInputPanel.Parent;
            if (pnlFilterInputsPanel == null)
                return;
            _appliedFilters[pnlFilterInputsPanel].Value = numericUpDown.Value;
            _customDataGridView.ProcessUpdate(true, true, true);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, nameof(FilterNumeric_ValueChanged));
        }
    }

    /// <summary>
    /// Same path as FilterNumeric_ValueChanged, but it writes Value2, the second bound of a Between
    /// row.
    /// </summary>
    private void FilterNumeric_ValueChanged_FilterValue2(object sender, EventArgs e)
    {
        try
        {
            var numericUpDown = sender as NumericUpDown;
            if (numericUpDown == null)
                return;
            var filterInputPanel = (Panel)numericUpDown.Parent;
            if (filterInputPanel == null)
                return;
            var pnlFilterInputsPanel = (Panel)filterInputPanel.Parent;
            if (pnlFilterInputsPanel == null)
                return;
            _appliedFilters[pnlFilterInputsPanel].Value2 = numericUpDown.Value;
            _customDataGridView.ProcessUpdate(true, true, true);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, nameof(FilterNumeric_ValueChanged_FilterValue2));
        }
    }

    /// <summary>
    /// Creates a short-format date picker; its Disposed handler unhooks the ValueChanged handlers
    /// when the picker is disposed.
    /// </summary>
    private void CreateDateFilterInput(Panel filterInputsPanel, DockStyle dockStyle,
        EventHandler filterDateTimePicker_ValueChanged)
    {
        var filterDatePicker = new DateTimePicker
        {
            Dock = dockStyle,
            Format = DateTimePickerFormat.Short,
            Width = 100,
            Font = _font,
            Parent = filterInputsPanel
        };

        filterDatePicker.Disposed += FilterDateTimePicker_Disposed;
        filterDatePicker.ValueChanged += filterDateTimePicker_ValueChanged;
    }


    /// <summary>
    /// Empties each Controls collection by recursing on its first child, which detaches itself
    /// before being disposed, so Count shrinks on each pass.
    /// </summary>
    private void RecursiveDisposeOfControls(Control control)
    {
        while (control.Controls.Count > 0)
        {
            RecursiveDisposeOfControls(control.Controls[0]);
        }

        control.Parent = null;
        control.Dispose();
    }

    /// <summary>
    /// Removes both possible ValueChanged handlers, because the picker may carry either one;
    /// removing a handler that is not attached does nothing.
    /// </summary>
    private void FilterDateTimePicker_Disposed(object sender, EventArgs e)
    {
        try
        {
            var filterDatePicker = sender as DateTimePicker;
            if (filterDatePicker == null)
                return;
            filterDatePicker.Disposed -= FilterDateTimePicker_Disposed;
            filterDatePicker.ValueChanged -= FilterDateTimePicker_ValueChanged;
            filterDatePicker.ValueChanged -= FilterDateTimePicker_ValueChanged_FilterValue2;
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, nameof(FilterDateTimePicker_Disposed));
        }
    }

    /// <summary>
    /// DateTimePicker.Value keeps its time of day even though the Short format shows only the date,
    /// so the stored Value is a full DateTime.
    /// </summary>
    private void FilterDateTimePicker_ValueChanged(object sender, EventArgs e)
    {
        try
        {
            var filterDatePicker = sender as DateTimePicker;
            if (filterDatePicker == null)
                return;
            var filterInputPanel = (Panel)filterDatePicker.Parent;
            if (filterInputPanel == null)
                return;
            var pnlFilterInputsPanel = (Panel)filterInputPanel.Parent;
            if (pnlFilterInputsPanel == null)
                return;
            _appliedFilters[pnlFilterInputsPanel].Value = filterDatePicker.Value;
            _customDataGridView.ProcessUpdate(true, true, true);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, nameof(FilterDateTimePicker_ValueChanged));
        }
    }

    /// <summary>
    /// Writes the second bound of a Between date range.
    /// </summary>
    private void FilterDateTimePicker_ValueChanged_FilterValue2(object sender, EventArgs e)
    {
        try
        {
            var filterDatePicker = sender as DateTimePicker;
            if (filterDatePicker == null)
                return;
            var filterInputPanel = (Panel)filterDatePicker.Parent;
            if (filterInputPanel == null)
                return;
            var pnlFilterInputsPanel = (Panel)filterInputPanel.Parent;
            if (pnlFilterInputsPanel == null)
                return;
            _appliedFilters[pnlFilterInputsPanel].Value2 = filterDatePicker.Value;
            _customDataGridView.ProcessUpdate(true, true, true);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, nameof(FilterDateTimePicker_ValueChanged_FilterValue2));
        }
    }

    /// <summary>
    /// Offers true and false. Subscribing after DataSource means the selection made by binding is
    /// not written, so Value is set only when the user changes the choice.
    /// </summary>
    private void CreateBooleanFilterInput(Panel filterInputsPanel)
    {
        var filterComboBox = new ComboBox
        {
            Parent = filterInputsPanel,
            Width = 100,
            Dock = DockStyle.Fill,
            Font = _font
        };
        filterComboBox.DataSource = new List<bool> { true, false };
        filterComboBox.SelectedValueChanged += FilterBoolean_SelectedValueChanged;
    }

    private void FilterBoolean_SelectedValueChanged(object sender, EventArgs e)
    {
        try
        {
            var cb = sender as ComboBox;
            if (cb == null)
                return;

            var filterInputPanel = (Panel)cb.Parent;
            if (filterInputPanel == null)
                return;
            var pnlFilterInputsPanel = (Panel)filterInputPanel.Parent;
            if (pnlFilterInputsPanel == null)
                return;
            // With no ValueMember, SelectedValue is the bool item itself.
            _appliedFilters[pnlFilterInputsPanel].Value = cb.SelectedValue;
            _customDataGridView.ProcessUpdate(true, true, true);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, nameof(FilterBoolean_SelectedValueChanged));
        }
    }

    /// <summary>
    /// Number and date columns get two inputs joined by an " and " label; other types get a single
    /// text box that sets only Value.
    /// </summary>
    private void CreateBetweenFilterInputs(Panel filterInputsPanel, FilterBy filterBy)
    {
        switch (Type.GetTypeCode(GetUnderlyingTypeIfNullable(filterBy.FilterByColumn.DataBoundProperty.PropertyType)))
        {
            //numerical
            case TypeCode.SByte:
            case TypeCode.Byte:
            case TypeCode.Int16:
            case TypeCode.UInt16:
            case TypeCode.Int32:
            case TypeCode.UInt32:
            case TypeCode.Int64:
            case TypeCode.UInt64:
            case TypeCode.Single:
            case TypeCode.Double:
            case TypeCode.Decimal:
                // WinForms docks children from the last added to the first, so the input created
                // last sits leftmost and the row reads Value, "and", Value2. That is why the
                // Value2 input is created first.
                CreateNumberFilterInput(filterInputsPanel, DockStyle.Left, FilterNumeric_ValueChanged_FilterValue2);
                CreateAndLabel(filterInputsPanel);
                CreateNumberFilterInput(filterInputsPanel, DockStyle.Left, FilterNumeric_ValueChanged);
                break;
            //Dates
            case TypeCode.DateTime:
                CreateDateFilterInput(filterInputsPanel, DockStyle.Left, FilterDateTimePicker_ValueChanged_FilterValue2);
                CreateAndLabel(filterInputsPanel);
                CreateDateFilterInput(filterInputsPanel, DockStyle.Left, FilterDateTimePicker_ValueChanged);
                break;
            case TypeCode.Empty:
            case TypeCode.String:
            default:
                CreateTextBoxFilterInput(filterInputsPanel);
                break;
        }
    }

    private void CreateAndLabel(Panel filterInputsPanel)
    {
        var andLabel = new Label();
        andLabel.Text = " and ";
        andLabel.Padding = new Padding() { Top = 5 };
        andLabel.AutoSize = true;
        andLabel.Parent = filterInputsPanel;
        andLabel.Dock = DockStyle.Left;
        andLabel.Font = _font;
    }

    /// <summary>
    /// Does nothing when no rows exist; otherwise UpdateFilterPanel clears every filter and row,
    /// and the grid is refreshed once.
    /// </summary>
    private void btnClearFilters_Click(object sender, EventArgs e)
    {
        try
        {
            if (_appliedFilters.Count > 0)
            {
                UpdateFilterPanel();
                _customDataGridView.ProcessUpdate(true, true, true);
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, nameof(btnClearFilters_Click));
        }
    }
}
