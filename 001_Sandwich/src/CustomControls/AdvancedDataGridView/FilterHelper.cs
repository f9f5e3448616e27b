/*
 * Holds event data for filter widgets and helpers that read filter values stored as loose objects,
 * including Json.NET JArray values. Each Try method resets its out value first and reports whether
 * the input could be read.
 */
namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public class FilterWidgetValueChangedEventArgs : EventArgs
    {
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

    public static class IFilterHelper
    {
        public static bool TryGetDecimal(object obj, out decimal? value)
        {
            value = default;
            if (obj == null || obj.ToString() == null) return false;
            if (obj is decimal decSel)
            {
                value = decSel;
                return true;
            }
            // Falls back to parsing the text with the current culture; for example, a boxed int 3
            // becomes "3" and then 3m.
            if (decimal.TryParse(obj.ToString(), out decimal decSelParsed))
            {
                value = decSelParsed;
                return true;
            }
            return false;
        }
        public static bool TryGetObjectList<T>(object obj, out List<object>? value)
        {
            value = null;
            if (obj == null) return false;
            // Checks run in order, and a later match overwrites value. A List<object> comes back
            // as the same reference, while JArray and List<T> inputs become new lists.
            if (obj is Newtonsoft.Json.Linq.JArray jsonArr)
            {
                value = jsonArr.ToObject<List<T>>().Cast<object>().ToList();
            }
            if (obj is List<T> lstT)
            {
                value = lstT.Cast<object>().ToList();
            }
            if (obj is List<object> arrObj)
            {
                value = arrObj;
            }
            return value != null;
        }

        public static bool TryGetEnumValue<T>(object obj, out T value) where T : Enum
        {
            value = default!;
            // The Enum constraint still admits System.Enum itself, which this rejects.
            if (!typeof(T).IsEnum) return false;
            if (obj == null) return false;
            // A boxed int is neither long nor T, so it yields false.
            if (obj is long valSTD)
            {
                value = (T)Enum.ToObject(typeof(T), valSTD);
                return true;
            }
            else if (obj is T valRaw)
            {
                value = valRaw;
                return true;
            }
            // Either branch above returns true, even for a long outside the defined enum values;
            // any other input is unreadable.
            return false;
        }
    }
}
