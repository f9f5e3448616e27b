/*
 * Contract for a table wrapper that exposes its WinForms control, its display columns and the grid
 * behind them.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public interface IswTable
    { 
        // properties
        System.Windows.Forms.Control Table { get; }
        BindingList<DisplayColumn> DisplayColumns { get; }
        IswDataGridView DataGrid { get; }
    }
}
