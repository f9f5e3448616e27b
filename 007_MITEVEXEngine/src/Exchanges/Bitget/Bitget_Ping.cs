/*
 * Keep-alive request whose Json is the bare text "ping", not a serialized object, so nothing is
 * JSON-encoded.
 */
using MITEVEX.Engine.Exchanges.Sockets;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public class Bitget_Ping : BosSocketRequestBase
    {
        public Bitget_Ping(BosSocketRequestType requestType) : base(requestType)
        {
        }

        public override string Json => "ping";
    }
}
