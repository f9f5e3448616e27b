/*
 * Runs full or quick diagnostics, registers extra steps that write into a StringBuilder, and can
 * report thread call stacks.
 */
using MITEVEX.Models.EngineModels;
using System.Text;

namespace MITEVEX.Utilities
{
    public interface IDiagnosticTool
    {
        public Task<DiagnosticTestResult> RunFullDiagnostic();
        public Task<DiagnosticTestResult> RunQuickDiagnostic();
        void RegisterDiagnosticMethod(Func<StringBuilder, Task> method);
        bool RunningOnParallels();
        Task<bool > DiagnoseThreadCallStacks(StringBuilder sb, bool includeCallStacks);
    }
   
}
