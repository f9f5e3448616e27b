/*
 * Builds on version reporting with checking for and applying Velopack updates, release notes, a
 * minimum-version check and an observable updater state. The alias makes SemanticVersion mean the
 * NuGet type.
 */
using NuGet.Versioning;
using MITEVEX.Models.UtilitiesModels;
using Velopack;
using SemanticVersion = NuGet.Versioning.SemanticVersion;
namespace MITEVEX.Models.Interfaces;

public interface IAppUpdater: IAppVersionProvider
{
    Task Update(UpdateInfo updateInfo = null);
    Task<UpdateInfo> CheckForUpdatesAsync();
    string ReleaseNotes { get;}
    Task<bool> MeetsMinimumVersion();
    Task<SemanticVersion> GetMinimumVersion();
    IObservable<AppUpdaterState> AppUpdaterState { get;}
}
