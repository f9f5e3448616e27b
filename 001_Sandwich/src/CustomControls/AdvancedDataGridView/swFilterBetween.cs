/*
 * Filters a grid column's decimal property to a range picked from two drop-downs of fixed bucket
 * labels, where 0 and decimal.MaxValue are both labelled "Any" to mark the open ends.
 * SetDisplayColumns must bind the property before UpdatedData can read values from it. UpdatedData
 * trims the min list to the buckets around the data's range and rebuilds the max list. Every
 * selection change runs ApplyFilter, which rewrites the shared _filter and raises FilterChanged.
 * GetFilters and SetFilters save and restore that filter under the control's Name, and several
 * methods re-dispatch themselves to the control's thread through Invoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.ServiceProviders;
namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public partial class swFilterBetween : UserControl, IFilter
    {
        public string DataPropertyName { get; set; }

        private string _pathkey;
        /// <summary>
        /// Builds the Name chain from the root down to this control, each name followed by "|". For
        /// example, a form "F" holding this control "b" gives "F|b|".
        /// </summary>
        private string PathKey
        {
            get
            {
                // Computed on first read and cached, so a later change of parent or name does not
                // alter the key.
                if (_pathkey == null)
                {
                    string key = "";
                    Control item = this;
                    while (item != null)
                    {
                        key = item.Name + "|" + key;
                        item = item.Parent;
                    }
                    _pathkey = key;
                }
                return _pathkey;
            }
        }

        public event EventHandler<FilterWidgetValueChangedEventArgs> FilterChanged;
        private FilterBy _filter = new FilterBy();
        private PropertyInfo _dataPropertyInfo;
        private decimal? _minValue;
        private decimal? _maxValue;

        /// <summary>
        /// Bucket keys mapped to labels. "Any" appears twice, so a label lookup uses Min to get 0
        /// on the min side and Max to get decimal.MaxValue on the max side.
        /// </summary>
        private Dictionary<decimal, string> _values = new Dictionary<decimal, string>
        {
           { 0, "Any" },
           { 1000, "1k"},
           { 10000, "10k"},
           { 100000, "100k"},
           { 500000, "500k" },
           { 1000000, "1mm"},
           { 5000000, "5mm"},
           { 10000000, "10mm"},
           { 20000000, "20mm"},
           { decimal.MaxValue, "Any" }
        };

        public swFilterBetween()
        {
            InitializeComponent();
            // Starts both lists with only "Any", which selects the open range and raises a
            // NoFilter FilterChanged.
            ClearDropDownOptions();
        }

        public void Clear()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => Clear()));
                return;
            }
            try
            {
                ddmMin.SelectedItem = ddmMin.FirstOrDefault();
                ddmMax.SelectedItem = ddmMax.LastOrDefault();
                _filter.FilterOperator = FilterOperator.NoFilter;
                // A count of 0 tells listeners that this widget has no active condition.
                FilterChanged?.Invoke(this, new FilterWidgetValueChangedEventArgs(new List<FilterBy>() { _filter }, 0));
            }
            catch (Exception ex)
            {
                WinFormsServiceProvider.Logger?.Error(ex, nameof(Clear));
            }
        }
        private void ClearDropDownOptions()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => ClearDropDownOptions()));
                return;
            }
            try
            {
                ddmMin.Clear();
                // The smallest key is 0 and the largest is decimal.MaxValue, so each list holds a
                // single "Any".
                ddmMin.Add(_values[_values.Min(x => x.Key)]);
                ddmMin.UpdateDropDownItems();
                ddmMax.Clear();
                ddmMax.Add(_values[_values.Max(x => x.Key)]);
                ddmMax.UpdateDropDownItems();
                Clear();
            }
            catch (Exception ex) 
            {
                WinFormsServiceProvider.Logger?.Error(ex, nameof(ClearDropDownOptions));
            }
        }
        public async Task UpdatedData(IEnumerable<object> data)
        {
            if(data == null)
            {
                ClearDropDownOptions();
                return;
            }
            try
            {
                // Nullable Min and Max skip null values and return null for an empty sequence; the
                // fallbacks below then widen to the full 0 to decimal.MaxValue range.
                var minValueInDataSet = data.Min(x => (decimal?)_dataPropertyInfo.GetValue(x));
                // Picks the largest bucket at or below the data minimum. For example, a minimum of
                // 25,000 gives 10000.
                var newMin = _values.Keys.Where(x => x <= (minValueInDataSet ?? 0)).Max();
                var maxValueInDataSet = data.Max(x => (decimal?)_dataPropertyInfo.GetValue(x));
                // Picks the smallest bucket at or above the data maximum. For example, a maximum
                // of 750,000 gives 1000000.
                var newMax = _values.Keys.Where(x => x >= (maxValueInDataSet ?? decimal.MaxValue)).Min();
                // The bucket bounds are computed on the calling thread; only the drop-down changes
                // run inside this action on the UI thread.
                Action act = new Action(async () =>
                {
                    try
                    {
                        if (newMin != _minValue || newMax != _maxValue)
                        {
                            var currentSelectedValue = ddmMin.SelectedItem;
                            _minValue = newMin;
                            ddmMin.Clear();
                            // Keeps buckets from newMin up to but excluding newMax, and always
                            // keeps newMin itself. For example, 10000 and 1000000 give 10k, 100k
                            // and 500k.
                            ddmMin.AddRange(_values.Where(x => x.Key >= newMin && (x.Key < newMax || x.Key == newMin)).Select(x => x.Value));
                            ddmMin.UpdateDropDownItems();
                            // Keeps the user's min choice if it survived the rebuild; otherwise
                            // the lowest bucket is selected.
                            if (currentSelectedValue != null && ddmMin.Contains(currentSelectedValue))
                            {
                                ddmMin.SelectedItem = currentSelectedValue;
                            }
                            else
                            {
                                ddmMin.SelectedItem = ddmMin.FirstOrDefault();
                            }
                            if (newMax != _maxValue)
                            {
                                _maxValue = newMax;
                                UpdateMaxValues();;
                            }
                        }

                        // Reselects the saved bounds of an active filter, adding their labels back
                        // if the rebuild dropped them.
                        EnsureFilterValuesArePopulatedAndSelected();
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            await WinFormsServiceProvider.Logger.Error(ex, nameof(UpdatedData));
                        }
                        catch (Exception)
                        {
                        }
                    }
                });
                if (this.InvokeRequired)
                {
                    this.Invoke(act);
                }
                else
                {
                    act.Invoke();
                }
            }
            catch(Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex, nameof(UpdatedData));
            }
        }
        private void EnsureFilterValuesArePopulatedAndSelected()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => EnsureFilterValuesArePopulatedAndSelected()));
                return;
            }
            //Exit if currently not filtered
            if(_filter.FilterOperator == FilterOperator.NoFilter)
            {
                return;
            }
            // Value2 is read before ddmMin's selection changes, so the stored max is the one
            // restored here even if that change re-runs ApplyFilter.
            bool hasMax = IFilterHelper.TryGetDecimal(_filter.Value2, out decimal? max);
            if (IFilterHelper.TryGetDecimal(_filter.Value, out decimal? min))
            {
                // Indexes _values by the stored number, so Value and Value2 are expected to be
                // bucket keys like those ApplyFilter stores.
                if (!ddmMin.Contains(_values[min.Value]))
                {
                    ddmMin.Add(_values[min.Value]);
                    ddmMin.UpdateDropDownItems();
                }
                ddmMin.SelectedItem = _values[min.Value];
            }
            if (hasMax)
            {
                if (!ddmMax.Contains(_values[max.Value]))
                {
                    ddmMax.Add(_values[max.Value]);
                    ddmMax.UpdateDropDownItems();
                }
                ddmMax.SelectedItem = _values[max.Value];
            }
        }
        private void UpdateMaxValues()
        {
            var selectedLastValue = ddmMax.SelectedItem;
            ddmMax.Clear();
            // Resolves the selected min label to its smallest key, so "Any" becomes 0.
            var selectedMinValue = _values.Where(x => x.Value == (string)ddmMin.SelectedItem).Min(x => x.Key);
            // Keeps buckets above the min and up to _maxValue. While _maxValue is still null, no
            // key passes the comparison and only "Any" is added below.
            ddmMax.AddRange(_values.Where(x => x.Key > selectedMinValue && x.Key <= _maxValue).Select(x => x.Value));
            if (ddmMax.Count() > 0)
            {
                // Swaps the top bucket for the open-ended "Any". For example, a min of 10k with a
                // max of 1000000 gives 100k, 500k, Any.
                ddmMax.RemoveItem(ddmMax.LastOrDefault());
            }
            ddmMax.Add(_values.Last().Value);
            ddmMax.UpdateDropDownItems();
            // Keeps the previous max choice when it is still offered; otherwise "Any" is selected.
            if (selectedLastValue != null && ddmMax.Contains(selectedLastValue))
            {
                ddmMax.SelectedItem = selectedLastValue;
            }
            else
            {
                if (ddmMax.Count() > 0)
                {
                    ddmMax.SelectedItem = ddmMax.LastOrDefault();
                }
            }
        }
        public void SetDisplayColumns(IEnumerable<DisplayColumn> displayColumns)
        {
            // SingleOrDefault throws if more than one column matches DataPropertyName.
            var dataColumn = displayColumns.SingleOrDefault(x => x.DataBoundProperty.Name == DataPropertyName);
            if (dataColumn != null)
            {
                _dataPropertyInfo = dataColumn.DataBoundProperty;
                _filter.FilterByColumn = dataColumn;
                _filter.Value = 0m;
            }
        }

        private async void ddmMin_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                // Rebuilds the max list first so that it only offers buckets above the new min
                // before the filter is recomputed.
                UpdateMaxValues();
                ApplyFilter();
            }
            catch (Exception ex)
            {
                try 
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ddmMin_SelectedItemChanged));
                }
                catch (Exception)
                { 
                }
            }
        }
        private async void ddmMax_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                ApplyFilter();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ddmMax_SelectedItemChanged));
                }
                catch (Exception)
                {
                }
            }
        }
        private void ApplyFilter()
        {
            // Treats the lowest min together with the last max option as an open range and clears
            // the condition.
            if(ddmMax.Count() > 0 && ddmMin.SelectedItem == ddmMin.FirstOrDefault() && ddmMax.SelectedItem == ddmMax.LastOrDefault())
            {
                _filter.FilterOperator = FilterOperator.NoFilter;
            }
            else
            {
                var min = _values.Where(x => x.Value == (string)ddmMin.SelectedItem).Min(x => x.Key);
                // Max on the label turns "Any" into decimal.MaxValue. For example, 100k to Any
                // filters Between 100000 and decimal.MaxValue.
                var max = _values.Where(x => x.Value == (string)ddmMax.SelectedItem).Max(x => x.Key);
                _filter.FilterOperator = FilterOperator.Between;
                _filter.Value = min;
                _filter.Value2 = max;
            }
            FilterChanged?.Invoke(this, new FilterWidgetValueChangedEventArgs(new List<FilterBy>() { _filter }, _filter.FilterOperator == FilterOperator.NoFilter ? 0 : 1));
        }

        public Dictionary<string, FilterBy> GetFilters()
        {
            // Returns the same FilterBy instance that later selection changes keep updating, keyed
            // by this control's Name.
            return new Dictionary<string, FilterBy>()
            {
                { this.Name, _filter }
            };
        }
        public void SetFilters(Dictionary<string, FilterBy> filters)
        {
            foreach (var filter in filters)
            {
                if (filter.Key == this.Name)
                {
                    // Restores only when both bounds convert to decimals through
                    // IFilterHelper.TryGetDecimal; any other entry is ignored.
                    if (IFilterHelper.TryGetDecimal(filter.Value?.Value, out decimal? min))
                    {
                        if (IFilterHelper.TryGetDecimal(filter.Value?.Value2, out decimal? max))
                        {
                            _filter.FilterOperator = filter.Value.FilterOperator;
                            _filter.Value = min;
                            _filter.Value2 = max;
                            EnsureFilterValuesArePopulatedAndSelected();
                            // Recomputes the operator from the restored selections, so a saved
                            // range that maps to the first and last options becomes NoFilter.
                            ApplyFilter();
                        }
                    }
                }
            }
        }
    }
}
