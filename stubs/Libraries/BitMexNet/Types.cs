// Stands in for the BitMexNet package (not served by NuGet): the BitMEX REST reply types that
// BitmexPrivateExchange reads from /user and /apiKey. Callers only pass the parsed replies on, so
// the types carry no fields of their own.
namespace BitMexNet.Types;

/// <summary>
/// The reply of GET /user.
/// </summary>
public class BitmexUser
{
}

/// <summary>
/// One entry of the reply of GET /apiKey.
/// </summary>
public class BitmexApiKey
{
}
