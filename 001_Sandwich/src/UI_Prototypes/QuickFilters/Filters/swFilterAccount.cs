using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace UI_Prototypes.QuickFilters.Filters
{
    /// <summary>
    /// Quick filter that lists the exchange accounts of the data grouped by exchange in a grouped
    /// check list and publishes the keys of the checked accounts as one In filter on the key column.
    /// </summary>
    public class swFilterAccount : UserControl, IFilter
    {
        public string ExchangeDataPropertyName { get; set; }
        public string AccountDataPropertyName { get; set; }
        public string KeyDataPropertyName { get; set; }

        public event EventHandler<FilterWidgetValueChangedEventArgs> FilterChanged;

        private PropertyInfo _exchangePropertyInfo;
        private PropertyInfo _accountPropertyInfo;
        private PropertyInfo _keyPropertyInfo;
        private FilterBy _filter = new FilterBy();
        private List<string> _restoredKeys = new List<string>();
        private swGroupedCheckListBox ucCheckBoxList;
        private swLabel lblNoAccount;

        public swFilterAccount()
        {
            InitializeComponent();
            _filter.FilterOperator = FilterOperator.In;
            _filter.Value = new List<object>();
        }

        public void Clear()
        {
            ucCheckBoxList.Clear();
        }

        public void SetDisplayColumns(IEnumerable<DisplayColumn> displayColumns)
        {
            _exchangePropertyInfo = displayColumns.SingleOrDefault(x => x.DataBoundProperty.Name == ExchangeDataPropertyName)?.DataBoundProperty;
            _accountPropertyInfo = displayColumns.SingleOrDefault(x => x.DataBoundProperty.Name == AccountDataPropertyName)?.DataBoundProperty;
            DisplayColumn keyColumn = displayColumns.SingleOrDefault(x => x.DataBoundProperty.Name == KeyDataPropertyName);
            if (keyColumn != null)
            {
                _keyPropertyInfo = keyColumn.DataBoundProperty;
                _filter.FilterByColumn = keyColumn;
            }
        }

        public async Task UpdatedData(IEnumerable<object> data)
        {
            try
            {
                if (data == null || _keyPropertyInfo == null)
                    return;

                // Accounts already checked stay listed even when no row of the data has them.
                var filters = new SortedDictionary<string, List<object>>();
                foreach (ExchangeAccount account in ucCheckBoxList.FilterList.OfType<ExchangeAccount>())
                    AddAccount(filters, account);
                foreach (object item in data)
                {
                    var account = new ExchangeAccount
                    {
                        ExchangeName = _exchangePropertyInfo?.GetValue(item)?.ToString() ?? "",
                        AccountName = _accountPropertyInfo?.GetValue(item)?.ToString() ?? "",
                        Key = _keyPropertyInfo.GetValue(item)?.ToString() ?? "",
                    };
                    if (account.Key != "")
                        AddAccount(filters, account);
                }

                Action d = () =>
                {
                    // Keys restored by SetFilters are checked once their accounts are known.
                    var restored = filters.Values.SelectMany(x => x).OfType<ExchangeAccount>().Where(x => _restoredKeys.Contains(x.Key)).ToList();
                    if (restored.Count > 0)
                    {
                        _restoredKeys.Clear();
                        ucCheckBoxList.FilterList.AddRange(restored.Except(ucCheckBoxList.FilterList));
                    }
                    ucCheckBoxList.Filters = filters.ToDictionary(x => x.Key, x => x.Value);
                    lblNoAccount.Visible = filters.Count == 0;
                    ucCheckBoxList.Visible = filters.Count > 0;
                };
                if (InvokeRequired)
                    Invoke(d);
                else
                    d();
            }
            catch (Exception ex)
            {
                await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(UpdatedData));
            }
        }

        private static void AddAccount(SortedDictionary<string, List<object>> filters, ExchangeAccount account)
        {
            if (!filters.TryGetValue(account.ExchangeName, out List<object> accounts))
                filters[account.ExchangeName] = accounts = new List<object>();
            if (!accounts.Contains(account))
                accounts.Add(account);
        }

        private void ucCheckBoxList_FilterListChanged(object sender, EventArgs e)
        {
            List<object> selected = ucCheckBoxList.FilterList;
            if (_filter.Value is not List<object> filterValue)
                return;
            filterValue.Clear();
            filterValue.AddRange(selected.OfType<ExchangeAccount>().Select(x => (object)x.Key).Distinct());
            FilterChanged?.Invoke(this, new FilterWidgetValueChangedEventArgs(new List<FilterBy> { _filter }, selected.Count));
        }

        public Dictionary<string, FilterBy> GetFilters()
        {
            return new Dictionary<string, FilterBy> { [Name] = _filter };
        }

        public void SetFilters(Dictionary<string, FilterBy> filters)
        {
            if (filters.TryGetValue(Name, out FilterBy filter) && IFilterHelper.TryGetObjectList<string>(filter?.Value, out List<object> keys))
            {
                _filter.Value = keys;
                _restoredKeys = keys.Select(x => x.ToString()).ToList();
                FilterChanged?.Invoke(this, new FilterWidgetValueChangedEventArgs(new List<FilterBy> { _filter }, keys.Count));
            }
        }

        private void InitializeComponent()
        {
            ucCheckBoxList = new swGroupedCheckListBox();
            lblNoAccount = new swLabel();
            SuspendLayout();
            ucCheckBoxList.AutoScroll = true;
            ucCheckBoxList.CategoryItemHeight = 25;
            ucCheckBoxList.CollapseSingleItemCategories = true;
            ucCheckBoxList.Dock = DockStyle.Fill;
            ucCheckBoxList.ExpandSingleCategory = true;
            ucCheckBoxList.HideSeparaterLineForLastItem = true;
            ucCheckBoxList.IndentSubItems = true;
            ucCheckBoxList.MoveCheckedItemsToTop = true;
            ucCheckBoxList.Name = "ucCheckBoxList";
            ucCheckBoxList.ShowSeparatorLine = false;
            ucCheckBoxList.SubItemHeight = 25;
            ucCheckBoxList.SubItemIndent = 15;
            ucCheckBoxList.FilterListChanged += ucCheckBoxList_FilterListChanged;
            lblNoAccount.Dock = DockStyle.Fill;
            lblNoAccount.FontWeighting = swLabel.FontWeight.Default;
            lblNoAccount.LabelType = swLabel.Type.PlainText;
            lblNoAccount.Name = "lblNoAccount";
            lblNoAccount.Text = "No Accounts to Filter";
            lblNoAccount.TextAlign = ContentAlignment.MiddleCenter;
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(lblNoAccount);
            Controls.Add(ucCheckBoxList);
            Name = "swFilterAccount";
            ResumeLayout(false);
        }

        bool IFilter.Visible => Visible;
        event EventHandler IFilter.VisibleChanged
        {
            add => VisibleChanged += value;
            remove => VisibleChanged -= value;
        }
    }
}
