/*
 * Presents a Long/Short toggle pair that filters rows by the sign of a quantity column: Long sets
 * GreaterThan and Short sets LessThan, both against the value 0 set in SetDisplayColumns. The
 * click handler lets a checked button be unchecked by a second click, rebuilds the one shared
 * FilterBy and raises FilterChanged with an active count and a side label. GetFilters and
 * SetFilters round-trip that FilterBy under the control's Name, and SetFilters replays a click to
 * restore the buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Sandwich.CustomControls.AdvancedDataGridView;
using MITEVEX.Engine.Exchanges;

namespace UI_Prototypes.QuickFilters.Filters
{
    public partial class swFilterSide : UserControl, IFilter
    {
        PropertyInfo _quantityExchangePropInfo;

        FilterBy _filter = new FilterBy();
        /// <summary>
        /// Per-button flags recording whether the latest CheckedChanged turned the button on; the
        /// click handler reads them to tell a fresh check from a click on a button that was already
        /// checked.
        /// </summary>
        bool rbLongIsChecked = false;
        bool rbShortIsChecked = false;
        List<PositionSide> _sides = new List<PositionSide>(){
            PositionSide.Long,PositionSide.Short,
        };

        public swFilterSide()
        {
            InitializeComponent();
        }

        public string QuantityExchangePropName { get; set; }

        bool IFilter.Visible => base.Visible;
        event EventHandler IFilter.VisibleChanged { add { base.VisibleChanged += value; } remove { base.VisibleChanged -= value; } }

        public event EventHandler<FilterWidgetValueChangedEventArgs> FilterChanged;
        public void Clear()
        {
            rbLong.Checked = false;
            rbShort.Checked = false;
            _filter.FilterOperator = FilterOperator.NoFilter;
            FilterChanged?.Invoke(this, new FilterWidgetValueChangedEventArgs(new List<FilterBy>() { _filter }, 0, ""));
        }
        public void UpdatedData(IEnumerable<object> data)
        {

        }
        public void SetDisplayColumns(IEnumerable<DisplayColumn> displayColumns)
        {
            // SingleOrDefault throws if two columns share the name; with no match the filter gets
            // no column and no value.
            var q = displayColumns.SingleOrDefault(x => x.DataBoundProperty.Name == this.QuantityExchangePropName);
            if (q != null)
            {
                _quantityExchangePropInfo = q.DataBoundProperty;
                _filter.FilterByColumn = q;
                // Zero is the pivot: Long keeps quantities above it, Short keeps those below.
                _filter.Value = 0m;
            }
        }

        private void swRadioButton_CheckedChanged(object sender, System.EventArgs e)
        {
            if (sender == rbLong)
            {
                rbLongIsChecked = rbLong.Checked;
            }
            if (sender == rbShort)
            {
                rbShortIsChecked = rbShort.Checked;
            }
        }
        private void swRadioButton_Click(object sender, System.EventArgs e)
        {
            if (sender == rbLong)
            {
                // A click on an already checked button raises no CheckedChanged, so the flag is
                // still false from the previous click and the button is unchecked; a fresh check
                // has just set the flag true, so the else branch keeps it checked and resets the
                // flag for the next click.
                if (rbLong.Checked && !rbLongIsChecked)
                {
                    rbLong.Checked = false;
                }
                else
                {
                    rbLong.Checked = true;
                    rbLongIsChecked = false;
                }
            }
            if (sender == rbShort)
            {
                if (rbShort.Checked && !rbShortIsChecked)
                {
                    rbShort.Checked = false;
                }
                else
                {
                    rbShort.Checked = true;
                    rbShortIsChecked = false;
                }
            }

            string side = string.Empty;
            if (rbLong.Checked)
            {
                _filter.FilterOperator = FilterOperator.GreaterThan;
                side = "Long";
            }
            else if (rbShort.Checked)
            {
                _filter.FilterOperator = FilterOperator.LessThan;
                side = "Short";
            }
            else
            {
                _filter.FilterOperator = FilterOperator.NoFilter;
            }

            // The second argument counts active filters, 1 when a side is chosen and 0 otherwise.
            FilterChanged?.Invoke(this, new FilterWidgetValueChangedEventArgs(new List<FilterBy>() { _filter }, _filter.FilterOperator != FilterOperator.NoFilter ? 1 : 0, side));
        }

        public Dictionary<string, FilterBy> GetFilters()
        {

            var x = new Dictionary<string, FilterBy>()
            {
                [Name] = _filter
            };
            return x;
        }

        public void SetFilters(Dictionary<string, FilterBy> filters)
        {
            foreach (var item in filters)
            {
                if (item.Key == Name)
                {
                    // Setting the flag first makes the replayed click take the else branch, so the
                    // button ends checked and FilterChanged fires; a NoFilter entry leaves the
                    // buttons as they are.
                    if (item.Value.FilterOperator == FilterOperator.GreaterThan)
                    {
                        rbLongIsChecked = true;
                        swRadioButton_Click(rbLong, System.EventArgs.Empty);
                        return;
                    }
                    if (item.Value.FilterOperator == FilterOperator.LessThan)
                    {
                        rbShortIsChecked = true;
                        swRadioButton_Click(rbShort, System.EventArgs.Empty);
                        return;
                    }
                }
            }
        }
    }
}
