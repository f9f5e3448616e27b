/*
 * Reports the running app's semantic version, as an object and as a string, along with
 * ApplicationId.
 */
using NuGet.Versioning;
namespace MITEVEX.Models.Interfaces;

public interface IAppVersionProvider
{
    SemanticVersion GetCurrentVersion();
    string GetCurrentVersionString();
    int ApplicationId { get; }
}
