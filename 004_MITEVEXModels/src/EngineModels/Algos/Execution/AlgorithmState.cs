namespace MITEVEX.Models.EngineModels.Algos.Execution;

public enum AlgorithmState
{
    /// <summary>
    /// None is value 0, so an unset algorithm state reads as None.
    /// </summary>
    None,
    Ready,
    Running,
    Stopped,
    FinishedRunning,
    Error,
    Disrupted //The websocket connection has been disrupted
}
