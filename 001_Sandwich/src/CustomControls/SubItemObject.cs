using System;

namespace Sandwich.CustomControls
{
    /// <summary>
    /// Pairs two objects so they show as one list entry. Both must be non-null, so ToString never
    /// meets a null.
    /// </summary>
    public class SubItemObject
    {
        public SubItemObject(object item, object subItem) 
        {
            if (item == null)
            {
                throw new ArgumentNullException("item in SubItemObject cannot be null");
            }

            MainItem = item;

            if (subItem == null)
            {
                throw new ArgumentNullException("subItem in SubItemObject cannot be null");
            }

            SubItem = subItem;
        }

        /// <summary>
        /// The main item in the combobox
        /// </summary>
        public object MainItem { get; private set; }
        /// <summary>
        /// The sub item in the combobox
        /// </summary>
        public object SubItem { get; private set; }
        /// <summary>
        /// Gets the string representation of the object
        /// </summary>
        public override string ToString()
        {
            // Example: main "Apple" and sub 3 give "Apple - 3".
            return MainItem.ToString() + " - " + SubItem.ToString();
        }
    }
}
