/*
 * Outcome of one diagnostic test, fixed after init: its name, feedback text and success flag.
 */
namespace MITEVEX.Models.EngineModels
{
    public class DiagnosticTestResult
    {
        public string? DiagnosticTest { get; init; }
        public string? Feedback { get; init; }
        public bool IsSuccessful { get; init; }
    }
}
