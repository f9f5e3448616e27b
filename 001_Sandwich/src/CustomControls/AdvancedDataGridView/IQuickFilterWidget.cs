/*
 * Contract for a quick-filter control that raises FilterChanged, sizes itself for a flow
 * direction, and exposes Dock.
 */
using System;
using System.Windows.Forms;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public interface IQuickFilterWidget
    {
        event EventHandler<QuickFilterWidgetValueChangedEventArgs> FilterChanged;
        void SetSize(FlowDirection flowDirection, System.Drawing.Size size);
        DockStyle Dock { get; set; }
    }
}
