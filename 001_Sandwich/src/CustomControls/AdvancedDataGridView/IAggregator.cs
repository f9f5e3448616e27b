using System.Collections.Generic;
using System.Reflection;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    /// <summary>
    /// Interface used to enforce implementation 
    /// of custom Aggregator classes utilized 
    /// by displayColumns (for adding functionality)
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IAggregator<T>
    {
        /// <summary>
        /// The result comes back as object, so callers must cast it to the type they expect for
        /// that property.
        /// </summary>
        object AggregateValuesForSingleProperty(PropertyInfo property, List<T> values);
    }
}
