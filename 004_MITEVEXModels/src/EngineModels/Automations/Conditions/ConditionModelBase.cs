/*
 * Base for automation conditions, holding the time the condition was met, an optional name and a
 * thread-safe queue of snapshots; each snapshot records a value and a distance to being met,
 * stamped with its UTC creation time unless one is given.
 */
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels.Automations.Conditions;

[TypeConverter(typeof(SerializableExpandableObjectConverter))]
[JsonConverter(typeof(GenericModelConverter<ConditionModelBase>))]
public abstract class ConditionModelBase : IdentifiableAutomationModel {

    public abstract ConditionType Type { get; }

    public DateTime? LastConditionMetTimeUtc { get; set; }

    public string? Name { get; set; }

    public ConcurrentQueue<ConditionStateSnapshot> ConditionStateSnapshots { get; init; } = [];

}

public class ConditionStateSnapshot {
    public DateTime SnapshotTimeStampUtc { get; init; } = DateTime.UtcNow;
    public object? LastValue { get; init; }
    public decimal? DistanceToConditionMet { get; init; }
}
