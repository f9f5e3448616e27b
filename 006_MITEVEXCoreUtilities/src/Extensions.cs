using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MITEVEX.Core.Utilities;

public static class Extensions
{
    /// <summary>
    /// Flattens only when the fault holds several inner exceptions or nests an AggregateException.
    /// Otherwise the original task, including a cancelled one, passes through unchanged.
    /// </summary>
    public static Task WithAggregatedExceptions(this Task myTask)
    {
        var continuationTask = myTask.ContinueWith(
            antecedent =>
            {
                if (antecedent.IsFaulted && antecedent.Exception is { InnerExceptions.Count: > 1 } or
                        {
                            InnerException: AggregateException
                        })
                {
                    return Task.FromException(antecedent.Exception.Flatten());
                }
                else
                {
                    return antecedent;
                }
            }, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
        //This will "unwrap" the task and return the inner task
        return continuationTask.Unwrap();
    }

    public static async Task<T> WithAggregatedExceptions<T>(this Task<T> myTask)
    {
        await ((Task)myTask).WithAggregatedExceptions();
        return myTask.Result;
    }


    /// <summary>
    ///  Use only with timestamps
    /// </summary>
    /// <param name="date"></param>
    /// <param name="ticks"></param>
    /// <returns></returns>
    public static DateTime Trim(this DateTime date, long ticks)
    {
        // Rounds down to a multiple of ticks, keeping Kind. ticks must be nonzero. Example: ticks
        // = TimeSpan.TicksPerMinute turns 10:42:37 into 10:42:00.
        return new DateTime(date.Ticks - date.Ticks % ticks, date.Kind);
    }


    /// <summary>
    /// Get the entity count fast. This method does not trigger any enumeration
    /// </summary>
    /// <param name="items">The entity used to get the count</param>
    /// <param name="count">Return the count of the entity</param>
    /// <returns>Return TRUE when the count is fast retrieved, else FALSE and count =0</returns>
    public static bool TryGetCountFast(this IEnumerable items, out int count)
    {
        switch (items)
        {
            case ICollection col:
                {
                    count = col.Count;
                    return true;
                }
            // Through covariance this matches only collections of reference types. Other
            // collections without ICollection fall to default.
            case IReadOnlyCollection<object> genCol:
                {
                    count = genCol.Count;
                    return true;
                }
            default:
                {
                    count = 0;
                    return false;
                }
        }
    }

    /// <summary>
    /// Get the entity count. This method will trigger the enumeration.
    /// </summary>
    /// <param name="items">The entity used to get the count</param>
    /// <returns>The count of items.</returns>
    public static int Count(this IEnumerable items)
    {
        if (TryGetCountFast(items, out var count))
            return count;

        // A null argument fails the fast path and counts as 0.
        return items is null ? 0 : Enumerable.Count(items.Cast<object>());
    }

}
