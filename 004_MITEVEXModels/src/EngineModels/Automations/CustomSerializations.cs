/*
 * System.Text.Json converters that restore concrete automation types from JSON written against an
 * interface or base class. Each Read buffers the whole current value into a JsonDocument and picks
 * a concrete type from a discriminator. That is either an assembly-qualified "$type" string or an
 * integer ConditionType, ActionType or NotificationType property. It then deserializes the
 * buffered raw text a second time as that type, with the same options. The non-generic Write
 * methods add no discriminator, so a round trip depends on the concrete types serializing their
 * own type-code property. GenericModelConverter instead writes "$type" itself and walks public
 * properties by reflection.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using MITEVEX.Models.EngineModels.Automations.Actions.CreationParameters;
using MITEVEX.Models.EngineModels.Automations.Conditions.CreationParameters;
using MITEVEX.Models.EngineModels.Automations.Notifications.CreationParameters;
using MITEVEX.Models.EngineModels.Automations.Actions;
using MITEVEX.Models.EngineModels.Automations.Notifications;

namespace MITEVEX.Models.EngineModels.Automations;

/// <summary>
/// Round-trips any T by writing the runtime type name into "$type" and reading it back; Read
/// accepts only JSON whose "$type" names T or a subtype.
/// </summary>
public class GenericModelConverter<T> : JsonConverter<T>
    {
        public override T? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // ParseValue reads the entire value and leaves the reader after it, which a
            // converter's Read must do before returning.
            using var doc = JsonDocument.ParseValue(ref reader);
            var root = doc.RootElement;

            if (root.TryGetProperty("$type", out var typeProp))
            {
                var typeName = typeProp.GetString();
                // Expects the "Namespace.Type, AssemblyName" form that Write produces;
                // Type.GetType returns null when the name cannot be resolved, which ends in the
                // exception below.
                var type = Type.GetType(typeName!);
                if (type != null && typeof(T).IsAssignableFrom(type))
                {
                    // The raw text still contains "$type"; it is passed along to the concrete
                    // type's own deserialization with the rest of the properties.
                    return (T?)JsonSerializer.Deserialize(root.GetRawText(), type, options);
                }
            }

            // Reached when "$type" is absent, cannot be resolved to a type, or names a type not
            // assignable to T.
            throw new JsonException("Type discriminator missing or type could not be loaded.");
        }

        public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
        {
            var type = value!.GetType();

            writer.WriteStartObject();
            // Example: a class Models.Foo in assembly Models is written as "Models.Foo, Models",
            // the string Read later hands to Type.GetType.
            writer.WriteString("$type", type.FullName + ", " + type.Assembly.GetName().Name);

            // Public instance properties, inherited ones included, are written under their C#
            // names, so naming policies and property-name attributes are not applied to these
            // names.
            foreach (var prop in value.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
            {
                if (!prop.CanRead) continue;

                var propValue = prop.GetValue(value);
                writer.WritePropertyName(prop.Name);
                // Each value is serialized as its declared property type, so any converter
                // registered in the options for that type takes over.
                JsonSerializer.Serialize(writer, propValue, prop.PropertyType, options);
            }

            writer.WriteEndObject();
        }
    }

/// <summary>
/// Codes 0 to 3 map to last-price, BBO-price, time and sweep-price parameters; for example
/// {"ConditionType":2,...} becomes TimeConditionParameters.
/// </summary>
public class ConditionParametersConverter : JsonConverter<IConditionParameters>
{
    public override IConditionParameters? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        using (var jsonDoc = JsonDocument.ParseValue(ref reader))
        {
            var root = jsonDoc.RootElement;
            // GetProperty throws KeyNotFoundException when the property is missing, and GetInt32
            // throws when it is not a JSON number, so a name-valued type code is rejected here.
            var typeProperty = root.GetProperty("ConditionType"); // Discriminator

            return typeProperty.GetInt32() switch
            {
                0 => JsonSerializer.Deserialize<LastPriceConditionParameters>(root.GetRawText(), options),
                1 => JsonSerializer.Deserialize<BBOPriceConditionParameters>(root.GetRawText(), options),
                2 => JsonSerializer.Deserialize<TimeConditionParameters>(root.GetRawText(), options),
                3 => JsonSerializer.Deserialize<SweepPriceConditionParameters>(root.GetRawText(), options),
                _ => throw new JsonException("Unknown action model type"),
            };
        }
    }

    /// <summary>
    /// Read can only load this output if the concrete type serializes ConditionType itself, as a
    /// number.
    /// </summary>
    public override void Write(Utf8JsonWriter writer, IConditionParameters value, JsonSerializerOptions options)
    {
        // here, we just serialize it as it would've been serialized, since we would otherwise run into infinite recursion.
        JsonSerializer.Serialize(writer, value, value.GetType(), options);
    }
}


/// <summary>
/// Uses the same ActionType codes as ActionModelConverter: 0 for start-algo parameters and 1 for
/// place-order parameters; other numbers throw.
/// </summary>
public class ActionParametersConverter : JsonConverter<IActionParameters>
{
    public override IActionParameters? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        using (var jsonDoc = JsonDocument.ParseValue(ref reader))
        {
            var root = jsonDoc.RootElement;
            var typeProperty = root.GetProperty("ActionType"); // Discriminator

            return typeProperty.GetInt32() switch
            {
                0 => JsonSerializer.Deserialize<StartAlgoActionParameters>(root.GetRawText(), options),
                1 => JsonSerializer.Deserialize<PlaceOrderActionParameters>(root.GetRawText(), options),
                _ => throw new JsonException("Unknown action model type"),
            };
        }
    }

    public override void Write(Utf8JsonWriter writer, IActionParameters value, JsonSerializerOptions options)
    {
        // here, we just serialize it as it would've been serialized, since we would otherwise run into infinite recursion.
        JsonSerializer.Serialize(writer, value, value.GetType(), options);
    }
}

/// <summary>
/// Type codes are 0 Telegram, 1 Webhook and 2 Toast; a missing or non-numeric NotificationType
/// fails before the switch.
/// </summary>
public class NotificationParametersConverter : JsonConverter<INotificationParameters>
{
    public override INotificationParameters? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        using (var jsonDoc = JsonDocument.ParseValue(ref reader))
        {
            var root = jsonDoc.RootElement;
            var typeProperty = root.GetProperty("NotificationType"); // Discriminator

            return typeProperty.GetInt32() switch
            {
                0 => JsonSerializer.Deserialize<TelegramNotificationParameters>(root.GetRawText(), options),
                1 => JsonSerializer.Deserialize<WebhookNotificationParameters>(root.GetRawText(), options),
                2 => JsonSerializer.Deserialize<ToastNotificationParameters>(root.GetRawText(), options),
                _ => throw new JsonException("Unknown action model type"),
            };
        }
    }

    public override void Write(Utf8JsonWriter writer, INotificationParameters value, JsonSerializerOptions options)
    {
        // here, we just serialize it as it would've been serialized, since we would otherwise run into infinite recursion.
        JsonSerializer.Serialize(writer, value, value.GetType(), options);
    }
}


/// <summary>
/// Same ActionType codes as the parameters converter, but this one produces full action models
/// rather than their parameters.
/// </summary>
public class ActionModelConverter : JsonConverter<ActionModelBase>
{
    public override ActionModelBase? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        using (var jsonDoc = JsonDocument.ParseValue(ref reader))
        {
            var root = jsonDoc.RootElement;
            var typeProperty = root.GetProperty("ActionType"); // Discriminator

            return typeProperty.GetInt32() switch
            {
                0 => JsonSerializer.Deserialize<StartAlgoActionModel>(root.GetRawText(), options),
                1 => JsonSerializer.Deserialize<PlaceOrderActionModel>(root.GetRawText(), options),
                _ => throw new JsonException("Unknown action model type"),
            };
        }
    }

    public override void Write(Utf8JsonWriter writer, ActionModelBase value, JsonSerializerOptions options)
    {
        // here, we just serialize it as it would've been serialized, since we would otherwise run into infinite recursion.
        JsonSerializer.Serialize(writer, value, value.GetType(), options);
    }
}

/// <summary>
/// Unlike the other converters here, this one accepts the discriminator either as an enum name or
/// as a number.
/// </summary>
public class NotificationModelConverter : JsonConverter<NotificationModelBase>
{
    public override NotificationModelBase? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        var discriminator = nameof(NotificationModelBase.NotificationType);
        
        // Checked before buffering so that arrays, nulls and scalars are rejected with a clear
        // message rather than failing on the property lookup.
        if (reader.TokenType != JsonTokenType.StartObject)
            throw new JsonException("Expected StartObject token");

        using var jsonDoc = JsonDocument.ParseValue(ref reader);
        var root = jsonDoc.RootElement;

        if (!root.TryGetProperty(discriminator, out var typeProperty))
            throw new JsonException($"Missing {discriminator} property");

        // Handle different possible formats of the discriminator
        var typeValue = typeProperty.ValueKind switch
        {
            JsonValueKind.String => Enum.Parse<NotificationType>(typeProperty.GetString()!, true),
            JsonValueKind.Number => (NotificationType)typeProperty.GetInt32(),
            _ => throw new JsonException($"Invalid {discriminator} format")
        };

        // Example: "webhook" parses case-insensitively to Webhook, and a number is cast to the
        // member with that value. A number with no matching case reaches the default throw. An
        // unrecognized name makes Enum.Parse throw ArgumentException, not JsonException.
        return typeValue switch
        {
            NotificationType.Telegram => JsonSerializer.Deserialize<TelegramNotificationModel>(root.GetRawText(), options),
            NotificationType.Webhook => JsonSerializer.Deserialize<WebhookNotificationModel>(root.GetRawText(), options),
            NotificationType.Toast => JsonSerializer.Deserialize<ToastNotificationModel>(root.GetRawText(), options),
            _ => throw new JsonException($"Unknown {discriminator}")
        };
    }
    
    public override void Write(Utf8JsonWriter writer, NotificationModelBase value, JsonSerializerOptions options)
    {
        // here, we just serialize it as it would've been serialized, since we would otherwise run into infinite recursion.
        JsonSerializer.Serialize(writer, value, value.GetType(), options);
    }
}
