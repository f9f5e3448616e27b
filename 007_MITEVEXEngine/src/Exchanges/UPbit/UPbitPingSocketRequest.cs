/*
 * A socket request whose payload is the fixed text PING, not JSON, and the caller picks its
 * request type.
 */
using System.Text.Json.Serialization;
using MITEVEX.Engine.Exchanges.Sockets;

namespace MITEVEX.Engine.Exchanges.UPbit;

public class UPbitPingSocketRequest : BosSocketRequestBase
{
    public UPbitPingSocketRequest(BosSocketRequestType requestType) : base(requestType)
    {
    }

    public override string Json => "PING";
}
