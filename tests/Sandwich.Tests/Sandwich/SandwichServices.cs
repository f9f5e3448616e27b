using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Models.Interfaces;
using MITEVEX.Engine.Services;
using MITEVEX.WebService.Models;
using Sandwich.ServiceProviders;
using Sandwich.Tests.Utilities;

namespace Sandwich.Tests.Sandwich;

/// <summary>
/// Fills the first part of the program's service locator, as Program does before any window opens.
/// </summary>
internal static class SandwichServices
{
    private static readonly object _lock = new();

    public static void Initialize()
    {
        lock (_lock)
        {
            WinFormsServiceProvider.InitializePart1(new ServiceCollection()
                .AddSingleton<IEngineSettingsService, TestEngineSettings>()
                .AddSingleton<ILogger, TestLogger>()
                .AddSingleton<IReAuthenticationService, ReAuthenticationService>()
                .AddSingleton<SW_WebService>()
                .BuildServiceProvider());
        }
    }
}
