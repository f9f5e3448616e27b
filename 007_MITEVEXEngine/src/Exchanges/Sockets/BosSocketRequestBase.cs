/*
 * Abstract base for outgoing socket requests. Subclasses supply the serialized Json. The base
 * records the request type, creation time and send count, all excluded from JSON.
 */
using System.Text.Json.Serialization;
using MITEVEX.Engine.Time;

namespace MITEVEX.Engine.Exchanges.Sockets;

public abstract class BosSocketRequestBase
{
    [JsonIgnore]
    public abstract string Json { get; }
    [JsonIgnore]
    public BosSocketRequestType RequestType { get; private set; }
    [JsonIgnore]
    public int SendCount { get; private set; }

    [JsonIgnore]
    public DateTime ArrivalTime = SWDateTime.UTCNow;
    
    public BosSocketRequestBase(BosSocketRequestType requestType)
    {
        RequestType = requestType;
    }
    
    /// <summary>
    /// Callers bump this on each send. Subscriptions derive their resubscription count as SendCount
    /// minus one.
    /// </summary>
    public void IncrementSendCount()
    {
        SendCount++;
    }
}
