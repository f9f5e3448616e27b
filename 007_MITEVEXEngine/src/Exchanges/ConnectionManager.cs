using MITEVEX.Core.Utilities;
using MITEVEX.Engine.NewDelhi;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using System.Collections.Concurrent;

namespace MITEVEX.Engine.Exchanges
{
    /// <summary>
    /// User-configurable routing rules.
    /// The default behavior is to route to the lowest-latency server.
    /// Overrides are for advanced users who want a specific server
    /// for a specific exchange and accept the latency trade-off.
    /// </summary>
    public class RoutingPreferences
    {
        /// <summary>
        /// If true (default), route to the lowest-latency server.
        /// </summary>
        public bool UseLatencyBasedRouting { get; set; } = true;

        /// <summary>
        /// Per-exchange server overrides. OPTIONAL.
        /// When set, overrides latency-based routing for that exchange.
        /// Value is the CredentialsId of the target server.
        /// </summary>
        public ConcurrentDictionary<ExchangeName, string> ExchangeServerOverrides { get; } = new();
    }

    /// <summary>
    /// Status change event for a single server connection.
    /// </summary>
    public class ServerConnectionEvent
    {
        public IServerConfig ServerConfig { get; init; }
        public ServerConnectionStatus Status { get; init; }
        public string? Message { get; init; }
        /// <summary>
        /// Stamped with UTC time when the event object is created, unless an initializer sets it.
        /// </summary>
        public DateTime Timestamp { get; init; } = DateTime.UtcNow;
    }
}
