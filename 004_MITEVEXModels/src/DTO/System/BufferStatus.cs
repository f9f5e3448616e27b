/*
 * Holds one reading for a named buffer: its Guid, configuration text, queue length, average
 * runtime, throughput over the last minute, percentage used, discard flag and the UTC time it was
 * taken.
 */
using MITEVEX.Models.DTO.Private;
using System.Text.Json.Serialization;
using System.Text.Json;
using System;
namespace MITEVEX.Models.DTO.System
{
    public class BufferStatus
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Configuration { get; set; }
        public int Length { get; set; }
        public double AvgRuntime { get; set; }
        public int ThroughputInLastMinute { get; set; }
        public double PercentUsed { get; set; }
        public bool DiscardWork { get; set; }
        public DateTime UTCTimeWhenActionRan { get; set; }
    }
}
