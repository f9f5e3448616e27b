using System.Windows.Forms;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public partial class ucGroupSort : UserControl
    {
    }
}
