/*
 * Carries the filters a quick-filter widget reports, which the panel merges into its grid.
 */
namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public class QuickFilterWidgetValueChangedEventArgs : EventArgs
    {
        public QuickFilterWidgetValueChangedEventArgs(List<FilterBy> filters)
        {
            Filters = filters;
        }

        public List<FilterBy> Filters { get; }
    }
}
