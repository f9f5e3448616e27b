using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Collections.Concurrent;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.UtilitiesModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using MITEVEX.Utilities.Buffers;
using ConcurrentCollections;

namespace MITEVEX.Utilities
{
    public class OnlineMonitor
    {
        /// <summary>
        ///     Initializes the OnlineMonitor.<br/>
        ///     This class will ping various hosts and monitor the average round trip times. Generating a relatively stable value.
        /// </summary>
        public OnlineMonitor(ILogger logger, IBufferManager bufferManager)
        {
            // The logger is static, so every instance shares it and each new instance replaces the
            // one used by all of them.
            _logger = logger;
            _bufferManager = bufferManager;
            // The buffers must exist before the timer is created, because a due time of 0 runs the
            // first callback right away and it writes to these buffers.
            _onlineStatusBuffer = _bufferManager.CreateAllItemsBuffer<OnlineMonitorEventArgs>(SendOnlineStatusAlong, "OnlineStatus");
            _pingsCompletedBuffer = _bufferManager.CreateAllItemsBuffer<Dictionary<string, List<SWPingReply>>>(SendPingsAlong, "PingsCompleted");
            _internetHealthUpdatedBuffer = _bufferManager.CreateAllItemsBuffer<List<EndPointHealth>>(SendInternetHealthUpdatedAlong, "InternetHealthUpdated");
            // This is a one-shot timer (period Infinite) that TimerCallback re-arms in its finally
            // block, so runs never overlap. The gap is one second after each run ends, not a fixed
            // one-second rate.
            _timer = new System.Threading.Timer(TimerCallback, null, 0, Timeout.Infinite);
        }

        /// <summary>
        ///     Static logger field.
        /// </summary>
        private static ILogger _logger;

        private readonly IBufferManager _bufferManager;

        /// <summary>
        ///     Number of consecutive offline checks after which the Offline status is emitted.
        /// </summary>
        public static int OfflineCounterBeforeRaisingEvent { get; } = 3;

        /// <summary>
        ///     If connection goes offline GoneOfflineThreshold times within MinutesToEvaluateThresholdOver, then connection is deemed unstable.
        /// </summary>
        public static int GoneOfflineThreshold { get; } = 5;

        /// <summary>
        ///     If connection goes offline GoneOfflineThreshold times within MinutesToEvaluateThresholdOver, then connection is deemed unstable.
        /// </summary>
        public static int MinutesToEvaluateThresholdOver { get; } = 5;

        /// <summary>
        ///     Numbers of consecutive timeouts before actually emitting the Offline status. This is to smoothen things out on potentially unreliable VPN connections which otherwise could produce false positives.
        /// </summary>
        private int _countForOfflineStates;

        // Timer to schedule online checks every second.
        private System.Threading.Timer _timer;

        /// <summary>
        /// Timeout for each ping, in milliseconds. It is the upper bound on how long one round of
        /// RunPings takes.
        /// </summary>
        private int _pingTimeout = 2000;

        /// <summary>
        /// Becomes false on the first failed round, even though the Offline event is only raised
        /// after OfflineCounterBeforeRaisingEvent rounds.
        /// </summary>
        public bool OnlineAtLastCheck { get; private set; }

        /// <summary>
        /// Set to Offline as soon as one round fails. Subscribers only hear about it later, when
        /// the counter reaches the threshold.
        /// </summary>
        public OnlineStatus StatusAtLastCheck { get; private set; }
        private OnlineStatus _statusAtSecondLastCheck;

        public SWConcDictionary<string, MITEVEX.Models.DTO.System.EndPointHealth> LatestInternetHealth { get; private set; } = new SWConcDictionary<string, EndPointHealth>();

        public SWConcDictionary<ExchangeName, decimal> LatestAverageRoundTripTimes { get; private set; } = new SWConcDictionary<ExchangeName, decimal>();


        /// <summary>
        /// The keys are the hosts pinged each round. Several hosts can map to the same
        /// ExchangeName, such as the two SWSSystem entries.
        /// </summary>
        private Dictionary<string, ExchangeName> _hostNames = new Dictionary<string, ExchangeName>
        {
            { "www.google.com", ExchangeName.None },
            { "www.microsoft.com", ExchangeName.None },
            { "api.binance.com", ExchangeName.Binance },
            { "www.bitmex.com", ExchangeName.BitMEX },
            { "api.bybit.com", ExchangeName.Bybit },
            { "api.coinbase.com", ExchangeName.Coinbase },
            { "www.deribit.com", ExchangeName.Deribit },
            { "api.huobi.pro", ExchangeName.HTX },
            { "api.kraken.com", ExchangeName.KrakenSpot },
            { "www.okx.com", ExchangeName.OKX },
            { "api.valr.com", ExchangeName.VALR },
            { "api.bitget.com", ExchangeName.Bitget },
            { "api.upbit.com", ExchangeName.UPbit },
            { "app.hyperliquid.xyz", ExchangeName.Hyperliquid },
        };

        /// <summary>
        /// UTC times when the status switched into Offline, oldest first. It records transitions,
        /// not each failed round.
        /// </summary>
        private ConcurrentQueue<DateTime> _goneOfflineTracker = new ConcurrentQueue<DateTime>();

        /// <summary>
        /// Only TimerCallback uses this. Because the timer is one-shot, runs cannot overlap, so a
        /// plain Dictionary and Queue are used here.
        /// </summary>
        private Dictionary<string, Queue<SWPingReply>> _pingReplies = new Dictionary<string, Queue<SWPingReply>>();

        #region Subscribable Events

        /// <summary>
        ///     Register subscription to the OnlineStatusChanged event. <br/>
        ///     This event is raised when the internet connection goes online/offline.
        /// </summary>
        /// <param name="subscribeType">Unsubscribe or subscribe.</param>
        /// <param name="callback">The callback function.</param>
        public void SubscribeToOnlineStatusChanged(SWSubscribeType subscribeType, Func<OnlineMonitorEventArgs, Task> callback)
        {
            // The set ignores a second Add of an equal delegate. To unsubscribe, pass a delegate
            // equal to the one that was registered (same method and target).
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                _onlineStatusSubscribers.Add(callback);
            }
            else
            {
                _onlineStatusSubscribers.TryRemove(callback);
            }
        }

        private ConcurrentHashSet<Func<OnlineMonitorEventArgs, Task>> _onlineStatusSubscribers = new ConcurrentHashSet<Func<OnlineMonitorEventArgs, Task>>();

        /// <summary>
        ///     Register subscription to the PingsCompleted event.<br/>
        ///     This event is raised whenever a new set of ping results are available. This event notifies subscribers of a new round trip time measurement for each host.
        /// </summary>
        /// <param name="subscribeType">Unsubscribe or subscribe.</param>
        /// <param name="callback">The callback function.</param>
        public void SubscribeToPings(SWSubscribeType subscribeType, Func<Dictionary<string, List<SWPingReply>>, Task> callback)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                _pingsSubscribers.Add(callback);
            }
            else
            {
                _pingsSubscribers.TryRemove(callback);
            }
        }

        private ConcurrentHashSet<Func<Dictionary<string, List<SWPingReply>>, Task>> _pingsSubscribers = new ConcurrentHashSet<Func<Dictionary<string, List<SWPingReply>>, Task>>();

        /// <summary>
        ///     Register subscription to the InternetHealthUpdated event.<br/>
        ///     This event is raised when current internet health metrics are available.
        /// </summary>
        /// <param name="subscribeType">Unsubscribe or subscribe.</param>
        /// <param name="callback">The callback function.</param>
        public void SubscribeToInternetHealthUpdated(SWSubscribeType subscribeType, Func<List<EndPointHealth>, Task> callback)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                _internetHealthSubscribers.Add(callback);
            }
            else
            {
                _internetHealthSubscribers.TryRemove(callback);
            }
        }

        private ConcurrentHashSet<Func<List<EndPointHealth>, Task>> _internetHealthSubscribers = new ConcurrentHashSet<Func<List<EndPointHealth>, Task>>();

        /// <summary>
        ///     Sends status along to all subscribers.
        /// </summary>
        /// <param name="args">The input args to pass along.</param>
        private async Task SendOnlineStatusAlong(OnlineMonitorEventArgs args)
        {
            // Callbacks are awaited one after another, so a slow subscriber delays the ones after
            // it. If one throws, the rest are skipped for this item.
            foreach (var callback in _onlineStatusSubscribers)
            {
                await callback(args);
            }
        }

        /// <summary>
        ///     Sends status along to all subscribers.
        /// </summary>
        /// <param name="args">The input args to pass along.</param>
        private async Task SendPingsAlong(Dictionary<string, List<SWPingReply>> args)
        {
            foreach (var callback in _pingsSubscribers)
            {
                await callback(args);
            }
        }

        /// <summary>
        ///     Sends status along to all subscribers.
        /// </summary>
        /// <param name="args">The input args to pass along.</param>
        private async Task SendInternetHealthUpdatedAlong(List<EndPointHealth> args)
        {
            foreach (var callback in _internetHealthSubscribers)
            {
                await callback(args);
            }
        }

        #endregion

        #region Subscribable Thread Safe Buffers

        /// <summary>
        ///     Buffer containing all online monitor online status changed requests which need to be sent along to subscribers.
        /// </summary>
        private SWBuffer<OnlineMonitorEventArgs> _onlineStatusBuffer;

        /// <summary>
        ///     Buffer containing all ping completed requests which need to be sent along to subscribers.
        /// </summary>
        private SWBuffer<Dictionary<string, List<SWPingReply>>> _pingsCompletedBuffer;

        /// <summary>
        /// Buffer of health snapshots, one list per ping round, waiting to be sent to subscribers.
        /// </summary>
        private SWBuffer<List<EndPointHealth>> _internetHealthUpdatedBuffer;

        #endregion


        #region Pinging and timer callback

        /// <summary>
        ///     Timer callback which runs every second and updates the online monitor.
        /// </summary>
        /// <param name="state">Not used.</param>
        private async void TimerCallback(object state)
        {
            // Every exception is caught here: TimerCallback is async void, so the timer cannot
            // observe a failure, and the finally block must still re-arm it.
            try
            {
                // Perform ping.
                var report = await RunPings();

                // Convert to SWPingCollection.
                var pingReplies = report.Select(pr => new SWPingReply(pr.Key, pr.Value)).ToList();

                // Determine online status.
                OnlineAtLastCheck = pingReplies.Any(x => x.Status == IPStatus.Success);

                // Check if connection is volatile.
                var connectionIsVolatile = OnlineStatusIsVolatile();

                // Update counter and status.
                _statusAtSecondLastCheck = StatusAtLastCheck;
                // Volatility was evaluated before this round's transition is recorded, so a new
                // outage affects the flag from the next round on.
                if (OnlineAtLastCheck)
                {
                    _countForOfflineStates = 0;

                    if (connectionIsVolatile)
                    {
                        StatusAtLastCheck = OnlineStatus.Unstable;
                    }
                    else
                    {
                        StatusAtLastCheck = OnlineStatus.Online;
                    }
                }
                else
                {
                    StatusAtLastCheck = OnlineStatus.Offline;
                    // The counter keeps growing while offline and resets to 0 on the first
                    // successful round.
                    _countForOfflineStates += 1;
                }

                var onlineStatusChanged = false;

                // Emit online status.
                if (_statusAtSecondLastCheck != StatusAtLastCheck)
                {
                    onlineStatusChanged = true;

                    if (StatusAtLastCheck == OnlineStatus.Offline)
                    {
                        // Only a change into Offline is timestamped, and this happens on the first
                        // failed round, even if the Offline event is never raised.
                        _goneOfflineTracker.Enqueue(DateTime.UtcNow);
                    }
                }

                foreach (var pingReply in pingReplies)
                {
                    if (!_pingReplies.ContainsKey(pingReply.EndPoint))
                    {
                        _pingReplies.Add(pingReply.EndPoint, new Queue<SWPingReply>());
                    }
                    _pingReplies[pingReply.EndPoint].Enqueue(pingReply);
                    //Keep history to last 5 minutes worth of data (assume sampling rate should be  1 per second).
                    while (_pingReplies[pingReply.EndPoint].Count >= 301)
                    {
                        _pingReplies[pingReply.EndPoint].TryDequeue(out var tmp);
                    }

                    if (!_hostNames.TryGetValue(pingReply.EndPoint, out ExchangeName tmpName))
                    {
                        await _logger.LogWarningMessageOnce($"No mapping found for exchange {tmpName} in online monitor. Please log a request for a developer to look at this.");
                        continue;
                    }

                    var eph = new EndPointHealth
                    {
                        ExchangeName = tmpName,
                        EndPoint = pingReply.EndPoint,
                        LastStatus = pingReply.Status,
                        LastRoundTripTime = pingReply.RoundTripTime.HasValue ? Convert.ToDecimal(pingReply.RoundTripTime) : null
                    };
                    // This has to run after the Enqueue above so the metrics include this round's
                    // reply.
                    PopulateEndPointHealth(eph, _pingReplies[pingReply.EndPoint]);
                    LatestInternetHealth[pingReply.EndPoint] = eph;
                }

                // The queues are copied into new lists, so the background task and subscribers get
                // a snapshot that the next round's Enqueue/Dequeue won't change.
                var pingReplyDictionary = new Dictionary<string, List<SWPingReply>>();
                foreach (var pr in _pingReplies)
                {
                    if (pr.Value == null)
                    {
                        continue;
                    }
                    pingReplyDictionary.Add(pr.Key, pr.Value.ToList());
                }

                // This will help us from acting like a full production environment if we went offline less than "threshold" for the sake of VPN stability.
                _ = Task.Run(async () =>
                {
                    // The buffer writes and logging run off the timer path, so they don't delay
                    // re-arming the timer.
                    try
                    {
                        // A change to Online or OnlineButUnstable is sent at once, but a change to
                        // Offline is held back here.
                        if (onlineStatusChanged && StatusAtLastCheck != OnlineStatus.Offline)
                        {
                            // No offline status.
                            await _onlineStatusBuffer.Enqueue(new OnlineMonitorEventArgs(OnlineAtLastCheck, connectionIsVolatile));
                        }

                        // The equality check means Offline is sent once per outage, on the third
                        // consecutive failed round. Later failed rounds don't send it again.
                        if (StatusAtLastCheck == OnlineStatus.Offline && _countForOfflineStates == OfflineCounterBeforeRaisingEvent)
                        {
                            // Exactly the Offline threshold...
                            await _onlineStatusBuffer.Enqueue(new OnlineMonitorEventArgs(OnlineAtLastCheck, connectionIsVolatile));
                        }

                        // Snapshot of the current values, so later writes to LatestInternetHealth
                        // don't affect what subscribers receive.
                        await _internetHealthUpdatedBuffer.Enqueue(LatestInternetHealth.Values.ToList());
                        await _pingsCompletedBuffer.Enqueue(pingReplyDictionary);

                        if (onlineStatusChanged)
                        {
                            switch (StatusAtLastCheck)
                            {
                                case OnlineStatus.Online:
                                    await _logger.Debug("Internet connection ONLINE.");
                                    break;
                                case OnlineStatus.Unstable:
                                    await _logger.Debug("Internet connection UNSTABLE.");
                                    await LogInternetHealth();
                                    break;
                                case OnlineStatus.Offline:
                                    await _logger.Debug("Internet connection OFFLINE.");
                                    await LogInternetHealth();
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            await _logger.Error(e, nameof(TimerCallback));
                        }
                        catch (Exception) { }// Abort execution. Can't do anything here.
                    }
                }).ConfigureAwait(false);
            }
            catch (Exception x)
            {
                try
                {
                    await _logger.Error(x, nameof(TimerCallback));
                }
                catch (Exception) { } // Abort execution. Can't do anything here.
            }
            finally
            {
                //Turn the timer back on.
                _timer?.Change(1000, Timeout.Infinite);
            }
        }

        /// <summary>
        ///     Populates the round trip time, jitter and packet loss metrics of an endpoint from its ping history.
        /// </summary>
        private void PopulateEndPointHealth(EndPointHealth eph, IEnumerable<SWPingReply> pingReplies)
        {
            //Calculate mean round trip time.
            var successfulPingReplies = pingReplies.Where(x => x.Status == IPStatus.Success).ToList();
            var failedPingReplies = pingReplies.Where(x => x.Status != IPStatus.Success).ToList();

            // A nullable Average over an empty list gives null. With no successful replies, the
            // previous value in LatestAverageRoundTripTimes is left as it was.
            eph.AvgRoundTripTime = successfulPingReplies.Average(x => x.RoundTripTime);
            if (eph.AvgRoundTripTime != null)
            {
                // Decimal Math.Round rounds half to even by default: 12.5 gives 12 and 13.5 gives
                // 14.
                eph.AvgRoundTripTime = Math.Round(eph.AvgRoundTripTime.Value, 0);
                // SWSSystem hosts are not exchanges, so they are left out. When several hosts map
                // to one exchange, the last one processed sets the value.
                if (eph.ExchangeName != ExchangeName.None)
                {
                    LatestAverageRoundTripTimes[eph.ExchangeName] = eph.AvgRoundTripTime.Value;
                }
            }

            //Calculate jitter (standard deviation).
            if (successfulPingReplies.Count() >= 30 && eph.AvgRoundTripTime != null)
            {
                // This is the sample standard deviation (divided by n - 1). Requiring at least 30
                // successes keeps the divisor positive. Example: RTTs of 10 and 14 with a mean of
                // 12 give squared differences 4 + 4.
                var sumOfSquaredDifferences = successfulPingReplies.Sum(p => (p.RoundTripTime.Value - eph.AvgRoundTripTime.Value) * (p.RoundTripTime.Value - eph.AvgRoundTripTime.Value));
                eph.Jitter = Math.Round((decimal)Math.Sqrt((double)(sumOfSquaredDifferences / (successfulPingReplies.Count() - 1))), 0);
            }
            else
            {
                eph.Jitter = null;
            }

            //Calculate packet loss.
            if (pingReplies.Count() > 0)
            {
                // Percentage of the stored history that failed. Example: 15 failures out of 300
                // replies gives 5.00.
                eph.PacketLoss = Math.Round((decimal)(failedPingReplies.Count()) / (decimal)(pingReplies.Count()) * 100, 2);
                // A nullable Max over an empty list gives null, so with no successes
                // WorstRoundTripTime stays null.
                eph.WorstRoundTripTime = successfulPingReplies.Max(x => x.RoundTripTime);
                if (eph.WorstRoundTripTime != null)
                {
                    eph.WorstRoundTripTime = Math.Round(eph.WorstRoundTripTime.Value, 0);
                }
            }
        }

        /// <summary>
        ///     Checks whether the connection is stable based on the number of times it has gone offline in the last X minutes.
        /// </summary>
        /// <returns>True or false</returns>
        private bool OnlineStatusIsVolatile()
        {
            var updatedDateTime = DateTime.UtcNow;
            while (_goneOfflineTracker.TryPeek(out var peek))
            {
                // Entries are enqueued in time order, so pruning stops at the first one still
                // inside the window. Example: an entry from 6 minutes ago is dropped; one from 4
                // minutes ago stops the loop.
                if (peek.AddMinutes(MinutesToEvaluateThresholdOver) < updatedDateTime)
                {
                    _goneOfflineTracker.TryDequeue(out DateTime q);
                }
                else
                {
                    break;
                }
            }

            // Example: 5 switches into Offline within the last 5 minutes mark the connection
            // unstable.
            return _goneOfflineTracker.Count >= GoneOfflineThreshold;
        }

        /// <summary>
        ///     Runs pings on all hosts.
        /// </summary>
        /// <returns>Dictionary with host and ping results.</returns>
        private async Task<Dictionary<string, PingReply>> RunPings()
        {
            // All hosts are pinged at the same time, so a round takes about as long as the slowest
            // host, limited by _pingTimeout.
            var task = new Task<KeyValuePair<string, PingReply>>[_hostNames.Count];
            var hosts = _hostNames.Keys.ToList();
            for (var i = 0; i < _hostNames.Count; i++)
            {
                task[i] = RunPing(hosts[i]);
            }
            return (await Task.WhenAll(task)).ToDictionary(pair => pair.Key, pair => pair.Value);
        }

        /// <summary>
        ///     Runs a ping on a host.
        /// </summary>
        /// <param name="host">The host to ping.</param>
        /// <returns>The ping results.</returns>
        private async Task<KeyValuePair<string, PingReply>> RunPing(string host)
        {
            try
            {
                return new KeyValuePair<string, PingReply>(host, await new Ping().SendPingAsync(host, _pingTimeout));
            }
            catch (Exception)
            {
                // Any exception, such as a name resolution failure, becomes a null reply.
                // SWPingReply turns that into IPStatus.Unknown, so it counts as a failed ping.
                return new KeyValuePair<string, PingReply>(host, null);
            }
        }

        private async Task LogInternetHealth()
        {
            var s = "Internet Health Summary: ";
            foreach (var x in LatestInternetHealth.Values.OrderByDescending(x => x.PacketLoss))
            {
                s += "EndPoint: " + x.EndPoint + " Packet Loss: " + x.PacketLoss.ToString() + "%. ";
            }
            await _logger.Debug(s);
        }

        #endregion
        /// <summary>
        /// Returns the PingTimeOut for the exchange based on the exchange average Round trip time which is essentially 3 times the RTT.
        /// </summary>
        /// <param name="exchangeName">The exchange name.</param>
        public async Task<int> GetExchangeSpecificWaitTimeMilliseconds(ExchangeName exchangeName)
        {
            // With no measured RTT, 300 ms is assumed, which gives a 900 ms timeout.
            if (!LatestAverageRoundTripTimes.TryGetValue(exchangeName, out var latestRtt))
            {
                if (exchangeName != ExchangeName.None)
                {
                    await _logger.LogWarningMessageOnce($"Unable to retrieve average round trip time for exchange {exchangeName}. Will default to 300ms.");
                }

                latestRtt = 300;
            }

            var suggestedTimeout = 0;
            if (exchangeName == ExchangeName.KrakenSpot)
            {
                suggestedTimeout += 900; //Need a more reliable way to calculate this because Kraken's Rtt is a bit sporadic
            }
            else
            {
                // Example: an RTT of 40 gives 120. An RTT of 10 gives 30, raised to 50. An RTT of
                // 800 gives 2400, capped at 2000.
                suggestedTimeout = 3 * Convert.ToInt32(latestRtt);
            }
            // For Kraken the value is always 900, which is already inside 200..2000, so the clamp
            // leaves it as it is.
            var lowerClamp = exchangeName == ExchangeName.KrakenSpot ? 200 : 50;
            var timeout = Math.Clamp(suggestedTimeout, lowerClamp, 2000);
            return timeout;
        }
    }
    /// <summary>
    ///     Arguments which will be passed along with event handler calls for the <see cref="OnlineMonitor"/>.
    /// </summary>
    public class OnlineMonitorEventArgs : EventArgs
    {
        /// <summary>
        ///     Whether or not the connection is online.<br/>
        ///     Only applicable for DRY RUN MODE.
        /// </summary>
        public bool IsOnline { get; private set; }

        public OnlineStatus Status { get; private set; }

        /// <summary>
        ///     Initializes a new instance of <see cref="OnlineMonitorEventArgs"/>
        /// </summary>
        /// <param name="isOnline">Whether or not the connection is online.<br/>Only applicable for DRY RUN MODE.</param>
        public OnlineMonitorEventArgs(bool isOnline, bool connectionIsVolatile = false)
        {
            IsOnline = isOnline;
            // Volatility only matters when online. An offline args object is always Status
            // Offline.
            if (isOnline)
            {
                Status = connectionIsVolatile ? OnlineStatus.Unstable : OnlineStatus.Online;
            }
            else
            {
                Status = OnlineStatus.Offline;
            }
        }
    }

    public class SWPingReply
    {
        public SWPingReply(string endPoint, PingReply pr)
        {
            EndPoint = endPoint;
            // A null reply, which RunPing returns after an exception, is recorded as
            // IPStatus.Unknown.
            Status = pr?.Status ?? IPStatus.Unknown;
            RoundTripTime = Convert.ToDecimal(pr?.RoundtripTime);
        }

        public string EndPoint { get; set; }
        public IPStatus Status { get; }
        public decimal? RoundTripTime { get; }
    }
}
