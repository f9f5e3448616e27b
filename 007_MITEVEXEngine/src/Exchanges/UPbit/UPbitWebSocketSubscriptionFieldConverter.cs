/*
 * Reads a subscription element into a ticket or a subscription item by checking which keys it has,
 * and writes any element through its runtime type.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.UPbit;

public class UPbitWebSocketSubscriptionFieldConverter : JsonConverter<IUPbitWebSocketSubscriptionField>
{
    public override IUPbitWebSocketSubscriptionField Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        using var doc = JsonDocument.ParseValue(ref reader);
        var root = doc.RootElement;

        // The type key is checked before ticket. Type ticker, trade or orderbook becomes
        // UPbitWebSocketSubscriptionItem, and any other value throws NotSupportedException.
        if (root.TryGetProperty("type", out var typeProp))
        {
            var type = typeProp.GetString();
            return type switch
            {
                "ticker" or "trade" or "orderbook" => JsonSerializer.Deserialize<UPbitWebSocketSubscriptionItem>(root.GetRawText(), options),
                _ => throw new NotSupportedException($"Type '{type}' is not supported.")
            };
        }

        if (root.TryGetProperty("ticket", out var ticketProp))
        {
            return JsonSerializer.Deserialize<UPbitWebSocketSubscriptionTicket>(root.GetRawText(), options);
        }

        // An object with neither key throws JsonException.
        throw new JsonException("Unknown object type");
    }

    public override void Write(Utf8JsonWriter writer, IUPbitWebSocketSubscriptionField value, JsonSerializerOptions options)
    {
        // Passing value.GetType() writes the object's own properties rather than only the
        // interface's.
        JsonSerializer.Serialize(writer, value, value.GetType(), options);
    }
}
