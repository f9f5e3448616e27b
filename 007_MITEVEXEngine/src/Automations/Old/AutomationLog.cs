/*
 * Defines the serializable log entries for automations. An abstract base record carries the
 * message, level, source id and UTC timestamp, and three concrete kinds cover the worker,
 * conditions and actions. Each kind reports what it is through AutomationLogType. A generic
 * EventArgs wraps one entry of a given kind for event handlers.
 */
using MessagePack;
using MITEVEX.Engine.Time;
using MITEVEX.Models.EngineModels;
using System.Collections.Concurrent;

namespace MITEVEX.Engine.Automations.Old;

public class AutomationLogItemAddedEventArgs<T> : EventArgs where T : AutomationLogItemBase
{
    public AutomationLogItemAddedEventArgs(T automationLogItem)
    {
        AutomationLogItem = automationLogItem;
    }

    public T AutomationLogItem { get; init; }
}

/// <summary>
/// MessagePack writes the union key with each entry so that a value typed as the base can be read
/// back as the correct concrete record. Keys 0 to 2 must stay fixed for data that was already
/// serialized to keep loading.
/// </summary>
[Union(0, typeof(AutomationWorkerLogItem))]
[Union(1, typeof(AutomationConditionLogItem))]
[Union(2, typeof(AutomationActionLogItem))]
[MessagePackObject]
public abstract record AutomationLogItemBase
{
    public abstract AutomationLogType AutomationLogType { get; }

    protected AutomationLogItemBase(string Message, AutomationLogLevel LogLevel, Guid LoggedFrom, DateTime LogEntryUtc)
    {
        this.Message = Message;
        this.LogLevel = LogLevel;
        this.LoggedFrom = LoggedFrom;
        this.LogEntryUtc = LogEntryUtc;
    }

    [Key(0)]
    public string Message { get; init; }

    [Key(1)]
    public AutomationLogLevel LogLevel { get; init; }

    [Key(2)]
    public Guid LoggedFrom { get; init; }

    [Key(3)]
    public DateTime LogEntryUtc { get; init; }

    public void Deconstruct(out string Message, out AutomationLogLevel LogLevel, out Guid LoggedFrom, out DateTime LogEntryUtc)
    {
        Message = this.Message;
        LogLevel = this.LogLevel;
        LoggedFrom = this.LoggedFrom;
        LogEntryUtc = this.LogEntryUtc;
    }
}

public record AutomationWorkerLogItem : AutomationLogItemBase
{
    /// <summary>
    /// The timestamp comes from SWDateTime.UTCNow when the record is built, so callers pass only
    /// the message, level and source id.
    /// </summary>
    public AutomationWorkerLogItem(string Message, AutomationLogLevel LogLevel, Guid LoggedFrom)
        : base(Message, LogLevel, LoggedFrom, SWDateTime.UTCNow)
    {

    }

    public override AutomationLogType AutomationLogType => AutomationLogType.AutomationWorker;

    /// <summary>
    /// This three-part Deconstruct leaves out the timestamp. The inherited four-part overload still
    /// exposes it, and the compiler chooses between them by the number of variables.
    /// </summary>
    public void Deconstruct(out string Message, out AutomationLogLevel LogLevel, out Guid LoggedFrom)
    {
        Message = this.Message;
        LogLevel = this.LogLevel;
        LoggedFrom = this.LoggedFrom;
    }
}

public partial record AutomationConditionLogItem : AutomationLogItemBase
{
    public override AutomationLogType AutomationLogType => AutomationLogType.ConditionWorker;
    /// <summary>
    /// Keys 4 and 5 continue after the base's 0 to 3, so the condition fields come after the shared
    /// ones in the serialized form.
    /// </summary>
    [Key(4)]
    public bool ConditionWasMet { get; init; }

    /// <summary>
    /// This value is generic depending on condition used but usually will relay to the user 
    /// what condition value WAS when the condition was checked last.
    /// </summary>
    [Key(5)]
    public object LastConditionValue { get; init; }

    public void Deconstruct(out bool ConditionWasMet, out object LastConditionValue, out string Message, out AutomationLogLevel LogLevel, out Guid LoggedFrom)
    {
        ConditionWasMet = this.ConditionWasMet;
        LastConditionValue = this.LastConditionValue;
        Message = this.Message;
        LogLevel = this.LogLevel;
        LoggedFrom = this.LoggedFrom;
    }
}

public record AutomationActionLogItem : AutomationLogItemBase
{
    public AutomationActionLogItem(string Message, AutomationLogLevel LogLevel, Guid LoggedFrom)
        : base(Message, LogLevel, LoggedFrom, SWDateTime.UTCNow)
    {

    }

    public override AutomationLogType AutomationLogType => AutomationLogType.ActionWorker;

    public void Deconstruct(out string Message, out AutomationLogLevel LogLevel, out Guid LoggedFrom)
    {
        Message = this.Message;
        LogLevel = this.LogLevel;
        LoggedFrom = this.LoggedFrom;
    }
}
