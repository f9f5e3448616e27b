/*
 * Keeps a rolling picture of process and machine health by reacting to the health monitor's change
 * events. Each event reads the latest value of every named metric into the live Snapshot, stores a
 * copy in a 60-entry history, grades each metric into Good, Warning or Critical, and publishes the
 * result to the data buffer. The overall Status is the worst grade across all metrics, and a
 * status-change message goes out only when that level moves. In non-debug builds a large GC heap
 * also starts a background diagnostic run, spaced at least 30 minutes apart. Extra metrics can be
 * registered with a threshold and are graded by a ratio against it.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.PC;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Nannies
{
    public class SystemStatusNanny : NannyBase<SystemPerformanceSnapshot, NannyStatus>
    {
        /// <summary>
        /// Reported as this metric's threshold; the grading in GetThreadpoolLatencyStatus also uses
        /// a fixed Critical limit of 2000 ms that is not reported.
        /// </summary>
        private const int _latencyThreshold = 500; // ms
        private const int _pendingWorkItemCountThreshold = 1000;
        private const int _activeIOThreadsThreshold = 10;
        private const int _threadCountThreshold = 50;

        /// <summary>
        /// Thresholds for metrics added through RegisterAdditionalMetricToReportOn; the built-in
        /// metrics never read from here because GetStatus and GetMetricThreshold match them by name
        /// first.
        /// </summary>
        private SWConcDictionary<string, decimal> _registeredMetricThresholds = new SWConcDictionary<string, decimal>();

        /// <summary>
        /// Reported as the threshold for the four process memory metrics, while their grading
        /// methods compare against the literal 15000 directly.
        /// </summary>
        private const decimal _memoryThreshold = 15000m; // MB
        /// <summary>
        /// Reported as the CPU threshold; GetSWCPUUtilisationStatus uses its own literals 65 and
        /// 85.
        /// </summary>
        private const decimal _CPUtilizationThreshold = 65m; // %

        public override string Name { get; } = "System";

        /// <summary>
        /// Holds copies of past snapshots, trimmed to the newest 60 after each update.
        /// </summary>
        private System.Collections.Concurrent.ConcurrentQueue<SystemPerformanceSnapshot> _history = new System.Collections.Concurrent.ConcurrentQueue<SystemPerformanceSnapshot>();

        private PCHealthMonitor _healthMonitor;

        /// <summary>
        /// Metric names asked of the health monitor on every update; the names must match the
        /// GetStatus and GetMetricThreshold cases character for character, or those metrics fall to
        /// the default branch.
        /// </summary>
        private List<string> _metricStrings = new List<string>();

        private readonly PC.DiagnosticTool _diagnosticTool;

        /// <summary>
        /// Starts at MinValue so the first heap reading over the limit triggers a diagnostic at
        /// once.
        /// </summary>
        private DateTime _lastDiagnosticRunTime = DateTime.MinValue;

        public override SystemPerformanceSnapshot Snapshot { get; protected set; } = new SystemPerformanceSnapshot();

        public override NannyStatus Status { get; protected set; } = new NannyStatus(NannyStatusLevel.Good, Time.SWDateTime.UTCNow);

        public override List<NannyStatus> StatusHistory { get; } = new List<NannyStatus>();

        public SystemStatusNanny(ILogger logger, IBufferManager bufferManager, PCHealthMonitor pCHealthMonitor, PC.DiagnosticTool diagnosticTool, IEngineSettingsService engineSettingsService) : base(logger, bufferManager, engineSettingsService)
        {
            _healthMonitor = pCHealthMonitor;

            _diagnosticTool = diagnosticTool;

            // Updates arrive through this subscription from now on; the later Task.Run fills the
            // snapshot once straight away instead of waiting for the first event.
            _healthMonitor.SubscribeToPerformanceMetricsChanged(SWSubscribeType.Subscribe, OnPerformanceMetricsUpdated);

            _metricStrings.Add("Sandwich UI is responsive");
            _metricStrings.Add("Memory (b): Physical usage in Mb (from PrivateMemorySize64)");
            _metricStrings.Add("Memory (c): Physical usage in Mb (from PagedMemorySize64)");
            _metricStrings.Add("Memory (a): Total usage in Mb (from WorkingSet64)");
            _metricStrings.Add("Memory (d): Written to disk (WorkingSet64 - PrivateMemorySize64)");
            _metricStrings.Add("Sandwich % CPU Utilisation");
            _metricStrings.Add("Storage (a): Available capacity in Gb on disk running Sandwich");
            _metricStrings.Add("ThreadPool (a): ThreadCount (created)");
            _metricStrings.Add("ThreadPool (b): Active Worker Threads (in use)");
            _metricStrings.Add("ThreadPool (c): Active IO Threads (in use)");
            _metricStrings.Add("ThreadPool (d): Pending Work Item Count (queued)");
            _metricStrings.Add("ThreadPool (e): Completed Work Item Count (in interval)");
            _metricStrings.Add("ThreadPool (f): Latency (ms)");

            // GC metrics have no case in GetStatus or GetMetricThreshold, so they are collected
            // and shown but always graded Good with no threshold, unless one of these names is
            // registered through RegisterAdditionalMetricToReportOn.
            _metricStrings.Add("Memory (g): GC Total Available Memory in Mb");
            _metricStrings.Add("Memory (i): GC Memory Load in Mb");
            _metricStrings.Add("Memory (h): GC Fragmented Bytes in Mb");
            _metricStrings.Add("Memory (w): GC Last Pause Duration in Ms");
            _metricStrings.Add("Memory (p): GC Finalization Pending Count");
            _metricStrings.Add("Memory (f): GC Total Committed Memory in Mb");
            _metricStrings.Add("Memory (e): GC Heap Size in Mb");
            _metricStrings.Add("Memory (k): GC Gen 0 Size in Mb");
            _metricStrings.Add("Memory (l): GC Gen 1 Size in Mb");
            _metricStrings.Add("Memory (m): GC Gen 2 Size in Mb");

            Task.Run(async () => await OnPerformanceMetricsUpdated(new EventArgs()));
        }

        public override List<SystemPerformanceSnapshot> History => _history.ToList();

        /// <summary>
        /// Adds a metric to the list read on each update and gives it a threshold. Calling again
        /// with the same name changes nothing: the name is not added twice and the first threshold
        /// is kept.
        /// </summary>
        public void RegisterAdditionalMetricToReportOn(string metricName, decimal threashold)
        {
            if (!_metricStrings.Contains(metricName))
            {
                _metricStrings.Add(metricName);
            }

            if (!_registeredMetricThresholds.TryGetValue(metricName, out _))
            {
                _ = _registeredMetricThresholds.TryAdd(metricName, threashold);
            }
        }

        /// <summary>
        /// Runs on every health monitor event. Any exception is logged, and a failure in logging
        /// itself is swallowed, so this handler never throws back into the monitor.
        /// </summary>
        private async Task OnPerformanceMetricsUpdated(EventArgs e)
        {
            try
            {
                if (!BuildConfigStatics.IsDebug)
                {
                    // A missing heap reading becomes 0, which is below the diagnostic limit, so no
                    // diagnostic starts.
                    RunDiagnosticToolIfNecessary(_healthMonitor.GetLatestPerformanceMetric("Memory (e): GC Heap Size in Mb") ?? 0.0m);
                }

                foreach (var metricString in _metricStrings)
                {
                    // Writes into the live Snapshot; a metric the monitor cannot supply is stored
                    // as null and skipped later by CheckForAlerts.
                    Snapshot.Metrics[metricString] = _healthMonitor.GetLatestPerformanceMetric(metricString);
                    Snapshot.UnstableThresholds[metricString] = GetMetricThreshold(metricString);
                }

                this.Snapshot.SnapshotTime = MITEVEX.Engine.Time.SWDateTime.UTCNow;

                // The history gets a copy so that later writes into the live Snapshot do not
                // rewrite the Metrics already stored there.
                var snapshotCopy = CopyPerformanceMetricPOCO(Snapshot);
                _history.Enqueue(snapshotCopy);

                // Keeps only the newest 60 entries; each History read builds a fresh list from the
                // queue.
                while (History.Count > 60)
                {
                    _history.TryDequeue(out var _);
                }

                // Grading runs before publishing, so the snapshot sent to the data buffer carries
                // this update's Statuses.
                await CheckForAlerts();
                await EnqueueToDataUpdatedBufferIfNotMuted(this.Snapshot);
            }
            catch(Exception ex)
            {
                try
                {
                    await Logger.Error(ex, nameof(OnPerformanceMetricsUpdated));
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Builds new Metrics and Statuses dictionaries from the source's entries and carries over
        /// the time and the UnstableThresholds reference.
        /// </summary>
        private SystemPerformanceSnapshot CopyPerformanceMetricPOCO(SystemPerformanceSnapshot snapshot)
        {
            SystemPerformanceSnapshot copy = new SystemPerformanceSnapshot()
            {
                 Metrics =  new SWConcDictionary<string, decimal?>(snapshot.Metrics),
                  SnapshotTime = snapshot.SnapshotTime,
                   Statuses = new SWConcDictionary<string, NannyStatusLevel> (snapshot.Statuses),
                    UnstableThresholds = snapshot.UnstableThresholds,
            };

            return copy;
        }


        /// <summary>
        /// Grades every metric that has a value, records each grade in Snapshot.Statuses and keeps
        /// the highest one by the enum's order. For example, CPU at 70 (Warning) and latency at
        /// 2500 ms (Critical) give an overall Critical. A metric whose value is null keeps whatever
        /// grade it had before.
        /// </summary>
        private async Task CheckForAlerts()
        {
            NannyStatusLevel newStatus = NannyStatusLevel.Good;

            foreach (var metric in Snapshot.Metrics)
            {
                if (metric.Value != null)
                {
                    var metricStatus = GetStatus(metric);

                    if (metricStatus > newStatus)
                    {
                        newStatus = metricStatus;
                    }

                    Snapshot.Statuses[metric.Key] = metricStatus;
                }
            }

            // If status has changed, update and enqueue
            if (newStatus != Status.StatusLevel)
            {
                var oldStatus = Status;

                Status = new NannyStatus(newStatus, Time.SWDateTime.UTCNow);
                StatusHistory.Add(Status);

                await EnqueueToStatusUpdatedBufferIfNotMuted(new StatusChangedDTO<NannyStatus>(oldStatus, Status));
            }
        }

        /// <summary>
        /// Chooses a grading method by exact metric name. Names with no case are graded by their
        /// registered threshold as a ratio of value to threshold: at 0.5 or below Good, up to 1.0
        /// Warning, above that Critical. With threshold 200, a value of 80 gives 0.4 (Good), 150
        /// gives 0.75 (Warning) and 250 gives 1.25 (Critical). Unregistered or null values are
        /// Good.
        /// </summary>
        private NannyStatusLevel GetStatus(KeyValuePair<string, decimal?> metric)
        {
            switch (metric.Key)
            {
                case "Sandwich UI is responsive":
                    return GetSWUIResponsiveStatus(metric.Value);
                case "Memory (a): Total usage in Mb (from WorkingSet64)":
                    return GetSWTotalMemUsageStatus(metric.Value);
                case "Memory (b): Physical usage in Mb (from PrivateMemorySize64)":
                    return GetSWPhysicalMemUsageStatus(metric.Value);
                case "Memory (c): Physical usage in Mb (from PagedMemorySize64)":
                    return GetSWPhysicalMemUsage2Status(metric.Value);
                case "Memory (d): Written to disk (WorkingSet64 - PrivateMemorySize64)":
                    return GetSWPagedMemUsageStatus(metric.Value);
                case "Sandwich % CPU Utilisation":
                    return GetSWCPUUtilisationStatus(metric.Value);
                case "ThreadPool (a): ThreadCount (created)":
                    return GetThreadpoolThreadCountStatus(metric.Value);
                case "ThreadPool (b): Active Worker Threads (in use)":
                    return GetThreadpoolActiveWorkerThreadsStatus(metric.Value);
                case "ThreadPool (c): Active IO Threads (in use)":
                    return GetThreadpoolActiveIOThreadsStatus(metric.Value);
                case "ThreadPool (d): Pending Work Item Count (queued)":
                    return GetThreadpoolPendingWorkItemCountStatus(metric.Value);
                case "ThreadPool (e): Completed Work Item Count (in interval)":
                    return GetThreadpoolPeriodicCompletedWorkItemCountStatus(metric.Value);
                case "ThreadPool (f): Latency (ms)":
                    return GetThreadpoolLatencyStatus(metric.Value);
                case "Storage (a): Available capacity in Gb on disk running Sandwich":
                    return GetStorageAvailableCapacityStatus(metric.Value);
                default:
                    if (metric.Value.HasValue)
                    {
                        if (_registeredMetricThresholds.TryGetValue(metric.Key, out var threshold))
                        {
                            var ratio = metric.Value.Value / threshold;

                            if (ratio <= 0.5m)
                            {
                                return NannyStatusLevel.Good;
                            }

                            if (ratio <= 1.0m)
                            {
                                return NannyStatusLevel.Warning;
                            }

                            return NannyStatusLevel.Critical;
                        }
                    }
                    return NannyStatusLevel.Good;
            }
        }

        /// <summary>
        /// Above 2000 ms is Critical and above 500 ms Warning, so 600 ms is Warning. A null value
        /// fails both lifted comparisons and comes out Good, as it does in the other graders.
        /// </summary>
        private NannyStatusLevel GetThreadpoolLatencyStatus(decimal? value)
        {
            if(value > 2000)
            {
                return NannyStatusLevel.Critical;
            }
            else if(value > _latencyThreshold)
            {
                return NannyStatusLevel.Warning;
            }

            return NannyStatusLevel.Good;
        }

        /// <summary>
        /// Always Good, so this metric never affects the overall status.
        /// </summary>
        private NannyStatusLevel GetThreadpoolPeriodicCompletedWorkItemCountStatus(decimal? value)
        {
            return NannyStatusLevel.Good;
        }

        private NannyStatusLevel GetThreadpoolPendingWorkItemCountStatus(decimal? value)
        {
            if(value > _pendingWorkItemCountThreshold)
            {
                return NannyStatusLevel.Warning;
            }

            return NannyStatusLevel.Good;
        }

        private NannyStatusLevel GetThreadpoolActiveIOThreadsStatus(decimal? value)
        {
            if(value > _activeIOThreadsThreshold)
            {
                return NannyStatusLevel.Warning;
            }

            return NannyStatusLevel.Good;
        }

        /// <summary>
        /// Always Good, so this metric never affects the overall status.
        /// </summary>
        private NannyStatusLevel GetThreadpoolActiveWorkerThreadsStatus(decimal? value)
        {
            return NannyStatusLevel.Good;
        }

        private NannyStatusLevel GetThreadpoolThreadCountStatus(decimal? value)
        {
            if (value > _threadCountThreshold)
            {
                return NannyStatusLevel.Warning;
            }

            return NannyStatusLevel.Good;
        }

        private NannyStatusLevel GetSWPagedMemUsageStatus(decimal? value)
        {
            if(value > 15000)
            {
                return NannyStatusLevel.Warning;
            }

            return NannyStatusLevel.Good;
        }

        private NannyStatusLevel GetSWPhysicalMemUsage2Status(decimal? value)
        {
            if (value > 15000)
            {
                return NannyStatusLevel.Warning;
            }

            return NannyStatusLevel.Good;
        }

        private NannyStatusLevel GetSWPhysicalMemUsageStatus(decimal? value)
        {
            if (value > 15000)
            {
                return NannyStatusLevel.Warning;
            }

            return NannyStatusLevel.Good;
        }

        /// <summary>
        /// 85 and above is Critical and above 65 up to 85 is Warning, so 70 is Warning and 65
        /// itself is Good.
        /// </summary>
        private NannyStatusLevel GetSWCPUUtilisationStatus(decimal? value)
        {
            if (value >= 85)
            {
                return NannyStatusLevel.Critical;
            }
            else if(value > 65)
            {
                return NannyStatusLevel.Warning;
            }

            return NannyStatusLevel.Good;
        }

        private NannyStatusLevel GetSWTotalMemUsageStatus(decimal? value)
        {
            if (value > 15000)
            {
                return NannyStatusLevel.Warning;
            }

            return NannyStatusLevel.Good;
        }

        /// <summary>
        /// Only a value of exactly 0 gives Warning; any other value, null included, is Good.
        /// </summary>
        private NannyStatusLevel GetSWUIResponsiveStatus(decimal? value)
        {
            if(value == 0)
            {
                return NannyStatusLevel.Warning;
            }

            return NannyStatusLevel.Good;
        }

        /// <summary>
        /// Values are in GB: below 2 is Critical and from 2 up to below 5 is Warning, so 3.5 is
        /// Warning; a null value is Good.
        /// </summary>
        private NannyStatusLevel GetStorageAvailableCapacityStatus(decimal? value)
        {
            if (value != null && value < 2)
            {
                return NannyStatusLevel.Critical;
            }
            else if(value != null && value < 5)
            {
                return NannyStatusLevel.Warning;
            }

            return NannyStatusLevel.Good;
        }

        /// <summary>
        /// Supplies the value stored in Snapshot.UnstableThresholds for a metric; metrics with no
        /// built-in or registered threshold get null.
        /// </summary>
        private decimal? GetMetricThreshold(string metricKey)
        {
            switch(metricKey)
            {
                case "Memory (a): Total usage in Mb (from WorkingSet64)":
                case "Memory (b): Physical usage in Mb (from PrivateMemorySize64)":
                case "Memory (c): Physical usage in Mb (from PagedMemorySize64)":
                case "Memory (d): Written to disk (WorkingSet64 - PrivateMemorySize64)":
                    return _memoryThreshold;
                case "Sandwich % CPU Utilisation":
                    return _CPUtilizationThreshold;
                case "ThreadPool (f): Latency (ms)":
                    return _latencyThreshold;
                case "ThreadPool (d): Pending Work Item Count (queued)":
                    return _pendingWorkItemCountThreshold;
                case "ThreadPool (c): Active IO Threads (in use)":
                    return _activeIOThreadsThreshold;
                case "ThreadPool (a): ThreadCount (created)":
                    return _threadCountThreshold;
                default:
                    if (_registeredMetricThresholds.TryGetValue(metricKey, out var threshold))
                    {
                        return threshold;
                    }

                    return null; // No threshold for this metric
            }
        }

        /// <summary>
        /// Starts a diagnostic when the GC heap is at 3000 MB or more and at least 30 minutes have
        /// passed since the last start. A heap of 3200 MB 20 minutes after the previous run starts
        /// nothing.
        /// </summary>
        private void RunDiagnosticToolIfNecessary(decimal gcHeapSizeMb)
        {
            if (gcHeapSizeMb >= 3000.0m)
            {
                if (Time.SWDateTime.UTCNow >= _lastDiagnosticRunTime.AddMinutes(30))
                {
                        // The time is taken before the background task starts, so updates arriving
                        // while the diagnostic runs fall inside the 30-minute window and do not
                        // start another.
                        _lastDiagnosticRunTime = Time.SWDateTime.UTCNow;
                    // Started without waiting, so the metrics update goes on while the diagnostic
                    // runs; its errors are logged inside the task, and a failure in logging is
                    // swallowed.
                    _ = Task.Run(async () =>
                    {
                        try
                        {
                            await Logger.Warn($"PC Health Monitor detected memory consumption is high at {gcHeapSizeMb} MB. Kicking off a diagnostic test.");
                            await _diagnosticTool.RunQuickDiagnostic(); // Run diagnostic tool to capture system state
                        }
                        catch(Exception ex)
                        {
                            try
                            {
                                await Logger.Error(ex, nameof(RunDiagnosticToolIfNecessary));
                            }
                            catch (Exception)
                            {

                            }
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Stores the mute-until time by taking a clone of the engine settings, setting only
        /// SystemNannyMuteUntil on it and writing the whole clone back through UpdateTo.
        /// </summary>
        protected override void SaveMuteUntilSetting(DateTime? mutedUntil)
        {
            var cloned = EngineSettingsService.GetEngineSettingsClone();

            cloned.SystemNannyMuteUntil = mutedUntil;

            EngineSettingsService.UpdateTo(cloned);
        }

        /// <summary>
        /// Reads SystemNannyMuteUntil from a fresh clone of the engine settings.
        /// </summary>
        protected override DateTime? LoadMuteUntilSetting()
        {
            var settings = EngineSettingsService.GetEngineSettingsClone();

            return settings.SystemNannyMuteUntil;
        }
    }
}
