using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    /// <summary>
    /// Interface for components that qualify as a <see cref="swFilter"/>
    /// </summary>
    public interface IFilter
    {
        // properties
        bool Visible { get; }

        // events
        event EventHandler VisibleChanged;
        /// <summary>
        /// Raised with the widget's own event args, separate from the VisibleChanged notification
        /// above.
        /// </summary>
        event EventHandler<FilterWidgetValueChangedEventArgs> FilterChanged;

        // methods
        void Clear();
        void SetDisplayColumns(IEnumerable<DisplayColumn> displayColumns);
        /// <summary>
        /// Returns a Task, so callers must await it before relying on the filter reflecting the new
        /// data.
        /// </summary>
        Task UpdatedData(IEnumerable<object> data);
        /// <summary>
        /// Dictionary keys are unique, so each key holds at most one FilterBy.
        /// </summary>
        Dictionary<string, FilterBy> GetFilters();
        /// <summary>
        /// Takes the same shape GetFilters returns, so the output of one can be passed straight to
        /// the other.
        /// </summary>
        void SetFilters(Dictionary<string, FilterBy> filters);
    }
}
