// Stands in for the Telegram.BotAPI package (not served by NuGet): namespaces of the package that
// files import with a using but take no member from. A namespace is only seen by a using when it
// holds a type, so each holds one internal marker.
namespace Telegram.BotAPI.InlineMode
{
    internal static class NamespaceMarker { }
}

namespace Telegram.BotAPI.Polling
{
    internal static class NamespaceMarker { }
}

namespace Telegram.BotAPI.Stickers
{
    internal static class NamespaceMarker { }
}
