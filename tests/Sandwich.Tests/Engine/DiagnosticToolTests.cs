using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.PC;
using Sandwich.Tests.Automations;
using Xunit;

namespace Sandwich.Tests.Engine;

public class DiagnosticToolTests
{
    [Fact]
    public async Task The_full_diagnostic_runs_every_section_in_order()
    {
        var result = await TestEngine.Services.GetRequiredService<DiagnosticTool>().RunFullDiagnostic();

        Assert.DoesNotContain("Caught an exception whilst running diagnostic method.", result.DiagnosticTest);
        var at = 0;
        foreach (var header in new[] { "Diagnosing Environment Information...", "Diagnosing Resources and Usage...", "Diagnosing Runtime environments...",
                     "Diagnosing Time Information...", "Diagnosing File Permissions to disk...", "Account information...", "Funnel Information...",
                     "Internal Buffer information...", "BosSocket Subscriptions...", "Memory information...", "Diagnosing Thread Information...",
                     "Finished running registered diagnostic methods." })
        {
            at = result.DiagnosticTest.IndexOf(header, at, StringComparison.Ordinal);
            Assert.True(at >= 0, header);
        }
    }
}
