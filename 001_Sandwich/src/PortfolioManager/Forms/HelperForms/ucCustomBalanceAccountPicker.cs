using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms.HelperForms
{
    /// <summary>
    /// Row of account tabs of the custom balance form, one per item of DataSource. SelectedValue
    /// is the selected item; setting it to a display name selects the item of that name.
    /// </summary>
    public class ucCustomBalanceAccountPicker : UserControl
    {
        private readonly FlowLayoutPanel flpAccounts = new FlowLayoutPanel();
        private IEnumerable<object> _dataSource = Enumerable.Empty<object>();
        private object _selectedValue;

        public event EventHandler SelectedIndexChanged;

        public ucCustomBalanceAccountPicker()
        {
            flpAccounts.Dock = DockStyle.Fill;
            flpAccounts.WrapContents = false;
            flpAccounts.AutoScroll = true;
            Controls.Add(flpAccounts);
        }

        public IEnumerable<object> DataSource
        {
            get => _dataSource;
            set
            {
                _dataSource = value ?? Enumerable.Empty<object>();
                flpAccounts.Controls.Clear();
                foreach (var item in _dataSource)
                {
                    var rbtn = new RadioButton
                    {
                        Appearance = Appearance.Button,
                        AutoSize = true,
                        FlatStyle = FlatStyle.Flat,
                        Text = item.ToString(),
                        Tag = item,
                    };
                    rbtn.FlatAppearance.BorderSize = 0;
                    rbtn.CheckedChanged += rbtn_CheckedChanged;
                    flpAccounts.Controls.Add(rbtn);
                }

                ApplyHeaderPanelTheme();
            }
        }

        public object SelectedValue
        {
            get => _selectedValue;
            set
            {
                var rbtn = flpAccounts.Controls.OfType<RadioButton>()
                    .FirstOrDefault(x => x.Tag == value || (value is string name && x.Text == name));
                if (rbtn == null)
                {
                    foreach (var other in flpAccounts.Controls.OfType<RadioButton>())
                    {
                        other.Checked = false;
                    }

                    SetSelectedValue(null);
                    return;
                }

                rbtn.Checked = true;
            }
        }

        private void rbtn_CheckedChanged(object sender, EventArgs e)
        {
            if (sender is RadioButton rbtn && rbtn.Checked)
            {
                SetSelectedValue(rbtn.Tag);
            }

            ApplyHeaderPanelTheme();
        }

        private void SetSelectedValue(object value)
        {
            if (Equals(_selectedValue, value)) { return; }
            _selectedValue = value;
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        public void ApplyHeaderPanelTheme()
        {
            BackColor = ThemeColors.HP_BackColor;
            foreach (var rbtn in flpAccounts.Controls.OfType<RadioButton>())
            {
                rbtn.ForeColor = rbtn.Checked ? ThemeColors.HP_BackColor : ThemeColors.HP_ForeColor;
                rbtn.BackColor = rbtn.Checked ? ThemeColors.HP_ForeColor : ThemeColors.HP_BackColor;
            }
        }
    }
}
