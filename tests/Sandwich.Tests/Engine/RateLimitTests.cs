using System.Diagnostics;
using System.Reflection;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Models.DTO.Private;
using MITEVEX.WebService.Models;
using Sandwich.Tests.Automations;
using Sandwich.Tests.Utilities;
using Xunit;

namespace Sandwich.Tests.Engine;

/// <summary>The rate-limit tests measure waits, so they run alone.</summary>
[CollectionDefinition(nameof(RateLimitTests), DisableParallelization = true)]
public class RateLimitTestsCollection;

[Collection(nameof(RateLimitTests))]
public class RateLimitTests
{
    /// <summary>Every query takes one token of the topic named by its end point.</summary>
    private class EndPointSyncContext() : SyncContext(ExchangeName.Bybit, new TestLogger(), null)
    {
        protected override Task<List<RateLimitTopicAndWeight>> GetRateLimitTopicsAndWeights(QueryParameters qp)
            => Task.FromResult(new List<RateLimitTopicAndWeight> { new() { Topic = qp.EndPoint, Weight = 1 } });
    }

    /// <summary>Every query takes one token of a topic that all keys share.</summary>
    private class SharedTopicSyncContext() : SyncContext(ExchangeName.Bybit, new TestLogger(), null)
    {
        protected override Task<List<RateLimitTopicAndWeight>> GetRateLimitTopicsAndWeights(QueryParameters qp)
            => Task.FromResult(new List<RateLimitTopicAndWeight> { new() { Topic = "shared", Weight = 1, Shared = true } });
    }

    private static readonly ApiKey Key = new() { UniqueId = "key" };
    private static readonly QueryParameters Order = new() { EndPoint = "/order" };

    [Fact]
    public async Task A_private_token_bucket_passes_requests_while_more_than_their_weight_is_left_then_waits_for_the_refill()
    {
        using var context = new EndPointSyncContext();
        var watch = Stopwatch.StartNew();
        await context.RegisterPrivateTokenBucketRateLimitTopic(new TokenBucketPrivateTopic { HttpRequestorId = "req", Topic = "/order", Limit = 3, TokensPerInterval = 1, TimeIntervalInMilliseconds = 1000 });
        await context.RegisterPrivateApiKeyUniqueIdForRateLimits("key");

        await context.WaitIfNecessaryAndConsumeRateLimits(Key, "req", Order);
        await context.WaitIfNecessaryAndConsumeRateLimits(Key, "req", Order);
        Assert.True(watch.ElapsedMilliseconds < 900);
        await context.WaitIfNecessaryAndConsumeRateLimits(Key, "req", Order);
        Assert.True(watch.ElapsedMilliseconds >= 1000);

        // Another key has no model for the topic, so it is not throttled: its request goes at once.
        Assert.True(context.WaitIfNecessaryAndConsumeRateLimits(new ApiKey { UniqueId = "other" }, "req", Order).IsCompleted);
    }

    [Fact]
    public async Task Exchange_reports_set_a_basic_model_but_only_tighten_a_token_bucket()
    {
        using var context = new EndPointSyncContext();
        await context.CreateBasicRateLimitModel("key", "req", "/basic", false, 10, 1m);
        context.CreateTokenBucketRateLimitModel("key", "req", "/bucket", false, 1, 10, 60000, 1m);

        await context.UpdateRateLimits(new List<RateLimitAvailable> { new("key", "req", "/basic", 4), new("key", "req", "/bucket", 4) });
        await context.UpdateRateLimits(new List<RateLimitAvailable> { new("key", "req", "/basic", 8), new("key", "req", "/bucket", 8) });
        Assert.Equal(8, (await context.GetRateLimitSnapshot("key|req|/basic")).Available);
        Assert.Equal(4, (await context.GetRateLimitSnapshot("key|req|/bucket")).Available);

        await context.UpdateRateLimits(new List<RateLimitUsed> { new("key", "req", "/bucket", 7), new("key", "req", "/basic", 1) });
        var bucket = await context.GetRateLimitSnapshot("key|req|/bucket");
        Assert.Equal((7, 3), (bucket.Used, bucket.Available));
        Assert.Equal(9, (await context.GetRateLimitSnapshot("key|req|/basic")).Available);
    }

    [Fact]
    public async Task A_basic_model_holds_requests_below_its_notify_floor_until_the_exchange_reports_room()
    {
        using var context = new EndPointSyncContext();
        // Floor: ceil((1 - 0.2) * 10) = 8, so requests stop once fewer than 8 are left.
        await context.CreateBasicRateLimitModel("key", "req", "/order", false, 10, 0.2m);
        for (int i = 0; i < 3; i++)
            await context.WaitIfNecessaryAndConsumeRateLimits(Key, "req", Order);

        var held = context.WaitIfNecessaryAndConsumeRateLimits(Key, "req", Order);
        await Task.Delay(300);
        Assert.False(held.IsCompleted);
        Assert.Equal(1, (await context.GetRateLimitSnapshot("key|req|/order")).NumberOfMessagesInQueue);

        await context.UpdateRateLimits(new List<RateLimitUsed> { new("key", "req", "/order", 0) });
        await held.WaitAsync(TimeSpan.FromSeconds(5));
        Assert.Equal(9, (await context.GetRateLimitSnapshot("key|req|/order")).Available);
    }

    [Fact]
    public async Task An_end_of_period_bucket_refills_at_the_next_period_boundary()
    {
        using var context = new EndPointSyncContext();
        var before = DateTime.UtcNow;
        var nextBoundary = before.AddTicks(TimeSpan.TicksPerSecond - before.Ticks % TimeSpan.TicksPerSecond);
        context.CreateEndOfPeriodTokenBucketRateLimitModel("key", "req", "/order", false, 2, TimeSpan.FromSeconds(1), 1m);

        await context.WaitIfNecessaryAndConsumeRateLimits(Key, "req", Order);
        await context.WaitIfNecessaryAndConsumeRateLimits(Key, "req", Order).WaitAsync(TimeSpan.FromSeconds(5));

        Assert.True(DateTime.UtcNow >= nextBoundary);
    }

    [Fact]
    public async Task A_private_topic_registered_after_its_key_reports_the_model_made_for_that_key()
    {
        using var context = new EndPointSyncContext();
        var changed = new List<RateLimitSnapshotDTO>();
        EventHandler<List<RateLimitSnapshotDTO>> collect = (_, snapshots) => { lock (changed) changed.AddRange(snapshots); };
        typeof(SyncContext).GetEvent("OnRateLimitsChanged", BindingFlags.Instance | BindingFlags.NonPublic)!.GetAddMethod(true)!.Invoke(context, [collect]);
        await context.RegisterPrivateApiKeyUniqueIdForRateLimits("key");

        await context.RegisterPrivateBasicRateLimitTopic(new BasicPrivateTopic { HttpRequestorId = "req", Topic = "/order", Limit = 10 });

        Assert.True(await TestEngine.WaitUntil(() => { lock (changed) return changed.Count > 0; }, 5));
        lock (changed) Assert.Equal(new[] { "key|req|/order" }, changed.Select(s => s?.RateLimitModelUniqueId));
    }

    [Fact]
    public async Task A_rate_limit_exceeded_answer_on_a_shared_topic_marks_the_shared_model()
    {
        using var context = new SharedTopicSyncContext();
        // As the requestors build a shared topic: one model under an empty key.
        await context.CreateBasicRateLimitModel("", "req", "shared", true, 10, 1m);

        context.RateLimitsExceeded("key", "req", Order);

        Assert.True(await TestEngine.WaitUntil(() => context.GetRateLimitSnapshot("|req|shared").Result.Available == 0, 5));
    }
}
