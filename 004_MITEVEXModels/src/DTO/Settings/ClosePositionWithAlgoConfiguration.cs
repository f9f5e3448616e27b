/*
 * Defines the close-position algo settings as a base record with the algo name, display name and
 * Guid, plus one derived record per algo that adds that algo's tuning values. Each type has an
 * empty constructor for deserializers and a full constructor that chains to the base. Being
 * records, they compare equal when their type and every property, Guid included, match.
 */
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Enums;

namespace MITEVEX.Models.DTO.Settings;

public record ClosePositionWithAlgoConfiguration
{
    public ExecutionAlgoName ExecutionAlgoName { get; set; }
    public string DisplayName { get; set; } = null!;
    public Guid Guid { get; set; }

    public ClosePositionWithAlgoConfiguration()
    {
    }

    public ClosePositionWithAlgoConfiguration(ExecutionAlgoName executionAlgoName, string displayName, Guid guid)
    {
        ExecutionAlgoName = executionAlgoName;
        DisplayName = displayName;
        Guid = guid;
    }

    /// <summary>
    /// Sealed, so both derived records also show only DisplayName, for example in a picker list,
    /// rather than all their properties.
    /// </summary>
    public sealed override string ToString() => DisplayName;
}

public record ClosePositionWithTWAPConfiguration : ClosePositionWithAlgoConfiguration
{
    public decimal Deviation { get; set; }

    /// <summary>
    /// Whole seconds; for example, 300 means the TWAP runs over five minutes.
    /// </summary>
    public int TotalTimeSpanInSeconds { get; set; }

    public ClosePositionWithTWAPConfiguration()
    {
    }

    public ClosePositionWithTWAPConfiguration(ExecutionAlgoName executionAlgoName, string displayName, Guid guid, decimal deviation, int totalTimeSpanInSeconds) : base(executionAlgoName, displayName, guid)
    {
        Deviation = deviation;
        TotalTimeSpanInSeconds = totalTimeSpanInSeconds;
    }
}

/// <summary>
/// Holds three separate aggression levels: one for chasing and one each for the minimum and maximum
/// order size.
/// </summary>
public record ClosePositionWithAdaptiveChaseConfiguration : ClosePositionWithAlgoConfiguration
{
    public AggressionLevel ChaseAggressionLevel { get; set; }

    public AggressionLevel MinSizeAggressionLevel { get; set; }

    public AggressionLevel MaxSizeAggressionLevel { get; set; }


    public ClosePositionWithAdaptiveChaseConfiguration()
    {
    }

    public ClosePositionWithAdaptiveChaseConfiguration(ExecutionAlgoName executionAlgoName, string displayName, Guid guid, AggressionLevel chaseAggressionLevel, AggressionLevel minSizeAggressionLevel, AggressionLevel maxSizeAggressionLevel) : base(executionAlgoName, displayName, guid)
    {
        ChaseAggressionLevel = chaseAggressionLevel;
        MinSizeAggressionLevel = minSizeAggressionLevel;
        MaxSizeAggressionLevel = maxSizeAggressionLevel;
    }
}
