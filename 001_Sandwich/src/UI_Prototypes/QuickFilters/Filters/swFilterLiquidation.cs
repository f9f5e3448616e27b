/*
 * Narrows rows to those whose value in one fractional column is below 0.25, 0.5 or 0.75, using
 * three toggle buttons that a second click turns off again. SetDisplayColumns must first bind the
 * shared FilterBy to the column named by LiqPercentPropName. UpdatedData then stores the rows and
 * enables only thresholds at or above the smallest value. Each click, Clear or SetFilters call
 * rewrites that one FilterBy and raises FilterChanged with it.
 */
using Sandwich;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;

namespace UI_Prototypes.QuickFilters.Filters
{
    public class swFilterLiquidation : UserControl, IFilter
    {
        private IEnumerable<object> _underlyingDataList;

        private object _checkedItem = null;

        private System.Reflection.PropertyInfo? _liqPercentPropInfo = null;

        public string LiqPercentPropName { get; set; } = null!;

        /// <summary>
        /// The one FilterBy this control edits and emits; GetFilters hands out this same instance,
        /// not a copy.
        /// </summary>
        private FilterBy _filter = new FilterBy();

        /// <summary>
        /// Set by CheckedChanged and cleared by SetupControlUI; a checked button whose flag is
        /// clear is taken as checked before the current click, so that click unchecks it.
        /// </summary>
        private bool rgb25IsChecked = false;
        private bool rgb50IsChecked = false;
        private bool rgb75IsChecked = false;

        private IContainer components = null;
        private swRadioButton rgb25;
        private swRadioButton rgb50;
        private swRadioButton rgb75;

        public swFilterLiquidation()
        {
            InitializeComponent();
        }

        public event EventHandler<FilterWidgetValueChangedEventArgs>? FilterChanged;

        /// <summary>
        /// Reports NoFilter with a count of 0 and no label; the column and last value stay on
        /// _filter.
        /// </summary>
        public void Clear()
        {
            rgb25.Checked = false;
            rgb50.Checked = false;
            rgb75.Checked = false;
            rgb25IsChecked = false;
            rgb50IsChecked = false;
            rgb75IsChecked = false;
            _filter.FilterOperator = FilterOperator.NoFilter;

            FilterChanged?.Invoke(this, new FilterWidgetValueChangedEventArgs(new List<FilterBy>() { _filter }, 0));
        }

        /// <summary>
        /// Re-enters itself on the UI thread through Invoke and awaits the task it returns. Null or
        /// empty data disables the whole control; checked buttons are not changed here.
        /// </summary>
        public async Task UpdatedData(IEnumerable<object> data)
        {
            if (this.InvokeRequired)
            {
                await this.Invoke<Task>(async () => await UpdatedData(data));
                return;
            }

            _underlyingDataList = data;

            if (data != null && data.Count() > 0)
            {
                Enabled = true;
                GetAvailableOptions();
            }
            else
            {
                Enabled = false;
            }
        }

        /// <summary>
        /// SingleOrDefault throws if two columns bind a property of this name; with no match
        /// _filter keeps its previous column.
        /// </summary>
        public void SetDisplayColumns(IEnumerable<DisplayColumn> displayColumns)
        {
            var displayPropDescriptor = displayColumns.SingleOrDefault(x => x.DataBoundProperty.Name == LiqPercentPropName);

            if (displayPropDescriptor != null)
            {
                this._liqPercentPropInfo = displayPropDescriptor.DataBoundProperty;
                _filter.FilterByColumn = displayPropDescriptor;
            }
        }

        private void swRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (sender == rgb25)
            {
                rgb25IsChecked = rgb25.Checked;
            }
            if (sender == rgb50)
            {
                rgb50IsChecked = rgb50.Checked;
            }
            if (sender == rgb75)
            {
                rgb75IsChecked = rgb75.Checked;
            }
        }

        /// <summary>
        /// If no data has arrived yet, or the current data leaves this threshold disabled, all
        /// flags are cleared, the clicked button is unchecked and ApplyFilter reports the result.
        /// </summary>
        private void swRadioButton_Click(object sender, EventArgs e)
        {
            _checkedItem = null;

            if (_underlyingDataList == null || !GetAvailableOptions().Contains(sender))
            {
                rgb25IsChecked = false;
                rgb50IsChecked = false;
                rgb75IsChecked = false;
                (sender as RadioButton).Checked = false;

                ApplyFilter(); return;
            }

            SetupControlUI(sender);
        }

        /// <summary>
        /// Example: clicking an unchecked 50 button sets its flag, so the else branch keeps it
        /// checked and clears the flag. Clicking it again finds it checked with a clear flag and
        /// unchecks it, and ApplyFilter reports NoFilter.
        /// </summary>
        private void SetupControlUI(object sender)
        {
            if (sender == rgb25)
            {
                if (rgb25.Checked && !rgb25IsChecked)
                {
                    rgb25.Checked = false;
                }
                else
                {
                    _checkedItem = rgb25;
                    rgb25.Checked = true;
                    // Cleared after setting Checked, since that assignment can raise
                    // CheckedChanged and set the flag back to true.
                    rgb25IsChecked = false;
                }
            }
            if (sender == rgb50)
            {
                if (rgb50.Checked && !rgb50IsChecked)
                {
                    rgb50.Checked = false;
                }
                else
                {
                    _checkedItem = rgb50;
                    rgb50.Checked = true;
                    rgb50IsChecked = false;
                }
            }
            if (sender == rgb75)
            {
                if (rgb75.Checked && !rgb75IsChecked)
                {
                    rgb75.Checked = false;
                }
                else
                {
                    _checkedItem = rgb75;
                    rgb75.Checked = true;
                    rgb75IsChecked = false;
                }
            }

            ApplyFilter();
        }

        /// <summary>
        /// Enables and returns the buttons whose threshold is at or above the smallest column
        /// value, and disables the rest; it reads through _filter.FilterByColumn, so
        /// SetDisplayColumns must run first.
        /// </summary>
        private IEnumerable<RadioButton> GetAvailableOptions()
        {
            // Values are fractions, as the filter thresholds are. Rows whose value is null count as
            // 1 (100%), so they never enable a threshold. The value must box a decimal for the cast
            // to succeed. Example: a smallest value of 0.4 enables 50 and 75 and disables 25.
            decimal minValue = (decimal)_underlyingDataList.Min(x => _filter.FilterByColumn.DataBoundProperty.GetValue(x) ?? 1m);

            HashSet<RadioButton> buttons = new HashSet<RadioButton>();
            // Show options
            if (minValue <= 0.25m)
            {
                buttons.Add(rgb25);
                rgb25.Enabled = true;
            }
            else
            {
                rgb25.Enabled = false;

            }
            if (minValue <= 0.5m)
            {
                buttons.Add(rgb50);
                rgb50.Enabled = true;
            }
            else
            {
                rgb50.Enabled = false;
            }
            if (minValue <= 0.75m)
            {
                buttons.Add(rgb75);
                rgb75.Enabled = true;
            }
            else
            {
                rgb75.Enabled = false;
            }

            return buttons;
        }

        /// <summary>
        /// The first checked button in the order 25, 50, 75 sets LessThan with its fraction and
        /// label; with none checked the operator is NoFilter and the active count sent is 0 instead
        /// of 1.
        /// </summary>
        private void ApplyFilter()
        {
            string filterValue = string.Empty;
            _filter.FilterOperator = FilterOperator.LessThan;

            if (rgb25.Checked)
            {
                _filter.Value = 0.25m;
                filterValue = "< 25%";
            }
            else if (rgb50.Checked)
            {
                _filter.Value = 0.5m;
                filterValue = "< 50%";
            }
            else if (rgb75.Checked)
            {
                _filter.Value = 0.75m;
                filterValue = "< 75%";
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
        /// Only an entry keyed by this control's Name, with an operator other than NoFilter and a
        /// value of exactly 0.25, 0.5 or 0.75, checks a button. The preset flag forces
        /// SetupControlUI into its keep-checked branch, which also raises FilterChanged. Anything
        /// else leaves the current state untouched.
        /// </summary>
        public void SetFilters(Dictionary<string, FilterBy> filters)
        {
            foreach (KeyValuePair<string, FilterBy> pair in filters)
            {
                if (pair.Key == this.Name)
                {
                    if (IFilterHelper.TryGetDecimal(pair.Value?.Value, out decimal? filterValue))
                    {
                        if (pair.Value?.FilterOperator != FilterOperator.NoFilter)
                        {
                            if (filterValue == 0.25m)
                            {
                                rgb25IsChecked = true;
                                SetupControlUI(rgb25);
                                return;
                            }
                            else if (filterValue == 0.5m)
                            {
                                rgb50IsChecked = true;
                                SetupControlUI(rgb50);
                                return;
                            }
                            else if (filterValue == 0.75m)
                            {
                                rgb75IsChecked = true;
                                SetupControlUI(rgb75);
                                return;
                            }
                        }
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

        /// <summary>
        /// Buttons are added to Controls in reverse, so with Dock Top the 25% button ends up at the
        /// top.
        /// </summary>
        private void InitializeComponent()
        {
            rgb25 = new swRadioButton();
            rgb50 = new swRadioButton();
            rgb75 = new swRadioButton();
            SuspendLayout();
            // 
            // rgb25
            // 
            rgb25.Appearance = Appearance.Button;
            rgb25.ButtonStyle = swRadioButton.RadioButtonStyle.Standard;
            rgb25.Dock = DockStyle.Top;
            rgb25.FontBold = false;
            rgb25.FontSize = 9F;
            rgb25.Location = new Point(0, 0);
            rgb25.MinimumSize = new Size(0, 21);
            rgb25.Name = "rgb25";
            rgb25.OverrideTheme = false;
            rgb25.Size = new Size(121, 24);
            rgb25.TabIndex = 0;
            rgb25.TabStop = true;
            rgb25.Text = "< 25%";
            rgb25.UseVisualStyleBackColor = true;
            rgb25.CheckedChanged += swRadioButton_CheckedChanged;
            rgb25.Click += swRadioButton_Click;
            // 
            // rgb50
            // 
            rgb50.Appearance = Appearance.Button;
            rgb50.ButtonStyle = swRadioButton.RadioButtonStyle.Standard;
            rgb50.Dock = DockStyle.Top;
            rgb50.FontBold = false;
            rgb50.FontSize = 9F;
            rgb50.Location = new Point(0, 24);
            rgb50.MinimumSize = new Size(0, 21);
            rgb50.Name = "rgb50";
            rgb50.OverrideTheme = false;
            rgb50.Size = new Size(121, 25);
            rgb50.TabIndex = 1;
            rgb50.TabStop = true;
            rgb50.Text = "< 50%";
            rgb50.UseVisualStyleBackColor = true;
            rgb50.CheckedChanged += swRadioButton_CheckedChanged;
            rgb50.Click += swRadioButton_Click;
            // 
            // rgb75
            // 
            rgb75.Appearance = Appearance.Button;
            rgb75.ButtonStyle = swRadioButton.RadioButtonStyle.Standard;
            rgb75.Dock = DockStyle.Top;
            rgb75.FontBold = false;
            rgb75.FontSize = 9F;
            rgb75.Location = new Point(0, 49);
            rgb75.MinimumSize = new Size(0, 21);
            rgb75.Name = "rgb75";
            rgb75.OverrideTheme = false;
            rgb75.Size = new Size(121, 25);
            rgb75.TabIndex = 2;
            rgb75.TabStop = true;
            rgb75.Text = "< 75%";
            rgb75.UseVisualStyleBackColor = true;
            rgb75.CheckedChanged += swRadioButton_CheckedChanged;
            rgb75.Click += swRadioButton_Click;
            // 
            // swFilterLiquidation
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(rgb75);
            Controls.Add(rgb50);
            Controls.Add(rgb25);
            Name = "swFilterLiquidation";
            Size = new Size(121, 76);
            ResumeLayout(false);
        }
    }
}
