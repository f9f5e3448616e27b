using System.Collections.Generic;
using System.Windows.Forms;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public partial class swDataGridView<T> : DataGridView, IswDataGridView where T : IDisplayObject, IAggregator<T>, new()
    {
        /// <summary>
        /// What one ProcessUpdate pass rebuilds: the display tree, the columns and the memory table,
        /// from NewDataList or, with UseExistingData, from the data already held.
        /// </summary>
        public class DgvUpdateInformation
        {
            public List<T> NewDataList { get; set; }
            public bool UpdateDisplayTree { get; set; }
            public bool UpdateDisplayColumns { get; set; }
            public bool UpdateMemoryTable { get; set; }
            public bool UseExistingData { get; set; }
            public bool AllowAutoScroll { get; set; } = true;
        }
    }
}
