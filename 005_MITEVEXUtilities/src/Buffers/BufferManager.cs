/*
 * Keeps a registry of every buffer built through its factory methods, reports their status in
 * several sort orders, runs periodic housekeeping on them and starts throttled background
 * diagnostics when a buffer reports a long queue or a slow item. Each Create method builds a
 * buffer through that type's static factory, passing it the logger and this manager, and adds it
 * to the shared concurrent set. The status, housekeeping, discard and dispose methods all read
 * that same set. A one-shot timer calls DoHouseKeeping on each registered buffer and re-arms
 * itself after every tick. The diagnostic tool arrives later through InjectDiagnosticTool, and
 * until then a triggered check logs an error instead of running it.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.Interfaces;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MITEVEX.Utilities.Buffers;

public class BufferManager : IBufferManager
{
    /// <summary>
    /// Assigned in the constructor and only ever read afterwards, so the null-forgiving uses below
    /// rely on a non-null logger being passed in.
    /// </summary>
    private ILogger? _logger;
    private Timer? _houseKeepingTimer;
    private IDiagnosticTool? _diagnosticTool;
    /// <summary>
    /// The set is keyed on buffer objects, not names, so two buffers may share a name;
    /// SetBufferDiscardWork handles that case.
    /// </summary>
    private ConcurrentCollections.ConcurrentHashSet<SWBufferBase> _buffers = new();
    
    /// <summary>
    /// Starting at MinValue means the first qualifying check is never held back by the 30-minute
    /// throttle.
    /// </summary>
    private DateTime _lastQuickDiagnosticRunTime_QueueLength = DateTime.MinValue;
    /// <summary>
    /// Count of 1, used only with a zero timeout, so callers that find it taken skip the work
    /// instead of queueing.
    /// </summary>
    private SemaphoreSlim _quickDiagnosticTestSemaphore_QueueLength = new(1);

    private DateTime _lastQuickDiagnosticRunTime_AboveAverage = DateTime.MinValue;
    private SemaphoreSlim _quickDiagnosticTestSemaphore_AboveAverage = new(1);

    public BufferManager(ILogger logger)
    {
        _logger = logger;
        _houseKeepingTimer = new (HouseKeepingTimer_Tick);
        // Due in 60 seconds with an infinite period, so it fires once; the tick handler re-arms it
        // at the end, which keeps two housekeeping passes from overlapping.
        _houseKeepingTimer.Change(60 * 1_000, Timeout.Infinite);
    }

    public void InjectDiagnosticTool(IDiagnosticTool diagnosticTool)
    {
        _diagnosticTool = diagnosticTool;
    }

    public SWSingleActionBuffer<T> CreateAllItemsBuffer<T>(Func<T, Task> asyncActionToRunOnAllItems, string name, Func<T, bool> filterOutBeforeEnqueue = null)
    {
        // Adding the buffer to the set is what makes it visible to housekeeping, the status
        // listings, SetBufferDiscardWork and DisposeOfBuffer.
        var buffer = SWAllItemsBuffer<T>.OnlyTheBufferManagerShouldUseThisMethodToCreateBuffers(_logger!, this, asyncActionToRunOnAllItems, name, filterOutBeforeEnqueue);
        _buffers.Add(buffer);
        return buffer;
    }

    public SWSingleActionBuffer<T> CreateLastItemBuffer<T>(Func<T, Task> asyncActionToRunOnLastItem, int millisecondDelayAfterEachRunAction, string name, Func<T, bool> filterOutBeforeEnqueue = null)
    {
        var buffer = SWLastItemBuffer<T>.OnlyTheBufferManagerShouldUseThisMethodToCreateBuffers(_logger!, this, asyncActionToRunOnLastItem, millisecondDelayAfterEachRunAction, name, filterOutBeforeEnqueue);
        _buffers.Add(buffer);
        return buffer;
    }

    public SWSingleActionBuffer<T> CreateStraightThroughBuffer<T>(Func<T, Task> asyncActionToRunOnAllItems, string name, Func<T, bool> filterOutBeforeEnqueue = null)
    {
        var buffer = SWStraightThroughBuffer<T>.OnlyTheBufferManagerShouldUseThisMethodToCreateBuffers(_logger!, this, asyncActionToRunOnAllItems, name, filterOutBeforeEnqueue);
        _buffers.Add(buffer);
        return buffer;
    }

    /// <summary>
    /// Unlike the other factories, this returns SWBuffer&lt;T&gt; and also takes getKey, which it
    /// hands to the buffer.
    /// </summary>
    public SWBuffer<T> CreateChannelPerKeyBuffer<T>(Func<T, Task> asyncActionToRunOnLastItem, int millisecondDelayAfterEachRunAction, Func<T, string> getKey, string name, Func<T, bool> filterOutBeforeEnqueue = null)
    {
        var buffer = SWChannelPerKeyBuffer<T>.OnlyTheBufferManagerShouldUseThisMethodToCreateBuffers(_logger!, this, asyncActionToRunOnLastItem, millisecondDelayAfterEachRunAction, getKey, name, filterOutBeforeEnqueue);
        _buffers.Add(buffer);
        return buffer;
    }

    public List<BufferStatus> GetBufferStatuses()
    {
        return _buffers.Select(x => x.GetBufferStatus()).ToList();
    }
    
    public List<string> GetBuffersStateOrderedByName()
    {
        // Buffers with the same name are listed with the higher PercentUsed first.
        return _buffers.Select(x => x.GetBufferStatus()).OrderBy(x => x.Name).ThenByDescending(x => x.PercentUsed).Select(x => x.DisplayNameFirst()).ToList();
    }

    public List<string> GetBuffersStateOrderedBySize()
    {
        return _buffers.Select(x => x.GetBufferStatus()).OrderByDescending(x => x.Length).ThenByDescending(x => x.PercentUsed).ThenBy(x => x.Name).Select(x => x.DisplayLengthFirst()).ToList();
    }
    
    public List<string> GetBuffersStateOrderedByAvgRuntime()
    {
        return _buffers.Select(x => x.GetBufferStatus()).OrderByDescending(x => x.AvgRuntime).ThenByDescending(x => x.PercentUsed).ThenBy(x => x.Name).Select(x => x.DisplayAvgRuntimeFirst()).ToList();
    }
    
    public List<string> GetBuffersStateOrderedByThroughput()
    {
        return _buffers.Select(x => x.GetBufferStatus()).OrderByDescending(x => x.ThroughputInLastMinute).ThenByDescending(x => x.PercentUsed).ThenBy(x => x.Name).Select(x => x.DisplayThroughputFirst()).ToList();
    }
    
    public List<string> GetBuffersStateOrderedByPercentUsed()
    {
        return _buffers.Select(x => x.GetBufferStatus()).OrderByDescending(x => x.PercentUsed).ThenByDescending(x => x.Length).ThenBy(x => x.Name).Select(x => x.DisplayPercentUsedFirst()).ToList();
    }

    public List<string> GetBuffersStateOrderedByDiscardWork()
    {
        // False sorts before true, so descending puts buffers that discard work first, with no
        // tie-break among the rest.
        return _buffers.Select(x => x.GetBufferStatus()).OrderByDescending(x => x.DiscardWork).Select(x => x.DisplayDiscardWorkFirst()).ToList();
    }
    
    public List<string> GetBuffersStateOrderedByUTCTimeWhenActionRan()
    {
        return _buffers.Select(x => x.GetBufferStatus()).OrderByDescending(x => x.UTCTimeWhenActionRan).ThenByDescending(x => x.PercentUsed).ThenByDescending(x => x.Length).ThenBy(x => x.Name).Select(x => x.DisplayUTCTimeWhenActionRanFirst()).ToList();
    }
    
    public List<string> GetBuffersWithLotsOfEntries(int numberOfEntries)
    {
        // The filter reads Length on the buffer itself before the status is built; with
        // numberOfEntries 100, a buffer holding exactly 100 items is kept.
        return _buffers.Where(x => x.Length >= numberOfEntries).Select(x => x.GetBufferStatus()).OrderByDescending(x => x.Length).ThenBy(x => x.Name).Select(x => x.DisplayLengthFirst()).ToList();
    }

    public List<string> GetBufferSummaryForDiagnosticTest()
    {
        List<string> returnList = new List<string>();
        // Statuses are captured once so all five sections describe the same snapshot; Take(10)
        // simply yields fewer lines when fewer buffers exist.
        List<BufferStatus> statuses = _buffers.Select(x => x.GetBufferStatus()).ToList();
        returnList.Add("Top 10 Buffers by Length: ");
        returnList.AddRange(statuses.OrderByDescending(x => x.Length).ThenByDescending(x => x.PercentUsed).ThenBy(x => x.Name).Take(10).Select(x => x.DisplayLengthFirst()).ToList());
        returnList.Add("Top 10 Buffers by PercentUsed: ");
        returnList.AddRange(statuses.OrderByDescending(x => x.PercentUsed).ThenByDescending(x => x.Length).ThenBy(x => x.Name).Take(10).Select(x => x.DisplayPercentUsedFirst()).ToList());
        returnList.Add("Top 10 Buffers by AvgRuntime: ");
        returnList.AddRange(statuses.OrderByDescending(x => x.AvgRuntime).ThenByDescending(x => x.PercentUsed).ThenBy(x => x.Name).Take(10).Select(x => x.DisplayAvgRuntimeFirst()).ToList());
        returnList.Add("Top 10 Buffers by ThroughputInLastMinute: ");
        returnList.AddRange(statuses.OrderByDescending(x => x.ThroughputInLastMinute).ThenByDescending(x => x.PercentUsed).ThenBy(x => x.Name).Take(10).Select(x => x.DisplayThroughputFirst()).ToList());
        returnList.Add("Full Buffer listing ordered by Name: ");
        returnList.AddRange(statuses.OrderBy(x => x.Name).ThenByDescending(x => x.PercentUsed).Select(x => x.DisplayNameFirst()).ToList());
        return returnList;
    }
    
    /// <summary>
    /// Explicit interface implementation, so it is reachable only through an IBufferManager
    /// reference; it acts only at 1,000 or more queued items and at most once per 30 minutes.
    /// </summary>
    async Task IBufferManager.CheckQueueLengthAndRunQuickDiagnosticIfNecessary(int queueLength, string bufferName)
    {
        if (queueLength >= 1_000 && DateTime.UtcNow >= _lastQuickDiagnosticRunTime_QueueLength.AddMinutes(30))
        {
            // A zero timeout returns false at once if another caller holds the semaphore, so that
            // caller does nothing.
            if (await _quickDiagnosticTestSemaphore_QueueLength.WaitAsync(0))
            {
                try
                {
                    // The timestamp is set before the task is launched, so later callers fail the
                    // time check for the next 30 minutes.
                    _lastQuickDiagnosticRunTime_QueueLength = DateTime.UtcNow;
                    // Not awaited: the method returns once the task is scheduled, and the finally
                    // releases the semaphore right away, so the semaphore covers only the
                    // timestamp update and the scheduling, not the diagnostic itself.
                    Task.Run(async () =>
                    {
                        try
                        {
                            await _logger!.Warn($"Sandwich Buffer '{bufferName}' is filling up and has {queueLength} items queued up - this could be indicative of a problem. Kicking off a quick diagnostic test.");
                            if (_diagnosticTool != null)
                            {
                                await _diagnosticTool.RunQuickDiagnostic();
                            }
                            else
                            {
                                await _logger!.Error("Diagnostic tool has not been set yet in the buffer manager.", nameof(IBufferManager.CheckQueueLengthAndRunQuickDiagnosticIfNecessary));
                            }
                        }
                        catch (Exception e)
                        {
                            // A failure while logging is swallowed, so the background task never
                            // ends faulted.
                            try
                            {
                                await _logger!.Error(e, nameof(IBufferManager.CheckQueueLengthAndRunQuickDiagnosticIfNecessary));
                            }
                            catch (Exception) {}
                        }
                    });
                }
                finally
                {
                    _quickDiagnosticTestSemaphore_QueueLength?.Release();
                }
            }
        }
    }

    async Task IBufferManager.CheckForAboveAverageRunTimeAndRunQuickDiagnosticIfNecessary<T>(bool gen2GCHappened, double elapsedMilliseconds, double averageMilliseconds, string bufferName, T item)
    {
        // It fires only when no gen-2 GC ran, the run took at least 5 ms, the average exceeds 2 ms
        // and the run took at least 20 times the average. For example, with a 3 ms average, 60 ms
        // qualifies and 59 ms does not. It also runs at most once per 5 minutes.
        if (gen2GCHappened == false &&
            elapsedMilliseconds >= 5 &&
            averageMilliseconds > 2 &&
            elapsedMilliseconds >= averageMilliseconds * 20 &&
            DateTime.UtcNow >= _lastQuickDiagnosticRunTime_AboveAverage.AddMinutes(5))
        {
            if (await _quickDiagnosticTestSemaphore_AboveAverage.WaitAsync(0))
            {
                try
                {
                    _lastQuickDiagnosticRunTime_AboveAverage = DateTime.UtcNow;
                    Task.Run(async () =>
                    {
                        try
                        {
                            string serializedItem = string.Empty;
                            if(item != null)
                            {
                                // Relaxed escaping leaves characters such as <, > and non-ASCII
                                // text unescaped, so the item reads naturally in the log.
                                JsonSerializerOptions jsonSerializerOptions = new()
                                {
                                    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                                };
                                serializedItem = SWSerializer.Serialize(item, jsonSerializerOptions);
                            }

                            // Covers both a null item and a serializer that returns an empty
                            // string.
                            if (string.IsNullOrEmpty(serializedItem))
                            {
                                serializedItem = "null or empty";
                            }

                            string messageToLog = $"Sandwich Buffer '{bufferName}' has had an above average runtime. Elapsed: {elapsedMilliseconds:N4}. Average: {averageMilliseconds:N4}. This could be indicative of a problem. Kicking off a quick diagnostic test. The item with the long processing time was: {serializedItem}.";
                            
                            // The same message is logged as a warning in debug builds and only at
                            // debug level otherwise.
                            if (BuildConfigStatics.IsDebug)
                            {
                                await _logger!.Warn(messageToLog);
                            }
                            else
                            {
                                await _logger!.Debug(messageToLog);
                            }

                            if (_diagnosticTool != null)
                            {
                                await _diagnosticTool.RunQuickDiagnostic();
                            }
                            else
                            {
                                await _logger!.Error("Diagnostic tool has not been set yet in the buffer manager.", nameof(IBufferManager.CheckForAboveAverageRunTimeAndRunQuickDiagnosticIfNecessary));
                            }
                        }
                        catch (Exception e)
                        {
                            try
                            {
                                await _logger!.Error(e, nameof(IBufferManager.CheckForAboveAverageRunTimeAndRunQuickDiagnosticIfNecessary));
                            }
                            catch (Exception) {}
                        }
                    });
                }
                finally
                {
                    _quickDiagnosticTestSemaphore_AboveAverage?.Release();
                }
            }
        }
    }
    
    /// <summary>
    /// A timer callback declared async void, so every exception has to be caught here; one that
    /// escaped could not be observed by any caller.
    /// </summary>
    private async void HouseKeepingTimer_Tick(object? state)
    {
        try
        {
            try
            {
                foreach (var buffer in _buffers)
                {
                    // Any exception from a buffer's housekeeping ends the loop for this tick, so
                    // buffers later in the set wait for the next tick.
                    buffer?.DoHouseKeeping();
                }
            }
            catch (Exception e)
            {
                try
                {
                    await _logger!.Error(e, nameof(HouseKeepingTimer_Tick));
                }
                catch (Exception) {}
            }
        }
        finally
        {
            // Re-arming sits in finally so a failed pass still schedules the next one; after
            // Dispose nulls the field, the null-conditional skips re-arming.
            _houseKeepingTimer?.Change(60 * 1_000, Timeout.Infinite);
        }
    }

    public async Task SetBufferDiscardWork(string bufferName, bool discardWork)
    {
        // The match is exact and case-sensitive; every buffer with that name is collected.
        List<SWBufferBase> buffers = _buffers.Where(x => x.Name == bufferName).ToList();
        if (buffers.Count == 0)
        {
            await _logger!.Info("Could not find buffer using bufferName.");
            return;
        }

        if (buffers.Count > 1)
        {
            await _logger!.Info("There are multiple buffers with the same name. They will all be set.");
        }

        foreach (var buffer in buffers)
        {
            buffer.DiscardWork = discardWork;
        }
        await _logger!.Info("Buffer(s) with name " + bufferName + " set DiscardWork to " + discardWork);
    }

    /// <summary>
    /// A null argument counts as success. A buffer that is not registered is still disposed, and
    /// the return value reports only whether it was removed from the set.
    /// </summary>
    public bool DisposeOfBuffer(SWBufferBase bufferToDispose)
    {
        if (bufferToDispose == null)
        {
            return true;
        }
        
        bool result = _buffers.TryRemove(bufferToDispose);
        bufferToDispose.Dispose();
        return result;
    }

    public void Dispose()
    {
        // Stopping the timer before disposing it prevents further callbacks; registered buffers
        // are not disposed here.
        _houseKeepingTimer?.Change(Timeout.Infinite, Timeout.Infinite);
        _houseKeepingTimer?.Dispose();
        _houseKeepingTimer = null;
    }
}
