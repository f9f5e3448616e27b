/*
 * Starts the desktop application. Main prepares the engine environment, then the WinForms
 * environment, then runs the startup sequence. That sequence first checks that the settings and
 * log files can be opened for writing. It then creates several singletons early, registers the
 * WinForms user interface with the engine, and starts background work. It shows a login dialog and
 * only then runs the main form. After the message loop ends, RestartAfterClose decides whether the
 * process restarts, and unhandled UI-thread exceptions are appended to a log file by the
 * ThreadException handler.
 */
using Newtonsoft.Json;
using Sandwich.Background;
using Sandwich.Forms;
using Sandwich.Misc;
using Sandwich.SupportTools.Authentication.Forms;
using Sandwich.Theming;
using SquirrelLib;
using MITEVEX.Engine.Emails;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Misc;
using MITEVEX.Engine.OnlineMonitors;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.Software;
using MITEVEX.Engine.Startup;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http;
using System.Windows.Forms;
using Sandwich.Helper;
using Sandwich.UI.Helpers;
using Sandwich.CustomControls;
using WeifenLuo.WinFormsUI.Docking;
using Sandwich.UI.Theming;
using System.Diagnostics;
using Microsoft.Win32;
using MITEVEX.Engine.UserInterface;
using Sandwich.PortfolioManager.Forms;

namespace Sandwich
{
    public static class Program
    {
        /// <summary>
        /// WinForms needs a single-threaded COM apartment on the UI thread for dialogs, clipboard
        /// and drag-and-drop to work.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // StartupfrmSandwich is async but contains no await, so it runs to completion on this
            // thread, including the whole message loop, before Main returns.
            EngineStartup.SetupEngineEnvironment();
            SetupUIEnvironment();
            StartupfrmSandwich();
        }

        /// <summary>
        /// Read once, after the main form's message loop ends; setting it to true from elsewhere in
        /// the assembly while the app runs makes it restart on close.
        /// </summary>
        internal static bool RestartAfterClose = false;

        public static void SetupUIEnvironment()
        {
            ThemingGlobals.DesignMode = false;

            // Together with CatchException mode below, this routes exceptions on the UI thread to
            // Application_ThreadException instead of the default error dialog.
            Application.ThreadException += Application_ThreadException;
            // This, SetDefaultFont and SetCompatibleTextRenderingDefault must run before the first
            // window is created, which is why this setup precedes any form.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.SetDefaultFont(new Font(new FontFamily("Segoe UI"), 8.25F, FontStyle.Regular));
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }

        public async static void StartupfrmSandwich()
        {
            Type frmSandwichType = typeof(frmSandwich);

            // If either file cannot be opened the process exits here, so nothing below runs.
            TestFileAccess(@".\Logs\Sandwich.log");

            // Stays null when login is cancelled or startup throws before creation, and the run
            // step below then skips Application.Run.
            Form form = null;

            Logger logger = Loggers.Instance.LoggerSync;
            try
            {
                logger?.Info($"App Starting...");
                // Reading each Instance and discarding it forces the singleton to be constructed
                // now, at startup, rather than on first use later.
                _ = OnlineMonitor.Instance;
                _ = EngineSettings.Instance;
                _ = Sandwich.Forms.UserSettings.Instance;

                EngineRequiredUserInterface.Instance.SetEngineRequiredUserInterface(WinFormsUserInterface.Instance);


                EngineStartup.InstantiateServicesInTheBackground(logger);

                InstallWebview2InTheBackgroundIfNecessary(logger);

                if (frmSandwichType == typeof(frmSandwich))
                {
                    // Cancelling the login returns from the whole method, so the main form is
                    // never created and neither the "App Ended" log line nor the restart check
                    // runs.
                    using (frmAuthentication dlg = new frmAuthentication(new EmailService(), false))
                    {
                        if (dlg.ShowDialog() != DialogResult.OK)
                        {
                            logger?.Info($"App Ended. Login Cancelled.");
                            return;
                        }
                    }
                    form = (Form)Activator.CreateInstance(frmSandwichType);
                    WinFormsUserInterface.Instance.SetfrmSandwich((frmSandwich)form);
                }
                else
                {
                    form = (Form)Activator.CreateInstance(frmSandwichType);
                }

                logger?.Info($"App Started - " + form.Text);
            }
            catch(Exception ex)
            {
                // Startup failures are logged and swallowed; execution continues to the run step,
                // which starts the message loop only if a form was created.
                logger?.Warn("Caught exception when starting up the App.");
                logger?.Error(ex, "StartupfrmSandwich");
            }
            try
            {
                if (form != null)
                    Application.Run(form);
            }
            catch (Exception ex) 
            {
                logger?.Warn("Caught exception when running the App.");
                logger?.Error(ex, "StartupfrmSandwich");
            }

            logger?.Info($"App Ended.");

            if (RestartAfterClose)
            {
                logger?.Info($"Restarting app.");
                // log4net is shut down first so its appenders flush and close before
                // Application.Restart ends this process and launches a new instance.
                log4net.LogManager.Shutdown();
                Application.Restart();
            }
        }

        private static void InstallWebview2InTheBackgroundIfNecessary(Logger logger)
        {
            // The install runs on the thread pool and is not awaited, so startup continues at
            // once; any failure is only logged.
            if (!Sandwich.Forms.Utils.IsWebview2Installed(out string version))
            {
                Task.Run(async () =>
                {
                    try
                    {
                        await Sandwich.Forms.Utils.InstallWebview2();
                    }
                    catch (Exception ex)
                    {
                        logger?.Error(ex, "InstallWebview2InTheBackgroundIfNecessary");
                    }
                });
            }
        }

        /// <summary>
        /// Opens each file for writing and closes it immediately, purely as a probe: File.OpenWrite
        /// creates a missing file and does not truncate an existing one. Any failure shows an error
        /// dialog and ends the process with exit code 1.
        /// </summary>
        private static void TestFileAccess(string logFileName)
        {
            try
            {
                using (FileStream fs = File.OpenWrite(Sandwich.Forms.Statics.UserSettingsFilePath))
                {

                }

                // The log directory is created first because OpenWrite fails when the directory
                // does not exist.
                Directory.CreateDirectory(Path.GetDirectoryName(logFileName));

                using (FileStream fs = File.OpenWrite(logFileName))
                {

                }
            }
            catch (Exception)
            {
                swMessageBox.Show($"Unable to access log or settings files.{Environment.NewLine}This may happen if you already have a version of Sandwich running or if Sandwich is not running from it's default installation directory. {Environment.NewLine}{Environment.NewLine}The simplest way to resolve this is often to reboot your PC. Failing this, please download and install the latest version of Sandwich. If your problem persists, please contact support@vendor.example for help.", "Fatal Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Environment.Exit(1);
            }
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // A relative path, so it resolves against the current working directory.
            var exceptionFileName = @"Logs\UnhandledThreadException.log";

            var errorMessage = $"New Global catch happened at {DateTime.Now}:{Environment.NewLine}";
            errorMessage += $"Message: {e.Exception.Message}{Environment.NewLine}Stack Trace: {e.Exception.StackTrace}" +
               $"{Environment.NewLine}Source: {e.Exception.Source}{Environment.NewLine}{Environment.NewLine}";

            // GetBaseException returns the innermost exception; its details are added only when it
            // differs from the one caught.
            if (e.Exception.GetBaseException() != e.Exception)
            {
                var baseException = e.Exception.GetBaseException();
                errorMessage += $"Base exception:{Environment.NewLine}{baseException.Message}{Environment.NewLine}Stack Trace: {baseException.StackTrace}" +
                $"{Environment.NewLine}Source: {baseException.Source}{Environment.NewLine}{Environment.NewLine}";
            }

            // Opening with append set to true adds to the file, creating it if missing.
            using (StreamWriter writer = new StreamWriter(exceptionFileName, true))
            {
                writer.WriteLine(errorMessage);
            }
        }
    }
}
