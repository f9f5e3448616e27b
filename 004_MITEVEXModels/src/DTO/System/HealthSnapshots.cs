/*
 * Defines the records that carry health readings. Status types built on NannyStatus pair a
 * NannyStatusLevel with a UTC timestamp. Snapshot types hold per-buffer, per-endpoint, rate-limit,
 * security, stability, performance and timing data. RestRequestDuration keeps request-duration
 * statistics and reports whether a refresh changed them, and RttStats formats latency percentiles
 * as text.
 */
using System;
using System.Collections.Generic;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.UtilitiesModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.System
{
    /// <summary>
    /// Both values are fixed by the constructor, so each new reading needs a new instance.
    /// </summary>
    public class NannyStatus
    {
        public NannyStatus(NannyStatusLevel status, DateTime utcNow)
        {
            StatusLevel = status;
            DateTimeUTC = utcNow;
        }

        public NannyStatusLevel StatusLevel { get; }
        public DateTime DateTimeUTC { get; }
    }

    /// <summary>
    /// Keeps the caller's list itself, not a copy, so later changes to that list show through
    /// BufferStatuses.
    /// </summary>
    public class BufferSnapshots
    {
        public BufferSnapshots(List<BufferStatus> bufferStatuses)
        {
            BufferStatuses = bufferStatuses;
        }

        public List<BufferStatus> BufferStatuses { get; }
    }
    
    public class Potato
    {
    }

    /// <summary>
    /// The overall level goes to the base StatusLevel. The seven area levels are stored separately,
    /// and nothing here derives the overall level from them.
    /// </summary>
    public class HelicopterMomStatus : NannyStatus
    {
        public HelicopterMomStatus(NannyStatusLevel overallStatus, NannyStatusLevel rateStatus,
            NannyStatusLevel bufferStatus, NannyStatusLevel onlineStatus, NannyStatusLevel systemStatus,
            NannyStatusLevel timeStatus, NannyStatusLevel securityStatus, NannyStatusLevel stabilityStatus,
            DateTime utcNow) : base(overallStatus, utcNow)
        {
            RateStatus = rateStatus;
            BufferStatus = bufferStatus;
            OnlineStatus = onlineStatus;
            SystemStatus = systemStatus;
            TimeStatus = timeStatus;
            SecurityStatus = securityStatus;
            StabilityStatus = stabilityStatus;
        }

        public NannyStatusLevel RateStatus { get; }
        public NannyStatusLevel BufferStatus { get; }
        public NannyStatusLevel OnlineStatus { get; }
        public NannyStatusLevel SystemStatus { get; }
        public NannyStatusLevel TimeStatus { get; }
        public NannyStatusLevel SecurityStatus { get; }
        public NannyStatusLevel StabilityStatus { get; }
    }

    public class InternetStatus : NannyStatus
    {
        /// <summary>
        /// OnlineStatus is cast to NannyStatusLevel by its underlying number, with no check that
        /// the value is defined in NannyStatusLevel.
        /// </summary>
        public InternetStatus(OnlineStatus onlineStatus, DateTime utcNow) : base((NannyStatusLevel)onlineStatus, utcNow)
        {
            OnlineStatus = onlineStatus;
        }

        public OnlineStatus OnlineStatus { get; }
    }

    public class InternetHealthSnapshot
    {
        /// <summary>
        /// Keyed by each entry's EndPoint string. The field is public and starts empty, so the
        /// parameterless constructor yields an empty snapshot.
        /// </summary>
        public SWConcDictionary<string, EndPointHealth> InternetHealth = new();

        public InternetHealthSnapshot()
        {
        }

        public InternetHealthSnapshot(List<EndPointHealth> e)
        {
            // A null list throws here. The bool returned by TryAdd is discarded, so the caller
            // gets no signal when an entry is not added.
            foreach (var health in e)
            {
                InternetHealth.TryAdd(health.EndPoint, health);
            }
        }
    }

    public class RateLimitStatus : NannyStatus
    {
        public RateLimitStatus(NannyStatusLevel status, List<RateLimitSnapshotDTO> snapshots, DateTime utcNow) : base(
            status, utcNow)
        {
            Snapshots = snapshots;
        }

        /// <summary>
        /// Unlike the other status records, this list has a public setter and can be replaced after
        /// construction.
        /// </summary>
        public List<RateLimitSnapshotDTO> Snapshots { get; set; }
    }

    public class RateLimitSnapshot
    {
        public SWConcDictionary<string, RateLimitSnapshotDTO> RateLimitDictionary = new();

        public RateLimitSnapshot()
        {
        }
    }

    /// <summary>
    /// Stores the constructor argument in a public field as the same list reference.
    /// </summary>
    public class RatesDeletedEventArgs(List<string> ids) : EventArgs
    {
        public List<string> IDsDeleted = ids;
    }

    public class SecuritySnapshot
    {
        public MetricStatusPair<string> WindowsUserName { get; set; } = new();
        public MetricStatusPair<string> SandwichUserName { get; set; } = new();
        public MetricStatusPair<bool?> IsPasswordRequired { get; set; } = new();
        public MetricStatusPair<DateTime?> PasswordLastChanged { get; set; } = new();
        public MetricStatusPair<bool?> IsFirewalleEnabled { get; set; } = new();
        public MetricStatusPair<int?> FailedLogins { get; set; } = new();
        public MetricStatusPair<int?> PendingUpdates { get; set; } = new();
    }

    /// <summary>
    /// Pairs a reading with its assessed level. Status is nullable, so a metric can be recorded
    /// before any level is set.
    /// </summary>
    public class MetricStatusPair<T>
    {
        public T Metric { get; set; }
        public NannyStatusLevel? Status { get; set; }
    }

    public class StabilitySnapshots
    {
        public Dictionary<ExchangeName, BobInfoDTO> LatestInfoPerExchange { get; }

        public StabilitySnapshots(Dictionary<ExchangeName, BobInfoDTO> latestInfoPerExchange)
        {
            LatestInfoPerExchange = latestInfoPerExchange;
        }
    }

    public class SystemPerformanceSnapshot
    {
        public DateTime SnapshotTime;
        /// <summary>
        /// The three dictionaries are keyed by strings and start empty. SnapshotTime stays at
        /// default(DateTime) until it is assigned.
        /// </summary>
        public SWConcDictionary<string, decimal?> Metrics = new();
        public SWConcDictionary<string, decimal?> UnstableThresholds = new();
        public SWConcDictionary<string, NannyStatusLevel> Statuses = new();
    }

    public class TimeDataSnapshot
    {
        public List<TimeDataDTO> TimeDataObjects { get; set; }

        public TimeDataSnapshot(List<TimeDataDTO> timeDataObjects)
        {
            TimeDataObjects = timeDataObjects;
        }
    }

    public class RttStats
    {
        public ExchangeName ExchangeName { get; set; }
        public string HttpRequestorId { get; set; }


        public double P50Ms { get; set; }

        public double P99Ms { get; set; }

        public double JitterMs { get; set; }

        public int SampleCount { get; set; }

        /// <summary>
        /// Example: P50Ms 12.34, P99Ms 80, JitterMs 5.06 and SampleCount 20 give "p50=12.3ms
        /// p99=80.0ms  jitter=5.1ms  (n=20)". A zero count returns "No samples" whatever the other
        /// values are.
        /// </summary>
        public override string ToString()
        {
            if (SampleCount == 0)
                return "No samples";

            return
                $"p50={P50Ms:F1}ms  p99={P99Ms:F1}ms  jitter={JitterMs:F1}ms  (n={SampleCount})";
        }
    }

    public class RestRequestDurationSnapshot
    {
        /// <summary>
        /// One duration summary per ExchangeName. The dictionary is created once and cannot be
        /// replaced.
        /// </summary>
        public SWConcDictionary<ExchangeName, RestRequestDuration> RestRequestInfoPerExchange { get; } = new();
    }

    public class RestRequestDuration
    {
        public double Min { get; private set; }

        public double Max { get; private set; }

        public double Median { get; private set; }

        public double FirstQuartile { get; private set; }

        public double ThirdQuartile { get; private set; }

        public RestRequestDuration()
        {
        }

        public RestRequestDuration(double min, double max, double median, double firstQuartile, double thirdQuartile)
        {
            Update(min, max, median, firstQuartile, thirdQuartile);
        }

        /// <summary>
        /// Compares each argument with the stored value using exact equality, assigns only those
        /// that differ, and returns true if at least one changed. Example: with Min 10 and Max 50
        /// stored, a call passing Min 10 and Max 60 updates only Max and returns true; repeating
        /// the same call returns false. A NaN argument always counts as a change, because NaN never
        /// equals itself.
        /// </summary>
        public bool Update(double min, double max, double median, double firstQuartile, double thirdQuartile)
        {
            bool updated = false;

            if (Min != min)
            {
                Min = min;
                updated = true;
            }

            if (Max != max)
            {
                Max = max;
                updated = true;
            }

            if (Median != median)
            {
                Median = median;
                updated = true;
            }

            if (FirstQuartile != firstQuartile)
            {
                FirstQuartile = firstQuartile;
                updated = true;
            }

            if (ThirdQuartile != thirdQuartile)
            {
                ThirdQuartile = thirdQuartile;
                updated = true;
            }

            return updated;
        }
    }
}
