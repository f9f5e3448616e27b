/*
 * Offers four exclusive expiry windows (7 days, 14 days, 1 month, 3 months) and turns the checked
 * one into a "less than" date filter on one column. UpdatedData stores the rows and enables only
 * the windows that the earliest expiry in those rows falls inside. A checked button, or a
 * selection restored through SetFilters, ends in ApplyFilter. ApplyFilter builds the cutoff date,
 * stores the selection in the filter's Tag and raises FilterChanged. SetDisplayColumns must run
 * first, because GetAvailableOptions reads the column set there.
 */
using Sandwich;
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace UI_Prototypes.QuickFilters.Filters
{
    public class swFilterExpiry : UserControl, IFilter
    {
        #region Public Constructors

        public swFilterExpiry()
        {
            InitializeComponent();
        }


        #endregion Public Constructors

        #region Private Properties

        /// <summary>
        /// Holds the name of the bound property that SetDisplayColumns looks up, not a
        /// PropertyInfo.
        /// </summary>
        public string ExpiryPropInfo { get; set; }

        /// <summary>
        /// The current window, which ApplyFilter stores in the filter Tag and SetFilters reads
        /// back.
        /// </summary>
        private ExpiryFilterSelection ExpiryFilterSelection { get; set; }

        #endregion Private Properties

        #region Public Events

        public event EventHandler<FilterWidgetValueChangedEventArgs> FilterChanged;

        #endregion Public Events

        #region Private Fields

        private FilterBy _filter = new FilterBy();
        private IEnumerable<object> _underlyingDataList = null;
        private PropertyInfo _expiryPropInfo;
        /// <summary>
        /// True while SetupUI sets the buttons, so their CheckedChanged events do not each call
        /// ApplyFilter.
        /// </summary>
        private bool _settingUpUI = false;
        private IContainer components;
        private swRadioButton rgb7Days;
        private swRadioButton rgb14Days;
        private swRadioButton rgb1Month;
        private swRadioButton rgb3Month;

        #endregion Private Fields

        #region Public Methods

        public void Clear()
        {
            rgb7Days.Checked = false;
            rgb14Days.Checked = false;
            rgb1Month.Checked = false;
            rgb3Month.Checked = false;
            ExpiryFilterSelection = ExpiryFilterSelection.None;
            // Clear raises FilterChanged itself with a count of 0 instead of going through
            // ApplyFilter.
            _filter.FilterOperator = FilterOperator.NoFilter;

            FilterChanged?.Invoke(this, new FilterWidgetValueChangedEventArgs(new List<FilterBy> { _filter }, 0));
        }

        public async Task UpdatedData(IEnumerable<object> data)
        {
            // The rows are kept for GetAvailableOptions. The list that Invoke returns is not used;
            // only the Enabled states it sets matter.
            _underlyingDataList = data;

            if (InvokeRequired)
            {
                this.Invoke<IEnumerable<RadioButton>>(GetAvailableOptions);
            }
            else
                GetAvailableOptions();
        }

        /// <summary>
        /// Initialize the display columns to filter on.
        /// </summary>
        public void SetDisplayColumns(IEnumerable<DisplayColumn> displayColumns)
        {
            // SingleOrDefault throws if two columns share the name. If no column matches, the
            // previous column and accessor stay.
            var expiryColumn = displayColumns.SingleOrDefault(x => x.DataBoundProperty.Name == ExpiryPropInfo);
            if (expiryColumn != null)
            {
                this._expiryPropInfo = expiryColumn.DataBoundProperty;
                this._filter.FilterByColumn = expiryColumn;
            }
        }

        #endregion Public Methods

        #region Private Methods

        private void swRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            var rb = sender as swRadioButton;
            // Radio buttons raise CheckedChanged for the button being unchecked as well, so only
            // the newly checked one acts.
            if (rb == null || !rb.Checked)
                return;

            if(_settingUpUI)
                return;

            ExpiryFilterSelection = ExpiryFilterSelection.None;

            if (sender == rgb7Days && rgb7Days.Checked)
            {
                ExpiryFilterSelection = ExpiryFilterSelection.D7;
            }
            if (sender == rgb14Days && rgb14Days.Checked)
            {
                ExpiryFilterSelection = ExpiryFilterSelection.D14;
            }
            if (sender == rgb1Month && rgb1Month.Checked)
            {
                ExpiryFilterSelection = ExpiryFilterSelection.M1;
            }
            if (sender == rgb3Month && rgb3Month.Checked)
            {
                ExpiryFilterSelection = ExpiryFilterSelection.M3;
            }

            ApplyFilter();
        }

        private void SetupUI()
        {
            bool trueValue = true;
            // Suppressing the handler here lets the buttons be reset and one rechecked without
            // raising FilterChanged several times.
            _settingUpUI = true;

            rgb7Days.Checked = false;
            rgb14Days.Checked = false;
            rgb1Month.Checked = false;
            rgb3Month.Checked = false;

            switch (ExpiryFilterSelection)
            {
                case ExpiryFilterSelection.D7:
                    rgb7Days.Checked |= trueValue;
                    break;
                case ExpiryFilterSelection.D14:
                    rgb14Days.Checked |= trueValue;
                    break;
                case ExpiryFilterSelection.M1:
                    rgb1Month.Checked |= trueValue;
                    break;
                case ExpiryFilterSelection.M3:
                    rgb3Month.Checked |= trueValue;
                    break;
                default:
                    break;
            }

            _settingUpUI = false;

            // ApplyFilter runs once after the flag is cleared, so a restored selection raises
            // exactly one FilterChanged.
            ApplyFilter();
        }

        private IEnumerable<RadioButton> GetAvailableOptions()
        {
            DateTime furthestExpiry = DateTime.MaxValue;
            // Takes the earliest expiry; rows with a null value count as DateTime.MaxValue. With
            // no rows, or only nulls, the value stays MaxValue and all four windows are disabled.
            if (_underlyingDataList != null && _underlyingDataList.Count() > 0)
                furthestExpiry = _underlyingDataList.Min(x => (DateTime?)_filter.FilterByColumn.DataBoundProperty.GetValue(x) ?? DateTime.MaxValue);

            HashSet<RadioButton> availableOptions = new HashSet<RadioButton>();
            var d7 = DateTime.Now.Date.AddDays(7);
            var d14 = DateTime.Now.Date.AddDays(14);
            var m1 = DateTime.Now.Date.AddMonths(1);
            var m3 = DateTime.Now.Date.AddMonths(3);

            // Example: if the earliest expiry is ten days from today, the 7-day window is disabled
            // and the 14-day, 1-month and 3-month windows are enabled.
            if (furthestExpiry <= d7)
            {
                availableOptions.Add(rgb7Days);
                rgb7Days.Enabled = true;
            }
            else
            {
                rgb7Days.Enabled = false;
            }

            if (furthestExpiry <= d14)
            {
                availableOptions.Add(rgb14Days);
                rgb14Days.Enabled = true;
            }
            else
            {
                rgb14Days.Enabled = false;
            }

            if (furthestExpiry <= m1)
            {
                availableOptions.Add(rgb1Month);
                rgb1Month.Enabled = true;
            }
            else
            {
                rgb1Month.Enabled = false;
            }

            if (furthestExpiry <= m3)
            {
                availableOptions.Add(rgb3Month);
                rgb3Month.Enabled = true;
            }
            else
            {
                rgb3Month.Enabled = false;
            }

            return availableOptions;
        }

        private void ApplyFilter()
        {
            string custom = string.Empty;

            // LessThan is the default and is swapped for NoFilter below when no button is checked.
            _filter.FilterOperator = FilterOperator.LessThan;

            if (rgb7Days.Checked)
            {
                _filter.Value = DateTime.UtcNow.Date.AddDays(7);
                custom = "< 7 days";
            }
            else if (rgb14Days.Checked)
            {
                _filter.Value = DateTime.UtcNow.Date.AddDays(14);
                custom = "< 14 days";
            }
            else if (rgb1Month.Checked)
            {
                _filter.Value = DateTime.UtcNow.Date.AddMonths(1);
                custom = "< 1 month";
            }
            else if (rgb3Month.Checked)
            {
                _filter.Value = DateTime.UtcNow.Date.AddMonths(3);
                custom = "< 3 months";
            }
            else
                _filter.FilterOperator = FilterOperator.NoFilter;

            // The Tag keeps the enum selection so SetFilters can restore the same window; the
            // cutoff date is rebuilt from today's date.
            _filter.Tag = ExpiryFilterSelection;

            // The count is 1 while a window is applied and 0 otherwise. The text label travels
            // with the event.
            FilterChanged?.Invoke(this, new FilterWidgetValueChangedEventArgs(new List<FilterBy> { _filter }, _filter.FilterOperator == FilterOperator.NoFilter ? 0 : 1, custom));
        }

        public Dictionary<string, FilterBy> GetFilters()
        {
            return new Dictionary<string, FilterBy> { [Name] = _filter };
        }

        public void SetFilters(Dictionary<string, FilterBy> filters)
        {
            foreach (KeyValuePair<string, FilterBy> kvp in filters)
            {
                // This parses as (kvp.Key == Name) == false, so it skips entries for other
                // controls.
                if (kvp.Key == Name == false)
                    continue;

                if (IFilterHelper.TryGetEnumValue(kvp.Value.Tag, out ExpiryFilterSelection selection) == false)
                    continue;

                ExpiryFilterSelection = selection;
            }

            // SetupUI runs even when nothing matched, which reapplies the current selection and
            // raises FilterChanged.
            SetupUI();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The buttons are added in reverse order so that, with Dock set to Top, "&lt; 7 days" sits
        /// at the top and "&lt; 3 months" at the bottom.
        /// </summary>
        private void InitializeComponent()
        {
            rgb7Days = new swRadioButton();
            rgb14Days = new swRadioButton();
            rgb1Month = new swRadioButton();
            rgb3Month = new swRadioButton();
            SuspendLayout();
            // 
            // rgb7Days
            // 
            rgb7Days.Appearance = Appearance.Button;
            rgb7Days.ButtonStyle = swRadioButton.RadioButtonStyle.Standard;
            rgb7Days.Dock = DockStyle.Top;
            rgb7Days.FontBold = false;
            rgb7Days.FontSize = 9F;
            rgb7Days.Location = new Point(0, 0);
            rgb7Days.MinimumSize = new Size(0, 21);
            rgb7Days.Name = "rgb7Days";
            rgb7Days.OverrideTheme = false;
            rgb7Days.Size = new Size(121, 24);
            rgb7Days.TabIndex = 0;
            rgb7Days.TabStop = true;
            rgb7Days.Text = "< 7 days";
            rgb7Days.UseVisualStyleBackColor = true;
            rgb7Days.CheckedChanged += swRadioButton_CheckedChanged;
            // 
            // rgb14Days
            // 
            rgb14Days.Appearance = Appearance.Button;
            rgb14Days.ButtonStyle = swRadioButton.RadioButtonStyle.Standard;
            rgb14Days.Dock = DockStyle.Top;
            rgb14Days.FontBold = false;
            rgb14Days.FontSize = 9F;
            rgb14Days.Location = new Point(0, 24);
            rgb14Days.MinimumSize = new Size(0, 21);
            rgb14Days.Name = "rgb14Days";
            rgb14Days.OverrideTheme = false;
            rgb14Days.Size = new Size(121, 25);
            rgb14Days.TabIndex = 1;
            rgb14Days.TabStop = true;
            rgb14Days.Text = "< 14 days";
            rgb14Days.UseVisualStyleBackColor = true;
            rgb14Days.CheckedChanged += swRadioButton_CheckedChanged;
            // 
            // rgb1Month
            // 
            rgb1Month.Appearance = Appearance.Button;
            rgb1Month.ButtonStyle = swRadioButton.RadioButtonStyle.Standard;
            rgb1Month.Dock = DockStyle.Top;
            rgb1Month.FontBold = false;
            rgb1Month.FontSize = 9F;
            rgb1Month.Location = new Point(0, 49);
            rgb1Month.MinimumSize = new Size(0, 21);
            rgb1Month.Name = "rgb1Month";
            rgb1Month.OverrideTheme = false;
            rgb1Month.Size = new Size(121, 25);
            rgb1Month.TabIndex = 2;
            rgb1Month.TabStop = true;
            rgb1Month.Text = "< 1 month";
            rgb1Month.UseVisualStyleBackColor = true;
            rgb1Month.CheckedChanged += swRadioButton_CheckedChanged;
            // 
            // rgb3Month
            // 
            rgb3Month.Appearance = Appearance.Button;
            rgb3Month.ButtonStyle = swRadioButton.RadioButtonStyle.Standard;
            rgb3Month.Dock = DockStyle.Top;
            rgb3Month.FontBold = false;
            rgb3Month.FontSize = 9F;
            rgb3Month.Location = new Point(0, 74);
            rgb3Month.MinimumSize = new Size(0, 21);
            rgb3Month.Name = "rgb3Month";
            rgb3Month.OverrideTheme = false;
            rgb3Month.Size = new Size(121, 25);
            rgb3Month.TabIndex = 3;
            rgb3Month.TabStop = true;
            rgb3Month.Text = "< 3 months";
            rgb3Month.UseVisualStyleBackColor = true;
            rgb3Month.CheckedChanged += swRadioButton_CheckedChanged;
            // 
            // swFilterExpiry
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(rgb3Month);
            Controls.Add(rgb1Month);
            Controls.Add(rgb14Days);
            Controls.Add(rgb7Days);
            Name = "swFilterExpiry";
            Size = new Size(121, 98);
            ResumeLayout(false);
        }

        #endregion Private Methods

        /// <summary>
        /// Explicit IFilter members forward to the control's own Visible property and
        /// VisibleChanged event.
        /// </summary>
        bool IFilter.Visible => Visible;
        event EventHandler IFilter.VisibleChanged
        {
            add => VisibleChanged += value;
            remove => VisibleChanged -= value;
        }
    }


}
