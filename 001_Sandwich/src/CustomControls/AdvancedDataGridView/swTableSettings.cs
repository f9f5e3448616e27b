using System.Windows.Forms;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    /// <summary>
    /// The customise page of a swTableController: the column picker of its table, shown inside
    /// the controller's body.
    /// </summary>
    public class swTableSettings : UserControl
    {
        private IswTable _table;
        private swTableColumnPicker _picker;

        public swTableSettings(IswTable table)
        {
            Dock = DockStyle.Fill;
            Table = table;
        }

        public IswTable Table
        {
            get => _table;
            set
            {
                _table = value;
                _picker?.Dispose();
                _picker = null;
                if (_table?.DataGrid == null)
                    return;
                _picker = new swTableColumnPicker(_table.DataGrid) { TopLevel = false, FormBorderStyle = FormBorderStyle.None, Dock = DockStyle.Fill };
                Controls.Add(_picker);
                _picker.Show();
            }
        }
    }
}
