/*
 * Samples runtime counters from the current process over a fixed window through an EventPipe
 * session and shows the latest value of each counter as a text table. RecordRuntimeEvents starts
 * StartLogging on a background task, waits five seconds, calls Stop, then has LogEvents write the
 * table into the caller's StringBuilder. StartLogging opens the session and blocks in
 * source.Process. On that thread, OnEventWritten stores each System.Runtime payload in _metrics,
 * keyed by counter name. _metricsLock guards that dictionary between the event thread and the
 * thread that formats it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Tracing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Diagnostics.NETCore.Client;
using Microsoft.Diagnostics.Tracing;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Time;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.PC;

public class SystemMetricsLogger : IDisposable
{
    private EventPipeSession _session;
    private CancellationTokenSource _cts;
    private Task _loggingTask;
    private readonly ILogger _logger;
    /// <summary>
    /// Holds one entry per counter Name. A later event for the same counter replaces the earlier
    /// one, so only the last sample is kept.
    /// </summary>
    private Dictionary<string, RuntimeEventPayload> _metrics = new();
    private readonly object _metricsLock = new();

    public SystemMetricsLogger(ILogger logger)
    {
        _logger = logger;
    }

    public async Task RecordRuntimeEvents(StringBuilder sb)
    {
        _cts = new CancellationTokenSource();
        _loggingTask = Task.Run(() => StartLogging(_cts.Token), _cts.Token);

        // With a one-second counter interval, this window gives about five updates per counter,
        // and only the last of them reaches the table.
        await Task.Delay(5000);

        Stop();

        LogEvents(sb);
    }

    /// <summary>
    /// _session is still null if StartLogging has not opened it yet, hence the null check. Stopping
    /// the session ends the event stream, so source.Process returns and the background task can
    /// finish.
    /// </summary>
    public void Stop()
    {
        _cts.Cancel();
        _session?.Stop();
    }

    private async Task StartLogging(CancellationToken token)
    {
        try
        {
            var client = new DiagnosticsClient(Process.GetCurrentProcess().Id);
            var providers = new List<EventPipeProvider>
            {
                new EventPipeProvider("System.Runtime", EventLevel.Informational, -65L,
                    new Dictionary<string, string> { { "EventCounterIntervalSec", "1" } }),
                // Network events
                new EventPipeProvider("System.Net.Http", EventLevel.Informational, 0xF00000000000, null),
                new EventPipeProvider("System.Net.Sockets", EventLevel.Informational, 0xF00000000000, null),
            };

            // Requests rundown events and a 256 MB circular buffer for the session.
            _session = client.StartEventPipeSession(providers, true, 256);
            using var source = new EventPipeEventSource(_session.EventStream);
            // Dynamic.All sends every parsed event to OnEventWritten. The handler filters by
            // provider, so the network providers' events are dropped there.
            source.Dynamic.All += OnEventWritten;

            source.Process();
        }
        catch (Exception ex)
        {
            // An error while logging is swallowed, so the background task never ends in an
            // exception.
            try
            {
                await _logger.Error(ex, nameof(StartLogging));
            }
            catch (Exception)
            {
            }
        }
    }

    private void LogEvents(StringBuilder sb)
    {
        string tabularString;
        lock (_metricsLock)
        {
            tabularString = GetDictionaryAsTable(_metrics);
        }
        sb.AppendLine(tabularString);
    }

    private void OnEventWritten(TraceEvent traceEvent)
    {
        try
        {
            if (traceEvent.ProviderName == "System.Runtime")
            {
                _ = $"Time: {SWDateTime.Now}, Provider: {traceEvent.ProviderName}, Event: {traceEvent.EventName}, Payload: {traceEvent.PayloadValue(0)}";
                // The first payload field is turned into text and deserialized as a wrapper whose
                // Payload member holds the counter data.
                var runtimePayload = SWSerializer.Deserialize<RuntimeEventPayloadWrapper>(traceEvent.PayloadValue(0).ToString());
                lock (_metricsLock)
                {
                    _metrics[runtimePayload.Payload.Name] = runtimePayload.Payload;
                }
            }
        }
        catch (Exception ex)
        {
            // A bad or unexpected payload is logged at debug level and that event is skipped. The
            // event loop keeps running.
            _logger?.Debug(ex.Message);
        }
    }

    private void OnAllocEventWritten(TraceEvent traceEvent)
    {
        if (traceEvent.EventName == "GC/AllocAwareAlloc")
        {
            var typeName = traceEvent.PayloadByName("TypeName").ToString();
            var allocationAmount = traceEvent.PayloadByName("AllocationAmount").ToString();
            var allocationKind = traceEvent.PayloadByName("AllocationKind").ToString();
            var log = $@"Time: {SWDateTime.Now}, Type: {typeName}, Allocation Amount: {allocationAmount}, Allocation Kind: {allocationKind}";
            _logger?.Debug(log);
        }
    }

    /// <summary>
    /// Builds one row per counter. Values in bytes ("B") are shown in MB and rounded by F0, for
    /// example a Mean of 52,428,800 B shows as 50 with unit MB. Other values are shown as received.
    /// </summary>
    private string GetDictionaryAsTable(Dictionary<string, RuntimeEventPayload> dictionary)
    {
        var headers = new string[] { "Metric", "Mean", "StandardDeviation", "Count", "Min", "Max", "IntervalSec", "Series", "CounterType", "Metadata", "DisplayUnits" };
        var table = new List<string[]>();
        table.Add(headers);

        var megabyte = 1024d * 1024d;
        foreach (var item in dictionary)
        {
            var isByte = item.Value.DisplayUnits == "B";

            var row = new string[]
            {
                item.Value.DisplayName,
                (isByte ? item.Value.Mean / megabyte : item.Value.Mean).ToString("F0"),
                (isByte ? item.Value.StandardDeviation / megabyte : item.Value.StandardDeviation).ToString("F0"),
                item.Value.Count.ToString(),
                (isByte ? item.Value.Min / megabyte : item.Value.Min).ToString("F0"),
                (isByte ? item.Value.Max / megabyte : item.Value.Max).ToString("F0"),
                item.Value.IntervalSec.ToString(),
                item.Value.Series,
                item.Value.CounterType,
                item.Value.Metadata,
                isByte ? "MB" : item.Value.DisplayUnits
            };

            table.Add(row);
        }

        // Each column is as wide as its longest cell, header included, plus two spaces of gap.
        var columnWidths = headers.Select((header, index) => table.Max(row => row[index].Length)).ToArray();
        var stringBuilder = new StringBuilder();
        stringBuilder.AppendLine();
        for (int i = 0; i < headers.Length; i++)
        {
            stringBuilder.Append(headers[i].PadRight(columnWidths[i] + 2));
        }
        stringBuilder.AppendLine();

        foreach (var row in table.Skip(1))
        {
            for (int i = 0; i < row.Length; i++)
            {
                stringBuilder.Append(row[i].PadRight(columnWidths[i] + 2));
            }
            stringBuilder.AppendLine();
        }

        return stringBuilder.ToString();
    }

    public void Dispose()
    {
        _session?.Dispose();
        _session = null;

        _cts?.Dispose();
        _cts = null;

        // After Dispose, _metrics is null, so the instance cannot record or format again.
        _metrics = null;
    }
}
