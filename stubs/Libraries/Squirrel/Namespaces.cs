// Stands in for the Squirrel.Windows updater package "Squirrel" (not served by NuGet): namespaces
// that files import with a using but take no member from (Squirrel.Json, Squirrel.Sources, and
// SquirrelLib, SquirrelLib.Objects). A namespace is only seen by a using when it holds a type, so
// each holds one internal marker.
namespace Squirrel.Json
{
    internal static class NamespaceMarker { }
}

namespace Squirrel.Sources
{
    internal static class NamespaceMarker { }
}

namespace SquirrelLib
{
    internal static class NamespaceMarker { }
}

namespace SquirrelLib.Objects
{
    internal static class NamespaceMarker { }
}
