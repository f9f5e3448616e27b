namespace MITEVEX.Models.EngineModels.Automations;

using MITEVEX.Models.EngineModels.Automations.Actions;
using MITEVEX.Models.EngineModels.Automations.Actions.CreationParameters;
using MITEVEX.Models.EngineModels.Automations.Conditions;
using MITEVEX.Models.EngineModels.Automations.Conditions.CreationParameters;
using MITEVEX.Models.EngineModels.Automations.Notifications;
using MITEVEX.Models.EngineModels.Automations.Notifications.CreationParameters;

using System.Text.Json.Serialization;

/// <summary>
/// Represents a revision of an automation configuration, including its parameters, conditions, actions, and
/// notifications.
/// </summary>
/// <remarks>AutomationModelRevision holds the parameters, conditions, actions, and notifications that
/// comprise an automated workflow. Instances of this class can be serialized and
/// deserialized for storage or transmission.</remarks>
public class AutomationModelRevision
{
    /// <summary>
    /// Because the property is required, deserializing JSON that lacks "CreationParameters" throws.
    /// The JSON name differs from the property name, so the property can be renamed, but changing
    /// the attribute breaks existing data.
    /// </summary>
    [JsonInclude]
    [JsonPropertyName(("CreationParameters"))]
    public required AutomationParameters Parameters { get; set; }

    /// <summary>
    /// JsonInclude lets the deserializer use the private setter. When the JSON omits the property,
    /// the list stays empty rather than null.
    /// </summary>
    [JsonInclude]
    [JsonPropertyName(("ConditionModels"))]
    public List<ConditionModelBase> ConditionModels { get; private set; } = [];

    /// <summary>
    /// The JSON name is "ActionsModels". Serialized revisions use that name, so changing it stops
    /// existing actions from loading.
    /// </summary>
    [JsonInclude]
    [JsonPropertyName(("ActionsModels"))]
    public List<ActionModelBase> ActionsModels { get; private set; } = [];

    [JsonInclude]
    [JsonPropertyName(("NotificationModels"))]
    public List<NotificationModelBase> NotificationModels { get; private set; } = [];



}

/// <summary>
/// Represents a set of parameters that define the behavior and configuration of an automation process.
/// </summary>
/// <remarks>The AutomationParameters class encapsulates all configurable options for an automation, including
/// its name, description, repetition schedule, expiration date, and the lists of conditions, actions, and notifications
/// to be evaluated or executed. These parameters can be serialized and deserialized for persistence or transmission.</remarks>
public class AutomationParameters()
{
    /// <summary>
    /// This is empty rather than null when the JSON omits it, but an explicit JSON null still sets
    /// null.
    /// </summary>
    public string Name { get; set; } = "";

    public string Description { get; set; } = "";

    public AutomationRepetition Repetition { get; set; }

    public DateTime? ExpiryDateUtc { get; set; } = null;

    // Conditions that must evaluate ot true for AutomationModel to execute
    [JsonInclude]
    [JsonPropertyName(("ConditionModelCreationParameters"))]
    public List<IConditionParameters> ConditionParameters { get; set; } = [];

    // Actions that will execute when all/any conditions are met and notifications have been fired
    [JsonInclude]
    [JsonPropertyName(("ActionModelCreationParameters"))]
    public List<IActionParameters> ActionParameters { get; set; } = [];

    //  Notifications that are fired at varying intervals but do not effect the state of this automation
    [JsonInclude]
    [JsonPropertyName(("NotificationModelCreationParameters"))]
    public List<INotificationParameters> NotificationParameters { get; set; } = [];

    public MITEVEX.WebService.Models.OrderCreationSource CreationSource { get; set; }
}
/// <summary>
/// Represents the result of validating an automation revision, including whether immediate firing is possible and
/// the timestamp of the validation.
/// </summary>
/// <remarks>Use this record to convey validation outcomes for automation revisions. The ValidationTimeStamp is
/// set automatically when the record is created, providing an accurate record of when the validation occurred.</remarks>
/// <param name="WouldFireImidiately">true if the automation revision would fire immediately without delay; otherwise, false or null if the outcome is
/// indeterminate.</param>
public record AutomationRevisionValidationResult(bool? WouldFireImidiately)
{
    /// <summary>
    /// Set when the instance is constructed, including during deserialization. With no setter, a
    /// stored value is never read back, so a round-tripped result carries the time it was read
    /// rather than the time of validation.
    /// </summary>
    public DateTime ValidationTimeStamp { get; } = DateTime.UtcNow;
}
