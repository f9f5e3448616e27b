using System.Diagnostics;
using System.Reflection;
using MITEVEX.Models.Interfaces;
using NuGet.Versioning;

namespace Sandwich
{
    /// <summary>
    /// The program's version, read from the file version of the Sandwich assembly, and its
    /// application id at the web service.
    /// </summary>
    public class SandwichVersionProvider : IAppVersionProvider
    {
        public int ApplicationId => 1;

        public SemanticVersion GetCurrentVersion()
        {
            string fileVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            return NuGetVersion.TryParse(fileVersion, out NuGetVersion version) ? version : null;
        }

        public string GetCurrentVersionString() => GetCurrentVersion()?.ToString();
    }
}
