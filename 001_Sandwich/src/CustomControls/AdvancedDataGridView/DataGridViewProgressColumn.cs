/*
 * Column whose cells draw percentage bars through DataGridViewProgressCell.
 */
using System.Windows.Forms;
namespace Sandwich.CustomControls.AdvancedDataGridView;

public class DataGridViewProgressColumn : DataGridViewColumn
{
    public DataGridViewProgressColumn()
    {
        CellTemplate = new DataGridViewProgressCell();
    }
}
