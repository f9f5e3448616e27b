/*
 * Lets System.Text.Json serialize SWPlaceOrder polymorphically: Write adds a "$type" discriminator
 * that names the runtime type and its assembly, and Read uses it to pick the concrete subclass to
 * deserialize into.
 */
using System;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels
{
    public class SWPlaceOrderJsonConverter : JsonConverter<SWPlaceOrder>
    {
        public override SWPlaceOrder Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
        {
            using var doc = JsonDocument.ParseValue(ref reader);
            var root = doc.RootElement;
            if (root.TryGetProperty("$type", out JsonElement typeElement))
            {
                // The longer prefix is rewritten first; in the other order,
                // "MITEVEX.Engine.Exchanges.X" would become "MITEVEX.Models.Exchanges.X" instead
                // of "MITEVEX.Models.EngineModels.X".
                var typeName = typeElement.GetString().Replace("MITEVEX.Engine.Exchanges", "MITEVEX.Models.EngineModels").Replace("MITEVEX.Engine", "MITEVEX.Models");
                var actualType = Type.GetType(typeName);
                // A type that fails to load, or one outside the SWPlaceOrder hierarchy, falls
                // through to the exception below.
                if (actualType != null && typeof(SWPlaceOrder).IsAssignableFrom(actualType))
                {
                    return (SWPlaceOrder)JsonSerializer.Deserialize(
                        root.GetRawText(), actualType, options);
                }
            }
            throw new JsonException("Type discriminator missing or type could not be loaded.");
        }


        public override void Write(
            Utf8JsonWriter writer,
            SWPlaceOrder value,
            JsonSerializerOptions options)
        {
            Type type = value.GetType();
            writer.WriteStartObject();
            // The form "Full.Type.Name, AssemblyName" is what Type.GetType resolves in Read.
            writer.WriteString("$type", type.FullName + ", " + type.Assembly.GetName().Name);
            foreach (var property in value.GetType().GetProperties())
            {
                if (property.CanRead)
                {
                    var propertyValue = property.GetValue(value);
                    writer.WritePropertyName(property.Name);
                    // Names are written as declared, without any naming policy, and computed
                    // getter-only properties such as BuySell are written too.
                    JsonSerializer.Serialize(writer, propertyValue, property.PropertyType, options);
                }
            }
            writer.WriteEndObject();
        }
    }
}
