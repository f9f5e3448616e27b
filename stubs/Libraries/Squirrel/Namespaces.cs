// Stands in for the Squirrel.Windows updater package "Squirrel" (not served by NuGet): its
// namespaces Squirrel.Json and Squirrel.Sources, and SquirrelLib and SquirrelLib.Objects (no served
// package has them), which Sandwich files import with a using but take no member from. A namespace
// is only seen by a using when it holds a type, so each holds one internal marker.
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
