/*
 * Keeps recent round-trip times in a circular buffer of 200 slots and reports the median, the 99th
 * percentile and the jitter over them. Writes go through a semaphore one at a time, and GetStats
 * works on a sorted snapshot.
 */
using MITEVEX.Models.DTO.System;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MITEVEX.Utilities.Buffers
{
    public class RttSamplingBuffer
    {
        private const int Capacity = 200;

        private readonly CircularBuffer _buffer = new(Capacity);
        private readonly SemaphoreSlim _writeLock = new(1, 1);

        public async Task AddAsync(double rttMs)
        {
            await _writeLock.WaitAsync();
            try
            {
                _buffer.AddOrOverride(rttMs);
            }
            finally
            {
                _writeLock.Release();
            }
        }

        public RttStats GetStats()
        {
            var data = _buffer.GetSortedSnapshot();

            if (data.Length == 0)
            {
                return new RttStats { SampleCount = 0 };
            }

            var p50 = Percentile(data, 0.50);
            var p99 = Percentile(data, 0.99);
            // Jitter is the mean absolute distance from the median. For samples 10, 12 and 20 the
            // median is 12, so the jitter is (2 + 0 + 8) / 3 ≈ 3.333.
            var jitter = data.Average(x => Math.Abs(x - p50));

            return new RttStats
            {
                P50Ms = Math.Round(p50, 3),
                P99Ms = Math.Round(p99, 3),
                JitterMs = Math.Round(jitter, 3),
                SampleCount = data.Length
            };
        }

        private static double Percentile(double[] sorted, double p)
        {
            if (sorted.Length == 1) return sorted[0];

            // This is linear interpolation between the closest ranks. With 200 samples and p =
            // 0.99 the rank is 197.01, so the result is 0.99·sorted[197] + 0.01·sorted[198].
            double rank = p * (sorted.Length - 1);
            int low = (int)Math.Floor(rank);
            int high = (int)Math.Ceiling(rank);
            double weight = rank - low;
            return sorted[low] * (1 - weight) + sorted[high] * weight;
        }
    }
}
