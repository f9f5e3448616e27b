/*
 * Column whose cells paint DisplayInstrumnet values through DataGridViewDisplayInstrumnetCell.
 */
using System.Windows.Forms;

namespace Sandwich.CustomControls.AdvancedDataGridView;

public class DataGridViewDisplayInstrumnetColumn : DataGridViewColumn
{
    public DataGridViewDisplayInstrumnetColumn()
    {
        CellTemplate = new DataGridViewDisplayInstrumnetCell();
    }
}
