/*
 * Defines the persisted shape of an automation: an ID, a current revision holding conditions,
 * actions and notifications, past revisions, and a record of when actions ran. The getters on
 * AutomationModel read through to CurrentRevision, so replacing that revision changes what they
 * return. Conditions, actions and notifications are abstract bases, each with a JSON converter
 * that records which concrete subclass was written and rebuilds that subclass on read. Conditions
 * use an assembly-qualified "$type" name. Actions and notifications use their own type property.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Actions;
using MITEVEX.Models.EngineModels.Automations.Conditions;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Automations.Old;

public abstract class IdentifiableAutomationModel
{
    /// <summary>
    /// A fresh Guid is assigned at construction; JsonInclude lets the deserializer reach the
    /// internal setter, so a loaded object keeps its stored ID instead of the new one.
    /// </summary>
    [JsonInclude]
    [JsonPropertyName("ID")]
    public Guid ID { get; internal set; } = Guid.NewGuid();
}

public class AutomationModelRevision
{
    [JsonPropertyName("ExpireyDateUtc")] public DateTime? ExpireyDateUtc { get; set; }
    [JsonPropertyName("Repetition")] public AutomationRepetition Repetition { get; set; }

    /// <summary>
    /// JsonInclude lets the deserializer set these lists through their private setters; in code the
    /// lists can only be changed in place, not replaced.
    /// </summary>
    [JsonInclude]
    [JsonPropertyName("ConditionModels")]
    public List<ConditionModel> ConditionModels { get; private set; } = new List<ConditionModel>();

    [JsonInclude]
    [JsonPropertyName("ActionsModels")]
    public List<ActionModel> ActionsModels { get; private set; } = new List<ActionModel>();

    [JsonInclude]
    [JsonPropertyName("NotificationModels")]
    public List<NotificationModel> NotificationModels { get; private set; } = new List<NotificationModel>();

    [JsonPropertyName("Description")] public string Description { get; set; } = "";
}

public class AutomationModel : IdentifiableAutomationModel
{
    /// <summary>
    /// The parameter name matches CurrentRevision, so System.Text.Json binds the stored revision
    /// through this constructor.
    /// </summary>
    [JsonConstructor]
    public AutomationModel(AutomationModelRevision currentRevision) { CurrentRevision = currentRevision; }

    /// <summary>
    /// Not serialized, so after loading from JSON this dictionary is always empty.
    /// </summary>
    [JsonIgnore] public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>();
    public string Name { get; set; } = "";

    public Dictionary<DateTime, AutomationModelRevision> HistoricalRevisions { get; init; } = new Dictionary<DateTime, AutomationModelRevision>();


    [JsonInclude]
    [JsonPropertyName("CurrentRevision")]
    public AutomationModelRevision CurrentRevision { get; internal set; }

    public bool Enabled { get; set; } = true;

    /// <summary>
    /// Records each action run by time and run type; the derived properties below are computed from
    /// it on every access.
    /// </summary>
    public SWConcDictionary<DateTime, AutomationActionRunType> ActionsExecutionTimes_Utc { get; init; } = new SWConcDictionary<DateTime, AutomationActionRunType>();
    /// <summary>
    /// Latest run of any type, or null when nothing has run. With runs {10:00 Automatic, 11:00
    /// Manual} this gives 11:00.
    /// </summary>
    public DateTime? LastExecutionUtc => ActionsExecutionTimes_Utc.Count != 0 ? ActionsExecutionTimes_Utc.Keys.Max() : null;
    /// <summary>
    /// Same idea limited to Automatic runs; for the example above it gives 10:00, and null when no
    /// Automatic run exists.
    /// </summary>
    public DateTime? LastAutomaticExecutionUtc => ActionsExecutionTimes_Utc.Where(x => x.Value == AutomationActionRunType.Automatic).Count() == 0 ? (DateTime?)null : ActionsExecutionTimes_Utc.Where(x => x.Value == AutomationActionRunType.Automatic).Max(x => x.Key);

    public DateTime? FirstStartTimeUtc { get; set; }

    /// <summary>
    /// Becomes true once any run is recorded as ManualToForceCompletion, and stays true until that
    /// entry is removed.
    /// </summary>
    public bool ForcedCompletion => ActionsExecutionTimes_Utc.Values.Contains(AutomationActionRunType.ManualToForceCompletion);
    public DateTime LastFileWrite_UTC { get; set; }
    /// <summary>
    /// This attribute applies to ConditionModels, the first property after the region marker, so
    /// none of these revision pass-throughs are written to JSON twice.
    /// </summary>
    [JsonIgnore]

    #region HistoricalRevisionClones
    public List<ConditionModel> ConditionModels => CurrentRevision.ConditionModels;

    [JsonIgnore]
    public List<ActionModel> ActionsModels => CurrentRevision.ActionsModels;

    [JsonIgnore]
    public List<NotificationModel> NotificationModels => CurrentRevision.NotificationModels;

    [JsonIgnore]
    public DateTime? ExpireyDateUtc => CurrentRevision.ExpireyDateUtc;

    [JsonIgnore]
    public AutomationRepetition Repetition => CurrentRevision.Repetition;

    [JsonIgnore]
    public string Description => CurrentRevision.Description;

    #endregion
}

/// <summary>
/// The converter writes and reads a "$type" name so that a list typed as ConditionModel round-trips
/// to its concrete subclasses.
/// </summary>
[TypeConverter(typeof(SerializableExpandableObjectConverter))]
[JsonConverter(typeof(ConditionModelConverter))]
public abstract class ConditionModel : IdentifiableAutomationModel
{
    public DateTime? LastConditionMetTimeUtc { get; set; }
    /// <summary>
    /// Snapshots are stored in a concurrent queue, so they stay in insertion order and can be added
    /// while other code reads them.
    /// </summary>
    public ConcurrentQueue<ConditionStateSnapshot> ConditionStateSnapshots { get; init; } = new ConcurrentQueue<ConditionStateSnapshot>();
    public string? Name { get; set; }
    public abstract ConditionModelType ConditionModelType { get; }
}

public class ConditionStateSnapshot
{
    /// <summary>
    /// Stamped with the current UTC time when a snapshot is created in code; a deserialized
    /// snapshot keeps its stored time.
    /// </summary>
    public DateTime SnapshotTimeStamp_UTC { get; init; } = SWDateTime.UTCNow;
    public object? LastValue { get; init; }
    public decimal? DistanceToConditionMet { get; init; }
}

public abstract class PriceOverTimeBasedConditionModelBase : ConditionModel
{
    /// <summary>
    /// Nullable, so a condition can leave this unset.
    /// </summary>
    public int? SecondsToRemainWithinRange { get; init; }
    public PriceBasedConditionOperators PriceBasedConditionOperator { get; set; }
    public decimal TargetPrice { get; set; }
    public SWInstrumentDTO Instrument { get; init; }
    public ExchangeSite Site { get; init; }
}

public class LastPriceBasedConditionModel : PriceOverTimeBasedConditionModelBase
{ public override ConditionModelType ConditionModelType => ConditionModelType.PriceBasedConditionModel; }

public class BBOBasedConditionModel : PriceOverTimeBasedConditionModelBase
{
    public BBOSide BBOSide { get; set; }

    public override ConditionModelType ConditionModelType => ConditionModelType.BBOBasedConditionModel;
}

public class TimeBasedConditionModel : ConditionModel
{
    public DateTime ConditionTimeUtc { get; set; }
    public override ConditionModelType ConditionModelType => ConditionModelType.TimeBasedConditionModel;
}

public class SweepPriceConditionModel : PriceOverTimeBasedConditionModelBase
{
    public BuySell Side { get; set; }
    public decimal Quantity { get; set; }
    public override ConditionModelType ConditionModelType => ConditionModelType.SweepPriceConditionModel;
}

#region ActionModels

/// <summary>
/// Actions are resolved on read from the integer ActionModelType property, which is written because
/// it is a public getter.
/// </summary>
[TypeConverter(typeof(SerializableExpandableObjectConverter))]
[JsonConverter(typeof(ActionModelConverter))]
public abstract class ActionModel : IdentifiableAutomationModel
{
    [JsonIgnore]
    public abstract List<RunActionResult> ActionResults { get; }

    [JsonIgnore]
    public DateTime? LastActionExecutionTimes_Utc => ActionResults.Count is 0 ? null : ActionResults.Max(x => x.ResultCreated);

    public abstract ActionModelType ActionModelType { get; }
    internal abstract void ResetActionHistory();
}

public class StartAlgoActionModel : ActionModel
{
    /// <summary>
    /// Results are keyed by Guid; JsonInclude lets the private setter be used when loading.
    /// </summary>
    [JsonInclude]
    public SWConcDictionary<Guid, RunActionResult<AlgoCreationFeedback, AlgorithmState>> StartAlgoActionResults { get; private set; } = new SWConcDictionary<Guid, RunActionResult<AlgoCreationFeedback, AlgorithmState>>();


    public ExecutionAlgoParameters AlgoParameters { get; set; }
    public ExecutionAlgoName ExecutionAlgoName { get; set; }
    public ApiKeyDTO Account { get; set; }
    public string SymbolSW { get; set; }

    /// <summary>
    /// Returns a new list copied from the dictionary values, so adding to it does not change the
    /// stored results.
    /// </summary>
    [JsonIgnore] public override List<RunActionResult> ActionResults => StartAlgoActionResults.Values.Cast<RunActionResult>().ToList();
    public override ActionModelType ActionModelType => ActionModelType.StartAlgo;

    /// <summary>
    /// Clears the stored dictionary itself, which empties both ActionResults and
    /// LastActionExecutionTimes_Utc.
    /// </summary>
    internal override void ResetActionHistory() { StartAlgoActionResults.Clear(); }
}

public class PlaceOrderActionModel : ActionModel
{
    [JsonInclude]
    public List<RunActionResult<SWPlaceOrderFeedback, TradeState>> PlaceOrderActionResults { get; private set; } = new List<RunActionResult<SWPlaceOrderFeedback, TradeState>>();

    /// <summary>
    /// A copied list as well; appending to it does not touch PlaceOrderActionResults.
    /// </summary>
    [JsonIgnore] public override List<RunActionResult> ActionResults => PlaceOrderActionResults.Cast<RunActionResult>().ToList();

    [JsonPropertyName("PlaceOrder")]
    [JsonInclude]
    public SWPlaceOrder PlaceOrder { get; set; }

    public ApiKeyDTO Account { get; set; }
    public string SymbolSW { get; set; }
    public override ActionModelType ActionModelType => ActionModelType.PlaceOrder;

    internal override void ResetActionHistory() { PlaceOrderActionResults.Clear(); }
}

#endregion

#region NotificationModels

/// <summary>
/// Read accepts the type property either as an enum name or as a number.
/// </summary>
[JsonConverter(typeof(NotificationModelConverter))]
public abstract class NotificationModel : IdentifiableAutomationModel
{
    public DateTime? LastNotificationSendTimetUtc { get; set; }
    public abstract NotificationModelType NotificationModelType { get; }
}

public class TelegramNotificationModel : NotificationModel
{
    public string Message { get; set; } = "";
    public long? ChatId { get; set; }
    public override NotificationModelType NotificationModelType => NotificationModelType.Telegram;
}

public class WebhookNotificationModel : NotificationModel
{
    public string FullURL { get; set; } = "";
    public string Body { get; set; } = "";
    public override NotificationModelType NotificationModelType => NotificationModelType.WebhookNotificationModel;
}

public class ToastNotificationModel : NotificationModel
{
    public string ToastMessage { get; set; } = "";
    public override NotificationModelType NotificationModelType => NotificationModelType.ToastNotificationModel;
}

#endregion

#region JSON Conversion

#region Condition Conversion

public class ConditionModelConverter : JsonConverter<ConditionModel>
{
    /// <summary>
    /// Buffers the whole object into a JsonDocument so the discriminator can be read before
    /// choosing the target type.
    /// </summary>
    public override ConditionModel? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        using JsonDocument doc = JsonDocument.ParseValue(ref reader);
        JsonElement root = doc.RootElement;

        if (root.TryGetProperty("$type", out JsonElement typeProperty))
        {
            var typeName = typeProperty.GetString();
            // The stored value is "FullName, AssemblyName", which Type.GetType can resolve as long
            // as that assembly can be loaded.
            Type type = Type.GetType(typeName);

            // The assignability check limits the result to ConditionModel subclasses; an unknown
            // or unrelated type falls through to the exception below.
            if (type != null && typeof(ConditionModel).IsAssignableFrom(type))
            {
                // Deserialize to the concrete type
                return (ConditionModel)JsonSerializer.Deserialize(root.GetRawText(), type, options);
            }
        }

        // Also reached when "$type" is absent.
        throw new JsonException("Type discriminator missing or type could not be loaded.");
    }

    /// <summary>
    /// Writes the object by hand so the discriminator can come first, followed by every public
    /// readable instance property.
    /// </summary>
    public override void Write(Utf8JsonWriter writer, ConditionModel value, JsonSerializerOptions options)
    {
        Type type = value.GetType();
        writer.WriteStartObject();

        // Include the type discriminator as a fully qualified name
        writer.WriteString("$type", type.FullName + ", " + type.Assembly.GetName().Name);

        // Manually serialize properties
        foreach (PropertyInfo prop in value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            if (prop.CanRead)
            {
                object propValue = prop.GetValue(value);
                writer.WritePropertyName(prop.Name);
                // Each value is serialized by its declared property type, not its runtime type.
                // ConditionModelType is written too even though it has no setter to read it back.
                JsonSerializer.Serialize(writer, propValue, prop.PropertyType, options);
            }
        }

        writer.WriteEndObject();
    }
}

#endregion Condition Conversion

#region ActionModel Conversion

public class ActionModelConverter : JsonConverter<ActionModel>
{
    /// <summary>
    /// GetProperty throws if ActionModelType is missing, and GetInt32 throws if it is not a JSON
    /// number, so only numeric discriminators are accepted.
    /// </summary>
    public override ActionModel Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        using JsonDocument doc = JsonDocument.ParseValue(ref reader);
        int typeValue = doc.RootElement.GetProperty("ActionModelType").GetInt32();

        // Integer 0 gives StartAlgoActionModel and 1 gives PlaceOrderActionModel. Any other number
        // throws.
        return typeValue switch
        {
            0 => JsonSerializer.Deserialize<StartAlgoActionModel>(doc.RootElement.GetRawText(), options),
            1 => JsonSerializer.Deserialize<PlaceOrderActionModel>(doc.RootElement.GetRawText(), options),
            _ => throw new JsonException("Unknown action model type")
        };
    }

    /// <summary>
    /// Serializes using the runtime type, so every property of the concrete action is written,
    /// including ActionModelType.
    /// </summary>
    public override void Write(Utf8JsonWriter writer, ActionModel value, JsonSerializerOptions options) { JsonSerializer.Serialize(writer, value, value.GetType(), options); }
}

#endregion ActionModel Conversion

#region NotificationModel Conversion

public class NotificationModelConverter : JsonConverter<NotificationModel>
{
    public override NotificationModel Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // Rejects anything but an object, such as null or an array, before any parsing.
        if (reader.TokenType != JsonTokenType.StartObject) throw new JsonException("Expected StartObject token");

        using JsonDocument doc = JsonDocument.ParseValue(ref reader);
        JsonElement root = doc.RootElement;

        if (!root.TryGetProperty("NotificationModelType", out JsonElement typeElement))
            throw new JsonException("Missing NotificationModelType property");

        // A string is matched to an enum name case-insensitively; for example "telegram" resolves
        // to Telegram. An unknown name makes Enum.Parse throw before the switch below runs.
        var typeValue = typeElement.ValueKind switch
        {
            JsonValueKind.String => (int)Enum.Parse(typeof(NotificationModelType), typeElement.GetString()!, true),
            JsonValueKind.Number => typeElement.GetInt32(),
            _ => throw new JsonException("Invalid NotificationModelType format")
        };

        // The numeric value is compared against the enum members, so a stored number and a stored
        // name pick the same subclass.
        return typeValue switch
        {
            (int)NotificationModelType.Telegram => JsonSerializer.Deserialize<TelegramNotificationModel>(root.GetRawText(), options),
            (int)NotificationModelType.WebhookNotificationModel => JsonSerializer.Deserialize<WebhookNotificationModel>(root.GetRawText(), options),
            (int)NotificationModelType.ToastNotificationModel => JsonSerializer.Deserialize<ToastNotificationModel>(root.GetRawText(), options),
            _ => throw new JsonException("Unknown NotificationModelType")
        };
    }

    /// <summary>
    /// Written with the concrete runtime type, so the subclass's own fields and its
    /// NotificationModelType are included.
    /// </summary>
    public override void Write(Utf8JsonWriter writer, NotificationModel value, JsonSerializerOptions options) { JsonSerializer.Serialize(writer, value, value.GetType(), options); }
}

#endregion NotificationModel Conversion

#endregion JSON Conversion
