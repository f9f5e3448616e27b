/*
 * Maps Binance spot and cross-margin data into the shared order, fill and balance stores of the
 * exchange class, and sends spot orders. Spot order snapshots and spot trade history come in by
 * polling. Cross-margin account and order events come in through a user-data subscription that
 * hands batches to two callbacks. Each path finds or creates an entry in `_orders`, `_fills` or
 * `_balances`, skips stale updates, copies exchange fields across and then raises the matching
 * change notification. An authentication error code sets a per-market flag
 * (`_spotAuthenticationFailed` or `_crossMarginAuthenticationFailed`), after which the polling and
 * subscribing methods return at once.
 */
using MessagePack;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using System.Collections.Concurrent;
using System.Linq.Expressions;
using System.Net.WebSockets;
using System.Reflection.Emit;
using System.Security.Cryptography;
using System.Web;

namespace MITEVEX.Engine.Exchanges.Binance
{
    public partial class BinanceSWExchange : SWExchangeBase
    {
        /// <summary>
        /// Applies a batch of spot order snapshots to `_orders`, then may reconcile and always
        /// notifies listeners unless an exception escapes. Orders are keyed by the exchange order
        /// id as a string. `enforceRecon` asks for a follow-up reconciliation against the ids in
        /// this batch, but one stale order in the batch turns it off.
        /// </summary>
        private async Task UpdateSpotOrders(List<Binance_Spot_Order> orders, bool enforceRecon)
        {
            try
            {
                // Only the Spot kind is used here, both for instrument lookup and for the
                // reconciliation filter below.
                var siKind = ExchangeInstrumentKind.Spot;
                foreach (var bo in orders)
                {
                    var orderKey = bo.OrderId.ToString();
                    // An unknown order id gets a new order built from the snapshot, with the
                    // creation time taken from the epoch-millisecond `Time` field.
                    if (!_orders.TryGetValue(orderKey, out var o))
                    {
                        o = GetNewSWOrder(orderKey);
                        o.ClientOrderId = bo.ClientOrderId?.ToString();
                        o.SymbolExchange = bo.Symbol;
                        o.PositionSide = PositionSide.Net;
                        o.InstrumentKind = InstrumentKind.Spot;
                        o.ExchangeInstrumentKind = siKind;
                        o.TriggerReferencePrice = TriggerReferencePrice.LastPrice;
                        o.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromMilliseconds(bo.Time);
                        o.TimeReceivedAsReportedByExchange = TimeUtils.DateTimeFromMilliseconds(bo.Time);
                        var uesInstrument = new UniqueExchangeSymbol(bo.Symbol, siKind);
                        // If the symbol does not resolve to a known instrument, the snapshot is
                        // skipped and the new order is never stored.
                        if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(uesInstrument, out var swInstrument))
                        {
                            await Logger.LogWarningMessageOnce($"Could not retrieve swInstrument from UniqueExchangeSymbol {uesInstrument?.ToString()} on Exchange {ExchangeName.Binance.ToString()}");
                            continue;
                        }
                        o.InstrumentHashCode = swInstrument.HashCode;
                        o.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                        o.SymbolSW = swInstrument.SymbolSW;
                        o.BaseCurrency = swInstrument.BaseCurrency;
                        o.QuoteCurrency = swInstrument.QuoteCurrency;
                        o.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
                        // The new order goes into `_orders` before the checks below, so it stays
                        // stored even when the snapshot later has no quantity.
                        AssignSourceGuidAndCreationSourceIfClientOrderIdExists(o);
                        _orders.TryAdd(orderKey, o);
                    }

                    // An update that is not newer than what the order already holds is skipped and
                    // disables reconciliation for the whole batch.
                    if (!await ShouldUpdateSWOrderBasedOnExchangeUpdateTime(bo.UpdateTime, o, false))
                    {
                        enforceRecon = false;
                        continue;
                    }
                    o.Tag = bo;

                    // Algo and bot links are parsed from the client order id only once, on the
                    // first update that finds them unset.
                    if (o.ExecutionAlgoOrder == null)
                    {
                        (o.ExecutionAlgoOrder, o.BotOrder) = ExtractAlgoAndBotOrderFromClientOrderId(o.ClientOrderId);
                    }

                    // Without an original quantity the order cannot be sized, so its state, price
                    // and quantities are left unchanged.
                    if (!bo.OrigQty.HasValue)
                    {
                        await Logger.LogWarningMessageOnce($"Unable to determine quantity for spot order on symbol {bo.Symbol} on exchange {Key.ExchangeName.ToString()}. This order will not be shown.", bo);
                        continue;
                    }

                    o.OrderStateString = bo.Status;
                    o.TimeInForceString = bo.TimeInForce;
                    o.OrderType = await GetOrderType(bo.Type);
                    o.OrderState = await GetOrderState(bo.Status);
                    o.TimeInForce = await GetTimeInForce(bo.TimeInForce);
                    // On spot, post-only is the LIMIT_MAKER order type and not a separate flag, so
                    // it is derived from the type.
                    o.PostOnly = bo.Type == "LIMIT_MAKER" ? true : false;

                    // For stop orders the stop price becomes the order price and the trigger price
                    // is left as it was. For other types the limit price is used and any stop
                    // price becomes the trigger.
                    if (o.OrderType == OrderType.StopLossMarket || o.OrderType == OrderType.StopLimit)
                    {
                        o.Price = bo.StopPrice;
                    }
                    else
                    {
                        o.Price = bo.Price;
                        o.TriggerPrice = bo.StopPrice ?? null;
                    }

                    // The side decides the sign of the stored quantities. For example, a SELL with
                    // OrigQty 2 and ExecutedQty 0.5 is stored as sell-side quantities, with the
                    // sign applied by the Update methods.
                    var isSell = bo.Side == "SELL";
                    o.UpdateQuantity(isSell, bo.OrigQty);
                    o.UpdateFilledQuantity(isSell, bo.ExecutedQty);
                    // The cumulative quote quantity, together with the currency converter, sets
                    // the quote-filled amount and the average price.
                    await o.UpdateFilledQuantityQuoteAndAveragePrice(Bob, isSell, bo.CummulativeQuoteQty, null, CurrencyConverter);

                    AssignSourceGuidAndCreationSourceIfClientOrderIdExists(o);

                    // Checked again so that an entry another caller added first is kept.
                    if (!_orders.ContainsKey(orderKey))
                    {
                        _orders.TryAdd(orderKey, o);
                    }
                    o = null;
                }

                // The set of ids in this response lets reconciliation find known Spot orders that
                // are missing from it. This method is passed in as the update method for the
                // orders it fetches.
                if (enforceRecon)
                {
                    await ReconcileOrdersAndUpdateIfNecessary(
                        orderIdsInRestResponse: orders.Select(p => p.OrderId.ToString()).ToHashSet(),
                        exchangeInstrumentKinds: new List<ExchangeInstrumentKind>() { siKind },
                        getOrderDetailMethod: BinancePrivateExchange.QuerySpotOrder,
                        updateOrdersMethod: UpdateSpotOrders);
                }

                await NotifyOrdersChanged();
            }
            catch (ExchangeException ex)
            {
                // Authentication error codes are logged once, flag spot as failed and are
                // swallowed. Any other exchange error is rethrown.
                if (_authenticationErrors.Contains(ex.ExchangeError.ExchangeErrorCode))
                {
                    await Logger.LogWarningMessageOnce($"The API key you used to connect to {BinancePrivateExchange.ExchangeName.ToString()} is either not permissioned for this IP address, or for Spot trading.");
                    _spotAuthenticationFailed = true;
                    return;
                }
                throw;
            }
        }

        /// <summary>
        /// Converts an internal place-order request into a Binance spot order and writes the
        /// outcome into the feedback object `tf` instead of returning it.
        /// </summary>
        protected async Task PlaceOrder_Spot(SWPlaceOrder order, SWInstrument swInstrument, SWPlaceOrderFeedback tf)
        {
            // Open/close sides belong to hedge-mode positions, which spot does not have, so the
            // request is failed before anything is sent.
            if (order.OrderSide == OrderSide.OpenLong || order.OrderSide == OrderSide.OpenShort || order.OrderSide == OrderSide.CloseLong || order.OrderSide == OrderSide.CloseShort)
            {
                tf.TradeState = TradeState.Failed;
                tf.ExchangeFeedback = "";
                tf.ErrorMessage = "Cannot trade Hedge-mode OrderSide in Spot.";
                return;
            }

            var cmd = new Binance_Spot_PlaceOrder()
            {
                Symbol = swInstrument.SymbolExchange,
                Side = order.BuySell.ToString().ToUpper(),
                SyncHelper = order.SyncHelper
            };
            // Without a client order id none is sent, and the id is taken from the response later.
            if (!string.IsNullOrEmpty(order.ClientOrderId))
            {
                cmd.NewClientOrderId = order.ClientOrderId;
            }

            // A post-only limit becomes LIMIT_MAKER with no time-in-force. A normal limit becomes
            // LIMIT with the time-in-force enum name in upper case. A market order carries no
            // price, and any other request type leaves `Type` unset.
            if (order is SWPlaceLimitOrder)
            {
                var sw = order as SWPlaceLimitOrder;
                cmd.Price = sw.Price;
                if (sw.PostOnly)
                {
                    cmd.Type = "LIMIT_MAKER";
                }
                else
                {
                    cmd.Type = "LIMIT";
                    cmd.TimeInForce = sw.TimeInForce.ToString().ToUpper();
                }
            }
            else if (order is SWPlaceMarketOrder)
            {
                cmd.Type = "MARKET";
            }

            // The side is already in `Side`, so only the magnitude is sent. For example, -2.5
            // becomes 2.5, and this value then goes through the instrument's step-size rounding.
            var quantityToSend = Math.Abs(order.Quantity);
            quantityToSend = InstrumentHelper.RoundQuantityStepSizeTowardsZero(swInstrument, quantityToSend);
            cmd.Quantity = quantityToSend;

            Binance_Spot_PlaceOrder_Response res;
            try
            {
                // The state is Sending while the request is in flight. On an exchange error there
                // is no response, so the client id is copied from the request and the failure
                // details come from the exception.
                tf.TradeState = TradeState.Sending;
                res = await BinancePrivateExchange.PlaceOrder_Spot(cmd);
            }
            catch (ExchangeException ex)
            {
                tf.ClientOrderId = order.ClientOrderId;
                tf.PopulateFailedTradeFeedbackFromExchangeException(ex);
                return;
            }

            // On success the ids come from the response, so an id assigned by the exchange is
            // recorded as well.
            tf.TradeState = TradeState.Successful;
            tf.ClientOrderId = res.ClientOrderId;
            tf.ExchangeOrderId = res.OrderId.ToString();
            tf.ExchangeFeedback = res;
        }

        /// <summary>
        /// Pulls recent spot trades for every symbol that could have filled since the last
        /// successful reconciliation and turns trades not seen before into fills.
        /// </summary>
        private async Task ImportSpotFillsSinceLastReconAndUpdate()
        {
            try
            {
                if (_spotAuthenticationFailed) return;

                // A default time means no reconciliation has finished yet, so there is no window
                // to import from.
                if (_lastSuccessfulReconTimerCompletionTimeSWUTC == default(DateTime)) return;
                // The symbols are those of spot orders that are still active or that completed at
                // or after the last reconciliation. Distinct gives one history request per symbol.
                var symbols = GetOrdersInternal().Where(o =>
                    o.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot
                    && (o.IsActive() || (o.OrderCompletionTimeSWUTC >= _lastSuccessfulReconTimerCompletionTimeSWUTC))
                ).Select(o => o.SymbolExchange).Distinct().ToList();

                var tasks = new List<Task<List<Binance_HistoricalTrades_Spot>>>();
                symbols.ForEach(s =>
                {
                    // The window starts one timer interval before the last reconciliation so that
                    // consecutive windows overlap. For example, with reconciliation at 12:00:00
                    // and a 30-second interval, trades are fetched from 11:59:30.
                    tasks.Add(BinancePrivateExchange.GetBinanceHistoricalSpotTrades(
                        _lastSuccessfulReconTimerCompletionTimeSWUTC.AddSeconds(-_reconTimerIntervalSeconds),
                        s));
                });
                // All symbol requests run at once, and their exceptions are gathered before any
                // result is read.
                await Task.WhenAll(tasks).WithAggregatedExceptions();
                var trades = tasks.SelectMany(t => t.Result).ToList();
                var swFills = new List<SWFill>();
                foreach (var bf in trades)
                {
                    // Because of the overlapping window, trades already in `_fills` turn up again
                    // and are skipped, so fees and fills are not counted twice.
                    if (!_fills.TryGetValue(bf.Id, out var f))
                    {
                        // A trade for an order not yet known creates that order, using the trade
                        // time as the creation time. If the symbol cannot be resolved, the trade
                        // is skipped and no fill is recorded.
                        if (!_orders.TryGetValue(bf.OrderId, out var swOrder))
                        {
                            swOrder = GetNewSWOrder(bf.OrderId);
                            swOrder.SymbolExchange = bf.Symbol;
                            swOrder.PositionSide = PositionSide.Net;
                            swOrder.InstrumentKind = InstrumentKind.Spot;
                            swOrder.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
                            swOrder.TriggerReferencePrice = TriggerReferencePrice.LastPrice;
                            swOrder.ExchangeOrPOCOCreationTimeUTC = bf.Time;

                            var uesInstrument = new UniqueExchangeSymbol(bf.Symbol, ExchangeInstrumentKind.Spot);
                            if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(uesInstrument, out var swInstrument))
                            {
                                await Logger.LogWarningMessageOnce($"Could not retrieve swInstrument from UniqueExchangeSymbol {uesInstrument?.ToString()} on Exchange {ExchangeName.Binance.ToString()}");
                                continue;
                            }
                            swOrder.InstrumentHashCode = swInstrument.HashCode;
                            swOrder.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                            swOrder.SymbolSW = swInstrument.SymbolSW;
                            swOrder.BaseCurrency = swInstrument.BaseCurrency;
                            swOrder.QuoteCurrency = swInstrument.QuoteCurrency;
                            swOrder.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();

                            AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);
                            _orders.TryAdd(bf.OrderId, swOrder);
                        }

                        // The fill copies the source, client id, SW symbol and quantity unit from
                        // its order. For that reason the order has to exist before the fill is
                        // built.
                        f = GetNewSWFill(bf.Id);
                        f.SourceGuid = swOrder.SourceGuid;
                        f.ExchangeName = PrivateExchange.ExchangeName;
                        f.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
                        f.OrderId = bf.OrderId;
                        f.ClientOrderId = swOrder.ClientOrderId ?? "";
                        f.SymbolExchange = bf.Symbol;
                        f.SymbolSW = swOrder.SymbolSW;
                        f.QuantityExchangeUnit = swOrder.QuantityExchangeUnit;
                        f.ExecutionTimeUTC = bf.Time;
                        f.IsMaker = bf.IsMaker;
                        f.Tag = bf;
                        f.Price = bf.Price;
                        f.FilledQuantity = Math.Abs(bf.Quantity);
                        // Buys are positive and sells negative. For example, a sell of 0.5 is
                        // stored as -0.5.
                        if (!bf.IsBuyer) f.FilledQuantity *= -1;
                        // The fee is added only when this call inserted the fill, so each trade id
                        // adds its commission to the order once.
                        if (_fills.TryAdd(bf.Id, f))
                        {
                            swFills.Add(f);

                            if (!string.IsNullOrEmpty(bf.CommissionAsset))
                            {
                                swOrder.ExchangeFeeCurrency = bf.CommissionAsset;
                            }
                            swOrder.AddExchangeFee(bf.Commission);
                        }
                    }
                }

                // Listeners are notified only when new fills exist, in one batch for all symbols.
                if (swFills.Count > 0)
                {
                    await NotifyFills(swFills);
                }
            }
            catch (ExchangeException ex)
            {
                // Same handling as the order poll: authentication codes mark spot as failed and
                // stop future imports, and other errors are rethrown.
                if (_authenticationErrors.Contains(ex.ExchangeError.ExchangeErrorCode))
                {
                    await Logger.LogWarningMessageOnce($"The API key you used to connect to {BinancePrivateExchange.ExchangeName.ToString()} is either not permissioned for this IP address, or for Spot trading.");
                    _spotAuthenticationFailed = true;
                    return;
                }
                throw;
            }
        }

        /// <summary>
        /// Starts or changes the cross-margin user-data stream, with the account and order
        /// callbacks below. After an authentication failure it does nothing.
        /// </summary>
        private async Task SubscribeToCrossMarginUserDataUpdates(SWSubscribeType subscribeType)
        {
            try
            {
                if (_crossMarginAuthenticationFailed) return;

                await BinancePrivateExchange.SubscribeToCrossMarginUserDataUpdates(subscribeType, OnCrossMarginAccountUpdate, OnCrossMarginOrderUpdate);
            }
            catch (ExchangeException ex)
            {
                if (_authenticationErrors.Contains(ex.ExchangeError.ExchangeErrorCode))
                {
                    await Logger.LogWarningMessageOnce($"The API key ({Key?.AccountName}) you used to connect to {BinancePrivateExchange.ExchangeName.ToString()} is either not permissioned for this IP address, or for Cross Margin trading.");
                    _crossMarginAuthenticationFailed = true;
                    return;
                }
                throw;
            }
        }

        /// <summary>
        /// Writes cross-margin asset balances from account events into `_balances`, under keys
        /// built from the CrossMargin kind and the asset.
        /// </summary>
        private async Task OnCrossMarginAccountUpdate(List<Binance_Spot_Account_Update> accountUpdates)
        {
            foreach (var accountUpdate in accountUpdates)
            {
                foreach (var bal in accountUpdate.Balances)
                {
                    // Assets with no free amount are ignored and no balance entry is created for
                    // them.
                    if (bal.Free != null)
                    {
                        var key = GetBalanceKey(ExchangeInstrumentKind.CrossMargin, bal.Asset);
                        if (!_balances.TryGetValue(key, out var swBalance))
                        {
                            swBalance = GetNewSWBalance(key);
                            SetBaseCurrencyOnSWBalance(swBalance, bal.Asset);
                            await SetSWBalanceDisplayBaseCurrency(swBalance);
                            swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.CrossMargin;
                            _balances.TryAdd(key, swBalance);
                        }

                        // Staleness is judged by the account-level update time, so all assets in
                        // one event pass or fail together.
                        if (!await ShouldUpdateSWBalanceBasedOnExchangeUpdateTime(accountUpdate.LastAccountUpdateTime, swBalance))
                        {
                            continue;
                        }

                        swBalance.Tag = bal;
                        swBalance.BaseCurrency_WalletBalance = bal.Free.Value;
                        // Spot-style balances have no unrealized PnL, so NAV equals the free
                        // amount and locked funds are reported as initial margin. For example,
                        // Free 1.5 and Locked 0.2 give wallet 1.5, NAV 1.5, initial margin 0.2 and
                        // available 1.5.
                        swBalance.BaseCurrency_UPnl = 0;
                        swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance + swBalance.BaseCurrency_UPnl;
                        swBalance.BaseCurrency_InitialMargin = bal.Locked;
                        swBalance.BaseCurrency_VariationMargin = null;
                        swBalance.BaseCurrency_RPnl = null;
                        swBalance.BaseCurrency_Available = bal.Free;
                    }
                }
            }
            // Runs after every batch, even when no balance changed.
            await NotifyBalancesChanged();
        }

        /// <summary>
        /// Applies cross-margin order events to `_orders` and records a fill for each trade event.
        /// Fills are announced before order changes.
        /// </summary>
        private async Task OnCrossMarginOrderUpdate(List<Binance_Spot_Order_Update> orderUpdates)
        {
            var swFills = new List<SWFill>();
            foreach (var bo in orderUpdates)
            {
                var orderKey = bo.OrderId.ToString();
                if (!_orders.TryGetValue(orderKey, out var o))
                {
                    o = GetNewSWOrder(orderKey);
                    o.ClientOrderId = bo.ClientOrderId?.ToString();
                    o.SymbolExchange = bo.Symbol;
                    o.PositionSide = PositionSide.Net;
                    o.InstrumentKind = InstrumentKind.Spot;
                    o.ExchangeInstrumentKind = ExchangeInstrumentKind.CrossMargin;
                    o.TriggerReferencePrice = TriggerReferencePrice.LastPrice;
                    o.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromMilliseconds(bo.OrderCreationTime);
                    o.TimeReceivedAsReportedByExchange = TimeUtils.DateTimeFromMilliseconds(bo.OrderCreationTime);
                    // The instrument is looked up under the Spot kind, while the order itself is
                    // tagged CrossMargin.
                    var uesInstrument = new UniqueExchangeSymbol(bo.Symbol, ExchangeInstrumentKind.Spot);
                    if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(uesInstrument, out var swInstrument))
                    {
                        await Logger.LogWarningMessageOnce($"Could not retrieve swInstrument from UniqueExchangeSymbol {uesInstrument?.ToString()} on Exchange {ExchangeName.Binance.ToString()}");
                        continue;
                    }
                    o.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                    o.InstrumentHashCode = swInstrument.HashCode;
                    o.SymbolSW = swInstrument.SymbolSW;
                    o.BaseCurrency = swInstrument.BaseCurrency;
                    o.QuoteCurrency = swInstrument.QuoteCurrency;
                }

                // Stale events are skipped. A new order skipped here is not stored in `_orders`.
                if (!await ShouldUpdateSWOrderBasedOnExchangeUpdateTime(bo.TransactionTime, o, false))
                {
                    continue;
                }
                o.Tag = bo;

                if (o.ExecutionAlgoOrder == null)
                {
                    (o.ExecutionAlgoOrder, o.BotOrder) = ExtractAlgoAndBotOrderFromClientOrderId(o.ClientOrderId);
                }

                // Cross-margin quantities are counted in the base currency and not in the
                // instrument's default quantity currency.
                o.QuantityExchangeUnit = o.BaseCurrency;
                if (bo.OrderPrice != null) o.Price = bo.OrderPrice.Value;
                o.OrderStateString = bo.ExecutionStatus;
                o.TimeInForceString = bo.TimeInForce;
                o.OrderType = await GetOrderType(bo.OrderType);
                o.OrderState = await GetOrderState(bo.ExecutionStatus);
                o.TimeInForce = await GetTimeInForce(bo.TimeInForce);
                // PostOnly is only ever set to true here. A maker fill also sets it, and nothing
                // in this method clears it.
                if (bo.OrderType == "LIMIT_MAKER" || bo.Maker)
                {
                    o.PostOnly = true;
                }

                // Stop orders take the stop price as their price. Trailing stops take the
                // activation price, use the callback rate as the offset and have no fixed trigger.
                // All other types take the order price, and any stop price becomes the trigger.
                if (o.OrderType == OrderType.StopLossMarket || o.OrderType == OrderType.StopLimit)
                {
                    o.Price = bo.StopPrice;
                }
                else if (o.OrderType == OrderType.TrailingStop)
                {
                    o.Price = bo.ActivationPrice;
                    o.TriggerOffsetPercentage = bo.CallbackRate;
                    o.TriggerPrice = null;
                }
                else
                {
                    o.Price = bo.OrderPrice;
                    o.TriggerPrice = bo.StopPrice ?? null;
                }

                var isSell = bo.Side == "SELL";
                o.UpdateQuantity(isSell, bo.OrderQuantity);
                o.UpdateFilledQuantity(isSell, bo.CumulativeFilledQuantity);
                await o.UpdateFilledQuantityQuoteAndAveragePrice(Bob, isSell, bo.CumulativeQuoteAssetFilledQuantity, null, CurrencyConverter);
                if (!string.IsNullOrEmpty(bo.CommissionAsset))
                {
                    o.ExchangeFeeCurrency = bo.CommissionAsset;
                }
                // Each event's commission is added to the order's running fee, so an event
                // processed twice adds its commission twice.
                if (bo.Commission != null)
                {
                    o.AddExchangeFee(bo.Commission.Value);
                }
                if (!_orders.ContainsKey(orderKey))
                {
                    _orders.TryAdd(orderKey, o);
                }
                AssignSourceGuidAndCreationSourceIfClientOrderIdExists(o);

                // Only execution type "trade", compared without regard to case, produces a fill.
                // The trade id is its key.
                if (bo.ExecutionType?.ToLower() == "trade")
                {
                    var fillKey = bo.TradeId.ToString();
                    if (!_fills.TryGetValue(fillKey, out var f))
                    {
                        f = GetNewSWFill(fillKey);
                        f.SourceGuid = o.SourceGuid;
                        f.ExchangeName = PrivateExchange.ExchangeName;
                        f.ExchangeInstrumentKind = ExchangeInstrumentKind.CrossMargin;
                        f.OrderId = bo.OrderId.ToString();
                        f.ClientOrderId = bo.ClientOrderId ?? "";
                        f.SymbolExchange = bo.Symbol;
                        f.SymbolSW = o.SymbolSW;
                        f.QuantityExchangeUnit = o.QuantityExchangeUnit;
                        f.ExecutionTimeUTC = TimeUtils.DateTimeFromMilliseconds(bo.TransactionTime);
                        f.IsMaker = bo.Maker;
                        f.Tag = bo;
                        if (bo.LastFilledPrice != null) f.Price = bo.LastFilledPrice.Value;
                        // A missing last-filled quantity leaves the fill quantity at its initial
                        // value, and sells are then made negative.
                        if (bo.OrderLastFilledQuantity != null) f.FilledQuantity = Math.Abs(bo.OrderLastFilledQuantity.Value);
                        if (bo.Side == "SELL") f.FilledQuantity *= -1;
                        if (_fills.TryAdd(fillKey, f))
                        {
                            swFills.Add(f);
                        }
                    }
                }

                o = null;
            }
            if (swFills.Count > 0)
            {
                await NotifyFills(swFills);
            }
            // Orders are reported as changed for any non-empty batch, even if every event in it
            // was stale.
            if (orderUpdates.Count > 0)
            {
                await NotifyOrdersChanged();
            }
        }

        /// <summary>
        /// Checks cross-margin access when the account loads by requesting open orders. The
        /// response is discarded, and only an authentication error matters, which sets the
        /// cross-margin failed flag.
        /// </summary>
        private async Task TestCrossMarginAccountPermissionsOnAccountLoad()
        {
            try
            {
                var openOrders = await BinancePrivateExchange.GetCrossMarginOpenOrders();
            }
            catch (ExchangeException ex)
            {
                if (_authenticationErrors.Contains(ex.ExchangeError.ExchangeErrorCode))
                {
                    await Logger.LogWarningMessageOnce($"The API key ({Key?.AccountName}) you used to connect to {BinancePrivateExchange.ExchangeName.ToString()} is either not permissioned for this IP address, or for Cross Margin trading.");
                    _crossMarginAuthenticationFailed = true;
                    return;
                }
                throw;
            }
        }
    }
}
