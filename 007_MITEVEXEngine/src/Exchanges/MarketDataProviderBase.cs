/*
 * Reference-counts market-data subscriptions per key so each exchange topic is opened once and
 * closed once. Each SubscribeTo method keeps a concurrent set of callbacks per symbol or per
 * candle subscription. The first subscriber for a key triggers an optional REST snapshot,
 * delivered to the set, and then the websocket subscription; later subscribers only join the set.
 * Removing the last callback drops the key and unsubscribes the topic. Delivery goes through the
 * inherited NotifyChanged or NotifyChanges, which do nothing after disposal.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges;

public abstract class MarketDataProviderBase : NativeWebBase
{
    /// <summary>
    /// Stored for subclasses; nothing in this class reads these two fields.
    /// </summary>
    protected readonly SubWay _subWay;
    protected readonly SWFunnel _sWFunnel;

    public abstract Task Init();

    public MarketDataProviderBase(HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(requestor, exchangeServicePackage)
    {
        _subWay = subWay;
        _sWFunnel = sWFunnel;
    }

    /// <summary>
    /// Raised with empty EventArgs, so handlers get no payload and must read the updated data
    /// themselves.
    /// </summary>
    internal event EventHandler? ExchangeCurrenciesUpdated, ExchangeInstrumentsUpdated;

    protected void InvokeExchangeCurrenciesUpdated()
    {
        // After Dispose no handler is called.
        if (_disposed)
        {
            return;
        }

        ExchangeCurrenciesUpdated?.Invoke(this, new EventArgs());
    }

    protected void InvokeExchangeInstrumentsUpdated()
    {
        if (_disposed)
        {
            return;
        }

        ExchangeInstrumentsUpdated?.Invoke(this, new EventArgs());
    }

    /// <summary>
    /// To support any market data type that doesn't have candles
    /// </summary>
    public virtual async Task SubscribeToMarketDataTopic<T>(SWConcDictionary<string, ConcurrentHashSet<Func<T, Task>>> subscriberDictionary,
        SWSubscribeType subscribeType,
        string symbolExchange,
        Func<T, Task> callBack,
        Func<SWSubscribeType, string, Task>? websocketSubscriptionMethod = null,
        Func<string, Task<T>>? restSnapshotMethod = null,
        SWConcDictionary<string, T>? dataDictionary = null)
    {
        // Any value other than Subscribe takes the removal branch below.
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            // No set for this symbol yet, so this call is the first subscriber and is the one that
            // fetches the snapshot and opens the websocket topic.
            if (!subscriberDictionary.TryGetValue(symbolExchange, out var callBacks))
            {
                callBacks = new ConcurrentHashSet<Func<T, Task>>
                {
                    callBack
                };

                // TryAdd fails when a concurrent call stored a set first; this callback then joins
                // that set and leaves the snapshot and subscription to that call.
                if (!subscriberDictionary.TryAdd(symbolExchange, callBacks))
                {
                    subscriberDictionary.TryGetValue(symbolExchange, out callBacks);
                    callBacks?.Add(callBack);
                    return;
                }

                // The snapshot is fetched and delivered before the websocket topic is opened; a
                // failed fetch is only logged and the subscription still proceeds.
                if (restSnapshotMethod is not null)
                {
                    //snapshot
                    try
                    {
                        var latestData = await restSnapshotMethod.Invoke(symbolExchange);

                        // ToList copies the set, so delivery walks a fixed list even if other
                        // calls add callbacks meanwhile.
                        await NotifyChanged(callBacks.ToList(), latestData);
                    }
                    catch (Exception ex)
                    {
                        await Logger.Error(ex, "SubscribeToMarketDataTopic");
                    }
                }

                // Subscribe to the topic
                if (websocketSubscriptionMethod is not null)
                {
                    await websocketSubscriptionMethod(subscribeType, symbolExchange);
                }

            }
            else
            {
                // Subscribing the same delegate twice keeps one entry, so it is notified once per
                // update.
                if (!callBacks.Contains(callBack))
                {
                    callBacks.Add(callBack);
                }

                // Later subscribers trigger no REST call; a cached value for the symbol is
                // replayed to the whole set, so existing callbacks receive it again too.
                if (dataDictionary is not null && dataDictionary.TryGetValue(symbolExchange, out var latestData))
                {
                    await NotifyChanged(callBacks.ToList(), latestData);
                }
            }
        }
        else
        {
            // Unsubscribing an unknown symbol, or a callback that was never added, does nothing.
            if (!subscriberDictionary.TryGetValue(symbolExchange, out var callBacks))
            {
                return;
            }

            if (callBacks.Contains(callBack))
            {
                callBacks.TryRemove(callBack);
                // Last callback gone: the key is dropped, the topic is closed by passing the same
                // non-Subscribe subscribeType to the websocket delegate, and the symbol's cached
                // value is removed.
                if (callBacks.Count == 0)
                {
                    subscriberDictionary.TryRemove(symbolExchange, out callBacks!);

                    // Unsubscribe from the topic
                    if (websocketSubscriptionMethod is not null)
                    {
                        await websocketSubscriptionMethod(subscribeType, symbolExchange);
                    }

                    if (dataDictionary is not null)
                    {
                        dataDictionary.TryRemove(symbolExchange, out var item);
                    }
                }
            }
        }
    }

    /// <summary>
    /// To support any market data type that doesn't have candles
    /// </summary>
    public virtual async Task SubscribeToMarketDataTopic<T>(SWConcDictionary<string, ConcurrentHashSet<Func<List<T>, Task>>> subscriberDictionary,
        SWSubscribeType subscribeType,
        string symbolExchange,
        Func<List<T>, Task> callBack,
        Func<SWSubscribeType, string, Task>? websocketSubscriptionMethod = null,
        Func<string, Task<T>>? restSnapshotMethod = null,
        SWConcDictionary<string, T>? dataDictionary = null)
    {
        // Same flow as the single-item overload, but callbacks take List<T> while the snapshot and
        // the cache still hold single T values.
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            if (!subscriberDictionary.TryGetValue(symbolExchange, out var callBacks))
            {
                callBacks = new ConcurrentHashSet<Func<List<T>, Task>>
                {
                    callBack
                };

                // As above, losing this race means another call stored the set first and does the
                // snapshot and subscription.
                if (!subscriberDictionary.TryAdd(symbolExchange, callBacks))
                {
                    subscriberDictionary.TryGetValue(symbolExchange, out callBacks);
                    callBacks?.Add(callBack);
                    return;
                }

                if (restSnapshotMethod is not null)
                {
                    //snapshot
                    try
                    {
                        var latestData = await restSnapshotMethod.Invoke(symbolExchange);

                        // The single snapshot value is wrapped in a one-element list because these
                        // callbacks take lists.
                        await NotifyChanges(callBacks.ToList(), new List<T> { latestData });
                    }
                    catch (Exception ex)
                    {
                        await Logger.Error(ex, "SubscribeToMarketDataTopic");
                    }
                }

                // Subscribe to the topic
                if (websocketSubscriptionMethod is not null)
                {
                    await websocketSubscriptionMethod(subscribeType, symbolExchange);
                }
            }
            else
            {
                if (!callBacks.Contains(callBack))
                {
                    callBacks.Add(callBack);
                }

                if (dataDictionary is not null && dataDictionary.TryGetValue(symbolExchange, out var latestData))
                {
                    // The cached value is replayed as a one-element list to every callback in the
                    // set, not only the new one.
                    await NotifyChanges(callBacks.ToList(), new List<T> { latestData });
                }
            }
        }
        else
        {
            if (!subscriberDictionary.TryGetValue(symbolExchange, out var callBacks))
            {
                return;
            }

            if (callBacks.Contains(callBack))
            {
                callBacks.TryRemove(callBack);
                // When the set empties, the key, the websocket topic and the cached value are all
                // removed, as in the single-item overload.
                if (callBacks.Count == 0)
                {
                    subscriberDictionary.TryRemove(symbolExchange, out callBacks!);

                    // Unsubscribe from the topic
                    if (websocketSubscriptionMethod is not null)
                    {
                        await websocketSubscriptionMethod(subscribeType, symbolExchange);
                    }

                    if (dataDictionary is not null)
                    {
                        dataDictionary.TryRemove(symbolExchange, out var item);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Candle variant keyed by ExchangeCandleSubscription; the REST and websocket delegates receive
    /// its SymbolExchange and ExchangeSpecificInterval. It takes no data cache, so a subscriber
    /// joining an existing set gets no immediate data.
    /// </summary>
    public virtual async Task SubscribeToMarketCandles<T>(SWConcDictionary<ExchangeCandleSubscription, ConcurrentHashSet<Func<T, Task>>> subscriberDictionary,
        SWSubscribeType subscribeType,
        ExchangeCandleSubscription exchangeCandleSubscription,
        Func<T, Task> callBack,
        Func<SWSubscribeType, string, string, Task>? websocketSubscriptionMethod = null,
        Func<string, string, Task<T>>? restSnapshotMethod = null)
    {
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            if (!subscriberDictionary.TryGetValue(exchangeCandleSubscription, out var callBacks))
            {
                callBacks = new ConcurrentHashSet<Func<T, Task>>
                {
                    callBack
                };

                // If another call stored a set for this key first, the callback joins that stored
                // set and the other call opens the topic.
                if (!subscriberDictionary.TryAdd(exchangeCandleSubscription, callBacks))
                {
                    subscriberDictionary.TryGetValue(exchangeCandleSubscription, out callBacks);
                    callBacks?.Add(callBack);
                    return;
                }

                // A failed snapshot is logged under SubscribeToMarketCandles and the websocket
                // topic is still opened.
                if (restSnapshotMethod is not null)
                {
                    //snapshot
                    try
                    {
                        var latestData = await restSnapshotMethod.Invoke(exchangeCandleSubscription.SymbolExchange, exchangeCandleSubscription.ExchangeSpecificInterval);

                        await NotifyChanged(callBacks.ToList(), latestData);
                    }
                    catch (Exception ex)
                    {
                        await Logger.Error(ex, "SubscribeToMarketCandles");
                    }
                }

                // Subscribe to the topic
                if (websocketSubscriptionMethod is not null)
                {
                    await websocketSubscriptionMethod(subscribeType, exchangeCandleSubscription.SymbolExchange, exchangeCandleSubscription.ExchangeSpecificInterval);
                }
            }
            else
            {
                // Joining an existing set only adds the callback; no snapshot is fetched and
                // nothing is delivered.
                if (!callBacks.Contains(callBack))
                {
                    callBacks.Add(callBack);
                }
            }
        }
        else
        {
            if (!subscriberDictionary.TryGetValue(exchangeCandleSubscription, out var callBacks))
            {
                return;
            }

            if (callBacks.Contains(callBack))
            {
                callBacks.TryRemove(callBack);
                // Once empty, the key is removed and the topic closed; unlike the other overloads
                // there is no cached value to clear.
                if (callBacks.Count == 0)
                {
                    subscriberDictionary.TryRemove(exchangeCandleSubscription, out ConcurrentHashSet<Func<T, Task>>? item);


                    // Unsubscribe from the topic
                    if (websocketSubscriptionMethod is not null)
                    {
                        await websocketSubscriptionMethod(subscribeType, exchangeCandleSubscription.SymbolExchange, exchangeCandleSubscription.ExchangeSpecificInterval);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the flag before base.Dispose so the event helpers and notifiers stop at once;
    /// base.Dispose sets it again.
    /// </summary>
    public override void Dispose()
    {
        _disposed = true;
        base.Dispose();
    }
}
