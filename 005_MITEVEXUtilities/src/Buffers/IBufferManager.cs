/*
 * Creates, tracks and disposes named buffers that queue items and run an async action on them, and
 * reports their state as sorted text for diagnostics. The factories differ in which items reach
 * the action: all items, the last item with a millisecond delay after each run, straight through,
 * or one channel per key from getKey. Each factory takes an optional predicate that is applied
 * before enqueueing. A diagnostic tool is injected separately. The internal checks take a queue
 * length or run times together with the buffer name.
 */
using MITEVEX.Models.DTO.System;

namespace MITEVEX.Utilities.Buffers
{
    public interface IBufferManager 
    {
        void InjectDiagnosticTool(IDiagnosticTool diagnosticTool);
        SWSingleActionBuffer<T> CreateAllItemsBuffer<T>(Func<T, Task> asyncActionToRunOnAllItems, string name, Func<T, bool> filterOutBeforeEnqueue = null);
        SWSingleActionBuffer<T> CreateLastItemBuffer<T>(Func<T, Task> asyncActionToRunOnLastItem, int millisecondDelayAfterEachRunAction, string name, Func<T, bool> filterOutBeforeEnqueue = null);
        SWSingleActionBuffer<T> CreateStraightThroughBuffer<T>(Func<T, Task> asyncActionToRunOnAllItems, string name, Func<T, bool> filterOutBeforeEnqueue = null);
        SWBuffer<T> CreateChannelPerKeyBuffer<T>(Func<T, Task> asyncActionToRunOnLastItem, int millisecondDelayAfterEachRunAction, Func<T, string> getKey, string name, Func<T, bool> filterOutBeforeEnqueue = null);
        List<BufferStatus> GetBufferStatuses();
        List<string> GetBuffersStateOrderedByName();
        List<string> GetBuffersStateOrderedBySize();
        List<string> GetBuffersStateOrderedByAvgRuntime();
        List<string> GetBuffersStateOrderedByThroughput();
        List<string> GetBuffersStateOrderedByPercentUsed();
        List<string> GetBuffersStateOrderedByDiscardWork();
        List<string> GetBuffersStateOrderedByUTCTimeWhenActionRan();
        List<string> GetBuffersWithLotsOfEntries(int numberOfEntries);
        List<string> GetBufferSummaryForDiagnosticTest();
        internal Task CheckQueueLengthAndRunQuickDiagnosticIfNecessary(int queueLength, string bufferName);
        internal Task CheckForAboveAverageRunTimeAndRunQuickDiagnosticIfNecessary<T>(bool gen2GCHappened, double elapsedMilliseconds, double averageMilliseconds, string bufferName, T item);
        /// <summary>
        /// Changes discard mode for one buffer, found by name.
        /// </summary>
        Task SetBufferDiscardWork(string bufferName, bool discardWork);
        bool DisposeOfBuffer(SWBufferBase bufferToDispose);
        public void Dispose();





    }
}
