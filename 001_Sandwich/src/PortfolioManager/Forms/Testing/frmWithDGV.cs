/*
 * Shows a list of items of any type in a grid that fills the form, and sorts the list when a
 * column header is left-clicked. The constructor binds the list and wraps strings in StringItem,
 * so the grid shows their text instead of the string Length property. On a header click, the
 * handler reorders _items by the clicked column's property and flips the header glyph. It then
 * stores the sorted list and rebinds the grid, so each sort starts from the previous order.
 */
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using static MITEVEX.Core.Utilities.Extensions;
using System.Reflection;

namespace Sandwich.PortfolioManager.Forms.Testing
{
    public class frmWithDGV<T> : Form
    {
        /// <summary>
        /// Replaced with a new sorted list on each sort rather than changed in place, and used as
        /// the source for every rebind.
        /// </summary>
        private List<T> _items;
        private SortOrder _sortOrder;
        private System.ComponentModel.IContainer components;
        private DataGridView dataGridView1;

        public frmWithDGV(string frmHeaderText, List<T> items)
        {
            InitializeComponent();
            Sandwich.Forms.Utils.SetDataGridDoubleBuffered(this.dataGridView1);
            this.Text = frmHeaderText;
            this._items = items;
            dataGridView1.DataSource = typeof(T) == typeof(string) ? GetStringItemsForDisplay((object)_items as List<string>) : _items;
        }

        private List<StringItem> GetStringItemsForDisplay(List<string> list)
        {
            return list.Select(x => new StringItem(x)).ToList();
        }

        private async void dataGridView1_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // Only response for left mouse button
                if (e.Button != MouseButtons.Left)
                    return;

                DataGridView? dataGridView = sender as DataGridView;
                if (dataGridView!.DataSource == null)
                    return;

                // Current sort direction of the selected column.
                var newSortDirection = dataGridView.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection;

                // Clear the glyphs for all the columns.
                foreach (DataGridViewColumn col in dataGridView.Columns)
                {
                    // The old glyph was read before this reset because it is the only record of
                    // the column's previous direction.
                    col.HeaderCell.SortGlyphDirection = SortOrder.None;
                }

                // Any direction other than Ascending becomes Ascending, including None on a first
                // click; a second click on the same column gives Descending.
                _sortOrder = newSortDirection == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;

                var column = dataGridView.Columns[e.ColumnIndex];
                // Columns are generated from T's public properties, so DataPropertyName names a
                // property of T; for strings the item itself is the sort key.
                var sortProperty = typeof(T) == typeof(string) ? null : typeof(T).GetProperty(column.DataPropertyName!)!;
                var isProprtyTypeEnum = sortProperty?.PropertyType.IsEnum == true;
                Func<T, object> sortKey = x => typeof(T) == typeof(string) ? x! : sortProperty!.GetValue(x)!;
                var items = new List<T>();
                if (_sortOrder == SortOrder.Ascending)
                {
                    if (isProprtyTypeEnum)
                    {
                        // Enum values are ordered by their names as text, not by their numeric
                        // values.
                        items = _items.OrderBy(x => sortProperty.GetValue(x)!.ToString()).ToList();
                    }
                    else
                        items = _items.OrderBy(sortKey).ToList();
                }
                else
                {
                    if (isProprtyTypeEnum)
                        items = _items.OrderByDescending(x => sortProperty.GetValue(x)!.ToString()).ToList();
                    else
                        items = _items.OrderByDescending(sortKey).ToList();
                }

                _items = items;

                // Put the glyph on the selected column.
                if (_sortOrder != SortOrder.None && column != null)
                    column.HeaderCell.SortGlyphDirection = _sortOrder;

                this.dataGridView1.DataSource = typeof(T) == typeof(string) ? GetStringItemsForDisplay((object)_items as List<string>) : _items;
            }
            catch (Exception ex)
            {
                try
                {
                   // The handler is async void, so an exception escaping it would not reach a
                   // caller; a failure of the logger itself is dropped.
                   await WinFormsServiceProvider.Logger.Error(ex, "dataGridView1_ColumnHeaderMouseClick");
                }
                catch (Exception)
                {
                    return;
                }
            }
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
            this.dataGridView1 = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)this.dataGridView1).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.Location = new Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new Size(1225, 592);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.dataGridView1_ColumnHeaderMouseClick);
            // 
            // frmWithDGV
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1225, 592);
            this.Controls.Add(this.dataGridView1);
            this.Name = "frmWithDGV";
            ((System.ComponentModel.ISupportInitialize)this.dataGridView1).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Gives a bound list of strings a single Value column.
        /// </summary>
        public class StringItem
        {
            public string Value { get; set; }
            public StringItem(string value)
            {
                this.Value = value;
            }
        }
    }
}
