/*
 * Builds, caches and tears down per-exchange market data objects (Bob) and per-API-key trading
 * wrappers (SWExchange), and passes their progress on to subscribers. A request for an account
 * runs GetSWExchangeInternal, then CreateServerSideSWExchange, GetServerSidePrivateExchange,
 * GetBobInternal, GetMarketDataProvider and GetHttpRequestor, each picking a concrete class by
 * ExchangeName. When EngineStatics.ClientSide is set, the same chain asks a remote server to
 * create the object and wraps it in a client-side class bound to a ServerConnection. Creation is
 * serialised per key by semaphores from GetUniqueSemaphore, with a re-check after waiting.
 * PopulateServices must run after the constructor and before any creation call.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.AltCoinTrader;
using MITEVEX.Engine.Exchanges.Binance;
using MITEVEX.Engine.Exchanges.BitMEX;
using MITEVEX.Engine.Exchanges.Bitget;
using MITEVEX.Engine.Exchanges.BacktestingExchange;
using MITEVEX.Engine.Exchanges.Bybit;
using MITEVEX.Engine.Exchanges.Coinbase;
using MITEVEX.Engine.Exchanges.CustomBalance;
using MITEVEX.Engine.Exchanges.Deribit;
using MITEVEX.Engine.Exchanges.Zapper;
using MITEVEX.Engine.Exchanges.HTX;
using MITEVEX.Engine.Exchanges.KrakenFutures;
using MITEVEX.Engine.Exchanges.KrakenSpot;
using MITEVEX.Engine.Exchanges.OKX;
using MITEVEX.Engine.Exchanges.SimExchange;
using MITEVEX.Engine.Exchanges.Trezor;
using MITEVEX.Engine.Exchanges.UPbit;
using MITEVEX.Engine.Exchanges.VALR;
using MITEVEX.Engine.Exchanges.HyperLiquid;
using MITEVEX.Engine.Exchanges.Lighter;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.Utilities;
using System.Runtime.CompilerServices;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Logging;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;
using MITEVEX.Engine.Automations;
using MITEVEX.Engine.Exchanges.ClientSide;
using MITEVEX.Engine.Exchanges.GateIO;

namespace MITEVEX.Engine.Exchanges
{
    /// <summary>
    /// Holds two caches, _bobs keyed by GetBobId and _swExchanges keyed by API key UniqueId, and
    /// every lookup checks them first. Objects leave them only through UnloadBob, UnloadAllBobs and
    /// UnloadKey, which ReloadAll also uses.
    /// </summary>
    public class SubWay : ISubWay
    {
        /// <summary>
        /// Static, so every SubWay instance shares one logger and each construction replaces it.
        /// </summary>
        static ILogger _logger;
        readonly PrivateRestLogger _privateRestLogger;
        readonly PublicRestLogger _publicRestLogger;
        readonly IBufferManager _bufferManager;
        readonly RateLimitMonitor _rateLimitMonitor;
        /// <summary>
        /// Set by PopulateServices. Most creation methods check these nullable services at use and
        /// throw a plain Exception if that call has not happened yet.
        /// </summary>
        ExchangeServicePackage? _exchangeServicePackage;
        SWFunnel? _swFunnel;
        KeyFileManager? _keyFileManager;
        ClassificationHelper? _classificationHelper;
        readonly OnlineMonitor _onlineMonitor;
        CredentialsManager? _credentialsManager;
        /// <summary>
        /// Created in PopulateServices from the logger, the private REST logger, the service
        /// package and the funnel. Client-side paths use it to pick servers, open sockets and reach
        /// each server's HTTP requestor.
        /// </summary>
        ServerConnectionManager? _serverConnectionManager;

        //Bobs
        SWConcDictionary<int, Bob> _bobs = new();

        //SWExchanges
        SWConcDictionary<string, SWExchangeBase> _swExchanges = new();
        /// <summary>
        /// Run in order, each one awaited, after LoadKey has validated a key and set the exchange
        /// to Initialising. The set stores a given delegate only once.
        /// </summary>
        ConcurrentHashSet<Func<ISWExchange, Task>> _swExchangeConstructedSubscribers = new();
        /// <summary>
        /// Awaited one by one after a server-side Bob is initialised and cached. The client-side
        /// Bob path in GetBobInternal does not call them.
        /// </summary>
        ConcurrentHashSet<Func<IBob, Task>> _bobConstructedSubscribers = new();

        // Server connection registries
        SWConcDictionary<int, ServerConnection> _bobServerConnections = new();
        /// <summary>
        /// Maps an API key UniqueId to the server that holds that key on the client side. It is
        /// filled when a client-side private exchange or SW exchange is built and cleared in
        /// UnloadKey.
        /// </summary>
        SWConcDictionary<string, ServerConnection> _keyServerConnections = new();

        /// <summary>
        /// Debug builds keep bare callbacks here and call them directly. Release builds give each
        /// callback its own buffer in the two dictionaries below. The subscribe methods and the
        /// PassAlong methods all branch on the same BuildConfigStatics.IsDebug flag.
        /// </summary>
        ConcurrentHashSet<Func<ReloadAllDTO, Task>> _reloadAllProgressSubscribers_DEBUG = new(); 
        ConcurrentHashSet<Func<SWExchangeLoadProgressDTO, Task>> _swExchangeLoadProgressSubscribers_DEBUG = new();
        /// <summary>
        /// Keyed by the callback delegate itself, so unsubscribing needs the same delegate instance
        /// that was used to subscribe.
        /// </summary>
        SWConcDictionary<Func<ReloadAllDTO, Task>, SWBuffer<ReloadAllDTO>> _reloadAllProgressSubscribersAndBuffers = new();
        SWConcDictionary<Func<SWExchangeLoadProgressDTO, Task>, SWBuffer<SWExchangeLoadProgressDTO>> _swExchangeLoadProgressSubscribersAndBuffers = new();
        /// <summary>
        /// Central buffers. Events are first enqueued here, and each buffer's handler (a PassAlong
        /// method) fans them out to the current subscribers.
        /// </summary>
        SWBuffer<ReloadAllDTO> _reloadProgressBuffer;
        SWBuffer<SWExchangeLoadProgressDTO> _swExchangeLoadProgressBuffer;

        //Unique semaphore (to prevent deadlocks)
        SemaphoreSlim _uniqueSemphore = new(1, 1);
        /// <summary>
        /// One semaphore per creation key, handed out by GetUniqueSemaphore. Nothing removes
        /// entries, so a key keeps the same semaphore for the life of this object.
        /// </summary>
        SWConcDictionary<string, SemaphoreSlim> _creationSemaphores = new();

        //Reload
        SemaphoreSlim _reloadSemaphore = new(1, 1);

        internal AutomationManager? AutomationManager;

        /// <summary>
        /// Wires only the core services. The exchange package, key file manager, funnel,
        /// classification helper and server connection manager arrive later through
        /// PopulateServices.
        /// </summary>
        public SubWay(ILogger logger, IBufferManager bufferManager,  PrivateRestLogger privateRestLogger, PublicRestLogger publicRestLogger, RateLimitMonitor rateLimitMonitor, CredentialsManager credentialsManager, OnlineMonitor onlineMonitor)
        {
            _logger = logger;
            _privateRestLogger = privateRestLogger;
            _publicRestLogger = publicRestLogger;
            _bufferManager = bufferManager;
            _rateLimitMonitor = rateLimitMonitor;
            _onlineMonitor = onlineMonitor;
            _credentialsManager = credentialsManager;

            // Both central buffers are built here, so RaiseSWExchangeLoadProgress and ReloadAll
            // can enqueue from the first call. Their handlers read the subscriber collections at
            // delivery time, so subscribers added later still receive later events.
            _swExchangeLoadProgressBuffer = _bufferManager.CreateAllItemsBuffer<SWExchangeLoadProgressDTO>(PassAlongSWExchangeLoadProgress, "SubWay|SWExchangeLoadProgress");
            _reloadProgressBuffer = _bufferManager.CreateAllItemsBuffer<ReloadAllDTO>(PassAlongReloadAllProgress, "SubWay|ReloadAllProgress");

        }

        /// <summary>
        /// Second phase of setup. Each argument is required, and a null throws
        /// ArgumentNullException before the server connection manager is built, so a failed call
        /// leaves _serverConnectionManager unset.
        /// </summary>
        public void PopulateServices(ExchangeServicePackage exchangeServicePackage, KeyFileManager keyFileManager, SWFunnel swFunnel, ClassificationHelper classificationHelper)
        {
            _exchangeServicePackage = exchangeServicePackage ?? throw new ArgumentNullException(nameof(exchangeServicePackage));
            _keyFileManager = keyFileManager ?? throw new ArgumentNullException(nameof(keyFileManager));
            _swFunnel = swFunnel ?? throw new ArgumentNullException(nameof(swFunnel));
            _classificationHelper = classificationHelper ?? throw new ArgumentNullException(nameof(classificationHelper));
            // Built here rather than in the constructor because it needs the service package and
            // the funnel. A second call to PopulateServices replaces it with a new manager.
            _serverConnectionManager = new ServerConnectionManager(_logger, _privateRestLogger, _exchangeServicePackage, _swFunnel);
        }


        /// <summary>
        /// Registers or removes a listener for ReloadAll status events. Any subscribeType other
        /// than Subscribe is treated as an unsubscribe.
        /// </summary>
        public void SubscribeToReloadAllProgress(SWSubscribeType subscribeType, Func<ReloadAllDTO, Task> callback)
        {
            if (BuildConfigStatics.IsDebug)
            {
                if (subscribeType == SWSubscribeType.Subscribe)
                {
                    _reloadAllProgressSubscribers_DEBUG.Add(callback);
                }
                else
                {
                    _reloadAllProgressSubscribers_DEBUG.TryRemove(callback);
                }
                return;
            }

            // Release build: each subscriber gets its own all-items buffer, whose handler is the
            // callback and whose name includes the callback's target object. TryAdd keeps the
            // first buffer if the same delegate subscribes twice.
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                var buffer = _bufferManager.CreateAllItemsBuffer<ReloadAllDTO>(callback, $"SubWay|SWExchangeLoadProgress|{callback.Target}");
                _reloadAllProgressSubscribersAndBuffers.TryAdd(callback, buffer);
            }
            else
            {
                _reloadAllProgressSubscribersAndBuffers.TryRemove(callback, out var _);
            }
        }


        /// <summary>
        /// Mirror of SubscribeToReloadAllProgress for the per-account load progress events raised
        /// by RaiseSWExchangeLoadProgress.
        /// </summary>
        public void SubscribeToSWExchangeLoadProgress(SWSubscribeType subscribeType, Func<SWExchangeLoadProgressDTO, Task> callback)
        {
            if (BuildConfigStatics.IsDebug)
            {
                if (subscribeType == SWSubscribeType.Subscribe)
                {
                    _swExchangeLoadProgressSubscribers_DEBUG.Add(callback);
                }
                else
                {
                    _swExchangeLoadProgressSubscribers_DEBUG.TryRemove(callback);
                }
                return;
            }
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                var buffer = _bufferManager.CreateAllItemsBuffer<SWExchangeLoadProgressDTO>(callback, $"SubWay|SWExchangeLoadProgress|{callback.Target}");
                _swExchangeLoadProgressSubscribersAndBuffers.TryAdd(callback, buffer);
            }
            else
            {
                _swExchangeLoadProgressSubscribersAndBuffers.TryRemove(callback, out var _);
            }
        }

        /// <summary>
        /// Handler of _reloadProgressBuffer. Debug builds start every subscriber together and await
        /// all of them through WhenAllWithStallDiagnostics, with the logger and a 15 second span.
        /// Release builds enqueue into each subscriber's buffer in turn.
        /// </summary>
        async Task PassAlongReloadAllProgress(ReloadAllDTO args)
        {
            if(BuildConfigStatics.IsDebug)
            {
                var tasks = new List<(Delegate sub, Func<Task> action)>();
                foreach(var subscriber in _reloadAllProgressSubscribers_DEBUG)
                {
                    // Each lambda captures its own foreach variable, so every entry invokes a
                    // different subscriber with the same args.
                    tasks.Add((subscriber, () => subscriber.Invoke(args)));
                }
                await tasks.WhenAllWithStallDiagnostics(_logger, nameof(PassAlongReloadAllProgress), TimeSpan.FromSeconds(15));
            }
            else
            {
                // Enqueue is awaited per buffer, so buffers are fed one after another in
                // dictionary enumeration order.
                foreach (var buffer in _reloadAllProgressSubscribersAndBuffers.Values)
                {
                    await buffer.Enqueue(args);
                }
            }
        }

        /// <summary>
        /// Handler of _swExchangeLoadProgressBuffer. It uses the same debug/release split as
        /// PassAlongReloadAllProgress, with the load progress collections.
        /// </summary>
        async Task PassAlongSWExchangeLoadProgress(SWExchangeLoadProgressDTO args)
        {
            if (BuildConfigStatics.IsDebug)
            {
                var tasks = new List<(Delegate sub, Func<Task> action)>();
                foreach (var subscriber in _swExchangeLoadProgressSubscribers_DEBUG)
                {
                    tasks.Add((subscriber, () => subscriber.Invoke(args)));
                }
                await tasks.WhenAllWithStallDiagnostics(_logger, nameof(PassAlongSWExchangeLoadProgress), TimeSpan.FromSeconds(15));
            }
            else
            {
                foreach (var buffer in _swExchangeLoadProgressSubscribersAndBuffers.Values)
                {
                    await buffer.Enqueue(args);
                }
            }
        }

        /// <summary>
        /// Returns false when the same delegate is already registered. This class has no matching
        /// unsubscribe.
        /// </summary>
        public bool SubscribeToSWExchangeConstructed(Func<ISWExchange, Task> callback)
        {
            return _swExchangeConstructedSubscribers.Add(callback);
        }

        public bool SubscribeToBobConstructed(Func<IBob, Task> callback)
        {
            return _bobConstructedSubscribers.Add(callback);
        }

        /// <summary>
        /// Returns the semaphore for a key and creates it on first request. The outer
        /// _uniqueSemphore makes lookup-and-create one step, so two callers racing on the same key
        /// cannot get different semaphores. The outer lock is held only for the lookup, never while
        /// the caller waits on the returned semaphore, so different keys do not block each other.
        /// Without an argument, the key is the caller's member name.
        /// </summary>
        async Task<SemaphoreSlim> GetUniqueSemaphore([CallerMemberName] string semaphoreKey = "")
        {
            try
            {
                await _uniqueSemphore.WaitAsync();
                if (!_creationSemaphores.TryGetValue(semaphoreKey, out SemaphoreSlim? semaphore))
                {
                    semaphore = new(1, 1);
                    _creationSemaphores.TryAdd(semaphoreKey, semaphore);
                }
                return semaphore;
            }
            finally
            {
                _uniqueSemphore.Release();
            }
        }

        /// <summary>
        /// Sticky assignment: a Bob keeps its server while that connection reports healthy.
        /// Otherwise the manager picks the best server for the exchange and the mapping is
        /// overwritten, so later calls for the same Bob follow the new server.
        /// </summary>
        ServerConnection GetOrAssignServerConnectionForBob(int bobId, ExchangeName exchangeName)
        {
            if (_bobServerConnections.TryGetValue(bobId, out ServerConnection? existingConn) && existingConn.IsHealthy)
                return existingConn;

            // Assign a server connection for this Bob's exchange
            var conn = _serverConnectionManager.GetBestServerForExchange(exchangeName);
            _bobServerConnections[bobId] = conn;
            return conn;
        }

        /// <summary>
        /// Resolves the server that holds an API key. A registered healthy connection wins. A
        /// registered but unhealthy one is logged and skipped. An unregistered key goes straight to
        /// any healthy server without a warning.
        /// </summary>
        ServerConnection GetServerConnectionForApiKey(string apiKeyUniqueId)
        {
            if (_keyServerConnections.TryGetValue(apiKeyUniqueId, out ServerConnection? conn) && conn.IsHealthy)
                return conn;

            // conn is non-null only when the key was registered, so this warning marks a
            // registered server that has turned unhealthy.
            if (conn != null)
                _logger.Warn($"Server connection for API key '{apiKeyUniqueId}' is unhealthy (status: {conn.Status}). Falling back to any healthy server.");

            // Fallback: any healthy server
            return _serverConnectionManager.GetAnyHealthyConnection();
        }

        /// <summary>
        /// The three key-based getters below share GetServerConnectionForApiKey, so a key without a
        /// registered server falls back to any healthy server for sockets and HTTP alike.
        /// </summary>
        internal Task<ClientSideAlgoBosSocket> GetAlgoBosSocketForApiKey(string apiKeyUniqueId)
        {
            var conn = GetServerConnectionForApiKey(apiKeyUniqueId);
            return _serverConnectionManager.GetAlgoBosSocket(conn);
        }

        /// <summary>
        /// Returns the connection's HttpRequestor as it is, which may be null.
        /// </summary>
        internal NewDelhiHttpRequestor? GetHttpRequestorForApiKey(string apiKeyUniqueId)
        {
            var conn = GetServerConnectionForApiKey(apiKeyUniqueId);
            return conn.HttpRequestor;
        }

        internal Task<ClientSideBotBosSocket> GetBotBosSocketForApiKey(string apiKeyUniqueId)
        {
            var conn = GetServerConnectionForApiKey(apiKeyUniqueId);
            return _serverConnectionManager.GetBotBosSocket(conn);
        }

        /// <summary>
        /// Uses the null-forgiving operator, so a connection without a requestor shows up as a null
        /// reference at the caller.
        /// </summary>
        internal NewDelhiHttpRequestor GetHttpRequestorForAnyHealthyServer()
        {
            return _serverConnectionManager.GetAnyHealthyConnection().HttpRequestor!;
        }

        /// <summary>
        /// Collects one requestor per healthy server, in the order the manager returns them.
        /// </summary>
        internal List<NewDelhiHttpRequestor> GetHttpRequestorForAllHealthyServers()
        {
            return _serverConnectionManager.GetAllHealthyServers()
                .Select(c => c.HttpRequestor!).ToList();
        }

        /// <summary>
        /// Picks the per-exchange SyncContext that is later passed to every requestor for that
        /// exchange. On the client side every exchange gets EmptySyncContext. Exchanges without a
        /// case here, such as HTX, KrakenFutures and VALR, also get it.
        /// </summary>
        SyncContext GetSyncContext(ExchangeName exchangeName, ExchangeSite site)
        {
            if (EngineStatics.ClientSide)
            {
                return new EmptySyncContext(exchangeName, _logger, _rateLimitMonitor);
            }
            //SyncContext
            switch (exchangeName)
            {
                case ExchangeName.Binance:
                    return new Binance.BinanceSyncContext(exchangeName, _logger, _rateLimitMonitor);
                case ExchangeName.BitMEX:
                    return new BitMEX.BitmexSyncContext(exchangeName, _logger, _rateLimitMonitor);
                case ExchangeName.Bybit:
                    return new Bybit.BybitSyncContext(exchangeName, _logger, _rateLimitMonitor);
                case ExchangeName.Coinbase:
                    return new Coinbase.CoinbaseSyncContext(exchangeName, _logger, _rateLimitMonitor);
                case ExchangeName.Deribit:
                    return new Deribit.DeribitSyncContext(exchangeName, _logger, _rateLimitMonitor);
                case ExchangeName.KrakenSpot:
                    return new KrakenSpot.KrakenSpotSyncContext(exchangeName, _logger, _rateLimitMonitor);
                case ExchangeName.OKX:
                    return new OKX.OKXSyncContext(exchangeName, _logger, _rateLimitMonitor);
                case ExchangeName.UPbit:
                    return new UPbit.UPbitSyncContext(exchangeName, _logger, _rateLimitMonitor);
                case ExchangeName.Bitget:
                    return new Bitget.BitgetSyncContext(exchangeName, _logger, _rateLimitMonitor);
                case ExchangeName.Hyperliquid:
                    return new HyperLiquid.HyperLiquidSyncContext(exchangeName, _logger, _rateLimitMonitor);
                case ExchangeName.GateIO:
                    return new GateIO.GateIOSyncContext(exchangeName, _logger, _rateLimitMonitor);
                case ExchangeName.Lighter:
                    return new Lighter.LighterSyncContext(exchangeName, _logger, _rateLimitMonitor);
                default:
                    return new EmptySyncContext(exchangeName, _logger, _rateLimitMonitor);
            }
        }

        /// <summary>
        /// Chooses the REST logger by direction: private requests log through _privateRestLogger
        /// and public ones through _publicRestLogger. Everything else is passed through unchanged.
        /// </summary>
        HttpRequestorBase GetHttpRequestor(bool forPrivateExchange, MITEVEX.Engine.Credentials.ApiKey key, SyncContext syncContext, ServerConnection? serverConnection = null)
        {
            if (forPrivateExchange)
                return CreateHttpRequestor(key, syncContext, _privateRestLogger, forPrivateExchange, serverConnection);

            return CreateHttpRequestor(key, syncContext, _publicRestLogger, forPrivateExchange, serverConnection);
        }

        /// <summary>
        /// Maps key.ExchangeName to a concrete requestor. Only the Binance, Bybit, BitMEX, OKX,
        /// Coinbase and Bitget constructors take forPrivateExchange; the others build the same
        /// requestor for public and private use. An exchange without a case, such as Backtesting,
        /// throws.
        /// </summary>
        HttpRequestorBase CreateHttpRequestor(MITEVEX.Engine.Credentials.ApiKey key, SyncContext syncContext, MITEVEX.Engine.Logging.RestLogger restLogger, bool forPrivateExchange, ServerConnection? serverConnection = null)
        {
            if (_exchangeServicePackage == null) throw new Exception($"{nameof(_exchangeServicePackage)} is null and should not be");

            // Client-side: use client-side HttpRequestor that goes through the server connection
            if (EngineStatics.ClientSide)
            {
                // Client side ignores the exchange name and forwards requests through the server
                // connection's certificate manager and config, so a missing connection is an error
                // rather than a fallback.
                if (serverConnection == null) throw new Exception("ServerConnection is required for client-side HttpRequestor creation");
                return new ClientSideHttpRequestor(
                    key, syncContext, restLogger, _exchangeServicePackage,
                    serverConnection.CertificateManager!,
                    serverConnection.Config);
            }
            ExchangeName exchangeName = key.ExchangeName;
            switch (exchangeName)
            {
                case ExchangeName.Binance:
                    return new MITEVEX.Engine.Exchanges.Binance.BinanceSpotHttpRequestor(key, syncContext, restLogger, _exchangeServicePackage, forPrivateExchange);
                case ExchangeName.Bybit:
                    return new MITEVEX.Engine.Exchanges.Bybit.BybitHttpRequestor(key, syncContext, restLogger, forPrivateExchange, _exchangeServicePackage);
                case ExchangeName.Deribit:
                    return new MITEVEX.Engine.Exchanges.Deribit.DeribitHttpRequestor(key, syncContext, restLogger, _exchangeServicePackage);
                case ExchangeName.HTX:
                    return new MITEVEX.Engine.Exchanges.HTX.HTXHttpRequestor(key, syncContext, restLogger, _exchangeServicePackage);
                case ExchangeName.GateIO:
                    return new MITEVEX.Engine.Exchanges.GateIO.GateIOHttpRequestor(key, syncContext, restLogger, _exchangeServicePackage);
                case ExchangeName.KrakenFutures:
                    return new MITEVEX.Engine.Exchanges.KrakenFutures.KrakenFuturesHttpRequestor(key, syncContext, restLogger, _exchangeServicePackage);
                case ExchangeName.KrakenSpot:
                    return new MITEVEX.Engine.Exchanges.KrakenSpot.KrakenSpotHttpRequestor(key, syncContext, restLogger, _exchangeServicePackage);
                case ExchangeName.Trezor:
                    return new MITEVEX.Engine.Exchanges.Trezor.TrezorHttpRequestor(key, syncContext, restLogger, _exchangeServicePackage);
                case ExchangeName.BitMEX:
                    return new MITEVEX.Engine.Exchanges.BitMEX.BitmexHttpRequestor(key, syncContext, restLogger, forPrivateExchange, _exchangeServicePackage);
                case ExchangeName.OKX:
                    return new MITEVEX.Engine.Exchanges.OKX.OKXHttpRequestor(key, syncContext, restLogger, forPrivateExchange, _exchangeServicePackage);
                case ExchangeName.Zapper:
                    return new MITEVEX.Engine.Exchanges.Zapper.ZapperHttpRequestor(key, syncContext, restLogger, _exchangeServicePackage);
                case ExchangeName.SimExchange:
                    return new MITEVEX.Engine.Exchanges.SimExchange.SimExchangeHttpRequestor(key, syncContext, restLogger, _exchangeServicePackage);
                case ExchangeName.VALR:
                    return new MITEVEX.Engine.Exchanges.VALR.VALRHttpRequestor(key, syncContext, restLogger, _exchangeServicePackage);
                case ExchangeName.AltCoinTrader:
                    return new MITEVEX.Engine.Exchanges.AltCoinTrader.AltCoinTraderHttpRequestor(key, syncContext, restLogger, _exchangeServicePackage);
                case ExchangeName.Coinbase:
                    return new MITEVEX.Engine.Exchanges.Coinbase.CoinbaseHttpRequestor(key, syncContext, restLogger, forPrivateExchange, _exchangeServicePackage);
                // CustomBalance shares the CoinGecko requestor, as it does in
                // GetMarketDataProvider.
                case ExchangeName.CustomBalance:
                case ExchangeName.CoinGecko:
                    return new MITEVEX.Engine.Exchanges.CoinGecko.CoinGeckoHttpRequestor(key, syncContext, restLogger, _exchangeServicePackage);
                case ExchangeName.UPbit:
                    return new MITEVEX.Engine.Exchanges.UPbit.UPbitHttpRequestor(key, syncContext, restLogger, _exchangeServicePackage);
                case ExchangeName.Bitget:
                    return new MITEVEX.Engine.Exchanges.Bitget.BitgetHttpRequestor(key, syncContext, restLogger, forPrivateExchange, _exchangeServicePackage);
                case ExchangeName.Hyperliquid:
                    return new MITEVEX.Engine.Exchanges.HyperLiquid.HyperLiquidHttpRequestor(key, syncContext, restLogger, _exchangeServicePackage);
                // Lighter uses the explorer requestor class.
                case ExchangeName.Lighter:
                    return new MITEVEX.Engine.Exchanges.Lighter.LighterExplorerHttpRequestor(key, syncContext, restLogger, _exchangeServicePackage);
                default:
                    throw new Exception($"Unable to locate HttpRequestor for Exchange {key.ExchangeName}");
            }
        }

        /// <summary>
        /// Builds the public market data provider for one exchange and site. Its key carries only
        /// the exchange name and site, so public requests go out without credentials, except in the
        /// debug BitMEX branch.
        /// </summary>
        async Task<MarketDataProviderBase> GetMarketDataProvider(ExchangeName exchangeName, ExchangeSite site)
        {
            SyncContext syncContext = GetSyncContext(exchangeName, site);
            MITEVEX.Engine.Credentials.ApiKey key = new()
            {
                ExchangeName = exchangeName,
                Site = site,
            };

            if (_exchangeServicePackage == null) throw new Exception($"{nameof(_exchangeServicePackage)} is null and should not be");
            if (_swFunnel == null) throw new Exception($"{nameof(_swFunnel)} is null and should not be");

            // Client-side: route all API calls through server connections
            if (EngineStatics.ClientSide)
            {
                // Ensure connected to all servers (initial connection)
                await _serverConnectionManager.ConnectToAllConfiguredServers();

                // Uses the same Bob id as GetBobInternal, so the server picked here for the
                // provider is the one GetBobInternal later asks to create the Bob, as long as it
                // stays healthy.
                int bobId = GetBobId(exchangeName, site);
                var conn = GetOrAssignServerConnectionForBob(bobId, exchangeName);
                HttpRequestorBase clientHttpRequestor = GetHttpRequestor(false, key, syncContext, conn);
                // The public socket comes from the same connection as the requestor, so HTTP and
                // streaming data for this Bob go to one server.
                var publicSocket = await _serverConnectionManager.GetPublicBosSocket(conn);
                return new ClientSideMarketDataProvider(bobId, clientHttpRequestor, _exchangeServicePackage, publicSocket, this, _swFunnel);
            }

            // Server side builds one public requestor before the switch, and every case reuses it
            // except the debug BitMEX branch.
            HttpRequestorBase httpRequestor = GetHttpRequestor(false, key, syncContext);
            switch (exchangeName)
            {
                case ExchangeName.Binance:
                    return new Binance.BinanceMarketDataProvider(httpRequestor, _exchangeServicePackage, this, _swFunnel);
                case ExchangeName.Bybit:
                    return new Bybit.BybitMarketDataProvider(httpRequestor, _exchangeServicePackage, this, _swFunnel);
                case ExchangeName.Deribit:
                    return new Deribit.DeribitMarketDataProvider(httpRequestor, _exchangeServicePackage, this, _swFunnel);
                case ExchangeName.GateIO:
                    return new GateIO.GateIOMarketDataProvider(httpRequestor, _exchangeServicePackage, this, _swFunnel);
                case ExchangeName.HTX:
                    return new HTX.HTXMarketDataProvider(httpRequestor, _exchangeServicePackage, this, _swFunnel);
                case ExchangeName.KrakenFutures:
                    return new KrakenFutures.KrakenFuturesMarketDataProvider(httpRequestor, _exchangeServicePackage, this, _swFunnel);
                case ExchangeName.KrakenSpot:
                    return new KrakenSpot.KrakenSpotMarketDataProvider(httpRequestor, _exchangeServicePackage, this, _swFunnel);
                case ExchangeName.OKX:
                    return new OKX.OKXMarketDataProvider(httpRequestor, _exchangeServicePackage, this, _swFunnel);
                case ExchangeName.Coinbase:
                    return new Coinbase.CoinbaseMarketDataProvider(httpRequestor, _exchangeServicePackage, this, _swFunnel);
                case ExchangeName.Bitget:
                    return new Bitget.BitgetMarketDataProvider(httpRequestor, _exchangeServicePackage, this, _swFunnel);
                case ExchangeName.BitMEX:
                    // Debug builds only: BitMEX replaces the credential-less key with one whose Id
                    // and Secret depend on whether the site is Live. It then rebuilds the
                    // requestor with that key, still as a public requestor.
                    if (BuildConfigStatics.IsDebug)
                    {
                        key = new()
                        {
                            ExchangeName = exchangeName,
                            Site = site,
                            Id = site == ExchangeSite.Live ? "BITMEX_MAINNET_KEY_ID_PLACEHOLDER" : "BITMEX_TESTNET_KEY_ID_PLACEHOLDER",
                            Secret = site == ExchangeSite.Live ? "BITMEX_MAINNET_SECRET_PLACEHOLDER" : "BITMEX_TESTNET_SECRET_PLACEHOLDER",
                        };

                        httpRequestor = GetHttpRequestor(false, key, syncContext);
                    }
                    return new BitMEX.BitmexMarketDataProvider(httpRequestor, _exchangeServicePackage, this, _swFunnel);
                case ExchangeName.VALR:
                    return new VALR.VALRMarketDataProvider(httpRequestor, _exchangeServicePackage, this, _swFunnel);
                case ExchangeName.SimExchange:
                    return new SimExchange.SimExchangeMarketDataProvider(httpRequestor, _exchangeServicePackage, this, _swFunnel);
                case ExchangeName.AltCoinTrader:
                    return new AltCoinTrader.AltCoinTraderMarketDataProvider(httpRequestor, _exchangeServicePackage, this, _swFunnel);
                case ExchangeName.CustomBalance:
                case ExchangeName.CoinGecko:
                    return new CoinGecko.CoinGeckoMarketDataProvider(httpRequestor, _exchangeServicePackage, this, _swFunnel);
                case ExchangeName.Zapper:
                    return new Zapper.ZapperMarketDataProvider(httpRequestor, _exchangeServicePackage, this, _swFunnel);
                case ExchangeName.Trezor:
                    return new Trezor.TrezorMarketDataProvider(httpRequestor, _exchangeServicePackage, this, _swFunnel);
                case ExchangeName.UPbit:
                    return new UPbit.UPbitMarketDataProvider(httpRequestor, _exchangeServicePackage, this, _swFunnel);
                case ExchangeName.Hyperliquid:
                    return new HyperLiquid.HyperLiquidMarketDataProvider(httpRequestor, _exchangeServicePackage, this, _swFunnel);
                case ExchangeName.Lighter:
                    return new Lighter.LighterMarketDataProvider(httpRequestor, _exchangeServicePackage, this, _swFunnel);
                default:
                    throw new Exception($"Unable to retrieve market data provider for {exchangeName} from SubWay");
            }
        }

        /// <summary>
        /// Packs exchange and site into one int: the exchange enum value plus 500 times the site
        /// enum value. For example, an exchange value of 7 on a site value of 1 gives 507. Ids stay
        /// distinct only while exchange enum values stay below 500. The id keys _bobs and
        /// _bobServerConnections and is sent to the server when a client-side Bob is created.
        /// </summary>
        int GetBobId(ExchangeName exchangeName, ExchangeSite site)
        {
            return ((int)exchangeName) + (((int)site) * 500);
        }

        /// <summary>
        /// Warning: Do not use this async override from BobManager or from SWExchange.
        /// </summary>
        public async Task<IBob> GetBob(ExchangeName exchangeName, ExchangeSite site, bool initAndCache = true)
        {
            // Passes initAndCache through, so false returns a fresh uninitialised Bob unless one
            // is already cached.
            return await GetBobInternal(exchangeName, site, initAndCache);
        }

        /// <summary>
        /// Use this override if you need to make use of the Bob internals (in certain Automations. Avoid using this as much as possible).
        /// </summary>
        internal async Task<Bob> GetBobInternal(ExchangeName exchangeName, ExchangeSite site, bool initAndCache = true)
        {
            // Fast path without locking: a cached Bob is returned whatever initAndCache says.
            int bobId = GetBobId(exchangeName, site);
            if (_bobs.TryGetValue(bobId, out Bob? bobLocal))
            {
                return bobLocal;
            }

            //Get unique semaphore specific to method + params
            var semphoreKey = $"BOB - {exchangeName}|{site}";
            // The key includes exchange and site, so different Bobs are created in parallel while
            // callers for the same Bob queue behind one semaphore.
            var bobSemaphore = await GetUniqueSemaphore(semphoreKey);
            try
            {
                await bobSemaphore.WaitAsync();

                // Double-checked locking: re-check after acquiring semaphore
                // since another thread may have completed init while we waited
                if (_bobs.TryGetValue(bobId, out bobLocal))
                {
                    return bobLocal;
                }

                // Declared unassigned. Every switch case assigns it or the default throws, so it
                // is set before use.
                Bob bob;
                // The provider is built before branching. On the client side, its server
                // assignment for this bob id therefore already exists when the server is asked to
                // create the Bob.
                MarketDataProviderBase mdp = await GetMarketDataProvider(exchangeName, site);
                if (_exchangeServicePackage == null) throw new Exception($"{nameof(_exchangeServicePackage)} is null and should not be");

                // Client-side: create bob on server, then create local client-side wrapper
                if (EngineStatics.ClientSide)
                {
                    // Tell the server to create this bob (server owns lifecycle)
                    var bobDTO = await GetOrAssignServerConnectionForBob(bobId, exchangeName).HttpRequestor!.CreateBobOnServerSide(bobId);
                    // The client-side Bob is always initialised and cached here, whatever
                    // initAndCache says, and _bobConstructedSubscribers are not called on this
                    // path.
                    var clientSideBob = new ClientSideBob(bobDTO, mdp, _exchangeServicePackage);
                    await clientSideBob.Init();
                    // Cached under the id the server returned, not the locally computed one, so
                    // the fast path finds it only when the two match.
                    if (!_bobs.TryAdd(bobDTO.Id, clientSideBob))
                        throw new Exception($"Unable to cache client side bob for {exchangeName} in SubWay. Please report an error from the app.");
                    return clientSideBob;
                }

                // Server side picks the concrete Bob for the exchange. An exchange without a case
                // throws NotImplementedException before anything is cached.
                switch (exchangeName)
                {
                    case ExchangeName.AltCoinTrader:
                        {
                            bob = new AltCoinTraderBob(bobId, mdp, _exchangeServicePackage);
                        }
                        break;
                    case ExchangeName.Backtesting:
                        {
                            bob = new BacktestingBob(bobId, mdp, _exchangeServicePackage);
                        }
                        break;
                    case ExchangeName.Binance:
                        {
                            bob = new Binance.BinanceBob(bobId, mdp, _exchangeServicePackage);
                        }
                        break;
                    case ExchangeName.Bitget:
                        {
                            bob = new Bitget.BitgetBob(bobId, mdp, _exchangeServicePackage);
                        }
                        break;
                    case ExchangeName.BitMEX:
                        {
                            bob = new BitMEX.BitmexBob(bobId, mdp, _exchangeServicePackage);
                        }
                        break;
                    case ExchangeName.Bybit:
                        {
                            bob = new Bybit.BybitBob(bobId, mdp, _exchangeServicePackage);
                        }
                        break;
                    case ExchangeName.Coinbase:
                        {
                            bob = new Coinbase.CoinbaseBob(bobId, mdp, _exchangeServicePackage);
                        }
                        break;
                    case ExchangeName.CoinGecko:
                        {
                            bob = new CoinGecko.CoinGeckoBob(bobId, mdp, _exchangeServicePackage);
                        }
                        break;
                    case ExchangeName.CustomBalance:
                        {
                            bob = new CustomBalanceBob(bobId, mdp, _exchangeServicePackage);
                        }
                        break;
                    case ExchangeName.Deribit:
                        {
                            bob = new Deribit.DeribitBob(bobId, mdp, _exchangeServicePackage);
                        }
                        break;
                    case ExchangeName.Zapper:
                        {
                            bob = new Zapper.ZapperBob(bobId, mdp, _exchangeServicePackage);
                        }
                        break;
                    case ExchangeName.GateIO:
                        {
                            bob = new GateIO.GateIOBob(bobId, mdp, _exchangeServicePackage);
                        }
                        break;
                    case ExchangeName.HTX:
                        {
                            bob = new HTX.HTXBob(bobId, mdp, _exchangeServicePackage);
                        }
                        break;
                    case ExchangeName.KrakenFutures:
                        {
                            bob = new Exchanges.KrakenFutures.KrakenFuturesBob(bobId, mdp, _exchangeServicePackage);
                        }
                        break;
                    case ExchangeName.KrakenSpot:
                        {
                            bob = new Exchanges.KrakenSpot.KrakenSpotBob(bobId, mdp, _exchangeServicePackage);
                        }
                        break;
                    case ExchangeName.OKX:
                        {
                            bob = new Exchanges.OKX.OKXBob(bobId, mdp, _exchangeServicePackage);
                        }
                        break;
                    case ExchangeName.SimExchange:
                        {
                            bob = new Exchanges.SimExchange.SimExchangeBob(bobId, mdp, _exchangeServicePackage);
                        }
                        break;
                    case ExchangeName.Trezor:
                        {
                            bob = new Exchanges.Trezor.TrezorBob(bobId, mdp, _exchangeServicePackage);
                        }
                        break;
                    case ExchangeName.VALR:
                        {
                            bob = new Exchanges.VALR.VALRBob(bobId, mdp, _exchangeServicePackage);
                        }
                        break;
                    case ExchangeName.UPbit:
                        {
                            bob = new Exchanges.UPbit.UPbitBob(bobId, mdp, _exchangeServicePackage);
                        }
                        break;
                    case ExchangeName.Hyperliquid:
                        {
                            bob = new Exchanges.HyperLiquid.HyperLiquidBob(bobId, mdp, _exchangeServicePackage);
                        }
                        break;
                    case ExchangeName.Lighter:
                        {
                            bob = new Exchanges.Lighter.LighterBob(bobId, mdp, _exchangeServicePackage);
                        }
                        break;
                    default:
                        throw new NotImplementedException($"Please ask a developer to write code to instantiate Bob for this Exchange: {exchangeName}");
                }

                // With initAndCache false, the new Bob is returned without Init, caching or
                // subscriber calls, so a later call builds another one. ValidateFullApiKey reaches
                // this path with false.
                if (initAndCache)
                {
                    // Init runs before caching, so the fast path never hands out a Bob that is
                    // still initialising. If Init throws, nothing is cached and the finally block
                    // still releases the semaphore.
                    await bob.Init();
                    if (!_bobs.TryAdd(bobId, bob))
                        throw new Exception($"Unable to cache bob for {exchangeName} in SubWay. Please report an error from the app.");
                    // Subscribers run while the creation semaphore is still held, but after
                    // caching, so one that asks for this Bob gets it from the fast path.
                    foreach (Func<IBob, Task> subscriber in _bobConstructedSubscribers)
                    {
                        await subscriber.Invoke(bob);
                    }
                }
                return bob;
            }
            finally
            {
                bobSemaphore.Release();
            }
        }

        /// <summary>
        /// Lists every Bob the signed-in user may have, not only loaded ones. That is Live for each
        /// permissioned full-trade exchange plus CoinGecko, and also Test for exchanges in
        /// ExchangeUtils.ExchangesWithTestNets. Initialised reports whether that id is in the
        /// cache.
        /// </summary>
        public List<BobDTO> GetBobDTOs()
        {
            List<ExchangeName> exchangeNames = _credentialsManager.GetPermissionedFullTradeExchanges();
            // CoinGecko is added even without permission. The check avoids a duplicate entry when
            // CoinGecko is already permissioned.
            if (!exchangeNames.Contains(ExchangeName.CoinGecko))
            {
                exchangeNames.Add(ExchangeName.CoinGecko);
            }

            List<BobDTO> bobDTOs = new List<BobDTO>();
            foreach (var x in exchangeNames)
            {
                BobDTO bobDTO = new BobDTO();
                bobDTO.Id = GetBobId(x, ExchangeSite.Live);
                bobDTO.ExchangeName = x;
                bobDTO.ExchangeSite = ExchangeSite.Live;
                bobDTO.Initialised = _bobs.ContainsKey(bobDTO.Id);
                bobDTOs.Add(bobDTO);

                if (ExchangeUtils.ExchangesWithTestNets.Contains(x))                //Only these exchanges have a testnet and has a BOB on this testnet network.
                {
                    var bobTestNetDTO = new BobDTO();
                    bobTestNetDTO.Id = GetBobId(x, ExchangeSite.Test);
                    bobTestNetDTO.ExchangeName = x;
                    bobTestNetDTO.ExchangeSite = ExchangeSite.Test;
                    bobTestNetDTO.Initialised = _bobs.ContainsKey(bobTestNetDTO.Id);
                    bobDTOs.Add(bobTestNetDTO);
                }
            }

            // Sorting by id groups the entries by site, because GetBobId weights site by 500.
            return bobDTOs.OrderBy(x => x.Id).ToList();
        }

        /// <summary>
        /// Disposes and forgets the Bob for one exchange and site, then drops its server assignment
        /// so the next creation picks a server afresh. An unknown id is ignored.
        /// </summary>
        public void UnloadBob(ExchangeName exchangeName, ExchangeSite site)
        {
            int bobId = GetBobId(exchangeName, site);
            if (_bobs.TryRemove(bobId, out var bob) && bob != null)
            {
                bob.Dispose();
            }

            // Remove server connection assignment for this Bob
            _bobServerConnections.TryRemove(bobId, out _);
        }

        /// <summary>
        /// Snapshots the keys first so removal does not run against the dictionary being
        /// enumerated. Each Bob is disposed after it leaves the cache, then every Bob-to-server
        /// assignment is cleared.
        /// </summary>
        public void UnloadAllBobs()
        {
            foreach(var bobId in _bobs.Keys.ToList())
            {
                if(_bobs.TryRemove(bobId, out var bob) && bob != null)
                    bob.Dispose();
            }

            _bobServerConnections.Clear();
        }

        /// <summary>
        /// Builds the private exchange for a full key. The Bob comes first because its provider's
        /// SyncContext goes to the private requestor, so public and private requests for one
        /// exchange share one SyncContext instance.
        /// </summary>
        async Task<PrivateExchangeBase> GetServerSidePrivateExchange(MITEVEX.Engine.Credentials.ApiKey key, bool initAndCache)
        {
            var bob = await GetBobInternal(key.ExchangeName, key.Site, initAndCache);
            HttpRequestorBase httpRequestor = GetHttpRequestor(true, key, bob.MarketDataProvider.Requestor.SyncContext);

            if (_exchangeServicePackage == null) throw new Exception($"{nameof(_exchangeServicePackage)} is null and should not be");
            if (_swFunnel == null) throw new Exception($"{nameof(_swFunnel)} is null and should not be");

            switch (key.ExchangeName)
            {
                case ExchangeName.AltCoinTrader:
                    {
                        return new AltCoinTrader.AltCoinTraderPrivateExchange(bob, httpRequestor, _exchangeServicePackage, this, _swFunnel);
                    }
                case ExchangeName.Binance:
                    {
                        return new Binance.BinancePrivateExchange(bob, httpRequestor, _exchangeServicePackage, this, _swFunnel);
                    }
                case ExchangeName.Bitget:
                    {
                        return new Bitget.BitgetPrivateExchange(bob, httpRequestor, _exchangeServicePackage, this, _swFunnel);
                    }
                case ExchangeName.BitMEX:
                    {
                        return new BitMEX.BitmexPrivateExchange(bob, httpRequestor, _exchangeServicePackage, this, _swFunnel);
                    }
                case ExchangeName.Bybit:
                    {
                        return new Bybit.BybitPrivateExchange(bob, httpRequestor, _exchangeServicePackage, this, _swFunnel);
                    }
                case ExchangeName.Coinbase:
                    {
                        return new Coinbase.CoinbasePrivateExchange(bob, httpRequestor, _exchangeServicePackage, this, _swFunnel);
                    }
                // CustomBalance and Zapper get null instead of the Bob, though the Bob is still
                // fetched above. CustomBalance also receives the key file manager.
                case ExchangeName.CustomBalance:
                    {
                        if (_keyFileManager == null) throw new Exception($"{nameof(_keyFileManager)} is null and should not be");
                        return new CustomBalancePrivateExchange(null, httpRequestor, _exchangeServicePackage, this, _keyFileManager, _swFunnel);
                    }
                case ExchangeName.Deribit:
                    {
                        return new Deribit.DeribitPrivateExchange(bob, httpRequestor, _exchangeServicePackage, this, _swFunnel);
                    }
                case ExchangeName.Zapper:
                    {
                        return new Zapper.ZapperPrivateExchange(null, httpRequestor, _exchangeServicePackage, this, _swFunnel);
                    }
                case ExchangeName.GateIO:
                    {
                        return new GateIO.GateIOPrivateExchange(bob, httpRequestor, _exchangeServicePackage, this, _swFunnel);
                    }
                case ExchangeName.HTX:
                    {
                        return new HTX.HTXPrivateExchange(bob, httpRequestor, _exchangeServicePackage, this, _swFunnel);
                    }
                case ExchangeName.KrakenFutures:
                    {
                        return new Exchanges.KrakenFutures.KrakenFuturesPrivateExchange(bob, httpRequestor, _exchangeServicePackage, this, _swFunnel);
                    }
                case ExchangeName.KrakenSpot:
                    {
                        return new Exchanges.KrakenSpot.KrakenSpotPrivateExchange(bob, httpRequestor, _exchangeServicePackage, this, _swFunnel);
                    }
                case ExchangeName.OKX:
                    {
                        return new Exchanges.OKX.OKXPrivateExchange(bob, httpRequestor, _exchangeServicePackage, this, _swFunnel);
                    }
                case ExchangeName.SimExchange:
                    {
                        return new Exchanges.SimExchange.SimExchangePrivateExchange(bob, httpRequestor, _exchangeServicePackage, this, _swFunnel);
                    }
                case ExchangeName.VALR:
                    {
                        return new Exchanges.VALR.VALRPrivateExchange(bob, httpRequestor, _exchangeServicePackage, this, _swFunnel);
                    }
                case ExchangeName.Trezor:
                    {
                        return new Exchanges.Trezor.TrezorPrivateExchange(bob, httpRequestor, _exchangeServicePackage, this, _swFunnel);
                    }
                case ExchangeName.UPbit:
                    {
                        return new Exchanges.UPbit.UPbitPrivateExchange(bob, httpRequestor, _exchangeServicePackage, this, _swFunnel);
                    }
                case ExchangeName.Hyperliquid:
                    {
                        return new Exchanges.HyperLiquid.HyperLiquidPrivateExchange(bob, httpRequestor, _exchangeServicePackage, this, _swFunnel);
                    }
                case ExchangeName.Lighter:
                    {
                        return new Exchanges.Lighter.LighterPrivateExchange(bob, httpRequestor, _exchangeServicePackage, this, _swFunnel);
                    }
                // Backtesting and any other unlisted exchange throw here, even though
                // GetBobInternal above may already have built a Bob for it.
                default:
                    throw new NotImplementedException($"Unable to retrieve private exchange for '{key.ExchangeName}' on accountName '{key.AccountName ?? "-no account name-"}' from SubWay");
            }
        }

        /// <summary>
        /// Creates a client-side private exchange: Bob runs locally, private API calls go through HttpRequestor to server.
        /// </summary>
        async Task<ClientSidePrivateExchange> GetClientSidePrivateExchange(ApiKeyDTO keyDTO, bool initAndCache)
        {
            if (_exchangeServicePackage == null) throw new Exception($"{nameof(_exchangeServicePackage)} is null and should not be");
            if (_swFunnel == null) throw new Exception($"{nameof(_swFunnel)} is null and should not be");

            // Determine the correct server for this key, then create a local Bob for public data + ServerConnection for this key
            ServerConnection serverConn;
            // The server IP stored on the key wins when the manager knows it. Otherwise the
            // connection assigned to this exchange's Bob is used, so the key follows the Bob's
            // server.
            if (string.IsNullOrEmpty(keyDTO.ServerIpAddress) || !_serverConnectionManager.FindConnectionIpAddress(keyDTO.ServerIpAddress, out serverConn!))
            {
                // No server IP or not found — use regular routing
                int bobIdFallback = GetBobId(keyDTO.ExchangeName, keyDTO.Site);
                serverConn = GetOrAssignServerConnectionForBob(bobIdFallback, keyDTO.ExchangeName);
            }

            // Register key → server so futures balances can be routed correctly everywhere
            _keyServerConnections[keyDTO.UniqueId] = serverConn;

            // Creating the Bob may assign a server for the Bob id, but this key stays mapped to
            // the serverConn chosen above.
            var bob = await GetBobInternal(keyDTO.ExchangeName, keyDTO.Site, initAndCache);

            var key = new MITEVEX.Engine.Credentials.ApiKey()
            {
                ExchangeName = keyDTO.ExchangeName,
                Site = keyDTO.Site,
                AccountName = keyDTO.AccountName,
                UniqueId = keyDTO.UniqueId,
            };
            // The private requestor and the private socket both use serverConn, and the requestor
            // shares the Bob's SyncContext.
            HttpRequestorBase httpRequestor = GetHttpRequestor(true, key, bob.MarketDataProvider.Requestor.SyncContext, serverConn);
            var privateSocket = await _serverConnectionManager.GetPrivateBosSocket(serverConn);
            return new ClientSidePrivateExchange(bob, httpRequestor, _exchangeServicePackage, privateSocket, this, _swFunnel);
        }

        /// <summary>
        /// Server-only validation of a full key: builds a throwaway SW exchange with initAndCache
        /// false, validates it, then disposes it. The exchange is never added to _swExchanges. If
        /// ValidateApiKey throws, Dispose is not reached.
        /// </summary>
        internal async Task<SWApiKeyValidationResultInfo> ValidateFullApiKey(MITEVEX.Engine.Credentials.ApiKey fullKey, ValidationParameters validationParameters)
        {
            if (EngineStatics.ClientSide) throw new Exception("Cannot validate API key from ClientSide. Please perform this operation Server side.");

            SWExchangeBase swExchange = await CreateServerSideSWExchange(fullKey, false);
            SWApiKeyValidationResultInfo result = await swExchange.ValidateApiKey(validationParameters);
            swExchange.Dispose();
            return result;
        }

        /// <summary>
        /// Wraps the private exchange in the matching SW exchange class. This switch and the one in
        /// GetServerSidePrivateExchange cover the same twenty exchanges, so an unlisted exchange
        /// already throws there before reaching this switch.
        /// </summary>
        async Task<SWExchangeBase> CreateServerSideSWExchange(MITEVEX.Engine.Credentials.ApiKey fullKey, bool initAndCache)
        {
            if (_exchangeServicePackage == null) throw new Exception($"{nameof(_exchangeServicePackage)} is null and should not be");
            if (_swFunnel == null) throw new Exception($"{nameof(_swFunnel)} is null and should not be");
            if (_classificationHelper == null) throw new Exception($"{nameof(_classificationHelper)} is null and should not be");

            PrivateExchangeBase prvExchange = await GetServerSidePrivateExchange(fullKey, initAndCache);
            SWExchangeBase swExchange;
            switch (fullKey.ExchangeName)
            {
                case ExchangeName.AltCoinTrader:
                    {
                        swExchange = new AltCoinTraderSWExchange(prvExchange, _exchangeServicePackage, this, _classificationHelper, _swFunnel);
                        break;
                    }
                case ExchangeName.Binance:
                    {
                        swExchange = new Binance.BinanceSWExchange(prvExchange, _exchangeServicePackage, this, _classificationHelper, _swFunnel);
                        break;
                    }
                case ExchangeName.Bitget:
                    {
                        swExchange = new Bitget.BitgetSWExchange(prvExchange, _exchangeServicePackage, this, _classificationHelper, _swFunnel);
                        break;
                    }
                case ExchangeName.BitMEX:
                    {
                        swExchange = new BitMEX.BitmexSWExchange(prvExchange, _exchangeServicePackage, this, _classificationHelper, _swFunnel);
                        break;
                    }
                case ExchangeName.Bybit:
                    {
                        swExchange = new Bybit.BybitSWExchange(prvExchange, _exchangeServicePackage, this, _classificationHelper, _swFunnel);
                        break;
                    }
                case ExchangeName.Coinbase:
                    {
                        swExchange = new Coinbase.CoinbaseSWExchange(prvExchange, _exchangeServicePackage, this, _classificationHelper, _swFunnel);
                        break;
                    }
                case ExchangeName.CustomBalance:
                    {
                        swExchange = new CustomBalanceSWExchange(prvExchange, _exchangeServicePackage, this, _classificationHelper, _swFunnel);
                        break;
                    }
                case ExchangeName.Deribit:
                    {
                        swExchange = new Deribit.DeribitSWExchange(prvExchange, _exchangeServicePackage, this, _classificationHelper, _swFunnel);
                        break;
                    }
                case ExchangeName.Zapper:
                    {
                        swExchange = new Zapper.ZapperSWExchange(prvExchange, _exchangeServicePackage, this, _classificationHelper, _swFunnel);
                        break;
                    }
                case ExchangeName.GateIO:
                    {
                        swExchange = new GateIO.GateIOSWExchange(prvExchange, _exchangeServicePackage, this, _classificationHelper, _swFunnel);
                        break;
                    }
                case ExchangeName.HTX:
                    {
                        swExchange = new HTX.HTXSWExchange(prvExchange, _exchangeServicePackage, this, _classificationHelper, _swFunnel);
                        break;
                    }
                case ExchangeName.KrakenFutures:
                    {
                        swExchange = new KrakenFutures.KrakenFuturesSWExchange(prvExchange, _exchangeServicePackage, this, _classificationHelper, _swFunnel);
                        break;
                    }
                case ExchangeName.KrakenSpot:
                    {
                        swExchange = new KrakenSpot.KrakenSpotSWExchange(prvExchange, _exchangeServicePackage, this, _classificationHelper, _swFunnel);
                        break;
                    }
                case ExchangeName.OKX:
                    {
                        swExchange = new OKX.OKXSWExchange(prvExchange, _exchangeServicePackage, this, _classificationHelper, _swFunnel);
                        break;
                    }
                case ExchangeName.SimExchange:
                    {
                        swExchange = new SimExchange.SimExchangeSWExchange(prvExchange, _exchangeServicePackage, this, _classificationHelper, _swFunnel);
                        break;
                    }
                case ExchangeName.Trezor:
                    {
                        swExchange = new Exchanges.Trezor.TrezorSWExchange(prvExchange, _exchangeServicePackage, this, _classificationHelper, _swFunnel);
                        break;
                    }
                case ExchangeName.VALR:
                    {
                        swExchange = new Exchanges.VALR.VALRSWExchange(prvExchange, _exchangeServicePackage, this, _classificationHelper, _swFunnel);
                        break;
                    }
                case ExchangeName.UPbit:
                    {
                        swExchange = new Exchanges.UPbit.UPbitSWExchange(prvExchange, _exchangeServicePackage, this, _classificationHelper, _swFunnel);
                        break;
                    }
                case ExchangeName.Hyperliquid:
                    {
                        swExchange = new Exchanges.HyperLiquid.HyperLiquidSWExchange(prvExchange, _exchangeServicePackage, this, _classificationHelper, _swFunnel);
                        break;
                    }
                case ExchangeName.Lighter:
                    {
                        swExchange = new Exchanges.Lighter.LighterSWExchange(prvExchange, _exchangeServicePackage, this, _classificationHelper, _swFunnel);
                        break;
                    }
                default:
                    throw new NotImplementedException($"Unable to retrieve SW exchange {fullKey.ExchangeName} from SubWay. This Exchange needs to be added by a developer. Please log a feature request.");
            }
            return swExchange;
        }

        /// <summary>
        /// Returns whether the key is valid, the exchange and the validation result. A cached
        /// exchange returns its stored KeyValid and a null validation result. A new one is created,
        /// validated, cached even when invalid, and initialised only when valid.
        /// </summary>
        async Task<(bool success, SWExchangeBase? sW, SWApiKeyValidationResultInfo? validationResult)> GetSWExchangeInternal(ApiKeyDTO keyDTO)
        { 
            SWExchangeBase? swExchange = null;
            SWApiKeyValidationResultInfo? validationResult = null;

            //Case: We have an existing one
            if (_swExchanges.TryGetValue(keyDTO.UniqueId, out swExchange))
            {
                // A cached exchange counts as valid only if its info says so; a missing
                // SWExchangeInfo reads as false.
                return (swExchange?.SWExchangeInfo?.KeyValid ?? false, swExchange, validationResult);
            }

            //Case: We need to create one
            //Get unique semaphore specific to method + params
            string semphoreKey = "";
            // BitMEX, Binance, Hyperliquid and Bitget lock per exchange and site, so accounts on
            // those exchanges are created one at a time. Every other exchange locks per key, so
            // its accounts can load in parallel.
            if (keyDTO.ExchangeName == ExchangeName.BitMEX || keyDTO.ExchangeName == ExchangeName.Binance || keyDTO.ExchangeName == ExchangeName.Hyperliquid || keyDTO.ExchangeName == ExchangeName.Bitget)
            {
                semphoreKey = $"SWExchange-{keyDTO.ExchangeName}-{keyDTO.Site}";
            }
            else
            {
                semphoreKey = $"SWExchange-{keyDTO.UniqueId}";
            }
            var swExchangeSemaphore = await GetUniqueSemaphore(semphoreKey);
            await swExchangeSemaphore.WaitAsync();
            try
            {
                // Double-checked locking
                if (_swExchanges.TryGetValue(keyDTO.UniqueId, out swExchange))
                {
                    return (swExchange?.SWExchangeInfo?.KeyValid ?? false, swExchange, validationResult);
                }

                // Client-side: create SWExchange on server, then create local client-side wrapper
                if (EngineStatics.ClientSide)
                {
                    if (_exchangeServicePackage == null) throw new Exception($"{nameof(_exchangeServicePackage)} is null and should not be");
                    if (_swFunnel == null) throw new Exception($"{nameof(_swFunnel)} is null and should not be");
                    if (_classificationHelper == null) throw new Exception($"{nameof(_classificationHelper)} is null and should not be");

                    // Determine server connection for this key (same logic as GetClientSidePrivateExchange)
                    ServerConnection serverConn;
                    // This is the same server choice as GetClientSidePrivateExchange, which is
                    // called below and repeats it. Both write the mapping for this key.
                    if (string.IsNullOrEmpty(keyDTO.ServerIpAddress) || !_serverConnectionManager.FindConnectionIpAddress(keyDTO.ServerIpAddress, out serverConn!))
                    {
                        int bobIdFallback = GetBobId(keyDTO.ExchangeName, keyDTO.Site);
                        serverConn = GetOrAssignServerConnectionForBob(bobIdFallback, keyDTO.ExchangeName);
                    }

                    // Register key → server so futures balances can be routed correctly everywhere
                    _keyServerConnections[keyDTO.UniqueId] = serverConn;

                    // The server loads the key itself. An uninitialised result raises SWException,
                    // which LoadKey reports without retrying.
                    var clientSideSWExchange = await serverConn.HttpRequestor!.CreateSWExchangeOnServerSide(keyDTO.UniqueId);
                    if (!clientSideSWExchange.Initialised)
                        throw new SWException("The API Key could not be loaded on Server Side Sandwich. Please remote in to the server and validate API keys there.");

                    // Passes initAndCache true, so the Bob for this exchange and site is
                    // initialised and cached locally as a side effect.
                    var privExchange = await GetClientSidePrivateExchange(keyDTO, true);
                    swExchange = new ClientSideSWExchange(privExchange, _exchangeServicePackage, this, _classificationHelper, _swFunnel);
                }
                else
                {
                    //Case: Not cached - so we create it the first time (this is a lazy/expensive operation when the subway is asked for an ISWExchange for the first time for a given exchange and account)
                    if (_keyFileManager == null) throw new Exception($"{nameof(_keyFileManager)} is null and should not be");
                    // Server side looks the key up in the key file by UniqueId. Only the DTO's
                    // UniqueId is used; the credentials come from the file.
                    MITEVEX.Engine.Credentials.ApiKey? key = _keyFileManager.GetKeys().Where(x => x.UniqueId == keyDTO.UniqueId).FirstOrDefault();
                    if (key == null)
                        throw new SWException($"Could not load API Key with UniqueId {keyDTO.UniqueId} from file. Did you change API Key files?");

                    //Get the swExchange
                    swExchange = await CreateServerSideSWExchange(key, true);
                }

                //Validate the key
                bool signedInUserCanValidateKeys = _credentialsManager.SignedInUser?.Permissions.Contains(Permission.IsExemptFromSigningBuilderCodes) ?? false;
                // Builder-code signing is required only in the Avalonia build when the signed-in
                // user lacks IsExemptFromSigningBuilderCodes, and no signed-in user counts as not
                // exempt. For example, Avalonia with an exempt user gives false, Avalonia with no
                // user gives true, and any non-Avalonia build gives false.
                validationResult = await swExchange.ValidateApiKey(new MITEVEX.Models.EngineModels.ValidationParameters()
                {
                    IsRequiredToSignBuilderCodes = (EngineStatics.Avalonia && !signedInUserCanValidateKeys)
                });

                //Cache the SWExchange
                if (!_swExchanges.TryAdd(keyDTO.UniqueId, swExchange))
                {
                    // A failed TryAdd marks the new exchange as Error and throws a plain
                    // Exception, which LoadKey counts as a retryable failure.
                    swExchange?.UpdateLoadingStatus(SWExchangeLoadingStatus.Error);
                    throw new Exception($"Unable to cache SWExchange for {keyDTO.ExchangeName} in SubWay. Please report an error from the app.");
                }


                // Init the swexchange when the key is valid.
                if (validationResult.Valid)
                {
                    // Init is skipped for an invalid key but the exchange stays cached, so
                    // IsLoaded reports true for it and later lookups return it with KeyValid taken
                    // from its info.
                    await swExchange.Init();
                }
                return (validationResult.Valid, swExchange, validationResult);

            }
            finally
            {
                // Released in finally, so a creation or validation error does not block later
                // loads that use the same semaphore key.
                swExchangeSemaphore.Release();
            }
           
        }

        /// <summary>
        /// Client side asks every healthy server; server side lists the local key file.
        /// </summary>
        public async Task<List<SWExchangeDTO>> GetSWExchangeDTOs()
        {
            if (EngineStatics.ClientSide)
                return await GetSWExchangeDTOs_ClientSide();

            return GetSWExchangeDTOs_ServerSide();
        }

        /// <summary>
        /// Returns one DTO per key in the key file, flagged with whether its UniqueId currently has
        /// an entry in _swExchanges.
        /// </summary>
        List<SWExchangeDTO> GetSWExchangeDTOs_ServerSide()
        {
            List<SWExchangeDTO> swExchangeDTOs = new();
            foreach (var x in _keyFileManager.GetKeys())
            {
                SWExchangeDTO swExchangeDTO = MITEVEX.Models.DTO.Private.SWExchangeDTO.Create(x.GetApiKeyDTO(), _swExchanges.ContainsKey(x.UniqueId));
                swExchangeDTOs.Add(swExchangeDTO);
            }
            return swExchangeDTOs;
        }

        async Task<List<SWExchangeDTO>> GetSWExchangeDTOs_ClientSide()
        {
            // Healthy servers are read once, so the task list and the Zip below see the same
            // servers in the same order.
            var serverConns = _serverConnectionManager.GetAllHealthyServers();

            // Query all servers in parallel
            var tasks = serverConns.Select(conn => conn.HttpRequestor!.GetSWExchangeDTOs()).ToList();
            await Task.WhenAll(tasks).WithAggregatedExceptions();

            // Collect results and track which server each key came from
            var results = new List<SWExchangeDTO>();
            // Zip pairs each result with its connection by position, which holds because tasks
            // were built from serverConns in order. Each DTO is stamped with that server's IP, so
            // GetClientSidePrivateExchange and GetSWExchangeInternal can route the key back to it.
            foreach (var (conn, task) in serverConns.Zip(tasks))
            {
                foreach (var dto in task.Result)
                    dto.ServerIpAddress = conn.Config.IpAddress;
                results.AddRange(task.Result);
            }
            return results.ToList();
        }

        /// <summary>
        /// Returns true only for a cached exchange that is fully loaded and ready. The out value
        /// may still be set when false is returned for an exchange that is cached but not ready.
        /// </summary>
        public bool TryGetSWExchangeInternal(ApiKeyDTO keyDTO, out SWExchangeBase swExchange)
        {
            if (_swExchanges.TryGetValue(keyDTO.UniqueId, out swExchange) && swExchange.SWExchangeInfo.IsFullyLoadedAndReady)
                return true;

            return false;
        }

        /// <summary>
        /// Same test as the ApiKeyDTO overload, keyed directly by UniqueId.
        /// </summary>
        public bool TryGetSWExchangeInternal(string apiKeyUniqueId, out SWExchangeBase swExchange)
        {
            if (_swExchanges.TryGetValue(apiKeyUniqueId, out swExchange) && swExchange.SWExchangeInfo.IsFullyLoadedAndReady)
                return true;

            return false;
        }

        /// <summary>
        /// Interface-typed variant of the same lookup; the out value is assigned before the
        /// readiness check.
        /// </summary>
        public bool TryGetSWExchange(string apiKeyUniqueId, out ISWExchange swExchange)
        {
            bool success = _swExchanges.TryGetValue(apiKeyUniqueId, out var swExchangeLocal);
            swExchange = swExchangeLocal;
            if (success && swExchange.SWExchangeInfo.IsFullyLoadedAndReady)
                return true;

            return false;
        }


        /// <summary>
        /// Queues a progress event on the central buffer. The Enqueue task is not awaited, so
        /// callers such as LoadKey carry on without waiting for delivery. swExchange may be null
        /// when no exchange has been created yet.
        /// </summary>
        void RaiseSWExchangeLoadProgress(ApiKeyDTO apiKeyDTO, ISWExchange swExchange, bool isFatalError, bool isLoading)
        {
            _swExchangeLoadProgressBuffer.Enqueue(new SWExchangeLoadProgressDTO(apiKeyDTO, swExchange, isFatalError, isLoading));
        }

        /// <summary>
        /// True for any cached exchange, including one whose key failed validation or is still
        /// loading.
        /// </summary>
        public bool IsLoaded(string apiKeyUniqueId)
        {
            return _swExchanges.ContainsKey(apiKeyUniqueId);
        }



        public List<SWExchangeBase> GetLoadedSWExchangesBase()
        {
            return _swExchanges.ValuesList;
        }

        /// <summary>
        /// Builds a new interface-typed list from the cache as it stands at the moment of the call.
        /// </summary>
        public List<ISWExchange> GetLoadedSWExchanges()
        {
            return _swExchanges.Select(x => x.Value).ToList<ISWExchange>();
        }

        internal List<SWExchangeBase> GetLoadedSWExchangesInternal()
        {
            return _swExchanges.Select(x => x.Value).ToList();
        }


        /// <summary>
        /// Loads every key concurrently with updateLastLoaded false, waits for all of them, then
        /// writes the last-loaded list once. Each LoadKey catches its own load errors, so one
        /// failing key does not stop the others.
        /// </summary>
        public async Task LoadKeys(List<ApiKeyDTO> apiKeyDTOs)
        {
            List<Task> tasks = new();
            foreach (var keyDTO in apiKeyDTOs)
            {
                var task = LoadKey(keyDTO, false);
                tasks.Add(task);
            }

            await Task.WhenAll(tasks).WithAggregatedExceptions();

            await SetLastLoadedKeysToOpenAccounts();
        }

        /// <summary>
        /// Single-key entry point. It passes true, so the last-loaded list is saved as soon as this
        /// key finishes loading.
        /// </summary>
        public Task LoadKey(ApiKeyDTO keyDTO)
        {
            return LoadKey(keyDTO, true);
        }

        /// <summary>
        /// Loads one key on the thread pool with up to three attempts. SWException ends the load at
        /// once with an error; other exceptions unload the key and retry; after the third failure
        /// the exchange is left PartiallyLoaded or Error. The do-while has no break after success,
        /// so the next pass finds the key cached and leaves through the already-loaded check.
        /// </summary>
        async Task LoadKey(ApiKeyDTO keyDTO, bool updateLastLoaded)
        {
            await Task.Run(async () =>
            {
                // With a limit of 3, failures one and two warn and retry, and failure three ends
                // the load.
                var maxFailAttempts = 3;
                int failedCount = 0;
                SWExchangeBase? swExchange = null;
                do
                {
                    try
                    {
                        if (_swFunnel == null) throw new Exception($"{nameof(_swFunnel)} is null and should not be");

                        if (_swExchanges.TryGetValue(keyDTO.UniqueId, out var test))
                        {
                            //Already loaded - silently ignore, as Reload(1) (Reload all exchanges) triggers keys to be loaded that may already be loaded or in a loading state.
                            break;
                        }

                        // Skip loading if account's exchange isn't in the signed-in user's plan exchanges
                        if (!_credentialsManager.GetPermissionedCateredForExchanges().Contains(keyDTO.ExchangeName))
                        {
                            // An exchange outside the user's catered-for list is reported and
                            // skipped without raising any progress event.
                            await _swFunnel.AppFeedback($"The exchange: {keyDTO.ExchangeName} is currently not catered for. The account: {keyDTO.AccountName} will not be loaded.", LoggerLevel.Error, keyDTO.ExchangeName);
                            break;
                        }

                        //Pass along via UI that we are loading an account.
                        RaiseSWExchangeLoadProgress(keyDTO, swExchange, false, true);

                        //Feedback
                        await _swFunnel.AppFeedback("Sandwich Loading Account " + keyDTO.AccountName, LoggerLevel.Info, keyDTO.ExchangeName, keyDTO);

                        
                        // Creates, validates and caches the exchange, or returns the cached one. A
                        // key loaded meanwhile by a parallel call comes back here already cached.
                        var (success, swExchange_local, validationResult) = await GetSWExchangeInternal(keyDTO);
                        bool KeyValid = success;
                        swExchange = swExchange_local;

                        // An invalid key ends the loop without retry. The exchange stays cached
                        // with Error status and a fatal progress event is raised.
                        if (KeyValid == false)
                        {
                            swExchange?.UpdateLoadingStatus(SWExchangeLoadingStatus.Error);

                            // Log with error details if available
                            if (!string.IsNullOrEmpty(validationResult?.Error))
                            {
                                await _swFunnel.AppFeedback($"Could not validate Key for account: {keyDTO.AccountName}. Account will not be loaded. Please validate key and try adding again. The validation error message was: {validationResult.Error}", LoggerLevel.Error, keyDTO.ExchangeName);
                                await _logger.Debug($"Could not validate Key for {keyDTO.ExchangeName} account: {keyDTO.AccountName}. Account will not be loaded. Please validate key and try adding again. The validation error message was: {validationResult.Error}");
                            }
                            else
                            {
                                await _swFunnel.AppFeedback($"Could not validate Key for account: {keyDTO.AccountName}. Account will not be loaded. Please validate key and try adding again.", LoggerLevel.Error, keyDTO.ExchangeName);
                                await _logger.Debug($"Could not validate Key for {keyDTO.ExchangeName} account: {keyDTO.AccountName}. Account will not be loaded. Please validate key and try adding again.");
                            }
                            RaiseSWExchangeLoadProgress(keyDTO, swExchange, true, true);
                            break;  //Break: We continue using the code below if KeyValid == true
                        }
                        else
                        {
                            // Initialising is set before the constructed subscribers run, so
                            // UnloadKey refuses to remove the exchange while they work.
                            await swExchange.UpdateLoadingStatus(SWExchangeLoadingStatus.Initialising);
                            RaiseSWExchangeLoadProgress(keyDTO, swExchange, false, true);
                        }

                        //Raise Event
                        foreach (Func<ISWExchange, Task> subscriber in _swExchangeConstructedSubscribers)
                        {
                            await subscriber.Invoke(swExchange);
                        }

                        // Done marks the end of the load, and from here UnloadKey may remove the
                        // exchange.
                        await swExchange.UpdateLoadingStatus(SWExchangeLoadingStatus.Done);
                        RaiseSWExchangeLoadProgress(keyDTO, swExchange, false, true);

                        if(updateLastLoaded)
                            await SetLastLoadedKeysToOpenAccounts(); //When a key is being loaded by the user via the UI, immedately update last loaded keys.
                    }
                    catch (SWException swe)
                    {
                        // SWException is final: no retry, Error status, a fatal progress event,
                        // and the task ends.
                        if (swExchange != null) await swExchange.UpdateLoadingStatus(SWExchangeLoadingStatus.Error);

                        // Enhanced error feedback for user-friendly messages
                        if (!string.IsNullOrEmpty(swe.Message))
                        {
                            await _swFunnel.AppFeedback($"Could not load Key for account: {keyDTO.AccountName}. The error message was: {swe.Message}", LoggerLevel.Error, keyDTO.ExchangeName);
                            await _logger.Debug($"Could not load Key for {keyDTO.ExchangeName} account: {keyDTO.AccountName}. The error message was: {swe.Message}");
                        }
                        else
                        {
                            await _swFunnel.AppFeedback($"Could not load Key for account: {keyDTO.AccountName}. Please try again.", LoggerLevel.Error, keyDTO.ExchangeName);
                            await _logger.Debug($"Could not load Key for {keyDTO.ExchangeName} account: {keyDTO.AccountName}. Please try again.");
                        }
                        RaiseSWExchangeLoadProgress(keyDTO, swExchange, true, true);
                        return;
                    }
                    catch (Exception ex)
                    {
                        // Any other exception counts toward the three attempts.
                        failedCount += 1;
                        if (failedCount < maxFailAttempts)
                        {
                            await _swFunnel.AppFeedback($"Failed {failedCount} out of a maximum of {maxFailAttempts} times to load account - {keyDTO.AccountName}. Retrying...", LoggerLevel.Warn, keyDTO.ExchangeName);

                            // Status is set to Error before UnloadKey because UnloadKey skips
                            // exchanges whose status is None, Initialising or Loading. When the
                            // exchange is known, this lets the removal go through so the next
                            // attempt builds a fresh one.
                            if (swExchange != null) await swExchange.UpdateLoadingStatus(SWExchangeLoadingStatus.Error);
                            await UnloadKey(keyDTO);
                        }
                        else
                        {
                            bool partialLoadTriggered = false;
                            // After the last attempt, an AggregateException whose inner
                            // ExchangeException carries an HTTP status in
                            // EngineStatics.PartiallyLoadedStatusCodes leaves the account cached
                            // as PartiallyLoaded with a non-fatal progress event. Anything else
                            // marks Error and raises a fatal event.
                            if (ex is AggregateException aggregateException) //AggregateException happens with Whenall
                            {
                                foreach (Exception innerException in aggregateException.InnerExceptions)
                                {
                                    if (innerException is ExchangeException exchangeException && exchangeException.ExchangeError != null)
                                    {
                                        //This means we tried our best to load the account, but couldn't fully load it because of failed server-side request(s) and the effects these had on further requests. NOTE: although the exchange could not fully initialised,
                                        //the account may be able to trade or monitor trades, etc. as the user sees fit. Where certain methods cannot be used, they will prompt the user to reload the account to try and 'cure' the account.
                                        if (EngineStatics.PartiallyLoadedStatusCodes.Contains(exchangeException.ExchangeError.HttpStatusCode))
                                        {
                                            partialLoadTriggered = true;
                                            break;
                                        }
                                    }
                                }
                                if (partialLoadTriggered)
                                {
                                    if (swExchange != null) await swExchange.UpdateLoadingStatus(SWExchangeLoadingStatus.PartiallyLoaded);
                                    await _swFunnel.AppFeedback($"Could only partially load account after a maximum of {maxFailAttempts} tries to load account. Leaving account as partially loaded - please tread with extreme caution.", LoggerLevel.Error, keyDTO.ExchangeName);
                                    await _logger.Error("SubWay caught an exception when adding keys: " + ex.ToString(), nameof(LoadKey));
                                    RaiseSWExchangeLoadProgress(keyDTO, swExchange, false, true);
                                }
                            }
                            if (partialLoadTriggered == false)
                            {
                                if (swExchange != null) await swExchange.UpdateLoadingStatus(SWExchangeLoadingStatus.Error);

                                // For SWException, include its message in the feedback
                                if (ex is SWException)
                                {
                                    await _swFunnel.AppFeedback($"{ex.Message} Failed {failedCount} out of a maximum of {maxFailAttempts} times to load account. Aborting load attempt.", LoggerLevel.Error, keyDTO.ExchangeName);
                                }
                                else
                                {
                                    await _swFunnel.AppFeedback($"Failed {failedCount} out of a maximum of {maxFailAttempts} times to load account. Aborting load attempt.", LoggerLevel.Error, keyDTO.ExchangeName);
                                }
                                await _logger.Error("SubWay caught an exception when adding keys: " + ex.ToString(), nameof(LoadKey));
                                RaiseSWExchangeLoadProgress(keyDTO, swExchange, true, true);
                            }
                            return; //Exit the loop whether partial load occured or not (partial load case prints error above).
                        }
                    }
                } while (failedCount < maxFailAttempts);
            });
        }

        /// <summary>
        /// Saves the keys of every cached exchange, whatever their status, as the last-loaded set.
        /// An empty cache writes nothing, so unloading everything keeps the previous list.
        /// </summary>
        public async Task SetLastLoadedKeysToOpenAccounts()
        {
            if (_keyFileManager == null) throw new Exception($"{nameof(_keyFileManager)} is null and should not be");
            var keyDTOs = _swExchanges.Select(x => x.Value.SWExchangeInfo.KeyDTO).ToList();
            if (keyDTOs.Count > 0)
            {
                await _keyFileManager.SetLastLoaded(keyDTOs);
            }
        }

        /// <summary>
        /// Startup path: reads the last-loaded keys and loads them through LoadKeys, which saves
        /// the list again afterwards.
        /// </summary>
        public async Task  LoadLastLoadedAccounts()
        {
            if (_keyFileManager == null) throw new Exception($"{nameof(_keyFileManager)} is null and should not be");
            List<ApiKeyDTO> keys = _keyFileManager.GetLastLoaded();
            await _logger.Info("Loading " + keys.Count.ToString() + " accounts. Please wait...");
            await LoadKeys(keys);
            await _logger.Info("Finished loading accounts.");
        }

        /// <summary>
        /// Unloads every cached exchange on the thread pool. A failure for one key is logged and
        /// the rest continue. Exchanges still loading are skipped by UnloadKey and stay cached.
        /// </summary>
        public async Task UnloadAllKeys()
        {
            await Task.Run(async () =>
            {
                try
                {
                    foreach (var SWExchangeBase in _swExchanges.ValuesList)
                    {
                        try
                        {
                            await UnloadKey(SWExchangeBase.SWExchangeInfo.KeyDTO);
                        }
                        catch (Exception ex)
                        {
                            await _logger.Error(ex, nameof(UnloadAllKeys));
                        }
                    }
                }
                catch (Exception ex)
                {

                    // The outer catch logs through GlobalServices.Logger and covers failures
                    // outside the per-key handler.
                    await GlobalServices.Logger.Error(ex, nameof(UnloadAllKeys));
                }
            });
        }

        /// <summary>
        /// Unloads one key at a time in list order. An exception from one key stops the rest.
        /// </summary>
        public async Task UnloadKeys(List<ApiKeyDTO> keysToRemove)
        {
            foreach (var key in keysToRemove)
            {
                await UnloadKey(key);
            }
        }

        /// <summary>
        /// Removes a cached exchange unless it is still loading, drops its key-to-server mapping,
        /// disposes it and raises a progress event with isLoading false so listeners see it as
        /// unloaded. An unknown key is ignored.
        /// </summary>
        public async Task UnloadKey(ApiKeyDTO key)
        {
            if (_swExchanges.TryGetValue(key.UniqueId, out var swExchangeBase))
            {
                if (await LogWarningIfAccountIsBusyLoading(key.AccountName, swExchangeBase.SWExchangeInfo.LoadingStatus))
                    return;

                _swExchanges.TryRemove(key.UniqueId, out var discard); //Access via GetSWExchange
                _keyServerConnections.TryRemove(key.UniqueId, out _);
                swExchangeBase.Dispose();
                RaiseSWExchangeLoadProgress(key, swExchangeBase, false, false);
            }
        }

        /// <summary>
        /// Rebuilds everything in a fixed order: unload keys, dispose the currency converter,
        /// unload Bobs, optionally wait for connectivity, reconnect servers on the client side,
        /// re-init the converter, then reload the same keys. Status events go out at start, after
        /// the converter and at the end. Any exception sends Failed instead and is rethrown.
        /// </summary>
        public async Task ReloadAll(bool afterSleep)
        {
            // WaitAsync(0) does not wait, so a second ReloadAll while one runs fails at once with
            // SWException instead of queueing. The throw happens before try, so a semaphore this
            // call never took is not released.
            if (!await _reloadSemaphore.WaitAsync(0))
            {
                throw new SWException("Reload in progress. Please wait for the running 'Reload All' operation to finish.");
            }

            try
            {
                await _reloadProgressBuffer.Enqueue(new ReloadAllDTO(ReloadAllStatus.Started));
                await _logger.Warn(afterSleep ? $"Reloading accounts after sleep." : $"Reloading accounts.");

                //Unload all keys
                List<ApiKeyDTO> apiKeysToReload = _swExchanges.Values.Select(a => a.SWExchangeInfo.KeyDTO).ToList();
                // The key list is captured before unloading, so the same keys are reloaded at the
                // end. Keys still loading are not removed by UnloadKey, and LoadKey later skips
                // them as already loaded.
                foreach (var keyDTO in apiKeysToReload)
                {
                    await UnloadKey(keyDTO);
                }

                //Clean the cache
                await _logger.Info("Unloading Currency Converter.");
                if (_exchangeServicePackage == null) throw new Exception($"{nameof(_exchangeServicePackage)} is null and should not be");
                _exchangeServicePackage.TheCurrencyConverter.Dispose();

                //Clean Bobs
                await _logger.Info("Unloading Bobs.");
                // Bobs are unloaded after the keys that were built on them, and the next
                // GetBobInternal call builds fresh ones.
                UnloadAllBobs();

                //Wait a little bit for Windows to decide whether we are online or not (app may have been launched in no internet)
                if (afterSleep)
                {
                    // Polls every 100 ms for up to 100 tries, about 10 seconds at most, and stops
                    // early once the online monitor reports online. If it is still offline, the
                    // reload continues anyway.
                    for (int i = 0; i < 100; i++)
                    {
                        await Task.Delay(100);
                        if (_onlineMonitor.OnlineAtLastCheck) break;
                    }
                }

                // Reconnect to all servers before setting up currency converter and loading accounts
                if (EngineStatics.ClientSide)
                {
                    await _logger.Info("Reconnecting server connections.");
                    // Server connections are renewed before accounts are loaded, because
                    // client-side loading goes through these connections.
                    await _serverConnectionManager.ReconnectAll();
                }

                //Set up currency converter with fresh data.
                await _logger.Info("Setting up Currency Converter.");
                // Init runs on the same converter instance that was disposed above.
                await _exchangeServicePackage.TheCurrencyConverter.Init();

                await _reloadProgressBuffer.Enqueue(new ReloadAllDTO(ReloadAllStatus.CurrencyConverterLoaded));
                await _logger.Info("Loading " + apiKeysToReload.Count.ToString() + " accounts.");

                //Reload the keys
                await LoadKeys(apiKeysToReload);

                await _logger.Info("Finished reloading accounts.");
                await _reloadProgressBuffer.Enqueue(new ReloadAllDTO(ReloadAllStatus.Done));
            }
            catch (Exception)
            {
                await _reloadProgressBuffer.Enqueue(new ReloadAllDTO(ReloadAllStatus.Failed));
                throw;
            }
            finally
            {
                _reloadSemaphore.Release();
            }
        }

        /// <summary>
        /// Treats None, Initialising and Loading as busy; any other status, such as Done, Error or
        /// PartiallyLoaded, allows unloading. It logs a warning only when busy, and the returned
        /// flag tells UnloadKey to stop.
        /// </summary>
        public async Task<bool> LogWarningIfAccountIsBusyLoading(string accountName, SWExchangeLoadingStatus status)
        {
            var isLoading = status switch
            {
                SWExchangeLoadingStatus.None => true,
                SWExchangeLoadingStatus.Initialising => true,
                SWExchangeLoadingStatus.Loading => true,
                _ => false
            };
            if (isLoading) await _logger.Warn($"Cannot unload key {accountName} as it is still in a loading state");
            return isLoading;
        }
    }
}
