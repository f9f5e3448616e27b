/*
 * Holds one automation's current revision plus runtime bookkeeping: past revisions keyed by time,
 * creation time, an enabled flag and a record of when actions ran and how. Name, conditions,
 * actions, notifications, expiry, repetition and description are read through CurrentRevision, so
 * replacing CurrentRevision changes them all at once. Those pass-through properties are
 * JsonIgnore'd, so they are stored only inside the revision. The last-execution and
 * forced-completion values are worked out from ActionsExecutionTimesUtc on each read rather than
 * stored.
 */
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels.Automations.Actions;
using MITEVEX.Models.EngineModels.Automations.Conditions;
using MITEVEX.Models.EngineModels.Automations.Notifications;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels.Automations;

public class AutomationModel : IdentifiableAutomationModel
{
    /// <summary>
    /// Not serialized, so anything put here is lost when the model is saved and reloaded.
    /// </summary>
    [JsonIgnore]
    public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>();
    public Dictionary<DateTime, AutomationModelRevision> HistoricalRevisions { get; init; } = new Dictionary<DateTime, AutomationModelRevision>();
    [JsonPropertyName("CreationDateUtc")]
    public DateTime? CreationDateUtc { get; set; } = DateTime.UtcNow;
    public bool Enabled { get; set; } = true;
    /// <summary>
    /// Keys are execution times and values say how each run was triggered; the derived properties
    /// below read from this.
    /// </summary>
    public SWConcDictionary<DateTime, AutomationActionRunType> ActionsExecutionTimesUtc { get; init; } = new SWConcDictionary<DateTime, AutomationActionRunType>();

    [JsonConstructor]
    public AutomationModel(AutomationModelRevision currentRevision)
    {
        CurrentRevision = currentRevision;
    }

    /// <summary>
    /// Wraps bare parameters in a new revision whose other members keep their defaults.
    /// </summary>
    public AutomationModel(AutomationParameters parameters) : this(new AutomationModelRevision() { Parameters = parameters })
    {

    }

    [JsonPropertyName("CurrentRevision")]
    [JsonInclude]
    public AutomationModelRevision CurrentRevision { get; set; }
    public DateTime? LastActionStateChangedUtc { get; set; }
    
    public DateTime? LastExecutionUtc
    {
        get
        {
            // Max over an empty set of DateTime keys throws, so the empty case returns null first.
            if (ActionsExecutionTimesUtc.Count == 0)
            {
                return null;
            }

            return ActionsExecutionTimesUtc.Keys.Max();
        }
    }
    
    public DateTime? LastAutomaticExecutionUtc
    {
        get
        {
            // Only automatic runs count here: runs at 10:00 Automatic and 11:00
            // ManualToForceCompletion give 10:00, and with no automatic runs the result is null.
            var automaticExceutions = ActionsExecutionTimesUtc.Where(x => x.Value == AutomationActionRunType.Automatic).ToList();

            if (automaticExceutions.Any())
            {
                return automaticExceutions.Max(x => x.Key);
            }

            return null;
        }
    }

    public DateTime? FirstStartTimeUtc { get; set; }

    public bool ForcedCompletion
    {
        get
        {
            // True if any recorded run was of type ManualToForceCompletion, however old.
            return ActionsExecutionTimesUtc.Values.Contains(AutomationActionRunType.ManualToForceCompletion);
        }
    }

    public DateTime LastFileWriteUtc { get; set; }

    [JsonIgnore]
    public string Name
    {
        get
        {
            return CurrentRevision.Parameters.Name;
        }
    }

    [JsonIgnore]
    public List<ConditionModelBase> ConditionModels
    {
        get
        {
            return CurrentRevision.ConditionModels;
        }
    }

    [JsonIgnore]
    public List<ActionModelBase> ActionsModels
    {
        get
        {
            return CurrentRevision.ActionsModels;
        }
    }

    [JsonIgnore]
    public List<NotificationModelBase> NotificationModels
    {
        get
        {
            return CurrentRevision.NotificationModels;
        }
    }

    [JsonIgnore]
    public DateTime? ExpireyDateUtc
    {
        get
        {
            return CurrentRevision.Parameters.ExpiryDateUtc;
        }
    }

    [JsonIgnore]
    public AutomationRepetition Repetition
    {
        get
        {
            return CurrentRevision.Parameters.Repetition;
        }
    }

    [JsonIgnore]
    public string Description
    {
        get
        {
            return CurrentRevision.Parameters.Description;
        }
    }

}
