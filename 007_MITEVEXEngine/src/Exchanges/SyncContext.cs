/*
 * Tracks API rate limits for one exchange and holds one rate limit model per combination of API
 * key, HTTP requestor and topic, all in _rateLimitModels. Before a request, the topics and weights
 * of the query are found and the weight is queued on each matching model. Private API keys and
 * private topic templates can be registered in either order, and every registered key ends up with
 * a model for every registered topic. Update results sent back by the exchange go into the models,
 * and new snapshots are published through OnRateLimitsChanged. Low-limit, limits-exceeded and
 * IP-ban notices are throttled before they reach the RateLimitMonitor.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges
{
    /// <summary>
    /// There can be only one instance of a SyncContext for each particular exchange.<br/>
    /// To manage this, we have the SyncContextManager, which is a singleton that manages all the SyncContexts.<br/>
    /// It keeps a track of the permits the system has available and also keeps track of all the topics setup in the system. 
    /// </summary>
    public abstract class SyncContext : IDisposable
    {

        /// <summary>
        /// May be null; every call on it uses the null-conditional operator, so with no monitor the
        /// notices are simply dropped.
        /// </summary>
        private readonly RateLimitMonitor _rateLimitMonitor;
        private ConcurrentHashSet<string> _loggedWarningMessages = new ConcurrentHashSet<string>();
        /// <summary>
        /// Keyed by the id from RateLimitHelper.GetRateLimitModelUniqueId(apiKey, requestor,
        /// topic). Shared models are looked up with an empty API key, so one shared model serves
        /// every key.
        /// </summary>
        protected SWConcDictionary<string, IRateLimitModel> _rateLimitModels = new SWConcDictionary<string, IRateLimitModel>();
        /// <summary>
        /// Topic templates for private keys, keyed by topic UniqueId. The models themselves are
        /// made per registered key in EnsureThatAllKeysHaveAllRateLimitTopics.
        /// </summary>
        private SWConcDictionary<string, BasicPrivateTopic> _privateBasicTopics = new SWConcDictionary<string, BasicPrivateTopic>();
        private SWConcDictionary<string, TokenBucketPrivateTopic> _privateTokenBucketTopics = new SWConcDictionary<string, TokenBucketPrivateTopic>();
        protected SWConcDictionary<string, EndOfPeriodTokenBucketPrivateTopic> _privateEndOfPeriodTokenBucketTopics = new SWConcDictionary<string, EndOfPeriodTokenBucketPrivateTopic>();
        /// <summary>
        /// Every private key registered so far; together with the three topic dictionaries it sets
        /// which private models must exist.
        /// </summary>
        private ConcurrentHashSet<string> _privateApiKeyUniqueIds = new ConcurrentHashSet<string>();
        /// <summary>
        /// Set by Dispose and checked only by ModelRateLimitsChanged and ModelRateLimitsRunningLow,
        /// which then do nothing.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// These three timestamps each throttle one kind of notice to at most one per 10 seconds;
        /// starting at MinValue lets the first notice of each kind through.
        /// </summary>
        private DateTime _lastWarningTimeRatesLow = DateTime.MinValue;
        private DateTime _lastWarningTimeRatesExceeded = DateTime.MinValue;
        private DateTime _lastNotificationIPBanned = DateTime.MinValue;
        /// <summary>
        /// Threshold given to every model built from a private topic template, since those
        /// templates carry no threshold of their own.
        /// </summary>
        public decimal DefaultPercentageQueueLengthToNotify = .8m;

        protected ILogger Logger { get; }

        public ExchangeName ExchangeName { get; protected set; }

        public string SharedRateLimitTopic { get; protected set; }

        public bool ShouldConsumeRateLimitsAndWait { get; set; } = false;

        public SyncContext(ExchangeName exchangeName, ILogger logger, RateLimitMonitor rateLimitMonitor)
        {
            ExchangeName = exchangeName;
            Logger = logger;
            _rateLimitMonitor = rateLimitMonitor;
        }

        /// <summary>
        /// Raised by ModelRateLimitsChanged with a batch of snapshots, either inline or on a pool
        /// thread.
        /// </summary>
        internal event EventHandler<List<RateLimitSnapshotDTO>> OnRateLimitsChanged;

        /// <summary>
        /// Subclasses map a query to the topics it counts against and the weight charged to each;
        /// used both when waiting and when limits are exceeded.
        /// </summary>
        protected abstract Task<List<RateLimitTopicAndWeight>> GetRateLimitTopicsAndWeights(QueryParameters qp);

        /// <summary>
        /// Figures out which rate limits are in the query, then it figures out which corresponding rate 
        /// limit models, and checks to see if it has enough rate limits for the request.
        /// If it has to wait it will wait then:
        ///     Return the remaining requests and use up the correct amount of rate limits and permits
        /// If it doesn't have to wait (it has enough rate limits) it will:
        ///     Return the remaining requests and do the same
        /// </summary>
        public virtual async Task WaitIfNecessaryAndConsumeRateLimits(ApiKey apiKey, string httpRequestorId, QueryParameters qp)
        {
            // Only the key's UniqueId is passed on; the method is virtual, so subclasses can
            // change how a key maps to models.
            await WaitIfNecessaryAndConsumeRateLimitsInternal(apiKey.UniqueId, httpRequestorId, qp);
        }

        protected async Task WaitIfNecessaryAndConsumeRateLimitsInternal(string apiKeyUniqueId, string httpRequestorId, QueryParameters qp)
        {
            // Each topic is handled in turn, so a request that waits on its first topic's model
            // only queues on the next topic after that await returns.
            var topicsAndWeights = await GetRateLimitTopicsAndWeights(qp);

            foreach (var taw in topicsAndWeights)
            {
                //if we are dealing with shared rate limit topics then we need to set it here otherwise it will have the wrong id
                //and we won't find the rate limit model.
                if (taw.Topic == SharedRateLimitTopic && !taw.Shared)
                {
                    taw.Shared = true;
                    await Logger.LogWarningMessageOnce("There is a shared rate limit topic that was sent to the SyncContext but not set up correctly. Please log a feature request for a developer to fix this. Topic: " + taw.Topic + ". Exchange: " + ExchangeName.ToString(), null);
                }

                // Example: for a shared topic, the id is built from "", the requestor and the
                // topic, so keys A and B both reach the same model; a private topic builds a
                // different id per key.
                var rateLimitModelUniqueId = RateLimitHelper.GetRateLimitModelUniqueId(taw.Shared ? "" : apiKeyUniqueId, httpRequestorId, taw.Topic);

                // A topic with no model is skipped without notice, so the request is not held back
                // for that topic.
                if (_rateLimitModels.TryGetValue(rateLimitModelUniqueId, out IRateLimitModel rlm))
                {
                    await rlm.Enqueue(taw.Weight);
                }
            }
        }



        /// <summary>
        /// The id is built from the key exactly as passed, so a shared model must be created with
        /// an empty key to match the lookup in the wait path. A second call with the same id does
        /// nothing.
        /// </summary>
        public async Task CreateBasicRateLimitModel(string apiKeyUniqueId, string requestorId, string topic, bool shared, int limit, decimal percQueueLengthToNotify)
        {
            var id = RateLimitHelper.GetRateLimitModelUniqueId(apiKeyUniqueId, requestorId, topic);
            if (!_rateLimitModels.TryGetValue(id, out IRateLimitModel limiter))
            {
                limiter = new BasicRateLimitModel(this, apiKeyUniqueId, requestorId, topic, shared, ExchangeName, limit, percQueueLengthToNotify, Logger);

                _rateLimitModels.TryAdd(limiter.RateLimitModelUniqueId, limiter);

                //we now need to calculate the permits and trigger an event here...
                var percentRemaining = await limiter.GetSnapshot();
                // Of the three Create methods, only this one publishes a snapshot straight away,
                // on a background thread.
                ModelRateLimitsChanged(true, new List<RateLimitSnapshotDTO> { percentRemaining });
            }
        }

        

        public void CreateTokenBucketRateLimitModel(string apiKeyUniqueId, string requestorId, string topic, bool shared, int rate, int burst, int timeIntervalInMilliseconds, decimal percQueueLengthToNotify)
        {
            var id = RateLimitHelper.GetRateLimitModelUniqueId(apiKeyUniqueId, requestorId, topic);
            if (!_rateLimitModels.TryGetValue(id, out IRateLimitModel limiter))
            {

                // Intervals of 0 or below are rejected with a one-time error and no model is made,
                // so the topic is then not throttled at all.
                if(timeIntervalInMilliseconds < 1) //don't even do this
                {
                    Logger?.LogErrorMessageOnce($"Cannot create rate limit model with interval < 1 ms. RequestorId: {requestorId}, Topic: {topic}. This is due to exchanges reporting inconsistent rate limit limits and can cause issues in the app. Please report this to the development team immediately.", "CreateTokenBucketRateLimitModel");
                    return;
                }

                // Very short intervals are stretched while the average rate is kept; see
                // GetAdjustedTokenBucketRateAndIntervalMilliseconds.
                var (adjustedRate, adjustedInterval) = GetAdjustedTokenBucketRateAndIntervalMilliseconds(rate, timeIntervalInMilliseconds);

                limiter = new TokenBucketRateLimitModel(this, apiKeyUniqueId, requestorId, topic, shared, ExchangeName, adjustedRate, burst, adjustedInterval, percQueueLengthToNotify, Logger);

                _rateLimitModels.TryAdd(limiter.RateLimitModelUniqueId, limiter);
            }
        }

        /// <summary>
        /// Intervals of 200 ms or less (but above 0) are multiplied up to at least 200 ms, and the
        /// tokens are scaled by the same factor. Example: 5 tokens per 50 ms gives ceil(200/50) =
        /// 4, so the result is 20 tokens per 200 ms. For 3 tokens per 30 ms, ceil(6.67) = 7 gives
        /// 21 tokens per 210 ms. Exactly 200 ms gives a multiplier of 1 and no change.
        /// </summary>
        private (int, int) GetAdjustedTokenBucketRateAndIntervalMilliseconds(int tokensPerInterval, int initialIntervalMilliseconds)
        {
            //Add some protection against calls firing way too quickly.
            //Reminder the actual time provider fires every 100ms, so if the interval is under 100ms, it will always end up being the microsoft time provider interval
            //Which will mean that the interval is it's at because of RPS
            var minimumIntervalMilliseconds = 200;
            if (initialIntervalMilliseconds > minimumIntervalMilliseconds || initialIntervalMilliseconds <= 0)
                return (tokensPerInterval, initialIntervalMilliseconds);

            // The ceiling keeps the adjusted interval at or above 200 ms instead of just under it.
            var multiplier = Convert.ToInt32(Math.Ceiling((double)minimumIntervalMilliseconds / initialIntervalMilliseconds));
            var adjustedInterval = initialIntervalMilliseconds * multiplier;
            // Scaling the tokens by the same multiplier keeps tokens per millisecond the same as
            // the input.
            tokensPerInterval = tokensPerInterval * multiplier;
            return (tokensPerInterval, adjustedInterval);
        }

        public void CreateEndOfPeriodTokenBucketRateLimitModel(string apiKeyUniqueId, string requestorId, string topic, bool isPublic, int limit, TimeSpan timeSpan, decimal percQueueLengthToNotify)
        {
            var id = RateLimitHelper.GetRateLimitModelUniqueId(apiKeyUniqueId, requestorId, topic);
            if (!_rateLimitModels.TryGetValue(id, out IRateLimitModel limiter))
            {
                // Unlike the other Create methods, this one passes no interval adjustment and no
                // interval check; the limit simply applies over the given TimeSpan.
                limiter = new EndOfPeriodTokenBucketRateLimitModel(this, apiKeyUniqueId, requestorId, topic, isPublic, ExchangeName, limit, timeSpan, percQueueLengthToNotify, Logger);

                _rateLimitModels.TryAdd(id, limiter);
            }
        }

        /// <summary>
        /// A duplicate UniqueId makes TryAdd fail, so re-registering a topic does nothing.
        /// Otherwise the models are filled out for all keys, and this topic's snapshot for each key
        /// is published.
        /// </summary>
        public async Task RegisterPrivateBasicRateLimitTopic(BasicPrivateTopic ptPoco)
        {
            if (_privateBasicTopics.TryAdd(ptPoco.UniqueId, ptPoco))
            {
                // This returns false when no keys are registered yet. The topic is then only
                // stored, and its models are made when the first key registers.
                if (EnsureThatAllKeysHaveAllRateLimitTopics())
                {
                    var snapshots = new List<RateLimitSnapshotDTO>();
                    foreach (var key in _privateApiKeyUniqueIds)
                    {
                        var snapshot = await GetRateLimitSnapshot(RateLimitHelper.GetRateLimitModelUniqueId(key, ptPoco.HttpRequestorId, ptPoco.Topic));
                        // A null snapshot means no model with that id is in the dictionary, and it
                        // is left out of the published batch.
                        if (snapshot != null) snapshots.Add(snapshot);
                    }
                    ModelRateLimitsChanged(true, snapshots);
                }
            }
        }

        /// <summary>
        /// Same flow as RegisterPrivateBasicRateLimitTopic, for token bucket topic templates.
        /// </summary>
        public async Task RegisterPrivateTokenBucketRateLimitTopic(TokenBucketPrivateTopic ptPoco)
        {
            if (_privateTokenBucketTopics.TryAdd(ptPoco.UniqueId, ptPoco))
            {
                if (EnsureThatAllKeysHaveAllRateLimitTopics())
                {
                    var snapshots = new List<RateLimitSnapshotDTO>();
                    foreach (var key in _privateApiKeyUniqueIds)
                    {
                        var snapshot = await GetRateLimitSnapshot(RateLimitHelper.GetRateLimitModelUniqueId(key, ptPoco.HttpRequestorId, ptPoco.Topic));
                        if (snapshot != null) snapshots.Add(snapshot);
                    }
                    ModelRateLimitsChanged(true, snapshots);
                }
            }
        }

        /// <summary>
        /// Same flow as RegisterPrivateBasicRateLimitTopic, for end-of-period topic templates.
        /// </summary>
        public async Task RegisterPrivateEndOfPeriodTokenBucketRateLimitTopic(EndOfPeriodTokenBucketPrivateTopic ptPoco)
        {
            if (_privateEndOfPeriodTokenBucketTopics.TryAdd(ptPoco.UniqueId, ptPoco))
            {
                if (EnsureThatAllKeysHaveAllRateLimitTopics())
                {
                    var snapshots = new List<RateLimitSnapshotDTO>();
                    foreach (var key in _privateApiKeyUniqueIds)
                    {
                        var snapshot = await GetRateLimitSnapshot(RateLimitHelper.GetRateLimitModelUniqueId(key, ptPoco.HttpRequestorId, ptPoco.Topic));
                        if (snapshot != null) snapshots.Add(snapshot);
                    }
                    ModelRateLimitsChanged(true, snapshots);
                }
            }
        }

        /// <summary>
        /// HashSet.Add returns false for a key already present, so a repeat registration makes no
        /// models and publishes nothing.
        /// </summary>
        public async Task RegisterPrivateApiKeyUniqueIdForRateLimits(string apiKeyUniqueId)
        {
            if (_privateApiKeyUniqueIds.Add(apiKeyUniqueId))
            {
                if (EnsureThatAllKeysHaveAllRateLimitTopics())
                {
                    // Publishes every snapshot for this key, including shared models, not just the
                    // models made by this call.
                    ModelRateLimitsChanged(true, await GetRateLimitSnapshots(apiKeyUniqueId));
                }
            }
        }

        /// <summary>
        /// Builds the full product of keys and topic templates. For example, 2 keys and 3 templates
        /// give 6 models, and a third key adds 3 more. Models that already exist are left alone, so
        /// changing a template later does not change them. The method returns true when at least
        /// one model was made.
        /// </summary>
        private bool EnsureThatAllKeysHaveAllRateLimitTopics()
        {
            var wasNewOneAdded = false;
            foreach (var key in _privateApiKeyUniqueIds)
            {
                foreach (var plt in _privateBasicTopics.Values)
                {
                    var id = RateLimitHelper.GetRateLimitModelUniqueId(key, plt.HttpRequestorId, plt.Topic);
                    if (!_rateLimitModels.TryGetValue(id, out IRateLimitModel limiter))
                    {
                        wasNewOneAdded = true;
                        // Private models are always made unshared, so they are found by the
                        // key-specific id in the wait path.
                        limiter = new BasicRateLimitModel(this, key, plt.HttpRequestorId, plt.Topic, false, ExchangeName, plt.Limit, DefaultPercentageQueueLengthToNotify, Logger);
                        _rateLimitModels.TryAdd(id, limiter);
                    }
                }

                foreach (var ptb in _privateTokenBucketTopics.Values)
                {
                    var id = RateLimitHelper.GetRateLimitModelUniqueId(key, ptb.HttpRequestorId, ptb.Topic);
                    if (!_rateLimitModels.TryGetValue(id, out IRateLimitModel limiter))
                    {
                        wasNewOneAdded = true;
                        // The template's Limit is used as the burst. The same adjustment as in
                        // CreateTokenBucketRateLimitModel is applied, but there is no check for
                        // intervals below 1 ms; those come back from the adjustment unchanged.
                        var (adjustedRate, adjustedInterval) = GetAdjustedTokenBucketRateAndIntervalMilliseconds(ptb.TokensPerInterval, ptb.TimeIntervalInMilliseconds);
                        limiter = new TokenBucketRateLimitModel(this, key, ptb.HttpRequestorId, ptb.Topic, false, ExchangeName, adjustedRate, ptb.Limit, adjustedInterval, DefaultPercentageQueueLengthToNotify, Logger);
                        _rateLimitModels.TryAdd(id, limiter);
                    }
                }

                foreach (var ptb in _privateEndOfPeriodTokenBucketTopics.Values)
                {
                    var id = RateLimitHelper.GetRateLimitModelUniqueId(key, ptb.HttpRequestorId, ptb.Topic);
                    if (!_rateLimitModels.TryGetValue(id, out IRateLimitModel limiter))
                    {
                        wasNewOneAdded = true;
                        limiter = new EndOfPeriodTokenBucketRateLimitModel(this, key, ptb.HttpRequestorId, ptb.Topic, false, ExchangeName, ptb.Limit, ptb.TimeSpan, DefaultPercentageQueueLengthToNotify, Logger);
                        _rateLimitModels.TryAdd(id, limiter);
                    }
                }
            }

            return wasNewOneAdded;
        }

        /// <summary>
        /// For each item, the update and the snapshot fetch are started in the same loop, so they
        /// run alongside one another instead of one after the other. Every snapshot is then
        /// published in one batch.
        /// </summary>
        public async Task UpdateRateLimits(List<RateLimitAvailable> availableRateLimits)
        {
            var snapshots = new List<RateLimitSnapshotDTO>();

            var tasks = new List<Task>(availableRateLimits.Count);
            var snapshotTasks = new List<Task<RateLimitSnapshotDTO>>(availableRateLimits.Count);

            foreach (var available in availableRateLimits)
            {
                tasks.Add(UpdateRateLimit(available));
                snapshotTasks.Add(GetRateLimitSnapshot(available.RateLimitModelUniqueId));
            }
            await Task.WhenAll(tasks).WithAggregatedExceptions();

            var results = await Task.WhenAll(snapshotTasks);
            snapshots.AddRange(results);
            ModelRateLimitsChanged(true, snapshots);
        }

        private async Task UpdateRateLimit(RateLimitAvailable available)
        {
            if (_rateLimitModels.TryGetValue(available.RateLimitModelUniqueId, out var model))
            {
                await model.Update(available);

            }
            else
            {
                // An update for an unknown id is not an error; it is logged once at debug level
                // and skipped.
                await Logger.LogDebugMessageOnce($"Received an available rate limit update but we don't have a model for it in {GetType().Name}. Requestor: {available.RequestorId} Topic: {available.Topic}", null);
            }
        }

        /// <summary>
        /// Same pattern as the available-limits overload, but null snapshots are dropped and
        /// nothing is published when none remain.
        /// </summary>
        public async Task UpdateRateLimits(List<RateLimitUsed> usedRateLimits)
        {
            var snapshots = new List<RateLimitSnapshotDTO>();
            var tasks = new List<Task>(usedRateLimits.Count);
            var snapshotTasks = new List<Task<RateLimitSnapshotDTO>>(usedRateLimits.Count);

            foreach (var used in usedRateLimits)
            {
                tasks.Add(UpdateRateLimit(used));
                snapshotTasks.Add(GetRateLimitSnapshot(used.RateLimitModelUniqueId));
            }
            await Task.WhenAll(tasks).WithAggregatedExceptions();

            var results = await Task.WhenAll(snapshotTasks);
            results = results.Where(x => x != null).ToArray();//if we cleared the cache when we went to get the snapshot there is the possibility we will have a null one
            snapshots.AddRange(results);
            if (snapshots.Count > 0)
            {
                ModelRateLimitsChanged(true, snapshots);
            }
        }

        private async Task UpdateRateLimit(RateLimitUsed used)
        {
            if (_rateLimitModels.TryGetValue(used.RateLimitModelUniqueId, out var model))
            {
                await model.Update(used);

            }
            else
            {
                // As with the other updates, a missing model only causes a one-time debug log.
                await Logger.LogDebugMessageOnce($"Received a used rate limit update but we don't have a model for it in {GetType().Name}. Requestor: {used.RequestorId} Topic: {used.Topic}", null);
            }
        }

        /// <summary>
        /// Applies new limit values to the models; the same null filtering and empty-batch check
        /// apply as for used limits.
        /// </summary>
        public async Task UpdateRateLimits(List<RateLimitLimit> rateLimits)
        {
            var snapshots = new List<RateLimitSnapshotDTO>();

            var tasks = new List<Task>(rateLimits.Count);
            var snapshotTasks = new List<Task<RateLimitSnapshotDTO>>(rateLimits.Count);
            foreach (var limit in rateLimits)
            {
                tasks.Add(UpdateRateLimit(limit));
                snapshotTasks.Add(GetRateLimitSnapshot(limit.RateLimitModelUniqueId));
            }
            await Task.WhenAll(tasks).WithAggregatedExceptions();
            var results = await Task.WhenAll(snapshotTasks);

            results = results.Where(x => x != null).ToArray();//if we cleared the cache when we went to get the snapshot there is the possibility we will have a null one

            snapshots.AddRange(results);
            if(snapshots.Count > 0) //it can come back with none if the rate limit topic we are updating is not used (i.e. coinbase private rates but we don't have coinbase private application keys)
            {
                ModelRateLimitsChanged(true, snapshots);
            }
        }

        private async Task UpdateRateLimit(RateLimitLimit limit)
        {
            if (_rateLimitModels.TryGetValue(limit.RateLimitModelUniqueId, out var model))
            {
                await model.Update(limit);
            }
            else
            {
                await Logger.LogDebugMessageOnce($"Received a rate limit update but we don't have a model for it in {GetType().Name}. Requestor: {limit.RequestorId} Topic: {limit.Topic}", null);
            }
        }

        /// <summary>
        /// Returns at once; the work runs on a pool thread. Each model that matches the query is
        /// given an available count of 0, and its snapshot is collected for the monitor.
        /// </summary>
        public void RateLimitsExceeded(string apiKeyUniqueId, string httpRequestorId, QueryParameters qp)
        {
            Task.Run(async () =>
            {
                List<RateLimitSnapshotDTO> snapshots = new();
                try
                {
                    var topicsAndWeights = await GetRateLimitTopicsAndWeights(qp);

                    foreach (var taw in topicsAndWeights)
                    {
                        // Shared topics are keyed with an empty API key, as in the wait path, so
                        // the one shared model is matched and marked.
                        var modelKey = (taw.Shared || taw.Topic == SharedRateLimitTopic) ? "" : apiKeyUniqueId;
                        // The lookup uses modelKey, so a shared topic flagged only by
                        // SharedRateLimitTopic still resolves to its empty-key model.
                        var rateLimitModelUniqueId = RateLimitHelper.GetRateLimitModelUniqueId(modelKey, httpRequestorId, taw.Topic);
                        if (_rateLimitModels.TryGetValue(rateLimitModelUniqueId, out IRateLimitModel rlm))
                        {
                            //just set the queue length to the max...it will flag the rate limit model if it is an end of period token bucket as limits exceeded
                            //and it will not complete the fetch request when that happens
                            await UpdateRateLimit(new RateLimitAvailable(modelKey, httpRequestorId, taw.Topic, 0));
                            // The snapshot is read after the zero update has been awaited, so it
                            // shows the model after the update.
                            snapshots.Add(await rlm.GetSnapshot());
                        }
                    }

                    // Snapshots are gathered on every call, but the monitor hears about them at
                    // most once per 10 seconds per context; calls in between only update the
                    // models.
                    var now = SWDateTime.UTCNow;
                    if (now > _lastWarningTimeRatesExceeded.AddSeconds(10))
                    {
                        _lastWarningTimeRatesExceeded = now;
                       _rateLimitMonitor?.RateLimitsExceeded(snapshots);
                    }
                }
                catch (Exception ex)
                {
                    // A failing logger is swallowed so that an exception never escapes the
                    // fire-and-forget task.
                    try
                    {
                        await Logger.Error(ex, "RateLimitsExceeded");
                    }
                    catch { }
                }
            });
        }

        /// <summary>
        /// Runs on a pool thread and throttles to one monitor notice per 10 seconds. A second ban
        /// reported within that window is dropped, even if its end time differs.
        /// </summary>
        public void IPBanned(DateTime bannedUntilUTC)
        {
            Task.Run(async () =>
            {
                try
                {
                    var now = SWDateTime.UTCNow;
                    if (now > _lastNotificationIPBanned.AddSeconds(10))
                    {
                        _lastNotificationIPBanned = now;
                        var ipBanned = new IPBannedDTO();
                        ipBanned.ExchangeName = ExchangeName;
                        ipBanned.BannedUntilUTC = bannedUntilUTC;

                        _rateLimitMonitor?.IPBanned(ipBanned);
                    }

                }
                catch (Exception ex)
                {
                    try
                    {
                        await Logger.Error(ex, "IPBanned");
                    }
                    catch { }
                }
            });
        }

        /// <summary>
        /// Does nothing after Dispose or when no handler is attached. When the flag is true,
        /// handlers run on a pool thread and their exceptions are logged; when it is false,
        /// handlers run on the caller's thread and exceptions reach the caller.
        /// </summary>
        public void ModelRateLimitsChanged(bool useBackgroundThreadToNotify, List<RateLimitSnapshotDTO> snapshots)
        {
            if (_disposed) return;
            if (OnRateLimitsChanged == null) return;
            //All of these warning notifications can be done on a background thread if needed as it doesn't need to happen immediately so it won't slow down the exchanges
            //'sending rate limits changed' can be done on a background thread too...
            //Returning the request can be done on the background thread as well...

            if (useBackgroundThreadToNotify)
            {
                Task.Run(async () =>
                {
                    try
                    {
                        // The null-conditional call is repeated because a handler may be removed
                        // between the earlier check and this point.
                        OnRateLimitsChanged?.Invoke(this, snapshots);
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            await Logger.Error(ex, "ModelRateLimitsChanged");
                        }
                        catch { }
                    }
                });
            }
            else
            {
                OnRateLimitsChanged?.Invoke(this, snapshots);//this will call a ShouldShowWarning in SyncContextManager if anything is less than 20% 
            }

        }

        /// <summary>
        /// The throttle is per context, not per model. If model X runs low at t=0 and model Y at
        /// t=5 s, only X is reported; Y is reported only if it runs low again after t=10 s.
        /// </summary>
        public void ModelRateLimitsRunningLow(RateLimitSnapshotDTO snapshot)
        {
            if (_disposed) return;
            var now = SWDateTime.UTCNow;
            if (now > _lastWarningTimeRatesLow.AddSeconds(10))
            {
                _lastWarningTimeRatesLow = now;

                Task.Run(async () =>
                {
                    try
                    {
                        _rateLimitMonitor?.RateLimitsRunningLow(snapshot);
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            await Logger.Error(ex, "ModelRateLimitsRunningLow");
                        }
                        catch { }
                    }
                });
            }
        }

        /// <summary>
        /// Covers every model of every key. The work is synchronous and comes back as a completed
        /// task.
        /// </summary>
        public Task<List<RateLimitSnapshotDTO>> GetDirtyRateLimitSnapshots()
        {
            var ret = new List<RateLimitSnapshotDTO>();
            foreach (var x in _rateLimitModels.Values)
            {
                ret.Add(x.GetDirtySnapshot());
            }
            return Task.FromResult(ret);
        }

        public virtual Task<List<RateLimitSnapshotDTO>> GetRateLimitSnapshots(string apiKeyUniqueId)
        {
            return Task.FromResult(GetDirtyRateLimitSnapshotsInternal(apiKeyUniqueId));
        }
        /// <summary>
        /// Keeps the shared models plus those owned by the given key. Models of other keys are left
        /// out.
        /// </summary>
        protected List<RateLimitSnapshotDTO> GetDirtyRateLimitSnapshotsInternal(string apiKeyUniqueId)
        {
            var ret = new List<RateLimitSnapshotDTO>();
            foreach (var x in _rateLimitModels.Values.Where(x => x.Shared || x.ApiKeyUniqueId == apiKeyUniqueId))
            {
                ret.Add(x.GetDirtySnapshot());
            }
            return ret;
        }

        /// <summary>
        /// Searches the values one by one instead of looking up the key, and returns null when no
        /// model has the id; the update overloads filter those nulls out.
        /// </summary>
        public async Task<RateLimitSnapshotDTO> GetRateLimitSnapshot(string rateLimitModelUniqueId)
        {
            //this is intentionally not checking the dirty flag
            foreach (var x in _rateLimitModels.Values)
            {
                if (x.RateLimitModelUniqueId == rateLimitModelUniqueId)
                {
                    return await x.GetSnapshot();
                }
            }
            return null;
        }

        /// <summary>
        /// Removes and disposes the models owned by the key. Shared models stay, because their key
        /// is empty. The key itself stays in _privateApiKeyUniqueIds, so registering it again is a
        /// no-op, while registering any new private topic rebuilds every missing model, including
        /// this key's.
        /// </summary>
        public void PrivateExchangeUnloaded(string apiKeyId)
        {
            var toRemove = new List<string>();
            foreach (var x in _rateLimitModels.Values)
            {
                if (x.ApiKeyUniqueId == apiKeyId)
                {
                    toRemove.Add(x.RateLimitModelUniqueId);
                }
            }
            foreach (var tr in toRemove)
            {
                // TryRemove makes sure each model is disposed only once, by whichever call
                // actually removed it.
                if (_rateLimitModels.TryRemove(tr, out IRateLimitModel removed))
                {
                    removed.Dispose();
                }
            }
        }

        /// <summary>
        /// The flag is set first, so snapshot and low-limit notices stop before the models are torn
        /// down. Topic templates and keys stay registered. A second call finds the dictionary
        /// already empty.
        /// </summary>
        public void Dispose()
        {
            _disposed = true;
            foreach (var rlm in _rateLimitModels.Values)
            {
                if (rlm != null) rlm.Dispose();
            }
            _rateLimitModels.Clear();
        }
    }
}
