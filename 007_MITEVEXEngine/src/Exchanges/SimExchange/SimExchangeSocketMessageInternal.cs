using System.Text.Json.Serialization;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.Sockets;

namespace MITEVEX.Engine.Exchanges.SimExchange;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum SimExchangeEventType
{
    connect,
    authenticated,
    subscribe,
    unsubscribe,
    update
}

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum SimExchangeSocketTopicInternal
{
    book,
    bbo,
    trades,
    price,
    candles,
    orders,
    fills
}

/// <summary>
/// A message on the simulator's sockets, both ways.
/// </summary>
public class SimExchangeSocketMessageInternal : BosSocketRequestBase
{
    public SimExchangeEventType Event { get; set; }
    public string UserId { get; set; }
    public SimExchangeSocketTopicInternal? Topic { get; set; }

    [JsonIgnore]
    public override string Json => SWSerializer.SerializeIgnoreNull(this);

    public SimExchangeSocketMessageInternal() : base(BosSocketRequestType.Subscribe)
    {
    }

    public SimExchangeSocketMessageInternal(BosSocketRequestType requestType) : base(requestType)
    {
    }
}
