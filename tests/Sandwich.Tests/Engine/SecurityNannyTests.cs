using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.Nannies;
using MITEVEX.Models.DTO.System;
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
}
