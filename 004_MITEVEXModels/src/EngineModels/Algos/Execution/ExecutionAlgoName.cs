namespace MITEVEX.Models.EngineModels.Algos.Execution;

public enum ExecutionAlgoName
{
    TheBusyBastard = -1,// purposefully not 0 so as it don't get ignore message when sending across the wire
    /// <summary>
    /// Unknown takes 0 only because the member above is explicitly -1.
    /// </summary>
    Unknown,
    Iceberg,
    LimitChase,
    POV,
    Scale,
    SmartTWAP,
    Swarm,
    TimeSlice,
    AdaptiveChase,
    WickCatcher
}
