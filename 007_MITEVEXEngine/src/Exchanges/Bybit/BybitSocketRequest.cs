/*
 * Builds Bybit websocket request payloads: a general request carrying op, req_id and an argument
 * list, and a ping request whose op is fixed to "ping", both serialized through SWSerializer.
 */
using MITEVEX.Engine.Exchanges.Sockets;
using System.Net.WebSockets;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities;
using MITEVEX.Models;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Bybit;

public class BybitSocketRequest : BosSocketRequestBase
{
    /// <summary>
    /// Starts as an empty list, so callers can add arguments without creating the list first.
    /// </summary>
    [JsonPropertyName("args")]
    public List<string> Args {get; set;} = new();

    public BybitSocketRequest(BosSocketRequestType requestType):base(requestType)
    {
        
    }

    [JsonPropertyName("req_id")]
    public string ReqId {get; set;}
    [JsonPropertyName("op")]
    public string Op {get;set;}
        
    /// <summary>
    /// Excluded from serialization so that serializing the object does not include its own JSON
    /// text.
    /// </summary>
    [JsonIgnore]
    public override string Json => SWSerializer.Serialize(this);
}

public class BybitSocketPingRequest : BosSocketRequestBase
{
    public BybitSocketPingRequest() : base(BosSocketRequestType.Ping)
    {
        
    }

    /// <summary>
    /// The private setter keeps op at "ping" for every ping request.
    /// </summary>
    [JsonPropertyName("op")]
    public string Op { get; private set; } = "ping";

    
    [JsonIgnore]
    public override string Json => SWSerializer.Serialize(this);
}
