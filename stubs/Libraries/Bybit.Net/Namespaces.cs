// Stands in for the Bybit.Net package (not served by NuGet): namespaces that BybitSWExchange.InversePositions.cs
// imports with a using but takes no member from; the engine talks to Bybit through its own
// connector. A namespace is only seen by a using when it holds a type, so each holds one internal
// marker.
namespace Bybit.Net.Clients
{
    internal static class NamespaceMarker { }
}

namespace Bybit.Net.Enums
{
    internal static class NamespaceMarker { }
}

namespace Bybit.Net.Enums.V5
{
    internal static class NamespaceMarker { }
}

namespace Bybit.Net.Interfaces.Clients
{
    internal static class NamespaceMarker { }
}

namespace Bybit.Net.Interfaces.Clients.V5.PreUpgrade
{
    internal static class NamespaceMarker { }
}

namespace Bybit.Net.Objects.Models.V5
{
    internal static class NamespaceMarker { }
}
