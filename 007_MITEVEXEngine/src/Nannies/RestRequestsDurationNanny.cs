using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;
using System.Collections.Concurrent;
using System.Threading;

namespace MITEVEX.Engine.Nannies;

/// <summary>
/// Tracks how long the REST requests of each exchange take. Every 5 seconds it publishes the
/// minimum, maximum, median and quartiles of the last 5 minutes of requests per exchange.
/// </summary>
public class RestRequestsDurationNanny : NannyBase<RestRequestDurationSnapshot, NannyStatus>
{
    private readonly SubWay _subWay;
    private readonly Timer _refreshTimer;
    private readonly TimeSpan _window = TimeSpan.FromMinutes(5);
    private readonly SWConcDictionary<ExchangeName, ConcurrentQueue<(DateTime EndUTC, double Milliseconds)>> _durations = new();
    private readonly SWConcDictionary<string, SWExchangeBase> _attachedExchanges = new();
    private readonly ConcurrentQueue<RestRequestDurationSnapshot> _history = new();

    public override string Name { get; } = "Rest Request Duration";
    public override RestRequestDurationSnapshot Snapshot { get; protected set; } = new RestRequestDurationSnapshot();
    public override List<RestRequestDurationSnapshot> History => _history.ToList();
    public override NannyStatus Status { get; protected set; } = new NannyStatus(NannyStatusLevel.Good, SWDateTime.UTCNow);
    public override List<NannyStatus> StatusHistory { get; } = new();

    public RestRequestsDurationNanny(ILogger logger, IBufferManager bufferManager, IEngineSettingsService engineSettingsService, SubWay subWay)
        : base(logger, bufferManager, engineSettingsService)
    {
        _subWay = subWay;
        _subWay.SubscribeToSWExchangeLoadProgress(SWSubscribeType.Subscribe, OnAccountsUpdated);
        _refreshTimer = new Timer(OnRefreshTimer);
        _refreshTimer.Change(0, Timeout.Infinite);
    }

    private Task OnAccountsUpdated(SWExchangeLoadProgressDTO e)
    {
        foreach (SWExchangeBase exchange in _subWay.GetLoadedSWExchangesBase())
        {
            if (_attachedExchanges.TryAdd(exchange.SWExchangeInfo.KeyDTO.UniqueId, exchange))
                exchange.SubscribeToRestRequestFeedback(SWSubscribeType.Subscribe, OnRestRequestFeedback);
        }
        return Task.CompletedTask;
    }

    /// <summary>
    /// Only finished requests count. Each request reports several times, the last with EndTime set.
    /// </summary>
    internal Task OnRestRequestFeedback(RestRequestFeedbackDTO feedback)
    {
        if (feedback?.StartTime == null || feedback.EndTime == null)
            return Task.CompletedTask;
        var queue = _durations.GetOrAdd(feedback.Exchange, _ => new ConcurrentQueue<(DateTime, double)>());
        queue.Enqueue((feedback.EndTime.Value, feedback.DurationInMilliseconds()));
        return Task.CompletedTask;
    }

    /// <summary>
    /// Quartiles by linear interpolation between the sorted durations.
    /// </summary>
    internal RestRequestDurationSnapshot BuildSnapshot(DateTime nowUTC)
    {
        var snapshot = new RestRequestDurationSnapshot();
        foreach (var kvp in _durations)
        {
            while (kvp.Value.TryPeek(out var oldest) && nowUTC - oldest.EndUTC > _window)
                kvp.Value.TryDequeue(out _);
            var sorted = kvp.Value.Select(x => x.Milliseconds).OrderBy(x => x).ToArray();
            if (sorted.Length == 0)
                continue;
            snapshot.RestRequestInfoPerExchange[kvp.Key] = new RestRequestDuration(sorted[0], sorted[^1], Quantile(sorted, 0.5), Quantile(sorted, 0.25), Quantile(sorted, 0.75));
        }
        return snapshot;
    }

    private static double Quantile(double[] sorted, double q)
    {
        var position = (sorted.Length - 1) * q;
        var lower = (int)Math.Floor(position);
        var upper = (int)Math.Ceiling(position);
        return sorted[lower] + (sorted[upper] - sorted[lower]) * (position - lower);
    }

    private async void OnRefreshTimer(object? state)
    {
        try
        {
            Snapshot = BuildSnapshot(SWDateTime.UTCNow);
            _history.Enqueue(Snapshot);
            while (_history.Count > 60)
                _history.TryDequeue(out _);
            await EnqueueToDataUpdatedBufferIfNotMuted(Snapshot);
        }
        catch (Exception ex)
        {
            try { await Logger.Error(ex, nameof(OnRefreshTimer)); } catch { }
        }
        finally
        {
            _refreshTimer.Change(5000, Timeout.Infinite);
        }
    }

    protected override void SaveMuteUntilSetting(DateTime? mutedUntil)
    {
        var settings = EngineSettingsService.GetEngineSettingsClone();
        settings.RestRequestDurationnannyMuteUntil = mutedUntil;
        EngineSettingsService.UpdateTo(settings);
    }

    protected override DateTime? LoadMuteUntilSetting()
    {
        return EngineSettingsService.GetEngineSettingsClone().RestRequestDurationnannyMuteUntil;
    }
}
