/*
 * Exposes one fixed build configuration, set here to Stable, and boolean flags derived from it.
 * The property has only a getter and an initializer, so every flag stays constant for the life of
 * the process.
 */
namespace MITEVEX.Core.Utilities
{
    public static class BuildConfigStatics
    {
        public static BuildConfiguration SelectedBuildConfiguration { get; } = BuildConfiguration.Stable;
        public static bool IsDebug => SelectedBuildConfiguration == BuildConfiguration.Debug;
        public static bool IsRC => SelectedBuildConfiguration == BuildConfiguration.RC;
        public static bool IsStable => SelectedBuildConfiguration == BuildConfiguration.Stable;

        public static bool IsNotStable => !IsStable;
        public static bool IsNotDebug => !IsDebug;
    }
}
