/*
 * Filters rows by the sign of a quantity column. The Long toggle sets GreaterThan 0, the Short
 * toggle sets LessThan 0, and clicking the checked toggle again removes the filter.
 * SetDisplayColumns binds the shared FilterBy to the column named by QuantityExchangePropName and
 * fixes its value at 0. Each click, Clear or SetFilters call then rewrites only the operator and
 * raises FilterChanged.
 */
using System.ComponentModel;
using System.Drawing;
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using MITEVEX.Models.EngineModels;

namespace UI_Prototypes.QuickFilters.Filters
{
    public class swFilterSide : UserControl, IFilter
    {
        private System.Reflection.PropertyInfo? _quantityExchangePropInfo = null;

        public string QuantityExchangePropName { get; set; } = null!;

        private FilterBy _filter = new FilterBy();

        private List<PositionSide> _sides = new List<PositionSide>() { PositionSide.Long, PositionSide.Short };

        /// <summary>
        /// Set by CheckedChanged and cleared by the click handler; a checked button whose flag is
        /// clear is taken as checked before the current click, so that click unchecks it.
        /// </summary>
        private bool rbLongIsChecked = false;
        private bool rbShortIsChecked = false;

        private IContainer components = null;
        private swRadioButton rbLong;
        private swRadioButton rbShort;

        public swFilterSide()
        {
            InitializeComponent();
        }

        public event EventHandler<FilterWidgetValueChangedEventArgs>? FilterChanged;

        /// <summary>
        /// Reports NoFilter with a count of 0; the flags and the 0 value are left as they are.
        /// </summary>
        public void Clear()
        {
            rbLong.Checked = false;
            rbShort.Checked = false;
            _filter.FilterOperator = FilterOperator.NoFilter;

            FilterChanged?.Invoke(this, new FilterWidgetValueChangedEventArgs(new List<FilterBy>() { _filter }, 0));
        }

        /// <summary>
        /// Ignores the data, so neither button is ever disabled by it.
        /// </summary>
        public async Task UpdatedData(IEnumerable<object> data)
        {
        }

        /// <summary>
        /// With no matching column, _filter keeps no column and no value; SingleOrDefault throws if
        /// more than one column matches.
        /// </summary>
        public void SetDisplayColumns(IEnumerable<DisplayColumn> displayColumns)
        {
            var displayPropDescriptor = displayColumns.SingleOrDefault(x => x.DataBoundProperty.Name == QuantityExchangePropName);

            if (displayPropDescriptor != null)
            {
                this._quantityExchangePropInfo = displayPropDescriptor.DataBoundProperty;
                _filter.FilterByColumn = displayPropDescriptor;
                _filter.Value = 0m;
            }
        }

        private void swRadioButton_CheckedChanged(object sender, EventArgs e)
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

        /// <summary>
        /// After the toggle step, the operator follows whichever button is checked, testing Long
        /// first. Example: clicking Long while Short is checked makes the radio group uncheck
        /// Short, and the filter becomes GreaterThan 0 with label Long and count 1.
        /// </summary>
        private void swRadioButton_Click(object sender, EventArgs e)
        {
            if (sender == rbLong)
            {
                if (rbLong.Checked && !rbLongIsChecked)
                {
                    rbLong.Checked = false;
                }
                else
                {
                    rbLong.Checked = true;
                    // Cleared after setting Checked, since that assignment can raise
                    // CheckedChanged and set the flag again.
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

            string filterValue = string.Empty;

            if (rbLong.Checked)
            {
                _filter.FilterOperator = FilterOperator.GreaterThan;
                filterValue = "Long";
            }
            else if (rbShort.Checked)
            {
                _filter.FilterOperator = FilterOperator.LessThan;
                filterValue = "Short";
            }
            else
            {
                _filter.FilterOperator = FilterOperator.NoFilter;

            }

            FilterChanged?.Invoke(this, new FilterWidgetValueChangedEventArgs(new List<FilterBy>() { _filter }, _filter.FilterOperator != FilterOperator.NoFilter ? 1 : 0, filterValue));
        }

        public Dictionary<string, FilterBy> GetFilters()
        {
            return new Dictionary<string, FilterBy>() { { Name, _filter } };
        }

        /// <summary>
        /// Reads only the operator of the entry keyed by this control's Name: GreaterThan selects
        /// Long and LessThan selects Short. The stored value is never read. The preset flag makes
        /// the click handler keep the button checked and raise FilterChanged.
        /// </summary>
        public void SetFilters(Dictionary<string, FilterBy> filters)
        {
            foreach (KeyValuePair<string, FilterBy> pair in filters)
            {
                if (pair.Key == this.Name)
                {
                    if (pair.Value.FilterOperator == FilterOperator.GreaterThan)
                    {
                        rbLongIsChecked = true;
                        swRadioButton_Click(rbLong, EventArgs.Empty);
                        return;
                    }
                    else if (pair.Value.FilterOperator == FilterOperator.LessThan)
                    {
                        rbShortIsChecked = true;
                        swRadioButton_Click(rbShort, EventArgs.Empty);
                        return;
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            rbLong = new swRadioButton();
            rbShort = new swRadioButton();
            SuspendLayout();
            // 
            // rbLong
            // 
            rbLong.Appearance = Appearance.Button;
            rbLong.ButtonStyle = swRadioButton.RadioButtonStyle.Standard;
            rbLong.Dock = DockStyle.Top;
            rbLong.FontBold = false;
            rbLong.FontSize = 9F;
            rbLong.Location = new Point(0, 0);
            rbLong.MinimumSize = new Size(0, 21);
            rbLong.Name = "rbLong";
            rbLong.OverrideTheme = false;
            rbLong.Size = new Size(121, 24);
            rbLong.TabIndex = 0;
            rbLong.TabStop = true;
            rbLong.Text = "Long";
            rbLong.UseVisualStyleBackColor = true;
            rbLong.CheckedChanged += swRadioButton_CheckedChanged;
            rbLong.Click += swRadioButton_Click;
            // 
            // rbShort
            // 
            rbShort.Appearance = Appearance.Button;
            rbShort.ButtonStyle = swRadioButton.RadioButtonStyle.Standard;
            rbShort.Dock = DockStyle.Top;
            rbShort.FontBold = false;
            rbShort.FontSize = 9F;
            rbShort.Location = new Point(0, 24);
            rbShort.MinimumSize = new Size(0, 21);
            rbShort.Name = "rbShort";
            rbShort.OverrideTheme = false;
            rbShort.Size = new Size(121, 25);
            rbShort.TabIndex = 1;
            rbShort.TabStop = true;
            rbShort.Text = "Short";
            rbShort.UseVisualStyleBackColor = true;
            rbShort.CheckedChanged += swRadioButton_CheckedChanged;
            rbShort.Click += swRadioButton_Click;
            // 
            // swFilterSide
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(rbShort);
            Controls.Add(rbLong);
            Name = "swFilterSide";
            Size = new Size(121, 49);
            ResumeLayout(false);
        }
    }
}
