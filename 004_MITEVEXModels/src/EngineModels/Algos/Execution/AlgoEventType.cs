namespace MITEVEX.Models.EngineModels.Algos.Execution;

public enum AlgoEventType
{
    /// <summary>
    /// State is value 0, so an unset event type reads as State.
    /// </summary>
    State,
    Feedback,
    Info,
    Warning,
    Exception,
    TradeFeedback,
    FeedbackSnapshot,
    /// <summary>
    /// Log events useful for debugging production issues
    /// </summary>
    Debug
}
