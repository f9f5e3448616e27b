using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Theming;
using System.Windows.Forms;
using DataGridView = System.Windows.Forms.DataGridView;
using DataGridViewCell = System.Windows.Forms.DataGridViewCell;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
}
