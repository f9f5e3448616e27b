/*
 * Formats a BufferStatus as one text line of eight fields joined by " : ", and each of the seven
 * methods moves a different field to the front. The other fields keep one fixed order: name,
 * configuration, length, average runtime, throughput, percent used, discard flag and run time.
 * Zero-padded widths keep the columns aligned, so that text order follows numeric order for the
 * padded leading fields.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.Interfaces;
using System.Collections.Concurrent;
using System.Threading.Channels;
using System.Timers;

namespace MITEVEX.Utilities.Buffers
{
    public static class Extensions
    {
        public static string DisplayNameFirst(this BufferStatus bufferStatus)
        {
            // D6 zero-pads an integer to six digits, so a Length of 42 gives "000042". The custom
            // 000000 format rounds AvgRuntime to a whole number, so 12.6 gives "000013". The 0.0
            // format keeps one decimal, so 87.26 gives "87.3". The time shows only hours through
            // milliseconds, with no date.
            return $"{bufferStatus.Name} : {bufferStatus.Configuration} : {bufferStatus.Length:D6} : {bufferStatus.AvgRuntime:000000}ms : {bufferStatus.ThroughputInLastMinute:D6}/min : {bufferStatus.PercentUsed:0.0}% : {bufferStatus.DiscardWork} : {bufferStatus.UTCTimeWhenActionRan:HH:mm:ss.fff}";
        }

        public static string DisplayLengthFirst(this BufferStatus bufferStatus)
        {
            // With the padded length first, lines sorted as text are ordered by queue length as
            // long as lengths stay below 1000000; a larger value gains a seventh digit and falls
            // out of that order.
            return $"{bufferStatus.Length:D6} : {bufferStatus.Name} : {bufferStatus.Configuration} : {bufferStatus.AvgRuntime:000000}ms : {bufferStatus.ThroughputInLastMinute:D6}/min : {bufferStatus.PercentUsed:0.0}% : {bufferStatus.DiscardWork} : {bufferStatus.UTCTimeWhenActionRan:HH:mm:ss.fff}";
        }

        public static string DisplayAvgRuntimeFirst(this BufferStatus bufferStatus)
        {
            return $"{bufferStatus.AvgRuntime:000000}ms : {bufferStatus.Name} : {bufferStatus.Configuration} : {bufferStatus.Length:D6} : {bufferStatus.ThroughputInLastMinute:D6}/min : {bufferStatus.PercentUsed:0.0}% : {bufferStatus.DiscardWork} : {bufferStatus.UTCTimeWhenActionRan:HH:mm:ss.fff}";
        }

        public static string DisplayThroughputFirst(this BufferStatus bufferStatus)
        {
            return $"{bufferStatus.ThroughputInLastMinute:D6}/min : {bufferStatus.Name} : {bufferStatus.Configuration} : {bufferStatus.Length:D6} : {bufferStatus.AvgRuntime:000000}ms : {bufferStatus.PercentUsed:0.0}% : {bufferStatus.DiscardWork} : {bufferStatus.UTCTimeWhenActionRan:HH:mm:ss.fff}";
        }
        public static string DisplayPercentUsedFirst(this BufferStatus bufferStatus)
        {
            return $"{bufferStatus.PercentUsed:0.0}% : {bufferStatus.Name} : {bufferStatus.Configuration} : {bufferStatus.Length:D6} : {bufferStatus.AvgRuntime:000000}ms : {bufferStatus.ThroughputInLastMinute:D6}/min : {bufferStatus.DiscardWork} : {bufferStatus.UTCTimeWhenActionRan:HH:mm:ss.fff}";
        }

        public static string DisplayDiscardWorkFirst(this BufferStatus bufferStatus)
        {
            return $"{bufferStatus.DiscardWork} : {bufferStatus.Name} : {bufferStatus.Configuration} : {bufferStatus.Length:D6} : {bufferStatus.AvgRuntime:000000}ms : {bufferStatus.ThroughputInLastMinute:D6}/min : {bufferStatus.PercentUsed:0.0}% : {bufferStatus.UTCTimeWhenActionRan:HH:mm:ss.fff}";
        }

        public static string DisplayUTCTimeWhenActionRanFirst(this BufferStatus bufferStatus)
        {
            // HH is the 24-hour clock and no date is shown, so text order matches time order only
            // within a single day.
            return $"{bufferStatus.UTCTimeWhenActionRan:HH:mm:ss.fff} : {bufferStatus.Name} : {bufferStatus.Configuration} : {bufferStatus.Length:D6} : {bufferStatus.AvgRuntime:000000}ms : {bufferStatus.ThroughputInLastMinute:D6}/min : {bufferStatus.PercentUsed:0.0}% : {bufferStatus.DiscardWork}";
        }
    }
}
