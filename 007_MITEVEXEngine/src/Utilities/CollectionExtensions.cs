using ConcurrentCollections;

namespace MITEVEX.Engine.Utilities
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Makes the dictionary hold exactly the given entries: each is added or overwritten, then
        /// keys that are not given are removed. It is never empty in between.
        /// </summary>
        public static void UpdateToOnly<TKey, TValue>(this SWConcDictionary<TKey, TValue> target, IEnumerable<KeyValuePair<TKey, TValue>> source)
        {
            UpdateToOnlyWithFeedback(target, source);
        }

        /// <summary>
        /// As UpdateToOnly; true when an entry was added, changed or removed.
        /// </summary>
        public static bool UpdateToOnlyWithFeedback<TKey, TValue>(this SWConcDictionary<TKey, TValue> target, IEnumerable<KeyValuePair<TKey, TValue>> source)
        {
            var changed = false;
            var keys = new HashSet<TKey>();
            foreach (var kvp in source)
            {
                keys.Add(kvp.Key);
                if (!target.TryGetValue(kvp.Key, out var existing) || !EqualityComparer<TValue>.Default.Equals(existing, kvp.Value))
                {
                    target[kvp.Key] = kvp.Value;
                    changed = true;
                }
            }
            foreach (var key in target.Keys)
            {
                if (!keys.Contains(key) && target.TryRemove(key, out _))
                    changed = true;
            }
            return changed;
        }

        /// <summary>
        /// Makes the set hold exactly the given items, adding the new ones before removing the rest.
        /// </summary>
        public static void UpdateToOnly<T>(this ConcurrentHashSet<T> target, IEnumerable<T> source)
        {
            var items = new HashSet<T>(source);
            foreach (var item in items)
                target.Add(item);
            foreach (var item in target.ToList())
            {
                if (!items.Contains(item))
                    target.TryRemove(item);
            }
        }

        /// <summary>
        /// Runs every action at once. Subscribers still running after stallThreshold are logged
        /// by their method, then all are awaited.
        /// </summary>
        public static async Task WhenAllWithStallDiagnostics(this List<(Delegate sub, Func<Task> action)> tasks, MITEVEX.Models.Interfaces.ILogger logger, string callerName, TimeSpan stallThreshold)
        {
            var running = tasks.Select(t => (t.sub, task: t.action())).ToList();
            var all = Task.WhenAll(running.Select(r => r.task));
            if (await Task.WhenAny(all, Task.Delay(stallThreshold)) != all)
            {
                foreach (var (sub, task) in running.Where(r => !r.task.IsCompleted))
                    await logger.Warn($"{callerName}: subscriber {sub.Method.DeclaringType?.Name}.{sub.Method.Name} has not finished after {stallThreshold.TotalSeconds} s.");
            }
            await all;
        }

        public static decimal Median(this IEnumerable<decimal> values)
        {
            var sorted = values.OrderBy(x => x).ToArray();
            if (sorted.Length == 0)
                return 0m;
            var middle = sorted.Length / 2;
            return sorted.Length % 2 == 1 ? sorted[middle] : (sorted[middle - 1] + sorted[middle]) / 2m;
        }

        /// <summary>
        /// With n - 1 in the divisor; 0 for fewer than two values.
        /// </summary>
        public static decimal SampleStandardDeviation(this IEnumerable<decimal> values)
        {
            var list = values.ToList();
            if (list.Count < 2)
                return 0m;
            var mean = list.Average();
            var variance = list.Sum(x => (x - mean) * (x - mean)) / (list.Count - 1);
            return (decimal)Math.Sqrt((double)variance);
        }
    }
}
