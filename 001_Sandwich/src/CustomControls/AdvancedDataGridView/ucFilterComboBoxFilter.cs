/*
 * Provides a quick-filter widget that lets the user pick any number of distinct values of one
 * column and publishes them as a single In filter. Setup supplies the rows and the column.
 * Clicking the arrow label opens a checkable menu of that column's distinct values, and each menu
 * toggle adds or removes a value in _selectedItems. That same list is the filter's Value, so after
 * each change the checked list box is rebuilt from it and FilterChanged is raised. The list box
 * rejects ordinary check changes; only the rebuild and the mouse handlers may change a check,
 * guarded by _authorizeCheck.
 */
using System.ComponentModel;
using Sandwich.ServiceProviders;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public class ucFilterComboBoxFilter : UserControl, IQuickFilterWidget
    {
        /// <summary>
        /// Rows the distinct values are taken from; null until Setup is called.
        /// </summary>
        private IEnumerable<object> _underlyingDataList;
        /// <summary>
        /// Once Setup runs, Filter.Value holds this same list, so adding or removing here changes
        /// the filter directly.
        /// </summary>
        private List<object> _selectedItems = new List<object>();
        private FlowDirection _flowDirection;
        private Size _parentSize;
        /// <summary>
        /// One reused instance, shown as the last row whenever the selection overflows the row
        /// limit.
        /// </summary>
        private AndMore _andMoreItem = new AndMore();

        /// <summary>
        /// True only during an Add or a toggle made by this control; clbCheckedItems_ItemCheck
        /// reverts any check change made while it is false.
        /// </summary>
        private bool _authorizeCheck = false;

        private IContainer components;
        private Panel pnlTop;
        private Label lblAdd;
        private Label lblName;
        private Panel pnlBody;
        private ContextMenuStrip cmsItems;
        private CheckedListBox clbCheckedItems;

        public FilterBy Filter { get; private set; } = new FilterBy();
        /// <summary>
        /// Row limits per flow direction: UpdateCheckedListBoxItems uses MaxItemsDisplayTopDown (5)
        /// for TopDown and MaxItemsDisplayLeftRight (4) for any other direction.
        /// </summary>
        private int MinItemsDisplayLeftRight { get; set; } = 4;
        private int MaxItemsDisplayLeftRight { get; set; } = 4;
        bool FillToParentHeightWhenFlowLeftToRight = true;
        private int WidthLeftRight { get; set; } = 150;
        private int MinItemsDisplayTopDown { get; set; } = 1;
        private int MaxItemsDisplayTopDown { get; set; } = 5;
        /// <summary>
        /// Height in pixels given to each menu item built in lblAdd_Click.
        /// </summary>
        int ItemHeight { get; set; } = 20;

        private class AndMore
        {
            public int SelectedItemsCount { get; set; }
            public int MaxItemsDisplay { get; set; }

            /// <summary>
            /// Counts the selected items that are not listed. With 7 selected and 4 rows, 3 values
            /// are listed plus this row, and 7 - 4 + 1 gives "and 4 more...".
            /// </summary>
            public override string ToString() => $"and {SelectedItemsCount - MaxItemsDisplay + 1} more...";
        }

        public ucFilterComboBoxFilter()
        {
            InitializeComponent();
        }

        public void Setup(IEnumerable<object> underlyingDataList, DisplayColumn filterByColumn)
        {
            _underlyingDataList = underlyingDataList;
            // A new FilterBy is built on each Setup call, but it always wraps the same
            // _selectedItems list, so earlier selections carry over.
            this.Filter = new FilterBy
            {
                Value = _selectedItems,
                FilterByColumn = filterByColumn,
                FilterOperator = FilterOperator.In,
            };
        }

        public event EventHandler<QuickFilterWidgetValueChangedEventArgs> FilterChanged;

        public string FilterName
        {
            get => lblName.Text;
            set => lblName.Text = value;
        }

        private async void lblAdd_Click(object sender, EventArgs e)
        {
            try
            {
                cmsItems.RenderMode = ToolStripRenderMode.System;
                cmsItems.ShowImageMargin = false;
                cmsItems.BackColor = Color.White;
                // The menu is rebuilt on every open from _selectedItems, so it reflects removals
                // made in the list box since it was last shown.
                cmsItems.Items.Clear();

                foreach (object item in GetAvailableOptions())
                {
                    // Checked is set in the initializer, before the CheckedChanged handler is
                    // attached, so preset checks do not toggle the selection again. A null value
                    // shows as a blank entry.
                    ToolStripMenuItem checkBoxItem = new ToolStripMenuItem(item?.ToString() ?? string.Empty)
                    {
                        Checked = _selectedItems.Contains(item),
                        CheckOnClick = true
                    };

                    checkBoxItem.CheckedChanged += cms_Item_CheckedChanged;
                    checkBoxItem.Tag = item;
                    checkBoxItem.AutoSize = false;
                    checkBoxItem.Width = Width;
                    checkBoxItem.Height = ItemHeight;

                    // clickableItem refers to the same object as checkBoxItem, so these lines only
                    // set more properties on it.
                    ToolStripMenuItem clickableItem = checkBoxItem;
                    clickableItem.Tag = item;
                    clickableItem.TextAlign = ContentAlignment.MiddleLeft;

                    cmsItems.Items.Add(clickableItem);
                }
                
                cmsItems.Show(this.PointToScreen(new Point(lblName.Left, lblName.Bottom)));
                // Width limits are applied after Show and keep the menu exactly as wide as this
                // control.
                cmsItems.MinimumSize = new Size(this.Width, 0);
                cmsItems.MaximumSize = new Size(this.Width, 0);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "lblAdd_Click");
                }
                catch (Exception ex2)
                {
                    // Logging shouldn't ever cause any exceptions
                }
            }
        }

        private void cms_Item_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Menu items built in lblAdd_Click carry their value in Tag; when Tag is null, as
                // for a null column value, the selection is left unchanged.
                if (sender == null || !(sender is ToolStripMenuItem) || (sender as ToolStripMenuItem).Tag == null)
                {
                    return;
                }

                var item = (sender as ToolStripMenuItem).Tag;

                // The selection is toggled by membership, not by the item's Checked state, so this
                // relies on the menu's checks matching _selectedItems as they were when the menu
                // was built.
                if (_selectedItems.Contains(item))
                {
                    _selectedItems.Remove(item);
                }
                else
                {
                    _selectedItems.Add(item);
                }

                this.UpdateCheckedListBoxItems();
                this.FilterChanged?.Invoke(this, new QuickFilterWidgetValueChangedEventArgs(new List<FilterBy> { this.Filter }));
            }
            catch (Exception ex)
            {
                // Failures here are only written to the console, not sent to the logger.
                Console.WriteLine(ex.Message + " at: " + ex.StackTrace);
            }
        }

        private IEnumerable<object> GetAvailableOptions()
        {
            // The HashSet keeps one entry per value by the values' own equality, so a repeated
            // column value appears once in the menu.
            HashSet<object> hsUniqueValues = new HashSet<object>();

            foreach (object item in _underlyingDataList)
            {
                // Throws if Setup has not run, because _underlyingDataList is still null;
                // lblAdd_Click catches and logs the exception.
                object value = Filter.FilterByColumn.DataBoundProperty.GetValue(item);
                hsUniqueValues.Add(value);
            }

            return hsUniqueValues;
        }

        private void UpdateCheckedListBoxItems()
        {
            // When the selection fits, every item is listed; otherwise MaxItemsDisplay - 1 items
            // plus the "and more" row, so the list never exceeds MaxItemsDisplay rows. For TopDown
            // with 8 selected this gives 4 values and "and 4 more...".
            int MaxItemsDisplay = _flowDirection == FlowDirection.TopDown ? MaxItemsDisplayTopDown : MaxItemsDisplayLeftRight;
            clbCheckedItems.Items.Clear();

            if (_selectedItems.Count <= MaxItemsDisplay)
            {
                foreach (object item in this._selectedItems)
                {
                    // The flag is raised only around each Add, so the ItemCheck handler accepts
                    // the Checked state given to the new row.
                    this._authorizeCheck = true;
                    clbCheckedItems.Items.Add(item, CheckState.Checked);
                    this._authorizeCheck = false;
                }
            }
            else
            {
                foreach (object item in this._selectedItems.Take(MaxItemsDisplay - 1))
                {
                    this._authorizeCheck = true;
                    clbCheckedItems.Items.Add(item, CheckState.Checked);
                    this._authorizeCheck = false;
                }

                _andMoreItem.SelectedItemsCount = this._selectedItems.Count;
                _andMoreItem.MaxItemsDisplay = _flowDirection == FlowDirection.TopDown ? MaxItemsDisplayTopDown : MaxItemsDisplayLeftRight;
                clbCheckedItems.Items.Add(_andMoreItem, CheckState.Indeterminate);
            }

            this.UpdateSizes();
        }

        private async void clbCheckedItems_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            try
            {
                if (!this._authorizeCheck)
                {
                    // Restoring NewValue cancels the change, so an ordinary click on a check box
                    // does nothing unless it comes through the mouse handlers.
                    e.NewValue = e.CurrentValue;
                    return;
                }

                // Only unchecking a Checked row removes its value; the "and more" row is
                // Indeterminate, so toggling it removes nothing.
                if (e.CurrentValue == CheckState.Checked)
                {
                    object uncheckedItem = clbCheckedItems.Items[e.Index];
                    // The removal is posted with BeginInvoke, so the list is cleared and rebuilt
                    // after the ItemCheck event finishes, not while the list box is still applying
                    // this check change.
                    clbCheckedItems.BeginInvoke(new Action(() =>
                    {
                        this._selectedItems.Remove(uncheckedItem);
                        this.UpdateCheckedListBoxItems();
                        this.FilterChanged?.Invoke(this, new QuickFilterWidgetValueChangedEventArgs(new List<FilterBy> { this.Filter }));
                    }));
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Console.WriteLine(ex.Message + " at: " + ex.StackTrace);
                
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "clbCheckedItems_ItemCheck");
                }
                catch (Exception ex2)
                {
                    // Logging shouldn't cause an exception
                }
            }
        }

        public void SetSize(FlowDirection flowDirection, Size parentSize)
        {
            // The list is rebuilt because the row limit depends on the flow direction.
            _flowDirection = flowDirection;
            _parentSize = parentSize;
            this.UpdateSizes();
            this.UpdateCheckedListBoxItems();
        }

        private void UpdateSizes()
        {
        }

        private async void clbCheckedItems_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // The cursor's screen position is converted to list-box coordinates rather than
                // using e.Location.
                Point clickPosition = clbCheckedItems.PointToClient(Cursor.Position);

                for (int i = 0; i < clbCheckedItems.Items.Count; i++)
                {
                    Rectangle itemRectangle = clbCheckedItems.GetItemRectangle(i);
                    // Narrowing the hit box to the first 16 pixels makes a single click toggle
                    // only over the check box; the double-click handler tests the whole row.
                    itemRectangle.Width = 16; // checkbox width

                    if (itemRectangle.Contains(clickPosition))
                    {
                        // Raising the flag lets clbCheckedItems_ItemCheck accept this toggle; it
                        // is lowered as soon as SetItemChecked returns.
                        this._authorizeCheck = true;
                        bool newCheckState = !clbCheckedItems.GetItemChecked(i);
                        clbCheckedItems.SetItemChecked(i, newCheckState); // Toggle the CheckState
                        this._authorizeCheck = false;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "clbCheckedItems_MouseDown");
                }
                catch (Exception ex2)
                {
                    // Logging shouldn't cause an exception
                }
            }
        }

        private async void clbCheckedItems_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                Point clickPosition = clbCheckedItems.PointToClient(Cursor.Position);

                for (int i = 0; i < clbCheckedItems.Items.Count; i++)
                {
                    Rectangle itemRectangle = clbCheckedItems.GetItemRectangle(i);


                    // The whole row counts here, so double-clicking the text also toggles the
                    // item.
                    if (itemRectangle.Contains(clickPosition))
                    {
                        this._authorizeCheck = true;
                        bool newCheckState = !clbCheckedItems.GetItemChecked(i);
                        clbCheckedItems.SetItemChecked(i, newCheckState); // Toggle the CheckState
                        this._authorizeCheck = false;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "clbCheckedItems_MouseDoubleClick");
                }
                catch (Exception ex2)
                {
                    // Logging shouldn't cause an exception
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // cmsItems is created with the components container, so disposing components disposes
            // the menu too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            pnlTop = new Panel();
            lblAdd = new Label();
            lblName = new Label();
            pnlBody = new Panel();
            clbCheckedItems = new CheckedListBox();
            cmsItems = new ContextMenuStrip(components);
            pnlTop.SuspendLayout();
            pnlBody.SuspendLayout();
            SuspendLayout();
            // 
            // pnlTop
            // 
            pnlTop.Controls.Add(lblAdd);
            pnlTop.Controls.Add(lblName);
            pnlTop.Dock = DockStyle.Top;
            pnlTop.Location = new Point(0, 0);
            pnlTop.Margin = new Padding(4, 3, 4, 3);
            pnlTop.Name = "pnlTop";
            pnlTop.Size = new Size(175, 43);
            pnlTop.TabIndex = 6;
            // 
            // lblAdd
            // 
            lblAdd.AutoSize = true;
            lblAdd.Dock = DockStyle.Right;
            lblAdd.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point);
            lblAdd.Location = new Point(156, 0);
            lblAdd.Margin = new Padding(0, 10, 0, 0);
            lblAdd.Name = "lblAdd";
            lblAdd.Size = new Size(19, 19);
            lblAdd.TabIndex = 6;
            lblAdd.Text = "⮟";
            lblAdd.Click += lblAdd_Click;
            // 
            // lblName
            // 
            lblName.AutoSize = true;
            lblName.Dock = DockStyle.Left;
            lblName.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point);
            lblName.Location = new Point(0, 0);
            lblName.Margin = new Padding(0, 10, 0, 0);
            lblName.Name = "lblName";
            lblName.Size = new Size(66, 19);
            lblName.TabIndex = 7;
            lblName.Text = "Exchange";
            // 
            // pnlBody
            // 
            pnlBody.Controls.Add(clbCheckedItems);
            pnlBody.Dock = DockStyle.Fill;
            pnlBody.Location = new Point(0, 43);
            pnlBody.Margin = new Padding(4, 3, 4, 3);
            pnlBody.Name = "pnlBody";
            pnlBody.Padding = new Padding(0, 0, 0, 3);
            pnlBody.Size = new Size(175, 130);
            pnlBody.TabIndex = 7;
            // 
            // clbCheckedItems
            // 
            clbCheckedItems.Dock = DockStyle.Fill;
            clbCheckedItems.FormattingEnabled = true;
            clbCheckedItems.IntegralHeight = false;
            clbCheckedItems.Location = new Point(0, 0);
            clbCheckedItems.Margin = new Padding(4, 3, 4, 3);
            clbCheckedItems.Name = "clbCheckedItems";
            clbCheckedItems.Size = new Size(175, 127);
            clbCheckedItems.TabIndex = 0;
            clbCheckedItems.ThreeDCheckBoxes = true;
            clbCheckedItems.ItemCheck += clbCheckedItems_ItemCheck;
            clbCheckedItems.MouseDoubleClick += clbCheckedItems_MouseDoubleClick;
            clbCheckedItems.MouseDown += clbCheckedItems_MouseDown;
            // 
            // cmsItems
            // 
            cmsItems.ImageScalingSize = new Size(28, 28);
            cmsItems.Name = "cmsItems";
            cmsItems.ShowCheckMargin = true;
            cmsItems.Size = new Size(83, 4);
            // 
            // ucFilterComboBoxFilter
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(pnlBody);
            Controls.Add(pnlTop);
            Margin = new Padding(4, 3, 4, 3);
            Name = "ucFilterComboBoxFilter";
            Size = new Size(175, 173);
            pnlTop.ResumeLayout(false);
            pnlTop.PerformLayout();
            pnlBody.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
