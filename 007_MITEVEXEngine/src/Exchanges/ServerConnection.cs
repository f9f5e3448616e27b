using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.ClientSide;
using MITEVEX.Engine.NewDelhi;

namespace MITEVEX.Engine.Exchanges
{
    /// <summary>
    /// Lifecycle state of a connection to a single Clergy server.
    /// </summary>
    public enum ServerConnectionStatus
    {
        /// <summary>Not yet attempted or explicitly disposed.</summary>
        Disconnected,

        /// <summary>Verification handshake is in progress.</summary>
        Connecting,

        /// <summary>Verified and ready to accept requests.</summary>
        Connected,

        /// <summary>Connection or health checks failed repeatedly.</summary>
        Error,

        /// <summary>Health checks are failing — may recover on retry.</summary>
        Degraded,
    }

    /// <summary>
    /// Represents a connection to one Clergy server endpoint.
    /// Owns the config, certificate manager, HTTP requestor, and BOS sockets for that server.
    /// </summary>
    public class ServerConnection : IDisposable
    {
        /// <summary>
        /// Makes a second Dispose call a no-op.
        /// </summary>
        private bool _disposed;

        public IServerConfig Config { get; init; }

        public ClientCertificateManager CertificateManager { get; init; }

        public NewDelhiHttpRequestor HttpRequestor { get; init; }

        /// <summary>
        /// One single-holder semaphore for each socket kind.
        /// </summary>
        internal readonly SemaphoreSlim PublicBosSocketSemaphore = new(1, 1);
        internal readonly SemaphoreSlim PrivateBosSocketSemaphore = new(1, 1);
        internal readonly SemaphoreSlim AlgoBosSocketSemaphore = new(1, 1);
        internal readonly SemaphoreSlim BotBosSocketSemaphore = new(1, 1);

        public ClientSidePublicBosSocket PublicBosSocket { get; internal set; }

        public ClientSidePrivateBosSocket PrivateBosSocket { get; internal set; }

        public ClientSideAlgoBosSocket AlgoBosSocket { get; internal set; }

        public ClientSideBotBosSocket BotBosSocket { get; internal set; }

        public ServerConnectionStatus Status { get; internal set; }
        public string? LastError { get; internal set; }
        public DateTime ConnectedAt { get; internal set; }
        public DateTime LastHealthCheck { get; internal set; }
        public ServerLatencyProfile LatencyProfile { get; } = new();
        /// <summary>
        /// Connecting, Unreachable, Rejected and Disconnected all count as unhealthy.
        /// </summary>
        public bool IsHealthy => Status == ServerConnectionStatus.Connected;

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;

            // Marked Disconnected before teardown, so IsHealthy is already false while sockets
            // close.
            Status = ServerConnectionStatus.Disconnected;

            // Each disposal has its own try, so one failure does not skip the rest. Sockets are
            // closed before the semaphores.
            try { PublicBosSocket?.Dispose(); } catch { /* best-effort */ }
            try { PrivateBosSocket?.Dispose(); } catch { /* best-effort */ }
            try { AlgoBosSocket?.Dispose(); } catch { /* best-effort */ }
            try { BotBosSocket?.Dispose(); } catch { /* best-effort */ }
            try { PublicBosSocketSemaphore.Dispose(); } catch { /* best-effort */ }
            try { PrivateBosSocketSemaphore.Dispose(); } catch { /* best-effort */ }
            try { AlgoBosSocketSemaphore.Dispose(); } catch { /* best-effort */ }
            try { BotBosSocketSemaphore.Dispose(); } catch { /* best-effort */ }
        }
    }
}
