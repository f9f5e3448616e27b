using System.Runtime.CompilerServices;
using Sandwich.Theming;
using Xunit;
using Xunit.Abstractions;

// Controls and the engine's background services share one Mono process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
// The main window's tests end by closing it, which asks about running automations and disposes algo views still loading:
// they run first, before other tests leave such work behind in the shared engine.
[assembly: TestCollectionOrderer("Sandwich.Tests.MainWindowFirst", "Sandwich.Tests")]

namespace Sandwich.Tests;

internal static class TestProcess
{
    /// <summary>
    /// As Program.SetupUIEnvironment does before any control is made: not the designer.
    /// </summary>
    [ModuleInitializer]
    internal static void SetupUIEnvironment() => ThemingGlobals.DesignMode = false;
}

public class MainWindowFirst : ITestCollectionOrderer
{
    public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections) =>
        testCollections.OrderBy(x => x.DisplayName.EndsWith(".MainWindowTests") ? 0 : 1);
}
