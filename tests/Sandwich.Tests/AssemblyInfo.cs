using System.Runtime.CompilerServices;
using Sandwich.Theming;
using Xunit;

// Controls and the engine's background services share one Mono process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sandwich.Tests;

internal static class TestProcess
{
    /// <summary>
    /// As Program.SetupUIEnvironment does before any control is made: not the designer.
    /// </summary>
    [ModuleInitializer]
    internal static void SetupUIEnvironment() => ThemingGlobals.DesignMode = false;
}
