/*
 * Shows a scrollable list of categories, each with a header checkbox, a collapse button and a
 * panel of item checkboxes, built from the Filters dictionary; checked items are reported through
 * FilterList and FilterListChanged. Assigning Filters compares the new dictionary with
 * _categorySortIndex: new categories get a ucContainer, existing ones gain or lose item
 * checkboxes, and vanished ones are disposed, after which each container's layout state and the
 * category order are set. Item checkbox changes add or remove their Item in FilterList, while a
 * category click pushes its state down to every item and raises one event. Ordering relies on
 * WinForms docking: among Top-docked siblings the control with the highest child index is laid out
 * first and sits at the top, so both sort passes assign indices in reverse display order.
 */
using Sandwich.CustomControls;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace UI_Prototypes
{
    /// <summary>
    /// Scrolling host whose single AutoSize child, _userControl, stacks one ucContainer per
    /// non-empty category.
    /// </summary>
    public class swGroupedCheckListBox : UserControl
    {
        private IContainer components;

        /// <summary>
        /// Read from the theme on every access, so the value in use is whatever ThemeColors holds
        /// when a collapse button is created.
        /// </summary>
        public Color CollapseButtonForeColor { get { return ThemeColors.RBTN_ForeColor; } }
        public Color SeparatorLineColor { get { return ThemeColors.FTR_SeparatorLineColor; } }
        /// <summary>
        /// Copied into each container when it is created and used there as the horizontal insets of
        /// the separator line; later changes do not reach existing containers.
        /// </summary>
        public int LineLeftPadding { get; set; }
        public int LineRightPadding { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Dictionary<string, List<object>> Filters
        {
            get
            {
                return _filters;
            }
            // Only assignment through this setter rebuilds the checkboxes; changing the returned
            // dictionary in place shows nothing until Filters is assigned again.
            set
            {
                _filters = value;
                UpdateFilterCheckBoxes();
            }
        }

        public int CategoryItemHeight { get; set; } = 25;
        public int SubItemHeight { get; set; } = 25;
        public bool IndentSubItems { get; set; } = true;
        public int SubItemIndent { get; set; } = 15;
        public bool MoveCheckedItemsToTop { get; set; } = true;
        public bool HideSeparaterLineForLastItem { get; set; } = true;
        public bool ShowSeparatorLine { get; set; } = true;
        public bool ExpandSingleCategory { get; set; } = true;
        public bool CollapseSingleItemCategories { get; set; } = true;

        private Dictionary<string, List<object>> _filters = new Dictionary<string, List<object>>();

        /// <summary>
        /// Every Item whose item checkbox is checked, across all categories; new item checkboxes
        /// start checked when their Item is already in this list.
        /// </summary>
        public List<object> FilterList = new List<object>();
        public event EventHandler FilterListChanged;
        /// <summary>
        /// Cleared during category clicks so that the item checkboxes changed in bulk do not each
        /// raise FilterListChanged; the category handler raises it once afterwards.
        /// </summary>
        private bool _invokeFilterListChangedOnUpdateSelectedFilters = true;

        /// <summary>
        /// Registry of the live containers keyed by category; membership here is what marks a
        /// category as already built.
        /// </summary>
        private Dictionary<string, ucContainer> _categorySortIndex = new Dictionary<string, ucContainer>();

        /// <summary>
        /// Docked Top and AutoSize so it grows with its containers, leaving the outer control's
        /// AutoScroll to provide the scrollbar.
        /// </summary>
        private UserControl _userControl = new UserControl();

        public swGroupedCheckListBox()
        {
            InitializeComponent();

            this.DoubleBuffered = true;
            this.Controls.Add(_userControl);
            _userControl.Dock = DockStyle.Top;
            _userControl.AutoScroll = false;
            _userControl.AutoSize = true;
            this.AutoScroll = true;
        }

        /// <summary>
        /// Brings the controls in line with Filters in three passes (add or update, remove, then
        /// per-container state) and finishes by fixing the category order.
        /// </summary>
        private void UpdateFilterCheckBoxes()
        {
            this.SuspendLayout();

            foreach (KeyValuePair<string, List<object>> pair in Filters)
            {
                if (!_categorySortIndex.Keys.Contains(pair.Key))
                {
                    // Create new
                    CreateCategoryItem(pair.Key);
                    // A category with an empty list gets no container, and the early return in
                    // OrderCategoryItems then makes this call a no-op for it.
                    OrderCategoryItems(pair);
                }
                else
                {
                    // Update Existing
                    UpdateItemsInCategory(pair);
                }
            }

            foreach (string category in _categorySortIndex.Keys)
            {
                if (!Filters.Keys.Contains(category))
                {
                    // Remove Category
                    RemoveCategoryItem(category);
                }
            }

            foreach (var container in _categorySortIndex.Values)
            {
                SetContainerState(container);

                // Every container receives the same total, which OnPaint compares with its
                // SortIndex to decide whether to draw the separator.
                container.ContainerCount = _categorySortIndex.Count();
            }

            OrderCategories();

            this.ResumeLayout();
        }

        /// <summary>
        /// Applies the two layout options to one container; the combined case is tested first so
        /// that a lone category holding a lone item ends up collapsed rather than expanded.
        /// </summary>
        private void SetContainerState(ucContainer container)
        {
            if (ExpandSingleCategory && CollapseSingleItemCategories)
            {
                // Filters.Count also counts categories with empty lists, which have no container,
                // so a single visible category may not be treated as single here.
                if (Filters.Count == 1 && container.DisplayCheckBoxes.Count == 1)
                {
                    container.CollapseSingleItemCategory(true);
                    return;
                }
            }

            // Example: with two categories and both options on, a container holding one item is
            // un-expanded here and then collapsed by the block below, moving its only item into
            // the header.
            if (ExpandSingleCategory)
            {
                if (Filters.Count == 1)
                {
                    container.ExpandItemsInSingleCategory(true);
                    return;
                }
                else
                    container.ExpandItemsInSingleCategory(false);
            }


            if (CollapseSingleItemCategories)
            {
                if (container.DisplayCheckBoxes.Count == 1)
                    container.CollapseSingleItemCategory(true);
                else
                    container.CollapseSingleItemCategory(false);
            }
        }

        /// <summary>
        /// Sender-side bookkeeping for one item checkbox: keeps FilterList equal to the set of
        /// checked Items and announces the change unless a bulk update has turned the event off.
        /// </summary>
        private void UpdateSelectedFilters(DisplayCheckBox cbx)
        {
            if (cbx == null)
                return;

            object item = cbx.Item;

            if (cbx.Checked)
                FilterList.Add(item);
            else
                FilterList.Remove(item);

            if (_invokeFilterListChangedOnUpdateSelectedFilters)
                FilterListChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Builds the container, header panel, category checkbox, collapse button and item
        /// sub-panel for one category; nothing is created for a category with an empty list.
        /// </summary>
        private void CreateCategoryItem(string category)
        {
            if (!Filters.ContainsKey(category))
                return;

            if (Filters[category].Count == 0)
                return;

            // Create Container
            ucContainer container = new ucContainer(ShowSeparatorLine, SeparatorLineColor);
            container.Parent = _userControl;
            container.AutoSize = true;
            container.Category = category;
            container.MinimumSize = new Size(0, 25);
            container.LineLeftPadding = LineLeftPadding;
            container.LineRightPadding = LineRightPadding;
            container.HideLastItemSeparater = HideSeparaterLineForLastItem;
            // Provisional position equal to the number of containers already registered;
            // OrderCategories overwrites it once the final order is known.
            container.SortIndex = _categorySortIndex.Count;
            if (!_categorySortIndex.ContainsKey(category))
                _categorySortIndex.Add(category, container);

            // Create Header Panel
            Panel headerPanel = new Panel();
            headerPanel.Height = CategoryItemHeight;
            headerPanel.Parent = container;
            container.HeaderPanel = headerPanel;
            headerPanel.Dock = DockStyle.Top;
            // Bringing a Top-docked control to the front makes it dock after its siblings, which
            // places the header below anything docked earlier in the container.
            headerPanel.BringToFront();

            // Create CheckBox
            DisplayCheckBox categoryCheckBox = new DisplayCheckBox()
            {
                Height = SubItemHeight,
                Parent = headerPanel,
                AutoSize = false,
                Dock = DockStyle.Fill,
            };
            categoryCheckBox.Text = "";
            categoryCheckBox.LightColorFont = false;
            categoryCheckBox.BoldFontOnCheck = true;
            categoryCheckBox.CheckBoxText = category;
            // The container is stored in Tag so the shared click and change handlers can find the
            // category they belong to.
            categoryCheckBox.Tag = container;
            container.CategoryCheckBox = categoryCheckBox;
            categoryCheckBox.Click += cbxCategory_Click;
            categoryCheckBox.CheckedChanged += cbxCategory_CheckedChanged;

            // Create Collapse/Expand Button
            Button btnCollapse = new Button()
            {
                Dock = DockStyle.Right,
                FlatStyle = FlatStyle.Flat,
                Text = "➕",
                ForeColor = CollapseButtonForeColor,
                Width = 30,
                Font = new Font("Segoe UI Symbol", 7f),
                Parent = headerPanel,
                Tag = container
            };
            btnCollapse.FlatAppearance.BorderSize = 0;
            btnCollapse.Click += btnCollapse_Click;
            btnCollapse.BringToFront();
            container.CollapseButton = btnCollapse;

            CreateSubPanel(container);

            categoryCheckBox.SendToBack();
            // Puts the new container at the front of _userControl's children, so it docks below
            // the existing ones until OrderCategories reorders them.
            container.BringToFront();
        }

        /// <summary>
        /// Differences the checkboxes shown for a category against its incoming list by display
        /// text: texts not yet present get a checkbox, present texts no longer listed are removed,
        /// and then the items are re-sorted.
        /// </summary>
        private void UpdateItemsInCategory(KeyValuePair<string, List<object>> pair)
        {
            if (!_categorySortIndex.ContainsKey(pair.Key))
                return;

            // Snapshot of the keys before any change, so adding and removing below does not alter
            // the collection being compared against.
            List<string> toRemove = _categorySortIndex[pair.Key].DisplayCheckBoxes.Keys.ToList();
            List<string> toAdd = new List<string>();
            foreach (object obj in pair.Value)
            {
                toAdd.Add(GetItemText(obj));
            }
            foreach (object item in pair.Value)
            {
                // Add
                if (!toRemove.Contains(item.ToString()))
                    CreateNewItemCheckBox(pair.Key, item);
            }
            foreach (string nameString in toRemove)
            {
                // Remove
                if (!toAdd.Contains(nameString))
                    RemoveItemCheckBox(pair.Key, nameString);
            }

            // If the removals above deleted the whole category, the container is gone and this
            // call returns at once.
            OrderCategoryItems(pair);
        }

        /// <summary>
        /// Unchecks every item before disposal so their CheckedChanged handlers take the Items out
        /// of FilterList; the container is then unregistered, detached and disposed.
        /// </summary>
        private void RemoveCategoryItem(string category)
        {
            if (!_categorySortIndex.ContainsKey(category))
                return;

            ucContainer container = _categorySortIndex[category];
            foreach (DisplayCheckBox cbx in container.DisplayCheckBoxes.Values)
                cbx.Checked = false;

            _categorySortIndex.Remove(category);
            _userControl.Controls.Remove(container);
            if (!container.IsDisposed)
            {
                container.Dispose();
            }
        }

        /// <summary>
        /// Records each item's position in the incoming list, sorts the checkboxes, and re-applies
        /// child indices only if at least one position differs from the stored SortIndex; throws if
        /// an incoming item has no checkbox yet.
        /// </summary>
        private void OrderCategoryItems(KeyValuePair<string, List<object>> pair)
        {
            if (!_categorySortIndex.ContainsKey(pair.Key))
                return;

            ucContainer container = _categorySortIndex[pair.Key];
            // Get incoming sorted list update the DispalyCheckboxes from the filter
            int incomingSortIndex = 0;
            foreach (object item in pair.Value)
            {
                string itemText = GetItemText(item);
                if (!container.DisplayCheckBoxes.ContainsKey(itemText))
                    throw new Exception("Ordering Textbox which has not been created yet");

                container.DisplayCheckBoxes[itemText].IncomingSortIndex = incomingSortIndex;
                incomingSortIndex++;
            }

            // Apply Move To Top logic
            List<DisplayCheckBox> checkBoxes = new List<DisplayCheckBox>();
            if (MoveCheckedItemsToTop)
            {
                // Ascending on Checked puts unchecked boxes first in the list, and the descending
                // incoming index reverses each group. Example: items A, B, C at 0, 1, 2 with B
                // checked sort as C, A, B, get child indices 0, 1, 2, and display top to bottom as
                // B, A, C.
                checkBoxes = container.DisplayCheckBoxes.Values.OrderBy(x => x.Checked).ThenByDescending(x => x.IncomingSortIndex).ToList();
            }
            else
            {
                checkBoxes = container.DisplayCheckBoxes.Values.OrderByDescending(x => x.IncomingSortIndex).ToList();
            }

            // Validate the ordering changes
            var filtersSortFinding = new Dictionary<DisplayCheckBox, int>();
            for (int i = 0; i < checkBoxes.Count; i++)
            {
                filtersSortFinding.Add(checkBoxes[i], i);
            }

            // Despite its name, true means the computed order differs from the stored one and the
            // controls have to be moved.
            var isEqual = false;
            foreach (var item in filtersSortFinding.Keys)
            {
                if (!container.DisplayCheckBoxes.ContainsKey(item.CheckBoxText))
                {
                    isEqual = true;
                    break;
                }

                if (filtersSortFinding[item] != container.DisplayCheckBoxes[item.CheckBoxText].SortIndex)
                {
                    isEqual = true;
                    break;
                }
            }

            // if no changes no order needed
            if (!isEqual)
                return;

            // otherwise set order from the new index
            var scrollPos = AutoScrollPosition;
            this.AutoScroll = false;
            foreach (var item in filtersSortFinding.Keys)
            {
                container.DisplayCheckBoxes[item.CheckBoxText].SortIndex = filtersSortFinding[item];
                // A checkbox moved into the header panel by CollapseSingleItemCategory is not in
                // the sub-panel, so its child index is left alone while its SortIndex is still
                // updated.
                if (container.SubPanel.Controls.IndexOf(item) != -1)
                    container.SubPanel.Controls.SetChildIndex(container.DisplayCheckBoxes[item.CheckBoxText], container.DisplayCheckBoxes[item.CheckBoxText].SortIndex);
            }
            this.AutoScroll = true;
            AutoScrollPosition = new Point(scrollPos.X, Math.Abs(scrollPos.Y));
        }

        /// <summary>
        /// Gives the containers child indices that count down from the number of non-empty
        /// categories minus one in Filters order. Example: categories X, Y, Z get 2, 1, 0 and
        /// display top to bottom as X, Y, Z.
        /// </summary>
        private void OrderCategories()
        {
            // validate ordering is needed
            var isEqual = false;
            // Categories with empty lists have no container, so whenever one exists the counts
            // differ and the reordering always runs.
            if (Filters.Count != _categorySortIndex.Count)
                isEqual = true;
            else
            {
                // The key order is reversed so that position i in this list is the child index the
                // matching container must already hold for no reordering to be needed.
                var incomingCategories = Filters.Keys.Reverse().ToList();
                for (int i = incomingCategories.Count - 1; i >= 0; i--)
                {
                    if (!_categorySortIndex.ContainsKey(incomingCategories[i]))
                    {
                        isEqual = true;
                        break;
                    }

                    ucContainer container = _categorySortIndex[incomingCategories[i]];
                    if (_userControl.Controls.GetChildIndex(container) != i)
                    {
                        isEqual = true;
                        break;
                    }
                }
            }
            // if no order not needed
            if (!isEqual)
                return;

            // if otherwise order
            Dictionary<string, KeyValuePair<string, List<object>>> filters =
                Filters.Where(x => x.Value.Count > 0).ToDictionary(x => x.Key);

            int sortOrder = filters.Count() - 1;
            foreach (string category in filters.Keys)
            {
                if (_categorySortIndex.ContainsKey(category))
                {
                    ucContainer container = _categorySortIndex[category];
                    if (_userControl.Controls.IndexOf(container) != -1)
                    {
                        _userControl.Controls.SetChildIndex(container, sortOrder);
                        // The same descending value goes into SortIndex, which OnPaint reads
                        // together with ContainerCount.
                        container.SortIndex = sortOrder;
                        sortOrder--;
                    }
                }
            }

            foreach (var category in _categorySortIndex.Keys)
            {
                if (!Filters.ContainsKey(category))
                    _categorySortIndex.Remove(category);
            }
        }

        /// <summary>
        /// Adds one item checkbox to an existing category's sub-panel and registers it under its
        /// display text; the item's Item is what enters and leaves FilterList.
        /// </summary>
        private void CreateNewItemCheckBox(string category, object item)
        {
            if (!_categorySortIndex.ContainsKey(category))
                return;

            ucContainer container = _categorySortIndex[category];
            string itemNameString = GetItemText(item);
            DisplayCheckBox displayCheckBox = new DisplayCheckBox()
            {
                Parent = container.SubPanel,
                AutoSize = false,
                Size = new Size(75, 25),
                Dock = DockStyle.Top
            };
            displayCheckBox.Text = "";
            displayCheckBox.CheckBoxText = itemNameString;
            displayCheckBox.LightColorFont = false;
            displayCheckBox.Tag = container;
            displayCheckBox.BoldFontOnCheck = true;
            displayCheckBox.Item = item;

            // Checked is set before the CheckedChanged handler is attached, so restoring a
            // previous selection does not add the Item to FilterList a second time or raise
            // FilterListChanged.
            if (FilterList.Contains(item))
                displayCheckBox.Checked = true;

            displayCheckBox.Click += cbxSubItem_Click;
            displayCheckBox.CheckedChanged += cbxSubItem_CheckedChanged;

            if (!container.DisplayCheckBoxes.ContainsKey(itemNameString))
                container.DisplayCheckBoxes.Add(itemNameString, displayCheckBox);
            // Refreshes the category checkbox's full, half or empty state to account for the new
            // item.
            UpdateCategoryCheckBoxOnSubItemCheck(displayCheckBox);
        }

        /// <summary>
        /// Display text of an item: the value of the instance property whose name equals
        /// dataPropertyName when one is found and is not null, otherwise the item's ToString().
        /// </summary>
        private string GetItemText(object item)
        {
            System.Reflection.PropertyInfo[] propertyInfos =
                            item.GetType().GetProperties(System.Reflection.BindingFlags.Public
                            | System.Reflection.BindingFlags.NonPublic
                            | System.Reflection.BindingFlags.Instance);
            string dataPropertyName = "";
            object? value = propertyInfos.SingleOrDefault(x => x.Name == dataPropertyName)?.GetValue(item) ?? null;
            if (value == null)
                return item.ToString();
            else
                return $"{value}";
        }

        /// <summary>
        /// Unchecks the checkbox first so FilterList drops its Item, then unregisters, detaches and
        /// disposes it; removing the last item removes the whole category.
        /// </summary>
        private void RemoveItemCheckBox(string category, string objectName)
        {
            if (!_categorySortIndex.ContainsKey(category))
                return;

            ucContainer container = _categorySortIndex[category];
            if (!container.DisplayCheckBoxes.ContainsKey(objectName))
                return;

            DisplayCheckBox displayCheckBox = container.DisplayCheckBoxes[objectName];
            displayCheckBox.Checked = false;
            container.DisplayCheckBoxes.Remove(objectName);
            displayCheckBox.Parent = null;
            if (!displayCheckBox.IsDisposed)
            {
                displayCheckBox.Dispose();
            }

            if (container.DisplayCheckBoxes.Count == 0)
            {
                RemoveCategoryItem(category);
                return;
            }

            // The category checkbox carries the container in its Tag as well, so it can be passed
            // here to recompute the category's state.
            UpdateCategoryCheckBoxOnSubItemCheck(container.CategoryCheckBox);
        }

        /// <summary>
        /// Creates the initially hidden item panel, indented by SubItemIndent when IndentSubItems
        /// is on, and fills it with one checkbox per listed item.
        /// </summary>
        private void CreateSubPanel(ucContainer container)
        {
            if (!Filters.ContainsKey(container.Category))
                return;
            if (Filters[container.Category].Count == 0)
                return;

            int indent = IndentSubItems ? SubItemIndent : 0;

            Panel panel = new Panel()
            {
                Height = 75,
                Dock = DockStyle.Top,
                Parent = container,
                Padding = new Padding(indent, 0, 0, 0),
                Visible = false,
                Tag = container,
                AutoSize = true
            };

            container.SubPanel = panel;
            panel.VisibleChanged += SubPanel_VisibleChanged;
            foreach (var item in Filters[container.Category])
            {
                CreateNewItemCheckBox(container.Category, item);
            }

            panel.BringToFront();
        }

        /// <summary>
        /// Runs on every checked-state change of an item, whether from a click or from code such as
        /// a category click, category removal or Clear.
        /// </summary>
        private void cbxSubItem_CheckedChanged(object? sender, EventArgs e)
        {
            try
            {
                DisplayCheckBox cbx = (DisplayCheckBox)sender;
                UpdateSelectedFilters(cbx);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Updates the category state at once but re-sorts the items only after a 300 ms delay, so
        /// a newly checked item moves up shortly after the click instead of during it; errors go to
        /// the logger, and errors from logging are ignored.
        /// </summary>
        private async void cbxSubItem_Click(object? sender, EventArgs e)
        {
            try
            {
                swCheckBox cbx = (swCheckBox)sender;

                UpdateCategoryCheckBoxOnSubItemCheck(cbx);
                await Task.Delay(300);
                ucContainer? container = cbx.Tag as ucContainer;
                if (container == null)
                    return;
                string category = container.Category;
                if (!Filters.ContainsKey(category))
                    return;

                KeyValuePair<string, List<object>> pair = new KeyValuePair<string, List<object>>(category, Filters[category]);
                OrderCategoryItems(pair);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "cbxSubItem_Click");
                }
                catch (Exception)
                {
                    //Ignore
                }
            }
        }

        /// <summary>
        /// Sets the category checkbox to checked when every item is checked, unchecked when none
        /// is, and half-checked otherwise; a container with no items counts as all checked.
        /// </summary>
        private void UpdateCategoryCheckBoxOnSubItemCheck(swCheckBox subItem)
        {
            ucContainer? container = subItem.Tag as ucContainer;
            if (container == null)
                return;

            bool allChecked = true;
            foreach (var checkBox in container.DisplayCheckBoxes.Values)
                allChecked = allChecked && checkBox.Checked;
            if (allChecked)
            {
                container.CategoryCheckBox.Checked = true;
                container.CategoryCheckBox.HalfChecked = false;
                return;
            }

            bool noneChecked = true;
            foreach (var checkBox in container.DisplayCheckBoxes.Values)
                noneChecked = noneChecked && !checkBox.Checked;

            if (noneChecked)
            {
                container.CategoryCheckBox.Checked = false;
                container.CategoryCheckBox.HalfChecked = false;
                return;
            }

            // Checked is left at its previous value in the mixed case; HandleCategoryItemClick
            // clears both flags when a half-checked category is clicked.
            container.CategoryCheckBox.HalfChecked = true;
        }

        /// <summary>
        /// Category checkboxes built here carry their ucContainer in Tag, and ucContainer derives
        /// from Panel, so this handler returns before touching FilterList for them.
        /// </summary>
        private void cbxCategory_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                DisplayCheckBox cbx = (DisplayCheckBox)sender;
                if (cbx.Tag is Panel)
                    return;
                UpdateSelectedFilters(cbx);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cbxCategory_Click(object sender, EventArgs e)
        {
            swCheckBox cbx = (swCheckBox)sender;

            ucContainer? container = cbx.Tag as ucContainer;
            if (container == null)
                return;

            HandleCategoryItemClick(container);
        }

        /// <summary>
        /// Copies the category checkbox state onto every item with the per-item event turned off,
        /// re-sorts the items, and then raises FilterListChanged once. With clear set, or when the
        /// category was half-checked, everything in the category ends up unchecked.
        /// </summary>
        private void HandleCategoryItemClick(ucContainer container, bool clear = false)
        {
            // Turn off filter updates from subcontrol checkedchanged triggers
            _invokeFilterListChangedOnUpdateSelectedFilters = false;

            // Get category checkbox
            swCheckBox cbx = container.CategoryCheckBox;
            if (clear)
                cbx.Checked = false;

            if (cbx.HalfChecked)
            {
                cbx.Checked = false;
                cbx.HalfChecked = false;
            }

            // Update subitems checked accordingly
            foreach (var checkBox in container.DisplayCheckBoxes.Values)
                checkBox.Checked = cbx.Checked;

            // Custom: Update sorting order
            if (!Filters.ContainsKey(container.Category))
                return;

            KeyValuePair<string, List<object>> pair = new KeyValuePair<string, List<object>>(container.Category, Filters[container.Category]);
            OrderCategoryItems(pair);
            _invokeFilterListChangedOnUpdateSelectedFilters = true;
            FilterListChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Toggles the item panel; the plus or minus glyph is updated by the VisibleChanged handler
        /// rather than here.
        /// </summary>
        private void btnCollapse_Click(object sender, EventArgs e)
        {
            try
            {
                Button btn = (Button)sender;
                ucContainer? container = btn.Tag as ucContainer;
                if (container == null)
                    return;
                container.SubPanel.Visible = !container.SubPanel.Visible;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void SubPanel_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                Panel pnlSubPanel = (Panel)sender;
                ucContainer? container = pnlSubPanel.Tag as ucContainer;
                if (container == null)
                    return;

                container.CollapseButton.Text = pnlSubPanel.Visible ? "➖" : "➕";
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Empties FilterList, then unchecks every built category; FilterListChanged is raised once
        /// per built category by HandleCategoryItemClick and once more at the end.
        /// </summary>
        public void Clear()
        {
            FilterList.Clear();
            if (Filters != null)
            {
                foreach (KeyValuePair<string, List<object>> pair in Filters)
                {
                    if (_categorySortIndex.ContainsKey(pair.Key))
                        HandleCategoryItemClick(_categorySortIndex[pair.Key], true);
                }
            }
            FilterListChanged?.Invoke(this, new EventArgs());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(7f, 15f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.DoubleBuffered = true;
            this.Name = "ucCheckListFilterBox";
            this.Size = new Size(158, 193);
            this.ResumeLayout(false);
        }

    }
    /// <summary>
    /// One category block: a header with the category checkbox and collapse button, a sub-panel of
    /// item checkboxes, and an optional one-pixel separator along the bottom edge.
    /// </summary>
    public class ucContainer : Panel
    {
        /// <summary>
        /// Recomputed on every collapse call; it lets a single-item category be reworked even when
        /// the requested collapse state matches the current one.
        /// </summary>
        private bool _isSingleItem = false;

        /// <summary>
        /// Total number of containers, set by the owner after each update and compared with
        /// SortIndex when painting.
        /// </summary>
        public int ContainerCount { get; set; }
        public int LineLeftPadding { get; set; }
        public int LineRightPadding { get; set; }
        public int SortIndex { get; set; }
        public Panel HeaderPanel { get; set; }
        public string Category { get; set; }
        public swCheckBox CategoryCheckBox { get; set; }
        public Button CollapseButton { get; set; }
        public Panel SubPanel { get; set; }
        public bool IsCollapsed { get; set; }
        /// <summary>
        /// IsCollapsed and IsExpanded are kept mutually exclusive: turning either one on clears the
        /// other.
        /// </summary>
        public bool IsExpanded { get; set; }
        /// <summary>
        /// Item checkboxes keyed by display text; the key matches each box's CheckBoxText.
        /// </summary>
        public Dictionary<string, DisplayCheckBox> DisplayCheckBoxes { get; set; } = new Dictionary<string, DisplayCheckBox>();
        public bool ShowSeparator { get; set; } = true;
        public bool HideLastItemSeparater { get; set; } = true;
        /// <summary>
        /// Hides the inherited BackColor, so code holding a ucContainer reads Transparent here
        /// while the base property still controls the painted background.
        /// </summary>
        public Color BackColor { get; private set; } = Color.Transparent;
        public Color LineColor { get; set; } = Color.Silver;

        public ucContainer()
        {
            Dock = DockStyle.Top;
        }

        public ucContainer(bool showSeparater, Color lineColor) : this()
        {
            this.ShowSeparator = showSeparater;
            LineColor = lineColor;
            // Reserves one pixel at the bottom when the separator is shown, so docked children do
            // not cover the line drawn in OnPaint.
            Padding = new Padding(0, 0, 0, showSeparater ? 1 : 0);
        }

        /// <summary>
        /// Expanded mode hides the header and shows the items directly with no indent; leaving it
        /// restores the header, hides the items and sets a fixed 15-pixel indent, which does not
        /// read the owner's SubItemIndent.
        /// </summary>
        public void ExpandItemsInSingleCategory(bool expand)
        {
            if (expand)
                IsCollapsed = false;

            if (expand == IsExpanded)
                return;

            // Moves any item that a previous collapse placed in the header back into the sub-panel
            // before the header is hidden.
            if (expand)
                foreach (Control item in DisplayCheckBoxes.Values)
                {
                    item.Parent = SubPanel;
                    item.Dock = DockStyle.Top;
                }

            HeaderPanel.Visible = !expand;
            CategoryCheckBox.Visible = !expand;
            CollapseButton.Visible = !expand;
            SubPanel.Visible = expand;
            SubPanel.Padding = new Padding(expand ? 0 : 15, 0, 0, 0);
            IsExpanded = expand;
        }

        /// <summary>
        /// Collapsing puts the first item in place of the header's category checkbox and hides the
        /// checkbox, the collapse button and the sub-panel; un-collapsing moves all items back to
        /// the sub-panel and shows the controls again.
        /// </summary>
        public void CollapseSingleItemCategory(bool collapse)
        {
            if (collapse)
                IsExpanded = false;

            _isSingleItem = DisplayCheckBoxes.Count == 1;
            if (collapse == IsCollapsed && !_isSingleItem)
                return;

            if (!collapse)
            {
                foreach (Control item in DisplayCheckBoxes.Values)
                {
                    item.Parent = SubPanel;
                    item.Dock = DockStyle.Top;
                }
            }
            else
            {
                Control item = DisplayCheckBoxes.First().Value;
                item.Parent = HeaderPanel;
                item.Dock = DockStyle.Fill;
                SubPanel.Visible = false;
            }
            
            // The header is shown in both cases because an earlier expand may have hidden it.
            HeaderPanel.Visible = true;
            CategoryCheckBox.Visible = !collapse;
            CollapseButton.Visible = !collapse;
            IsCollapsed = collapse;
        }

        /// <summary>
        /// Draws the bottom separator unless ShowSeparator is off or this container's SortIndex
        /// equals ContainerCount minus one; the line ends LineLeftPadding plus LineRightPadding
        /// short of the right edge.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);
                if (!ShowSeparator)
                    return;
                if (SortIndex == ContainerCount - 1)
                    return;

                e.Graphics.DrawLine(new Pen(LineColor, 1), new Point(LineLeftPadding, Height - 1), new Point(Width - (LineLeftPadding + LineRightPadding), Height - 1));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
    /// <summary>
    /// Item checkbox: SortIndex is its current child index in the sub-panel, IncomingSortIndex its
    /// position in the category's list, and Item the object that enters and leaves FilterList.
    /// </summary>
    public class DisplayCheckBox : swCheckBox
    {
        public int SortIndex { get; set; }
        public int IncomingSortIndex { get; set; }
        public object Item { get; set; }
    }
}
