/*
 * Common base for exchange clients that wrap an HttpRequestorBase. It stores the requestor's REST
 * request feedback by request Id, forwards each feedback on a background task, and about once a
 * second turns the last minute of requests per requestor into RequestorHealthDTO entries raised
 * via OnRequestorHealthUpdate. It also supplies NotifyChanged and NotifyChanges, which await
 * subscriber callbacks one by one and log failures, and relays socket stability reports. The
 * _disposed flag, set by Dispose, stops feedback handling, notifications and re-arming of the
 * timer.
 */
using ConcurrentCollections;
using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using System.Linq;

namespace MITEVEX.Engine.Exchanges;

public class NativeWebBase : IDisposable
{
    public HttpRequestorBase Requestor { get; private set; }

    /// <summary>
    /// Falls back to the enum default when Requestor or its Key is null; ExchangeSite below does
    /// the same.
    /// </summary>
    public ExchangeName ExchangeName => Requestor?.Key?.ExchangeName ?? default;
    public ExchangeSite ExchangeSite => Requestor?.Key?.Site ?? default;

    protected ExchangeServicePackage _exchangeServicePackage { get; private set; }

    public ILogger Logger;

    internal event EventHandler<RestRequestFeedbackDTO>? OnRestRequestFeedback;
    internal event EventHandler<List<RequestorHealthDTO>>? OnRequestorHealthUpdate;
    internal event EventHandler<BosSocketStabilityEventArgs> BosSocketStabilityReport;

    ConcurrentHashSet<string> _loggedWarningMessages = new();
    /// <summary>
    /// Feedback keyed by request Id; entries are merged on completion and pruned by the health
    /// timer.
    /// </summary>
    SWConcDictionary<long, RestRequestFeedbackDTO> _restRequestFeedbacks = new();
    /// <summary>
    /// Single-slot gate so that two health runs never overlap.
    /// </summary>
    SemaphoreSlim _slim = new SemaphoreSlim(1, 1);
    protected bool _disposed = false;
    private Timer? _timerRequestorHealth;

    public NativeWebBase(HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage)
    {
        Requestor = requestor;
        requestor.OnRestRequestFeedback += Requestor_OnRestRequestFeedback;
        _exchangeServicePackage = exchangeServicePackage;
        Logger = exchangeServicePackage.Logger;
        // Created disabled, then armed as a one-shot for 1 s; each run re-arms it in its finally
        // block, so the period is 1 s plus the run time.
        _timerRequestorHealth = new(OnTimerRequestorHealth, null, -1, -1);
        _timerRequestorHealth?.Change(1000, -1);
    }

    /// <summary>
    /// async void event handler, so every exception is caught and logged here instead of escaping.
    /// </summary>
    protected async void Requestor_OnRestRequestFeedback(object? sender, RestRequestFeedbackDTO e)
    {
        try
        {
            if (_disposed)
            {
                return;
            }
            var newFeedBack = e;
            // A feedback carrying EndTime for a known Id only copies EndTime onto the stored
            // entry, which keeps its StartTime; otherwise it is added, and TryAdd ignores an Id
            // already present.
            if (newFeedBack.EndTime.HasValue && _restRequestFeedbacks.TryGetValue(newFeedBack.Id, out var existing))
            {
                existing.EndTime = newFeedBack.EndTime;
            }
            else
            {
                _restRequestFeedbacks.TryAdd(newFeedBack.Id, newFeedBack);
            }

            //non-blocking for this request
            if (OnRestRequestFeedback is not null)
            {
                // Handlers run via Task.Run, and their exceptions are logged there instead of
                // reaching the requestor.
                Invoke_OnRestRequestFeedback_OnBackgroundThread(newFeedBack);
            }
        }
        catch (Exception ex)
        {
            try
            {
                await Logger.Error(ex, "Requestor_OnRestRequestFeedback");
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }

    protected void Invoke_OnRestRequestFeedback_OnBackgroundThread(RestRequestFeedbackDTO newFeedBack)
    {
        Task.Run(async () =>
        {
            try
            {
                OnRestRequestFeedback?.Invoke(this, newFeedBack);
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error(ex, "Invoke_OnRestRequestFeedback_OnBackgroundThread");
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        });
    }

    private async void OnTimerRequestorHealth(object? state)
    {
        try
        {
            // Skips this run while another run holds the semaphore.
            if (_slim.CurrentCount == 0)
            {
                return;
            }
            try
            {
                if (_disposed)
                {
                    return;
                }
                await _slim.WaitAsync();
                var now = SWDateTime.UTCNow;
                var minuteBefore = now.AddMinutes(-1);
                var inLastMinute = new List<RestRequestFeedbackDTO>();
                var toRemove = new List<long>();
                int count = 0;
                // count is the entry total before pruning. Entries started within the last minute
                // go to the report, older ones are queued for removal, and entries with no
                // StartTime are neither.
                foreach (var item in _restRequestFeedbacks)
                {
                    count++;
                    if (item.Value.StartTime != null && item.Value.StartTime >= minuteBefore)
                    {
                        inLastMinute.Add(item.Value);
                    }
                    if (item.Value.StartTime != null && item.Value.StartTime < minuteBefore)
                    {
                        toRemove.Add(item.Key);
                    }
                    
                }

                var result = new List<RequestorHealthDTO>();

                foreach (var myGroup in inLastMinute.GroupBy(x => x.HttpRequestorId))
                {
                    var exchangeName = myGroup.Count();
                    // Sums the group's request durations and divides by 1000, e.g. 1500 and 2500
                    // give 4000 / 1000 = 4.
                    var totalDurationMs = Convert.ToInt32(myGroup.Sum(x => x.DurationInMilliseconds()) / 1000);
                    // Arguments are the requestor id, the divided duration total and the group's
                    // request count.
                    result.Add(new RequestorHealthDTO(myGroup.Key, totalDurationMs, exchangeName));
                }

                toRemove.ForEach(x =>
                {
                    _restRequestFeedbacks.TryRemove(x, out _);
                });

                // Entries without StartTime are purged only when the pass saw more than 1000
                // entries, e.g. 1001 entries triggers removal of every such entry.
                if (count > 1000)
                {
                    toRemove.Clear();
                    toRemove = _restRequestFeedbacks.Where(x => x.Value.StartTime == null).Select(x => x.Key).ToList();
                    toRemove.ForEach(x =>
                    {
                        _restRequestFeedbacks.TryRemove(x, out _);
                    });
                }

                // Raised even with an empty list when no request started in the last minute.
                OnRequestorHealthUpdate?.Invoke(this, result);
            }
            catch (Exception) { }
            finally
            {
                _slim?.Release();
                if (!_disposed)
                {
                    _timerRequestorHealth?.Change(1000, -1);
                }
            }
        }
        catch (Exception ex)
        {
            try
            {
                await Logger.Error(ex, "OnTimerRequestorHealth");
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }

    internal void OnBosSocketStabilityReport(object? sender, BosSocketStabilityEventArgs e)
    {
        BosSocketStabilityReport?.Invoke(this, e);
    }

    /// <summary>
    /// Awaits subscribers in list order; a throwing subscriber is logged and the rest still run,
    /// and null entries are skipped.
    /// </summary>
    public async Task NotifyChanged<T>(List<Func<T, Task>> mySubscribers, T item)
    {
        if (_disposed)
        {
            return;
        }
        foreach (var subscriber in mySubscribers)
        {
            if (subscriber is not null)
            {
                try
                {
                    await subscriber(item);
                }
                catch (Exception ex)
                {
                    await Logger.Error(ex, "NotifyChanged");
                }
            }
        }
    }

    /// <summary>
    /// Like NotifyChanged, but every subscriber gets the same list instance, so a change one
    /// subscriber makes to it is seen by the later ones.
    /// </summary>
    public async Task NotifyChanges<T>(List<Func<List<T>, Task>> mySubscribers, List<T> listOfItems)
    {
        if (_disposed)
        {
            return;
        }

        foreach (var subscriber in mySubscribers)
        {
            if (subscriber is not null)
            {
                try
                {
                    await subscriber(listOfItems);
                }
                catch (Exception ex)
                {
                    await Logger.Error(ex, "NotifyChanges");

                }
            }
        }
    }

    /// <summary>
    /// Unhooks from the requestor before disposing it, and nulls the timer so no later run can
    /// re-arm it.
    /// </summary>
    public virtual void Dispose()
    {
        _disposed = true;
        if (Requestor is not null) Requestor.OnRestRequestFeedback -= Requestor_OnRestRequestFeedback;
        _timerRequestorHealth?.Dispose();
        _timerRequestorHealth = null;
        Requestor?.Dispose();
        _loggedWarningMessages.Clear();
    }
}
