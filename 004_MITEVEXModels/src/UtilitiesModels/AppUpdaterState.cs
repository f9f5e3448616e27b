using NuGet.Versioning;
using System.Collections.Concurrent;
using Velopack;
using SemanticVersion = NuGet.Versioning.SemanticVersion;

namespace MITEVEX.Models.UtilitiesModels;

/// <summary>
/// Properties are init-only, so a change of state means building a new instance, for example with
/// 'with'.
/// </summary>
public record AppUpdaterState
{
    /// <summary>
    /// State of the updater
    /// </summary>
    public AppUpdaterStateEnum State { get; init; }

    /// <summary>
    /// Download progress
    /// </summary>
    public int? DownloadProgress { get; init; }

    /// <summary>
    /// Information about the available update
    /// </summary>
    public UpdateInfo? UpdateInfo { get; init; }

    /// <summary>
    /// Whether the update meets the minimum version requirements
    /// </summary>
    public bool? MeetsMinimumVersion { get; init; }

    /// <summary>
    /// Current version of the application/updater state
    /// </summary>
    public SemanticVersion CurrentVersion { get; init; }
}
