using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Exchanges
{
    /// <summary>
    /// The handles of one group of requests sent at the same moment, and the send time recorded
    /// for each of them by its Id.
    /// </summary>
    public class SWSyncSendInfo
    {
        public WaitHandle[] WaitHandles { get; }
        public DateTime[] DateTimeUTCs { get; }

        public SWSyncSendInfo(WaitHandle[] waitHandles)
        {
            WaitHandles = waitHandles;
            DateTimeUTCs = new DateTime[waitHandles.Length];
        }
    }

    /// <summary>
    /// Lets several requests wait for each other so that they leave at the same moment. Each
    /// request signals its own event and then waits for the whole group (at most 64).
    /// </summary>
    public class SyncSendCoordinator
    {
        private readonly ILogger _logger;
        private readonly SWConcDictionary<Guid, SWSyncSendInfo> _syncSends = new();

        public SyncSendCoordinator(ILogger logger)
        {
            _logger = logger;
        }

        public List<SWSyncHelper> RegisterNewSyncSend(Guid guid, int count)
        {
            var events = Enumerable.Range(0, count).Select(_ => new ManualResetEvent(false)).ToArray();
            var waitHandles = events.Cast<WaitHandle>().ToArray();
            _syncSends[guid] = new SWSyncSendInfo(waitHandles);
            return events.Select((e, i) => new SWSyncHelper(guid, i, waitHandles, e)).ToList();
        }

        public bool TryGetSWSyncSendInfo(Guid guid, out SWSyncSendInfo info) => _syncSends.TryGetValue(guid, out info);

        public bool TryRemoveSWSyncSendInfo(Guid guid)
        {
            if (!_syncSends.TryRemove(guid, out var info))
                return false;
            foreach (var handle in info.WaitHandles)
                handle.Dispose();
            return true;
        }

        /// <summary>
        /// Logs each request's send time and its offset from the first one.
        /// </summary>
        public async Task LogTimeStamps(Guid guid)
        {
            if (!_syncSends.TryGetValue(guid, out var info))
                return;
            var sent = info.DateTimeUTCs.Where(d => d != default).ToList();
            if (sent.Count == 0)
                return;
            var first = sent.Min();
            for (int i = 0; i < info.DateTimeUTCs.Length; i++)
            {
                var time = info.DateTimeUTCs[i];
                await _logger.Debug($"Sync send {guid} #{i}: {(time == default ? "not sent" : $"{time:HH:mm:ss.ffffff} (+{(time - first).TotalMilliseconds:N3} ms)")}");
            }
        }
    }
}
