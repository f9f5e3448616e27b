/*
 * Offers one checkbox for each CoinClassification except None, and turns the ticked values into an
 * "In" filter over their names. The constructor fills the grouped check list once from the enum
 * and subscribes to its FilterListChanged. Each change rewrites the shared _filter and raises
 * FilterChanged. GetFilters hands out that filter keyed by the control's Name, and SetFilters
 * reads such an entry back, so its output can restore the selection.
 */
using MITEVEX.Models.EngineModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using UI_Prototypes;

/// <summary>
/// Filter widget...For selecting rows based on what type of account they are
/// </summary>
namespace Sandwich.CustomControls.AdvancedDataGridView.Filters
{
    public class swFilterClassification : UserControl, IFilter
    {
        private IContainer components = null;
        private swGroupedCheckListBox swGroupedCheckListBox1;

        public string DataPropertyName { get; set; }

        /// <summary>
        /// One filter object shared by the change handler, GetFilters and SetFilters; Value holds
        /// the selected names as strings and Tag holds the selected enum values.
        /// </summary>
        FilterBy _filter = new FilterBy();

        public swFilterClassification()
        {
            InitializeComponent();

            _filter.FilterOperator = FilterOperator.In;
            _filter.Value = new List<object>(); // string select list

            swGroupedCheckListBox1.ShowSeparatorLine = false;
            PopulateCheckBoxes();

            swGroupedCheckListBox1.FilterListChanged += SwGroupedCheckListBox1_FilterListChanged;
        }

        private void PopulateCheckBoxes()
        {
            // Read all coin classifications and populate the checkbox list
            var coinClassifications = Enum.GetValues(typeof(CoinClassification)).Cast<CoinClassification>().ToList();

            // Create a list of all the coin classifications except the None classification
            Dictionary<string, List<object>> categoryFilters = new ();
            foreach (var coinClassification in coinClassifications)
            {
                if (coinClassification == CoinClassification.None)
                    continue;

                // Each category is keyed by the name and holds only the enum value itself, so the
                // check list's FilterList carries CoinClassification objects, which the change
                // handler relies on.
                categoryFilters.Add(((CoinClassification)coinClassification).ToString(), new List<object> { coinClassification });
            }


            swGroupedCheckListBox1.Filters = categoryFilters;
        }


        /// <summary>
        /// Update any linked controls and fire off a filterchanged event.
        /// </summary>
        private void SwGroupedCheckListBox1_FilterListChanged(object sender, EventArgs e)
        {
            var selectList = swGroupedCheckListBox1.FilterList;
            
            // Value is a List<object> from the constructor or SetFilters; if it were anything else
            // the change is dropped and no event fires.
            if (_filter.Value is not List<object> filterSelectList)
                return; // display in query

            /// Create a filter based on the classification names
            filterSelectList.Clear();
            // Items that are not CoinClassification are skipped, so the stored names can number
            // fewer than selectList.Count, which is the count the event reports.
            foreach (var item in selectList)
            {
                if (item is CoinClassification coinClassification)
                {
                    // Store the name of the Coin Classification
                    filterSelectList.Add(((CoinClassification)coinClassification).ToString());

                }
            }

            // Keep the Filter List in the 'Tag'
            _filter.Tag = swGroupedCheckListBox1.FilterList;

            // The display string is empty, so a listening swCollapsablePanel titles itself with
            // the count; two ticked classifications append " (2)" to its title.
            FilterChanged?.Invoke(this, new(new() { _filter }, selectList.Count, ""));
        }


        public event EventHandler<FilterWidgetValueChangedEventArgs> FilterChanged;

        public void Clear()
        {
            swGroupedCheckListBox1.Clear();
        }

        public void SetDisplayColumns(IEnumerable<DisplayColumn> displayColumns)
        {
            // Compares the bound property's name with DataPropertyName; no match leaves
            // FilterByColumn unchanged, and more than one match makes SingleOrDefault throw.
            var classificationColumn = displayColumns.SingleOrDefault(x=>x.DataBoundProperty.Name == DataPropertyName);
            if (classificationColumn != null)
            {
                _filter.FilterByColumn = classificationColumn;
            }
        }

        /// <summary>
        /// The choices come from the enum, not from the rows, so new data needs no work here.
        /// </summary>
        public async Task UpdatedData(IEnumerable<object> data)
        {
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
            List<object> coinClauses = null;
            foreach (var filter in filters)
            {
                // Keys are unique, so at most one entry matches; it must carry name strings in
                // Value and classification values in Tag, the pair the change handler writes.
                if (filter.Key == Name &&
                    IFilterHelper.TryGetObjectList<string>(filter.Value?.Value, out stringList) &&
                    IFilterHelper.TryGetObjectList<CoinClassification>(filter.Value.Tag, out coinClauses))
                {
                    selectedCount = stringList.Count;
                }
            }

            if (stringList != null && coinClauses != null)
            {
                _filter.Value = stringList;
                _filter.Tag = coinClauses;

                // Adds only the restored classifications that are not already ticked, so
                // FilterList gains no duplicates and existing ticks stay.
                swGroupedCheckListBox1.FilterList.AddRange(coinClauses.Except(swGroupedCheckListBox1.FilterList));
                // Swapping in an empty dictionary and repopulating rebuilds every box against the
                // updated FilterList.
                swGroupedCheckListBox1.Filters = new(); // Recreate them all
                PopulateCheckBoxes();

                // Lets listeners such as the panel title reflect the restored selection, counted
                // from the name list.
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
            this.swGroupedCheckListBox1 = new swGroupedCheckListBox();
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
            // 
            // swFilterClassification
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.swGroupedCheckListBox1);
            this.Name = "swFilterClassification";
            this.ResumeLayout(false);
        }

        #endregion

        #region Interface Implementation

        bool IFilter.Visible { get => base.Visible; }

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
