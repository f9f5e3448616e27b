/*
 * Wraps a ConcurrentDictionary and exposes it through the generic, read-only and non-generic
 * dictionary and collection interfaces, plus its atomic methods such as GetOrAdd, AddOrUpdate,
 * TryUpdate and TryRemove. The inner dictionary is the only state, and every member reads or
 * writes it directly. Most key and value properties rebuild a List on each access, so callers get
 * snapshots that later writes don't touch. Both CopyTo versions first take one array snapshot,
 * then check space against it, then copy from it.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using MITEVEX.Core.Utilities;

namespace MITEVEX.Engine.Utilities
{
    /// <summary>
    /// Many members are explicit interface implementations, so they can be reached only by casting
    /// to that interface; the public members cover everyday use.
    /// </summary>
    public class SWConcDictionary<TKey, TValue> :
        ICollection<KeyValuePair<TKey, TValue>>,
        IEnumerable<KeyValuePair<TKey, TValue>>,
        IEnumerable,
        IDictionary<TKey, TValue>,
        IReadOnlyCollection<KeyValuePair<TKey, TValue>>,
        IReadOnlyDictionary<TKey, TValue>,
        ICollection,
        IDictionary
    {
        /// <summary>
        /// Assigned only in the constructors and never replaced afterwards.
        /// </summary>
        private ConcurrentDictionary<TKey, TValue> _concurrentDictionary;
        public SWConcDictionary() => _concurrentDictionary = new();
        /// <summary>
        /// Duplicate keys in the collection make the inner constructor throw an ArgumentException.
        /// </summary>
        public SWConcDictionary(IEnumerable<KeyValuePair<TKey, TValue>> collection) => _concurrentDictionary = new(collection);
        public SWConcDictionary(IEqualityComparer<TKey> comparer) => _concurrentDictionary = new(comparer);
        public SWConcDictionary(IEnumerable<KeyValuePair<TKey, TValue>> collection, IEqualityComparer<TKey> comparer) => _concurrentDictionary = new(collection, comparer);
        /// <summary>
        /// Both numbers pass through unchanged; the inner constructor rejects a concurrency level
        /// below 1 or a negative capacity.
        /// </summary>
        public SWConcDictionary(int concurrencyLevel, int capacity) => _concurrentDictionary = new(concurrencyLevel, capacity);
        public SWConcDictionary(int concurrencyLevel, IEnumerable<KeyValuePair<TKey, TValue>> collection, IEqualityComparer<TKey> comparer) => _concurrentDictionary = new(concurrencyLevel, collection, comparer);
        public SWConcDictionary(int concurrencyLevel, int capacity, IEqualityComparer<TKey> comparer) => _concurrentDictionary = new(concurrencyLevel, capacity, comparer);


        /// <summary>
        /// Count is a moment-in-time value; with other threads writing, it may already differ by
        /// the next call.
        /// </summary>
        public int Count => _concurrentDictionary.Count;
        public bool IsEmpty => _concurrentDictionary.IsEmpty;
        public IEqualityComparer<TKey> Comparer => _concurrentDictionary.Comparer;
        /// <summary>
        /// Each access enumerates the inner dictionary into a new List. With 3 entries, every call
        /// allocates a fresh 3-element list, and adding to that list never changes the dictionary.
        /// </summary>
        public ICollection<TKey> Keys => _concurrentDictionary.Select(kvp => kvp.Key).ToList();
        public ICollection<TValue> Values => _concurrentDictionary.Select(kvp => kvp.Value).ToList();
        /// <summary>
        /// Same snapshot as Keys, typed as List so callers can index or sort it without casting.
        /// </summary>
        public List<TKey> KeysList => _concurrentDictionary.Select(kvp => kvp.Key).ToList();
        public List<TValue> ValuesList => _concurrentDictionary.Select(kvp => kvp.Value).ToList();
        /// <summary>
        /// Yields DictionaryEntry items, the non-generic form of a pair.
        /// </summary>
        IDictionaryEnumerator IDictionary.GetEnumerator() => ((IDictionary)_concurrentDictionary).GetEnumerator();

        /// <summary>
        /// These read-only views stay lazy. Select runs again on each enumeration and reads the
        /// live dictionary, not a copy.
        /// </summary>
        IEnumerable<TKey> IReadOnlyDictionary<TKey, TValue>.Keys => _concurrentDictionary.Select(kvp => kvp.Key);
        IEnumerable<TValue> IReadOnlyDictionary<TKey, TValue>.Values => _concurrentDictionary.Select(kvp => kvp.Value);
        public bool IsSynchronized => ((ICollection)_concurrentDictionary).IsSynchronized;
        public object SyncRoot => ((ICollection)_concurrentDictionary).SyncRoot;
        public bool IsFixedSize => ((IDictionary)_concurrentDictionary).IsFixedSize;

        ICollection IDictionary.Keys => _concurrentDictionary.Select(kvp => kvp.Key).ToList();
        ICollection IDictionary.Values => _concurrentDictionary.Select(kvp => kvp.Value).ToList();
        bool IDictionary.IsFixedSize => ((IDictionary)_concurrentDictionary).IsFixedSize;
        /// <summary>
        /// Reports writable, so writes through either interface reach the inner dictionary.
        /// </summary>
        bool IDictionary.IsReadOnly => false;
        int ICollection.Count => _concurrentDictionary.Count;
        bool ICollection.IsSynchronized => ((ICollection)_concurrentDictionary).IsSynchronized;
        object ICollection.SyncRoot => ((ICollection)_concurrentDictionary).SyncRoot;

        int ICollection<KeyValuePair<TKey, TValue>>.Count => _concurrentDictionary.Count;
        bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly => false;

        ICollection<TKey> IDictionary<TKey, TValue>.Keys => _concurrentDictionary.Select(kvp => kvp.Key).ToList();
        ICollection<TValue> IDictionary<TKey, TValue>.Values => _concurrentDictionary.Select(kvp => kvp.Value).ToList();

        /// <summary>
        /// The getter returns null for a missing key or a key of the wrong type instead of
        /// throwing. The setter throws when the key or value doesn't fit TKey or TValue.
        /// </summary>
        object? IDictionary.this[object key] { get => ((IDictionary)_concurrentDictionary)[key]; set => ((IDictionary)_concurrentDictionary)[key] = value; }
        /// <summary>
        /// The getter throws KeyNotFoundException for a missing key; the setter adds the key or
        /// overwrites its value.
        /// </summary>
        public TValue this[TKey key] { get => ((IDictionary<TKey, TValue>)_concurrentDictionary)[key]; set => ((IDictionary<TKey, TValue>)_concurrentDictionary)[key] = value; }
        TValue IDictionary<TKey, TValue>.this[TKey key] { get => _concurrentDictionary[key]; set => _concurrentDictionary[key] = value; }


        /// <summary>
        /// Throws an ArgumentException when the key already exists, unlike the indexer, which
        /// overwrites.
        /// </summary>
        void IDictionary.Add(object key, object? value) => ((IDictionary)_concurrentDictionary).Add(key, value);
        void IDictionary.Clear() => _concurrentDictionary.Clear();
        bool IDictionary.Contains(object key) => ((IDictionary)_concurrentDictionary).Contains(key);
        /// <summary>
        /// Removing a key that isn't present does nothing.
        /// </summary>
        void IDictionary.Remove(object key) => ((IDictionary)_concurrentDictionary).Remove(key);
        void ICollection.CopyTo(Array array, int index)
        {
            if (array == null)
                throw new ArgumentNullException(nameof(array));
            if (array.Rank != 1)
                throw new ArgumentException("Array must be single-dimensional.");
            if (array.GetLowerBound(0) != 0)
                throw new ArgumentException("Array must have zero-based indexing.");
            // An index equal to array.Length is allowed, so copying an empty dictionary to the end
            // succeeds; the real space check follows the snapshot.
            if (index < 0 || index > array.Length)
                throw new ArgumentOutOfRangeException(nameof(index), "Index is out of range.");
            // The snapshot is taken once so the length check and the copy see the same entries
            // while other threads write. Checking Count and then copying live entries could
            // overflow if an entry arrived in between.
            var snapshot = _concurrentDictionary.ToArray();
            // Example: array length 10, index 8 and 3 entries gives 10 - 8 = 2 < 3, so this throws
            // before anything is written.
            if (array.Length - index < snapshot.Length)
                throw new ArgumentException("The array has insufficient space to copy the elements.");

            // The target element types are tried in order: pair, DictionaryEntry, then any
            // reference-typed array.
            if (array is KeyValuePair<TKey, TValue>[] pairArray)
                snapshot.CopyTo(pairArray, index);
            else if (array is DictionaryEntry[] dictEntryArray)
            {
                int i = index;
                foreach (var kvp in snapshot)
                    dictEntryArray[i++] = new DictionaryEntry(kvp.Key!, kvp.Value);
            }
            else if (array is object?[] objArray)
            {
                try
                {
                    int i = index;
                    foreach (var kvp in snapshot)
                        objArray[i++] = new KeyValuePair<TKey, TValue>(kvp.Key, kvp.Value);
                }
                catch (ArrayTypeMismatchException)
                {
                    throw new ArgumentException("The array cannot be cast to the appropriate type.");
                }
            }
            else
                throw new ArgumentException("The array cannot be cast to the appropriate type.");
        }

        /// <summary>
        /// Throws when the pair's key already exists, whatever the value.
        /// </summary>
        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)_concurrentDictionary).Add(item);
        void ICollection<KeyValuePair<TKey, TValue>>.Clear() => _concurrentDictionary.Clear();
        /// <summary>
        /// True only when the key is present and its stored value equals the given one.
        /// </summary>
        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)_concurrentDictionary).Contains(item);
        /// <summary>
        /// Same order as the non-generic CopyTo. No rank or lower-bound checks are needed, because
        /// a typed array parameter is always one-dimensional and zero-based.
        /// </summary>
        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            if (array == null)
                throw new ArgumentNullException(nameof(array));
            if (arrayIndex < 0 || arrayIndex > array.Length)
                throw new ArgumentOutOfRangeException(nameof(arrayIndex), "Index is out of range.");
            var snapshot = _concurrentDictionary.ToArray();
            if (array.Length - arrayIndex < snapshot.Length)
                throw new ArgumentException("The array has insufficient space to copy the elements.");

            int i = arrayIndex;
            foreach (var item in snapshot)
                array[i++] = item;
        }
        /// <summary>
        /// Removes atomically, and only when both key and value match; a matching key with a
        /// different value is left in place.
        /// </summary>
        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item) => _concurrentDictionary.TryRemove(item);
        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator() => _concurrentDictionary.GetEnumerator();
        // IDictionary
        void IDictionary<TKey, TValue>.Add(TKey key, TValue value) => ((IDictionary<TKey, TValue>)_concurrentDictionary).Add(key, value);
        bool IDictionary<TKey, TValue>.ContainsKey(TKey key) => _concurrentDictionary.ContainsKey(key);
        /// <summary>
        /// The removed value is discarded; use the public TryRemove to get it.
        /// </summary>
        bool IDictionary<TKey, TValue>.Remove(TKey key) => _concurrentDictionary.TryRemove(key, out _);
        bool IDictionary<TKey, TValue>.TryGetValue(TKey key, [MaybeNullWhen(false)] out TValue value) => TryGetValue(key, out value);
        public bool Contains(KeyValuePair<TKey, TValue> item) => _concurrentDictionary.Contains(item);
        IEnumerator IEnumerable.GetEnumerator() => _concurrentDictionary.GetEnumerator();
        #region IDictionary<TKey, TValue>
        /// <summary>
        /// Under contention the factories run outside the inner lock and may run more than once, so
        /// they should have no side effects. The return value is the one actually stored.
        /// </summary>
        public TValue AddOrUpdate<TArg>(TKey key, Func<TKey, TArg, TValue> addValueFactory, Func<TKey, TValue, TArg, TValue> updateValueFactory, TArg factoryArgument) => _concurrentDictionary.AddOrUpdate(key, addValueFactory, updateValueFactory, factoryArgument);
        /// <summary>
        /// Example: with updateValueFactory (key, old) =&gt; old + 1 and addValue 1, the first call
        /// on a new key returns 1 and the next returns 2.
        /// </summary>
        public TValue AddOrUpdate(TKey key, TValue addValue, Func<TKey, TValue, TValue> updateValueFactory) => _concurrentDictionary.AddOrUpdate(key, addValue, updateValueFactory);
        public TValue AddOrUpdate(TKey key, Func<TKey, TValue> addValueFactory, Func<TKey, TValue, TValue> updateValueFactory) => _concurrentDictionary.AddOrUpdate(key, addValueFactory, updateValueFactory);
        public void Clear() => _concurrentDictionary.Clear();
        public bool ContainsKey(TKey key) => _concurrentDictionary.ContainsKey(key);
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => _concurrentDictionary.GetEnumerator();
        /// <summary>
        /// If the key exists, its stored value is returned and the given value is ignored.
        /// </summary>
        public TValue GetOrAdd(TKey key, TValue value) => _concurrentDictionary.GetOrAdd(key, value);
        public TValue GetOrAdd<TArg>(TKey key, Func<TKey, TArg, TValue> valueFactory, TArg factoryArgument) => _concurrentDictionary.GetOrAdd(key, valueFactory, factoryArgument);
        /// <summary>
        /// The factory may run even when another thread adds first; its result is then discarded
        /// and that thread's value is returned.
        /// </summary>
        public TValue GetOrAdd(TKey key, Func<TKey, TValue> valueFactory) => _concurrentDictionary.GetOrAdd(key, valueFactory);
        /// <summary>
        /// A point-in-time copy, the same kind of snapshot both CopyTo versions use.
        /// </summary>
        public KeyValuePair<TKey, TValue>[] ToArray() => _concurrentDictionary.ToArray();
        public bool TryAdd(TKey key, TValue value) => _concurrentDictionary.TryAdd(key, value);
        public bool TryGetValue(TKey key, [MaybeNullWhen(false)] out TValue value) => _concurrentDictionary.TryGetValue(key, out value);
        public bool TryRemove(KeyValuePair<TKey, TValue> item) => _concurrentDictionary.TryRemove(item);
        public bool TryRemove(TKey key, [MaybeNullWhen(false)] out TValue value) => _concurrentDictionary.TryRemove(key, out value);
        /// <summary>
        /// Replaces only while the current value equals comparisonValue. With 5 stored,
        /// TryUpdate(k, 6, 5) succeeds; a second TryUpdate(k, 7, 5) fails because the value is now
        /// 6.
        /// </summary>
        public bool TryUpdate(TKey key, TValue newValue, TValue comparisonValue) => _concurrentDictionary.TryUpdate(key, newValue, comparisonValue);
        #endregion
    }
}
