using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace MITEVEX.Core.Utilities;

/// <summary>
/// ConcurrentDictionary members of newer frameworks that net48 lacks.
/// </summary>
public static class ConcurrentDictionaryCompat
{
    extension<TKey, TValue>(ConcurrentDictionary<TKey, TValue> dictionary)
    {
        /// <summary>Removes the entry only when both its key and its value match.</summary>
        public bool TryRemove(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Remove(item);

        public IEqualityComparer<TKey> Comparer =>
            (typeof(ConcurrentDictionary<TKey, TValue>).GetField("m_comparer", BindingFlags.Instance | BindingFlags.NonPublic)
             ?? typeof(ConcurrentDictionary<TKey, TValue>).GetField("_comparer", BindingFlags.Instance | BindingFlags.NonPublic))
            ?.GetValue(dictionary) as IEqualityComparer<TKey> ?? EqualityComparer<TKey>.Default;
    }
}
