/*
 * Keeps a session execution algo's feedback current from its private and public feeds, and sizes
 * outgoing orders before they reach the exchange. Order notifications rebuild the aggregate
 * feedback: volume placed, unfilled active volume, filled volume in user currency, average
 * execution price and fees in basis points. Fills, positions, recon failures, order book
 * snapshots, trades and the BobInfo DTO each update their own slice of shared state, and
 * OnOrderBook stores the snapshot that GetCorrectlySizedOrders later reads to estimate a sweep
 * price. Every handler except OnReconFeedback returns early once _disposed is set, and routes
 * failures to HandleExceptionInMainCodePath and then AlgoSpecificExceptionHandling. PlaceOrder and
 * PlaceBatchOrder stamp each order and split it under the instrument's quantity or value limits.
 */
using MessagePack;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Services;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Enums;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Execution;
using ExchangeUtils = MITEVEX.Utilities.ExchangeUtils;
using PrivateModelsExtensions = MITEVEX.Models.DTO.Private.Extensions;
using ModelsExtensions = MITEVEX.Models.DTO.Public.Extensions;
using System.Security.Cryptography;
using ConcurrentCollections;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Utilities;
using InstrumentHelper = MITEVEX.Utilities.InstrumentHelper;
using PrivateModelsModelsExtensions = MITEVEX.Models.DTO.Private.Extensions;
using static System.Math;
using static System.Decimal;

namespace MITEVEX.Engine.Algos.Execution
{
    public abstract partial class SessionAlgoBase<TParams, TFeedback, TExpectations> : ISessionAlgo
        where TParams : ExecutionAlgoParameters
        where TFeedback : ExecutionAlgoFeedbackDTO
        where TExpectations : AlgoExpectations
    {
        /// <summary>
        /// Recomputes every aggregate from the whole _orders dictionary rather than from the
        /// incoming delta, so each notification leaves the feedback consistent with all orders
        /// known so far.
        /// </summary>
        protected virtual async Task OnOrders(SWOrderNotification incoming)
        {
            try
            {
                if (_disposed) return;

                var updatedOrders = UpdateOrdersAndUnfilledOrdersFlag(incoming);

                // Any order id marked for recon that now matches an order Id in _orders counts as
                // resolved, so it is reported and dropped from the set.
                if (!_exchangeOrderIdsMarkedForRecon.IsEmpty)
                {
                    // Matches are collected first and removed after the loop, so the set is not
                    // changed while it is being enumerated.
                    List<string> orderIdsToRemove = new List<string>();
                    foreach (var eoid in _exchangeOrderIdsMarkedForRecon)
                    {
                        var matchingOrder = _orders.Values.FirstOrDefault(x => x.Id == eoid);
                        if (matchingOrder != null)
                        {
                            await AddWarningLogEntryAndNotify($"Algo received information on ExchangeOrderId {eoid}. Please stabilise your internet connectivity to prevent unnecessary delays in order placement.");
                            orderIdsToRemove.Add(eoid);
                        }
                    }
                    orderIdsToRemove.ForEach(x => { _exchangeOrderIdsMarkedForRecon.TryRemove(x); });
                    // This count is reported whenever the set was non-empty on entry, even if
                    // every id was just resolved and the count is zero.
                    await AddWarningLogEntryAndNotify($"There are {_exchangeOrderIdsMarkedForRecon.Count()} orders that are still awaiting recon.");
                }

                // Counts cancelled and fully filled orders as placed; only rejected orders are
                // left out.
                _algoFeedbackBase.VolumePlaced = _orders.Values.Where(o => o.OrderState != OrderState.Rejected)
                            .Sum(x => x.QuantityExchange);

                // This is a deferred query and is evaluated twice. For example, an active order of
                // 10 with 4 filled plus an active order of 5 with nothing filled gives an unfilled
                // volume of 11 and a count of 2.
                var activeOrders = _orders.Values.Where(x => x.IsActive);
                _algoFeedbackBase.UnfilledActiveVolume = activeOrders.Sum(x => x.QuantityExchange - x.FilledQuantity.GetValueOrDefault());
                _algoFeedbackBase.NumberOfActiveOrders = activeOrders.Count();

                var totalFilled = _orders.Values.Sum(o => o.FilledQuantity.GetValueOrDefault());
                // The currency conversion only runs when the filled total has changed, so repeated
                // notifications without new fills make no converter calls.
                if (_algoFeedbackBase.FilledVolume != totalFilled)
                {
                    _algoFeedbackBase.FilledVolume = totalFilled;
                    // For instruments not quoted in multiplier currency, the filled quantity is
                    // already in the default quantity currency and is converted directly.
                    // Otherwise contracts are first turned into multiplier-currency quantity.
                    if (_algoParams.AccountInstrument.DefaultQuantityCurrencyType != CurrencyType.MultiplierCurrency)
                    {
                        var volumeFilled = await _algosServicePackage.TheCurrencyConverter.ConvertCurrency(_algoParams.AccountInstrument.GetDefaultQuantityCurrency(), _algoFeedbackBase.UserCurrencyAtTimeOfCreation, _algoFeedbackBase.FilledVolume, _algoParams.AccountInstrument.ExchangeName, _algoParams.AccountInstrument.ExchangeSite);
                        _algoFeedbackBase.FilledVolumeInUserCurrency = volumeFilled.ReturnedValue;
                    }
                    else
                    {
                        var quantityInMultiplierCurrency = InstrumentHelper.ConvertQuantityFromContractsToMultiplierCurrency(_algoFeedbackBase.FilledVolume, _algoParams.AccountInstrument);
                        var volumeFilled = await _algosServicePackage.TheCurrencyConverter.ConvertCurrency(_algoParams.AccountInstrument.GetMultiplierCurrency(), _algoFeedbackBase.UserCurrencyAtTimeOfCreation, quantityInMultiplierCurrency, _algoParams.AccountInstrument.ExchangeName, _algoParams.AccountInstrument.ExchangeSite);
                        _algoFeedbackBase.FilledVolumeInUserCurrency = volumeFilled.ReturnedValue;
                    }
                }

                // Missing fill quantities or prices count as zero. For example, 2 filled at 100
                // and 3 at 110 give 530, which divided by a filled volume of 5 is 106.
                var totalFilledValue = _orders.Values.Sum(x => x.FilledQuantity.GetValueOrDefault() * x.AveragePrice.GetValueOrDefault());

                // Avoids division by zero; while nothing is filled, AverageExecutionPrice keeps
                // whatever value it already had.
                if (_algoFeedbackBase.FilledVolume != decimal.Zero)
                {
                    _algoFeedbackBase.AverageExecutionPrice = totalFilledValue / _algoFeedbackBase.FilledVolume;
                }

                // Once a currency change is detected, the flag stays set and both fee fields stay
                // null for the rest of the algo's life.
                if (_userCurrencyChangedSinceAlgoCreation == false)
                {
                    if (_orders.Values.Any(o => o.UserCurrency != _algoFeedbackBase.UserCurrencyAtTimeOfCreation))
                    {
                        await AddWarningLogEntryAndNotify($"Detected user currency change! Fee calculations will not be accurate and are therefore set to null.");
                        _userCurrencyChangedSinceAlgoCreation = true;
                        _algoFeedbackBase.ExchangeFeesPaidInUserCurrency = null;
                        _algoFeedbackBase.ExchangeFeesPaidInBasisPoints = null;
                    }
                    else
                    {
                        var feesPaidInUserCurrency = _orders.Values.Sum(x => x.FeesUserCurrency.GetValueOrDefault());
                        // Basis points are only recomputed when the fee total moves.
                        if (_algoFeedbackBase.ExchangeFeesPaidInUserCurrency != feesPaidInUserCurrency)
                        {
                            _algoFeedbackBase.ExchangeFeesPaidInUserCurrency = feesPaidInUserCurrency;
                            if (_algoFeedbackBase.FilledVolumeInUserCurrency.HasValue && _algoFeedbackBase.FilledVolumeInUserCurrency.Value != decimal.Zero)
                            {
                                // For example, fees of 5 on a filled value of 10,000 give 5 /
                                // 10,000 × 10,000 = 5 bps. Abs keeps the result's sign tied to the
                                // fees alone. A null or zero filled value leaves the previous bps
                                // in place.
                                _algoFeedbackBase.ExchangeFeesPaidInBasisPoints = (_algoFeedbackBase.ExchangeFeesPaidInUserCurrency / Abs(_algoFeedbackBase.FilledVolumeInUserCurrency.Value)) * 10000;
                            }
                        }
                    }
                }


                // The flag makes the unsubscribe start at most once, even if later notifications
                // still meet the condition.
                if (ShouldUnsubscribeFromPrivateData() == true)
                {
                    if (_unsubscribedFromPrivateData == false)
                    {
                        var time = GetPrivateDataUnsubscribeWaitTimeMilliseconds();
                        UnsubscribeFromPrivateDataIntheBackground(time);
                        _unsubscribedFromPrivateData = true;
                    }
                }

                // Listeners receive only the orders returned by the update step, and only after
                // all aggregates above are refreshed.
                await NotifyOrdersChanged(updatedOrders);

                await AddLogEntryAndNotify(_algoFeedbackBase, true, false);
            }
            catch (Exception ex)
            {
                // The handlers themselves are also guarded, so no exception escapes back to the
                // feed that raised the notification.
                try
                {
                    await HandleExceptionInMainCodePath(ex);
                    await AlgoSpecificExceptionHandling(ex);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Keeps only fills whose SourceGuid is this algo's guid. A new fill id is added, and a
        /// known one is updated in place on the stored instance.
        /// </summary>
        protected virtual async Task OnFills(SWFillNotification fn)
        {
            try
            {
                if (_disposed) return;

                foreach (var fill in fn.AddedOrUpdated)
                {
                    if (fill.SourceGuid == GetAlgoGuid())
                    {
                        if (!_fills.TryGetValue(fill.Id, out var existingFill))
                        {
                            _fills.TryAdd(fill.Id, fill);
                        }
                        else
                        {
                            SWModelsDTOPrivateExtensions.Update(existingFill, fill);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await HandleExceptionInMainCodePath(ex);
                    await AlgoSpecificExceptionHandling(ex);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The notification content is not read; any position change just triggers the reduce-only
        /// stop check.
        /// </summary>
        private async Task OnPositions(SWPositionNotification incoming)
        {
            try
            {
                if (_disposed) return;

                await StopReduceOnlyAlgoIfNecessary();
            }
            catch (Exception ex)
            {
                try
                {
                    await HandleExceptionInMainCodePath(ex);
                    await AlgoSpecificExceptionHandling(ex);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Has no disposal check or exception guard. It stops the algo only when stopping on recon
        /// failure is enabled, the algo has orders in recon, and at least one given-up id is among
        /// its own marked ids.
        /// </summary>
        private async Task OnReconFeedback(ReconTriesExceeded exceeded)
        {
            if (AlgoShouldStopWhenReconFails == true && ThereAreAlgoOrdersInRecon == true)
            {
                var orderIds = _exchangeOrderIdsMarkedForRecon.Intersect(exceeded.ExchangeOrderIds);
                if (orderIds.Count() > 0)
                {
                    foreach(var orderId in orderIds)
                    {
                        await AddWarningLogEntryAndNotify($"Algo received notification that Sandwich gave up on trying to recon ExchangeOrderId {orderId}");
                    }
                    // Each matching id gets its own warning, then the algo is stopped once with
                    // ReconFailed.
                    await Stop(AlgorithmStopReason.ReconFailed);
                }
            }
        }

        /// <summary>
        /// The snapshot is stored before anything else, so later sizing in GetCorrectlySizedOrders
        /// sees the latest book even if the estimates below fail.
        /// </summary>
        protected virtual async Task OnOrderBook(OrderBookSnapshot obs)
        {
            try
            {
                if (_disposed) return;

                _orderbookSnapshot = obs;

                // Set once, from the first snapshot deep enough to fill the whole volume; thinner
                // books leave it null, so later snapshots try again.
                if (_algoFeedbackBase.SweepPriceAtAlgoStart.HasValue == false)
                {
                    var totalVolumeToPlace = _algoFeedbackBase.TotalVolumeToPlace;
                    var estimate = _orderbookSnapshot.EstimateMarketFill(_algoFeedbackBase.TotalVolumeToPlace);
                    if(estimate.FilledSize == totalVolumeToPlace)
                    {
                        if(estimate.AveragePrice.HasValue == true)
                        {
                            _algoFeedbackBase.SweepPriceAtAlgoStart = estimate.AveragePrice!.Value;
                            await AddLogEntryAndNotify(_algoFeedbackBase, true, false);
                        }
                    }
                }

                // Throttled to once per two seconds, but the timestamp only advances on a
                // successful full-fill estimate, so a thin book is retried on every snapshot.
                if (_clock.UTCNow > _lastTimeWeCalculatedPriceToSweepRemainder.AddSeconds(2))
                {
                    // Remaining volume is passed as a signed quantity: a sell with 10 to place and
                    // 4 filled gives -6.
                    var remainingVolume = Abs(_algoFeedbackBase.TotalVolumeToPlace - _algoFeedbackBase.FilledVolume);
                    if (_algoParams.BuySell == BuySell.Sell)
                    {
                        remainingVolume = remainingVolume * decimal.MinusOne;
                    }

                    var estimate = _orderbookSnapshot.EstimateMarketFill(remainingVolume);
                    // Partial estimates are discarded, so PriceToSweepRemainder always reflects a
                    // full sweep of the remainder.
                    if (estimate.FilledSize == remainingVolume)
                    {
                        if (estimate.AveragePrice.HasValue == true)
                        {
                            _lastTimeWeCalculatedPriceToSweepRemainder = _clock.UTCNow;
                            _algoFeedbackBase.PriceToSweepRemainder = estimate.AveragePrice!.Value;
                            await AddLogEntryAndNotify(_algoFeedbackBase, false, false);

                            await AlgoSpecificWouldFillWork(estimate.AveragePrice.Value, remainingVolume);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await HandleExceptionInMainCodePath(ex);
                    await AlgoSpecificExceptionHandling(ex);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Trades feed the last price, the first-two-minutes queue and market volume statistics.
        /// </summary>
        private async Task OnTrades(SWTradeDTO swTrade)
        {
            try
            {
                if (_disposed) return;

                // After the algo has ended, trades later than the end time are ignored unless
                // unfilled orders remain.
                if (_algoInfoBase.EndedUTC != null)
                {
                    if (swTrade.DateTimeUTC > _algoInfoBase.EndedUTC.Value && HasUnfilledOrders() == false)
                    {
                        return;
                    }
                }

                // The first trade seen becomes the arrival price, even if it precedes the algo's
                // start.
                if (_algoFeedbackBase.ArrivalPrice.HasValue == false)
                {
                    _algoFeedbackBase.ArrivalPrice = swTrade.Price;
                    await AddLogEntryAndNotify(_algoFeedbackBase, true, false);
                }

                _tradesCounter++;
                // The counter wraps back to 1 once it exceeds _almostMaxLong, so repeated
                // increments stay within range.
                if (_tradesCounter > _almostMaxLong)
                {
                    _tradesCounter = 1;
                }

                // Trades before the start time, or any trade while no start time exists, only
                // update LastPrice and are left out of market volume and VWAP.
                if (_algoInfoBase.StartedUTC.HasValue)
                {
                    //don't want to process any trades that happened before the algo started
                    if (swTrade.DateTimeUTC >= _algoInfoBase.StartedUTC.Value)
                    {
                        _algoFeedbackBase.LastPrice = swTrade.Price;

                        // Only trades within two minutes after the start are queued.
                        if (_algoInfoBase.StartedUTC.Value.AddMinutes(2) > swTrade.DateTimeUTC)
                        {
                            _tradeQueueForFirstTwoMinutes.Enqueue(swTrade);
                        }
                    }
                    else
                    {
                        _algoFeedbackBase.LastPrice = swTrade.Price;
                        return;
                    }
                }
                else
                {
                    _algoFeedbackBase.LastPrice = swTrade.Price;
                    return;
                }

                // Market VWAP is turnover over volume. For example, trades of 1 at 50 and 3 at 60
                // give 230 / 4 = 57.5.
                _algoFeedbackBase.MarketVolume += swTrade.Volume;
                _algoFeedbackBase.MarketTurnover += (swTrade.Price * swTrade.Volume);

                if (_algoFeedbackBase.MarketVolume != decimal.Zero)
                {
                    _algoFeedbackBase.MarketVWAP = _algoFeedbackBase.MarketTurnover / _algoFeedbackBase.MarketVolume;
                }

                // The algo-specific hook runs after market statistics are updated, so it sees the
                // VWAP that includes this trade.
                await AlgoSpecificOnTradesWork(swTrade);

                await AddLogEntryAndNotify(_algoFeedbackBase, false, false);
            }
            catch (Exception ex)
            {
                try
                {
                    await HandleExceptionInMainCodePath(ex);
                    await AlgoSpecificExceptionHandling(ex);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Keeps only the latest DTO. After the algo has ended, updates are dropped unless unfilled
        /// orders remain.
        /// </summary>
        private async Task OnBobInfo(BobInfoDTO dto)
        {
            try
            {
                if (_disposed) return;

                if (_algoInfoBase.EndedUTC != null)
                {
                    if (HasUnfilledOrders() == false)
                    {
                        return;
                    }
                }

                _bobInfoDTO = dto;
            }
            catch (Exception ex)
            {
                try
                {
                    await HandleExceptionInMainCodePath(ex);
                    await AlgoSpecificExceptionHandling(ex);
                }
                catch (Exception)
                {
                }
            }
        }


        /// <summary>
        /// Orders are stamped with creation source and source guid before sizing.
        /// </summary>
        protected async Task<List<SWPlaceOrderFeedback>> PlaceOrder(SWPlaceOrder order, decimal? priceQuoteCurrency)
        {
            AddOrderCreationSourceAndSourceGuid(order);
            var correctlySizedOrders = await GetCorrectlySizedOrders(order, priceQuoteCurrency);
            // When no split is needed, the original order object is sent through the single-order
            // call, not the entry from the list.
            if(correctlySizedOrders.Count == 1)
            {
                List<SWPlaceOrderFeedback> feedback = new List<SWPlaceOrderFeedback>();
                feedback.Add(await _swExchange.PlaceOrder(order));
                return feedback;
            }

            await AddInfoLogEntryAndNotify($"{_algoInfoBase.AlgoName} algo is splitting an order of {order.Quantity} {_algoParams.AccountInstrument.GetDefaultQuantityCurrency()} into {correctlySizedOrders.Count} sub orders.");

            return await _swExchange.PlaceBatchOrder(correctlySizedOrders);
        }

        /// <summary>
        /// All orders share one priceQuoteCurrency for sizing, and every resulting sub order goes
        /// out in a single batch call. Only orders that were actually split are logged.
        /// </summary>
        protected async Task<List<SWPlaceOrderFeedback>> PlaceBatchOrder(List<SWPlaceOrder> orders, decimal? priceQuoteCurrency)
        {
            List<SWPlaceOrder> correctlySizedOrders = new List<SWPlaceOrder>();

            foreach(var order in orders)
            {
                AddOrderCreationSourceAndSourceGuid(order);
                var subOrders = await GetCorrectlySizedOrders(order, priceQuoteCurrency);
                if (subOrders.Count > 1)
                {
                    await AddInfoLogEntryAndNotify($"{_algoInfoBase.AlgoName} algo is splitting an order of {order.Quantity} {_algoParams.AccountInstrument.GetDefaultQuantityCurrency()} into {subOrders.Count} sub orders.");
                }

                correctlySizedOrders.AddRange(subOrders);
            }

            return await _swExchange.PlaceBatchOrder(correctlySizedOrders);
        }




        /// <summary>
        /// Chooses a maximum quantity for the order and splits it against that maximum. Without a
        /// value limit, the quantity limit alone applies. With one, a price is needed to turn value
        /// into quantity, taken in order from the limit price, the given price for sells, or a
        /// full-fill estimate from the last snapshot.
        /// </summary>
        private async Task<List<SWPlaceOrder>> GetCorrectlySizedOrders(SWPlaceOrder placeOrder, decimal? priceQuoteCurrency)
        {
            var orderType = ExchangeUtils.GetOrderTypeFromPlaceOrder(placeOrder);
            var timeInForce = ExchangeUtils.GetTimeInForceFromPlaceOrder(placeOrder);
            var maxValue = InstrumentHelper.GetMaxValueWithSafetyMarginBasedOnOrderTypeInMaxValueCurrency(_algoParams.AccountInstrument, orderType, timeInForce);
            // A null maximum value means the instrument has no value limit for this order type and
            // time in force.
            if(maxValue == null)
            {
                var maxQuantityInDefaultQuantityCurrency = InstrumentHelper.GetMaxQuantityWithSafetyMarginBasedOnOrderTypeInDefaultQuantityCurrency(_algoParams.AccountInstrument, orderType, timeInForce);
                return ExchangeUtils.SplitOrderIntoMultipleOrdersIfMaxQuantityIsExceeded(placeOrder, maxQuantityInDefaultQuantityCurrency);
            }

            // A limit order's own price converts the value limit into a quantity.
            if (placeOrder is SWPlaceLimitOrder limitOrder)
            {
                var max = await InstrumentHelper.GetMaximumQuantityWithSafetyMarginInDefaultQuantityCurrency(_algosServicePackage.TheCurrencyConverter, _algoParams.AccountInstrument, orderType, timeInForce, limitOrder.Price);
                return ExchangeUtils.SplitOrderIntoMultipleOrdersIfMaxQuantityIsExceeded(limitOrder, max);
            }

            if (placeOrder.BuySell == BuySell.Sell)
            {
                // A sell with no price falls back to the quantity limit alone.
                if(priceQuoteCurrency.HasValue == false)
                {
                    var maxQuantityInDefaultQuantityCurrency = InstrumentHelper.GetMaxQuantityWithSafetyMarginBasedOnOrderTypeInDefaultQuantityCurrency(_algoParams.AccountInstrument, orderType, timeInForce);
                    return ExchangeUtils.SplitOrderIntoMultipleOrdersIfMaxQuantityIsExceeded(placeOrder, maxQuantityInDefaultQuantityCurrency);
                }
                else
                {
                    var max = await InstrumentHelper.GetMaximumQuantityWithSafetyMarginInDefaultQuantityCurrency(_algosServicePackage.TheCurrencyConverter, _algoParams.AccountInstrument, orderType, timeInForce, priceQuoteCurrency!.Value);
                    return ExchangeUtils.SplitOrderIntoMultipleOrdersIfMaxQuantityIsExceeded(placeOrder, max);
                }
            }

            // Reached only for buys that are not limit orders. Both the value limit and the order
            // quantity are converted into quote currency for comparison.
            var maxValueInQuoteCurrency = (await _algosServicePackage.TheCurrencyConverter.ConvertCurrency(_algoParams.AccountInstrument.MaxValueCurrency, _algoParams.AccountInstrument.QuoteCurrency, maxValue, _algoInfoBase.ExchangeName, _algoParams.AccountInstrument.ExchangeSite)).ReturnedValue;
            if (maxValueInQuoteCurrency != null)
            {
                var value = (await _algosServicePackage.TheCurrencyConverter.ConvertCurrency(_algoParams.AccountInstrument.GetDefaultQuantityCurrency(), _algoParams.AccountInstrument.QuoteCurrency!, placeOrder.Quantity, _algoInfoBase.ExchangeName, _algoParams.AccountInstrument.ExchangeSite)).ReturnedValue;
                if (value != null)
                {
                    // An order below 80% of the value limit is far enough from it that only the
                    // quantity limit is applied. For example, a limit of 1,000,000 and an order
                    // worth 700,000 is under 800,000, so only quantity splitting runs.
                    if (value < maxValueInQuoteCurrency.Value * 0.8M)
                    {
                        var maxQuantityInDefaultQuantityCurrency = InstrumentHelper.GetMaxQuantityWithSafetyMarginBasedOnOrderTypeInDefaultQuantityCurrency(_algoParams.AccountInstrument, orderType, timeInForce);
                        return ExchangeUtils.SplitOrderIntoMultipleOrdersIfMaxQuantityIsExceeded(placeOrder, maxQuantityInDefaultQuantityCurrency);
                    }
                }
            }

            // A missing snapshot yields null and skips to the fallback, as does an estimate that
            // cannot fill the whole quantity.
            var estimate = _orderbookSnapshot?.EstimateMarketFill(placeOrder.Quantity);
            if (estimate != null)
            {
                if (estimate.AveragePrice != null && estimate.FilledSize == placeOrder.Quantity)
                {
                    var max = await InstrumentHelper.GetMaximumQuantityWithSafetyMarginInDefaultQuantityCurrency(_algosServicePackage.TheCurrencyConverter, _algoParams.AccountInstrument, orderType, timeInForce, estimate.AveragePrice.Value);
                    return ExchangeUtils.SplitOrderIntoMultipleOrdersIfMaxQuantityIsExceeded(placeOrder, max);
                }
            }

            // Last resort when no price could be found: split on quantity alone, and warn.
            var maxQuantityInDefaultQuantityCurrency3 = InstrumentHelper.GetMaxQuantityWithSafetyMarginBasedOnOrderTypeInDefaultQuantityCurrency(_algoParams.AccountInstrument, orderType, timeInForce);
            await AddWarningLogEntryAndNotify("Sweep price could not be determined for maximum value splitting. The order will be split based on the maximum allowable quantity only.");
            return ExchangeUtils.SplitOrderIntoMultipleOrdersIfMaxQuantityIsExceeded(placeOrder, maxQuantityInDefaultQuantityCurrency3);
        }
    }
}
