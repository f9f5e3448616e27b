/*
 * Keeps latency figures for one server. It stores a client-to-server round trip with volatile
 * reads and writes. For each exchange, a LatencyRecord holds the last 20 server-to-exchange
 * samples with their average, minimum and maximum. GetTotalLatency adds the round trip to the
 * exchange average, or returns double.MaxValue when the exchange has no record. The round trip
 * itself starts at double.MaxValue, so totals stay effectively at that value until it is set.
 */
using MITEVEX.WebService.Models;
using System.Collections.Concurrent;

namespace MITEVEX.Engine.Exchanges
{
    /// <summary>
    /// Maintains rolling latency measurements to each exchange.
    /// </summary>
    public class ServerLatencyProfile
    {
        /// <summary>Round-trip ms from this app to the server endpoint.</summary>
        public double ClientToServerRttMs
        {
            get => Volatile.Read(ref _clientToServerRttMs);
            set => Volatile.Write(ref _clientToServerRttMs, value);
        }

        public void UpdateExchangeLatency(ExchangeName exchange, double serverToExchangeMs)
        {
            // The first sample for an exchange creates a record; later samples go through Update,
            // which changes and returns the existing record.
            _exchangeLatencies.AddOrUpdate(exchange,
                new LatencyRecord(serverToExchangeMs),
                (_, existing) => existing.Update(serverToExchangeMs));
        }

        /// <summary>
        /// Total expected latency = client-to-server RTT + server-to-exchange ping.
        /// Returns double.MaxValue if no data available.
        /// </summary>
        public double GetTotalLatency(ExchangeName exchange)
        {
            if (_exchangeLatencies.TryGetValue(exchange, out var record))
            {
                return ClientToServerRttMs + record.AvgMs;
            }
            return double.MaxValue;
        }

        public bool HasLatencyData(ExchangeName exchange)
        {
            return _exchangeLatencies.ContainsKey(exchange);
        }

        private readonly ConcurrentDictionary<ExchangeName, LatencyRecord> _exchangeLatencies = new();
        private double _clientToServerRttMs = double.MaxValue;
    }

    public class LatencyRecord
    {
        public double AvgMs { get; private set; }
        public double MinMs { get; private set; }
        public double MaxMs { get; private set; }
        public DateTime LastUpdated { get; private set; }

        private readonly Queue<double> _samples = new();
        private const int MaxSamples = 20;

        public LatencyRecord(double initialMs)
        {
            _samples.Enqueue(initialMs);
            AvgMs = initialMs;
            MinMs = initialMs;
            MaxMs = initialMs;
            LastUpdated = DateTime.UtcNow;
        }

        public LatencyRecord Update(double ms)
        {
            // Locked because ConcurrentDictionary may run the update delegate concurrently for the
            // same record. The window is trimmed to 20 before the statistics are recomputed, so a
            // 21st sample drops the oldest.
            lock (_samples)
            {
                _samples.Enqueue(ms);
                while (_samples.Count > MaxSamples) _samples.Dequeue();

                AvgMs = _samples.Average();
                MinMs = _samples.Min();
                MaxMs = _samples.Max();
                LastUpdated = DateTime.UtcNow;
            }
            return this;
        }
    }
}
