namespace Sandwich.CustomControls
{
    /// <summary>
    /// A class that wraps two objects and overrides the ToString with a formatted string: MainItem - SubItem.
    /// </summary>
    public class SubItemObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SubItemObject"/> class.
        /// </summary>
        /// <param name="item">The main item.</param>
        /// <param name="subItem">The sub item.</param>
        public SubItemObject(object item, object subItem)
        {
            // Neither argument is checked for null here; the check only matters once ToString is
            // called.
            MainItem = item;
            SubItem = subItem;
        }

        /// <summary>
        /// Gets the main item.
        /// </summary>
        /// <value>
        /// The main item.
        /// </value>
        public object MainItem { get; private set; }

        /// <summary>
        /// Gets the sub item.
        /// </summary>
        /// <value>
        /// The sub item.
        /// </value>
        public object SubItem { get; private set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// String formatted as &lt;MainItem&gt; - &lt;SubItem&gt;.
        /// </returns>
        public override string ToString()
        {
            // Both items are dereferenced here, so a null MainItem or SubItem throws; for example
            // "Apple" and 3 give "Apple - 3".
            return MainItem.ToString() + " - " + SubItem.ToString();
        }
    }
}
