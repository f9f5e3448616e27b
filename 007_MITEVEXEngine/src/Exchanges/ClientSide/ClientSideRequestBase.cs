/*
 * Socket request objects: one serializes a socket message when constructed and returns that text
 * as Json. The ping request always returns the literal "ping".
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.NewDelhi;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.ClientSide
{
    public class ClientSideRequestBase : BosSocketRequestBase
    {
        private string _json { get; set; }

        public ClientSideRequestBase(BosSocketRequestType requestType, SWSocketMessageBase message) : base(requestType)
        {
            // Serialization happens once here, so later changes to the message object do not
            // change Json.
            _json = SWSerializer.Serialize(message);
        }

        [JsonIgnore]
        public override string Json => _json;
    }

    public class ClientSidePingRequest : BosSocketRequestBase
    {
        public ClientSidePingRequest() : base(BosSocketRequestType.Ping)
        {
        }

        [JsonIgnore]
        public override string Json => "ping";
    }
}
