/*
 * Converts execution-algo feedback to and from JSON by reflecting over public instance properties.
 * Write walks the value's runtime type, so subtype properties are written even when the declared
 * type is the base. Read builds exactly the requested type and fills it key by key. Both sides use
 * the exact property name as the key and ignore naming policies and JsonPropertyName.
 */
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.DTO.Algo.Execution
{
    public class ExecutionAlgoFeedbackConverter : global::System.Text.Json.Serialization.JsonConverter<ExecutionAlgoFeedbackDTO>
    {

        public override ExecutionAlgoFeedbackDTO Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Parsing the whole value moves the reader past it, which a converter must do before
            // returning.
            var jsonElement = JsonDocument.ParseValue(ref reader).RootElement;

            // This needs a parameterless constructor, and no key in the JSON selects a subtype.
            var result = Activator.CreateInstance(typeToConvert) as ExecutionAlgoFeedbackDTO;
            if (result == null)
                throw new InvalidOperationException("Unable to create instance of type.");

            var properties = typeToConvert.GetProperties(BindingFlags.Public | BindingFlags.Instance);

            foreach (var prop in properties)
            {
                // The match is case-sensitive, absent keys leave default values, and unmatched
                // keys are dropped.
                if (jsonElement.TryGetProperty(prop.Name, out var propValueElement))
                {
                    var propType = prop.PropertyType;

                    var setter = prop.SetMethod;
                    // CanWrite is true whenever a setter exists, so private and init setters are
                    // filled too.
                    if (setter != null && (setter.IsPublic || prop.CanWrite))
                    {
                        var deserializedValue = JsonSerializer.Deserialize(propValueElement.GetRawText(), propType, options);
                        prop.SetValue(result, deserializedValue);
                    }
                }
            }

            return result;
        }

        public override void Write(Utf8JsonWriter writer, ExecutionAlgoFeedbackDTO value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();

            var properties = value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);

            foreach (var prop in properties)
            {
                if (prop.CanRead)
                {
                    var propValue = prop.GetValue(value);
                    writer.WritePropertyName(prop.Name);
                    JsonSerializer.Serialize(writer, propValue, prop.PropertyType, options);
                }
            }

            writer.WriteEndObject();
        }
    }
}
