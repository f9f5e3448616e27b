/*
 * Reads a JSON array whose entries are plain strings or objects with an "error" key into a list of
 * StatusItem, and writes such a list back in the same shape. Strings go to Value and error objects
 * go to Error.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Collections.Generic;

namespace MITEVEX.Engine.Exchanges.HyperLiquid
{
    public class StatusesConverter : JsonConverter<List<StatusItem>>
    {
        public override List<StatusItem> Read(ref Utf8JsonReader reader, System.Type typeToConvert, JsonSerializerOptions options)
        {
            var list = new List<StatusItem>();
            // Any token other than an array start returns an empty list.
            if (reader.TokenType == JsonTokenType.StartArray)
            {
                while (reader.Read())
                {
                    if (reader.TokenType == JsonTokenType.EndArray)
                        break;
                    if (reader.TokenType == JsonTokenType.String)
                    {
                        list.Add(new StatusItem { Value = reader.GetString() });
                    }
                    else if (reader.TokenType == JsonTokenType.StartObject)
                    {
                        // Deserializing the object reads through its closing brace, so the loop's
                        // next Read lands on the following entry. Objects with no "error" key add
                        // nothing.
                        var obj = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(ref reader, options);
                        if (obj != null && obj.TryGetValue("error", out var error))
                        {
                            list.Add(new StatusItem { Error = error.ToString() });
                        }
                    }
                }
            }
            return list;
        }
        public override void Write(Utf8JsonWriter writer, List<StatusItem> value, JsonSerializerOptions options)
        {
            writer.WriteStartArray();
            foreach (var item in value)
            {
                // Value wins when both are set. An item with both empty is not written, so a round
                // trip can shorten the list.
                if (!string.IsNullOrEmpty(item.Value))
                {
                    writer.WriteStringValue(item.Value);
                }
                else if (!string.IsNullOrEmpty(item.Error))
                {
                    writer.WriteStartObject();
                    writer.WriteString("error", item.Error);
                    writer.WriteEndObject();
                }
            }
            writer.WriteEndArray();
        }
    }
}
