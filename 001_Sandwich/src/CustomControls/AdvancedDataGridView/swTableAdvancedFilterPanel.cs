/*
 * Builds a filter editor for a grid that implements IswDataGridView: the user picks a column from
 * cmbFilter, and each pick adds a row panel to pnlFilters with the column name, an operator combo,
 * an input area and a remove mark. Every row panel is the key in _appliedFilters for the FilterBy
 * that is also added to the grid's Filters list. Input handlers write the control's value into
 * that FilterBy and await ProcessUpdate on the grid. The Filters list's ListChanged event rebuilds
 * cmbFilter so that columns already being filtered drop out of it. AttachToGrid must be called
 * before any of this, since almost every method reads _customDataGridView.
 */
using Sandwich.ServiceProviders;
using System.ComponentModel;
using System.Reflection;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public partial class swTableAdvancedFilterPanel : UserControl
    {
        /// <summary>
        /// Set only by AttachToGrid; null until then, so any handler that runs before attachment
        /// throws and is logged.
        /// </summary>
        private IswDataGridView _customDataGridView;
        /// <summary>
        /// When this list has items, only these columns are offered in cmbFilter; when it is empty,
        /// UpdateFilterPanel offers the grid's DisplayColumns instead.
        /// </summary>
        public BindingList<DisplayColumn> AvailableFilterOnColumns { get; } = new BindingList<DisplayColumn>();
        /// <summary>
        /// Shared by every dynamically created label and input so that rows look alike; the remove
        /// mark copies only its size.
        /// </summary>
        private Font _font = new Font("Segoe UI", 10f);
        /// <summary>
        /// Maps each row panel to its FilterBy. Handlers reach the key by walking Parent from the
        /// input control to the inputs panel and then to the row panel, so every input must stay
        /// exactly two levels below its row panel.
        /// </summary>
        private Dictionary<Panel, FilterBy> _appliedFilters = new Dictionary<Panel, FilterBy>();

        /// <summary>
        /// Only the designer layout and cmbFilter's display setup happen here; no grid is bound
        /// until AttachToGrid.
        /// </summary>
        public swTableAdvancedFilterPanel()
        {
            InitializeComponent();
            // Items are DisplayColumn objects, so the combo shows their ColumnHeader text.
            cmbFilter.DisplayMember = nameof(DisplayColumn.ColumnHeader);
            // Starts with nothing selected, so the first real pick raises
            // SelectionChangeCommitted.
            cmbFilter.SelectedIndex = -1;
        }

        /// <summary>
        /// Wires the panel to a grid: it stores the grid, subscribes to both lists' ListChanged
        /// events and builds the column list. The initial UpdateFilterPanel call clears any filters
        /// the grid already holds.
        /// </summary>
        public void AttachToGrid(IswDataGridView customDataGridView)
        {
            // UpdateFilterPanel falls back to DisplayColumns when AvailableFilterOnColumns is
            // empty, so an empty DisplayColumns would leave nothing to filter on.
            if (customDataGridView.DisplayColumns.Count == 0)
                throw new Exception("Display columns on the AdvancedCustomDataGridView must be setup before calling AttachToGrid on the AdvancedFilterPanel");
            _customDataGridView = customDataGridView;
            // Since the following events are asynchronously dependent on each other,
            // they can unintentionally cause problems
            AvailableFilterOnColumns.ListChanged += AvailableFilterOnProperties_ListChanged;
            _customDataGridView.Filters.ListChanged += Filters_ListChanged;
            // Setup panel initially
            UpdateFilterPanel();
        }

        /// <summary>
        /// Turns the picked column into a new filter row. Like every async void handler here, it
        /// catches any exception and logs it through Error_UI, and it also swallows a failure of
        /// the logger itself so that nothing escapes to the UI thread.
        /// </summary>
        private async void cmbFilter_SelectionChangeCommitted(object sender, EventArgs e)
        {
            try
            {
                CreateFilterPanel(cmbFilter.SelectedItem as DisplayColumn);
                // Clears the pick so the combo is ready for the next column; by then the
                // ListChanged handler has already removed the picked column from the DataSource.
                cmbFilter.SelectedIndex = -1;
            }
            catch (Exception ex)
            {
                try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, "cmbFilter_SelectionChangeCommitted"); }
                catch (Exception) { }
                return;
            }
        }

        /// <summary>
        /// A change to the allowed columns discards every filter row and rebuilds the combo.
        /// </summary>
        private async void AvailableFilterOnProperties_ListChanged(object sender, ListChangedEventArgs e)
        {
            try
            {
                // Grid updates driven by binding-list changes are switched off while
                // UpdateFilterPanel clears Filters, and switched back on afterwards.
                _customDataGridView.UpdateGridOnBindingListChange = false;
                UpdateFilterPanel();
                _customDataGridView.UpdateGridOnBindingListChange = true;
            }
            catch (Exception ex)
            {
                try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, "AvailableFilterOnProperties_ListChanged"); }
                catch (Exception) { }
                return;
            }
        }

        /// <summary>
        /// Runs after each add, remove or clear of the grid's Filters. It refreshes only the
        /// combo's choices and leaves the existing rows and their FilterBy values in place.
        /// </summary>
        private async void Filters_ListChanged(object sender, ListChangedEventArgs e)
        {
            try
            {
                // Passing false matters here: with true, this would clear Filters again from
                // inside Filters' own change event.
                UpdateFilterPanel(false);
                pnlFilters.Refresh();
            }
            catch (Exception ex)
            {
                try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, "Filters_ListChanged"); }
                catch (Exception) { }
                return;
            }
        }

        /// <summary>
        /// Rebuilds the combo of columns that can still be filtered. When clearFilters is true it
        /// first drops every filter, every FilterBy mapping and every row panel. Layout is
        /// suspended throughout so that the removals and the new DataSource cause a single layout
        /// pass.
        /// </summary>
        private void UpdateFilterPanel(bool clearFilters = true)
        {
            pnlFilters.SuspendLayout();

            if (clearFilters)
            {
                // If Filters raises ListChanged on Clear, Filters_ListChanged re-enters this
                // method with clearFilters false, before the rows below are disposed.
                _customDataGridView.Filters.Clear();
                _appliedFilters.Clear();
                // Remove all controls
                List<Panel> ctrlList = new List<Panel>();
                // The row panels are copied out first because disposing a control removes it from
                // pnlFilters.Controls, and that collection cannot change while it is being
                // enumerated.
                foreach (Control ctrl in pnlFilters.Controls)
                {
                    if (ctrl is Panel p)
                        ctrlList.Add(p);
                }
                // Each Dispose also detaches the panel from pnlFilters, so no separate Remove call
                // is needed.
                while (ctrlList.Count > 0)
                {
                    Panel p = ctrlList[0];
                    ctrlList.Remove(p);
                    p.Dispose();
                }
            }

            // BeginUpdate and EndUpdate keep the combo from repainting while its DataSource is
            // replaced.
            cmbFilter.BeginUpdate();
            if (AvailableFilterOnColumns.Count > 0)
            {
                // Columns used by an existing filter are removed with Except, and the rest are
                // sorted by header. For example, available {Name, Age, City} with a filter on Age
                // gives [City, Name].
                cmbFilter.DataSource = AvailableFilterOnColumns
                    .Except(_customDataGridView.Filters.Select(x => x.FilterByColumn))
                    .OrderBy(x => x.ColumnHeader)
                    .ToList();
            }
            else
            {
                cmbFilter.DataSource = _customDataGridView.DisplayColumns
                    .Except(_customDataGridView.Filters.Select(x => x.FilterByColumn))
                    .OrderBy(x => x.ColumnHeader)
                    .ToList();
            }
            // Assigning a DataSource selects its first item, so the selection is cleared again to
            // keep the combo empty.
            cmbFilter.SelectedIndex = -1;
            cmbFilter.EndUpdate();

            pnlFilters.ResumeLayout(true);
        }

        /// <summary>
        /// Builds one filter row for the column. The FilterBy is mapped to the row before
        /// ConfigureFilterInputs runs, because that method looks the row up in _appliedFilters. The
        /// filter joins the grid's Filters only at the end, after the row is fully built and laid
        /// out.
        /// </summary>
        private void CreateFilterPanel(DisplayColumn filterOnColumn)
        {
            pnlFilters.SuspendLayout();

            // Setting Parent adds the row to pnlFilters. With DockStyle.Top and a fixed height of
            // 35, rows stack in a column.
            Panel pnlFilterPanel = new Panel
            {
                Name = "pnlFilterPanel",
                Height = 35,
                Parent = pnlFilters,
                Dock = DockStyle.Top,
                Padding = new Padding { Top = 5, Bottom = 5 },
            };

            var lblPropertyName = new Label
            {
                Name = "lblPropertyName",
                Text = filterOnColumn.ColumnHeader,
                Padding = new Padding { Top = 4 },
                AutoSize = true,
                Parent = pnlFilterPanel,
                Dock = DockStyle.Left,
                Font = _font
            };

            // The operator list depends on the column's property type; see
            // CreateFilterOperationDataSource.
            var cmbFilterByOperator = new ComboBox
            {
                Name = "cmbFilterByOperator",
                Parent = pnlFilterPanel,
                Dock = DockStyle.Right,
                Font = _font,
                DataSource = CreateFilterOperationDataSource(filterOnColumn.DataBoundProperty),
            };
            // The handler is attached after DataSource is set in the initializer, and it replaces
            // the input area each time the operator changes.
            cmbFilterByOperator.SelectedIndexChanged += cmbFilterOperator_SelectedIndexChanged;

            // Starts with FilterBy's default operator and value. ConfigureFilterInputs below
            // builds the inputs for that default operator.
            var newFilter = new FilterBy { FilterByColumn = filterOnColumn };
            _appliedFilters[pnlFilterPanel] = newFilter;

            // The same method rebuilds the inputs when the operator changes, finding the panel
            // again by its fixed name.
            var pnlFilterInputsPanel = ConfigureFilterInputs(pnlFilterPanel);
            pnlFilterInputsPanel.Padding = new Padding { Left = 10 };
            pnlFilterInputsPanel.Dock = DockStyle.Right;

            // Clicking this mark removes the row and its filter; see removelFilterLabel_Click.
            var lblRemoveFilter = new Label
            {
                Name = "lblRemoveFilter",
                Padding = new Padding { Top = 4 },
                Parent = pnlFilterPanel,
                Dock = DockStyle.Right,
                Font = new Font("Segoe UI Symbol", _font.Size),
                Text = "✖"
            };
            lblRemoveFilter.Click += removelFilterLabel_Click;

            // Order matters when controls are docked to each other
            // (https://learn.microsoft.com/en-us/dotnet/desktop/winforms/advanced/order-of-docking?view=netframeworkdesktop-4.8)
            pnlFilterPanel.Controls.SetChildIndex(lblPropertyName, 0);
            pnlFilterPanel.Controls.SetChildIndex(cmbFilterByOperator, 1);
            pnlFilterPanel.Controls.SetChildIndex(pnlFilterInputsPanel, 2);
            pnlFilterPanel.Controls.SetChildIndex(lblRemoveFilter, 3);
                
            pnlFilters.ResumeLayout(true);

            // Adding the filter raises the grid's ListChanged, which removes this column from
            // cmbFilter through Filters_ListChanged.
            _customDataGridView.Filters.Add(newFilter);
        }

        /// <summary>
        /// Creates a list of FilterOperator's based on the passed in Property's datatype.
        /// </summary>
        /// <param name="filterOnProperty">Used to gather it's type</param>
        /// <returns></returns>
        private List<FilterOperator> CreateFilterOperationDataSource(PropertyInfo filterOnProperty)
        {
            // Nullable columns are classified by their underlying type, so int? is treated like
            // int.
            Type desiredType = GetUnderlyingTypeIfNullable(filterOnProperty.PropertyType);

            switch (Type.GetTypeCode(desiredType))
            {
                // An enum reports the TypeCode of its underlying integer, so enum columns skip
                // this branch and land in the numeric one. In is offered only to enum columns.
                case TypeCode.Empty or TypeCode.Object or TypeCode.DBNull or TypeCode.Boolean or
                     TypeCode.Char or TypeCode.String:
                    return new List<FilterOperator>() { FilterOperator.Equals, FilterOperator.NotEquals };

                // Numeric and date columns get every FilterOperator, minus In unless the declared
                // type is an enum. IsEnum is checked on the declared type, so a nullable enum
                // column gets this list without In.
                case TypeCode.Byte or TypeCode.SByte or TypeCode.UInt16 or TypeCode.UInt32 or TypeCode.UInt64 or
                     TypeCode.Int16 or TypeCode.Int32 or TypeCode.Int64 or TypeCode.Decimal or TypeCode.Double or
                     TypeCode.Single or TypeCode.DateTime:
                    return Enum.GetValues(typeof(FilterOperator)).Cast<FilterOperator>()
                        .Where(x => x != FilterOperator.In || filterOnProperty.PropertyType.IsEnum)
                        .ToList();

                default:
                    return new List<FilterOperator>() { FilterOperator.Equals };
            }
        }

        /// <summary>
        /// Returns T for Nullable&lt;T&gt; and returns the type unchanged otherwise. For example,
        /// DateTime? gives DateTime and string gives string.
        /// </summary>
        private static Type GetUnderlyingTypeIfNullable(Type propType)
        {
            Type? uType = Nullable.GetUnderlyingType(propType);
            if (uType != null)
                propType = uType;
            return propType;
        }

        /// <summary>
        /// Stores the newly chosen operator in the row's FilterBy and rebuilds the row's input
        /// controls to match it. The grid is not refreshed here; the next value change refreshes
        /// it.
        /// </summary>
        private async void cmbFilterOperator_SelectedIndexChanged(object? sender, EventArgs e)
        {
            try
            {
                if (sender is not ComboBox cmbFilterOperator)
                    return;
                if (cmbFilterOperator.Parent is not Panel pnlFilterPanel)
                    return;
                // SelectedItem is cast directly, because the combo's DataSource holds only
                // FilterOperator values.
                _appliedFilters[pnlFilterPanel].FilterOperator = (FilterOperator)cmbFilterOperator.SelectedItem;
                var pnlFilterInputsPanel = ConfigureFilterInputs(pnlFilterPanel);
                pnlFilterInputsPanel.Dock = DockStyle.Right;
            }
            catch (Exception ex)
            {
                try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, "cmbFilterOperator_SelectedIndexChanged"); }
                catch (Exception) { }
                return;
            }
        }

        /// <summary>
        /// Removes one row. The filter leaves the grid's Filters first, which returns the column to
        /// cmbFilter through ListChanged. It then leaves the map, the grid is refreshed, and only
        /// after that is the panel disposed, which also detaches it from pnlFilters.
        /// </summary>
        private async void removelFilterLabel_Click(object? sender, EventArgs e)
        {
            try
            {
                if (sender is not Label removelFilterLabel)
                    return;
                if (removelFilterLabel.Parent is not Panel filterPanel)
                    return;
                // The label's parent is the row panel itself, so it is the map key directly, with
                // no second Parent step.
                var filter = _appliedFilters[filterPanel];
                _customDataGridView.Filters.Remove(filter);
                _appliedFilters.Remove(filterPanel);
                await _customDataGridView.ProcessUpdate();
                filterPanel.Dispose();
            }
            catch (Exception ex)
            {
                try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, "removelFilterLabel_Click"); }
                catch (Exception) { }
                return;
            }
        }

        /// <summary>
        /// Returns the row's inputs panel, holding the controls the current operator needs. On
        /// first use it creates the panel; on later calls it finds it by name among the row's
        /// direct children and empties it. An operator with no case below leaves the panel empty.
        /// </summary>
        private Panel ConfigureFilterInputs(Panel pnlFilterPanel)
        {
            string pnlFilterInputPanelName = "pnlFilterInputPanel";
            var filterBy = _appliedFilters[pnlFilterPanel];
            // Passing false searches only direct children. SingleOrDefault would throw if two
            // panels with this name were ever present.
            var filterInputsPanel = pnlFilterPanel.Controls.Find(pnlFilterInputPanelName, false).SingleOrDefault();
            if (filterInputsPanel is null)
            {
                filterInputsPanel = new Panel();
                filterInputsPanel.Name = pnlFilterInputPanelName;
            }
            else
                ((Panel)filterInputsPanel).Controls.Clear();

            var pnlFilterInputsPanel = (Panel)filterInputsPanel;
            pnlFilterInputsPanel.Parent = pnlFilterPanel;
            // The fixed size is a starting point only, since right-docked panels keep their width
            // and stretch to the row's height.
            pnlFilterInputsPanel.Width = 300;
            pnlFilterInputsPanel.Height = 20;
            pnlFilterInputsPanel.Dock = DockStyle.Right;

            switch (filterBy.FilterOperator)
            {
                case FilterOperator.Equals or FilterOperator.NotEquals or FilterOperator.LessThan or FilterOperator.GreaterThan:
                    CreateEqualsFilterInput(pnlFilterInputsPanel, filterBy);
                    break;

                case FilterOperator.Between:
                    CreateBetweenFilterInputs(pnlFilterInputsPanel, filterBy);
                    break;

                case FilterOperator.In:
                    CreateInFilterInputs(pnlFilterInputsPanel, filterBy);
                    break;
            }

            return pnlFilterInputsPanel;
        }

        /// <summary>
        /// Builds inputs for the In operator: a multi-select of enum values. Any other column type
        /// throws, which the calling handler logs.
        /// </summary>
        private void CreateInFilterInputs(Panel filterInputsPanel, FilterBy filterBy)
        {
            if (filterBy.FilterByColumn.DataBoundProperty.PropertyType.IsEnum)
            {
                CreateEnumBasedCheckedComboBoxFilterInput(filterInputsPanel, filterBy.FilterByColumn.DataBoundProperty.PropertyType);
                return;
            }
            throw new Exception("The in operator can only be used with enums.");
        }

        /// <summary>
        /// Chooses the single-value input from the column type. Enums are checked before the
        /// TypeCode switch because an enum's TypeCode is its numeric one, which would otherwise
        /// give it a NumericUpDown.
        /// </summary>
        private void CreateEqualsFilterInput(Panel filterInputsPanel, FilterBy filterBy)
        {
            if (filterBy.FilterByColumn.DataBoundProperty.PropertyType.IsEnum)
            {
                CreateEnumBasedComboBoxFilterInput(filterInputsPanel, filterBy.FilterByColumn.DataBoundProperty.PropertyType);
                return;
            }

            switch (Type.GetTypeCode(GetUnderlyingTypeIfNullable(filterBy.FilterByColumn.DataBoundProperty.PropertyType)))
            {
                case TypeCode.Boolean:
                    CreateBooleanFilterInput(filterInputsPanel);
                    break;

                case TypeCode.Byte or TypeCode.SByte or TypeCode.UInt16 or TypeCode.UInt32 or TypeCode.UInt64 or
                     TypeCode.Int16 or TypeCode.Int32 or TypeCode.Int64 or TypeCode.Decimal or TypeCode.Double or
                     TypeCode.Single:
                    CreateNumberFilterInput(filterInputsPanel, DockStyle.Fill, FilterNumeric_ValueChanged);
                    break;

                case TypeCode.DateTime:
                    CreateDateFilterInput(filterInputsPanel, DockStyle.Fill, FilterDateTimePicker_ValueChanged);
                    break;

                // Char, Object and DBNull columns also reach this default and get a free-text box.
                case TypeCode.Empty or TypeCode.String:
                default:
                    CreateTextBoxFilterInput(filterInputsPanel);
                    break;
            }
        }

        /// <summary>
        /// The width is overridden by Fill docking, so the box spans the inputs panel.
        /// </summary>
        private void CreateTextBoxFilterInput(Panel filterInputsPanel)
        {
            var textBox = new TextBox
            {
                Width = 100,
                Dock = DockStyle.Fill,
                Font = _font,
                Parent = filterInputsPanel
            };
            textBox.TextChanged += FilterTextBox_TextChanged;
        }

        /// <summary>
        /// Every keystroke stores the whole text as the filter Value, a string whatever the column
        /// type, and refreshes the grid.
        /// </summary>
        private async void FilterTextBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (sender is not TextBox filterTextBox)
                    return;
                if (filterTextBox.Parent is not Panel filterInputsPanel)
                    return;
                if (filterInputsPanel.Parent is not Panel filterPanel)
                    return;
                _appliedFilters[filterPanel].Value = filterTextBox.Text;
                await _customDataGridView.ProcessUpdate();
            }
            catch (Exception ex)
            {
                try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, "FilterTextBox_TextChanged"); }
                catch (Exception) { }
                return;
            }
        }

        /// <summary>
        /// Presents a GUI suitable for filtering on enum properties by a single value.
        /// </summary>
        /// <param name="filterInputsPanel"></param>
        /// <param name="propertyType"></param>
        private void CreateEnumBasedComboBoxFilterInput(Panel filterInputsPanel, Type propertyType)
        {
            // The row panel is the map key; the caller has already added the inputs panel to it.
            var pnlFilterPanel = (Panel)filterInputsPanel.Parent;
            // Value starts as the first enum value, which the box shows, and is replaced by the
            // chosen enum value when the user commits a selection.
            _appliedFilters[pnlFilterPanel].Value = Enum.GetValues(propertyType).Cast<object>().FirstOrDefault();
            // With Enum.GetValues as DataSource and no ValueMember, SelectedItem is the enum value
            // itself.
            var cmbFilterEnumComboBox = new ComboBox()
            {
                Width = 100,
                Dock = DockStyle.Fill,
                Font = _font,
                Parent = filterInputsPanel,
                DataSource = Enum.GetValues(propertyType),
            };
            cmbFilterEnumComboBox.SelectionChangeCommitted += CmbFilterEnumComboBox_SelectionChangeCommitted;
        }

        /// <summary>
        /// Presents a GUI suitable to filtering on enum properties.
        /// The resulting filter conditions use the Value in an <code>in</code> filter operation 
        /// where it must be a <code>IEnumerable<object></code>.
        /// </summary>
        /// <param name="filterInputsPanel"></param>
        /// <param name="propertyType"></param>
        private void CreateEnumBasedCheckedComboBoxFilterInput(Panel filterInputsPanel, Type propertyType)
        {
            // Sets up the multi-select for In: Value becomes a list that the checkbox handler
            // below keeps in step with the ticked items.
            var pnlFilterPanel = (Panel)filterInputsPanel.Parent;
            // A new empty list on each rebuild drops any earlier selection, so the filter starts
            // with nothing ticked.
            _appliedFilters[pnlFilterPanel].Value = new List<object>();
            var cmbFilterEnumComboBox = new PresentationControls.CheckBoxComboBox
            {
                Width = 100,
                Dock = DockStyle.Fill,
                Font = _font,
                Parent = filterInputsPanel,
            };
            foreach (var enumValue in Enum.GetValues(propertyType))
            {
                cmbFilterEnumComboBox.Items.Add(enumValue);
            }
            cmbFilterEnumComboBox.CheckBoxCheckedChanged += CmbFilterEnumComboBox_CheckBoxCheckedChanged;
        }

        /// <summary>
        /// Adds the ticked enum value to the row's Value list, or removes it when unticked, then
        /// refreshes the grid. The cast holds only while Value is still the list set by
        /// CreateEnumBasedCheckedComboBoxFilterInput.
        /// </summary>
        private async void CmbFilterEnumComboBox_CheckBoxCheckedChanged(object? sender, EventArgs e)
        {
            try
            {
                if (sender is not PresentationControls.CheckBoxComboBoxItem event_sender)
                    return;
                // Here the sender is the item, not the combo, so the chain starts one step higher,
                // at OwningCheckBoxComboBox.
                if (event_sender.OwningCheckBoxComboBox.Parent is not Panel filterInputsPanel)
                    return;
                if (filterInputsPanel.Parent is not Panel filterPanel)
                    return;
                if (event_sender.Checked)
                {
                    ((List<object>)_appliedFilters[filterPanel].Value).Add(event_sender.ComboBoxItem);
                }
                else
                {
                    ((List<object>)_appliedFilters[filterPanel].Value).Remove(event_sender.ComboBoxItem);
                }
                await _customDataGridView.ProcessUpdate();
            }
            catch (Exception ex)
            {
                try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, "CmbFilterEnumComboBox_CheckBoxCheckedChanged"); }
                catch (Exception) { }
                return;
            }
        }

        /// <summary>
        /// Replaces the row's Value with the committed enum value and refreshes the grid.
        /// </summary>
        private async void CmbFilterEnumComboBox_SelectionChangeCommitted(object? sender, EventArgs e)
        {
            try
            {
                if (sender is not ComboBox cmbFilterEnumComboBox)
                    return;
                if (cmbFilterEnumComboBox.Parent is not Panel filterInputsPanel)
                    return;
                if (filterInputsPanel.Parent is not Panel filterPanel)
                    return;
                _appliedFilters[filterPanel].Value = cmbFilterEnumComboBox.SelectedItem;
                await _customDataGridView.ProcessUpdate();
            }
            catch (Exception ex)
            {
                try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, "CmbFilterEnumComboBox_SelectionChangeCommitted"); }
                catch (Exception) { }
                return;
            }
        }

        /// <summary>
        /// The caller supplies the handler, and that choice decides whether this box writes Value
        /// or Value2, which the Between inputs rely on.
        /// </summary>
        private void CreateNumberFilterInput(Panel filterInputsPanel, DockStyle dockStyle, EventHandler filterNumeric_ValueChanged)
        {
            // Minimum and Maximum span the whole decimal range, and two decimal places allow
            // fractional entries.
            var filterNumeric = new NumericUpDown
            {
                Minimum = decimal.MinValue,
                Maximum = decimal.MaxValue,
                DecimalPlaces = 2,
                Width = 30,
                Dock = dockStyle,
                Font = _font,
                Parent = filterInputsPanel
            };
            filterNumeric.ValueChanged += filterNumeric_ValueChanged;
        }

        /// <summary>
        /// Stores the number as a decimal in Value, whatever the column's numeric type, then
        /// refreshes the grid.
        /// </summary>
        private async void FilterNumeric_ValueChanged(object? sender, EventArgs e)
        {
            try
            {
                if (sender is not NumericUpDown filterNumeric)
                    return;
                if (filterNumeric.Parent is not Panel filterInputsPanel)
                    return;
                if (filterInputsPanel.Parent is not Panel filterPanel)
                    return;
                _appliedFilters[filterPanel].Value = filterNumeric.Value;
                await _customDataGridView.ProcessUpdate();
            }
            catch (Exception ex)
            {
                try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, "FilterNumeric_ValueChanged"); }
                catch (Exception) { }
                return;
            }
        }

        /// <summary>
        /// The same as FilterNumeric_ValueChanged, but writes Value2, the second bound of a Between
        /// filter.
        /// </summary>
        private async void FilterNumeric_ValueChanged_FilterValue2(object? sender, EventArgs e)
        {
            try
            {
                if (sender is not NumericUpDown filterNumeric)
                    return;
                if (filterNumeric.Parent is not Panel filterInputsPanel)
                    return;
                if (filterInputsPanel.Parent is not Panel filterPanel)
                    return;
                _appliedFilters[filterPanel].Value2 = filterNumeric.Value;
                await _customDataGridView.ProcessUpdate();
            }
            catch (Exception ex)
            {
                try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, "FilterNumeric_ValueChanged_FilterValue2"); }
                catch (Exception) { }
                return;
            }
        }

        /// <summary>
        /// As with numbers, the handler passed in decides whether the picker writes Value or
        /// Value2. The Short format shows only the date, but Value still carries the picker's time
        /// of day.
        /// </summary>
        private void CreateDateFilterInput(Panel filterInputsPanel, DockStyle dockStyle, EventHandler filterDateTimePicker_ValueChanged)
        {
            var filterDateTimePicker = new DateTimePicker
            {
                Dock = dockStyle,
                Format = DateTimePickerFormat.Short,
                Width = 100,
                Font = _font,
                Parent = filterInputsPanel,
            };
            // The Disposed handler detaches the picker's handlers when the picker is destroyed.
            filterDateTimePicker.Disposed += FilterDateTimePicker_Disposed;
            filterDateTimePicker.ValueChanged += filterDateTimePicker_ValueChanged;
        }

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
        /// Detaches both possible ValueChanged handlers, because this method cannot tell which one
        /// the picker was given; removing a handler that is not attached does nothing.
        /// </summary>
        private async void FilterDateTimePicker_Disposed(object? sender, EventArgs e)
        {
            try
            {
                if (sender is not DateTimePicker dateTimePick)
                    return;
                dateTimePick.Disposed -= FilterDateTimePicker_Disposed;
                dateTimePick.ValueChanged -= FilterDateTimePicker_ValueChanged;
                dateTimePick.ValueChanged -= FilterDateTimePicker_ValueChanged_FilterValue2;
            }
            catch (Exception ex)
            {
                try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, "FilterDateTimePicker_Disposed"); }
                catch (Exception) { }
                return;
            }
        }

        /// <summary>
        /// Stores the picker's full DateTime in Value and refreshes the grid.
        /// </summary>
        private async void FilterDateTimePicker_ValueChanged(object? sender, EventArgs e)
        {
            try
            {
                if (sender is not DateTimePicker filterDateTimePicker)
                    return;
                if (filterDateTimePicker.Parent is not Panel filterInputsPanel)
                    return;
                if (filterInputsPanel.Parent is not Panel filterPanel)
                    return;
                _appliedFilters[filterPanel].Value = filterDateTimePicker.Value;
                await _customDataGridView.ProcessUpdate();
            }
            catch (Exception ex)
            {
                try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, "FilterDateTimePicker_ValueChanged"); }
                catch (Exception) { }
                return;
            }
        }

        /// <summary>
        /// The same as FilterDateTimePicker_ValueChanged, but writes Value2 for the second Between
        /// bound.
        /// </summary>
        private async void FilterDateTimePicker_ValueChanged_FilterValue2(object? sender, EventArgs e)
        {
            try
            {
                if (sender is not DateTimePicker filterDateTimePicker)
                    return;
                if (filterDateTimePicker.Parent is not Panel filterInputsPanel)
                    return;
                if (filterInputsPanel.Parent is not Panel filterPanel)
                    return;
                _appliedFilters[filterPanel].Value2 = filterDateTimePicker.Value;
                await _customDataGridView.ProcessUpdate();
            }
            catch (Exception ex)
            {
                try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, "FilterDateTimePicker_ValueChanged_FilterValue2"); }
                catch (Exception) { }
                return;
            }
        }

        /// <summary>
        /// Offers true and false. With a DataSource and no ValueMember, SelectedValue is the bool
        /// itself.
        /// </summary>
        private void CreateBooleanFilterInput(Panel filterInputsPanel)
        {
            var filterTFcmb = new ComboBox
            {
                Width = 100,
                Dock = DockStyle.Fill,
                Font = _font,
                Parent = filterInputsPanel,
                DataSource = new List<bool>() { true, false },
            };
            filterTFcmb.SelectedValueChanged += FilterBoolean_SelectedValueChanged;
        }

        /// <summary>
        /// Stores the chosen bool in Value and refreshes the grid.
        /// </summary>
        private async void FilterBoolean_SelectedValueChanged(object? sender, EventArgs e)
        {
            try
            {
                if (sender is not ComboBox filterTFcmb)
                    return;
                if (filterTFcmb.Parent is not Panel filterInputsPanel)
                    return;
                if (filterInputsPanel.Parent is not Panel filterPanel)
                    return;
                _appliedFilters[filterPanel].Value = filterTFcmb.SelectedValue;
                await _customDataGridView.ProcessUpdate();
            }
            catch (Exception ex)
            {
                try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, "FilterBoolean_SelectedValueChanged"); }
                catch (Exception) { }
                return;
            }
        }

        /// <summary>
        /// Builds the two inputs for a Between range. Enum columns take the numeric branch because
        /// their TypeCode is numeric. Types with no range input fall back to a single text box.
        /// </summary>
        private void CreateBetweenFilterInputs(Panel filterInputsPanel, FilterBy filterBy)
        {
            switch (Type.GetTypeCode(GetUnderlyingTypeIfNullable(filterBy.FilterByColumn.DataBoundProperty.PropertyType)))
            {
                // The first box created writes Value2 and the second writes Value, with the "and"
                // label created between them.
                case TypeCode.Byte or TypeCode.SByte or TypeCode.UInt16 or TypeCode.UInt32 or TypeCode.UInt64 or
                     TypeCode.Int16 or TypeCode.Int32 or TypeCode.Int64 or TypeCode.Decimal or TypeCode.Double or
                     TypeCode.Single:
                    CreateNumberFilterInput(filterInputsPanel, DockStyle.Left, FilterNumeric_ValueChanged_FilterValue2);
                    CreateAndLabel(filterInputsPanel);
                    CreateNumberFilterInput(filterInputsPanel, DockStyle.Left, FilterNumeric_ValueChanged);
                    break;

                case TypeCode.DateTime:
                    CreateDateFilterInput(filterInputsPanel, DockStyle.Left, FilterDateTimePicker_ValueChanged_FilterValue2);
                    CreateAndLabel(filterInputsPanel);
                    CreateDateFilterInput(filterInputsPanel, DockStyle.Left, FilterDateTimePicker_ValueChanged);
                    break;

                case TypeCode.Empty or TypeCode.String:
                default:
                    CreateTextBoxFilterInput(filterInputsPanel);
                    break;
            }
        }

        /// <summary>
        /// The spaces around "and" serve as gaps between the two left-docked range inputs.
        /// </summary>
        private void CreateAndLabel(Panel filterInputsPanel)
        {
            var label = new Label
            {
                Text = " and ",
                Padding = new Padding { Top = 5 },
                AutoSize = true,
                Parent = filterInputsPanel,
                Dock = DockStyle.Left,
                Font = _font
            };
        }

        /// <summary>
        /// Clears every filter row and filter, then refreshes the grid once; it does nothing when
        /// no row exists.
        /// </summary>
        private async void btnClearFilters_Click(object sender, EventArgs e)
        {
            try
            {
                if (_appliedFilters.Count > 0)
                {
                    // The default argument true makes UpdateFilterPanel empty Filters,
                    // _appliedFilters and pnlFilters before rebuilding the column list.
                    UpdateFilterPanel();
                    await _customDataGridView.ProcessUpdate();
                }
            }
            catch (Exception ex)
            {
                try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, "btnClearFilters_Click"); }
                catch (Exception) { }
                return;
            }
        }
    }
}
