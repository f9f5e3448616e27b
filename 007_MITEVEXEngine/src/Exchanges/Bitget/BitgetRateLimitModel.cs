/*
 * Settings holder pairing a BitgetRateLimitRule with its interval in milliseconds, its
 * per-interval limit and a queue-length notify threshold.
 */
using System.Collections.Concurrent;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public class BitgetRateLimitModel
    {
        public BitgetRateLimitRule Rule { get; set; }
        public int IntervalMilliseconds { get; set; }
        public int LimitPerInterval { get; set; }
        public decimal PercentageQueueLengthToNotify { get; set; }
    }
}
