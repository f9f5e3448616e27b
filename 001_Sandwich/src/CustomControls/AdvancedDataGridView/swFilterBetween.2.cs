/*
 * Provides a two-box range filter over a decimal column, offering preset steps from 0 to 20mm,
 * with "Any" at both open ends. SetDisplayColumns binds the column by DataPropertyName.
 * UpdatedData then reads that property from each row, snaps the data range outward to steps and
 * rebuilds both boxes. A change in either box runs ApplyFilter, which maps the selected texts back
 * to keys and raises FilterChanged with a Between or NoFilter FilterBy. _filter is the one
 * FilterBy shared by all these paths and by GetFilters and SetFilters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using MITEVEX.Engine;
using MITEVEX.Engine.Logging;
using MITEVEX.Models.Metrics;
using Utils.ExtensionMethods;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public partial class swFilterBetween : UserControl, IFilter
    {
        private string _pathkey;

        /// <summary>
        /// Built once and then cached. It walks from this control up through each Parent, putting
        /// each Name in front, so control f in panel p on form m gives "m|p|f|". Reparenting the
        /// control later does not change the cached value.
        /// </summary>
        private string PathKey
        {
            get
            {
                if (_pathkey == null)
                {
                    string pathkey = "";
                    Control temp = this;
                    while (temp != null)
                    {
                        pathkey = $"{temp.Name}|{pathkey}";
                        temp = temp.Parent;
                    }
                    _pathkey = pathkey;
                }

                return _pathkey;
            }
        }

        [Category("Filter Operator"), Description("DataProperty of the column by which the data is to be filtered")]
        public string DataPropertyName { get; set; }

        /// <summary>
        /// Set by SetDisplayColumns. UpdatedData reads each row's value through it, and that value
        /// must unbox as a decimal.
        /// </summary>
        private System.Reflection.PropertyInfo _dataPropertyInfo;
        /// <summary>
        /// Step keys last used to build the boxes. UpdatedData compares the new snapped range
        /// against them and skips the rebuild when it is unchanged. Both are null until the first
        /// data arrives.
        /// </summary>
        private decimal? _minValue;
        private decimal? _maxValue;

        public event EventHandler<FilterWidgetValueChangedEventArgs> FilterChanged;
        /// <summary>
        /// The single filter state: ApplyFilter writes it, FilterChanged reports it, and GetFilters
        /// and SetFilters read and restore it.
        /// </summary>
        private FilterBy _filter = new FilterBy();

        /// <summary>
        /// Starts with each box holding only "Any" and the filter set to NoFilter.
        /// </summary>
        public swFilterBetween()
        {
            InitializeComponent();
            ClearDropDownOptions();
        }

        /// <summary>
        /// Resets to the widest range, the first min item and the last max item, and raises
        /// FilterChanged with NoFilter and a count of 0.
        /// </summary>
        public void Clear()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(Clear));
                return;
            }

            try
            {

                ddmMin.SelectedItem = ddmMin.FirstOrDefault();
                ddmMax.SelectedItem = ddmMax.LastOrDefault();
                _filter.FilterOperator = FilterOperator.NoFilter;

                FilterChanged?.Invoke(this, new FilterWidgetValueChangedEventArgs(new List<FilterBy>{_filter}, 0, ""));

            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "Clear");
            }
        }

        /// <summary>
        /// Preset steps keyed by amount. "Any" is the text of both 0, the lowest min step, and
        /// decimal.MaxValue, the entry listed last and used as the open upper end. Lookups by text
        /// take Min or Max over the matching keys to choose between them.
        /// </summary>
        private Dictionary<decimal, string> _values = new Dictionary<decimal, string>()
        {
            { 0, "Any" },
            { 1_000, "1k" },
            { 10_000, "10k" },
            { 100_000, "100k" },
            { 500_000, "500k" },
            { 1_000_000, "1mm" },
            { 5_000_000, "5mm" },
            { 10_000_000, "10mm" },
            { 20_000_000, "20mm" },
            { decimal.MaxValue, "Any" },
        };

        /// <summary>
        /// Used at construction and for null data. It leaves a single "Any" in each box, then Clear
        /// selects them and reports NoFilter.
        /// </summary>
        private void ClearDropDownOptions()
        {

            if (InvokeRequired)
            {
                Invoke(new Action(ClearDropDownOptions));
                return;
            }

            try
            {
                ddmMin.Clear();
                // 0 is the smallest key and decimal.MaxValue the largest, so both boxes start
                // with "Any".
                ddmMin.Add(_values[_values.Min(x => x.Key)]);
                ddmMin.UpdateDropDownItems();
                ddmMax.Clear();
                ddmMax.Add(_values[_values.Max(x => x.Key)]);
                ddmMax.UpdateDropDownItems();
                Clear();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "ClearDropDownOptions");
            }

        }


        /// <summary>
        /// For non-empty data this must follow SetDisplayColumns, because row values are read
        /// through _dataPropertyInfo. Empty data never calls the selector.
        /// </summary>
        public void UpdatedData(IEnumerable<object> data)
        {

            if (data is null)
            {
                ClearDropDownOptions();
                return;
            }

            try
            {
                // Snap the data range outward to steps. For values 3,000 to 750,000, newMin is
                // 1,000 and newMax is 1,000,000. Empty data gives null, so newMin is 0 and newMax
                // is decimal.MaxValue.
                var valueMin = data.Min(x => (decimal?)_dataPropertyInfo.GetValue(x));
                var newMin = _values.Keys.Where(x => x <= valueMin.GetValueOrDefault()).Max();
                var valueMax = data.Max(x => (decimal?)_dataPropertyInfo.GetValue(x));
                // A value below 0 leaves no matching step, so Max throws and the error is logged.
                // A value above 20,000,000 takes the open upper end, decimal.MaxValue.
                var newMax = _values.Keys.Where(x => x >= valueMax.GetValueOrDefault(decimal.MaxValue)).Min();

                // The ranges above are computed on the caller's thread; only this rebuild of the
                // boxes runs on the control's thread.
                Action action = () =>
                {
                    try
                    {
                        if (newMin != _minValue || newMax != _maxValue)
                        {
                            var selectedMinValue = ddmMin.SelectedItem;
                            _minValue = newMin;
                            ddmMin.Clear();
                            // The min list holds the steps from newMin up to, but not including,
                            // newMax. For 1,000 and 1,000,000 that gives 1k, 10k, 100k and 500k.
                            ddmMin.AddRange(_values.Where(x => x.Key >= newMin && x.Key < newMax).Select(x => x.Value));
                            ddmMin.UpdateDropDownItems();
                            // The earlier min choice is kept if it is still listed; otherwise the
                            // first step is chosen.
                            if (selectedMinValue != null && ddmMin.Contains(selectedMinValue))
                            {
                                ddmMin.SelectedItem = selectedMinValue;
                            }
                            else
                            {
                                ddmMin.SelectedItem = ddmMin.FirstOrDefault();
                            }
                        }

                        if (newMax != _maxValue)
                        {
                            _maxValue = newMax;
                            UpdateMaxValues();
                        }

                        // Re-selects the steps of an active filter, adding them back if the new
                        // range dropped them.
                        EnsureFilterValuesArePopulatedAndSelected();
                    }
                    catch (Exception ex)
                    {
                        Loggers.Instance?.LoggerSync?.Error(ex, "UpdatedData");
                    }
                };

                if (InvokeRequired)
                    Invoke(action);
                else
                    action();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "UpdatedData");
            }

        }

        /// <summary>
        /// Makes the boxes show the steps stored in _filter.Value and Value2, adding a missing
        /// step's text first. Both values must be keys of _values, or the lookup throws
        /// KeyNotFoundException to the caller.
        /// </summary>
        private void EnsureFilterValuesArePopulatedAndSelected()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(EnsureFilterValuesArePopulatedAndSelected));
                return;
            }

            if (_filter.FilterOperator == FilterOperator.NoFilter)
                return;

            // Value2 is read before the min box is set. If that selection raises
            // SelectedItemChanged, ddmMin_SelectedItemChanged runs ApplyFilter, which rewrites
            // Value2 from the max box.
            var savedMax = _filter.Value2;

            if (IFilterHelper.TryGetDecimal(_filter.Value, out var minValue))
            {
                if (!ddmMin.Contains(_values[minValue.Value]))
                {
                    ddmMin.Add(_values[minValue.Value]);
                    ddmMin.UpdateDropDownItems();
                }
                ddmMin.SelectedItem = _values[minValue.Value];
            }

            if (IFilterHelper.TryGetDecimal(savedMax, out var maxValue))
            {
                if (!ddmMax.Contains(_values[maxValue.Value]))
                {
                    ddmMax.Add(_values[maxValue.Value]);
                    ddmMax.UpdateDropDownItems();
                }
                ddmMax.SelectedItem = _values[maxValue.Value];
            }
        }

        /// <summary>
        /// Rebuilds the max list from the steps above the chosen min up to _maxValue, replacing the
        /// highest of them with "Any". With min "10k" and _maxValue 1,000,000 it adds 100k, 500k
        /// and 1mm, removes 1mm and appends Any, giving 100k, 500k, Any. If _maxValue is null,
        /// nothing matches and only Any is listed.
        /// </summary>
        private void UpdateMaxValues()
        {
            var selectedMaxValue = ddmMax.SelectedItem;
            ddmMax.Clear();
            // When the min box shows "Any", Min picks key 0.
            var selectedMinValue = _values.Where(x => x.Value == (string)ddmMin.SelectedItem).Min(x => x.Key);
            ddmMax.AddRange(_values.Where(x => x.Key > selectedMinValue && x.Key <= _maxValue).Select(x => x.Value));
            // When _maxValue is decimal.MaxValue, the item removed is "Any" itself and it is added
            // straight back, so 20mm stays listed.
            if (ddmMax.Count() > 0) ddmMax.RemoveItem(ddmMax.LastOrDefault());
            ddmMax.Add(_values.Last().Value);
            ddmMax.UpdateDropDownItems();
            // The earlier max choice survives if it is still listed; otherwise the last item, Any,
            // is chosen.
            if (selectedMaxValue != null && ddmMax.Contains(selectedMaxValue))
            {
                ddmMax.SelectedItem = selectedMaxValue;
            }
            else if (ddmMax.Count() > 0) ddmMax.SelectedItem = ddmMax.LastOrDefault();
        }

        /// <summary>
        /// Binds the column whose DataBoundProperty name equals DataPropertyName. SingleOrDefault
        /// throws if two columns share that name, and no match leaves the state unchanged. The
        /// filter's lower value starts at 0, the "Any" step.
        /// </summary>
        public void SetDisplayColumns(IEnumerable<DisplayColumn> displayColumns)
        {
            var displayColumn = displayColumns.SingleOrDefault(x => x.DataBoundProperty.Name == DataPropertyName);
            if (displayColumn is not null)
            {
                _dataPropertyInfo = displayColumn.DataBoundProperty;
                _filter.FilterByColumn = displayColumn;
                _filter.Value = (decimal)0;
            }
        }

        private void ddmMin_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                // The max list is rebuilt first because its steps start above the chosen min, so
                // ApplyFilter then reads a max that agrees with it.
                UpdateMaxValues();
                ApplyFilter();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "ddmMin_SelectedItemChanged");
            }

        }

        private void ddmMax_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                ApplyFilter();

            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "ddmMax_SelectedItemChanged");
            }

        }

        private void ApplyFilter()
        {
            // The first min together with the last max means the full range, and it is reported as
            // NoFilter.
            if (ddmMax.Count() > 0 && ddmMin.SelectedItem == ddmMin.FirstOrDefault() && ddmMax.SelectedItem == ddmMax.LastOrDefault())
            {
                _filter.FilterOperator = FilterOperator.NoFilter;
            }
            else
            {
                // Each text maps back to a key. As a min, "Any" gives 0 through Min; as a max, it
                // gives decimal.MaxValue through Max. Min "10k" and max "500k" give Between 10,000
                // and 500,000.
                var min = _values.Where(x => x.Value == (string)ddmMin.SelectedItem).Min(x => x.Key);
                var max = _values.Where(x => x.Value == (string)ddmMax.SelectedItem).Max(x => x.Key);
                _filter.FilterOperator = FilterOperator.Between;
                _filter.Value = min;
                _filter.Value2 = max;
            }

            // The count argument is 0 for NoFilter and 1 for Between.
            FilterChanged?.Invoke(this, new FilterWidgetValueChangedEventArgs(new List<FilterBy> {_filter}, _filter.FilterOperator == FilterOperator.NoFilter ? 0 : 1, ""));
        }


        /// <summary>
        /// Keyed by the control's Name, which is the key SetFilters matches on.
        /// </summary>
        public Dictionary<string, FilterBy> GetFilters(){
            var filters = new Dictionary<string, FilterBy>();
            filters[Name] = _filter;
            return filters;
        }

        public void SetFilters(Dictionary<string, FilterBy> filters){
            foreach ( var filter in filters){
                // An entry applies only when its key is this control's Name and both Value and
                // Value2 read as decimals. Each must also be a step key, or the lookup in
                // EnsureFilterValuesArePopulatedAndSelected throws out of this method.
                if ( filter.Key == Name && 
                    IFilterHelper.TryGetDecimal(filter.Value?.Value, out var minValue) &&
                    IFilterHelper.TryGetDecimal(filter.Value?.Value2, out var maxValue)) {

                    // need to ensure the range of values are added to the drop down lists
                    
                    _filter.FilterOperator = filter.Value.FilterOperator;
                    _filter.Value = minValue;
                    _filter.Value2 = maxValue;

                    EnsureFilterValuesArePopulatedAndSelected();

                    // Recomputes _filter from the boxes and raises FilterChanged, so a restored
                    // range from the first min to the last max becomes NoFilter.
                    ApplyFilter();

                }
            }
        }
    }
}
