/*
 * Event data for a filter widget change: the filters, a selection count and text to display.
 */
namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public class FilterWidgetValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// DisplayString defaults to empty. The filters list is stored by reference.
        /// </summary>
        public FilterWidgetValueChangedEventArgs(List<FilterBy> filters, int selectionCount, string displayString = "")
        {
            Filters = filters;
            SelectionCount = selectionCount;
            DisplayString = displayString;
        }

        public List<FilterBy> Filters { get; }
        public int SelectionCount { get; }
        public string DisplayString { get; }
    }
}
