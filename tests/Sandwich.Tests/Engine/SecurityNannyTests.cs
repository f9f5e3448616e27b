using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.Nannies;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.System;
using MITEVEX.WebService.Models;
using Sandwich.Tests.Automations;
using Xunit;

namespace Sandwich.Tests.Engine;

public class SecurityNannyTests
{
    [Fact]
    public async Task Refresh_off_Windows_fills_every_check_and_warns_on_the_unknown_password_rule()
    {
        var nanny = TestEngine.Services.GetRequiredService<SecurityNanny>();

        // The firewall is the last check a refresh sets.
        Assert.True(await TestEngine.WaitUntil(() => nanny.Snapshot.IsFirewalleEnabled.Metric != null, 30));
        Assert.False(nanny.Snapshot.IsPasswordRequired.Metric);
        Assert.Equal(NannyStatusLevel.Warning, nanny.Snapshot.IsPasswordRequired.Status);
        Assert.Null(nanny.Snapshot.PasswordLastChanged.Metric);
    }

    [Fact]
    public async Task An_exchange_whose_stability_last_changed_long_ago_still_reaches_the_stability_snapshot()
    {
        var nanny = TestEngine.Services.GetRequiredService<StabilityNanny>();
        // A new BobInfoDTO is stable, with no stability change yet (MinValue): far past the 90 minutes kept.
        await (Task)typeof(StabilityNanny).GetMethod("OnBobInfoReceived", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(nanny, new object[] { new BobInfoDTO { ExchangeName = ExchangeName.Paradex } });

        Assert.True(await TestEngine.WaitUntil(() => nanny.Snapshot.LatestInfoPerExchange.ContainsKey(ExchangeName.Paradex)));
    }
}
