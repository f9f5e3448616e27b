/*
 * Holds the strings a MultiSubColumnDataGridViewCell paints, one per sub-column.
 */
using System;

namespace Sandwich.CustomControls
{
    public class MultiSubColumnValue
    {
        public string[] Values { get; private set; }

        public MultiSubColumnValue(params string[] values)
        {
            Values = values ?? throw new ArgumentNullException(nameof(values));
        }

        public bool Update(params string[] values)
        {
            if (Values == null) throw new ArgumentNullException(nameof(values));

            // Compares array references, not contents: passing the same instance returns false,
            // while any other array is stored and returns true.
            if (Values == values) return false;

            Values = values;

            return true;
        }
    }
}
