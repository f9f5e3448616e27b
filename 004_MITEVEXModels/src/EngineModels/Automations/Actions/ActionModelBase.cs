/*
 * Base for automation actions: each subclass reports its action type, its parameters and the
 * results it has produced, and can clear that history.
 */
using System.ComponentModel;
using System.Linq;
using System.Text.Json.Serialization;
using MITEVEX.Models.EngineModels.Automations.Actions.CreationParameters;
using MITEVEX.Models.EngineModels.Automations.Conditions;

namespace MITEVEX.Models.EngineModels.Automations.Actions;

[TypeConverter(typeof(SerializableExpandableObjectConverter))]
[JsonConverter(typeof(ActionModelConverter))]
public abstract class ActionModelBase : IdentifiableAutomationModel {

    public abstract ActionType ActionType { get; }
    [JsonIgnore]
    public abstract IActionParameters ParameterBase { get; }

    [JsonIgnore]
    public abstract List<RunActionResult> ActionResults { get; }

    public abstract void ResetActionHistory();

    /// <summary>
    /// Latest ResultCreated across ActionResults; the count check returns null for an empty list,
    /// where Max would throw.
    /// </summary>
    [JsonIgnore]
    public DateTime? LastActionExecutionTimesUtc
        => ActionResults.Count > 0 ? ActionResults
        .Max(x => x.ResultCreated) : null;
}
