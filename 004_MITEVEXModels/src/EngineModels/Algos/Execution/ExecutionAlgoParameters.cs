/*
 * Holds the settings every execution algo shares, plus a converter that reads and writes them
 * polymorphically. On write, the converter emits a $type built from the full type name and
 * assembly name, then every readable property of the runtime type. On read, it maps Engine names
 * to Models, loads the named type, and either deserializes a subclass directly or fills the base
 * type property by property.
 */
using MITEVEX.Models.DTO.Private;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels.Algos.Execution;

[JsonConverter(typeof(ExecutionAlgoParametersConverter))]
public class ExecutionAlgoParameters
{
    /// <summary>
    /// Derived from the sign of TotalOrderQuantity: 5 gives Buy, -5 gives Sell, and 0 counts as
    /// Buy.
    /// </summary>
    [Browsable(false)]
    [DisplayName("Buy or Sell")]
    public BuySell BuySell => TotalOrderQuantity >= 0 ? BuySell.Buy : BuySell.Sell;


    /// <summary>
    /// Stored independently of BuySell, which only looks at the quantity sign.
    /// </summary>
    [Browsable(false)]
    [DisplayName("OrderSide: Buy, Sell, OpenLong, CloseLong, OpenShort, CloseShort")]
    public OrderSide OrderSide { get; set; }


    /// <summary>
    /// Hidden from the editor but still serialized, unlike AccountInstrument.
    /// </summary>
    [Browsable(false)]
    public ApiKeyDTO ApiKeyDTO { get; set; }

    /// <summary>
    /// Read leaves this null on both of its paths, so it has to be set again after loading.
    /// </summary>
    [Browsable(false)]
    [JsonIgnore]
    public AccountInstrumentDTO AccountInstrument { get; set; }

    [Browsable(false)]
    public string SymbolSW { get; set; }

    /// <summary>
    /// Signed: a negative value makes BuySell a sell.
    /// </summary>
    [DisplayName("Total Order Quantity")]
    [Description("The total volume to be placed by the algorithm in default quantity of the selected instrument.")]
    public decimal TotalOrderQuantity { get; set; }

    [DisplayName("Minimum Value")]
    [Description("Minimum value in default quantity currency.")]
    public decimal MinValueInDefaultQuantityCurrency { get; set; }

    [DisplayName("Reduce Only")]
    [Description("Whether or not the algorithm should place reduce-only orders for derivative positions.")]
    public bool ReduceOnly { get; set; }


    [Browsable(false)]
    public string Notes { get; set; }

    // Key-value pairs for user interface display purposes
    [Browsable(false)]
    public Dictionary<string, string> ConvenienceDictionaryForUserInterface { get; set; } = [];

}

/// <summary>
/// Attached to the base type by attribute, so it handles values whose declared type is
/// ExecutionAlgoParameters.
/// </summary>
public class ExecutionAlgoParametersConverter : JsonConverter<ExecutionAlgoParameters>
{
    public override ExecutionAlgoParameters Read(
        ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // Buffers the whole object so $type can be found wherever it appears among the properties,
        // not only first.
        using var doc = JsonDocument.ParseValue(ref reader);
        var root = doc.RootElement;

        // Without "$type", or if the name does not load as this type or a subclass, reading
        // fails with JsonException.
        if (root.TryGetProperty("$type", out var typeProp))
        {
            var typeName = typeProp.GetString();
            // Engine namespaces map onto Models. The longer prefix must be replaced first:
            // "MITEVEX.Engine.Algos.Execution.ScaleParams, MITEVEX.Engine" then becomes
            // "MITEVEX.Models.EngineModels.Algos.Execution.ScaleParams, MITEVEX.Models". In the
            // other order it would become "MITEVEX.Models.Algos.Execution.ScaleParams", which
            // does not load.
            var type = Type.GetType(typeName
                .Replace("MITEVEX.Engine.Algos.Execution", "MITEVEX.Models.EngineModels.Algos.Execution")
                .Replace("MITEVEX.Engine", "MITEVEX.Models"));

            // Type.GetType returns null for a name it cannot load, and IsSubclassOf is false for
            // the base type itself, which the next branch handles.
            if (type != null && type.IsSubclassOf(typeof(ExecutionAlgoParameters)))
                return (ExecutionAlgoParameters)JsonSerializer.Deserialize(root.GetRawText(), type, options);

            // The base type itself carries this converter, so its properties are read one by one.
            if (type == typeof(ExecutionAlgoParameters))
            {
                var baseParams = new ExecutionAlgoParameters();
                // Only writable properties without JsonIgnore are copied, matched by exact C#
                // name; members missing from the JSON keep their defaults, such as the empty
                // dictionary.
                foreach (var prop in type.GetProperties())
                    if (prop.CanWrite && !Attribute.IsDefined(prop, typeof(JsonIgnoreAttribute)) && root.TryGetProperty(prop.Name, out var value))
                        prop.SetValue(baseParams, value.Deserialize(prop.PropertyType, options));
                return baseParams;
            }
        }

        throw new JsonException("Type discriminator missing or type could not be loaded.");
    }

    public override void Write(
        Utf8JsonWriter writer, ExecutionAlgoParameters value, JsonSerializerOptions options)
    {
        // Uses the runtime type, so a ScaleParams held as the base still writes its own fields.
        var type = value.GetType();
        writer.WriteStartObject();
        // The namespace-qualified name, a comma and the assembly's simple name give a string that
        // Type.GetType in Read can load.
        writer.WriteString("$type", type.FullName + ", " + type.Assembly.GetName().Name);

        // Manually serialize all public properties of the concrete type
        foreach (var prop in value.GetType().GetProperties())

        {
            // This loop does not check JsonIgnore, so AccountInstrument and computed values such
            // as BuySell are written too, under their C# names.
            if (!prop.CanRead)
                continue;

            var v = prop.GetValue(value);
            writer.WritePropertyName(prop.Name);
            // Passing the declared property type lets a converter for that type apply; null values
            // come out as JSON null.
            JsonSerializer.Serialize(writer, v, prop.PropertyType, options);
        }

        writer.WriteEndObject();
    }
}
