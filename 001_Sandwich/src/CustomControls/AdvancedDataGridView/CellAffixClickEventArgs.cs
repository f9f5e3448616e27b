using Newtonsoft.Json;
using Sandwich.Theming;
using System.Windows.Forms;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
}
