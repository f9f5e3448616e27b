/*
 * Converts each position's entry quantity, exposure, margin and PnL figures from their native
 * currencies into quote, base and user currencies, and publishes order changes to every subscriber
 * buffer. Each conversion is requested from the position's CurrencyConversions under a string key
 * named after the target field, and the zero-quantity branch removes the PnL keys again. A
 * per-position time throttle, overridden by a dirty flag, limits how often the full conversion
 * pass runs. NotifyOrdersChanged recounts orders, updates the exchange info, converts and
 * snapshots dirty orders, then enqueues one notification per subscriber. The removal notifiers
 * send deleted orders with an empty AddedOrUpdated list, and every notifier logs a failing
 * subscriber and carries on with the rest.
 */
using System.Collections.Concurrent;
using MITEVEX.Core;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.ClientSide;
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.Models;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Enums;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;


namespace MITEVEX.Engine.Exchanges;

public abstract partial class SWExchangeBase : IDisposable, ISWExchange
{
    #region Private Methods    
    #region First Level Parents
    #region Enhancement Methods
    /// <summary>
    /// Refreshes one position's converted values in place; the user currency and entry quantity are
    /// updated on every call, while exposure, margin and PnL conversions run only when the throttle
    /// below lets them through.
    /// </summary>
    private async Task UpdateCustomCurrencyValueOnSinglePosition(SWPosition p)
    {
        p.UserCurrency = _exchangeServicePackage.EngineSettingsService.GetUserBaseCurrency();
        // Runs before the throttle check, so the entry quantity in user currency follows a changed
        // user base currency even on calls that return early.
        p.EntryQuantityInCurrentUserCurrency = await p.CurrencyConversions.CacheConversionAndReturnValue(
        CurrencyConverter,
        "EntryQuantityInCurrentUserCurrency",
        p.QuoteCurrency,
        p.UserCurrency,
        p.EntryQuantityQuoteCurrency,
        Key.ExchangeName, Key.Site);

        // Early exit when the last full pass was recent and nothing marked the position dirty;
        // with a 5 second minimum and a pass 3 seconds ago the method returns, but the same case
        // with IsDirtyForCurrencyConversion set goes on.
        if ((SWDateTime.UTCNow - p.LastCurrencyConversionTime) < TimeSpan.FromSeconds(_minSecondsBetweenCurrencyConversions)
                        && !p.IsDirtyForCurrencyConversion)
        {
            return;
        }

        // The branch is picked by the currency the exchange reported exposure in, and the other
        // two exposure fields are derived from that one.
        if (p.ExposureCurrency == p.BaseCurrency)
        {
            // A missing base exposure only logs a one-time warning; the exposure fields keep their
            // previous values and the margin and PnL steps below still run.
            if (!p.ExposureBaseCurrency.HasValue)
            {
                await Logger.LogWarningMessageOnce("Exposure in Base Currency was not set for a position in SymbolSW " + p.SymbolSW +
                                    " on Exchange " + Key.ExchangeName +
                                    ". Exposures for this instrument could not be calculated. Please navigate to Help -> Report an Issue and" +
                                    " send the logs to the development team.");
            }
            else
            {
                // The sign is flipped for the quote side, so a base exposure of 2 is converted as
                // -2 into quote currency, giving the opposite side of the same holding.
                p.ExposureQuoteCurrency = await p.CurrencyConversions.CacheConversionAndReturnValue(
                    CurrencyConverter,
                    "ExposureQuoteCurrency",
                    p.BaseCurrency,
                    p.QuoteCurrency,
                    -1.0m * p.ExposureBaseCurrency,
                    Key.ExchangeName, Key.Site);

                // Unlike the quote conversion, the user-currency exposure uses the unnegated base
                // exposure, so it keeps the sign of the reported exposure.
                p.ExposureUserCurrency = await p.CurrencyConversions.CacheConversionAndReturnValue(
                    CurrencyConverter,
                    "ExposureUserCurrency",
                    p.BaseCurrency,
                    p.UserCurrency,
                    p.ExposureBaseCurrency,
                    Key.ExchangeName, Key.Site);
            }

        }
        else if (p.ExposureCurrency == p.QuoteCurrency)
        {
            // Mirror of the base branch: a missing quote exposure logs once and leaves the
            // exposure fields untouched.
            if (!p.ExposureQuoteCurrency.HasValue)
            {
                await Logger.LogWarningMessageOnce("Exposure in Quote Currency was not set for a position in SymbolSW " + p.SymbolSW +
                                    " on Exchange " + Key.ExchangeName +
                                    ". Exposures for this instrument could not be calculated. Please navigate to Help -> Report an Issue and" +
                                    " send the logs to the development team.");
            }
            else
            {
                // The base-side value is the negated quote exposure converted into base currency,
                // matching the sign rule of the base branch.
                p.ExposureBaseCurrency = await p.CurrencyConversions.CacheConversionAndReturnValue(
                    CurrencyConverter,
                    "ExposureBaseCurrency",
                    p.QuoteCurrency,
                    p.BaseCurrency,
                    -1.0m * p.ExposureQuoteCurrency,
                    Key.ExchangeName, Key.Site);

                // The user-currency value again uses the unnegated quote exposure.
                p.ExposureUserCurrency = await p.CurrencyConversions.CacheConversionAndReturnValue(
                    CurrencyConverter,
                    "ExposureUserCurrency",
                    p.QuoteCurrency,
                    p.UserCurrency,
                    p.ExposureQuoteCurrency,
                    Key.ExchangeName, Key.Site);
            }

        }
        else
        {
            // Neither currency matches, for example when ExposureCurrency is unset, so no exposure
            // is converted but the method still continues to the margin and PnL steps.
            await Logger.LogWarningMessageOnce("ExposureCurrency was not set for a position in SymbolSW " + p.SymbolSW +
                                    " on Exchange " + Key.ExchangeName +
                                    ". Exposures for this instrument could not be calculated. Please navigate to Help -> Report an Issue and" +
                                    " send the logs to the development team.");
        }


        // Margins always come from the settlement currency; initial, maintenance and total are
        // each converted into quote, base and user currency, nine conversions in all.
        p.MarginInitialQuoteCurrency = await p.CurrencyConversions.CacheConversionAndReturnValue(
                            CurrencyConverter,
                            "MarginInitialQuoteCurrency",
                            p.SettlementCurrency,
                            p.QuoteCurrency,
                            p.MarginInitialSettlementCurrency,
                            Key.ExchangeName, Key.Site);

        p.MarginMaintenanceQuoteCurrency = await p.CurrencyConversions.CacheConversionAndReturnValue(
                            CurrencyConverter,
                            "MarginMaintenanceQuoteCurrency",
                            p.SettlementCurrency,
                            p.QuoteCurrency,
                            p.MarginMaintenanceSettlementCurrency,
                            Key.ExchangeName, Key.Site);

        p.MarginTotalQuoteCurrency = await p.CurrencyConversions.CacheConversionAndReturnValue(
                            CurrencyConverter,
                            "MarginTotalQuoteCurrency",
                            p.SettlementCurrency,
                            p.QuoteCurrency,
                            p.MarginTotalSettlementCurrency,
                            Key.ExchangeName, Key.Site);

        p.MarginInitialBaseCurrency = await p.CurrencyConversions.CacheConversionAndReturnValue(
                            CurrencyConverter,
                            "MarginInitialBaseCurrency",
                            p.SettlementCurrency,
                            p.BaseCurrency,
                            p.MarginInitialSettlementCurrency,
                            Key.ExchangeName, Key.Site);

        p.MarginMaintenanceBaseCurrency = await p.CurrencyConversions.CacheConversionAndReturnValue(
                            CurrencyConverter,
                            "MarginMaintenanceBaseCurrency",
                            p.SettlementCurrency,
                            p.BaseCurrency,
                            p.MarginMaintenanceSettlementCurrency,
                            Key.ExchangeName, Key.Site);

        p.MarginTotalBaseCurrency = await p.CurrencyConversions.CacheConversionAndReturnValue(
                            CurrencyConverter,
                            "MarginTotalBaseCurrency",
                            p.SettlementCurrency,
                            p.BaseCurrency,
                            p.MarginTotalSettlementCurrency,
                            Key.ExchangeName, Key.Site);

        p.MarginInitialUserCurrency = await p.CurrencyConversions.CacheConversionAndReturnValue(
                            CurrencyConverter,
                            "MarginInitialUserCurrency",
                            p.SettlementCurrency,
                            p.UserCurrency,
                            p.MarginInitialSettlementCurrency, Key.ExchangeName, Key.Site);

        p.MarginMaintenanceUserCurrency = await p.CurrencyConversions.CacheConversionAndReturnValue(
                            CurrencyConverter,
                            "MarginMaintenanceUserCurrency",
                            p.SettlementCurrency,
                            p.UserCurrency,
                            p.MarginMaintenanceSettlementCurrency, Key.ExchangeName, Key.Site);

        p.MarginTotalUserCurrency = await p.CurrencyConversions.CacheConversionAndReturnValue(
                            CurrencyConverter,
                            "MarginTotalUserCurrency",
                            p.SettlementCurrency,
                            p.UserCurrency,
                            p.MarginTotalSettlementCurrency, Key.ExchangeName, Key.Site);

        // PnL is converted only while the position has a non-zero quantity; a flat position takes
        // the clearing branch instead.
        if (p.QuantityExchange != 0)
        {
            p.UnrealisedPnLQuoteCurrency = await p.CurrencyConversions.CacheConversionAndReturnValue(
                            CurrencyConverter,
                            "UnrealisedPnLQuoteCurrency",
                            p.SettlementCurrency,
                            p.QuoteCurrency,
                            p.UnrealisedPnLSettlementCurrency, Key.ExchangeName, Key.Site);

            p.RealisedPnLQuoteCurrency = await p.CurrencyConversions.CacheConversionAndReturnValue(
                            CurrencyConverter,
                            "RealisedPnLQuoteCurrency",
                            p.SettlementCurrency,
                            p.QuoteCurrency,
                            p.RealisedPnLSettlementCurrency, Key.ExchangeName, Key.Site);

            p.TotalPnLQuoteCurrency = await p.CurrencyConversions.CacheConversionAndReturnValue(
                            CurrencyConverter,
                            "TotalPnLQuoteCurrency",
                            p.SettlementCurrency,
                            p.QuoteCurrency,
                            p.TotalPnLSettlementCurrency, Key.ExchangeName, Key.Site);

            p.UnrealisedPnLBaseCurrency = await p.CurrencyConversions.CacheConversionAndReturnValue(
                            CurrencyConverter,
                            "UnrealisedPnLBaseCurrency",
                            p.SettlementCurrency,
                            p.BaseCurrency,
                            p.UnrealisedPnLSettlementCurrency, Key.ExchangeName, Key.Site);

            p.RealisedPnLBaseCurrency = await p.CurrencyConversions.CacheConversionAndReturnValue(
                            CurrencyConverter,
                            "RealisedPnLBaseCurrency",
                            p.SettlementCurrency,
                            p.BaseCurrency,
                            p.RealisedPnLSettlementCurrency, Key.ExchangeName, Key.Site);

            p.TotalPnLBaseCurrency = await p.CurrencyConversions.CacheConversionAndReturnValue(
                            CurrencyConverter,
                            "TotalPnLBaseCurrency",
                            p.SettlementCurrency,
                            p.BaseCurrency,
                            p.TotalPnLSettlementCurrency, Key.ExchangeName, Key.Site);

            p.UnrealisedPnLUserCurrency = await p.CurrencyConversions.CacheConversionAndReturnValue(
                            CurrencyConverter,
                            "UnrealisedPnLUserCurrency",
                            p.SettlementCurrency,
                            p.UserCurrency,
                            p.UnrealisedPnLSettlementCurrency, Key.ExchangeName, Key.Site);

            p.RealisedPnLUserCurrency = await p.CurrencyConversions.CacheConversionAndReturnValue(
                            CurrencyConverter,
                            "RealisedPnLUserCurrency",
                            p.SettlementCurrency,
                            p.UserCurrency,
                            p.RealisedPnLSettlementCurrency, Key.ExchangeName, Key.Site);           
                
            p.TotalPnLUserCurrency = await p.CurrencyConversions.CacheConversionAndReturnValue(
                            CurrencyConverter,
                            "TotalPnLUserCurrency",
                            p.SettlementCurrency,
                            p.UserCurrency,
                            p.TotalPnLSettlementCurrency, Key.ExchangeName, Key.Site);
            
            
        }
        else
        {
            // For a flat position each converted PnL field is set to null and its entry is removed
            // from CurrencyConversions, so later passes start without those stored entries; the
            // discarded value in c is not used.
            p.UnrealisedPnLQuoteCurrency = null;
            p.CurrencyConversions.TryRemove("UnrealisedPnLQuoteCurrency", out var c);
            p.RealisedPnLQuoteCurrency = null;
            p.CurrencyConversions.TryRemove("RealisedPnLQuoteCurrency", out c);
            p.TotalPnLQuoteCurrency = null;
            p.CurrencyConversions.TryRemove("TotalPnLQuoteCurrency", out c);
            p.UnrealisedPnLBaseCurrency = null;
            p.CurrencyConversions.TryRemove("UnrealisedPnLBaseCurrency", out c);
            p.RealisedPnLBaseCurrency = null;
            p.CurrencyConversions.TryRemove("RealisedPnLBaseCurrency", out c);
            p.TotalPnLBaseCurrency = null;
            p.CurrencyConversions.TryRemove("TotalPnLBaseCurrency", out c);
            p.UnrealisedPnLUserCurrency = null;
            p.CurrencyConversions.TryRemove("UnrealisedPnLUserCurrency", out c);
            p.RealisedPnLUserCurrency = null;
            p.CurrencyConversions.TryRemove("RealisedPnLUserCurrency", out c);
            p.TotalPnLUserCurrency = null;
            p.CurrencyConversions.TryRemove("TotalPnLUserCurrency", out c);
        }

        // The timestamp and dirty flag change only at the end of a full pass, so the throttle
        // window counts from the last completed pass and an early return leaves both as they were.
        p.LastCurrencyConversionTime = SWDateTime.UTCNow;
        p.IsDirtyForCurrencyConversion = false;
    }

    /// <summary>
    /// Starts a conversion task for every position before awaiting any of them, so positions are
    /// processed concurrently; being virtual, a derived exchange can replace this step.
    /// </summary>
    protected virtual async Task UpdateCustomCurrencyValuesOnPositions(List<SWPosition> positions)
    {
        await Task.WhenAll(
                    positions.Select(p => UpdateCustomCurrencyValueOnSinglePosition(p))
                .ToList())
            .WithAggregatedExceptions();
    }
    #endregion

    #region Notification Methods

    /// <summary>
    /// Sends one removal notification per subscriber; every notification holds the same
    /// deletedOrderDTOs list instance, so the caller should not change that list afterwards.
    /// </summary>
    private async Task NotifyOrdersRemoved(List<SWOrderDTO> deletedOrderDTOs)
    {
        foreach (var s in _orderDeltaSubscribers)
        {
            try
            {
                // Subscribers with a null key are skipped and get nothing.
                if (s.Key is null)
                {
                    continue;
                }

                var buffer = s.Value;

                var notification = new SWOrderNotification
                {
                    ApiKeyUniqueId = Key.UniqueId,
                    AddedOrUpdated = new List<SWOrderDTO>(),
                    Deleted = deletedOrderDTOs
                };

                // Each enqueue is awaited in turn, so a slow buffer delays the subscribers after
                // it, and the surrounding try logs a failure without stopping the loop.
                await buffer.Enqueue(notification);
            }
            catch (Exception e)
            {
                await Logger.Error(e, nameof(NotifyOrdersRemoved));
            }
        }
    }

    /// <summary>
    /// Reports every order currently held in _orders as deleted; the list is read at send time, so
    /// calling this after _orders has been emptied would send empty removals.
    /// </summary>
    protected async Task NotifyAllOrdersRemoved()
    {
        foreach (var s in _orderDeltaSubscribers)
        {
            try
            {
                if (s.Key is null)
                {
                    continue;
                }

                var buffer = s.Value;

                var notification = new SWOrderNotification
                {
                    ApiKeyUniqueId = Key.UniqueId,
                    AddedOrUpdated = new List<SWOrderDTO>(),
                    Deleted = _orders.Select(x => x.Value.GetDTO()).ToList()
                };

                await buffer.Enqueue(notification);
            }
            catch (Exception e)
            {
                // A failure for one subscriber is logged and the loop continues with the next one.
                await Logger.Error(e, nameof(NotifyAllOrdersRemoved));
            }
        }
    }

    /// <summary>
    /// Publishes order counts to the exchange info and then sends the orders flagged dirty to every
    /// subscriber as added or updated.
    /// </summary>
    protected async Task NotifyOrdersChanged()
    {
        // Once the exchange info is disposed nothing is counted or sent, and dirty flags stay set.
        if (_swExchangeInfo.IsDisposed)
        {
            return;
        }

        #region SWExchangeInfoUpdateAndNotification

        var orders = _orders.ValuesList;
        // One pass over the orders both counts active orders and collects dirty ones; an order can
        // be in both groups.
        var activeOrdersCount = 0;
        var dirtyOrders = new List<SWOrder>();

        foreach (var o in orders)
        {
            if (o.IsActive)
            {
                activeOrdersCount++;
            }

            if (o.IsDirty)
            {
                dirtyOrders.Add(o);
            }
        }

        _swExchangeInfo.ActiveOrdersCount = activeOrdersCount;
        // The removed count is taken from the size of _removedCompletedUnfilledOrderIds, not from
        // the orders walked above.
        _swExchangeInfo.RemovedCompletedOrdersCount = _removedCompletedUnfilledOrderIds.Count;

        // The exchange info is notified on every call, even when no order is dirty and no order
        // notification follows.
        await NotifySWExchangeInfoChanged();

        #endregion

        // Client-side exchanges skip the order currency conversion, and their DTOs carry whatever
        // converted values the orders already hold.
        if (this is not ClientSideSWExchange)
        {
            await UpdateCustomCurrencyValuesOnOrders(dirtyOrders);           
        }

        // The DTOs are built after conversion so they carry the converted values; each order's
        // dirty flag is cleared right after its snapshot, so an unchanged order is not sent again
        // on the next call.
        List<SWOrderDTO> dirtyDTOs = new(dirtyOrders.Count);
        foreach (var o in dirtyOrders)
        {
            dirtyDTOs.Add(o.GetDTO());
            o.IsDirty = false;
        }

        // When no order was dirty, subscribers receive nothing.
        if (dirtyDTOs.Count > 0)
        {
            foreach (var s in _orderDeltaSubscribers)
            {
                try
                {
                    if (s.Key is null)
                    {
                        continue;
                    }

                    var buffer = s.Value;

                    // The same dirtyDTOs list is shared by every subscriber's notification.
                    var notification = new SWOrderNotification
                    {
                        ApiKeyUniqueId = Key.UniqueId,
                        AddedOrUpdated = dirtyDTOs
                    };

                    await buffer.Enqueue(notification);
                }
                catch (Exception e)
                {
                    // A failing subscriber is logged and the remaining subscribers still receive
                    // the update.
                    await Logger.Error(e, nameof(NotifyOrdersChanged));
                }
            }
        }
    }

    /// <summary>
    /// Starts a conversion for every dirty order before awaiting any, so orders are converted
    /// concurrently and the call completes only after all of them finish.
    /// </summary>
    private async Task UpdateCustomCurrencyValuesOnOrders(List<SWOrder> orders)
    {
        await Task.WhenAll(
                    orders.Select(o => UpdateCustomCurrencyValueOnSingleOrder(o))
                .ToList())
            .WithAggregatedExceptions();
    }
    #endregion

    #endregion
    #endregion
}
