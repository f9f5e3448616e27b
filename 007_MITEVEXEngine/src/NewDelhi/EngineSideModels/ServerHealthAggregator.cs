/*
 * Combines per-exchange stability flags from StabilityNanny and round-trip-time statistics from
 * TimeSyncNanny into one ServerHealthSnapshot. A data update from either nanny rebuilds the whole
 * snapshot from both nannies' current Snapshot and enqueues it into a buffer. The buffer hands it
 * to PassAlongSnapshot, which fans it out to the callbacks registered through Subscribe.
 * GetCurrentSnapshot builds the same snapshot on demand.
 */
using MITEVEX.Engine.Nannies;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.Buffers;

namespace MITEVEX.Engine.NewDelhi.EngineSideModels
{
    public class ServerHealthAggregator : IDisposable
    {
        private readonly StabilityNanny _stabilityNanny;
        private readonly TimeSyncNanny _timeSyncNanny;
        private readonly ILogger _logger;
        private readonly SWBuffer<ServerHealthSnapshot> _buffer;
        /// <summary>
        /// A set of callbacks, so subscribing the same delegate twice keeps one entry and a single
        /// unsubscribe removes it.
        /// </summary>
        private readonly ConcurrentCollections.ConcurrentHashSet<Func<ServerHealthSnapshot, Task>> _subscribers = new();

        public ServerHealthAggregator(
            ILogger logger,
            IBufferManager bufferManager,
            StabilityNanny stabilityNanny,
            TimeSyncNanny timeSyncNanny)
        {
            _logger = logger;
            _stabilityNanny = stabilityNanny;
            _timeSyncNanny = timeSyncNanny;

            // The buffer is created with PassAlongSnapshot as its consumer, so snapshots from
            // PushSnapshot reach subscribers only through it.
            _buffer = bufferManager.CreateLastItemBuffer<ServerHealthSnapshot>(PassAlongSnapshot, 2000, "ServerHealth|Updated");

            _stabilityNanny.SubscribeToDataUpdated(SWSubscribeType.Subscribe, OnStabilityUpdated);
            _timeSyncNanny.SubscribeToDataUpdated(SWSubscribeType.Subscribe, OnTimeSyncUpdated);
        }

        public void Subscribe(SWSubscribeType subscribeType, Func<ServerHealthSnapshot, Task> callback)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
                _subscribers.Add(callback);
            else
                _subscribers.TryRemove(callback);
        }

        /// <summary>
        /// Builds a fresh snapshot from the nannies' current data on each call rather than
        /// returning the last one pushed.
        /// </summary>
        public ServerHealthSnapshot GetCurrentSnapshot() => BuildSnapshot();

        /// <summary>
        /// Each builder catches its own exceptions, so a failure in one still returns a snapshot
        /// with the timestamp and the other part filled.
        /// </summary>
        private ServerHealthSnapshot BuildSnapshot()
        {
            var snapshot = new ServerHealthSnapshot { TimestampUtc = SWDateTime.UTCNow };
            BuildExchangeStability(snapshot);
            BuildLatencies(snapshot);
            return snapshot;
        }

        private void BuildExchangeStability(ServerHealthSnapshot snapshot)
        {
            try
            {
                // A null Snapshot or map leaves ExchangeStability empty. Null entries are skipped,
                // and keys are the exchange value's ToString text.
                var infoPerExchange = _stabilityNanny.Snapshot?.LatestInfoPerExchange;
                if (infoPerExchange == null) return;
                foreach (var (exchange, info) in infoPerExchange)
                {
                    if (info == null) continue;
                    snapshot.ExchangeStability[exchange.ToString()] = new ExchangeStabilityDTO
                    {
                        PublicDataIsStable = info.PublicDataIsStable,
                        PublicRestDataIsStable = info.PublicRestDataIsStable,
                        PublicSocketDataIsStable = info.PublicSocketDataIsStable
                    };
                }
            }
            catch (Exception ex) { _logger.Error(ex, nameof(BuildExchangeStability)); }
        }

        private void BuildLatencies(ServerHealthSnapshot snapshot)
        {
            try
            {
                var timeDataObjects = _timeSyncNanny.Snapshot?.TimeDataObjects;
                if (timeDataObjects == null) return;
                foreach (var td in timeDataObjects)
                {
                    if (td?.RttStats == null || string.IsNullOrEmpty(td.Source)) continue;
                    // The local clock source is left out, matched case-insensitively, so Latencies
                    // holds only other sources. Entries with no RTT stats or no source name are
                    // skipped too, and a repeated source keeps its last entry.
                    if (td.Source.Equals("Local PC time", StringComparison.OrdinalIgnoreCase)) continue;
                    snapshot.Latencies[td.Source] = td.RttStats;
                }
            }
            catch (Exception ex) { _logger.Error(ex, nameof(BuildLatencies)); }
        }

        /// <summary>
        /// Both handlers ignore their payload and rebuild from both nannies, so an update from
        /// either one yields a snapshot that combines the latest data of each.
        /// </summary>
        private async Task OnStabilityUpdated(MITEVEX.Models.DTO.System.StabilitySnapshots _) => await PushSnapshot();
        private async Task OnTimeSyncUpdated(MITEVEX.Models.DTO.System.TimeDataSnapshot _) => await PushSnapshot();

        private async Task PushSnapshot()
        {
            try { await _buffer.Enqueue(BuildSnapshot()); }
            catch (Exception ex) { await _logger.Error(ex, nameof(PushSnapshot)); }
        }

        private async Task PassAlongSnapshot(ServerHealthSnapshot snapshot)
        {
            // Callbacks are awaited one after another; a callback that throws is logged and the
            // remaining ones still run.
            foreach (var callback in _subscribers)
            {
                try { await callback(snapshot); }
                catch (Exception ex) { await _logger.Error(ex, nameof(PassAlongSnapshot)); }
            }
        }

        /// <summary>
        /// Unsubscribes only from the two nannies; callbacks registered through Subscribe stay in
        /// place.
        /// </summary>
        public void Dispose()
        {
            _stabilityNanny.SubscribeToDataUpdated(SWSubscribeType.UnSubscribe, OnStabilityUpdated);
            _timeSyncNanny.SubscribeToDataUpdated(SWSubscribeType.UnSubscribe, OnTimeSyncUpdated);
        }
    }

    public class ServerHealthSnapshot
    {
        public DateTime TimestampUtc { get; set; }
        public Dictionary<string, ExchangeStabilityDTO> ExchangeStability { get; set; } = new();
        public Dictionary<string, MITEVEX.Models.DTO.System.RttStats> Latencies { get; set; } = new();
    }

    /// <summary>
    /// Same shape as ServerHealthSnapshot but declared as a record; its generated equality compares
    /// the dictionaries by reference, not by contents.
    /// </summary>
    public record PublicServerHealthSnapshotDTO
    {
        public DateTime TimestampUtc { get; set; }
        public Dictionary<string, ExchangeStabilityDTO> ExchangeStability { get; set; } = new();
        public Dictionary<string, MITEVEX.Models.DTO.System.RttStats> Latencies { get; set; } = new();
    }

    public class ExchangeStabilityDTO
    {
        public bool PublicDataIsStable { get; set; }
        public bool PublicRestDataIsStable { get; set; }
        public bool PublicSocketDataIsStable { get; set; }
    }
}
