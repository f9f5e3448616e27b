/*
 * Prepares the engine process and its dependency-injection container. SetupEngineEnvironment
 * changes process-wide settings and hooks a last-chance handler that appends a plain-text crash
 * report to a file. AddEngineServices registers every engine type as a singleton, then maps many
 * interfaces to those same instances through factory lambdas, so a concrete type and its interface
 * resolve to one shared object. Once a provider has been built, PopulateEngineServices wires
 * together objects that need each other after construction, in a fixed order, and ends by calling
 * InitializeEngineServices.
 */
using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.Algos.Bots;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Emails;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.ApiKeyHelpers;
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.Exchanges.TradeTesting;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.NewDelhi.EngineSideModels;
using MITEVEX.Engine.Nannies;
using MITEVEX.Engine.PC;
using MITEVEX.Engine.RiskManagement;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Services;
using MITEVEX.Engine.TelegramBot;
using MITEVEX.Engine.UserInterface;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Models.Interfaces.Automations;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using MITEVEX.Engine.Automations;
using MITEVEX.Engine.Billing;

namespace MITEVEX.Engine.Startup
{
    /// <summary>
    /// Groups the startup steps as static methods; apart from the exception-handler subscription,
    /// they keep no state of their own.
    /// </summary>
    public class EngineStartup
    {
        /// <summary>
        /// Each call adds another subscription to UnhandledException, so calling this more than
        /// once would write every crash report more than once.
        /// </summary>
        public static void SetupEngineEnvironment()
        {
            // Threads that have not set their own culture format and parse with the invariant
            // culture, so 1.5 becomes "1.5" rather than "1,5" whatever the machine's locale is.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;

            // On other operating systems the priority change is skipped, and the process keeps its
            // default priority.
            if (OperatingSystem.IsWindows())
            {
                Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.High;
            }

            // https://learn.microsoft.com/en-us/dotnet/framework/network-programming/connection-management-and-throttling
            ServicePointManager.DefaultConnectionLimit = 100;

            // The handler runs for exceptions that no catch block handles on any thread; when
            // IsTerminating is true, the process still ends after the handler returns.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }
        /// <summary>
        /// Builds the whole report as one string and writes it in a single call, so each crash
        /// appears as one contiguous block in the file.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The timestamp is UTC in year-month-day, 24-hour form, so entries sort in order
            // whatever the local time zone is.
            string entry =
                "New AppDomain.CurrentDomain.UnhandledException (UnhandledGlobalException) happened at " +
                DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") + ":" + Environment.NewLine;
            // ExceptionObject is typed as object because a thrown value need not derive from
            // Exception; in that case "as" yields null and the else branch records only the
            // runtime type.
            Exception exception = e.ExceptionObject as Exception;
            if (exception != null)
            {
                entry += $"IsTerminating: {e.IsTerminating}{Environment.NewLine}" +
                         $"Message: {exception.Message}{Environment.NewLine}" +
                         $"Stack Trace: {exception.StackTrace}{Environment.NewLine}" +
                         $"Source: {exception.Source}{Environment.NewLine}" +
                         $"{Environment.NewLine}";
                // GetBaseException follows the InnerException chain to its innermost exception and
                // returns the exception itself when there is no inner one. For example, an
                // exception wrapping one InvalidOperationException gets a second section
                // describing that inner exception, while an unwrapped exception gets only one
                // section.
                if (exception.GetBaseException() != exception)
                {
                    Exception baseEx = exception.GetBaseException();
                    entry += $"Base exception:{Environment.NewLine}{baseEx.Message}{Environment.NewLine}" +
                             $"Stack Trace: {baseEx.StackTrace}{Environment.NewLine}" +
                             $"Source: {baseEx.Source}{Environment.NewLine}" +
                             $"{Environment.NewLine}";
                }
            }
            else
            {
                entry += $"e.ExceptionObject was not of type exception but rather {e.ExceptionObject.GetType()}";
            }

            // Opening with append: true adds each crash to the existing file instead of replacing
            // earlier reports, and the using block disposes the writer so the text is flushed
            // before a terminating process exits.
            using (StreamWriter sw = new StreamWriter(MITEVEX.Utilities.FilePathService.FilePathService.GetUnhandledGlobalExceptionFilePath(), append: true))
            {
                sw.WriteLine(entry);
            }
        }

        /// <summary>
        /// Only records registrations; no singleton is constructed here, and each is created on its
        /// first resolution from the built provider.
        /// </summary>
        public static void AddEngineServices(IServiceCollection collection)
        {
            collection.AddSingleton<BufferManager>();
            collection.AddSingleton<OnlineMonitor>();
            collection.AddSingleton<MITEVEX.Engine.Credentials.CredentialsManager>();
            collection.AddSingleton<SWStopWatch>();
            collection.AddSingleton<RiskManager>();
            collection.AddSingleton<AutomationManager>();
            collection.AddSingleton<Cashier>();
            collection.AddSingleton<EngineSideBillingPolicy>();

            collection.AddSingleton<SWTelegramBot>();
            // The forwarding lambda makes ISWTelegramBot return the same object as SWTelegramBot,
            // whereas mapping the interface straight to the class would create a second, separate
            // instance.
            collection.AddSingleton<ISWTelegramBot>(x => x.GetRequiredService<SWTelegramBot>());

            collection.AddSingleton<BosSocketTracker>();

            collection.AddSingleton<ClassificationHelper>();
            collection.AddSingleton<ExchangeErrorHelper>();
            collection.AddSingleton<SyncSendCoordinator>();
            collection.AddSingleton<ExecutionAlgoManager>();
            collection.AddSingleton<SW_WebService>();

            collection.AddSingleton<EngineRequiredUserInterface>();

            collection.AddSingleton<SubWay>();
            collection.AddSingleton<SWFunnel>();
            collection.AddSingleton<RateLimitMonitor>();
            collection.AddSingleton<TheCurrencyConverter>();
            collection.AddSingleton<PrivateRestLogger>();
            collection.AddSingleton<PublicRestLogger>();

            collection.AddSingleton<BuffersNanny>();
            // Each nanny is registered as its concrete type and also under a closed
            // INanny<snapshot, status> type. The snapshot type parameters differ across these
            // registrations even where NannyStatus repeats, so each closed interface maps to
            // exactly one nanny.
            collection.AddSingleton<INanny<BufferSnapshots, NannyStatus>>(x => x.GetRequiredService<BuffersNanny>());
            collection.AddSingleton<InternetHealthNanny>();
            collection.AddSingleton<INanny<InternetHealthSnapshot, InternetStatus>>(x =>
                x.GetRequiredService<InternetHealthNanny>());
            collection.AddSingleton<SecurityNanny>();
            collection.AddSingleton<INanny<SecuritySnapshot, NannyStatus>>(x => x.GetRequiredService<SecurityNanny>());
            collection.AddSingleton<SystemStatusNanny>();
            collection.AddSingleton<INanny<SystemPerformanceSnapshot, NannyStatus>>(x =>
                x.GetRequiredService<SystemStatusNanny>());
            collection.AddSingleton<TimeSyncNanny>();
            collection.AddSingleton<INanny<TimeDataSnapshot, NannyStatus>>(x => x.GetRequiredService<TimeSyncNanny>());
            collection.AddSingleton<HelicopterMom>();
            // HelicopterMom follows the same pattern under INanny<Potato, HelicopterMomStatus>,
            // with its own status type.
            collection.AddSingleton<INanny<Potato, HelicopterMomStatus>>(x => x.GetRequiredService<HelicopterMom>());
            collection.AddSingleton<RateLimitNanny>();
            collection.AddSingleton<INanny<RateLimitSnapshot, RateLimitStatus>>(x =>
                x.GetRequiredService<RateLimitNanny>());
            collection.AddSingleton<StabilityNanny>();
            collection.AddSingleton<INanny<StabilitySnapshots, NannyStatus>>(x => x.GetRequiredService<StabilityNanny>());
            collection.AddSingleton<RestRequestsDurationNanny>();
            collection.AddSingleton<INanny<RestRequestDurationSnapshot, NannyStatus>>(x =>
                x.GetRequiredService<RestRequestsDurationNanny>());

            collection.AddSingleton<TimeHelper>();
            collection.AddSingleton<SWDateTime>();
            collection.AddSingleton<Heart>();
            collection.AddSingleton<ParallelsMonitor>();

            collection.AddSingleton<BotFather>();

            collection.AddSingleton<SWTradeHelperManager>();

            collection.AddSingleton<PCHealthMonitor>();
            collection.AddSingleton<DiagnosticTool>();

            collection.AddSingleton<ConnectivityMonitor>();

            // The service packages are plain singletons with no interface mapping here, so
            // consumers must ask for the concrete package types.
            collection.AddSingleton<ExchangeServicePackage>();
            collection.AddSingleton<AlgosServicePackage>();
            collection.AddSingleton<BotServicePackage>();
            collection.AddSingleton<AutomationServicePackage>();

            collection.AddSingleton<Credentials.KeyFileManager>();
            collection.AddSingleton<SecurityChecker>();

            collection.AddSingleton<ExecutionAlgoHelper>();

            collection.AddSingleton<EmailService>();

            collection.AddSingleton<JsonErrors>();

            collection.AddSingleton<SWClock>();
            collection.AddSingleton<SleepHelper>();

            collection.AddSingleton<ApiKeyEntryHelper>();

            collection.AddSingleton<ServerHealthAggregator>();

            collection.AddSingleton<FunctionalTesterFactory>();

            // Each line forwards an interface to the concrete singleton registered above. Because
            // the lambdas run only at resolution time, the order of these registrations relative
            // to the concrete ones does not matter.
            collection.AddSingleton<IBufferManager>(sp => sp.GetRequiredService<BufferManager>());
            collection.AddSingleton<ICredentialsManager>(sp => sp.GetRequiredService<Credentials.CredentialsManager>());
            collection.AddSingleton<ISWTelegramBot>(sp => sp.GetRequiredService<SWTelegramBot>());
            collection.AddSingleton<IBosSocketTracker>(sp => sp.GetRequiredService<BosSocketTracker>());
            collection.AddSingleton<IClassificationHelper>(sp => sp.GetRequiredService<ClassificationHelper>());
            collection.AddSingleton<IExecutionAlgoManager>(sp => sp.GetRequiredService<ExecutionAlgoManager>());
            collection.AddSingleton<IEngineRequiredUserInterface>(sp =>
                sp.GetRequiredService<EngineRequiredUserInterface>());
            collection.AddSingleton<ISubWay>(sp => sp.GetRequiredService<SubWay>());
            
            collection.AddSingleton<ISWFunnel>(sp => sp.GetRequiredService<SWFunnel>());
            collection.AddSingleton<IRateLimitMonitor>(sp => sp.GetRequiredService<RateLimitMonitor>());
            collection.AddSingleton<ITheCurrencyConverter>(sp => sp.GetRequiredService<TheCurrencyConverter>());

            collection.AddSingleton<IClock>(sp => sp.GetRequiredService<SWClock>());
            collection.AddSingleton<IEmailService>(sp => sp.GetRequiredService<EmailService>());
            collection.AddSingleton<IKeyFileManager>(sp => sp.GetRequiredService<Credentials.KeyFileManager>());
            collection.AddSingleton<IExecutionAlgoHelper>(sp => sp.GetRequiredService<ExecutionAlgoHelper>());

            collection.AddSingleton<IDiagnosticTool>(sp => sp.GetRequiredService<DiagnosticTool>());
            collection.AddSingleton<IEngineSideBillingPolicy>(sp => sp.GetRequiredService<EngineSideBillingPolicy>());
            collection.AddSingleton<IAutomationManager>(sp => sp.GetRequiredService<AutomationManager>());
            collection.AddSingleton<IJsonErrors>(sp => sp.GetRequiredService<JsonErrors>());
            collection.AddSingleton<ISleepHelper>(sp => sp.GetRequiredService<SleepHelper>());
            // The interface name does not match the class: a request for IBranTheBuilder yields
            // the ApiKeyEntryHelper singleton.
            collection.AddSingleton<IBranTheBuilder>(sp => sp.GetRequiredService<ApiKeyEntryHelper>());
            collection.AddSingleton<IFunctionalTesterFactory>(sp => sp.GetRequiredService<FunctionalTesterFactory>());
        }

        /// <summary>
        /// Needs a built provider, because it resolves DiagnosticTool and hands it the static
        /// SWTradeHelperManager.DiagnoseTradeHelpers method group.
        /// </summary>
        public static void InitializeEngineServices(IServiceProvider services)
        {
            services.GetRequiredService<DiagnosticTool>().RegisterDiagnosticMethod(SWTradeHelperManager.DiagnoseTradeHelpers);
        }

        /// <summary>
        /// Performs the wiring that constructor injection cannot express, such as the logger's
        /// circular dependencies. The steps run in order so that the funnel receives its helper
        /// before the same funnel object is passed to SubWay and then to the logger.
        /// GetRequiredService throws if any of these types was not registered, so AddEngineServices
        /// must have been applied to the collection the provider was built from.
        /// </summary>
        public static void PopulateEngineServices(IServiceProvider services, ILogger logger)
        {
            // Step 1: Populate exchange-related helpers
            SWFunnel funnel = services.GetRequiredService<SWFunnel>();
            // Because of the forwarding registration, this is the same object as the
            // ClassificationHelper resolved for SubWay below.
            IClassificationHelper funnelClassificationHelper = services.GetRequiredService<IClassificationHelper>();
            funnel.PopulateServices(funnelClassificationHelper);

            // Step 2: Populate SubWay
            SubWay subWay = services.GetRequiredService<SubWay>();
            ExchangeServicePackage exchangeServicePackage = services.GetRequiredService<ExchangeServicePackage>();
            Credentials.KeyFileManager keyFileManager = services.GetRequiredService<Credentials.KeyFileManager>();
            ClassificationHelper classificationHelper = services.GetRequiredService<ClassificationHelper>();
            subWay.PopulateServices(exchangeServicePackage, keyFileManager, funnel, classificationHelper);

            // Step 3: Populate logger
            IBufferManager bufferManager = services.GetRequiredService<IBufferManager>();
            // The logger argument is cast to Logging.Logger, so passing any other ILogger
            // implementation throws InvalidCastException here, before the diagnostic registration
            // runs.
            OnlineMonitor onlineMonitor = services.GetRequiredService<OnlineMonitor>();
            ((Logging.Logger)logger).InjectCircularDependencies(bufferManager, onlineMonitor, funnel);
            
            // Runs last, after every populate step has finished.
            InitializeEngineServices(services);
        }

    }
}
