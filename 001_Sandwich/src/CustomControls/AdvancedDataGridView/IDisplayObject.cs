using System;
using System.Collections.Generic;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    /// <summary>
    /// Interface to enforce implementation for objects 
    /// requiring comparison/sorting for DataGridView-rendering
    /// </summary>
    public interface IDisplayObject
    {
        /// <summary>
        /// Used for lexically sorting updates happening to the same object by millisecond (UpdateDataTime)
        /// </summary>
        DateTime UpdateDateTime { get; }

        /// <summary>
        /// Used for lexically sorting updates between different objects happening within the same/close millisecond 
        /// (an example of this occurrence is when multiple updates arrive from the server on a thread) 
        /// </summary>
        Guid ID { get; }

        /// <summary>
        /// Used for communication between a displayobject and the dataview to indicate which row is considered "updated" 
        /// and should be rendered accordingly
        /// </summary>
        List<string> LastUpdatedProperties { get; }
    }

    /// <summary>
    /// Version of <see cref="IDisplayObject"/> interface that specifies the Class being used:
    /// i.e. implements 
    /// <see cref="IDisplayObject{T}"/>
    /// </summary>
    /// <typeparam name="T">The object class being used</typeparam>
    public interface IDisplayObject<T> : IDisplayObject
    {
        /// <summary>
        /// Check whether the display object of class <typeparamref name="T"/> is represent the <paramref name="sw_object"/>
        /// </summary>
        /// <param name="sw_object">The SandwichWindow object of class <typeparamref name="T"/></param>
        /// <returns><see langword="true"/> if same</returns>
        bool Contains(T sw_object);

        /// <summary>
        /// Update the display object to match the target sw object as per the newer <see cref="LastUpdatedProperties"/>
        /// </summary>
        /// <param name="sw_Object">The sw object to match</param>
        void Update(T sw_Object);
    }
}
