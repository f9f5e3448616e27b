// Stands in for the CryptoExchange.Net package (not served by NuGet): namespaces that
// BybitSWExchange.InversePositions.cs imports with a using but takes no member from. A namespace is only seen by
// a using when it holds a type, so each holds one internal marker.
namespace CryptoExchange.Net.Authentication
{
    internal static class NamespaceMarker { }
}

namespace CryptoExchange.Net.Clients
{
    internal static class NamespaceMarker { }
}

namespace CryptoExchange.Net.Interfaces.Clients
{
    internal static class NamespaceMarker { }
}

namespace CryptoExchange.Net.Interfaces.Clients.UsdPerpetualApi
{
    internal static class NamespaceMarker { }
}

namespace CryptoExchange.Net.Sockets
{
    internal static class NamespaceMarker { }
}
