using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Services;
using MITEVEX.Engine.Startup;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.FilePathService;
using NuGet.Versioning;
using Sandwich.ServiceProviders;
using Sandwich.Tests.Utilities;
using ILogger = MITEVEX.Models.Interfaces.ILogger;

namespace Sandwich.Tests.Automations;

/// <summary>
/// The engine as the program registers and wires it, with the host's own services as test doubles.
/// The engine allows one instance per process, so the tests share it.
/// </summary>
public static class TestEngine
{
    private class TestAppVersion : IAppVersionProvider
    {
        public SemanticVersion GetCurrentVersion() => new(1, 0, 0);
        public string GetCurrentVersionString() => "1.0.0";
        public int ApplicationId => 1;
    }

    private class NoReAuthentication : IReAuthenticationService
    {
        public Task RequestReAuthentication() => Task.CompletedTask;
    }

    private static readonly Lazy<ServiceProvider> _engine = new(Build);

    public static ServiceProvider Services => _engine.Value;

    private static ServiceProvider Build()
    {
        var logger = new Logger();
        var collection = new ServiceCollection()
            .AddSingleton<IFilePathService, FilePathService>()
            .AddSingleton<IUserService, UserService>()
            .AddSingleton<IAppVersionProvider, TestAppVersion>()
            .AddSingleton<IEngineSettingsService, TestEngineSettings>()
            .AddSingleton<IReAuthenticationService, NoReAuthentication>()
            .AddSingleton<ILogger>(logger);
        EngineStartup.AddEngineServices(collection);
        var provider = collection.BuildServiceProvider();
        EngineStartup.PopulateEngineServices(provider, logger);
        MITEVEX.Utilities.GlobalServices.Initialize(provider);
        return provider;
    }

    /// <summary>The program's service locator over this engine, as Program fills it after sign-in.</summary>
    public static void InitializeProgramServices()
    {
        WinFormsServiceProvider.InitializePart1(Services);
        WinFormsServiceProvider.InitializePart2(Services);
    }

    public static async Task<bool> WaitUntil(Func<bool> done, int seconds = 15)
    {
        for (var end = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < end; await Task.Delay(100))
        {
            if (done()) return true;
        }
        return done();
    }
}
