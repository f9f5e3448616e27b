/*
 * Carries two read-only object sequences, Data and FilteredData, which only the constructor sets,
 * for grid event handlers.
 */
using System;
using System.Collections.Generic;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public class swDataGridEventArgs : EventArgs
    {
        public IEnumerable<object> Data { get; }
        public IEnumerable<object> FilteredData { get; }

        public swDataGridEventArgs(IEnumerable<object> data, IEnumerable<object> filteredData)
        {
            Data = data;
            FilteredData = filteredData;
        }
    }
}
