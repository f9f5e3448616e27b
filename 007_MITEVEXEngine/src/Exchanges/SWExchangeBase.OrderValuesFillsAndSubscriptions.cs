/*
 * Keeps orders and fills priced in the user's chosen base currency, and pushes fill and
 * reconciliation events out to registered subscribers. NotifyFills takes only dirty fills,
 * converts them in parallel, turns them into DTOs and clears their dirty flags, then queues one
 * shared notification on each subscriber's buffer. Order conversion recomputes fees in base, quote
 * and user currency from whichever currency the exchange charged. The factory helpers stamp new
 * balances, positions, orders and fills with this key's identity before hashing them. The
 * subscription readers turn each non-empty subscriber collection into a list of subscription
 * entries.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ConcurrentCollections;
using MessagePack;
using NuGet.Versioning;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.Models;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;

namespace MITEVEX.Engine.Exchanges
{
    public abstract partial class SWExchangeBase : IDisposable, ISWExchange
    {
        /// <summary>
        /// Refreshes an order's fee and filled-quantity values in the current user base currency,
        /// mutating the order in place.
        /// </summary>
        private async Task UpdateCustomCurrencyValueOnSingleOrder(SWOrder order)
        {
            // Read fresh on every call, so a change to the user's base currency is applied on the
            // next update of this order.
            var userBaseCurrency = _exchangeServicePackage.EngineSettingsService.GetUserBaseCurrency();

            // An order last priced in a different, non-empty user currency has stale user-currency
            // fees and is marked for reconversion. An empty UserCurrency alone does not set the
            // flag.
            if (!string.IsNullOrEmpty(order.UserCurrency) && userBaseCurrency != order.UserCurrency)
            {
                order.FeeToBeConverted = true;
            }

            order.UserCurrency = userBaseCurrency;

            // A zero ExchangeFee skips every conversion, but the flag is still cleared below.
            if (order.FeeToBeConverted && order.ExchangeFee != 0)
            {
                // Fee charged in base currency: base fee is taken as-is, then quote and user
                // values are derived from it. If the base fee already equals ExchangeFee, this
                // test fails and control moves on to the later branches, ending in the catch-all
                // conversion if no other currency matches.
                if (order.ExchangeFeeCurrency == order.BaseCurrency && order.ExchangeFee != order.FeesBaseCurrency)
                {
                    order.FeesBaseCurrency = order.ExchangeFee;
                    order.FeesQuoteCurrency = await order.CurrencyConversions.CacheConversionAndReturnValue(CurrencyConverter, "FeesQuoteCurrency", order.BaseCurrency, order.QuoteCurrency, order.FeesBaseCurrency, Key.ExchangeName, Key.Site);
                    order.FeesUserCurrency = await order.CurrencyConversions.CacheConversionAndReturnValue(CurrencyConverter, "FeesUserCurrency", order.BaseCurrency, order.UserCurrency, order.FeesBaseCurrency, Key.ExchangeName, Key.Site);
                }
                else if (order.ExchangeFeeCurrency == order.QuoteCurrency && order.ExchangeFee != order.FeesQuoteCurrency)
                {
                    order.FeesQuoteCurrency = order.ExchangeFee;
                    order.FeesBaseCurrency = await order.CurrencyConversions.CacheConversionAndReturnValue(CurrencyConverter, "FeesBaseCurrency", order.QuoteCurrency, order.BaseCurrency, order.FeesQuoteCurrency, Key.ExchangeName, Key.Site);
                    order.FeesUserCurrency = await order.CurrencyConversions.CacheConversionAndReturnValue(CurrencyConverter, "FeesUserCurrency", order.QuoteCurrency, order.UserCurrency, order.FeesQuoteCurrency, Key.ExchangeName, Key.Site);
                }
                else if (order.ExchangeFeeCurrency == order.UserCurrency && order.ExchangeFee != order.FeesUserCurrency)
                {
                    order.FeesUserCurrency = order.ExchangeFee;
                    order.FeesBaseCurrency = await order.CurrencyConversions.CacheConversionAndReturnValue(CurrencyConverter, "FeesBaseCurrency", order.UserCurrency, order.BaseCurrency, order.FeesUserCurrency, Key.ExchangeName, Key.Site);
                    order.FeesQuoteCurrency = await order.CurrencyConversions.CacheConversionAndReturnValue(CurrencyConverter, "FeesQuoteCurrency", order.UserCurrency, order.QuoteCurrency, order.FeesUserCurrency, Key.ExchangeName, Key.Site);
                }
                else
                {
                    order.FeesBaseCurrency = await order.CurrencyConversions.CacheConversionAndReturnValue(CurrencyConverter, "FeesBaseCurrency", order.ExchangeFeeCurrency, order.BaseCurrency, order.ExchangeFee, Key.ExchangeName, Key.Site);
                    order.FeesQuoteCurrency = await order.CurrencyConversions.CacheConversionAndReturnValue(CurrencyConverter, "FeesQuoteCurrency", order.ExchangeFeeCurrency, order.QuoteCurrency, order.ExchangeFee, Key.ExchangeName, Key.Site);
                    order.FeesUserCurrency = await order.CurrencyConversions.CacheConversionAndReturnValue(CurrencyConverter, "FeesUserCurrency", order.ExchangeFeeCurrency, order.UserCurrency, order.ExchangeFee, Key.ExchangeName, Key.Site);
                }
                // Stamped only when a conversion was attempted for a non-zero fee.
                order.LastCurrencyConversionTime = DateTime.UtcNow;
            }
            // Cleared unconditionally, so a later call reconverts only if the currency-change
            // check above sets the flag again.
            order.FeeToBeConverted = false;

            // Orders with no filled quantity keep their previous FilledQuantityUserCurrency.
            if (order.FilledQuantity.HasValue)
            {
                //Since it is trivial to convert the DefaultQuantity (whether it is Base or Multiplier), we
                //will just provide the user currency conversion of the FilledQuantity here.

                if (!TryGetAccountInstrumentInternal(order.SymbolSW, out var accountInstrument))
                {
                    await Logger.LogWarningMessageOnce(
                        $"Could not look up AccountInstrument {order.SymbolSW} on Exchange {Key.ExchangeName} to calculate Filled Quantity in user Currency. This can have a significant impact if the user is running bots.");
                }
                else
                {
                    // The rate source is the multiplier currency for multiplier-quoted
                    // instruments, otherwise the default quantity currency.
                    var fromCurrency = accountInstrument.DefaultQuantityCurrencyType ==
                                       CurrencyType.MultiplierCurrency
                        ? accountInstrument.GetMultiplierCurrency()
                        : accountInstrument.GetDefaultQuantityCurrency();

                    // Converting one unit gives a per-unit exchange rate to the user currency.
                    var conv = await _exchangeServicePackage.TheCurrencyConverter.ConvertCurrency(
                        fromCurrency, order.UserCurrency,
                        1, Key.ExchangeName, Key.Site);

                    // A failed conversion leaves FilledQuantityUserCurrency unchanged and logs a
                    // single warning.
                    if (!conv.ReturnedValue.HasValue)
                    {
                        await Logger.LogWarningMessageOnce(
                            $"Could not perform a currency conversion on an order for {order.SymbolSW} on Exchange {Key.ExchangeName} to calculate available Filled Quantity in User Currency. This can have a significant impact if you are running bots.");
                    }
                    else
                    {
                        var exchangeRateFromDefaultCurrency = conv.ReturnedValue.Value;
                        var multiplier = accountInstrument.Multiplier.GetValueOrDefault(1m);

                        // For multiplier instruments the rate is scaled by Multiplier, which
                        // defaults to 1 when unset. Example: rate 2.0, Multiplier 0.001 and
                        // FilledQuantity 500 give 500 × 0.002 = 1.0 in user currency.
                        var exchangeRateFromBase = accountInstrument.DefaultQuantityCurrencyType ==
                                                   CurrencyType.MultiplierCurrency
                            ? exchangeRateFromDefaultCurrency * multiplier
                            : exchangeRateFromDefaultCurrency;

                        order.FilledQuantityUserCurrency = order.FilledQuantity.Value * exchangeRateFromBase;
                    }
                }
                // Stamped whenever a filled quantity exists, even if the instrument lookup or the
                // conversion failed.
                order.LastCurrencyConversionTime = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Sends every subscriber a notification that lists each fill in _fills as deleted, with an
        /// empty added list. Unlike NotifyFills, it does not check whether the exchange is
        /// disposed.
        /// </summary>
        protected async Task NotifyAllFillsRemoved()
        {
            foreach (var (callback, buffer) in _fillDeltaSubscribers)
            {
                try
                {
                    // Subscribers are stored as callback/buffer pairs, and a null callback means
                    // nothing is sent to that buffer.
                    if (callback == null) continue;
                    // A fresh notification and deleted list are built per subscriber, so each
                    // buffer gets its own snapshot of _fills taken at that moment.
                    var fn = new SWFillNotification()
                    {
                        ApiKeyUniqueId = Key.UniqueId,
                        AddedOrUpdated = new List<SWFillDTO>(),
                        Deleted = _fills.Select(x => x.Value.GetDTO()).ToList()
                    };
                    await buffer.Enqueue(fn);
                }
                catch (Exception e)
                {
                    await Logger.Error(e, "NotifyAllFillsRemoved");
                }
            }
        }

        /// <summary>
        /// Only fills flagged IsDirty are converted and sent. Clean fills in the input list are
        /// ignored.
        /// </summary>
        protected async Task NotifyFills(List<SWFill> fills)
        {
            if (_swExchangeInfo.IsDisposed) return;

            var dirtyFills = new List<SWFill>();
            foreach (var f in fills)
            {
                if (f.IsDirty)
                {
                    dirtyFills.Add(f);
                }
            }

            // Exceptions from the parallel conversions propagate out of this method. In that case
            // no DTOs are built and the dirty flags stay set, so those fills are sent on a later
            // call.
            await UpdateCustomCurrencyValuesOnFills(dirtyFills);
            var dirtyFillDTOs = new List<SWFillDTO>(dirtyFills.Count);
            foreach (var f in dirtyFills)
            {
                dirtyFillDTOs.Add(f.GetDTO());
                // The flag is cleared as soon as the DTO is taken, before delivery. A fill is not
                // sent again unless something marks it dirty once more.
                f.IsDirty = false;
            }

            if (dirtyFillDTOs.Count == 0)
            {
                // Nothing is published when no fill was dirty, so subscribers never receive an
                // empty delta.
                return;
            }

            // This one notification instance is queued on every subscriber's buffer.
            var fn = new SWFillNotification()
            {
                ApiKeyUniqueId = Key.UniqueId,
                AddedOrUpdated = dirtyFillDTOs,
            };
            
            foreach (var (callback, buffer) in _fillDeltaSubscribers)
            {
                try
                {
                    if (callback == null) continue;
                    await buffer.Enqueue(fn);
                }
                catch (Exception e)
                {
                    await Logger.Error(e, "NotifyFills");
                }
            }
        }

        /// <summary>
        /// Converts all fills concurrently and waits for every task. The WithAggregatedExceptions
        /// extension decides how failures are combined.
        /// </summary>
        private async Task UpdateCustomCurrencyValuesOnFills(List<SWFill> fills)
        {
            await Task.WhenAll(fills.Select(f => UpdateCustomCurrencyValueOnSingleFill(f)).ToList())
                .WithAggregatedExceptions();
        }

        /// <summary>
        /// Same filled-quantity conversion as for orders, but fills carry no fee conversion.
        /// UserCurrency is always overwritten with the current base currency.
        /// </summary>
        private async Task UpdateCustomCurrencyValueOnSingleFill(SWFill fill)
        {
            var userBaseCurrency = _exchangeServicePackage.EngineSettingsService.GetUserBaseCurrency();
            fill.UserCurrency = userBaseCurrency;
            // A zero quantity is set straight to zero without an instrument lookup or a conversion
            // call.
            if (fill.FilledQuantity == decimal.Zero)
            {
                fill.FilledQuantityUserCurrency = decimal.Zero;
            }
            else
            {
                //Since it is trivial to convert the DefaultQuantity (whether it is Base or Multiplier), we
                //will just provide the user currency conversion of the FilledQuantity here.

                if (!TryGetAccountInstrumentInternal(fill.SymbolSW, out var accountInstrument))
                {
                    Logger?.LogWarningMessageOnce(
                        $"Could not look up AccountInstrument {fill.SymbolSW} on Exchange {Key.ExchangeName} to calculate Filled Quantity in user Currency. This can have a significant impact if the user is running bots.");
                }
                else
                {
                    var fromCurrency = accountInstrument.DefaultQuantityCurrencyType ==
                                       CurrencyType.MultiplierCurrency
                        ? accountInstrument.GetMultiplierCurrency()
                        : accountInstrument.GetDefaultQuantityCurrency();

                    var conv = await _exchangeServicePackage.TheCurrencyConverter.ConvertCurrency(
                        fromCurrency, fill.UserCurrency,
                        1, Key.ExchangeName, Key.Site);

                    // On failure FilledQuantityUserCurrency keeps its previous value.
                    if (!conv.ReturnedValue.HasValue)
                    {
                        Logger?.LogWarningMessageOnce(
                            $"Could not perform a currency conversion on a fill for {fill.SymbolSW} on Exchange {Key.ExchangeName} to calculate Filled Quantity in User Currency. This can have a significant impact if the user is running bots.");
                    }
                    else
                    {
                        var exchangeRateFromDefaultCurrency = conv.ReturnedValue.Value;
                        var multiplier = accountInstrument.Multiplier.GetValueOrDefault(1m);

                        // Example: for a non-multiplier instrument with a rate of 30000 and
                        // FilledQuantity 0.5, the result is 15000.
                        var exchangeRateFromBase = accountInstrument.DefaultQuantityCurrencyType ==
                                                   CurrencyType.MultiplierCurrency
                            ? exchangeRateFromDefaultCurrency * multiplier
                            : exchangeRateFromDefaultCurrency;

                        fill.FilledQuantityUserCurrency = fill.FilledQuantity * exchangeRateFromBase;
                    }
                }
            }
        }

        /// <summary>
        /// Tells each recon-feedback subscriber that reconciliation gave up on one exchange order.
        /// Callbacks are awaited directly rather than queued on a buffer.
        /// </summary>
        private async Task NotifyOrderReconTriesExceeded(string exchangeOrderId)
        {
            if (_swExchangeInfo.IsDisposed) return;

            foreach (var callback in _reconFeedbackSubscribers)
            {
                try
                {
                    // A new message carrying just this one order id is built for each callback.
                    var r = new ReconTriesExceeded
                    {
                        ApiKeyUniqueId = Key.UniqueId,
                    };
                    r.ExchangeOrderIds.Add(exchangeOrderId);
                    await callback(r);
                }
                catch (Exception e)
                {
                    await Logger.Error(e, "NotifyOrderReconTriesExceeded");
                }
            }
        }
        
        /// <summary>
        /// Picks the currency name used to display a balance. It starts as the raw base currency
        /// and is replaced only when a known display prefix matches and a mapping exists.
        /// </summary>
        protected async Task SetSWBalanceDisplayBaseCurrency(SWBalance balance, bool logMessage = false)
        {
            balance.SWDisplayBaseCurrency = balance.BaseCurrency;

            // Without Bob no mapping is possible, so the default set above stays and a single
            // debug message is logged.
            if (Bob == null)
            {
                await Logger.LogDebugMessageOnce($"Null Bob encountered on {balance.ExchangeName}. Display base currency cannot be mapped. Please ask a developer to look at this.");
                return;
            }

            // Prefixes are tried in descending order of their value. The first prefix that matches
            // and has a mapping wins.
            foreach (var pair in Bob.MultiplierPrefixesForDisplay.OrderByDescending(x => x.Value))
            {
                // Prefix and base currency are both compared in upper case. Example: prefix "x"
                // and base "xabc" become "X" and "XABC", which match.
                var prefix = pair.Key.ToUpper();

                var bc = balance.BaseCurrency.ToUpper();

                if (bc.StartsWith(prefix))
                {
                    // The lookup key is the upper-cased base currency, so mapping keys must be
                    // upper case to be found. If a prefix matches but no entry exists, the loop
                    // keeps trying shorter-ranked prefixes.
                    if (Bob.BaseToDisplayBaseCurrencyMapping.TryGetValue(bc, out var displayBaseCurrency))
                    {
                        balance.SWDisplayBaseCurrency = displayBaseCurrency;

                        if (logMessage)
                        {
                            await Logger.LogInfoMessageOnce($"Set spot base currency for display to {displayBaseCurrency} for {balance.BaseCurrency} on {Bob.ExchangeName}");
                        }
                        
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Balances, positions, orders and fills are all created the same way: identity fields come
        /// from Key, and the hash is computed last so it sees those fields.
        /// </summary>
        protected SWBalance GetNewSWBalance(string uniqueId)
        {
            var swbalance = new SWBalance()
            {
                ExchangeBalanceKey = uniqueId,
                ExchangeName = Key.ExchangeName,
                ExchangeSite = Key.Site,
                AccountName = Key.AccountName,
                ApiKeyUniqueId = Key.UniqueId,
                UserCurrency = _exchangeServicePackage.EngineSettingsService.GetUserBaseCurrency()
            };
            swbalance.SetBalanceHash();
            return swbalance;
        }

        protected SWPosition GetNewSWPosition(string uniqueId)
        {
            var swp = new SWPosition()
            {
                Id = uniqueId,
                ExchangeName = Key.ExchangeName,
                ExchangeSite = Key.Site,
                AccountName = Key.AccountName,
                ApiKeyUniqueId = Key.UniqueId
            };
            swp.SetPositionHash();
            return swp;
        }
        
        protected SWOrder GetNewSWOrder(string orderId)
        {
            var swo = new SWOrder(_exchangeServicePackage.EngineSettingsService.GetUserBaseCurrency())
            {
                Id = orderId,
                ExchangeName = Key.ExchangeName,
                ExchangeSite = Key.Site,
                AccountName = Key.AccountName,
                ApiKeyUniqueId = Key.UniqueId,
            };
            swo.SetOrderHash();
            return swo;
        }

        protected SWFill GetNewSWFill(string uniqueId)
        {
            var swf = new SWFill(_exchangeServicePackage.EngineSettingsService.GetUserBaseCurrency())
            {
                Id = uniqueId,
                ExchangeName = Key.ExchangeName,
                ExchangeSite = Key.Site,
                AccountName = Key.AccountName,
                ApiKeyUniqueId = Key.UniqueId
            };
            swf.SetFillHash();
            return swf;
        }

        /// <summary>
        /// Lists subscriptions across all six channels. Each non-empty channel contributes the
        /// entries that ExchangeUtils builds for its name.
        /// </summary>
        public List<SWSubscription> GetSWSubscriptions()
        {
            var returnList = new List<SWSubscription>();

            if (!_balanceDeltaSubscribers.IsEmpty)
            {
                // The four delta channels are dictionaries keyed by callback, so their keys are
                // copied into a set before being handed to the shared helper.
                var copy = new ConcurrentHashSet<Func<SWBalanceNotification, Task>>(_balanceDeltaSubscribers.Keys);
                returnList.AddRange(ExchangeUtils.GetBasicSWSubscriptions(SWChannel.Balances.ToString(), copy));
            }

            if (!_positionDeltasSubscribers.IsEmpty)
            {
                var copy = new ConcurrentHashSet<Func<SWPositionNotification, Task>>(_positionDeltasSubscribers.Keys);
                returnList.AddRange(ExchangeUtils.GetBasicSWSubscriptions(SWChannel.Positions.ToString(), copy));
            }

            if (!_orderDeltaSubscribers.IsEmpty)
            {
                var copy = new ConcurrentHashSet<Func<SWOrderNotification, Task>>(_orderDeltaSubscribers.Keys);
                returnList.AddRange(ExchangeUtils.GetBasicSWSubscriptions(SWChannel.Orders.ToString(), copy));
            }

            if (!_fillDeltaSubscribers.IsEmpty)
            {
                var copy = new ConcurrentHashSet<Func<SWFillNotification, Task>>(_fillDeltaSubscribers.Keys);
                returnList.AddRange(ExchangeUtils.GetBasicSWSubscriptions(SWChannel.Fills.ToString(), copy));
            }

            // The recon-feedback and account-instrument collections are passed as-is, without a
            // copy.
            if (!_reconFeedbackSubscribers.IsEmpty)
            {
                returnList.AddRange(ExchangeUtils.GetBasicSWSubscriptions(SWChannel.ReconFeedback.ToString(), _reconFeedbackSubscribers));
            }

            if (!_accountInstrumentsSubscribers.IsEmpty)
            {
                returnList.AddRange(ExchangeUtils.GetBasicSWSubscriptions(SWChannel.AccountInstruments.ToString(),
                    _accountInstrumentsSubscribers));
            }

            return returnList;
        }

        /// <summary>
        /// Same listing as the parameterless overload, but each channel's entries are filtered by
        /// ExchangeUtils against the given target object.
        /// </summary>
        public List<SWSubscription> GetSWSubscriptions(object invocationTargetClass)
        {
            var returnList = new List<SWSubscription>();

            // A null target returns an empty list without inspecting any channel.
            if (invocationTargetClass == null)
                return returnList;

            if (!_balanceDeltaSubscribers.IsEmpty)
            {
                var copy = new ConcurrentHashSet<Func<SWBalanceNotification, Task>>(_balanceDeltaSubscribers.Keys);
                returnList.AddRange(ExchangeUtils.GetBasicSWSubscriptions(SWChannel.Balances.ToString(), copy,
                    invocationTargetClass));
            }

            if (!_positionDeltasSubscribers.IsEmpty)
            {
                var copy = new ConcurrentHashSet<Func<SWPositionNotification, Task>>(_positionDeltasSubscribers.Keys);
                returnList.AddRange(ExchangeUtils.GetBasicSWSubscriptions(SWChannel.Positions.ToString(), copy,
                    invocationTargetClass));
            }

            if (!_orderDeltaSubscribers.IsEmpty)
            {
                var copy = new ConcurrentHashSet<Func<SWOrderNotification, Task>>(_orderDeltaSubscribers.Keys);
                returnList.AddRange(ExchangeUtils.GetBasicSWSubscriptions(SWChannel.Orders.ToString(), copy,
                    invocationTargetClass));
            }

            if (!_fillDeltaSubscribers.IsEmpty)
            {
                var copy = new ConcurrentHashSet<Func<SWFillNotification, Task>>(_fillDeltaSubscribers.Keys);
                returnList.AddRange(ExchangeUtils.GetBasicSWSubscriptions(SWChannel.Fills.ToString(), copy,
                    invocationTargetClass));
            }

            if (!_reconFeedbackSubscribers.IsEmpty)
            {
                returnList.AddRange(ExchangeUtils.GetBasicSWSubscriptions(SWChannel.ReconFeedback.ToString(), _reconFeedbackSubscribers, invocationTargetClass));
            }

            if (!_accountInstrumentsSubscribers.IsEmpty)
            {
                returnList.AddRange(ExchangeUtils.GetBasicSWSubscriptions(SWChannel.AccountInstruments.ToString(),
                    _accountInstrumentsSubscribers, invocationTargetClass));
            }

            return returnList;
        }
    }
}
