/*
 * Conversions that read loosely typed filter values, such as JSON-deserialized objects, into
 * decimals, lists and enums.
 */
using Newtonsoft.Json.Linq;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public static class IFilterHelper
    {
        /// <summary>
        /// A decimal is used as is. Any other value is parsed from its ToString text with the
        /// current culture, so "12.5" gives 12.5 and "abc" returns false.
        /// </summary>
        public static bool TryGetDecimal(object? obj, out decimal? value)
        {
            value = null;

            if (obj is null || obj.ToString() is null)
            {
                return false;
            }

            if(obj is decimal decVal)
            {
                value = decVal;
                return true;
            }


            if(decimal.TryParse(obj.ToString(), out var variable))
            {
                value = variable;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Accepts a JArray (converted through List&lt;T&gt;), a List&lt;T&gt;, or a
        /// List&lt;object&gt;. A List&lt;object&gt; is returned as the same instance. Checks run in
        /// order and a later match overwrites an earlier one.
        /// </summary>
        public static bool TryGetObjectList<T>(object? obj, out List<object>? value)
        {
            value = null;
            if (obj is null)
            {
                return false;
            }

            if (obj is JArray jArray)
            {
                value = jArray.ToObject<List<T>>()?.Cast<object>()?.ToList();
            }

            if (obj is List<T> launchTypes)
            {
                value = launchTypes.Cast<object>().ToList();
            }

            if (obj is List<object> launchTypesObjects)
            {
                value = launchTypesObjects;
            }

            return (value != null);
        }

        /// <summary>
        /// Only a boxed long, which Json.NET uses for integers, or an actual T is accepted. A boxed
        /// int returns false.
        /// </summary>
        public static  bool TryGetEnumValue<T>(object? obj, out T? value) where T : Enum
        {
            value = default(T);

            if(!typeof(T).IsEnum)
            {
                return false;
            }
            if(obj is null)
            {
                return false;
            }
            if(obj is long longValue)
            {
                value = (T)Enum.ToObject(typeof(T), longValue);
            }
            else if(obj is T tVal)
            {
                value = tVal;
            }
            else
            {
                return false;
            }

            return (value is not null);
        }
    }
}
