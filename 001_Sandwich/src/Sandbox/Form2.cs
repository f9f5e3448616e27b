/*
 * Fills the demo controls with sample items and binds a small list of Data rows to the grid.
 * Button, menu and grid handlers then toggle Enabled states or show message boxes.
 * ucCustomButton1_Click and ucCustomButton5_Click both flip ucCustomButton2, so pressing both
 * cancels out that change.
 */
using MITEVEX.WebService.Models;
namespace Sandwich.Sandbox
{
    public partial class Form2 : Form
    {
        public Form2()
        {
            // Must run first, because the designer creates every control field here and they are
            // null before it.
            InitializeComponent();

            ucCustomDropDownMenu1.Add(ExchangeName.Binance);
            ucCustomDropDownMenu1.Add(ExchangeName.EsignalDefault);
            ucCustomDropDownMenu1.Add(ExchangeName.KuCoin);
            ucCustomDropDownMenu1.Add(ExchangeName.BinanceEsignal);

            ucCustomDropDownMenu2.Add("Test 1");
            ucCustomDropDownMenu2.Add("Test 2");
            ucCustomDropDownMenu2.Add("Test 3");

            ucCustomCheckListBox1.Items.Add("Test 1");
            ucCustomCheckListBox1.Items.Add("Test 2");
            ucCustomCheckListBox1.Items.Add("Test 3");

            listBox1.Items.Add("Test 1");
            listBox1.Items.Add("Test 2");
            listBox1.Items.Add("Test 3");

            List<Data> list = new List<Data>(){ new Data{ Link = "Link 1", Value = "Hello" }
                                              , new Data{ Link="Link 2", Value = "Test"}
                                              , new Data{ Link="Link 3", Value = "owief" }
                                              , new Data{ Link="Link 4", Value = "sdf" } };

            // With auto columns off, only the designer columns show, filled through their
            // DataPropertyName values Link and Value.
            dataGridView1.AutoGenerateColumns = false;
            dataGridView1.DataSource = list;



            // Alpha 20 out of 255 makes the red mostly transparent, so the panel's parent shows
            // through.
            panel3.BackColor = Color.FromArgb(20, Color.Red);
            Theming.ThemeCMS.ApplyToolstripTheme(menuStrip1, Theming.ThemeStyleOption.StyleOptionTwo);

            swDropDownMenu1.Add(ExchangeName.KuCoin);
            swDropDownMenu1.Enabled = false;
        }
        public class Data
        {
            public string Link { get; set; }
            public string Value { get; set; }
        }
        private void ucCustomCheckBox1_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dgv = (DataGridView)sender;
            // A RowIndex of -1 means the header was clicked, so the check skips headers and
            // ignores clicks outside the link column.
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && dgv.Columns[e.ColumnIndex] is DataGridViewLinkColumn)
            {
                // Column 1 is Column1, which is bound to Value, so clicking "Link 1" shows
                // "Hello".
                MessageBox.Show($"{dgv[1, e.RowIndex].Value}");
            }
        }

        private void ucCustomButton1_Click(object sender, EventArgs e)
        {
            // Each click inverts the current state, so two clicks bring the controls back to where
            // they started.
            ucCustomButton2.Enabled = !ucCustomButton2.Enabled;
            ucCustomButton5.Enabled = !ucCustomButton5.Enabled;
            ucFormFooter1.AcceptButtonEnabled = !ucFormFooter1.AcceptButtonEnabled;
        }

        private void ucCustomButton2_Click(object sender, EventArgs e)
        {
            // Nothing in this form sets IsError back to false, so the error state stays after the
            // first click.
            ucKeySecret.IsError = true;
        }

        private void ucCustomRadioButton2_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void ucCustomRadioButton1_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void ucCustomRadioButton4_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The designer wires this handler to the DMA 1, DMA 3 and DMA 4 items.
        /// </summary>
        private void ucCustomToolStripMenuItem2_Click(object sender, EventArgs e)
        {
            CustomControls.swMessageBox.Show("Click");
        }

        private void ucCustomToolStripMenuItem2_RightTextClick(object sender, EventArgs e)
        {
            CustomControls.swMessageBox.Show("Right Text Click");
        }

        private void ucCustomButton5_Click(object sender, EventArgs e)
        {
            // Any exception from the toggles is shown in a message box instead of escaping the
            // click handler.
            try
            {
                ucCustomToolStripMenuItem10.Enabled = !ucCustomToolStripMenuItem10.Enabled;
                ucCustomToolStripMenuItem11.Enabled = !ucCustomToolStripMenuItem11.Enabled;
                ucCustomButton2.Enabled = !ucCustomButton2.Enabled;
                ucCustomButton6.Enabled = !ucCustomButton6.Enabled;
                button2.Enabled = !button2.Enabled;
                button3.Enabled = !button3.Enabled;
            }
            catch (Exception ex)
            {
                CustomControls.swMessageBox.Show(ex.ToString());
            }


        }
    }
}
