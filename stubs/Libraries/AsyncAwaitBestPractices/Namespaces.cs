// Stands in for the AsyncAwaitBestPractices package (not served by NuGet): its namespace, which
// BybitSWExchange.InversePositions.cs imports with a using but takes no member from. A namespace is only seen by
// a using when it holds a type, so it holds one internal marker.
namespace AsyncAwaitBestPractices
{
    internal static class NamespaceMarker { }
}
