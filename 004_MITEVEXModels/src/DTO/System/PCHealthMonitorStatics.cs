/*
 * Fixed display labels for machine health metrics, grouped by prefix into Storage, Memory and
 * ThreadPool, plus CPU use and UI responsiveness. Within a group, the letter in parentheses orders
 * the entries, so an ordinal sort lists Memory (a) through Memory (w) in sequence. Because these
 * strings are const, their values are copied into every assembly that uses them. Editing one
 * therefore reaches only code rebuilt against the new text.
 */
using System;
using System.Linq;

namespace MITEVEX.Models.DTO.System
{
    public static class PCHealthMonitorStatics
    {
        public const string StorageAvailableCapacity = "Storage (a): Available capacity in Gb on disk running Sandwich";
        /// <summary>
        /// Memory labels name the Process or GC source of each figure, such as WorkingSet64 or
        /// PrivateMemorySize64, and state their unit in the text.
        /// </summary>
        public const string SWTotalMemUsage = "Memory (a): Total usage in Mb (from WorkingSet64)";
        public const string SWPhysicalMemUsage = "Memory (b): Physical usage in Mb (from PrivateMemorySize64)";
        public const string SWPhysicalMemUsage2 = "Memory (c): Physical usage in Mb (from PagedMemorySize64)";
        /// <summary>
        /// This label describes a difference of two properties; for example, a working set of 900
        /// Mb and private memory of 700 Mb would give 200.
        /// </summary>
        public const string SWPagedMemUsage = "Memory (d): Written to disk (WorkingSet64 - PrivateMemorySize64)";
        public const string GCHeapSize = "Memory (e): GC Heap Size in Mb";
        public const string GCTotalCommittedMemory = "Memory (f): GC Total Committed Memory in Mb";
        public const string GCTotalAvailableMemoryBytes = "Memory (g): GC Total Available Memory in Mb";
        public const string GCFragmentation = "Memory (h): GC Fragmented Bytes in Mb";
        public const string GCMemoryLoadBytes = "Memory (i): GC Memory Load in Mb";
        public const string GCHighMemoryLoadThresholdBytes = "Memory (j): GC High Memory Load Threshold in Mb";
        public const string GCGen0Size = "Memory (k): GC Gen 0 Size in Mb";
        public const string GCGen1Size = "Memory (l): GC Gen 1 Size in Mb";
        public const string GCGen2Size = "Memory (m): GC Gen 2 Size in Mb";
        public const string GCGeneration = "Memory (n): GC Collection Generation";
        public const string GCPromotedBytes = "Memory (o): GC Promoted Bytes";
        public const string GCFinalizationPendingCount = "Memory (p): GC Finalization Pending Count";
        public const string GCConcurrent = "Memory (q): GC Concurrent";
        public const string GCCompacted = "Memory (r): GC Compacted";
        public const string GCGeneration0Count = "Memory (s): GC Generation 0 Count";
        public const string GCGeneration1Count = "Memory (t): GC Generation 1 Count";
        public const string GCGeneration2Count = "Memory (u): GC Generation 2 Count";
        public const string GCPauseTimePercentage = "Memory (v): GC Pause Time Percentage";
        public const string GCLastPauseDuration = "Memory (w): GC Last Pause Duration in Ms";
        public const string SWCPUUtilisation = "Sandwich % CPU Utilisation";
        public const string SWUIResponsive = "Sandwich UI is responsive";
        /// <summary>
        /// ThreadPool labels run from (a) to (f): counts in (a) to (e), and latency in ms in (f).
        /// </summary>
        public const string ThreadpoolThreadCount = "ThreadPool (a): ThreadCount (created)";
        public const string ThreadpoolActiveWorkerThreads = "ThreadPool (b): Active Worker Threads (in use)";
        public const string ThreadpoolActiveIOThreads = "ThreadPool (c): Active IO Threads (in use)";
        public const string ThreadpoolPendingWorkItemCount = "ThreadPool (d): Pending Work Item Count (queued)";
        public const string ThreadpoolPeriodicCompletedWorkItemCount = "ThreadPool (e): Completed Work Item Count (in interval)";
        public const string ThreadpoolLatency = "ThreadPool (f): Latency (ms)";
    }
}
