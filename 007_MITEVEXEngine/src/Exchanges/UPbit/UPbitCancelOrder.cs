/*
 * Carries only the uuid of an order, read from or written to JSON.
 */
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.UPbit;

public class UPbitCancelOrder
{
    [JsonPropertyName("uuid")]
    public string Uuid { get; set; }
}
