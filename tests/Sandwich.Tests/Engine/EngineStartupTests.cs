using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.Services;
using MITEVEX.Engine.Startup;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.FilePathService;
using NuGet.Versioning;
using Sandwich.Tests.Utilities;
using Xunit;

namespace Sandwich.Tests.Engine;

public class EngineStartupTests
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

    [Fact]
    public void Every_engine_service_has_what_its_constructor_needs()
    {
        // The host's own services, as the program registers them before the engine's.
        var collection = new ServiceCollection()
            .AddSingleton<IFilePathService, FilePathService>()
            .AddSingleton<IUserService, UserService>()
            .AddSingleton<IAppVersionProvider, TestAppVersion>()
            .AddSingleton<IEngineSettingsService, TestEngineSettings>()
            .AddSingleton<IReAuthenticationService, NoReAuthentication>()
            .AddSingleton<ILogger>(new TestLogger());
        EngineStartup.AddEngineServices(collection);

        using var provider = collection.BuildServiceProvider(new ServiceProviderOptions { ValidateOnBuild = true });
    }
}
