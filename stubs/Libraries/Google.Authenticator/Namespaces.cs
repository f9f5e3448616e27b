// Stands in for the GoogleAuthenticator package (namespace Google.Authenticator, not served by
// NuGet): its namespace, which several Sandwich forms import with a using but take no member from.
// A namespace is only seen by a using when it holds a type, so it holds one internal marker.
namespace Google.Authenticator
{
    internal static class NamespaceMarker { }
}
