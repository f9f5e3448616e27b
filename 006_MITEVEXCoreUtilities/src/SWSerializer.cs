using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MITEVEX.Core.Utilities;

/// <summary>
/// Wraps System.Text.Json with converters that also read numbers, decimals and booleans sent as
/// strings. The same converter instances serve both cached option sets and any options passed in.
/// </summary>
public static class SWSerializer
{
    /// <summary>
    /// These are fallback cultures for decimal strings, tried after the invariant culture.
    /// </summary>
    internal static CultureInfo _frCulture = new("fr-FR");
    internal static CultureInfo _deCulture = new("de-DE");

    private static JsonSerializerOptions _standardOptions;
    private static JsonSerializerOptions _ignoreNullOptions;
    private static List<JsonConverter> _swConverters =
        [
            new NullableDecimalConverter(),
            new DecimalJsonConverter(),
            new IntConverter(),
            new NullableIntConverter(),
            new StringConverter(),
            new LongConverter(),
            new NullableLongConverter(),
            new BoolConverter(),
            new NullableBoolConverter(),
            new DateTimeConverter(),
            new NullableDateTimeConverter(),
            new BigIntegerConverter(),
            new ColorConverter(),
        ];

    /// <summary>
    /// Converters go in before first use, since System.Text.Json makes options read-only once they
    /// have been used.
    /// </summary>
    static SWSerializer()
    {
        // Reading here tolerates trailing commas and comments. Public fields are included.
        _standardOptions = new JsonSerializerOptions
        {
            IncludeFields = true,
            AllowTrailingCommas = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
        };
        // Omits null members when writing. Unlike the standard options, it rejects comments and
        // trailing commas on read.
        _ignoreNullOptions = new JsonSerializerOptions
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            IncludeFields = true,
        };

        foreach (var converter in _swConverters)
        {
            _standardOptions.Converters.Add(converter);
            _ignoreNullOptions.Converters.Add(converter);
        }
    }

    /// <summary>
    /// Serializes the propertyValue to the writer.
    /// </summary>
    public static void Serialize(Utf8JsonWriter writer, object? propertyValue, Type propertyType, JsonSerializerOptions? options = null)
    {
        if (options is null)
        {
            JsonSerializer.Serialize(writer, propertyValue, propertyType, _standardOptions);
        }
        else
        {
            // The caller's options are changed in place: the converters are appended to them.
            AddConvertersToPassedThroughOptions(options);
            JsonSerializer.Serialize(writer, propertyValue, propertyType, options);
        }
    }

    /// <summary>
    /// Serializes the TValue to its json string representation.
    /// </summary>
    public static string Serialize<TValue>(TValue value, JsonSerializerOptions? options = null)
    {
        if (options is null)
        {
            return JsonSerializer.Serialize(value, _standardOptions);
        }
        else
        {
            AddConvertersToPassedThroughOptions(options);
            return JsonSerializer.Serialize(value, options);
        }
    }

    /// <summary>
    /// Serializes to a stream.
    /// </summary>
    public static void Serialize<TValue>(Stream utf8Json, TValue value, JsonSerializerOptions? options = null)
    {
        if (options is null)
        {
            JsonSerializer.Serialize(utf8Json, value, _standardOptions);
        }
        else
        {
            AddConvertersToPassedThroughOptions(options);
            JsonSerializer.Serialize(utf8Json, value, options);
        }
    }

    /// <summary>
    /// Serializes the TValue to its json string representation. Ignore if TValue is null.
    /// </summary>
    public static string SerializeIgnoreNull<TValue>(this TValue value, JsonSerializerOptions? options = null)
    {
        if (options is null)
        {
            return JsonSerializer.Serialize(value, _ignoreNullOptions);
        }
        else
        {
            AddConvertersToPassedThroughOptions(options);
            // This also leaves the caller's options omitting nulls for later writes.
            if (options.DefaultIgnoreCondition != JsonIgnoreCondition.WhenWritingNull)
                options.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull;
            return JsonSerializer.Serialize(value, options);
        }
    }

    /// <summary>
    /// Deserializes a json string to an instance of TValue.
    /// </summary>
    public static TValue? Deserialize<TValue>(string json, JsonSerializerOptions? options = null)
    {
        if (options is null)
        {
            return JsonSerializer.Deserialize<TValue>(json, _standardOptions);
        }
        else
        {
            AddConvertersToPassedThroughOptions(options);
            return JsonSerializer.Deserialize<TValue>(json, options);
        }
    }
    /// <summary>
    /// Deserializes a JsonElement to an instance of returnType.
    /// </summary>
    public static object? Deserialize(JsonElement element, Type returnType)
    {
        return JsonSerializer.Deserialize(element, returnType, _standardOptions);
    }

    /// <summary>
    /// Deserializes a json string to an instance of TValue. Ignore null value.
    /// </summary>
    public static TValue? DeserializeIgnoreNull<TValue>(string json, JsonSerializerOptions? options = null)
    {
        if (options is null)
        {
            return JsonSerializer.Deserialize<TValue>(json, _ignoreNullOptions);
        }
        else
        {
            AddConvertersToPassedThroughOptions(options);
            if (options.DefaultIgnoreCondition != JsonIgnoreCondition.WhenWritingNull)
                options.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull;
            return JsonSerializer.Deserialize<TValue>(json, options);
        }
    }

    /// <summary>
    /// Deserializes a json string to an instance of returnType.
    /// </summary>
    public static object? Deserialize([System.Diagnostics.CodeAnalysis.StringSyntax(System.Diagnostics.CodeAnalysis.StringSyntaxAttribute.Json)] string json, Type returnType, JsonSerializerOptions? options = null)
    {
        if (options is null)
        {
            return JsonSerializer.Deserialize(json, returnType, _standardOptions);
        }
        else
        {
            AddConvertersToPassedThroughOptions(options);
            return JsonSerializer.Deserialize(json, returnType, options);
        }
    }

    /// <summary>
    /// Deserializes a json element to an instance of TValue.
    /// </summary>
    public static TValue? Deserialize<TValue>(JsonElement jsonElement, JsonSerializerOptions? options = null)
    {
        if (options is null)
        {
            return JsonSerializer.Deserialize<TValue>(jsonElement, _standardOptions);
        }
        else
        {
            AddConvertersToPassedThroughOptions(options);
            return JsonSerializer.Deserialize<TValue>(jsonElement, options);
        }
    }

    /// <summary>
    /// Extracts the value of a specified key from a JSON element, considering different possible structures.
    /// </summary>
    /// <param name="rootElement">The root JSON element of the response.</param>
    /// <param name="key">The key to search for in the JSON element.</param>
    /// <returns>The value associated with the key, or null if not found.</returns>
    public static string? ExtractValue(JsonElement rootElement, string key)
    {
        // Search order is a "data" object, then the first element of a "data" array, then the
        // root. A data value lacking the key still falls back to the root, and a non-object root
        // gives null. Example: {"data":{"id":"7"},"id":"9"} with key "id" returns "7". GetString
        // throws when the value found is neither a string nor null.
        if (rootElement.ValueKind is JsonValueKind.Object)
        {
            // If the "data" property contains an array, extract the first element and search for the key within it.
            if (rootElement.TryGetProperty("data", out JsonElement dataElement))
            {
                if (dataElement.ValueKind is JsonValueKind.Object)
                {
                    // If the "data" property contains an object, search for the key directly.
                    if (dataElement.TryGetProperty(key, out JsonElement valueElement))
                        return valueElement.GetString();
                }
                else if (dataElement.ValueKind is JsonValueKind.Array)
                {
                    // An empty array yields a default element of kind Undefined, so the root is
                    // searched next.
                    JsonElement firstElement = dataElement.EnumerateArray().FirstOrDefault();
                    if (firstElement.ValueKind is JsonValueKind.Object &&
                        firstElement.TryGetProperty(key, out JsonElement valueElement))
                    {
                        return valueElement.GetString();
                    }
                }
            }

            // If the key is not found in the "data" property, search for it in the root element.
            if (rootElement.TryGetProperty(key, out JsonElement rootValueElement))
                return rootValueElement.GetString();
        }

        return null;
    }

    /// <summary>
    /// Appends the shared instances to whatever converters the options already hold.
    /// </summary>
    private static void AddConvertersToPassedThroughOptions(JsonSerializerOptions options)
    {
        foreach (var converter in _swConverters)
            if (!options.Converters.Contains(converter))
                options.Converters.Add(converter);
    }
}
