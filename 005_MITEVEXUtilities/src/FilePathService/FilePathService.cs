/*
 * Resolves, and creates where needed, the folders and file paths the application stores its data
 * under. The static constructor fixes one root folder per process: in debug builds a relative
 * parent directory, otherwise a folder named after the app domain under the user's local
 * application data, created if absent. Folder getters build on that root or on each other
 * (Settings, then Layout, then Backup and Grids) and check for and create their directory on every
 * call, so the file paths under them also ensure their folder exists. Log-related paths come
 * instead from log4net's first root file appender. The IFilePathService members forward to the
 * public methods.
 */
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using MITEVEX.Core.Utilities;
using System;
using System.IO;
using System.Linq;

namespace MITEVEX.Utilities.FilePathService
{
    public class FilePathService : IFilePathService
    {
        private static readonly string _applicationDataFolder;

        /// <summary>
        /// Runs once before first use of the class; any exception thrown here, including the
        /// PlatformNotSupportedException from the debug branch, reaches callers as a
        /// TypeInitializationException and leaves the type unusable for the rest of the process.
        /// </summary>
        static FilePathService()
        {
            // Debug builds return early, so the relative root is neither checked nor created.
            if (BuildConfigStatics.IsDebug)
            {
                _applicationDataFolder = GetEnvironmentSpecificDebugFolder();
                return;
            }

            var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            var appName = AppDomain.CurrentDomain.FriendlyName;

            if (string.IsNullOrWhiteSpace(appName))
                appName = "MITEVEX";

            // CreateDirectory also creates any missing parent folders.
            folderPath = Path.Combine(folderPath, appName);
            if (!Directory.Exists(folderPath))
                Directory.CreateDirectory(folderPath);

            _applicationDataFolder = folderPath;
        }

        /// <summary>
        /// A relative parent path is resolved against the process's current working directory when
        /// used, not against the executable's folder.
        /// </summary>
        private static string GetEnvironmentSpecificDebugFolder()
        {
            if (OperatingSystem.IsWindows())
            {
                return @"..\";
            }
            else if (OperatingSystem.IsLinux())
            {
                return @"../";
            }
            else if (OperatingSystem.IsMacOS())
            {
                return @"../";
            }
            else
            {
                // Any other operating system aborts type initialization.
                throw new PlatformNotSupportedException();
            }
        }
        public static string GetApplicationDataFolder()
        {
            return _applicationDataFolder;
        }
        public static string GetAutomationsFolder()
        {
            // Because existence is checked on each call, a folder deleted while the process runs
            // is recreated the next time it is requested.
            string folderPath = Path.Combine(_applicationDataFolder, "Automations");
            if (!Directory.Exists(folderPath))
                Directory.CreateDirectory(folderPath);

            return folderPath;
        }
        /// <summary>
        /// Resolving this creates the Automations folder as a side effect but not the file itself.
        /// </summary>
        public static string GetAutomationsFilePath()
        {
            string fileName = "Automations.Json";
            return Path.Combine(GetAutomationsFolder(), fileName);
        }
        public static string GetSettingsFolder()
        {
            string folderPath = Path.Combine(_applicationDataFolder, "Settings");
            if (!Directory.Exists(folderPath))
                Directory.CreateDirectory(folderPath);

            return folderPath;
        }
        public static string GetEngineSettingsFilePath()
        {
            string fileName = "EngineSettings.Json";
            return Path.Combine(GetSettingsFolder(), fileName);
        }
        public static string GetUISettingsFilePath()
        {
            string fileName = "UISettings.Json";
            return Path.Combine(GetSettingsFolder(), fileName);
        }
        public static string GetFavouritesFilePath()
        {
            string fileName = "Favourites.Json";
            return Path.Combine(GetSettingsFolder(), fileName);
        }
        public static string GetMainWindowSettingsFilePath()
        {
            string fileName = "MainWindowSettings.Json";
            // Window settings live in the Layout folder rather than directly in Settings, so
            // resolving this path creates both Settings and Layout.
            return Path.Combine(GetLayoutFolder(), fileName);
        }
        public static string GetAuthenticationWindowSettingsFilePath()
        {
            string fileName = "AuthenticationWindowSettings.Json";
            return Path.Combine(GetLayoutFolder(), fileName);
        }
        public static string GetLayoutFolder()
        {
            // Nested under Settings, giving root/Settings/Layout; Backup and Grids below sit one
            // level deeper.
            string folderPath = Path.Combine(GetSettingsFolder(), "Layout");
            if (!Directory.Exists(folderPath))
                Directory.CreateDirectory(folderPath);

            return folderPath;
        }
        public static string GetLayoutFilePath()
        {
            string fileName = "StaticViewModels.xml";
            return Path.Combine(GetLayoutFolder(), fileName);
        }
        public static string GetLayoutBackupFolder()
        {
            string folderPath = Path.Combine(GetLayoutFolder(), "Backup");
            if (!Directory.Exists(folderPath))
                Directory.CreateDirectory(folderPath);

            return folderPath;
        }
        public static string GetGridsFolder()
        {
            string folderPath = Path.Combine(GetLayoutFolder(), "Grids");
            if (!Directory.Exists(folderPath))
                Directory.CreateDirectory(folderPath);

            return folderPath;
        }
        /// <summary>
        /// An instance method, unlike most neighbouring getters; the explicit interface member
        /// further down calls it.
        /// </summary>
        public string GetGridLayoutFilePath()
        {
            string fileName = "Grids.Json";
            return Path.Combine(GetGridsFolder(), fileName);
        }

        /// <summary>
        /// Returns only a file name with no folder, so callers combine it with a location of their
        /// own.
        /// </summary>
        public string GetDashboardIndexFileName()
        {
            return "dashboards.json";
        }

        public string GetTemplatesIndexFileName()
        {
            return "templates.json";
        }

        public static string GetExecutionAlgoCacheFolder()
        {
            string folderPath = Path.Combine(_applicationDataFolder, "ExecutionAlgoCache");
            if (!Directory.Exists(folderPath))
                Directory.CreateDirectory(folderPath);

            return folderPath;
        }
        public static string GetBotPersistenceFolder()
        {
            string folderPath = Path.Combine(_applicationDataFolder, "BotCache");
            if (!Directory.Exists(folderPath))
                Directory.CreateDirectory(folderPath);

            return folderPath;
        }
        public static string GetLogFolderPath()
        {
            // Only appenders attached directly to log4net's root logger are considered, and of
            // those only the first FileAppender.
            var log = LogManager.GetRepository() as Hierarchy;
            var fileAppender = log.Root.Appenders.OfType<FileAppender>().FirstOrDefault();
            // With no file appender, the directory of an empty string comes back null on .NET, and
            // the fallback below turns that into an empty string.
            var folderPath = Path.GetDirectoryName(fileAppender?.File ?? string.Empty);
            return folderPath ?? string.Empty;
        }
        public static string GetLogFileName()
        {
            var log = LogManager.GetRepository() as Hierarchy;
            var fileAppender = log.Root.Appenders.OfType<FileAppender>().FirstOrDefault();
            // Returns an empty string rather than null when no file appender is configured.
            if (fileAppender is null)
                return string.Empty;

            return fileAppender.File;
        }
        public static string GetDumpFilePath()
        {
            string fileName = "SWDump.dmp";
            // When the log folder is empty, Path.Combine returns just "SWDump.dmp", a path
            // relative to the current working directory; the two exception log paths below behave
            // the same way.
            return Path.Combine(GetLogFolderPath(), fileName);
        }
        public static string GetUnhandledThreadExceptionFilePath()
        {
            string fileName = "UnhandledThreadException.log";
            return Path.Combine(GetLogFolderPath(), fileName);
        }
        public static string GetUnhandledGlobalExceptionFilePath()
        {
            string fileName = "UnhandledGlobalException.log";
            return Path.Combine(GetLogFolderPath(), fileName);
        }

        /// <summary>
        /// Explicit implementations are needed because a class cannot declare a static and an
        /// instance method with the same signature; each forwards to the public method of the same
        /// name, so interface callers get identical paths.
        /// </summary>
        string IFilePathService.GetAutomationsFolder()
        {
            return FilePathService.GetAutomationsFolder();
        }

        string IFilePathService.GetAutomationsFilePath()
        {
            return FilePathService.GetAutomationsFilePath();
        }

        string IFilePathService.GetSettingsFolder()
        {
            return FilePathService.GetSettingsFolder();
        }

        string IFilePathService.GetEngineSettingsFilePath()
        {
            return FilePathService.GetEngineSettingsFilePath();
        }

        string IFilePathService.GetUISettingsFilePath()
        {
            return FilePathService.GetUISettingsFilePath();
        }

        string IFilePathService.GetFavouritesFilePath()
        {
            return FilePathService.GetFavouritesFilePath();
        }

        string IFilePathService.GetMainWindowSettingsFilePath()
        {
            return FilePathService.GetMainWindowSettingsFilePath();
        }

        string IFilePathService.GetAuthenticationWindowSettingsFilePath()
        {
            return FilePathService.GetAuthenticationWindowSettingsFilePath();
        }

        string IFilePathService.GetLayoutFolder()
        {
            return FilePathService.GetLayoutFolder();
        }

        string IFilePathService.GetLayoutBackupFolder()
        {
            return FilePathService.GetLayoutBackupFolder();
        }

        string IFilePathService.GetLayoutFilePath()
        {
            return FilePathService.GetLayoutFilePath();
        }

        string IFilePathService.GetGridLayoutFilePath()
        {
            return GetGridLayoutFilePath();
        }

        string IFilePathService.GetDashboardIndexFileName()
        {
            return GetDashboardIndexFileName();
        }

        string IFilePathService.GetExecutionAlgoCacheFolder()
        {
            return FilePathService.GetExecutionAlgoCacheFolder();
        }

        string IFilePathService.GetBotPersistenceFolder()
        {
            return FilePathService.GetBotPersistenceFolder();
        }

        string IFilePathService.GetLogFolderPath()
        {
            return FilePathService.GetLogFolderPath();
        }

        string IFilePathService.GetLogFileName()
        {
            return FilePathService.GetLogFileName();
        }

        string IFilePathService.GetDumpFilePath()
        {
            return FilePathService.GetDumpFilePath();
        }

        string IFilePathService.GetUnhandledThreadExceptionFilePath()
        {
            return FilePathService.GetUnhandledThreadExceptionFilePath();
        }

        string IFilePathService.GetUnhandledGlobalExceptionFilePath()
        {
            return FilePathService.GetUnhandledGlobalExceptionFilePath();
        }
    }


}
