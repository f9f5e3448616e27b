/*
 * Test form that shows a DataGridView with two plain columns and a custom progress column, filled
 * with three fixed rows whose progress values are 50, 55 and 22.
 */
using Sandwich.CustomControls.AdvancedDataGridView;

namespace Sandwich.Sandbox
{
    public partial class frmDGVProgressBar4 : Form
    {
        public frmDGVProgressBar4()
        {
            InitializeComponent();

            DataGridViewProgressColumn ProgressCol = new DataGridViewProgressColumn();

            // Must run before Columns[0] and Columns[1] are indexed, since it creates those two
            // plain columns.
            dataGridView1.ColumnCount = 2;

            dataGridView1.Columns[0].Name = "TESTHeader1";
            dataGridView1.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            dataGridView1.Columns[1].Name = "TESTHeader22";
            dataGridView1.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            // Added after the two plain columns, so the progress column is index 2 and takes the
            // third value of each row. HeaderText is set afterwards on the same object.
            dataGridView1.Columns.Add(ProgressCol);
            dataGridView1.Columns[2].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            ProgressCol.HeaderText = "Progress";

            object[] row0 = new object[] { "test1", "test2", 50 };
            object[] row1 = new object[] { "test1", "test2", 55 };
            object[] row2 = new object[] { "test1", "test2", 22 };

            object[] rows = new object[] { row0, row1, row2 };

            foreach (object[] rowArray in rows)
            {
                // Each row is typed object[], so Rows.Add takes it as its values array and fills
                // the columns left to right.
                dataGridView1.Rows.Add(rowArray);
            }
        }
    }
}
