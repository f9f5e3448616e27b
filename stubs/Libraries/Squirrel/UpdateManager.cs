// Stands in for the Squirrel.Windows updater package "Squirrel" (not served by NuGet): the update
// check, download, apply and restart that the sign-in form and the Check For Updates dialog call.
// The work is handed on to the served Velopack package, which installs and updates the app.
namespace Squirrel;

public enum UpdaterIntention
{
    Install,
    Update
}

public class UpdateManager : IDisposable
{
    /// <summary>
    /// The release downloaded by the last UpdateApp, applied by RestartApp.
    /// </summary>
    private static Velopack.UpdateManager _pendingManager;
    private static Velopack.VelopackAsset _pendingRelease;

    private readonly Velopack.UpdateManager _manager;
    private readonly InvalidOperationException _notInstalled;

    /// <summary>
    /// urlOrPath is the update feed, a web address or a folder. The other arguments are taken for
    /// the callers' sake; Velopack finds the installed app by itself.
    /// </summary>
    public UpdateManager(string urlOrPath, string applicationName = null, string rootDirectory = null, object urlDownloader = null)
    {
        try
        {
            _manager = new Velopack.UpdateManager(urlOrPath);
        }
        catch (InvalidOperationException ex)
        {
            // Velopack finds no installation of this app: it was not started by the updater.
            _notInstalled = ex;
        }
    }

    private Velopack.UpdateManager Manager => _manager ?? throw new InvalidOperationException("This app was not installed by the updater, so it cannot be updated.", _notInstalled);

    /// <summary>
    /// Null when the app was not installed by the updater.
    /// </summary>
    public SemanticVersion CurrentlyInstalledVersion(string executable = null)
    {
        var current = _manager?.CurrentVersion;
        return current == null ? null : new SemanticVersion(current);
    }

    /// <summary>
    /// Reads the feed. FutureReleaseEntry is the newest release, or the installed one when the feed
    /// has nothing newer. Throws when the app was not installed by the updater.
    /// </summary>
    public async Task<UpdateInfo> CheckForUpdate(bool ignoreDeltaUpdates = false, Action<int> progress = null, UpdaterIntention intention = UpdaterIntention.Update)
    {
        var update = await Manager.CheckForUpdatesAsync().ConfigureAwait(false);
        var current = CurrentlyInstalledVersion();
        var future = update?.TargetFullRelease?.Version;
        return new UpdateInfo(
            current == null ? null : new ReleaseEntry(current),
            future != null ? new ReleaseEntry(new SemanticVersion(future)) : current == null ? null : new ReleaseEntry(current));
    }

    /// <summary>
    /// Downloads the newest release, reporting progress from 0 to 100, and keeps it for
    /// RestartApp. Returns null when there is nothing newer.
    /// </summary>
    public async Task<ReleaseEntry> UpdateApp(Action<int> progress = null)
    {
        var update = await Manager.CheckForUpdatesAsync().ConfigureAwait(false);
        if (update == null)
        {
            return null;
        }

        await _manager.DownloadUpdatesAsync(update, progress).ConfigureAwait(false);
        _pendingManager = _manager;
        _pendingRelease = update.TargetFullRelease;
        return new ReleaseEntry(new SemanticVersion(update.TargetFullRelease.Version));
    }

    /// <summary>
    /// Applies the release that UpdateApp downloaded and starts the new version; this process
    /// exits.
    /// </summary>
    public static void RestartApp(string exeToStart = null, string arguments = null)
    {
        if (_pendingManager == null)
        {
            throw new InvalidOperationException("No update has been downloaded to restart into.");
        }

        _pendingManager.ApplyUpdatesAndRestart(_pendingRelease, string.IsNullOrEmpty(arguments) ? null : new[] { arguments });
    }

    public void Dispose()
    {
    }
}

public class UpdateInfo
{
    public UpdateInfo(ReleaseEntry currentlyInstalledVersion, ReleaseEntry futureReleaseEntry)
    {
        CurrentlyInstalledVersion = currentlyInstalledVersion;
        FutureReleaseEntry = futureReleaseEntry;
    }

    public ReleaseEntry CurrentlyInstalledVersion { get; }

    public ReleaseEntry FutureReleaseEntry { get; }
}

public class ReleaseEntry
{
    public ReleaseEntry(SemanticVersion version)
    {
        Version = version;
    }

    public SemanticVersion Version { get; }
}
