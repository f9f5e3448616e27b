using System.Windows.Forms;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    /// <summary>
    /// The button cell of swDataGridView's button columns; CreateCellTemplate sets its flat style
    /// and transparent back colour.
    /// </summary>
    public class swDataGridViewButtonCell : DataGridViewButtonCell
    {
    }
}
