using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;

namespace Sandwich.PortfolioManager.Forms
{
    /// <summary>
    /// Quick filter with one check box, "Hide Dust", that switches a table's hide-dust filter on
    /// (NotBetween) and off (NoFilter) and follows it when it is switched elsewhere.
    /// </summary>
    public class swFilter_HideDust : UserControl, IFilter
    {
        private readonly swCheckBox _checkBox = new swCheckBox { Dock = DockStyle.Fill, CheckBoxText = "Hide Dust" };
        private FilterBy _filter;

        public event EventHandler<FilterWidgetValueChangedEventArgs> FilterChanged;

        public swFilter_HideDust()
        {
            Controls.Add(_checkBox);
            _checkBox.CheckedChanged += CheckBox_CheckedChanged;
        }

        public void SetFilter(FilterBy filter)
        {
            if (_filter != null)
                _filter.FilterOperatorChanged -= Filter_FilterOperatorChanged;
            _filter = filter;
            if (_filter != null)
            {
                _filter.FilterOperatorChanged += Filter_FilterOperatorChanged;
                _checkBox.Checked = _filter.FilterOperator == FilterOperator.NotBetween;
            }
        }

        private void Filter_FilterOperatorChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
                BeginInvoke(new Action(() => Filter_FilterOperatorChanged(sender, e)));
            else
                _checkBox.Checked = _filter.FilterOperator == FilterOperator.NotBetween;
        }

        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (_filter == null)
                return;
            _filter.FilterOperator = _checkBox.Checked ? FilterOperator.NotBetween : FilterOperator.NoFilter;
            FilterChanged?.Invoke(this, new FilterWidgetValueChangedEventArgs(new List<FilterBy> { _filter }, _checkBox.Checked ? 1 : 0));
        }

        public void Clear() => _checkBox.Checked = false;

        public void SetDisplayColumns(IEnumerable<DisplayColumn> displayColumns) { }

        public Task UpdatedData(IEnumerable<object> data) => Task.CompletedTask;

        public Dictionary<string, FilterBy> GetFilters() => new Dictionary<string, FilterBy>();

        public void SetFilters(Dictionary<string, FilterBy> filters) { }

        bool IFilter.Visible => Visible;
        event EventHandler IFilter.VisibleChanged
        {
            add => VisibleChanged += value;
            remove => VisibleChanged -= value;
        }
    }
}
