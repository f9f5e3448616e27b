using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.Automations;
using MITEVEX.Engine.Services;
using MITEVEX.Engine.Startup;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Conditions.CreationParameters;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.FilePathService;
using NuGet.Versioning;
using Sandwich.Tests.Utilities;
using Xunit;

namespace Sandwich.Tests.Automations;

/// <summary>The engine as the program registers it, with the host's own services as test doubles.</summary>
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

    public static ServiceProvider Build()
    {
        var collection = new ServiceCollection()
            .AddSingleton<IFilePathService, FilePathService>()
            .AddSingleton<IUserService, UserService>()
            .AddSingleton<IAppVersionProvider, TestAppVersion>()
            .AddSingleton<IEngineSettingsService, TestEngineSettings>()
            .AddSingleton<IReAuthenticationService, NoReAuthentication>()
            .AddSingleton<ILogger>(new TestLogger());
        EngineStartup.AddEngineServices(collection);
        return collection.BuildServiceProvider();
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

public class AutomationTests
{
    [Fact]
    public async Task A_time_trigger_runs_the_automation_at_its_time_and_not_before()
    {
        using var engine = TestEngine.Build();
        var manager = engine.GetRequiredService<AutomationManager>();
        var conditionTime = DateTime.UtcNow.AddSeconds(2);

        var worker = (AutomationWorker)await manager.CreateAutomation(new AutomationParameters
        {
            Name = "time trigger",
            Repetition = AutomationRepetition.OnceOnly,
            ConditionParameters = [new TimeConditionParameters { ConditionTimeUtc = conditionTime }]
        });
        Assert.True(await manager.StartAutomation(worker.AutomationModel.Id));
        Assert.Empty(worker.AutomationModel.ActionsExecutionTimesUtc);

        Assert.True(await TestEngine.WaitUntil(() => worker.AutomationModel.ActionsExecutionTimesUtc.Count > 0));
        Assert.True(worker.AutomationModel.ActionsExecutionTimesUtc.Keys.Single() >= conditionTime);
        Assert.Equal(AutomationState.Completed, worker.GetState());
    }
}
