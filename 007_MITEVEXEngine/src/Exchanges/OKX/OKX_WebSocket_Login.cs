/*
 * Holds the four login fields sent for a private websocket session. Timestamp is a string, and
 * Sign is supplied by the caller rather than computed here.
 */
using Org.BouncyCastle.Asn1.Ocsp;
using MITEVEX.Engine.Exchanges.Sockets;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.OKX
{
	// https://www.okex.com/api/v5/ws/private/login
	public class OKX_WebSocket_Login
	{
		[JsonPropertyName("apiKey"   )] public string? ApiKey { get; set; }
		[JsonPropertyName("passphrase")] public string? Passphrase { get; set; }
		[JsonPropertyName("timestamp")] public string? Timestamp { get; set; }
		[JsonPropertyName("sign"     )] public string? Sign { get; set; }
	}
}
