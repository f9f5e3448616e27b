/*
 * Sends the plain-text keepalive: Json returns the bare string ping, not a serialized object.
 */
using Org.BouncyCastle.Asn1.Ocsp;
using MITEVEX.Engine.Exchanges.Sockets;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.OKX
{
	public class OKX_Ping : BosSocketRequestBase
	{
		public OKX_Ping( BosSocketRequestType requestType ) : base( requestType ) { }
		public override string? Json { get { return "ping"; } }
	}
}
