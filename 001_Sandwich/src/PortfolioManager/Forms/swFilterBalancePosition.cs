using MITEVEX.Models.EngineModels;
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;

namespace Sandwich.PortfolioManager.Forms
{
    /// <summary>
    /// Filter widget with a check box for balances and one for positions: the rows of the ticked
    /// data types are shown (In on the PropertyName column); with both or none ticked, all rows.
    /// </summary>
    public class swFilterBalancePosition : UserControl, IFilter
    {
        private readonly swCheckBox _cbBalances = new swCheckBox { Dock = DockStyle.Top, CheckBoxText = "Balances" };
        private readonly swCheckBox _cbPositions = new swCheckBox { Dock = DockStyle.Top, CheckBoxText = "Positions" };
        private readonly FilterBy _filter = new FilterBy { FilterOperator = FilterOperator.NoFilter, Value = new List<object>() };

        public event EventHandler<FilterWidgetValueChangedEventArgs> FilterChanged;

        /// <summary>
        /// The name of the data type property of the rows.
        /// </summary>
        public string PropertyName { get; set; }

        public swFilterBalancePosition()
        {
            Controls.Add(_cbPositions);
            Controls.Add(_cbBalances);
            _cbBalances.CheckedChanged += CheckBox_CheckedChanged;
            _cbPositions.CheckedChanged += CheckBox_CheckedChanged;
        }

        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            var selected = new List<object>();
            if (_cbBalances.Checked)
                selected.Add(SWDataType.Balances);
            if (_cbPositions.Checked)
                selected.Add(SWDataType.Positions);
            _filter.Value = selected;
            _filter.FilterOperator = selected.Count == 1 ? FilterOperator.In : FilterOperator.NoFilter;
            FilterChanged?.Invoke(this, new FilterWidgetValueChangedEventArgs(new List<FilterBy> { _filter }, selected.Count, string.Join(", ", selected)));
        }

        public void Clear()
        {
            _cbBalances.Checked = false;
            _cbPositions.Checked = false;
        }

        public void SetDisplayColumns(IEnumerable<DisplayColumn> displayColumns)
        {
            var column = displayColumns.SingleOrDefault(x => x.DataBoundProperty.Name == PropertyName);
            if (column != null)
                _filter.FilterByColumn = column;
        }

        public Task UpdatedData(IEnumerable<object> data) => Task.CompletedTask;

        public Dictionary<string, FilterBy> GetFilters() => new Dictionary<string, FilterBy> { [Name] = _filter };

        public void SetFilters(Dictionary<string, FilterBy> filters)
        {
            if (!filters.TryGetValue(Name, out var filter) || filter.Value is not IEnumerable<object> values)
                return;
            var list = values.Select(x => x.ToString()).ToList();
            _cbBalances.Checked = list.Contains(SWDataType.Balances.ToString());
            _cbPositions.Checked = list.Contains(SWDataType.Positions.ToString());
        }

        bool IFilter.Visible => Visible;
        event EventHandler IFilter.VisibleChanged
        {
            add => VisibleChanged += value;
            remove => VisibleChanged -= value;
        }
    }
}
