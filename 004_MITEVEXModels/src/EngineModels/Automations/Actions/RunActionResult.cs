/*
 * Records one outcome of running an action: a non-generic base carries the timestamps and success
 * flag, and the generic subclass adds the typed result and a state that can be refreshed later.
 */
namespace MITEVEX.Models.EngineModels.Automations.Actions;

public abstract class RunActionResult { 
    
    public DateTime ResultCreated { get; set; }

    public DateTime LastKnownStateUpdated { get; set; }

    public bool Success { get; init; }

    public abstract object GetLastKnownState();
}

public class RunActionResult<TResult, TState> : RunActionResult {

    public RunActionResult() { }

    public RunActionResult(TResult result, TState state, bool success) {
        this.ResultCreated = DateTime.UtcNow;
        this.LastKnownStateUpdated = ResultCreated;
        this.Success = success;
        this.ActionResult = result;
        this.LastKnownState = state;
    }

    /// <summary>
    /// Replaces the state and stamps LastKnownStateUpdated with the current UTC time; ResultCreated
    /// keeps the creation time.
    /// </summary>
    public void UpdateLastKnownState(TState state) {
        this.LastKnownStateUpdated = DateTime.UtcNow;
        this.LastKnownState = state;
    }

    public TResult ActionResult { get; init; }

    public TState LastKnownState { get; set; }

    public override object GetLastKnownState()
        => LastKnownState!;
}
