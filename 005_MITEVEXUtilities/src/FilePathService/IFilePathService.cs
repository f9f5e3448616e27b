/*
 * Supplies the folders and file paths the application uses for settings, layouts and their
 * backups, automations, algo caches, bot persistence, logs, dumps and unhandled-exception reports.
 * Each member takes no arguments and returns a string.
 */
namespace MITEVEX.Utilities.FilePathService
{
    public interface IFilePathService
    {
        string GetAutomationsFolder();
        string GetAutomationsFilePath();
        string GetSettingsFolder();
        string GetEngineSettingsFilePath();
        string GetUISettingsFilePath();
        string GetFavouritesFilePath();
        string GetMainWindowSettingsFilePath();
        string GetAuthenticationWindowSettingsFilePath();
        string GetLayoutFolder();
        string GetLayoutBackupFolder();
        string GetLayoutFilePath();
        string GetGridLayoutFilePath();
        string GetDashboardIndexFileName();
        string GetTemplatesIndexFileName();
        string GetExecutionAlgoCacheFolder();
        string GetBotPersistenceFolder();
        string GetLogFolderPath();
        string GetLogFileName();        
        string GetDumpFilePath();
        string GetUnhandledThreadExceptionFilePath();
        string GetUnhandledGlobalExceptionFilePath();
    }
}
