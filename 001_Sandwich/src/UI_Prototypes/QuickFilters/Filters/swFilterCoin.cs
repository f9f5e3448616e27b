/*
 * Shows coin names from the grid's rows as a grouped checklist and turns the checked entries into
 * a single "In" filter on one column. UpdatedData rebuilds the groups on each call. It puts the
 * already-checked items in first, then the rows ordered by the sort column. Alts beyond the fifth
 * are folded into one "Other Alts" entry, and every NFT is shown as one "NFTs" entry. The hidden
 * names behind those two entries are kept in _alts and _nfts so that
 * ucCheckBoxList_FilterListChanged can expand them back into real names. SetDisplayColumns must
 * run before UpdatedData, because it supplies the property accessors that UpdatedData reads.
 */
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
    public class swFilterCoin : UserControl, IFilter
    {
        #region Public Properties

        /// <summary>
        /// While this stays null, SetDisplayColumns finds no matching column, so UpdatedData
        /// classifies each name through ClassificationHelper instead of reading a category column.
        /// </summary>
        public string CategoryPropertyName { get; set; } = null;
        public string DataPropertyName { get; set; }
        public string SortPropertyName { get; set; }

        #endregion Public Properties

        #region Public Events

        public event EventHandler<FilterWidgetValueChangedEventArgs> FilterChanged;

        #endregion Public Events

        #region Private Fields

        private PropertyInfo _categoryPropertyInfo = null;
        private PropertyInfo _dataPropertyInfo;
        /// <summary>
        /// This is the one FilterBy handed out through FilterChanged and GetFilters. The change
        /// handler only updates it while its Value is a List&lt;object&gt;.
        /// </summary>
        private FilterBy _filter = new FilterBy();
        private PropertyInfo _sortPropertyInfo;
        private IContainer components;
        private swGroupedCheckListBox ucCheckBoxList;
        private swLabel lblNoCoin;

        #endregion Private Fields

        #region Public Constructors

        public swFilterCoin()
        {
            InitializeComponent();

            _filter.FilterOperator = FilterOperator.In;
            _filter.Value = new List<object>();
        }

        #endregion Public Constructors

        #region Private Fields

        /// <summary>
        /// Caps the distinct Alts entries at this count before further alts are merged into the
        /// _otherAltsDisplayName entry.
        /// </summary>
        private int _maxAltsToDisplay = 5;
        private string _otherAltsDisplayName = "Other Alts";
        /// <summary>
        /// Real names hidden behind "Other Alts" and "NFTs" in the last build. The change handler
        /// reads them to expand those display entries.
        /// </summary>
        private List<string> _alts = new List<string>();

        private string _nftDisplayName = "NFTs";
        private List<string> _nfts = new List<string>();
        private SortedDictionary<string, List<object>> _exchangeAccountNames = new SortedDictionary<string, List<object>>();

        #endregion Private Fields

        #region Public Methods

        public void Clear()
        {
            ucCheckBoxList.Clear();
        }

        public async Task UpdatedData(IEnumerable<object> data)
        {
            try
            {
                // Both lists are rebuilt from scratch on every update so they match the groups
                // about to be shown.
                _nfts.Clear();
                _alts.Clear();

                // All six groups exist before any item is read, so every later ContainsKey check
                // on these names succeeds and only other category strings create new groups.
                var filters = new Dictionary<string, List<object>>();
                filters.Add("BTC", new List<object>());
                filters.Add("ETH", new List<object>());
                filters.Add("Stable", new List<object>());
                filters.Add("Alts", new List<object>());
                filters.Add("Fiat", new List<object>());
                filters.Add("NFT", new List<object>());

                // Null data returns before anything reaches the UI, so the checklist keeps its
                // previous groups.
                if (data == null)
                    return;

                // need to ensure anything user filtered for prevails
                foreach (string item in ucCheckBoxList.FilterList.Cast<string>())
                {
                    string category = string.Empty;
                    string name = item;

                    // Checked items are always classified through the helper, even when a category
                    // column is configured.
                    category = Sandwich.ServiceProviders.WinFormsServiceProvider.ClassificationHelper.GetCoinClassification(item).ToString();

                    if (category == "NFT")
                    {
                        _nfts.Add(item);
                        name = _nftDisplayName;
                    }


                    if (string.IsNullOrWhiteSpace(category) || string.IsNullOrWhiteSpace(name))
                        return;

                    if (!filters.ContainsKey(category))
                    {
                        filters[category] = new List<object>() { name };
                        continue;
                    }
                    else
                    {
                        if (category == "Alts")
                        {
                            // Example: once Alts holds A, B, C, D and E, a new name F goes into
                            // _alts and becomes "Other Alts", which is added once as a sixth
                            // entry. Every later new alt folds into that same entry.
                            if (!filters[category].Contains(name) && filters[category].Count >= _maxAltsToDisplay)
                            {
                                _alts.Add(name);
                                name = _otherAltsDisplayName;
                            }
                        }

                        if (!filters[category].Contains(name))
                        {
                            filters[category].Add(name);
                        }
                    }
                }

                // then work through data
                foreach (object item in data.OrderByDescending(x => _sortPropertyInfo.GetValue(x)))
                {
                    string category = string.Empty;

                    string name = _dataPropertyInfo.GetValue(item)?.ToString();
                    if (name == null)
                        continue;

                    if (_categoryPropertyInfo != null)
                    {
                        category = _categoryPropertyInfo.GetValue(item)?.ToString();
                    }
                    else
                    {
                        category = Sandwich.ServiceProviders.WinFormsServiceProvider.ClassificationHelper.GetCoinClassification(name).ToString();
                    }

                    if (category == "NFT")
                    {
                        _nfts.Add(name);
                        name = _nftDisplayName;
                    }

                    if (string.IsNullOrWhiteSpace(category) || string.IsNullOrWhiteSpace(name))
                        continue;

                    if (!filters.ContainsKey(category))
                    {
                        filters[category] = new List<object>() { name };
                        continue;
                    }
                    else
                    {
                        if (category == "Alts")
                        {
                            if (!filters[category].Contains(name) && filters[category].Count >= _maxAltsToDisplay)
                            {
                                _alts.Add(name);
                                name = _otherAltsDisplayName;
                            }
                        }

                        if (!filters[category].Contains(name))
                        {
                            filters[category].Add(name);
                        }
                    }
                }

                // The control updates are wrapped so they can be marshalled to the UI thread when
                // this runs on another thread.
                Action d = () =>
                {
                    ucCheckBoxList.Filters = filters;
                    if (filters.Count > 0)
                    {
                        lblNoCoin.Visible = false;
                        ucCheckBoxList.Visible = true;
                    }
                    else
                    {
                        lblNoCoin.Visible = true;
                        ucCheckBoxList.Visible = false;
                    }
                };

                if (InvokeRequired)
                {
                    this.Invoke(d);
                }
                else
                    d();


            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so a failed update leaves the checklist
                // as it was.
                await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(UpdatedData));
            }
        }


        /// <summary>
        /// Rebuilds the filter value from the checked entries, expanding the two merged display
        /// entries into the real names recorded by the last UpdatedData.
        /// </summary>
        private void ucCheckBoxList_FilterListChanged(object sender, EventArgs e)
        {
            List<object> selectedFilters = ucCheckBoxList.FilterList;
            if (_filter.Value is not List<object> filterValue)
                return;

            filterValue.Clear();

            foreach (object filter in selectedFilters)
            {
                if (_nftDisplayName.Equals(filter))
                    filterValue.AddRange(_nfts);
                else if (_otherAltsDisplayName.Equals(filter))
                    filterValue.AddRange(_alts.Except(selectedFilters));
                else
                    filterValue.Add(filter);
            }

            // The count passed is the number of checked entries, not the number of expanded names.
            FilterChanged?.Invoke(this, new FilterWidgetValueChangedEventArgs(new List<FilterBy> { _filter }, selectedFilters.Count()));
        }

        /// <summary>
        /// Initialize the display columns to filter on.
        /// </summary>
        public void SetDisplayColumns(IEnumerable<DisplayColumn> displayColumns)
        {
            // SingleOrDefault throws if two columns share the property name. If no column matches,
            // the earlier accessor is kept.
            DisplayColumn sortColumn = displayColumns.SingleOrDefault(x => x.DataBoundProperty.Name == SortPropertyName);
            if (sortColumn != null)
            {
                _sortPropertyInfo = sortColumn.DataBoundProperty;
            }

            DisplayColumn categoryColumn = displayColumns.SingleOrDefault(x => x.DataBoundProperty.Name == CategoryPropertyName);
            if (categoryColumn != null)
            {
                _categoryPropertyInfo = categoryColumn.DataBoundProperty;
            }

            DisplayColumn dataColumn = displayColumns.SingleOrDefault(x => x.DataBoundProperty.Name == DataPropertyName);
            if (dataColumn != null)
            {
                this._dataPropertyInfo = dataColumn.DataBoundProperty;
                // The data column is also the column the In filter is applied to.
                this._filter.FilterByColumn = dataColumn;
            }
        }

        #endregion Public Methods

        #region Public Methods

        public Dictionary<string, FilterBy> GetFilters()
        {
            // Keyed by the control's Name, which is the key SetFilters looks for when restoring.
            return new Dictionary<string, FilterBy> { [Name] = _filter };
        }

        public void SetFilters(Dictionary<string, FilterBy> filters)
        {
            int count = 0;
            List<object> stringTags = null;
            foreach (KeyValuePair<string, FilterBy> kvp in filters)
            {
                if (kvp.Key == Name)
                {
                    // If more than one key matches, the last matching list wins.
                    if (IFilterHelper.TryGetObjectList<string>(kvp.Value?.Value, out stringTags))
                    {
                        count = stringTags.Count;
                    }
                }
            }

            if (stringTags != null)
            {
                _filter.Value = stringTags;
                // Only tags not already checked are added; existing checks are kept.
                ucCheckBoxList.FilterList.AddRange(stringTags.Except(ucCheckBoxList.FilterList));
                FilterChanged?.Invoke(this, new FilterWidgetValueChangedEventArgs(new List<FilterBy> { _filter }, count));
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

        #endregion Public Methods

        #region Private Methods

        private void InitializeComponent()
        {
            ucCheckBoxList = new swGroupedCheckListBox();
            lblNoCoin = new swLabel();
            SuspendLayout();
            // 
            // ucCheckBoxList
            // 
            ucCheckBoxList.AutoScroll = true;
            ucCheckBoxList.CategoryItemHeight = 25;
            ucCheckBoxList.CollapseSingleItemCategories = true;
            ucCheckBoxList.Dock = DockStyle.Fill;
            ucCheckBoxList.ExpandSingleCategory = true;
            ucCheckBoxList.HideSeparaterLineForLastItem = true;
            ucCheckBoxList.IndentSubItems = true;
            ucCheckBoxList.LineLeftPadding = 0;
            ucCheckBoxList.LineRightPadding = 0;
            ucCheckBoxList.Location = new Point(0, 0);
            ucCheckBoxList.MoveCheckedItemsToTop = true;
            ucCheckBoxList.Name = "ucCheckBoxList";
            ucCheckBoxList.ShowSeparatorLine = false;
            ucCheckBoxList.Size = new Size(150, 150);
            ucCheckBoxList.SubItemHeight = 25;
            ucCheckBoxList.SubItemIndent = 15;
            ucCheckBoxList.TabIndex = 0;
            ucCheckBoxList.FilterListChanged += ucCheckBoxList_FilterListChanged;
            // 
            // lblNoCoin
            // 
            lblNoCoin.Dock = DockStyle.Fill;
            lblNoCoin.FontWeighting = swLabel.FontWeight.Default;
            lblNoCoin.LabelType = swLabel.Type.PlainText;
            lblNoCoin.Location = new Point(0, 0);
            lblNoCoin.Name = "lblNoCoin";
            lblNoCoin.Size = new Size(150, 150);
            lblNoCoin.TabIndex = 1;
            lblNoCoin.Text = "No Coins to Filter";
            lblNoCoin.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // swFilterCoin
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(lblNoCoin);
            Controls.Add(ucCheckBoxList);
            Name = "swFilterCoin";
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
