/*
 * Data shapes used by the diagnostics code. RuntimeEventPayloadWrapper and RuntimeEventPayload
 * receive the JSON text of a System.Runtime counter event, which SystemMetricsLogger keeps by
 * Name. TypeInfo is the per-type-name total of instance count, summed byte size and instances that
 * HeapAnalyzer builds.
 */
using System.Collections.Generic;
using Microsoft.Diagnostics.Runtime;

namespace MITEVEX.Engine.PC;

public class RuntimeEventPayloadWrapper
{
    public RuntimeEventPayload Payload { get; set; }
}

public class RuntimeEventPayload
{
    public string Name { get; set; }

    public string DisplayName { get; set; }

    public ulong Mean { get; set; }

    public ulong StandardDeviation { get; set; }

    public ulong Count { get; set; }

    public ulong Min { get; set; }

    public ulong Max { get; set; }

    public double IntervalSec { get; set; }

    public string Series { get; set; }

    public string CounterType { get; set; }

    public string Metadata { get; set; }

    public string DisplayUnits { get; set; }
}

public class TypeInfo
{
    public string TypeName { get; set; }
    public int Count { get; set; }
    public ulong TotalSize { get; set; }
    public List<ClrObject> Objects { get; set; }
}
