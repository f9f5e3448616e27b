namespace MITEVEX.Engine.Exchanges
{
    /// <summary>
    /// A topic that one request consumes, with the weight it takes. Shared topics are keyed with
    /// an empty API key by the SyncContext.
    /// </summary>
    public class RateLimitTopicAndWeight
    {
        public string Topic { get; set; }
        public int Weight { get; set; }
        public bool Shared { get; set; }
    }

    /// <summary>
    /// A private rate-limit topic of one requestor. The SyncContext builds a model for it per
    /// registered API key.
    /// </summary>
    public class BasicPrivateTopic
    {
        public string UniqueId => RateLimitHelper.GetRateLimitModelUniqueId("", HttpRequestorId, Topic);
        public string HttpRequestorId { get; set; }
        public string Topic { get; set; }
        public int Limit { get; set; }
    }

    /// <summary>
    /// Limit is the bucket's burst size; TokensPerInterval are added every
    /// TimeIntervalInMilliseconds.
    /// </summary>
    public class TokenBucketPrivateTopic : BasicPrivateTopic
    {
        public int TokensPerInterval { get; set; }
        public int TimeIntervalInMilliseconds { get; set; }
    }

    /// <summary>
    /// Limit requests per TimeSpan, refilled at the end of each period.
    /// </summary>
    public class EndOfPeriodTokenBucketPrivateTopic : BasicPrivateTopic
    {
        public TimeSpan TimeSpan { get; set; }
    }
}
