/*
 * Turns the exchange's spot, linear-contract and inverse-contract order reports into entries in
 * the shared _orders map, and pulls recent fills for each of those categories. Each Update*Orders
 * method walks its batch, creates an order from the resolved instrument the first time an ID is
 * seen, and applies the mutable fields only when ShouldUpdateSWOrderBasedOnExchangeUpdateTime
 * accepts the report. After the loop it may hand the batch to ReconcileOrdersAndUpdateIfNecessary,
 * passing itself as the callback, and then calls NotifyOrdersChanged. The contract pollers skip
 * all work once HasContractOrderPermissions is false and clear that flag on recognised
 * authentication errors. The fill methods re-read executions from a window that overlaps the last
 * successful reconciliation.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Bybit
{
    public partial class BybitSWExchange
    {
        /// <summary>
        /// Applies one batch of spot orders to _orders. enforceRecon asks for a reconciliation pass
        /// after the loop, but the loop clears it as soon as any order is not applied.
        /// NotifyOrdersChanged runs at the end even when no order changed.
        /// </summary>
        private async Task UpdateSpotOrders(List<Bybit_Order> orders, bool enforceRecon)
        {
            foreach (var order in orders)
            {
                // An order without an exchange ID cannot be keyed in _orders, so it is logged once
                // and skipped rather than stored.
                if (string.IsNullOrEmpty(order.OrderId))
                {
                    await Logger.LogWarningMessageOnce("Sandwich encountered a null order ID for a spot order on Bybit.", order);
                    continue;
                }

                // Lookups use the exchange order ID, but new orders are added under swOrder.Id.
                // The next report for the same order is only found here if GetNewSWOrder gives
                // that ID as the order's Id.
                if (!_orders.TryGetValue(order.OrderId, out var swOrder))
                {
                    #region Orders - Handle New

                    // Symbol and instrument kind together identify the instrument. If it cannot be
                    // resolved, nothing is stored, so the same order goes through this lookup
                    // again in every later batch until it resolves.
                    var uniqueExchangeSymbol = new UniqueExchangeSymbol(order.Symbol, ExchangeInstrumentKind.Spot);
                    if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out var instrument))
                    {
                        await Logger.LogWarningMessageOnce(
                            $"Unable to retrieve SWInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Bybit. This order will not be shown.", order);
                        continue;
                    }

                    // Fields copied from the instrument are set only here, at creation. The update
                    // path below never rewrites them.
                    swOrder = GetNewSWOrder(order.OrderId);
                    // OrderLinkId is copied only when non-empty, so a blank value leaves
                    // ClientOrderId as GetNewSWOrder set it.
                    if (!string.IsNullOrEmpty(order.OrderLinkId)) swOrder.ClientOrderId = order.OrderLinkId;
                    swOrder.SWDisplayBaseCurrency = instrument.SWDisplayBaseCurrency;
                    swOrder.InstrumentHashCode = instrument.HashCode;
                    swOrder.SymbolExchange = order.Symbol;
                    swOrder.SymbolSW = instrument.SymbolSW;
                    // Spot orders get the fixed Net side. The contract paths instead recompute
                    // PositionSide from PositionIndex on every applied update.
                    swOrder.PositionSide = PositionSide.Net;
                    swOrder.BaseCurrency = instrument.BaseCurrency;
                    swOrder.QuoteCurrency = instrument.QuoteCurrency;
                    swOrder.InstrumentKind = instrument.InstrumentKind;
                    swOrder.ExchangeInstrumentKind = instrument.ExchangeInstrumentKind;
                    swOrder.TriggerReferencePrice = TriggerReferencePrice.None;
                    swOrder.QuantityExchangeUnit = instrument.GetDefaultQuantityCurrency();

                    //Internally we assume order update times follow order creation times, so we try our best to assign a creation time here if we can
                    swOrder.TimeReceivedAsReportedByExchange = order.CreatedTime.HasValue ? TimeUtils.DateTimeFromMilliseconds(order.CreatedTime.Value) : Time.SWDateTime.UTCNow;
                    // Both creation timestamps come from the exchange's CreatedTime in
                    // milliseconds. When it is missing, the current time is used for both.
                    swOrder.ExchangeOrPOCOCreationTimeUTC = order.CreatedTime.HasValue ? TimeUtils.DateTimeFromMilliseconds(order.CreatedTime.Value) : Time.SWDateTime.UTCNow;

                    // This runs after ClientOrderId has been filled in, because it depends on
                    // whether a client order ID exists.
                    AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);
                    // TryAdd does not overwrite an existing key, and its result is ignored.
                    _orders.TryAdd(swOrder.Id, swOrder);

                    #endregion
                }
                else
                {
                    //We have an existing order. Update all the fields that can change
                    if (order.CreatedTime.HasValue)
                    {
                        // For a known order, creation times are refreshed only when the report
                        // carries one. A report without CreatedTime keeps the earlier value,
                        // including a UTCNow fallback taken at first sight.
                        swOrder.TimeReceivedAsReportedByExchange = TimeUtils.DateTimeFromMilliseconds(order.CreatedTime.Value);
                        swOrder.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromMilliseconds(order.CreatedTime.Value);
                    }
                }

                // When this returns false, everything below in the loop is skipped for this
                // report. The order keeps its earlier price, state, quantities and fees.
                var updated = await ShouldUpdateSWOrderBasedOnExchangeUpdateTime(order.UpdatedTime, swOrder);
                if (!updated)
                {
                    // Clearing the parameter affects the whole batch, not just this order. With
                    // three orders where only the second is rejected, the first and third are
                    // still applied, but no reconciliation runs afterwards.
                    enforceRecon = false;
                    continue;
                }
                
                // Tag holds the raw exchange record from the latest applied report.
                swOrder.Tag = order;
                // Algo and bot flags are parsed from the client order ID only while
                // ExecutionAlgoOrder is unset. After that they keep their first values.
                if (!swOrder.ExecutionAlgoOrder.HasValue) (swOrder.ExecutionAlgoOrder, swOrder.BotOrder) = ExtractAlgoAndBotOrderFromClientOrderId(swOrder.ClientOrderId);
                swOrder.Price = order.Price;
                // The raw exchange strings are stored alongside the mapped enums set on the next
                // lines.
                swOrder.OrderStateString = order.OrderStatus;
                swOrder.TimeInForceString = order.TimeInForce;
                swOrder.OrderType = await GetOrderType(order.OrderType, order.StopOrderType);
                swOrder.OrderState = await GetOrderState(order.OrderStatus);
                swOrder.TimeInForce = await GetTimeInForce(order.TimeInForce);
                // Post-only is reported as a time-in-force value and compared in lower case. It is
                // recomputed on every applied update.
                swOrder.PostOnly = order.TimeInForce.ToLower() == "postonly";
                var isSell = order.Side?.ToLower() == "sell";
                // The stored quantity is compared as a magnitude with the exchange quantity. It is
                // rewritten only when the two differ or when a quantity is reported at all.
                var existingQuantityExchange = Math.Abs(swOrder.QuantityExchange);
                if (order.Quantity.HasValue && order.Quantity.Value != existingQuantityExchange)
                {
                    //Since quantity includes fees in a spot market order buy order, quantity will be inflated by the fee with each update
                    //In these situations, we convert the quantity provided back to the base currency to avoid this issue
                    if (order.Side?.ToLower() == "buy" && swOrder.OrderType == OrderType.Market)
                    {
                        var convertedQuantity = (await _exchangeServicePackage.TheCurrencyConverter.ConvertCurrency(swOrder.QuoteCurrency, swOrder.BaseCurrency, order.Quantity.Value, ExchangeName.Bybit, PrivateExchange.Requestor.Key.Site)).ReturnedValue;
                        if (!convertedQuantity.HasValue)
                        {
                            await Logger.LogWarningMessageOnce("Unable to convert from quote to base currency for a Bybit Spot order in symbolExchange " + swOrder.SymbolExchange, null);
                        }
                        else swOrder.UpdateQuantity(isSell, convertedQuantity.Value);
                    }
                    else swOrder.UpdateQuantity(isSell, order.Quantity.Value);
                }

                // Filled quantity, filled quote value and average price are taken from the
                // cumulative figures on every applied update. They are not added to earlier
                // values.
                swOrder.UpdateFilledQuantity(isSell, order.CumulativeExecutedQuantity);
                await swOrder.UpdateFilledQuantityQuoteAndAveragePrice(Bob, isSell, order.CumulativeExecutedValue, order.AveragePrice, CurrencyConverter);

                // The fee currency is filled once, from the first report that names one. The fee
                // itself is overwritten with the cumulative fee each time.
                if (string.IsNullOrEmpty(swOrder.ExchangeFeeCurrency) && !string.IsNullOrEmpty(order.FeeCurrency)) swOrder.ExchangeFeeCurrency = order.FeeCurrency;
                if (order.CumulativeExecutedFee.HasValue) swOrder.ExchangeFee = order.CumulativeExecutedFee.Value;
            }

            #region Orders - Handle Reconciliation

            // Reconciliation receives the IDs in this batch, the spot kind, the spot history
            // query, and this method as the callback for applying any orders it fetches.
            if (enforceRecon) await ReconcileOrdersAndUpdateIfNecessary(orders.Select(p => p.OrderId).ToHashSet(), new List<ExchangeInstrumentKind> { ExchangeInstrumentKind.Spot }, _bybitPrivateExchange.QuerySpotOrderHistory, UpdateSpotOrders);

            #endregion

            // Listeners are notified once per batch, after reconciliation has had a chance to
            // apply more orders.
            await NotifyOrdersChanged();
        }

        /// <summary>
        /// Polls open linear-contract orders. The same HasContractOrderPermissions flag guards the
        /// inverse poller, so an authentication error on either one stops both.
        /// </summary>
        protected async Task GetLinearOrdersAndUpdate()
        {
            try
            {
                if (!_accountConfig.HasContractOrderPermissions) return;

                // Orders are fetched by settlement currency and handed on as a single list.
                var orders = await GetLinearPrivateDataBySettlementCurrency(_bybitPrivateExchange.GetLinearDerivativesOpenOrders);

                // Polled batches request reconciliation. The update loop still drops that request
                // if any order in the batch is not applied.
                await UpdateLinearOrders(orders, enforceRecon: true);
            }
            catch (ExchangeException ex)
            {
                // Only error codes listed in AuthenticationErrors count as a missing permission.
                // Any other exchange error is rethrown with its original stack by the bare throw.
                if (_accountConfig.AuthenticationErrors.Contains(ex.ExchangeError.ExchangeErrorCode))
                {
                    await Logger.LogWarningMessageOnce($"The API key you used to connect to {PrivateExchange.ExchangeName} is not permissioned for Linear Derivatives orders. {GetMessageToAppendToAuthenticationFailure()}");
                    // Once cleared, the flag makes both contract pollers return at their first
                    // check. Nothing in these methods sets it back to true.
                    _accountConfig.HasContractOrderPermissions = false;
                    return;
                }

                throw;
            }
        }

        /// <summary>
        /// Follows the spot flow with these differences: the fee currency is fixed to the quote
        /// currency at creation, and settlement currency and expiry are copied from the instrument.
        /// PositionSide and ReduceOnly are set on every applied update, and quantity is written
        /// directly with no change check or conversion.
        /// </summary>
        private async Task UpdateLinearOrders(List<Bybit_Order> orders, bool enforceRecon)
        {
            foreach (var order in orders)
            {
                if (string.IsNullOrEmpty(order.OrderId))
                {
                    await Logger.LogWarningMessageOnce("Sandwich encountered a null order ID for a linear derivative order on Bybit.", order);
                    continue;
                }

                if (!_orders.TryGetValue(order.OrderId, out var swOrder))
                {
                    #region Orders - Handle New

                    // The lookup key uses the linear kind, so a symbol that exists only as spot or
                    // inverse does not resolve here.
                    var uniqueExchangeSymbol = new UniqueExchangeSymbol(order.Symbol, ExchangeInstrumentKind.LinearDerivative);
                    if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out var instrument))
                    {
                        await Logger.LogWarningMessageOnce(
                            $"Unable to retrieve SWInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Bybit. This order will not be shown.", order);
                        continue;
                    }

                    swOrder = GetNewSWOrder(order.OrderId);
                    if (!string.IsNullOrEmpty(order.OrderLinkId)) swOrder.ClientOrderId = order.OrderLinkId;
                    swOrder.SWDisplayBaseCurrency = instrument.SWDisplayBaseCurrency;
                    swOrder.InstrumentHashCode = instrument.HashCode;
                    swOrder.SymbolExchange = order.Symbol;
                    swOrder.SymbolSW = instrument.SymbolSW;
                    swOrder.BaseCurrency = instrument.BaseCurrency;
                    swOrder.QuoteCurrency = instrument.QuoteCurrency;
                    swOrder.ExchangeFeeCurrency = swOrder.QuoteCurrency; //We know these orders settle/are quoted in the USDT, so fees are also paid in USDT across the board
                    swOrder.InstrumentKind = instrument.InstrumentKind;
                    swOrder.ExchangeInstrumentKind = instrument.ExchangeInstrumentKind;
                    swOrder.TriggerReferencePrice = TriggerReferencePrice.None;
                    swOrder.QuantityExchangeUnit = instrument.GetDefaultQuantityCurrency();

                    //Internally we assume order update times follow order creation times, so we try our best to assign a creation time here if we can
                    swOrder.TimeReceivedAsReportedByExchange = order.CreatedTime.HasValue ? TimeUtils.DateTimeFromMilliseconds(order.CreatedTime.Value) : Time.SWDateTime.UTCNow;
                    swOrder.ExchangeOrPOCOCreationTimeUTC = order.CreatedTime.HasValue ? TimeUtils.DateTimeFromMilliseconds(order.CreatedTime.Value) : Time.SWDateTime.UTCNow;

                    // Settlement currency and expiry are contract-only fields. The spot path
                    // leaves them at whatever GetNewSWOrder gives.
                    swOrder.SettlementCurrency = instrument.SettlementCurrency;
                    swOrder.ExpiryDateTime = instrument.ExpiryDateTime;
                    AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);
                    _orders.TryAdd(swOrder.Id, swOrder);

                    #endregion
                }
                else
                {
                    //We have an existing order. Update all the fields that can change
                    if (order.CreatedTime.HasValue)
                    {
                        swOrder.TimeReceivedAsReportedByExchange = TimeUtils.DateTimeFromMilliseconds(order.CreatedTime.Value);
                        swOrder.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromMilliseconds(order.CreatedTime.Value);
                    }
                }

                // Same staleness gate as the spot path. A rejected report leaves the order
                // untouched and turns off reconciliation for the rest of this batch.
                var updated = await ShouldUpdateSWOrderBasedOnExchangeUpdateTime(order.UpdatedTime, swOrder);
                if (!updated)
                {
                    enforceRecon = false;
                    continue;
                }
                
                swOrder.Tag = order;
                if (!swOrder.ExecutionAlgoOrder.HasValue) (swOrder.ExecutionAlgoOrder, swOrder.BotOrder) = ExtractAlgoAndBotOrderFromClientOrderId(swOrder.ClientOrderId);
                swOrder.Price = order.Price;
                swOrder.OrderStateString = order.OrderStatus;
                swOrder.TimeInForceString = order.TimeInForce;
                swOrder.OrderType = await GetOrderType(order.OrderType, order.StopOrderType);
                swOrder.OrderState = await GetOrderState(order.OrderStatus);
                swOrder.TimeInForce = await GetTimeInForce(order.TimeInForce);
                // PositionIndex is mapped to a side on every applied update, so a report that
                // changes it is reflected.
                swOrder.PositionSide = GetPositionSide(order.PositionIndex);
                swOrder.PostOnly = order.TimeInForce.ToLower() == "postonly";
                // ReduceOnly arrives as a string. Only "true", in any letter case, sets the flag;
                // any other text clears it.
                swOrder.ReduceOnly = order.ReduceOnly.ToLower() == "true";
                var isSell = order.Side.ToLower() == "sell";
                // Quantity is applied from every accepted report, unlike spot, where it is written
                // only when it differs.
                swOrder.UpdateQuantity(isSell, order.Quantity);
                swOrder.UpdateFilledQuantity(isSell, order.CumulativeExecutedQuantity);
                await swOrder.UpdateFilledQuantityQuoteAndAveragePrice(Bob, isSell, order.CumulativeExecutedValue, order.AveragePrice, CurrencyConverter);
                // The fee is the exchange's cumulative value and replaces the previous one. The
                // fee currency was fixed at creation.
                if (order.CumulativeExecutedFee.HasValue) swOrder.ExchangeFee = order.CumulativeExecutedFee.Value;
            }

            #region Orders - Handle Reconciliation

            // Reconciliation uses the linear kind and linear history query, with this method as
            // the callback for any orders it returns.
            if (enforceRecon) await ReconcileOrdersAndUpdateIfNecessary(orders.Select(p => p.OrderId).ToHashSet(), new List<ExchangeInstrumentKind> { ExchangeInstrumentKind.LinearDerivative }, _bybitPrivateExchange.QueryLinearOrderHistory, UpdateLinearOrders);

            #endregion

            await NotifyOrdersChanged();
        }

        /// <summary>
        /// Polls open inverse-contract orders with a single request, not split by settlement
        /// currency. It uses the same permission flag and error handling as the linear poller.
        /// </summary>
        protected async Task GetInverseOrdersAndUpdate()
        {
            try
            {
                if (!_accountConfig.HasContractOrderPermissions) return;

                var orders = await _bybitPrivateExchange.GetInverseDerivativesOpenOrders();

                await UpdateInverseOrders(orders, enforceRecon: true);
            }
            catch (ExchangeException ex)
            {
                if (_accountConfig.AuthenticationErrors.Contains(ex.ExchangeError.ExchangeErrorCode))
                {
                    // The message names inverse orders, but the flag cleared below is shared, so
                    // linear polling stops as well.
                    await Logger.LogWarningMessageOnce($"The API key you used to connect to {PrivateExchange.ExchangeName} is not permissioned for Inverse Derivatives orders. {GetMessageToAppendToAuthenticationFailure()}");
                    _accountConfig.HasContractOrderPermissions = false;
                    return;
                }

                throw;
            }
        }

        /// <summary>
        /// Same flow as the linear path, except that the fee currency is fixed at creation to the
        /// base currency instead of the quote currency.
        /// </summary>
        private async Task UpdateInverseOrders(List<Bybit_Order> orders, bool enforceRecon)
        {
            foreach (var order in orders)
            {
                if (string.IsNullOrEmpty(order.OrderId))
                {
                    await Logger.LogWarningMessageOnce("Sandwich encountered a null order ID for an inverse derivative order on Bybit.", order);
                    continue;
                }

                if (!_orders.TryGetValue(order.OrderId, out var swOrder))
                {
                    #region Orders - Handle New

                    // The lookup key uses the inverse kind, so only instruments registered as
                    // inverse resolve for these orders.
                    var uniqueExchangeSymbol = new UniqueExchangeSymbol(order.Symbol, ExchangeInstrumentKind.InverseDerivative);
                    if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out var instrument))
                    {
                        await Logger.LogWarningMessageOnce(
                            $"Unable to retrieve SWInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Bybit. This order will not be shown.", order);
                        continue;
                    }

                    swOrder = GetNewSWOrder(order.OrderId);
                    if (!string.IsNullOrEmpty(order.OrderLinkId)) swOrder.ClientOrderId = order.OrderLinkId;
                    swOrder.SWDisplayBaseCurrency = instrument.SWDisplayBaseCurrency;
                    swOrder.InstrumentHashCode = instrument.HashCode;
                    swOrder.SymbolExchange = order.Symbol;
                    swOrder.SymbolSW = instrument.SymbolSW;
                    swOrder.BaseCurrency = instrument.BaseCurrency;
                    swOrder.QuoteCurrency = instrument.QuoteCurrency;
                    swOrder.ExchangeFeeCurrency = swOrder.BaseCurrency; //We know these orders settle/are quoted in the base currency, so fees are also paid in this base currency and not USDT across the board
                    swOrder.InstrumentKind = instrument.InstrumentKind;
                    swOrder.ExchangeInstrumentKind = instrument.ExchangeInstrumentKind;
                    swOrder.TriggerReferencePrice = TriggerReferencePrice.None;
                    swOrder.QuantityExchangeUnit = instrument.GetDefaultQuantityCurrency();

                    //Internally we assume order update times follow order creation times, so we try our best to assign a creation time here if we can
                    swOrder.TimeReceivedAsReportedByExchange = order.CreatedTime.HasValue ? TimeUtils.DateTimeFromMilliseconds(order.CreatedTime.Value) : Time.SWDateTime.UTCNow;
                    swOrder.ExchangeOrPOCOCreationTimeUTC = order.CreatedTime.HasValue ? TimeUtils.DateTimeFromMilliseconds(order.CreatedTime.Value) : Time.SWDateTime.UTCNow;

                    // As in the linear path, settlement currency and expiry are copied from the
                    // instrument once, at creation.
                    swOrder.SettlementCurrency = instrument.SettlementCurrency;
                    swOrder.ExpiryDateTime = instrument.ExpiryDateTime;
                    AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);
                    _orders.TryAdd(swOrder.Id, swOrder);

                    #endregion
                }
                else
                {
                    //We have an existing order. Update all the fields that can change
                    if (order.CreatedTime.HasValue)
                    {
                        swOrder.TimeReceivedAsReportedByExchange = TimeUtils.DateTimeFromMilliseconds(order.CreatedTime.Value);
                        swOrder.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromMilliseconds(order.CreatedTime.Value);
                    }
                }

                // Same staleness gate as the other paths. Any rejected report cancels
                // reconciliation for this batch.
                var updated = await ShouldUpdateSWOrderBasedOnExchangeUpdateTime(order.UpdatedTime, swOrder);
                if (!updated)
                {
                    enforceRecon = false;
                    continue;
                }
                
                swOrder.Tag = order;
                if (!swOrder.ExecutionAlgoOrder.HasValue) (swOrder.ExecutionAlgoOrder, swOrder.BotOrder) = ExtractAlgoAndBotOrderFromClientOrderId(swOrder.ClientOrderId);
                swOrder.Price = order.Price;
                swOrder.OrderStateString = order.OrderStatus;
                swOrder.TimeInForceString = order.TimeInForce;
                swOrder.OrderType = await GetOrderType(order.OrderType, order.StopOrderType);
                swOrder.OrderState = await GetOrderState(order.OrderStatus);
                swOrder.TimeInForce = await GetTimeInForce(order.TimeInForce);
                // Position side and reduce-only are refreshed on every applied update, as in the
                // linear path.
                swOrder.PositionSide = GetPositionSide(order.PositionIndex);
                swOrder.PostOnly = order.TimeInForce.ToLower() == "postonly";
                swOrder.ReduceOnly = order.ReduceOnly.ToLower() == "true";
                var isSell = order.Side.ToLower() == "sell";
                swOrder.UpdateQuantity(isSell, order.Quantity);
                swOrder.UpdateFilledQuantity(isSell, order.CumulativeExecutedQuantity);
                await swOrder.UpdateFilledQuantityQuoteAndAveragePrice(Bob, isSell, order.CumulativeExecutedQuantity, order.AveragePrice, CurrencyConverter);
                // The cumulative fee replaces the stored one and is counted in the base currency
                // set at creation.
                if (order.CumulativeExecutedFee.HasValue) swOrder.ExchangeFee = order.CumulativeExecutedFee.Value;
            }

            #region Orders - Handle Reconciliation

            // Reconciliation uses the inverse kind and inverse history query, with this method as
            // the callback.
            if (enforceRecon) await ReconcileOrdersAndUpdateIfNecessary(orders.Select(p => p.OrderId).ToHashSet(), new List<ExchangeInstrumentKind> { ExchangeInstrumentKind.InverseDerivative }, _bybitPrivateExchange.QueryInverseOrderHistory, UpdateInverseOrders);

            #endregion

            await NotifyOrdersChanged();
        }

        #region Fills

        /// <summary>
        /// Catches up on spot fills. Nothing is fetched until a reconciliation has completed at
        /// least once, because the timestamp is still default until then. The window starts one
        /// timer interval before that completion, so with a last completion at 12:00:30 and a
        /// 30-second interval the query starts at 12:00:00. Executions in the overlap may be
        /// fetched twice and are passed to OnExecutions as returned.
        /// </summary>
        private async Task GetSpotFillsSinceLastReconAndUpdate()
        {
            if (_lastSuccessfulReconTimerCompletionTimeSWUTC == default) return;

            //Look back to slightly before the last successful reconciliation time, and then just take our chances with duplicates. It's better than missing an execution.
            var executions = await _bybitPrivateExchange.GetHistoricalExecutions("spot", _lastSuccessfulReconTimerCompletionTimeSWUTC.AddSeconds(-_reconTimerIntervalSeconds));
            await OnExecutions(executions);
        }

        /// <summary>
        /// Same catch-up as spot, using the "linear" category. It also waits for a first completed
        /// reconciliation and overlaps by one timer interval.
        /// </summary>
        private async Task GetLinearFillsSinceLastReconAndUpdate()
        {
            if (_lastSuccessfulReconTimerCompletionTimeSWUTC == default) return;

            //Look back to slightly before the last successful reconciliation time, and then just take our chances with duplicates. It's better than missing an execution.
            var executions = await _bybitPrivateExchange.GetHistoricalExecutions("linear", _lastSuccessfulReconTimerCompletionTimeSWUTC.AddSeconds(-_reconTimerIntervalSeconds));
            await OnExecutions(executions);
        }

        /// <summary>
        /// Same catch-up using the "inverse" category. Any duplicates from the overlapping window
        /// are handed to OnExecutions unfiltered.
        /// </summary>
        private async Task GetInverseFillsSinceLastReconAndUpdate()
        {
            if (_lastSuccessfulReconTimerCompletionTimeSWUTC == default) return;

            //Look back to slightly before the last successful reconciliation time, and then just take our chances with duplicates. It's better than missing an execution.
            var executions = await _bybitPrivateExchange.GetHistoricalExecutions("inverse", _lastSuccessfulReconTimerCompletionTimeSWUTC.AddSeconds(-_reconTimerIntervalSeconds));
            await OnExecutions(executions);
        }

        #endregion
    }
}
