using System;
using System.Windows.Forms;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    /// <summary>
    /// Panel of a table's filter widgets; FilterChanged is raised whenever one of its widgets
    /// changes its filter.
    /// </summary>
    public class swFilterCollectionPanel : FlowLayoutPanel
    {
        public event EventHandler<FilterWidgetValueChangedEventArgs> FilterChanged;

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is IFilter filter)
                filter.FilterChanged += Filter_FilterChanged;
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            if (e.Control is IFilter filter)
                filter.FilterChanged -= Filter_FilterChanged;
            base.OnControlRemoved(e);
        }

        private void Filter_FilterChanged(object sender, FilterWidgetValueChangedEventArgs e) => FilterChanged?.Invoke(sender, e);
    }
}
