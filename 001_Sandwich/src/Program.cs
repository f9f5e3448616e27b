/*
 * Starts the WinForms application, runs it, and shuts it down. Main lets only one process proceed,
 * using a named mutex. AsyncMain then sets up the engine and UI environment and checks that the
 * settings and log files are writable, exiting if they are not. It then builds the dependency
 * container, shows a modal login, wires services that depend on each other by method injection,
 * and runs the main form's message loop. Any startup failure is logged and skips the main form.
 * Once the loop ends, shutdown logic logs the exit and can restart the process.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using log4net;
using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Models;
using MITEVEX.Models.Enums;
using MITEVEX.Models.Interfaces;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Emails;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Services;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.PC;
using Sandwich.Theming;
using MITEVEX.Engine.Settings;
using Sandwich.ServiceProviders;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Utilities.FilePathService;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using Sandwich.PortfolioManager.Forms;
using Sandwich.Forms;
using MITEVEX.Engine.UserInterface;
using MITEVEX.Engine.Startup;
using Sandwich.SupportTools.Authentication.Forms;
using Sandwich.CustomControls;

namespace Sandwich
{
    public static class Program
    {
        /// <summary>
        /// WinForms requires the entry thread to be single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            //Windows specific - only allow one instance of Sandwich to run
            if (_mutex.WaitOne(TimeSpan.Zero, true))
            {
                // Blocks Main until startup, the message loop and shutdown have all completed.
                AsyncMain().Wait();
            }
            else
            {
                MessageBox.Show("Sandwich is already running.\n\nIf this is not the case, please restart your device or end the process using Task Manager", "Already Running", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Read by ShutDownLogic after the main form closes to decide whether to relaunch.
        /// </summary>
        internal static bool RestartAfterClose = false;

        /// <summary>
        /// Assigned only in WinformsSpecificSetup; it stays null if startup stops early, and
        /// Application.Run is then skipped.
        /// </summary>
        public static frmSandwich? FrmSandwich = null;

        /// <summary>
        /// Requests initial ownership under a machine-wide name. If another process already created
        /// the mutex, ownership is not granted, the zero-timeout WaitOne in Main fails, and the
        /// "already running" message is shown.
        /// </summary>
        private static Mutex _mutex = new Mutex(true, "SW_Sandwich");

        public static SynchronizationContext UiContext
        {
            get { return _uiContext; }
            // Write-once: the first assignment sticks and any later assignment throws; the getter
            // returns null until then.
            set
            {
                if (_uiContext == null)
                {
                    _uiContext = value;
                }
                else
                {
                    throw new Exception("The Program UI Context has already been set.");
                }
            }
        }
        private static SynchronizationContext _uiContext;
        private static async Task AsyncMain()
        {
            // Stays null until TestAndSetLoggerConfig returns, so failures before that point are
            // not logged.
            ILogger logger = null;
            try
            {
                MITEVEX.Engine.Settings.EngineStatics.Avalonia = false;
                EngineStartup.SetupEngineEnvironment();
                SetupUIEnvironment();
                // Runs before anything writes logs; TestFileAccess ends the process if either file
                // cannot be opened.
                logger = TestAndSetLoggerConfig();
                var serviceCollection = new ServiceCollection();
                //Start the GUI
                await StartupfrmSandwich(logger, serviceCollection);
                //The App has ended
                await ShutDownLogic(logger);

            }
            catch (Exception ex)
            {
                // Logging failures are swallowed, so AsyncMain never faults and Main's Wait
                // returns normally.
                try
                {
                    if (logger != null)
                    {
                        await logger.Error(ex, nameof(AsyncMain));
                    }
                }
                catch (Exception exLog)
                {
                }
            }
        }

        public static void SetupUIEnvironment()
        {
            ThemingGlobals.DesignMode = false;
            // With CatchException mode, UI-thread exceptions go to Application_ThreadException
            // instead of ending the app. This mode must be set before any window is created.
            Application.ThreadException += Application_ThreadException;
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.SetDefaultFont(new Font(new FontFamily("Segoe UI"), 8.25f, FontStyle.Regular));
            Application.EnableVisualStyles();
            // Must be called before the first window is created, as must the other settings in
            // this method.
            Application.SetCompatibleTextRenderingDefault(false);
        }
        /// <summary>
        /// Returns null if startup fails or login is cancelled; otherwise returns the provider once
        /// the main form has closed.
        /// </summary>
        public static async Task<ServiceProvider?> StartupfrmSandwich(ILogger logger, IServiceCollection serviceCollection)
        {
            ServiceProvider? serviceProvider = null;
            try
            {
                await logger.Info($"App Starting...");

                // All registrations must be made before BuildServiceProvider, because the built
                // provider does not see later additions.
                AddServices(logger, serviceCollection);

                //Create the ServiceProvider
                serviceProvider = BuildServiceProvider(serviceCollection);

                //Initialize Service Locator Part 1
                WinFormsServiceProvider.InitializePart1(serviceProvider);

                //AUTHENTICATION
                if(await AuthenticateUser(logger, serviceProvider) == false)
                {
                    // Returning here leaves FrmSandwich null; AsyncMain still runs ShutDownLogic.
                    return null;
                }

                //SERVICES
                InitializeRequiredServices(logger, serviceProvider);

                WinformsSpecificSetup(serviceProvider);

                // FrmSandwich is non-null here because WinformsSpecificSetup just assigned it.
                await logger.Info($"App Started - {FrmSandwich.Text}");
            }
            catch (Exception ex)
            {
                try
                {
                    await logger.Warn("Caught exception when starting up the App.");
                    await logger.Error(ex, nameof(StartupfrmSandwich));
                    // Returning null skips Application.Run below.
                    return null;

                }
                catch (Exception exLog)
                {
                    return null;
                }

            }

            try
            {
                if (FrmSandwich != null)
                {
                    // Runs the message loop on this thread and returns when the main form closes.
                    Application.Run(FrmSandwich);
                }
            }
            catch (Exception exRun)
            {
                try
                {
                    await logger.Warn("Caught exception when running the App.");
                    await logger.Error(exRun, nameof(StartupfrmSandwich));
                }
                catch (Exception exLog)
                {
                    return null;
                }
            }
            // Reached even if Application.Run threw, as long as logging that error succeeded.
            return serviceProvider;
        }

        public static ILogger TestAndSetLoggerConfig()
        {
            TestFileAccess(".\\Logs\\Sandwich.log");
            return new Logger();
        }

        /// <summary>
        /// Every registration is a singleton, so each resolve returns the same instance. The logger
        /// created during startup is registered as an existing instance, so services share the
        /// object that has already been logging.
        /// </summary>
        public static void AddServices(ILogger logger, IServiceCollection collection)
        {
            //Register Core Services who cannot be registered in their own project
            collection
                .AddSingleton<IFilePathService, FilePathService>()
                .AddSingleton<IUserService, UserService>()
                .AddSingleton<IAppVersionProvider, SandwichVersionProvider>()
                .AddSingleton<IEngineSettingsService, EngineSettingsService>()
                .AddSingleton<IReAuthenticationService, ReAuthenticationService>()
                .AddSingleton<frmSandwich>()
                .AddSingleton<ILogger>(logger)
                ;
            //Register Core Services
            EngineStartup.AddEngineServices(collection);
        }
        public static ServiceProvider BuildServiceProvider(IServiceCollection serviceCollection)
        {
            return serviceCollection.BuildServiceProvider();
        }
        public static void InitializeRequiredServices(ILogger logger, ServiceProvider serviceProvider)
        {
            //Populate the WinFormsServiceProvider
            WinFormsServiceProvider.InitializePart2(serviceProvider);
            // SubWay and SWFunnel get their dependencies through PopulateServices calls instead of
            // constructors. This only works once every instance has been resolved, which is why
            // the calls follow the resolves.
            var swFunnel = serviceProvider.GetRequiredService<SWFunnel>();
            var subWay = serviceProvider.GetRequiredService<SubWay>();
            var exchangeServicePackage = serviceProvider.GetRequiredService<ExchangeServicePackage>();
            var keyFileManager = serviceProvider.GetRequiredService<KeyFileManager>();
            var classificationHelper = serviceProvider.GetRequiredService<ClassificationHelper>();
            subWay.PopulateServices(exchangeServicePackage, keyFileManager, swFunnel, classificationHelper);
            var classification = serviceProvider.GetRequiredService<IClassificationHelper>();
            swFunnel.PopulateServices(classification);
            var bufferManager=serviceProvider.GetRequiredService<IBufferManager>();
            // The Logger's dependencies are also injected after construction, because the logger
            // itself was created before the container.
            var onlineMonitor = serviceProvider.GetRequiredService<OnlineMonitor>();

            ((Logger)logger).InjectCircularDependencies(bufferManager, onlineMonitor, swFunnel);
            // The cast requires the logger to be the concrete Logger from TestAndSetLoggerConfig.
            // The new Loggers object is not stored, so only the effects of its constructor remain.
            _ = new Loggers((Logger)logger, serviceProvider.GetRequiredService<PublicRestLogger>(), serviceProvider.GetRequiredService<PrivateRestLogger>());

            var diagnosticTool = serviceProvider.GetRequiredService<DiagnosticTool>();
            bufferManager.InjectDiagnosticTool(diagnosticTool);       
                

            GlobalServices.Initialize(serviceProvider);

            var sandwichUserSettings = UserSettings.Instance;

            // Does not block startup; any install runs in the background.
            InstallWebview2InTheBackgroundIfNecessary(logger);

            // Engine services initialize last, after all the manual wiring above.
            EngineStartup.InitializeEngineServices(serviceProvider);
        }

        /// <summary>
        /// Returns true only when the dialog result is OK; closing or cancelling logs the reason
        /// and returns false. The last constructor argument is false here, while re-authentication
        /// passes true.
        /// </summary>
        public static async Task<bool> AuthenticateUser(ILogger logger, ServiceProvider services)
        {
            TimeHelper timeHelper = services.GetRequiredService<TimeHelper>();
            CredentialsManager credentialsManager = services.GetRequiredService<CredentialsManager>();
            SW_WebService webService = services.GetRequiredService<SW_WebService>();
            OnlineMonitor onlineMonitor = services.GetRequiredService<OnlineMonitor>();
            var emailService = services.GetRequiredService<EmailService>();

            using (var formAuthentication = new frmAuthentication(emailService, logger, onlineMonitor, timeHelper, webService, credentialsManager, false))
            {
                if (formAuthentication.ShowDialog() != DialogResult.OK)
                {
                    await logger.Info("App Ended. Login Cancelled.");
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// GetRequiredService throws if the form is not registered; the form is registered as a
        /// singleton in AddServices.
        /// </summary>
        public static void WinformsSpecificSetup(ServiceProvider serviceProvider)
        {

            //Get the main Sandwich Form
            FrmSandwich = (frmSandwich)serviceProvider.GetRequiredService(typeof(frmSandwich));
            //Set the Engine requirements for a user interface
            WinFormsServiceProvider.EngineRequiredUserInterface.SetEngineRequiredUserInterface(FrmSandwich);
        }
        public static async Task ShutDownLogic(ILogger logger)
        {
            // Debug builds only: writes stopwatch waypoints, and any failure is ignored so
            // shutdown continues.
            if (BuildConfigStatics.IsDebug)
            {
                try
                {
                    WinFormsServiceProvider.SWStopWatch?.WriteUniqueWayPointsToLog();
                }
                catch (Exception ex)
                {
                }
            }
            if (logger != null)
            {
                await logger.Info("App Ended.");
            }

            //Restart if required
            if (RestartAfterClose)
            {
                if (logger != null)
                {
                    await logger.Info("Restarting app.");
                }
                //Close Log4net, free the single-instance mutex and restart
                LogManager.Shutdown();
                _mutex.Dispose();
                // Application.Restart ends this process and launches a new instance, which goes
                // through Main's mutex check again.
                Application.Restart();
            }
        }
        /// <summary>
        /// When WebView2 is missing, it is installed on a thread-pool task that is never awaited.
        /// Install errors are logged, and errors from logging are dropped.
        /// </summary>
        private static void InstallWebview2InTheBackgroundIfNecessary(ILogger logger)
        {
            if (Utils.IsWebview2Installed(out var webview2PathForManualInstall) == false)
            {
                Task.Run(async () =>
                {
                    try
                    {
                        await Utils.InstallWebview2();
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            await logger.Error(ex, nameof(InstallWebview2InTheBackgroundIfNecessary));
                        }
                        catch (Exception exLog)
                        {
                        }
                    }
                });
            }
        }
        /// <summary>
        /// Opens each file for writing and closes it at once; OpenWrite creates a missing file. The
        /// log directory is created first because OpenWrite does not create directories, and
        /// ".\\Logs\\Sandwich.log" yields ".\\Logs" relative to the working directory.
        /// </summary>
        private static void TestFileAccess(string logFileName)
        {
            try
            {
                using (File.OpenWrite(Statics.UserSettingsFilePath))
                {
                }
                Directory.CreateDirectory(Path.GetDirectoryName(logFileName));
                using (File.OpenWrite(logFileName))
                {
                }
            }
            catch (Exception)
            {
                swMessageBox.Show(
                    $"Unable to access log or settings files.{Environment.NewLine}This may happen if you already have a version of Sandwich running or if Sandwich is not running from it's default installation directory. {Environment.NewLine}{Environment.NewLine}The simplest way to resolve this is often to reboot your PC. Failing this, please download and install the latest version of Sandwich. If your problem persists, please contact support@helpdesk.example for help.",
                    "Fatal Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Exits with code 1, before the logger exists and without running ShutDownLogic.
                Environment.Exit(1);
            }
        }
        /// <summary>
        /// Appends a text report for each UI-thread exception. The base exception is added only
        /// when it differs from the thrown one, meaning the error was wrapped. The app keeps
        /// running afterwards because of CatchException mode.
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            string logText = $"New Application.ThreadException (UnhandledThreadException) happened at {DateTime.UtcNow}:{Environment.NewLine}";
            logText +=
                $"Message: {e.Exception.Message}{Environment.NewLine}Stack Trace: {e.Exception.StackTrace}{Environment.NewLine}Source: {e.Exception.Source}" +
                $"{Environment.NewLine}{Environment.NewLine}";
            var baseException = e.Exception.GetBaseException();
            if (baseException != e.Exception)
            {
                logText +=
                    $"Base exception:{Environment.NewLine}{baseException.Message}{Environment.NewLine}Stack Trace: {baseException.StackTrace}{Environment.NewLine}Source: {baseException.Source}" +
                    $"{Environment.NewLine}{Environment.NewLine}";
            }

            // The true argument appends to the file, creating it if missing.
            using (StreamWriter writer = new StreamWriter(FilePathService.GetUnhandledThreadExceptionFilePath(), true))
            {
                writer.WriteLine(logText);
            }
        }
    }
}
