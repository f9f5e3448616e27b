/*
 * Keeps one mTLS-backed connection per configured server, keyed by IP address, and routes each
 * exchange's work to one of them. Connections are built through GetOrCreateConnection, which
 * installs a client certificate, initialises an HTTP requestor and stores the result. The four
 * WebSocket kinds are created lazily on first request. A background loop runs every 30 seconds and
 * times a latency call to each server. It moves servers between Connected, Degraded and Error, and
 * those statuses, together with routing preferences, decide which connection
 * GetBestServerForExchange returns. Status changes are pushed to subscribed callbacks, and the
 * reconnection methods discard and rebuild entries through the same creation path.
 */
using ConcurrentCollections;
using NuGet.Versioning;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.ClientSide;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.NewDelhi;
using MITEVEX.Engine.Services;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using System.Collections.Concurrent;
using System.Diagnostics;

namespace MITEVEX.Engine.Exchanges;

/// <summary>
/// Manages connections to multiple distributed Synchronized Warfare servers.
/// Each server gets its own certificate, HTTP connection, and WebSocket connections.
/// Provides per-exchange routing so tasks are sent to the optimally latent server.
/// </summary>
public class ServerConnectionManager : IDisposable
{
    private readonly ILogger _logger;
    private readonly PrivateRestLogger _privateRestLogger;
    /// <summary>
    /// Taken from the exchange service package in the constructor and handed to every
    /// ClientCertificateManager created per server.
    /// </summary>
    private readonly SW_WebService _webService;
    private readonly ExchangeServicePackage _exchangeServicePackage;
    private readonly SWFunnel _swFunnel;
    private readonly RoutingPreferences _routingPreferences;

    // All active server connections keyed by a unique server identifier
    private readonly SWConcDictionary<string, ServerConnection> _connections = new();
    private readonly SemaphoreSlim _masterSemaphore = new(1, 1);
    /// <summary>
    /// One single-slot semaphore per connection key. Concurrent creates for the same IP are
    /// serialised, while different servers can connect in parallel. Entries are added on demand and
    /// removed only in Dispose.
    /// </summary>
    private readonly ConcurrentDictionary<string, SemaphoreSlim> _perServerSemaphores = new();

    // Subscribers called when server connections change (connect/disconnect events)
    private readonly ConcurrentHashSet<Func<ServerConnectionEvent, Task>> _connectionEventSubscribers = new();

    // Health check management
    private CancellationTokenSource _healthCheckCts;
    /// <summary>
    /// Holds the running health-check loop. Each call to StartHealthCheckLoop replaces it after
    /// cancelling the previous token source.
    /// </summary>
    private Task _healthCheckTask;
    /// <summary>
    /// The loop waits this long before every pass, so the first check happens 30 seconds after
    /// startup rather than immediately.
    /// </summary>
    private const int HealthCheckIntervalSeconds = 30;
    private const int HealthCheckTimeoutMs = 10000;
    /// <summary>
    /// With a threshold of 2, the second failure in a row moves a Connected server to Degraded. The
    /// fifth moves it to Error from any other status, so failures 3 and 4 leave it Degraded.
    /// </summary>
    private const int MaxConsecutiveFailuresBeforeDegraded = 2;
    private const int MaxConsecutiveFailuresBeforeError = 5;

    /// <summary>
    /// Makes a second Dispose call return immediately instead of disposing the connections and
    /// semaphores twice.
    /// </summary>
    private bool _disposed;

    public ServerConnectionManager(
        ILogger logger,
        PrivateRestLogger privateRestLogger,
        ExchangeServicePackage exchangeServicePackage,
        SWFunnel swFunnel,
        RoutingPreferences routingPreferences = null)
    {
        _logger = logger;
        _privateRestLogger = privateRestLogger;
        _webService = exchangeServicePackage.SW_WebService;
        _exchangeServicePackage = exchangeServicePackage;
        _swFunnel = swFunnel;
        // A null argument is replaced with a default RoutingPreferences, so routing code can read
        // its members without null checks.
        _routingPreferences = routingPreferences ?? new RoutingPreferences();
    }

    #region Connection Lifecycle

    /// <summary>
    /// Establishes connections to all servers in the configured server list.
    /// </summary>
    public async Task ConnectToAllConfiguredServers()
    {
        var tasks = new List<Task>();
        foreach (var serverConfig in ServerConfiguration.ServerConfigs)
        {
            // Creation is started for every configured server at once. Each server's creation is
            // guarded only by its own semaphore.
            tasks.Add(GetOrCreateConnection(serverConfig));
        }

        // If any server fails to connect, WhenAll rethrows that failure and the health-check loop
        // below is not started. Servers that did connect stay in the dictionary.
        await Task.WhenAll(tasks);
        StartHealthCheckLoop();
    }

    /// <summary>
    /// Gets or creates a connection for the specified server configuration.
    /// </summary>
    public async Task<ServerConnection> GetOrCreateConnection(IServerConfig serverConfig)
    {
        // The IP address is the key, so two configs with the same IP share one entry and one
        // semaphore.
        var key = GetConnectionKey(serverConfig);

        // Fast path: connection already exists and is healthy
        if (_connections.TryGetValue(key, out var existing) && existing.IsHealthy)
        {
            return existing;
        }

        // Slow path: create or re-establish connection
        var serverSemaphore = GetOrCreateServerSemaphore(key);
        // A caller that arrives while another caller is building this server's connection waits
        // here. It then usually leaves through the healthy re-check below instead of building a
        // second connection.
        await serverSemaphore.WaitAsync();
        try
        {
            // Double-check after acquiring semaphore
            if (_connections.TryGetValue(key, out existing) && existing.IsHealthy)
            {
                return existing;
            }

            // CreateConnection raises the Connected event before the connection is stored below. A
            // subscriber that looks the server up during that event will not find the new entry
            // yet.
            var connection = await CreateConnection(serverConfig);
            // Dispose old connection objects if replacing
            if (_connections.TryGetValue(key, out var old) && old != connection)
            {
                // The replaced connection is disposed only after its successor has been created.
                // If creation throws, the old entry stays in the dictionary untouched.
                old.Dispose();
            }
            _connections[key] = connection;
            return connection;
        }
        catch (Exception ex)
        {
            await _logger.Error(
                $"Failed to establish connection to server {serverConfig.FriendlyName} ({serverConfig.IpAddress}): {ex.Message}",
                nameof(GetOrCreateConnection));
            // Subscribers get an Error event for the failed attempt. The exception is still
            // rethrown to the caller.
            await RaiseConnectionEvent(new ServerConnectionEvent
            {
                ServerConfig = serverConfig,
                Status = ServerConnectionStatus.Error,
                Message = ex.Message
            });
            throw;
        }
        finally
        {
            // The release runs on success, early return and exception alike, so a failed connect
            // never leaves the server locked.
            serverSemaphore.Release();
        }
    }

    private async Task<ServerConnection> CreateConnection(IServerConfig serverConfig)
    {
        await _logger.Info($"Establishing connection to server: {serverConfig.FriendlyName} ({serverConfig.IpAddress})");

        // 1. Set up certificate for mTLS
        var certManager = new ClientCertificateManager(_logger, _webService, serverConfig);
        // The certificate must be installed before the requestor is built, because the requestor
        // and all later sockets take this same certificate manager.
        await certManager.InstallCertificate();

        // 2. Create HTTP requestor
        var httpRequestor = new NewDelhiHttpRequestor(_privateRestLogger, certManager, _exchangeServicePackage, serverConfig);
        // The requestor is fully initialised here, so a connection that reaches the dictionary
        // always has a usable HTTP path. Any failure here propagates to GetOrCreateConnection's
        // catch.
        await httpRequestor.Init(writeFinalLogMessage: false);

        // 3. Create connection (WebSockets are lazy-initialized on first use)
        var connection = new ServerConnection
        {
            Config = serverConfig,
            CertificateManager = certManager,
            HttpRequestor = httpRequestor,
            Status = ServerConnectionStatus.Connected,
            ConnectedAt = DateTime.UtcNow,
            LastHealthCheck = DateTime.UtcNow
        };

        await RaiseConnectionEvent(new ServerConnectionEvent
        {
            ServerConfig = serverConfig,
            Status = ServerConnectionStatus.Connected,
            Message = "Connected successfully."
        });

        await _logger.Info($"Connection established to server: {serverConfig.FriendlyName}.");
        return connection;
    }

    /// <summary>
    /// Disconnects from a specific server by its connection key (IP address) or part of it.
    /// </summary>
    public async Task DisconnectServer(string friendlyNameOrKey)
    {
        // Checks keys in dictionary order and takes the first key that equals the text or contains
        // it, ignoring case. A short fragment can therefore match whichever server enumerates
        // first. Only keys (IP addresses) are compared, not friendly names.
        var key = _connections.Keys.FirstOrDefault(k =>
            k.Equals(friendlyNameOrKey, StringComparison.OrdinalIgnoreCase) ||
            k.Contains(friendlyNameOrKey, StringComparison.OrdinalIgnoreCase));

        if (key == null)
        {
            await _logger.Warn($"Cannot disconnect server '{friendlyNameOrKey}': not found.");
            return;
        }

        // TryRemove guards against another caller removing the same key between the lookup and
        // here. In that case nothing is logged or raised.
        if (_connections.TryRemove(key, out var connection))
        {
            await _logger.Info($"Disconnecting from server: {connection.Config.FriendlyName}");
            await RaiseConnectionEvent(new ServerConnectionEvent
            {
                ServerConfig = connection.Config,
                Status = ServerConnectionStatus.Disconnected,
                Message = "Disconnected by user request"
            });
            // The Disconnected event is raised before disposal, so subscribers can still read the
            // connection's config while handling it.
            connection.Dispose();
        }
    }

    /// <summary>
    /// Disconnects from all servers.
    /// </summary>
    public async Task DisconnectAll()
    {
        // The keys are snapshotted first so entries can be removed while looping. No Disconnected
        // events are raised on this path, and the health-check loop keeps running.
        var keys = _connections.Keys.ToList();
        foreach (var key in keys)
        {
            if (_connections.TryRemove(key, out var connection))
            {
                connection.Dispose();
            }
        }
        await _logger.Info("All server connections closed.");
    }
    #endregion

    #region WebSocket Initialization

    /// <summary>
    /// Gets or initializes the public WebSocket for a specific server connection.
    /// </summary>
    public async Task<ClientSidePublicBosSocket> GetPublicBosSocket(ServerConnection connection)
    {
        // Fast path without locking. Each socket kind has its own semaphore on the connection, so
        // creating one kind never blocks another.
        if (connection.PublicBosSocket != null) return connection.PublicBosSocket;

        await connection.PublicBosSocketSemaphore.WaitAsync();
        try
        {
            // Re-checked under the semaphore so two concurrent first callers end up with one
            // shared socket instance.
            if (connection.PublicBosSocket != null) return connection.PublicBosSocket;

            // The socket is built from the connection's own certificate manager and config, which
            // binds it to this server's mTLS identity.
            connection.PublicBosSocket = new ClientSidePublicBosSocket(_exchangeServicePackage, _swFunnel, connection.CertificateManager, connection.Config);
            return connection.PublicBosSocket;
        }
        finally
        {
            connection.PublicBosSocketSemaphore.Release();
        }
    }

    /// <summary>
    /// Gets or initializes the private WebSocket for a specific server connection.
    /// </summary>
    public async Task<ClientSidePrivateBosSocket> GetPrivateBosSocket(ServerConnection connection)
    {
        if (connection.PrivateBosSocket != null) return connection.PrivateBosSocket;

        await connection.PrivateBosSocketSemaphore.WaitAsync();
        try
        {
            if (connection.PrivateBosSocket != null) return connection.PrivateBosSocket;

            // Same double-checked lazy creation as the public socket, guarded by the private
            // socket's own semaphore.
            connection.PrivateBosSocket = new ClientSidePrivateBosSocket(_exchangeServicePackage, _swFunnel, connection.CertificateManager, connection.Config);
            return connection.PrivateBosSocket;
        }
        finally
        {
            connection.PrivateBosSocketSemaphore.Release();
        }
    }

    /// <summary>
    /// Gets or initializes the algo WebSocket for a specific server connection.
    /// </summary>
    public async Task<ClientSideAlgoBosSocket> GetAlgoBosSocket(ServerConnection connection)
    {
        if (connection.AlgoBosSocket != null) return connection.AlgoBosSocket;

        await connection.AlgoBosSocketSemaphore.WaitAsync();
        try
        {
            if (connection.AlgoBosSocket != null) return connection.AlgoBosSocket;

            // Same double-checked lazy creation, guarded by the algo socket's semaphore.
            connection.AlgoBosSocket = new ClientSideAlgoBosSocket(_exchangeServicePackage, _swFunnel, connection.CertificateManager, connection.Config);
            return connection.AlgoBosSocket;
        }
        finally
        {
            connection.AlgoBosSocketSemaphore.Release();
        }
    }

    /// <summary>
    /// Gets or initializes the bot WebSocket for a specific server connection.
    /// </summary>
    public async Task<ClientSideBotBosSocket> GetBotBosSocket(ServerConnection connection)
    {
        if (connection.BotBosSocket != null) return connection.BotBosSocket;

        await connection.BotBosSocketSemaphore.WaitAsync();
        try
        {
            if (connection.BotBosSocket != null) return connection.BotBosSocket;

            // Same double-checked lazy creation, guarded by the bot socket's semaphore.
            connection.BotBosSocket = new ClientSideBotBosSocket(_exchangeServicePackage, _swFunnel, connection.CertificateManager, connection.Config);
            return connection.BotBosSocket;
        }
        finally
        {
            connection.BotBosSocketSemaphore.Release();
        }
    }

    #endregion

    #region Per-Exchange Routing

    /// <summary>
    /// Returns the best available server connection for a specific exchange based on latency profiles.
    /// Applies routing preferences (pinned servers, latency-based routing).
    /// </summary>
    public ServerConnection GetBestServerForExchange(ExchangeName exchange)
    {
        // Check for explicit routing override
        if (_routingPreferences.ExchangeServerOverrides.TryGetValue(exchange, out var pinnedFriendlyName))
        {
            // The pin is looked up by friendly name, so with duplicate names the first enumerated
            // match is the one checked.
            var pinnedConnection = FindConnectionByFriendlyName(pinnedFriendlyName);
            if (pinnedConnection != null && pinnedConnection.IsHealthy)
            {
                // A healthy pinned server wins even when latency-based routing would pick another.
                return pinnedConnection;
            }
            // Pinned server unavailable — fall back to automatic routing
            _logger.Warn($"Routing override for {exchange} targets server '{pinnedFriendlyName}' which is not healthy. Falling back to automatic routing.").Wait();
        }

        // Automatic routing: select server with lowest total latency to exchange
        var healthyConnections = _connections.Values.Where(c => c.IsHealthy).ToList();
        if (healthyConnections.Count == 0)
        {
            // Fall back to any connection if none are healthy
            healthyConnections = _connections.Values.ToList();
            if (healthyConnections.Count == 0)
            {
                throw new Exception($"No server connections available to route {exchange} requests.");
            }
        }

        if (healthyConnections.Count == 1)
        {
            // A single candidate is returned without consulting latency data.
            return healthyConnections[0];
        }

        // Multiple healthy servers — select by latency
        if (_routingPreferences.UseLatencyBasedRouting)
        {
            // The lowest total latency for this exchange wins. For example, totals of 12 ms and 8
            // ms select the 8 ms server. OrderBy is stable, so ties go to the earlier connection
            // in dictionary order.
            return healthyConnections
                .OrderBy(c => c.LatencyProfile.GetTotalLatency(exchange))
                .First();
        }

        // Fallback: first candidate connection
        return healthyConnections.First();
    }

    /// <summary>
    /// Returns any healthy server connection (generic routing).
    /// </summary>
    public ServerConnection GetAnyHealthyConnection()
    {
        // Returns the first healthy connection in dictionary order, with no latency ranking.
        var connection = _connections.Values.FirstOrDefault(c => c.IsHealthy);
        if (connection != null) return connection;

        // Fall back to any connection even if degraded
        connection = _connections.Values.FirstOrDefault();
        if (connection != null) return connection;

        throw new Exception("No server connections available.");
    }

    /// <summary>
    /// Returns all healthy server connections.
    /// </summary>
    public List<ServerConnection> GetAllHealthyServers()
    {
        // A new list is built on each call, so callers get a snapshot that later connects or
        // disconnects do not change.
        return _connections.Values.Where(c => c.IsHealthy).ToList();
    }

    /// <summary>
    /// Finds a server connection by its friendly name.
    /// </summary>
    public ServerConnection FindConnectionByFriendlyName(string friendlyName)
    {
        // Case-insensitive match that returns only the first hit. Servers sharing a friendly name
        // are indistinguishable here.
        return _connections.Values.FirstOrDefault(c =>
            c.Config.FriendlyName.Equals(friendlyName, StringComparison.OrdinalIgnoreCase));
    }

    public bool FindConnectionIpAddress(string ipAddress, out ServerConnection serverConnection)
    {
        // An exact key lookup. The argument must match the stored IP address exactly as
        // configured.
        return _connections.TryGetValue(ipAddress, out serverConnection);
    }

    /// <summary>
    /// Returns the connection status of all servers.
    /// </summary>
    public List<ServerConnectionStatusDTO> GetConnectionStatuses()
    {
        // Copies current values into new DTOs, so the result does not follow later status or
        // latency changes.
        return _connections.Values.Select(c => new ServerConnectionStatusDTO
        {
            FriendlyName = c.Config.FriendlyName,
            IpAddress = c.Config.IpAddress,
            Status = c.Status,
            ClientToServerRttMs = c.LatencyProfile.ClientToServerRttMs,
            ConnectedAt = c.ConnectedAt,
            LastHealthCheck = c.LastHealthCheck,
            LastError = c.LastError
        }).ToList();
    }
    #endregion

    #region Health Check & Auto-Reconnection

    /// <summary>
    /// Starts the background health check loop that monitors all server connections.
    /// </summary>
    private void StartHealthCheckLoop()
    {
        // Cancels any earlier loop before starting a new one, so repeated calls do not leave two
        // loops updating the same statuses.
        _healthCheckCts?.Cancel();
        _healthCheckCts = new CancellationTokenSource();
        _healthCheckTask = Task.Run(() => HealthCheckLoop(_healthCheckCts.Token));
    }

    private async Task HealthCheckLoop(CancellationToken ct)
    {
        // Failure counts are local to this loop run, keyed by IP. Restarting the loop therefore
        // resets every server's count to zero.
        var consecutiveFailures = new ConcurrentDictionary<string, int>();

        while (!ct.IsCancellationRequested)
        {
            try
            {
                // Cancellation during the wait is the loop's normal exit path, used by Dispose and
                // by StartHealthCheckLoop.
                await Task.Delay(TimeSpan.FromSeconds(HealthCheckIntervalSeconds), ct);
            }
            catch (OperationCanceledException)
            {
                break;
            }

            // Each pass snapshots the current connections and checks them in parallel. Servers
            // removed or added by reconnection are picked up on the next pass.
            await Task.WhenAll(_connections.Values.ToList().Select(async conn =>
            {
                var key = GetConnectionKey(conn.Config);
                try
                {
                    await PerformHealthCheck(conn);

                    // Reset failure counter on success
                    consecutiveFailures[key] = 0;

                    // Recovery from Degraded or Error to Connected happens on the first successful
                    // check, and only real transitions raise an event.
                    if (conn.Status != ServerConnectionStatus.Connected)
                    {
                        conn.Status = ServerConnectionStatus.Connected;
                        conn.LastError = null;
                        await _logger.Info($"Server {conn.Config.FriendlyName} recovered to healthy state.");
                        await RaiseConnectionEvent(new ServerConnectionEvent
                        {
                            ServerConfig = conn.Config,
                            Status = ServerConnectionStatus.Connected,
                            Message = "Recovered"
                        });
                    }
                }
                catch (Exception ex)
                {
                    // AddOrUpdate starts a server at 1 and increments atomically. The parallel
                    // checks of different servers can therefore share the dictionary.
                    var failures = consecutiveFailures.AddOrUpdate(key, 1, (_, v) => v + 1);
                    conn.LastError = ex.Message;

                    // The Error check runs before the Degraded check, so at five or more failures
                    // a Degraded server goes straight to Error. The status guard keeps Error from
                    // being re-announced on later failures.
                    if (failures >= MaxConsecutiveFailuresBeforeError && conn.Status != ServerConnectionStatus.Error)
                    {
                        conn.Status = ServerConnectionStatus.Error;
                        await _logger.Error($"Server {conn.Config.FriendlyName} marked as Error after {failures} consecutive health check failures: {ex.Message}", nameof(HealthCheckLoop));
                        await RaiseConnectionEvent(new ServerConnectionEvent
                        {
                            ServerConfig = conn.Config,
                            Status = ServerConnectionStatus.Error,
                            Message = $"Health check failed {failures} times: {ex.Message}"
                        });
                    }
                    else if (failures >= MaxConsecutiveFailuresBeforeDegraded && conn.Status == ServerConnectionStatus.Connected)
                    {
                        conn.Status = ServerConnectionStatus.Degraded;
                        await _logger.Warn($"Server {conn.Config.FriendlyName} marked as Degraded after {failures} consecutive health check failures.");
                        await RaiseConnectionEvent(new ServerConnectionEvent
                        {
                            ServerConfig = conn.Config,
                            Status = ServerConnectionStatus.Degraded,
                            Message = $"Health check failed {failures} times: {ex.Message}"
                        });
                    }
                }
            })).WithAggregatedExceptions();
        }
    }

    /// <summary>
    /// The check timestamp is set before measuring, so LastHealthCheck moves forward even when the
    /// measurement throws.
    /// </summary>
    private async Task PerformHealthCheck(ServerConnection connection)
    {
        connection.LastHealthCheck = DateTime.UtcNow;

        // Measure round-trip latency to the server
        await MeasureLatency(connection);
    }

    private async Task MeasureLatency(ServerConnection connection)
    {
        // The stopwatch covers the whole GetExchangeLatencies call, so the recorded round trip
        // includes the server's own work.
        var sw = Stopwatch.StartNew();
        // Exceptions here are not caught, so they reach the loop's catch and count as one
        // health-check failure.
        var latencies = await connection.HttpRequestor.GetExchangeLatencies();
        sw.Stop();

        connection.LatencyProfile.ClientToServerRttMs = sw.Elapsed.TotalMilliseconds;

        // Update per-exchange latencies from the server response
        if (latencies != null)
        {
            foreach (var latency in latencies)
            {
                // The server's median (P50) figure is stored per exchange for later use by the
                // latency ordering in routing.
                connection.LatencyProfile.UpdateExchangeLatency(latency.ExchangeName, latency.P50Ms);
            }
        }
    }

    #endregion

    #region Event Subscription

    public bool SubscribeToConnectionEvents(Func<ServerConnectionEvent, Task> callback)
    {
        // Returns false if this exact delegate is already subscribed, so a callback cannot be
        // registered twice.
        return _connectionEventSubscribers.Add(callback);
    }

    public bool UnsubscribeFromConnectionEvents(Func<ServerConnectionEvent, Task> callback)
    {
        return _connectionEventSubscribers.TryRemove(callback);
    }

    private async Task RaiseConnectionEvent(ServerConnectionEvent evt)
    {
        // Subscribers are awaited one after another. A slow callback delays the rest and also
        // delays the caller that raised the event.
        foreach (var subscriber in _connectionEventSubscribers)
        {
            try
            {
                await subscriber(evt);
            }
            catch (Exception ex)
            {
                // Subscriber exceptions are logged and swallowed, so one failing callback neither
                // stops the others nor fails the connection operation.
                await _logger.Error($"Error in connection event subscriber: {ex.Message}", nameof(RaiseConnectionEvent));
            }
        }
    }
    #endregion

    #region Reconnection

    /// <summary>
    /// Attempts to reconnect to a specific server by friendly name.
    /// Useful when a connection dies and needs re-establishment.
    /// </summary>
    public async Task<bool> TryReconnect(string friendlyName)
    {
        var existing = FindConnectionByFriendlyName(friendlyName);
        if (existing == null)
        {
            await _logger.Warn($"Cannot reconnect to '{friendlyName}': no previous connection found.");
            return false;
        }

        // A healthy server is reported as a success without being touched.
        if (existing.IsHealthy)
        {
            await _logger.Info($"Server '{friendlyName}' is already healthy, no reconnection needed.");
            return true;
        }

        try
        {
            await _logger.Info($"Attempting to reconnect to server: {friendlyName}");

            // Remove dead connection
            var config = existing.Config;
            var key = GetConnectionKey(config);
            // The old entry is removed and disposed before reconnecting. If the reconnect fails,
            // the server is gone from the dictionary and from every routing method.
            if (_connections.TryRemove(key, out var old))
            {
                old.Dispose();
            }

            // Re-establish
            await GetOrCreateConnection(config);
            return true;
        }
        catch (Exception ex)
        {
            await _logger.Error($"Reconnection to '{friendlyName}' failed: {ex.Message}", nameof(TryReconnect));
            return false;
        }
    }

    /// <summary>
    /// Attempts to reconnect all unhealthy server connections in parallel.
    /// </summary>
    public async Task ReconnectUnhealthy()
    {
        // Configs are snapshotted first because TryReconnect removes entries while these
        // reconnects run in parallel.
        var unhealthy = _connections.Values.Where(c => !c.IsHealthy).Select(c => c.Config).ToList();
        if (unhealthy.Count == 0)
        {
            await _logger.Info("All servers are healthy, no reconnection needed.");
            return;
        }

        await _logger.Info($"Reconnecting {unhealthy.Count} unhealthy server(s)...");
        // TryReconnect catches its own failures and returns false, so one server failing does not
        // stop the others.
        await Task.WhenAll(unhealthy.Select(config => TryReconnect(config.FriendlyName))).WithAggregatedExceptions();
    }

    /// <summary>
    /// Re-establishes all server connections from scratch.
    /// </summary>
    public async Task ReconnectAll()
    {
        await _logger.Info("Performing full reconnection of all servers.");
        // The configs must be captured before DisconnectAll empties the dictionary, or there would
        // be nothing left to reconnect.
        var configs = _connections.Values.Select(c => c.Config).ToList();

        await DisconnectAll();

        // Servers are reconnected one at a time, and a failure is only logged. Servers that fail
        // are simply absent afterwards, while the running health-check loop carries on over
        // whatever is stored.
        foreach (var config in configs)
        {
            try
            {
                await GetOrCreateConnection(config);
            }
            catch (Exception ex)
            {
                await _logger.Error($"Failed to reconnect to {config.FriendlyName}: {ex.Message}", nameof(ReconnectAll));
            }
        }

        await _logger.Info("Full reconnection complete.");
    }
    #endregion

    #region Per-Server Concurrency

    private string GetConnectionKey(IServerConfig config)
    {
        // Use IP address as the unique key since multiple certs could share a friendly name
        return config.IpAddress;
    }

    private SemaphoreSlim GetOrCreateServerSemaphore(string key)
    {
        // GetOrAdd may run the factory more than once under contention, but only one semaphore is
        // stored and returned for each key.
        return _perServerSemaphores.GetOrAdd(key, _ => new SemaphoreSlim(1, 1));
    }

    /// <summary>
    /// Gets the list of all active server connections.
    /// </summary>
    public IReadOnlyCollection<ServerConnection> GetAllConnections()
    {
        // A read-only copy, unaffected by later changes to the dictionary.
        return _connections.Values.ToList().AsReadOnly();
    }

    /// <summary>
    /// Gets the count of healthy server connections.
    /// </summary>
    public int ConnectedServerCount => _connections.Values.Count(c => c.IsHealthy);

    /// <summary>
    /// Gets the count of total server connections (including unhealthy ones).
    /// </summary>
    public int TotalServerCount => _connections.Count;
    #endregion

    #region Disposal

    public void Dispose()
    {
        if (_disposed) return;
        _disposed = true;

        // The loop is cancelled before connections are disposed, though a pass already under way
        // is not awaited.
        _healthCheckCts?.Cancel();
        _healthCheckCts?.Dispose();

        foreach (var conn in _connections.Values)
        {
            conn.Dispose();
        }
        _connections.Clear();

        foreach (var semaphore in _perServerSemaphores.Values)
        {
            semaphore.Dispose();
        }
        // The semaphores are disposed last because GetOrCreateConnection and the other methods
        // take them while touching connections.
        _perServerSemaphores.Clear();

        _masterSemaphore.Dispose();
    }
    #endregion
}

/// <summary>
/// DTO for server connection status, used in status reporting and API responses.
/// </summary>
public class ServerConnectionStatusDTO
{
    /// <summary>
    /// Values are copied by GetConnectionStatuses from the connection and its config at the time of
    /// the call.
    /// </summary>
    public string FriendlyName { get; set; }
    public string IpAddress { get; set; }
    public ServerConnectionStatus Status { get; set; }
    /// <summary>
    /// Taken from the most recent health-check measurement of the full latency call.
    /// </summary>
    public double ClientToServerRttMs { get; set; }
    public DateTime ConnectedAt { get; set; }
    public DateTime LastHealthCheck { get; set; }
    /// <summary>
    /// Holds the last health-check failure message. It is cleared only when a check succeeds on a
    /// server that was not Connected.
    /// </summary>
    public string LastError { get; set; }
}
