/*
 * Keeps one shared, static set of engine services, taken from a dependency-injection
 * IServiceProvider, and hands them out through static properties. Setup runs in two steps.
 * InitializePart1 fetches the settings service, the logger and SW_WebService. InitializePart2
 * fetches every other service and throws as soon as a lookup returns null or an object of the
 * wrong type. Each part sets its own flag only after all of its lookups succeed. Every property
 * checks the flag of the part that fills its field, so reading a property too early throws instead
 * of returning null.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.Algos.Bots;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Automations;
using MITEVEX.Engine.Billing;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Emails;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.NewDelhi;
using MITEVEX.Engine.Nannies;
using MITEVEX.Engine.PC;
using MITEVEX.Engine.RiskManagement;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Services;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.TelegramBot;
using MITEVEX.Engine.UserInterface;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using MITEVEX.Utilities.FilePathService;

namespace Sandwich.ServiceProviders
{
    /// <summary>
    /// Static, so all callers share one set of cached services. Nothing here clears the fields or
    /// resets the flags, so once a part has succeeded, any later provider passed to that part is
    /// ignored.
    /// </summary>
    public static class WinFormsServiceProvider
    {
        #region fields

        /// <summary>
        /// True only after InitializePart1 has resolved its three services. It guards the
        /// EngineSettingsService, Logger and SW_WebService properties and makes repeat calls to
        /// InitializePart1 return at once.
        /// </summary>
        static bool _part1Initialized = false;
        /// <summary>
        /// Set as the last step of InitializePart2, so it stays false if any lookup in that method
        /// throws. Every property except the three part 1 ones checks this flag.
        /// </summary>
        static bool _part2Initialized = false;

        /// <summary>
        /// These backing fields start as null and are written only by the two initializers. The
        /// properties return the field as it stands and never resolve a service on demand.
        /// </summary>
        static IFilePathService _filePathService;
        static IEngineSettingsService _engineSettingsService;
        /// <summary>
        /// Typed as the concrete KeyFileManager, although InitializePart2 looks it up through the
        /// IKeyFileManager interface.
        /// </summary>
        static KeyFileManager _keyFileManager;
        static ILogger _logger;
        static OnlineMonitor _onlineMonitor;
        static BufferManager _bufferManager;
        static SubWay _subWay;
        static SW_WebService _webService;
        static CredentialsManager _credentialsManager;
        static SWFunnel _swFunnel;
        static ExecutionAlgoManager _executionAlgoManager;
        static InternetHealthNanny _internetHealthNanny;
        static Cashier _cashier;
        static TheCurrencyConverter _theCurrencyConverter;
        static BotFather _botFather;
        static SWTelegramBot _sWTelegramBot;
        static ClassificationHelper _classificationHelper;
        static DiagnosticTool _diagnosticTool;
        static AlgosServicePackage _algosServicePackage;
        static RateLimitMonitor _rateLimitMonitor;
        static SWStopWatch _sWStopWatch;
        static SyncSendCoordinator _syncSendCoordinator;
        static EngineRequiredUserInterface _engineRequiredUserInterface;
        static RiskManager _riskManager;
        static AutomationManager _automationManager;
        static TimeHelper _timeHelper;
        static HelicopterMom _helicopterMom;
        static SystemStatusNanny _systemStatusNanny;
        static BuffersNanny _buffersNanny;
        static TimeSyncNanny _timeSyncNanny;
        static SecurityNanny _securityNanny;
        static RateLimitNanny _rateLimitNanny;
        static StabilityNanny _stabilityNanny;
        static BosSocketTracker _bosSocketTracker;
        static Heart _heart;
        static PCHealthMonitor _pcHealthMonitor;
        static SWTradeHelperManager _sWTradeHelperManager;
        static EmailService _emailService;
        /// <summary>
        /// The only field that can remain null after InitializePart2 succeeds. It is filled only
        /// when the engine may host the API and is not running client side.
        /// </summary>
        static IAPISpietkop _apiSpietkop;
        static IJsonErrors _jsonErrors;
        static SleepHelper _sleepHelper;

        #endregion

        #region properties

        /// <summary>
        /// True once both parts have finished. For example, after InitializePart1 alone this is
        /// false, yet EngineSettingsService, Logger and SW_WebService can already be read.
        /// </summary>
        public static bool Initialized => _part1Initialized && _part2Initialized;

        #endregion

        /// <summary>
        /// Resolves and caches the three services that can be used earliest. It does not depend on
        /// InitializePart2, and nothing here enforces which part runs first; each property checks
        /// only the flag of its own part.
        /// </summary>
        public static void InitializePart1(IServiceProvider serviceProvider)
        {
            // Makes the method idempotent. A second call, even with a different provider, keeps
            // the services cached by the first successful call.
            if(_part1Initialized) return;

            // IEngineSettingsService
            var type = typeof(IEngineSettingsService);
            // IServiceProvider.GetService returns null when nothing is registered for the
            // requested type. The null-coalescing throw below turns that null into an exception
            // that names the missing type.
            var service = serviceProvider.GetService(type);
            // The as cast also yields null when the registered object isn't an
            // IEngineSettingsService. So a missing registration and a wrong type end in the same
            // exception, and nothing usable is cached for this field.
            _engineSettingsService = service as IEngineSettingsService
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;


            // ILogger
            type = typeof(ILogger);
            // Same lookup-and-throw pattern as the block above. The type variable is reassigned
            // first, so the exception message always names the type requested in this block.
            service = serviceProvider.GetService(type);
            _logger = service as ILogger
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;


            // SW_WebService
            type = typeof(SW_WebService);
            // Requested by its concrete class, so the container needs a registration under
            // SW_WebService itself; a registration under an interface the class implements would
            // not be found.
            service = serviceProvider.GetService(type);
            _webService = service as SW_WebService
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // Set last, so a failure in any lookup above leaves the flag false. A later call then
            // repeats every lookup from the start and overwrites any fields the failed call had
            // already filled.
            _part1Initialized = true;
        }

        /// <summary>
        /// Resolves and caches every service not fetched by InitializePart1. Lookups run one after
        /// another in the written order, and the first failure throws out of the method. Services
        /// further down stay unresolved, while those already stored remain unreachable through
        /// their properties until a full retry succeeds.
        /// </summary>
        public static void InitializePart2(IServiceProvider serviceProvider)
        {
            // Same early return as in InitializePart1, so repeat calls after a success perform no
            // lookups.
            if (_part2Initialized) return;

            // IFilePathService
            var type = typeof(IFilePathService);
            // With Microsoft.Extensions.DependencyInjection, a service that hasn't been created
            // yet is constructed when it is first requested. The order of the lookups below can
            // therefore decide the order in which such constructors run, so moving a block may
            // change that order.
            var service = serviceProvider.GetService(type);
            _filePathService = service as IFilePathService
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;


            // IKeyFileManager
            type = typeof(IKeyFileManager);
            service = serviceProvider.GetService(type);
            // Whatever the container returns for IKeyFileManager must be a KeyFileManager. Any
            // other implementation makes the cast null, and the exception then reports
            // IKeyFileManager as the type that could not be obtained.
            _keyFileManager = service as KeyFileManager
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // OnlineMonitor
            type = typeof(OnlineMonitor);
            // Whatever GetService returns here is the one object every later read of the
            // OnlineMonitor property gets. If a type is registered as transient, other code that
            // resolves it straight from the container receives a different instance from this
            // cached one.
            service = serviceProvider.GetService(type);
            _onlineMonitor = service as OnlineMonitor
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // BufferManager
            type = typeof(BufferManager);
            service = serviceProvider.GetService(type);
            _bufferManager = service as BufferManager
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // SubWay
            type = typeof(SubWay);
            service = serviceProvider.GetService(type);
            _subWay = service as SubWay
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // CredentialsManager
            type = typeof(CredentialsManager);
            service = serviceProvider.GetService(type);
            _credentialsManager = service as CredentialsManager
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // SWFunnel
            type = typeof(SWFunnel);
            service = serviceProvider.GetService(type);
            _swFunnel = service as SWFunnel
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // ExecutionAlgoManager
            type = typeof(ExecutionAlgoManager);
            service = serviceProvider.GetService(type);
            _executionAlgoManager = service as ExecutionAlgoManager
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // Cashier
            type = typeof(Cashier);
            service = serviceProvider.GetService(type);
            _cashier = service as Cashier
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // TheCurrencyConverter
            type = typeof(TheCurrencyConverter);
            service = serviceProvider.GetService(type);
            _theCurrencyConverter = service as TheCurrencyConverter
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // InternetHealthNanny
            type = typeof(InternetHealthNanny);
            service = serviceProvider.GetService(type);
            _internetHealthNanny = service as InternetHealthNanny
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // TimeSyncNanny
            type = typeof(TimeSyncNanny);
            service = serviceProvider.GetService(type);
            _timeSyncNanny = service as TimeSyncNanny
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // BuffersNanny
            type = typeof(BuffersNanny);
            service = serviceProvider.GetService(type);
            _buffersNanny = service as BuffersNanny
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // SystemStatusNanny
            type = typeof(SystemStatusNanny);
            service = serviceProvider.GetService(type);
            _systemStatusNanny = service as SystemStatusNanny
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // SecurityNanny
            type = typeof(SecurityNanny);
            service = serviceProvider.GetService(type);
            _securityNanny = service as SecurityNanny
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // RateLimitNanny
            type = typeof(RateLimitNanny);
            service = serviceProvider.GetService(type);
            _rateLimitNanny = service as RateLimitNanny
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // HelicopterMom
            type = typeof(HelicopterMom);
            service = serviceProvider.GetService(type);
            _helicopterMom = service as HelicopterMom
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;


            // BosSocketTracker
            type = typeof(BosSocketTracker);
            service = serviceProvider.GetService(type);
            _bosSocketTracker = service as BosSocketTracker
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;


            // Heart
            type = typeof(Heart);
            service = serviceProvider.GetService(type);
            _heart = service as Heart
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;


            // PCHealthMonitor
            type = typeof(PCHealthMonitor);
            service = serviceProvider.GetService(type);
            _pcHealthMonitor = service as PCHealthMonitor
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // BotFather
            type = typeof(BotFather);
            service = serviceProvider.GetService(type);
            _botFather = service as BotFather
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // SWTelegramBot
            type = typeof(SWTelegramBot);
            service = serviceProvider.GetService(type);
            _sWTelegramBot = service as SWTelegramBot
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // ClassificationHelper
            type = typeof(ClassificationHelper);
            service = serviceProvider.GetService(type);
            _classificationHelper = service as ClassificationHelper
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // DiagnosticTool
            type = typeof(DiagnosticTool);
            service = serviceProvider.GetService(type);
            _diagnosticTool = service as DiagnosticTool
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // RateLimitMonitor
            type = typeof(RateLimitMonitor);
            service = serviceProvider.GetService(type);
            _rateLimitMonitor = service as RateLimitMonitor
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // SWStopWatch
            type = typeof(SWStopWatch);
            service = serviceProvider.GetService(type);
            _sWStopWatch = service as SWStopWatch
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // SyncSendCoordinator
            type = typeof(SyncSendCoordinator);
            service = serviceProvider.GetService(type);
            _syncSendCoordinator = service as SyncSendCoordinator
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // EngineRequiredUserInterface
            type = typeof(EngineRequiredUserInterface);
            service = serviceProvider.GetService(type);
            _engineRequiredUserInterface = service as EngineRequiredUserInterface
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // RiskManager
            type = typeof(RiskManager);
            service = serviceProvider.GetService(type);
            _riskManager = service as RiskManager
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // AutomationManager
            type = typeof(AutomationManager);
            service = serviceProvider.GetService(type);
            _automationManager = service as AutomationManager
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // TimeHelper
            type = typeof(TimeHelper);
            service = serviceProvider.GetService(type);
            _timeHelper = service as TimeHelper
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;



            // AlgosServicePackage
            type = typeof(AlgosServicePackage);
            service = serviceProvider.GetService(type);
            _algosServicePackage = service as AlgosServicePackage
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // SWTradeHelperManager
            type = typeof(SWTradeHelperManager);
            service = serviceProvider.GetService(type);
            _sWTradeHelperManager = service as SWTradeHelperManager
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // EmailService
            type = typeof(EmailService);
            service = serviceProvider.GetService(type);
            _emailService = service as EmailService
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;


            // The EngineStatics flags are read at the moment InitializePart2 runs. When CanHostAPI
            // is false or ClientSide is true, IAPISpietkop is never requested, so a missing
            // registration is not an error in that case and _apiSpietkop keeps its default null.
            if (EngineStatics.CanHostAPI && !EngineStatics.ClientSide)
            {
                // APISpietkop
                type = typeof(IAPISpietkop);
                service = serviceProvider.GetService(type);
                // When the condition above holds, a missing or wrongly typed IAPISpietkop fails
                // the whole of InitializePart2, just as any other lookup does.
                _apiSpietkop = service as IAPISpietkop
                    ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
                service = null;
            }

            // JsonErrors
            type = typeof(IJsonErrors);
            // Requested regardless of the EngineStatics check above, so an IJsonErrors
            // registration is required in every configuration.
            service = serviceProvider.GetService(type);
            _jsonErrors = service as IJsonErrors
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            //StabilityNanny
            type = typeof(StabilityNanny);
            // StabilityNanny and SleepHelper are resolved after the conditional block, so they are
            // fetched whether or not the API branch ran.
            service = serviceProvider.GetService(type);
            _stabilityNanny = service as StabilityNanny
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            //SleepHelper
            type = typeof(SleepHelper);
            service = serviceProvider.GetService(type);
            _sleepHelper = service as SleepHelper
                ?? throw new Exception("Could not get service of type " + type.Name + " . Please set it up properly.");
            service = null;

            // Once this flag is true, every part 2 field except _apiSpietkop is non-null, because
            // each one passed the throw expression that assigned it.
            _part2Initialized = true;
        }

        /// <summary>
        /// Shared guard for the properties filled by InitializePart1. It throws a plain Exception
        /// instead of letting a null through, so a read made too early fails at the reading call.
        /// </summary>
        static void ThrowExceptionIfPart1NotInitialized()
        {
            if (!_part1Initialized)
                throw new Exception("WinFormsServiceProvider part 1 not initialized.");
        }
        /// <summary>
        /// Guard for every property filled by InitializePart2. It doesn't look at the part 1 flag,
        /// so these properties can be read after InitializePart2 even if InitializePart1 has never
        /// run.
        /// </summary>
        static void ThrowExceptionIfPart2NotInitialized()
        {
            if (!_part2Initialized)
                throw new Exception("WinFormsServiceProvider part 2 not initialized.");
        }

        /// <summary>
        /// Checks the part 2 flag because InitializePart2 fills _filePathService. Each property
        /// pairs its guard with the method that assigns its field. Swapping a guard would either
        /// let a property return null or block a read that is already possible.
        /// </summary>
        public static IFilePathService FilePathService
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _filePathService;
            }
        }

        /// <summary>
        /// One of the three properties usable right after InitializePart1, before the other
        /// services have been resolved.
        /// </summary>
        public static IEngineSettingsService EngineSettingsService
        {
            get
            {
                ThrowExceptionIfPart1NotInitialized();

                return _engineSettingsService;
            }
        }

        /// <summary>
        /// Returns the concrete class, matching the field, even though InitializePart2 looked it up
        /// through IKeyFileManager.
        /// </summary>
        public static KeyFileManager KeyFileManager
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _keyFileManager;
            }
        }

        /// <summary>
        /// Guarded only by part 1, like EngineSettingsService, so callers can get the logger before
        /// InitializePart2 has run.
        /// </summary>
        public static ILogger Logger
        {
            get
            {
                ThrowExceptionIfPart1NotInitialized();

                return _logger;
            }
        }

        public static OnlineMonitor OnlineMonitor
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _onlineMonitor;
            }
        }

        public static BufferManager BufferManager
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _bufferManager;
            }
        }

        public static SubWay SubWay
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _subWay;
            }
        }

        /// <summary>
        /// The third part 1 property. Its field is named _webService, while the property keeps the
        /// SW_WebService type name.
        /// </summary>
        public static SW_WebService SW_WebService
        {
            get
            {
                ThrowExceptionIfPart1NotInitialized();

                return _webService;
            }
        }

        public static CredentialsManager CredentialsManager
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _credentialsManager;
            }
        }

        public static SWFunnel SWFunnel
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _swFunnel;
            }
        }

        public static ExecutionAlgoManager ExecutionAlgoManager
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _executionAlgoManager;
            }
        }

        /// <summary>
        /// Has no backing field. The helper is read from the cached ExecutionAlgoManager on every
        /// access, so it reflects whatever that manager holds at the moment.
        /// </summary>
        public static ExecutionAlgoHelper ExecutionAlgoHelper
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                // Reads the ExecutionAlgoManager property rather than the field, so the part 2
                // check runs a second time before the manager's helper is returned.
                return ExecutionAlgoManager.ExecutionAlgoHelper;
            }
        }

        public static InternetHealthNanny InternetHealthNanny
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _internetHealthNanny;
            }
        }

        public static Cashier Cashier
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _cashier;
            }
        }

        public static TheCurrencyConverter TheCurrencyConverter
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _theCurrencyConverter;
            }
        }

        public static TimeSyncNanny TimeSyncNanny
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _timeSyncNanny;
            }
        }

        public static BuffersNanny BuffersNanny
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _buffersNanny;
            }
        }

        public static SystemStatusNanny SystemStatusNanny
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _systemStatusNanny;
            }
        }

        public static BotFather BotFather
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _botFather;
            }
        }

        public static SWTelegramBot SWTelegramBot
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _sWTelegramBot;
            }
        }

        public static SecurityNanny SecurityNanny
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _securityNanny;
            }
        }

        public static ClassificationHelper ClassificationHelper
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _classificationHelper;
            }
        }

        public static DiagnosticTool DiagnosticTool
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _diagnosticTool;
            }
        }

        public static RateLimitMonitor RateLimitMonitor
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _rateLimitMonitor;
            }
        }

        public static SWStopWatch SWStopWatch
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _sWStopWatch;
            }
        }

        public static RateLimitNanny RateLimitNanny
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _rateLimitNanny;
            }
        }

        public static SyncSendCoordinator SyncSendCoordinator
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _syncSendCoordinator;
            }
        }

        public static EngineRequiredUserInterface EngineRequiredUserInterface
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _engineRequiredUserInterface;
            }
        }

        public static RiskManager RiskManager
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _riskManager;
            }
        }

        public static AutomationManager AutomationManager
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _automationManager;
            }
        }

        public static TimeHelper TimeHelper
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _timeHelper;
            }
        }


        /// <summary>
        /// Same pattern as the other part 2 properties: the guard runs first, then the instance
        /// cached during InitializePart2 is returned unchanged.
        /// </summary>
        public static HelicopterMom HelicopterMom
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _helicopterMom;
            }
        }

        public static StabilityNanny StabilityNanny
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _stabilityNanny;
            }
        }


        public static BosSocketTracker BosSocketTracker
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _bosSocketTracker;
            }
        }

        public static Heart Heart
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _heart;
            }
        }

        public static PCHealthMonitor PCHealthMonitor
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _pcHealthMonitor;
            }
        }

        public static AlgosServicePackage AlgosServicePackage
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _algosServicePackage;
            }
        }


        public static SWTradeHelperManager SWTradeHelperManager
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _sWTradeHelperManager;
            }
        }

        public static EmailService EmailService
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _emailService;
            }
        }


        /// <summary>
        /// Unlike the other part 2 properties, this one can return null without throwing after
        /// InitializePart2 succeeds. That happens when the host-API condition in InitializePart2
        /// was false, and callers then get null.
        /// </summary>
        public static IAPISpietkop APISpietkop
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _apiSpietkop;
            }
        }
        /// <summary>
        /// Always non-null once part 2 has succeeded, because IJsonErrors is requested in every
        /// configuration, unlike APISpietkop above.
        /// </summary>
        public static IJsonErrors JsonErrors
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _jsonErrors;
            }
        }


        /// <summary>
        /// The last part 2 property. Like the others, it returns the single instance cached at
        /// initialization rather than asking the container again.
        /// </summary>
        public static SleepHelper SleepHelper
        {
            get
            {
                ThrowExceptionIfPart2NotInitialized();

                return _sleepHelper;
            }
        }
    }
}
