/*
 * Produces a periodic heartbeat that carries an oracle time reading and hands it to subscribers.
 * Two one-shot timers run the same tick handler: the first ticks about every second by re-arming
 * itself after each run, and the second is pushed five seconds ahead on every tick, so it fires
 * only when the first has stopped ticking for that long. Each tick is skipped while offline or
 * when the oracle time has no constituents; otherwise it is enqueued into a buffer whose handler
 * awaits each subscriber callback in turn.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MITEVEX.Utilities;
using ConcurrentCollections;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.Models.DTO.System;

namespace MITEVEX.Engine.Time
{
    public class Heart
    {
        readonly ILogger _logger;
        readonly TimeHelper _timeHelper;
        readonly OnlineMonitor _onlineMonitor;
        readonly IBufferManager _bufferManager;
        Timer? _heartbeatTimer;
        Timer? _heartbeatTimer2;
        SWSingleActionBuffer<HeartbeatTick> _heartbeatBuffer;
        ConcurrentHashSet<Func<HeartbeatTick, Task>> _heartbeatSubscribers = new ConcurrentHashSet<Func<HeartbeatTick, Task>>();

        public Heart(ILogger logger, IBufferManager bufferManager, OnlineMonitor onlineMonitor, TimeHelper timeHelper)
        {
            _logger = logger;
            _timeHelper = timeHelper;
            _onlineMonitor = onlineMonitor;
            _bufferManager = bufferManager;
            // The first tick comes after 5 s; later ticks are scheduled from the finally block of
            // the handler, not by a period.
            _heartbeatTimer = new Timer(_heartbeatTimer_Tick);
            _heartbeatTimer.Change(5000, Timeout.Infinite);

            // Watchdog timer: first due at 20 s, then re-armed to 5 s by every tick, so it only
            // runs the handler if ticks stop arriving.
            _heartbeatTimer2 = new Timer(_heartbeatTimer_Tick);
            _heartbeatTimer2.Change(20000, Timeout.Infinite);

            _heartbeatBuffer = _bufferManager.CreateAllItemsBuffer<HeartbeatTick>(PassAlongHeartbeatTick, nameof(HeartbeatTick));
        }

        /// <summary>
        /// The set ignores a duplicate callback, and any type other than Subscribe removes the
        /// callback.
        /// </summary>
        public void SubscribeToHeartbeatTick(SWSubscribeType subscribeType, Func<HeartbeatTick, Task> callback)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
                _heartbeatSubscribers.Add(callback);
            else
                _heartbeatSubscribers.TryRemove(callback);
        }

        async Task PassAlongHeartbeatTick(HeartbeatTick tick)
        {
            foreach (var callback in _heartbeatSubscribers)
                await callback(tick);
        }

        protected async void _heartbeatTimer_Tick(object state)
        {
            try
            {
                // Pushing the watchdog back first means it stays quiet as long as ticks keep
                // coming, even ones that return early.
                _heartbeatTimer2?.Change(5000, Timeout.Infinite);

                if (!_onlineMonitor.OnlineAtLastCheck)
                {
                    await _logger.Debug("App HeartBeat. Internet Offline.");
                    return;
                }

                var oracleTime = await _timeHelper.GetSWOracleTime();

                if (oracleTime.Constituents == null || oracleTime.Constituents.Count == 0)
                {
                    await _logger.Debug("App HeartBeat. Internet Offline. Could not build OracleTime from constituents.");
                    return;
                }

                var heartbeatTick = new HeartbeatTick() { OracleTime = oracleTime };
                await _heartbeatBuffer.Enqueue(heartbeatTick);
            }
            catch (Exception e)
            {
                try { await _logger.Error(e, "_heartbeatTimer_Tick"); }
                catch (Exception) { }
            }
            finally
            {
                // Runs on every path, including the offline and error returns. Once Dispose has
                // nulled the timer, this does nothing.
                _heartbeatTimer?.Change(1000, Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            _heartbeatTimer?.Dispose();
            _heartbeatTimer = null;
            _heartbeatTimer2?.Dispose();
            _heartbeatTimer2 = null;
            _bufferManager.DisposeOfBuffer(_heartbeatBuffer);
        }
    }


    public class HeartbeatTick
    {
        public SWOracleTime OracleTime { get; set; }
    }


}
