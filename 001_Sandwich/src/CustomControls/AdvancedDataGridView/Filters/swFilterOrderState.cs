/*
 * Lists the distinct OrderState values found in the grid's rows as checkboxes and turns the ticked
 * ones into an "In" filter. SetDisplayColumns has to run first, because it stores the property
 * that UpdatedData reads from every row to build the choices. The check list's FilterListChanged
 * handler copies the selection into the shared _filter and raises FilterChanged. GetFilters and
 * SetFilters exchange that filter keyed by the control's Name.
 */
using Sandwich.PortfolioManager.Forms;
using Sandwich.ServiceProviders;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using UI_Prototypes;

/// <summary>
/// Filter widget...shows OrderStates as a list of checkboxes to select them individually
/// </summary>
namespace Sandwich.CustomControls.AdvancedDataGridView.Filters
{
    public class swFilterOrderState : UserControl, IFilter
    {
        /// <summary>
        /// Set only by SetDisplayColumns; UpdatedData calls GetValue on it for every row.
        /// </summary>
        private PropertyInfo _dataPropertyInfo;
        private IContainer components = null;
        private swGroupedCheckListBox swGroupedCheckListBox1;
        private swLabel lblNoData;
        FilterBy _filter = new FilterBy();

        public swFilterOrderState()
        {
            InitializeComponent();

            _filter.FilterOperator = FilterOperator.In;
            _filter.Value = new List<object>(); // string select list
        }

        public event EventHandler<FilterWidgetValueChangedEventArgs> FilterChanged;

        public void Clear()
        {
            swGroupedCheckListBox1.Clear();
        }

        public void SetDisplayColumns(IEnumerable<DisplayColumn> displayColumns)
        {
            // Matches by comparing PropertyInfo with DisplayOrder's OrderState property, so the
            // column must be bound to exactly that property; more than one match makes
            // SingleOrDefault throw.
            var currencyColumn = displayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.OrderState)));
            if (currencyColumn != null)
            {
                _dataPropertyInfo = currencyColumn.DataBoundProperty;
                _filter.FilterByColumn = currencyColumn;
            }
        }

        public async Task UpdatedData(IEnumerable<object> data)
        {
            // Rows are sorted by their own ToString, not by state, so each choice appears where
            // its first row falls in that sort.
            var orderedList = data.OrderBy(x => x.ToString());

            // create a dictionary of symbols
            Dictionary<string, List<object>> filters = new Dictionary<string, List<object>>();
            // All states go into one category with an empty name, and the Contains check keeps
            // each state string once; rows with Open, Filled, Open give [Open, Filled].
            filters[""] = new List<object>();
            foreach (var item in orderedList)
            {
                string value = _dataPropertyInfo.GetValue(item).ToString();
                if (!filters[""].Contains(value))
                {
                    filters[""].Add(value);
                }
            }

            Action action;
            // When called off the UI thread, the update is marshalled with Invoke; both branches
            // run the same body.
            if (InvokeRequired)
            {
                action = new Action(() => 
                { 
                    swGroupedCheckListBox1.Filters = filters;
                    // An empty result hides the check list and shows the "No data" label instead.
                    if (filters[""].Count > 0)
                    {
                        lblNoData.Visible = false;
                        swGroupedCheckListBox1.Visible = true;
                    }
                    else
                    {
                        lblNoData.Visible = true;
                        swGroupedCheckListBox1.Visible = false;
                    }
                });
                this.Invoke(action);
            }
            else
            {
                action = new Action(() =>
                {
                    swGroupedCheckListBox1.Filters = filters;
                    if (filters[""].Count > 0)
                    {
                        lblNoData.Visible = false;
                        swGroupedCheckListBox1.Visible = true;
                    }
                    else
                    {
                        lblNoData.Visible = true;
                        swGroupedCheckListBox1.Visible = false;
                    }
                });
                action.Invoke();
            }
        }

        /// <summary>
        /// Subscribed in InitializeComponent; stores the ticked strings as they are and sets no
        /// Tag.
        /// </summary>
        private void swGroupedCheckListBox1_FilterListChanged(object sender, EventArgs e)
        {
            var selectList = swGroupedCheckListBox1.FilterList;

            // Value is a List<object> from the constructor or SetFilters; anything else drops the
            // change without an event.
            if (_filter.Value is not List<object> filterSelectList)
                return; // display in query

            filterSelectList.Clear();
            filterSelectList.AddRange(selectList);

            FilterChanged?.Invoke(this, new(new() { _filter }, selectList.Count, ""));
        }

        public Dictionary<string, FilterBy> GetFilters()
        {
            var filters = new Dictionary<string, FilterBy>();
            filters[this.Name] = _filter;

            return filters;
        }

        public void SetFilters(Dictionary<string, FilterBy> filters)
        {
            int selectedCount = 0;
            List<object> stringList = null;
            foreach (var filter in filters)
            {
                // Keys are unique, so at most one entry matches, and its Value must be a list of
                // strings.
                if (filter.Key == Name && 
                    IFilterHelper.TryGetObjectList<string>(filter.Value?.Value, out stringList))
                {
                    selectedCount = stringList.Count;
                }
            }

            if (stringList != null)
            {
                _filter.Value = stringList;
                // Adds only states that are not already ticked, then empties Filters; the next
                // UpdatedData assigns Filters again and brings the boxes back.
                swGroupedCheckListBox1.FilterList.AddRange(stringList.Except(swGroupedCheckListBox1.FilterList));
                swGroupedCheckListBox1.Filters = new();
                FilterChanged?.Invoke(this, new(new() { _filter }, selectedCount, ""));
            }
        }

        #region Component Auto generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.swGroupedCheckListBox1 = new UI_Prototypes.swGroupedCheckListBox();
            this.lblNoData = new Sandwich.CustomControls.swLabel();
            this.SuspendLayout();
            // 
            // swGroupedCheckListBox1
            // 
            this.swGroupedCheckListBox1.AutoScroll = true;
            this.swGroupedCheckListBox1.CategoryItemHeight = 25;
            this.swGroupedCheckListBox1.CollapseSingleItemCategories = true;
            this.swGroupedCheckListBox1.Dock = DockStyle.Fill;
            this.swGroupedCheckListBox1.ExpandSingleCategory = true;
            this.swGroupedCheckListBox1.HideSeparaterLineForLastItem = true;
            this.swGroupedCheckListBox1.IndentSubItems = true;
            this.swGroupedCheckListBox1.LineLeftPadding = 0;
            this.swGroupedCheckListBox1.LineRightPadding = 0;
            this.swGroupedCheckListBox1.Location = new Point(0, 0);
            this.swGroupedCheckListBox1.MoveCheckedItemsToTop = true;
            this.swGroupedCheckListBox1.Name = "swGroupedCheckListBox1";
            this.swGroupedCheckListBox1.ShowSeparatorLine = true;
            this.swGroupedCheckListBox1.Size = new Size(150, 150);
            this.swGroupedCheckListBox1.SubItemHeight = 25;
            this.swGroupedCheckListBox1.SubItemIndent = 15;
            this.swGroupedCheckListBox1.TabIndex = 0;
            this.swGroupedCheckListBox1.FilterListChanged += this.swGroupedCheckListBox1_FilterListChanged;
            // 
            // lblNoData
            // 
            this.lblNoData.Dock = DockStyle.Fill;
            this.lblNoData.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblNoData.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblNoData.Location = new Point(0, 0);
            this.lblNoData.Name = "lblNoData";
            this.lblNoData.Size = new Size(150, 150);
            this.lblNoData.TabIndex = 2;
            this.lblNoData.Text = "No data";
            this.lblNoData.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // swFilterOrderState
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(lblNoData);
            this.Controls.Add(swGroupedCheckListBox1);
            this.Name = "swFilterOrderState";
            this.ResumeLayout(false);
        }

        #endregion

        #region Interface Implementation

        /// <summary>
        /// Gives IFilter callers read-only access to the control's own Visible.
        /// </summary>
        bool IFilter.Visible { get => base.Visible; }

        /// <summary>
        /// Subscriptions are forwarded to the control's VisibleChanged, so the same handlers fire.
        /// </summary>
        event EventHandler IFilter.VisibleChanged
        {
            add
            {
                this.VisibleChanged += value;
            }

            remove
            {
                this.VisibleChanged -= value;
            }
        }

        #endregion
    }
}
