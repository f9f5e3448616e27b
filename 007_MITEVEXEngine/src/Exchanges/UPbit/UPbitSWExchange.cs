/*
 * Connects the engine's generic exchange layer to UPbit spot trading. It turns engine place and
 * cancel requests into UPbit order calls and keeps the shared _orders, _fills and _balances maps
 * current from two sources: socket pushes (OnMyOrder, OnMyAssets) and a REST reconciliation timer
 * that polls orders and accounts. Both order paths record which trade ids have become fills in
 * _orderIdToFillIdMapping. A socket update that shows trades are missing for a finished order
 * therefore triggers a REST fetch that goes through ProcessOrderUpdate. Init_Internal must run
 * first to start the timer, and semaphores with loaded flags in _swExchangeInfo gate the
 * subscription calls.
 */
using MITEVEX.Models.DTO.Public;
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Logging;
using MITEVEX.WebService.Models;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.UPbit
{
    /// <summary>
    /// UPbit implementation of the engine exchange; only spot instruments are handled throughout.
    /// </summary>
    public class UPbitSWExchange : SWExchangeBase
    {
        /// <summary>
        /// A cast rather than a type check, so a PrivateExchange of any other type throws
        /// InvalidCastException on first use.
        /// </summary>
        protected UPbitPrivateExchange UPbitPrivateExchange => (UPbitPrivateExchange)PrivateExchange;

        /// <summary>
        /// Keyed by exchange order UUID, holding the trade UUIDs already turned into fills for that
        /// order; its count is compared with the exchange's TradesCount to detect fills that have
        /// not been seen yet.
        /// </summary>
        private SWConcDictionary<string, ConcurrentHashSet<string>> _orderIdToFillIdMapping = new SWConcDictionary<string, ConcurrentHashSet<string>>();
        public UPbitSWExchange(PrivateExchangeBase privateExchangeBase, ExchangeServicePackage exchangeServicePackage, SubWay subWay, ClassificationHelper classificationHelper, SWFunnel sWFunnel)
            : base(privateExchangeBase, exchangeServicePackage, subWay, classificationHelper, sWFunnel)
        {

        }

        protected override async Task Init_Internal()
        {
            await Init_Internal_Common();
            // The timer is created without a schedule, and Change(0, -1) fires it once immediately
            // with no period; each tick reschedules itself in its finally block, so two
            // reconciliation runs never overlap.
            _bpoReconTimer = new Timer(new TimerCallback(BPOReconTimer_Tick));
            _bpoReconTimer?.Change(0, -1);
        }

        public override List<ExchangeInstrumentKind> SupportedExchangeInstrumentKinds()
        {
            return new List<ExchangeInstrumentKind> { ExchangeInstrumentKind.Spot };
        }


        /// <summary>
        /// Stores the generated id on both the order and its feedback, and records its creation
        /// source and guid so later order updates can be linked back through
        /// AssignSourceGuidAndCreationSourceIfClientOrderIdExists. An empty id is only logged; the
        /// caller still sends the order with an empty Identifier.
        /// </summary>
        protected override async Task AssignClientIdToOrder(SWPlaceOrder order, ExchangeInstrumentKind exchangeInstrumentKind, SWPlaceOrderFeedback sWPlaceOrderFeedback)
        {
            order.ClientOrderId = await GetBaseClientOrderId(false, 36, false, order.OrderCreationSource);
            sWPlaceOrderFeedback.ClientOrderId = order.ClientOrderId;
            if (!string.IsNullOrEmpty(order.ClientOrderId))
            {
                _orderCreationSource.TryAdd(order.ClientOrderId, (order.OrderCreationSource, order.SourceGuid));
            }
            else
            {
                await Logger.LogWarningMessageOnce($"Failed to create client order ID for a {exchangeInstrumentKind} order on exchange {PrivateExchange.ExchangeName}.");
            }
        }

        /// <summary>
        /// Builds a UpbitPlaceOrder from the engine order, sends it, and then makes sure the
        /// resulting order is present in _orders before reporting success. Each failure path sets a
        /// Failed state on the feedback and returns early.
        /// </summary>
        protected override async Task<SWPlaceOrderFeedback> PlaceOrder_Internal(SWPlaceOrder order)
        {
            SWPlaceOrderFeedback tf = BuildSWPlaceOrderFeedback(order);

            // An unknown engine symbol fails before a client id is generated, so nothing is
            // recorded in _orderCreationSource.
            if (!Bob.TryGetSWInstrumentInternal(order.SymbolSW, out var swInstrument))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = "Could not retrieve SWInstrument from symbolSW " + order.SymbolSW + " on Exchange " + PrivateExchange.ExchangeName;
                await ProvideTradingFeedback(tf);
                return tf;
            }
            await AssignClientIdToOrder(order, ExchangeInstrumentKind.Spot, tf);

            UPbitPlaceOrder placeOrder = new UPbitPlaceOrder
            {
                Market = swInstrument.SymbolExchange,
                Identifier = order.ClientOrderId
            };

            if (order is SWPlaceLimitOrder limitOrder)
            {
                // Off-step limit prices are rounded to the nearest step rather than rejected.
                // Example: step 5 and price 1003 give 200.6 steps, which rounds to 201 and a price
                // of 1005. Decimal Math.Round rounds midpoints to even, so 1012.5 becomes 202
                // steps and a price of 1010.
                var priceStepSize = UPbitBob.GetPriceStepSize(swInstrument, limitOrder.Price);
                var priceMod = limitOrder.Price % priceStepSize;
                if (priceMod != 0)
                {
                    var newPrice = Math.Round(limitOrder.Price / priceStepSize) * priceStepSize;
                    await _sWFunnel.AppFeedback($"Limit price does not match step size. Rounding {limitOrder.Price} to {newPrice} based on step size {priceStepSize}", LoggerLevel.Warn, Key.ExchangeName);
                    limitOrder.Price = newPrice;
                }

                // Without IOC or FOK the TimeInForce field stays unset, which GetTimeInForce later
                // reads back as GTC.
                placeOrder.OrderType = "limit";
                placeOrder.Price = limitOrder.Price;
                if (limitOrder.TimeInForce == TimeInForce.IOC)
                {
                    placeOrder.TimeInForce = "ioc";
                }

                if (limitOrder.TimeInForce == TimeInForce.FOK)
                {
                    placeOrder.TimeInForce = "fok";
                }

                // Limit orders set Volume here; the side blocks below only fill in Side for them.
                placeOrder.Volume = Math.Abs(order.Quantity);
            }

            // Market buys use the "price" order type, where Price carries the quote amount to
            // spend; GetSizeForQuantityInQuote converts the engine quantity into that amount.
            if (order.OrderSide == OrderSide.Buy)
            {
                placeOrder.Side = "bid";
                if (order is SWPlaceMarketOrder)
                {
                    placeOrder.OrderType = "price";
                    try
                    {
                        placeOrder.Price = await GetSizeForQuantityInQuote(order, swInstrument);
                    }
                    catch (Exception)
                    {
                        // This failure returns the feedback directly, without calling
                        // ProvideTradingFeedback as the other failure paths do.
                        tf.TradeState = TradeState.Failed;
                        tf.ErrorMessage = "Could not convert to price for market buy order which requires the quantity to be specified as a price";
                        return tf; 
                    }
                }
            }

            // Market sells use the "market" type with a base-currency Volume and no price.
            if (order.OrderSide == OrderSide.Sell)
            {
                placeOrder.Side = "ask";
                if (order is SWPlaceMarketOrder)
                {
                    placeOrder.OrderType = "market";
                    placeOrder.Volume = Math.Abs(order.Quantity);
                }
            }

            UPbitOrder response;
            try
            {
                // Sending is set before the call, so a caught ExchangeException overwrites it with
                // the failure details.
                tf.TradeState = TradeState.Sending;
                response = await UPbitPrivateExchange.PlaceOrder(placeOrder);
            }
            catch (MITEVEX.Models.EngineModels.ExchangeException ex)
            {
                tf.ClientOrderId = order.ClientOrderId;
                tf.PopulateFailedTradeFeedbackFromExchangeException(ex);
                await ProvideTradingFeedback(tf);
                return tf;
            }
            tf.TradeState = TradeState.Successful;
            // The exchange UUID becomes the engine order id; _orders is keyed by the same UUID.
            tf.ExchangeOrderId = response.UUID.ToString();
            tf.ExchangeFeedback = response;

            if (tf.ExchangeOrderId != null)
            {
                var info = new SWEnsureOrderAddedInfo { ExchangeOrderId = tf.ExchangeOrderId, SymbolExchange = swInstrument.SymbolExchange, ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind };
                // Passes GetOrder and the list overload of UpdateOrders so the helper can fetch
                // the order over REST and apply it if neither socket nor timer has added it yet.
                tf.OrderAddedToSWExchange = await EnsureThisOrderIsAddedToSWOrders(info, UPbitPrivateExchange.GetOrder, UpdateOrders);
            }

            // The Identifier is written back because an order created from a REST update carries
            // no client id, and without it the source guid and creation source could not be
            // attached.
            if (_orders.TryGetValue(response.UUID, out var swOrder))
            {
                swOrder.ClientOrderId = placeOrder.Identifier;
                AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);
                if (swOrder.IsDirty)
                {
                    await NotifyOrdersChanged();
                }
            }

            await ProvideTradingFeedback(tf);
            // The cashier is told only about successful placements; the failure paths return
            // before this line.
            await _exchangeServicePackage.Cashier.NewOrderPlacementFeedback(tf, swInstrument);
            return tf;
        }
     

        /// <summary>
        /// cancelOrder.OrderId must be the exchange UUID, since it is used both as the _orders key
        /// and as the id sent to UPbit.
        /// </summary>
        public override async Task<SWTradeFeedback> CancelOrder(SWCancelOrder cancelOrder)
        {
            SWCancelOrderFeedback tf = BuildSWCancelOrderFeedback(cancelOrder);
            if (!_orders.TryGetValue(cancelOrder.OrderId, out var swOrder))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = "Order not available in Sandwich on Exchange " + Key.ExchangeName + ".";
                await ProvideTradingFeedback(tf);
                return tf;
            }

            // The order snapshot is attached before sending, so even failure feedback describes
            // the order.
            tf.SetSWOrder(swOrder.GetDTO());

            try
            {
                tf.TradeState = TradeState.Sending;

                await UPbitPrivateExchange.CancelOrder(cancelOrder.OrderId);
            }
            catch (MITEVEX.Models.EngineModels.ExchangeException ex)
            {
                tf.PopulateFailedTradeFeedbackFromExchangeException(ex);
                await ProvideTradingFeedback(tf);
                return tf;
            }

            tf.TradeState = TradeState.Successful;
            tf.ExchangeOrderId = cancelOrder.OrderId;
            var info = new SWEnsureOrderAddedInfo { ExchangeOrderId = tf.ExchangeOrderId, SymbolExchange = swOrder.SymbolExchange, ExchangeInstrumentKind = swOrder.ExchangeInstrumentKind };
            // Polls through GetOrder and UpdateOrders until the local order shows as cancelled;
            // the result is reported on the feedback but does not change the Successful state.
            tf.OrderStateIsCancelledInSWExchange = await EnsureThisOrderIsCancelled(info, UPbitPrivateExchange.GetOrder, UpdateOrders);

            await ProvideTradingFeedback(tf);
            return tf;
        }

        /// <summary>
        /// Starts every cancel at once and waits for all of them. Reading Result afterwards does
        /// not block because WhenAll has completed, and the output keeps the input order.
        /// </summary>
        public override async Task<List<SWTradeFeedback>> CancelOrders(List<SWCancelOrder> orders)
        {
            var cancelOrderTasks = new List<Task<SWTradeFeedback>>();
            orders.ForEach(cancelOrder =>
            {
                cancelOrderTasks.Add(CancelOrder(cancelOrder));
            });
            await Task.WhenAll(cancelOrderTasks).WithAggregatedExceptions();
            return cancelOrderTasks.Select(t => t.Result).ToList();
        }

        /// <summary>
        /// Refreshes per-market rules from UPbit's order information and reports whether anything
        /// changed. A time in force counts as supported only if both the ask and bid types list it.
        /// Example: ask types limit and limit_ioc with bid types limit only yield just GTC.
        /// </summary>
        protected internal override async Task<bool> PerformAdditionalChangesToAccountInstrument(AccountInstrument ai)
        {
            bool changed = false;
            var aoi = await UPbitPrivateExchange.GetOrderInformation(ai.SymbolExchange);
            var timeInForce = new List<TimeInForce>();
            if (aoi.Market.AskTypes.Contains("limit_fok") && aoi.Market.BidTypes.Contains("limit_fok"))
            {
                timeInForce.Add(TimeInForce.FOK);
            }

            if (aoi.Market.AskTypes.Contains("limit_ioc") && aoi.Market.BidTypes.Contains("limit_ioc"))
            {
                timeInForce.Add(TimeInForce.IOC);
            }

            if (aoi.Market.AskTypes.Contains("limit") && aoi.Market.BidTypes.Contains("limit"))
            {
                timeInForce.Add(TimeInForce.GTC);
            }

            // The list is replaced only when it is non-empty and differs as a set, so order alone
            // never marks a change; an empty result keeps the previous list.
            if (timeInForce.Any() && (ai.SupportedTimeInForce.Except(timeInForce).Any() || timeInForce.Except(ai.SupportedTimeInForce).Any()))
            {
                changed = true;
                ai.SupportedTimeInForce = timeInForce;
            }

            // MinValue is taken from the bid side's minimum total only.
            if (ai.MinValue != aoi.Market.Bid.MinTotal)
            {
                changed = true;
                ai.MinValue = aoi.Market.Bid.MinTotal;
            }

            return changed;
        }



        /// <summary>
        /// async void timer callback, so every exception must be caught here or it would go
        /// unobserved; the outer catch even swallows a failing logger.
        /// </summary>
        private async void BPOReconTimer_Tick(object state)
        {
            try
            {
                // Early returns still pass through finally, so an offline check reschedules the
                // next tick as well.
                if (_swExchangeInfo.IsDisposed) return;
                if (!_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck)
                {
                    return;
                }
                // Orders and balances refresh concurrently. Their errors are logged in the inner
                // catch so that RemoveCompletedUnfilledOrdersIfNecessary still runs.
                var tasks = new List<Task> { UpdateOrders(), UpdateBalances() };
                try
                {
                    await Task.WhenAll(tasks).WithAggregatedExceptions();

                }
                catch (Exception ex)
                {
                    await Logger.Error(ex, nameof(BPOReconTimer_Tick));
                }
                await RemoveCompletedUnfilledOrdersIfNecessary();
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error(ex, nameof(BPOReconTimer_Tick));
                }
                catch (Exception) { }
            }
            finally
            {
                // The next tick is scheduled 15000 ms after this one finishes, not on a fixed
                // period.
                _bpoReconTimer?.Change(15000, -1);
            }
        }

        /// <summary>
        /// Applies a REST snapshot of all accounts, then reconciles local balances against the set
        /// of currencies in that snapshot.
        /// </summary>
        private async Task UpdateBalances()
        {
            var accounts = await UPbitPrivateExchange.GetAccounts();
            var enforceRecon = true;
            foreach (var account in accounts)
            {
                var success = await UpdateBalance(account);
                // If any account was rejected by the update-time check, the snapshot is partly
                // older than local data, so reconciliation is skipped for this round. An empty
                // account list still reconciles, against an empty set.
                if(!success)
                {
                    enforceRecon = false;
                }
            }
            if(enforceRecon)
            {
                await ReconcileBalancesAndRemoveIfNecessary(accounts.Select(b => b.Currency).ToHashSet(), ExchangeInstrumentKind.Spot);
            }
            await NotifyBalancesChanged();
        }

        /// <summary>
        /// Returns false when the REST or socket time is not newer than the balance's last update,
        /// which tells UpdateBalances the data was stale. A currency seen for the first time gets a
        /// new spot balance keyed by currency with an empty third key part.
        /// </summary>
        private async Task<bool> UpdateBalance(IUPbitAsset asset)
        {
            var balanceKey = GetBalanceKey(ExchangeInstrumentKind.Spot, asset.Currency, "");
            if (!_balances.TryGetValue(balanceKey, out var swBalance))
            {
                swBalance = GetNewSWBalance(balanceKey);
                swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
                SetBaseCurrencyOnSWBalance(swBalance, asset.Currency);
                await SetSWBalanceDisplayBaseCurrency(swBalance, false);
                _balances.TryAdd(balanceKey, swBalance);
            }
            if (!await ShouldUpdateSWBalanceBasedOnSWUpdateTime(asset.RestRequestTimeUTC, swBalance, false)) return false;
            // Tag holds the raw message text when the asset came from a socket message, and
            // otherwise the asset object itself.
            swBalance.Tag = asset is IUPbitBaseMessageString baseMessage ? baseMessage.ReceivedMessageString : asset;
            // Available, wallet balance and NAV are all set to the same Balance value.
            swBalance.BaseCurrency_Available = asset.Balance;
            swBalance.BaseCurrency_WalletBalance = asset.Balance;
            swBalance.BaseCurrency_NAV = asset.Balance;
            return true;
        }

        /// <summary>
        /// Full REST pass over orders. Each order goes through ProcessOrderUpdate, then the local
        /// set is reconciled against the ones returned.
        /// </summary>
        private async Task UpdateOrders()
        {
            var ordersToIgnoreInReconciliation = new HashSet<string>();
            foreach (var order in await UPbitPrivateExchange.GetOrders())
            {
                await ProcessOrderUpdate(order);
                // Orders whose returned Trades list already holds all TradesCount trades go into
                // the set excluded from reconciliation.
                if (order.Trades.Count == order.TradesCount)
                {
                    ordersToIgnoreInReconciliation.Add(order.UUID);
                }
            }
            await ReconcileOrdersAndUpdateIfNecessary(ordersToIgnoreInReconciliation, new List<ExchangeInstrumentKind> { ExchangeInstrumentKind.Spot }, UPbitPrivateExchange.GetOrder, UpdateOrders);
            await NotifyOrdersChanged();
        }

        /// <summary>
        /// Callback form used by the ensure and reconcile helpers to apply orders they fetched; the
        /// flag argument is not read.
        /// </summary>
        private async Task UpdateOrders(List<UPbitOrder> orders, bool enforceRecon)
        {
            foreach (var order in orders)
            {
                await ProcessOrderUpdate(order);
            }
        }

        /// <summary>
        /// The base call registers the callback. The semaphore serializes concurrent callers so
        /// that only the first one, while BalancesLoaded is false, opens the socket asset stream.
        /// </summary>
        public override async Task SubscribeToBalanceDeltas(SWSubscribeType subscribeType, Func<SWBalanceNotification, Task> callBack, bool includeSnapshot = false)
        {

            await base.SubscribeToBalanceDeltas(subscribeType, callBack);
            await _balancesSubscriptionSemaphore.WaitAsync();
            try
            {
                if (!_swExchangeInfo.BalancesLoaded)
                {
                    await UPbitPrivateExchange.SubscribeToMyAssets(SWSubscribeType.Subscribe, OnMyAssets);
                    _swExchangeInfo.BalancesLoaded = true;
                    await NotifySWExchangeInfoChanged();
                }
            }
            finally
            {
                _balancesSubscriptionSemaphore.Release();
            }
        }

        /// <summary>
        /// Each asset is stamped with the message's millisecond timestamp so that UpdateBalance's
        /// staleness check compares socket and REST data on the same clock. The per-asset result is
        /// ignored.
        /// </summary>
        public async Task OnMyAssets(IUPbitMyAssetSocketMessage assets)
        {
            foreach (UPbitAsset asset in assets.Assets)
            {
                asset.RestRequestTimeUTC = MITEVEX.Core.Utilities.TimeUtils.DateTimeFromMilliseconds(assets.Timestamp);
                await UpdateBalance(asset);
            }
            await NotifyBalancesChanged();
        }

        /// <summary>
        /// Spot accounts have no positions, so this only marks positions as loaded without
        /// subscribing to anything.
        /// </summary>
        public override async Task SubscribeToPositionsDeltas(SWSubscribeType subscribeType, Func<SWPositionNotification, Task> callBack, bool includeSnapshot = false)
        {
            if (!_swExchangeInfo.PositionsLoaded)
            {
                _swExchangeInfo.PositionsLoaded = true;
                await NotifySWExchangeInfoChanged();
            }
        }

        /// <summary>
        /// Shares _ordersSubscriptionSemaphore with SubscribeToFillDeltas because both open the
        /// same my-orders stream.
        /// </summary>
        public override async Task SubscribeToOrderDeltas(SWSubscribeType subscribeType, Func<SWOrderNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToOrderDeltas(subscribeType, callBack);
            try
            {
                await _ordersSubscriptionSemaphore.WaitAsync();
                if (!_swExchangeInfo.OrdersLoaded)
                {
                    await UPbitPrivateExchange.SubscribeToMyOrders(SWSubscribeType.Subscribe, OnMyOrder);
                    _swExchangeInfo.OrdersLoaded = true;
                    await NotifySWExchangeInfoChanged();
                }
            }
            finally
            {
                _ordersSubscriptionSemaphore.Release();
            }
        }

        /// <summary>
        /// Applies one socket order message. It creates the local order on first sight, updates
        /// state, price and quantity, and turns a message that carries a TradeUUID into one fill.
        /// If the message shows trades that have not yet been recorded for an order that is no
        /// longer active, it falls back to a REST fetch.
        /// </summary>
        public async Task OnMyOrder(IUPbitMyOrderSocketMessage order)
        {
            if (!_orders.TryGetValue(order.UUID, out var swOrder))
            {
                swOrder = GetNewSWOrder(order.UUID);

                _orders.TryAdd(order.UUID, swOrder);

                if (!string.IsNullOrEmpty(order.Identifier))
                {
                    swOrder.ClientOrderId = order.Identifier;
                }

                swOrder.SymbolExchange = order.Code;
                swOrder.PositionSide = PositionSide.Net;
                swOrder.InstrumentKind = InstrumentKind.Spot;
                swOrder.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
                swOrder.TriggerReferencePrice = TriggerReferencePrice.None;
                swOrder.ExchangeOrPOCOCreationTimeUTC = order.OrderTimestamp.HasValue ? MITEVEX.Core.Utilities.TimeUtils.DateTimeFromMilliseconds(order.OrderTimestamp.Value) : MITEVEX.Engine.Time.SWDateTime.UTCNow;
                var uniqueExchangeSymbol = new UniqueExchangeSymbol(order.Code, ExchangeInstrumentKind.Spot);
                // If the market is unknown, the order has already been added to _orders but the
                // instrument fields are not set, and processing of this message stops.
                if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out var swInstrument))
                {
                    await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + uniqueExchangeSymbol + " on Exchange " + PrivateExchange.ExchangeName);
                    return;
                }
                swOrder.InstrumentHashCode = swInstrument.HashCode;
                swOrder.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                swOrder.SymbolSW = swInstrument.SymbolSW;
                swOrder.BaseCurrency = swInstrument.BaseCurrency;
                swOrder.QuoteCurrency = swInstrument.QuoteCurrency;
                swOrder.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
                swOrder.ExchangeFeeCurrency = swInstrument.QuoteCurrency;
                AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);
            }
            // Socket messages are gated by the exchange's own timestamp, while REST updates in
            // ProcessOrderUpdate are gated by request time.
            if (!await ShouldUpdateSWOrderBasedOnExchangeUpdateTime(order.Timestamp, swOrder, false)) return;
            // The order is looked up again after the await; if it was removed from _orders in the
            // meantime, this throws.
            if (!_orders.TryGetValue(order.UUID, out swOrder))
            {
                throw new Exception("Could not update order " + order.UUID + " as it's not in the order list");
            }
            swOrder.Tag = order.ReceivedMessageString;
            // Algo and bot flags are parsed from the client order id only once, on the first
            // update that reaches this point.
            if (!swOrder.ExecutionAlgoOrder.HasValue)
            {
                (swOrder.ExecutionAlgoOrder, swOrder.BotOrder) = ExtractAlgoAndBotOrderFromClientOrderId(swOrder.ClientOrderId);
            }
            swOrder.OrderStateString = order.State;
            swOrder.TimeInForceString = order.TimeInForce;
            swOrder.OrderType = GetOrderType(order);
            swOrder.TimeInForce = GetTimeInForce(order.TimeInForce);
            var state = GetOrderState(order.State);
            // Filled is sticky: once set, a later message with another state, such as a delayed
            // "wait", cannot reopen the order.
            if (swOrder.OrderState != OrderState.Filled)
                swOrder.OrderState = state;
            // A message with neither remaining nor executed volume and a state other than "wait"
            // is treated as fully filled.
            if (order.RemainingVolume == null)
            {
                if (order.ExecutedVolume == null && order.State != "wait")
                {
                    swOrder.OrderState = OrderState.Filled;
                }
            }
            // Price is only updated for non-market orders with a positive price, so market orders
            // keep whatever price they had.
            if (swOrder.OrderType != OrderType.Market)
                if(order.Price.HasValue)
                    if(order.Price.Value > 0)
                        swOrder.Price = order.Price;
            bool isSell = order.AskBid.ToLower() == "ask";
            swOrder.UpdateQuantity(isSell, order.Volume);
            var currentFilledQuantity = Math.Abs(swOrder.FilledQuantity.GetValueOrDefault());

            // A message with a TradeUUID describes one trade, whose size is the message Volume.
            // The fill's sign follows the order side, negative for sells.
            if (!string.IsNullOrEmpty(order.TradeUUID) && order.Volume != null)
            {

                var fill = GetNewSWFill(order.TradeUUID);
                fill.SourceGuid = swOrder.SourceGuid;
                fill.OrderId = order.UUID;
                fill.ClientOrderId = swOrder.ClientOrderId;
                fill.SymbolExchange = swOrder.SymbolExchange;
                fill.SymbolSW = swOrder.SymbolSW;
                fill.QuantityExchangeUnit = swOrder.QuantityExchangeUnit;
                fill.ExecutionTimeUTC = MITEVEX.Engine.Time.SWDateTime.UTCNow;
                fill.Tag = order.ReceivedMessageString;
                fill.IsMaker = order.IsMaker ?? false;
                fill.FilledQuantity = Math.Abs(order.Volume.Value);
                fill.Price = order.Price ?? 0;
                if (swOrder.OrderSide == OrderSide.Sell)
                {
                    fill.FilledQuantity *= -1;
                }
                // TryAdd drops a trade that was already recorded, so replayed messages neither
                // notify nor add quantity twice. Example: filled 2 with a new 0.5 trade gives 2.5,
                // while the same trade sent again leaves 2.5.
                if (_fills.TryAdd(fill.Id, fill))
                {
                    if (_orderIdToFillIdMapping.TryGetValue(order.UUID, out var fills))
                    {
                        fills.Add(fill.Id);
                    }
                    else
                    {
                        _orderIdToFillIdMapping.TryAdd(order.UUID, new ConcurrentHashSet<string> { fill.Id });
                    }
                    currentFilledQuantity += Math.Abs(fill.FilledQuantity);
                    await NotifyFills(new List<SWFill> { fill });
                }
            }

            swOrder.UpdateFilledQuantity(isSell, currentFilledQuantity);

            // Sells derive the quote amount as executed volume times average price, for example 2
            // × 100 = 200; buys use ExecutedFunds, the quote actually spent.
            if (isSell)
            {
                if (order.ExecutedVolume > 0 && order.AvgPrice != null)
                {
                    await swOrder.UpdateFilledQuantityQuoteAndAveragePrice(Bob, isSell, order.ExecutedVolume * order.AvgPrice, order.AvgPrice, CurrencyConverter);
                }
            }
            else if (order.ExecutedFunds > 0 && order.AvgPrice != null)
            {
                //buy
                await swOrder.UpdateFilledQuantityQuoteAndAveragePrice(Bob, isSell, order.ExecutedFunds, order.AvgPrice.Value, CurrencyConverter);
            }

            // The fee is only overwritten when positive, so a message without a fee keeps the
            // earlier value.
            if (order.PaidFee != null)
            {
                if (order.PaidFee.Value > 0)
                {
                    swOrder.ExchangeFee = order.PaidFee.Value;
                }
            }

            await NotifyOrdersChanged();
            // Example: TradesCount 3 with only 2 recorded trade ids on an order that is no longer
            // active starts a REST fetch. The call is not awaited, so it runs in the background.
            if ((!_orderIdToFillIdMapping.TryGetValue(order.UUID, out var internalFills) || internalFills.Count < order.TradesCount) && !swOrder.IsActive())
            {
                if (order.TradesCount > 0)
                {
                    UpdateViaRest(order.UUID);
                }
            }
        }

        /// <summary>
        /// Not awaited by OnMyOrder, so its own catch is the only place a REST failure is observed;
        /// it logs a message instead of throwing.
        /// </summary>
        private async Task UpdateViaRest(string uuid)
        {
            try
            {
                var o = await UPbitPrivateExchange.GetOrder(uuid);
                await ProcessOrderUpdate(o);
            }
            catch(Exception ex)
            {
                await Logger.LogErrorMessageOnce($"There was an error doing the rest request which was triggered by a socket order update on UPbit. Error: {ex.Message}", "UpdateViaRest");
            }
        }

        /// <summary>
        /// Fills come from the same my-orders stream as orders, so this subscribes with OnMyOrder
        /// under the shared orders semaphore and sets its own FillsLoaded flag.
        /// </summary>
        public override async Task SubscribeToFillDeltas(SWSubscribeType subscribeType, Func<SWFillNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToFillDeltas(subscribeType, callBack);
            try
            {
                await _ordersSubscriptionSemaphore.WaitAsync();
                if (!_swExchangeInfo.FillsLoaded)
                {
                    //HANDLED IN ORDERS
                    await UPbitPrivateExchange.SubscribeToMyOrders(SWSubscribeType.Subscribe, OnMyOrder);
                    _swExchangeInfo.FillsLoaded = true;
                    await NotifySWExchangeInfoChanged();
                }
            }
            finally
            {
                _ordersSubscriptionSemaphore.Release();
            }
        }

        /// <summary>
        /// Applies one REST order. If the order's Trades list holds more trades than are recorded,
        /// it rebuilds the fill set from that list and derives filled quantity and average price
        /// from it. Otherwise it takes ExecutedVolume. A non-blank clientOrderId argument overrides
        /// the stored one.
        /// </summary>
        private async Task ProcessOrderUpdate(UPbitOrder order, string clientOrderId = null)
        {
            if (!_orders.TryGetValue(order.UUID, out var swOrder))
            {
                swOrder = GetNewSWOrder(order.UUID);

                _orders.TryAdd(order.UUID, swOrder);

                swOrder.SymbolExchange = order.Market;
                swOrder.PositionSide = PositionSide.Net;
                swOrder.InstrumentKind = InstrumentKind.Spot;
                swOrder.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
                swOrder.TriggerReferencePrice = TriggerReferencePrice.None;
                swOrder.ExchangeOrPOCOCreationTimeUTC = order.CreatedAt;
                var uniqueExchangeSymbol = new UniqueExchangeSymbol(order.Market, ExchangeInstrumentKind.Spot);
                if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out var swInstrument))
                {
                    await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + uniqueExchangeSymbol + " on Exchange " + PrivateExchange.ExchangeName);
                    return;
                }
                swOrder.InstrumentHashCode = swInstrument.HashCode;
                swOrder.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                swOrder.SymbolSW = swInstrument.SymbolSW;
                swOrder.BaseCurrency = swInstrument.BaseCurrency;
                swOrder.QuoteCurrency = swInstrument.QuoteCurrency;
                swOrder.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
                swOrder.ExchangeFeeCurrency = swInstrument.QuoteCurrency;
            }
            // REST updates are dropped when their request time is not newer than the order's last
            // engine-side update.
            if (!await ShouldUpdateSWOrderBasedOnSWUpdateTime(order.RestRequestTimeUTC, swOrder, false)) return;
            if (!_orders.TryGetValue(order.UUID, out swOrder))
            {
                throw new Exception("Could not update order " + order.UUID + " as it's not in the order list");
            }
            swOrder.Tag = order;
            if (!swOrder.ExecutionAlgoOrder.HasValue)
            {
                (swOrder.ExecutionAlgoOrder, swOrder.BotOrder) = ExtractAlgoAndBotOrderFromClientOrderId(swOrder.ClientOrderId);
            }
            if (!string.IsNullOrWhiteSpace(clientOrderId))
            {
                swOrder.ClientOrderId = clientOrderId;
            }
            AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);
            swOrder.OrderStateString = order.State;
            swOrder.TimeInForceString = order.TimeInForce;
            swOrder.OrderType = GetOrderType(order);
            swOrder.TimeInForce = GetTimeInForce(order.TimeInForce);
            var state = GetOrderState(order.State);
            if (swOrder.OrderState != OrderState.Filled)
                swOrder.OrderState = state;
            // Unlike the socket path, price is copied unconditionally here, including a null
            // price.
            swOrder.Price = order.Price;
            var isSell = order.Side.ToLower() == "ask";
            // A zero volume is skipped so it does not overwrite the quantity.
            if (order.Volume != 0)
            {
                swOrder.UpdateQuantity(isSell, order.Volume);
            }

            // Orders with all trades already recorded, or with an empty or missing Trades list,
            // skip to ExecutedVolume below.
            if (!_orderIdToFillIdMapping.TryGetValue(order.UUID, out var fills) || fills.Count < order.TradesCount)
            {
                if (order.Trades?.Count > 0)
                {
                    // Volume-weighted average over the listed trades. Example: 1 at 100 and 3 at
                    // 104 give quantity 4, value 412 and an average of 103. A total of zero leaves
                    // the average null.
                    var transactedQuantity = order.Trades.Sum(x => x.Volume);
                    var transactedValue = order.Trades.Sum(x => x.Volume * x.Price);
                    decimal? averagePrice = null;
                    if (transactedQuantity > 0)
                    {
                        averagePrice = transactedValue / transactedQuantity;
                    }
                    if (!_orderIdToFillIdMapping.ContainsKey(order.UUID))
                    {
                        _orderIdToFillIdMapping.TryAdd(order.UUID, new ConcurrentHashSet<string>());
                    }
                    if (_orderIdToFillIdMapping.TryGetValue(order.UUID, out var fillSet))
                    {
                        // The id set is cleared and rebuilt from the full trade list, so it ends
                        // up matching the exchange's list exactly; only trades new to _fills are
                        // notified.
                        fillSet.Clear();
                        var newFills = new List<SWFill>();
                        foreach (var trade in order.Trades)
                        {
                            fillSet.Add(trade.UUID);

                            var fill = GetNewSWFill(trade.UUID);
                            fill.SourceGuid = swOrder.SourceGuid;
                            fill.OrderId = order.UUID;
                            fill.ClientOrderId = swOrder.ClientOrderId;
                            fill.SymbolExchange = swOrder.SymbolExchange;
                            fill.SymbolSW = swOrder.SymbolSW;
                            fill.QuantityExchangeUnit = swOrder.QuantityExchangeUnit;
                            fill.ExecutionTimeUTC = MITEVEX.Engine.Time.SWDateTime.UTCNow;
                            fill.Tag = order;
                            fill.FilledQuantity = trade.Volume;
                            if (isSell)
                            {
                                fill.FilledQuantity *= -1;
                            }
                            fill.Price = trade.Price;
                            if (_fills.TryAdd(trade.UUID, fill))
                            {
                                newFills.Add(fill);
                            }
                        }
                        if (newFills.Count > 0)
                        {
                            await NotifyFills(newFills);
                        }
                    }

                    swOrder.UpdateFilledQuantity(isSell, transactedQuantity);
                    // The quote argument is null, so only the average price is supplied here.
                    await swOrder.UpdateFilledQuantityQuoteAndAveragePrice(Bob, isSell, null, averagePrice, CurrencyConverter);
                    swOrder.ExchangeFee = order.PaidFee;
                    return;
                }
            }
            // Fallback when fills are complete or no trade list came back: the exchange's executed
            // volume is taken as the filled quantity.
            swOrder.UpdateFilledQuantity(isSell, order.ExecutedVolume);
            swOrder.ExchangeFee = order.PaidFee;
        }

        /// <summary>
        /// A "watch" state means a trigger order and overrides the type. "price" is UPbit's market
        /// buy by amount, so it maps to Market like "market" does; anything else is Unknown.
        /// </summary>
        private MITEVEX.Models.EngineModels.OrderType GetOrderType(UPbitOrder order)
        {
            if (order.State == "watch")
                return OrderType.Trigger;
            if (order.OrderType == "market")
                return OrderType.Market;
            else if (order.OrderType == "limit")
                return OrderType.Limit;
            else if (order.OrderType == "price")
                return OrderType.Market;
            return OrderType.Unknown;
        }

        /// <summary>
        /// Same mapping as the UPbitOrder overload, applied to socket messages.
        /// </summary>
        private MITEVEX.Models.EngineModels.OrderType GetOrderType(IUPbitMyOrderSocketMessage order)
        {
            if (order.State == "watch")
                return OrderType.Trigger;
            if (order.OrderType == "market")
                return OrderType.Market;
            else if (order.OrderType == "limit")
                return OrderType.Limit;
            else if (order.OrderType == "price")
                return OrderType.Market;
            return OrderType.Unknown;
        }
        /// <summary>
        /// "wait", "watch" and "trade" all count as open. Any unrecognized string, including null,
        /// becomes Unknown.
        /// </summary>
        private MITEVEX.Models.EngineModels.OrderState GetOrderState(string orderState)
        {
            switch (orderState)
            {
                case "done": return OrderState.Filled;
                case "wait":
                case "watch":
                case "trade":
                    return OrderState.Open;
                case "cancel": return OrderState.Cancelled;
                default:
                    return OrderState.Unknown;
            }
        }

        private MITEVEX.Models.EngineModels.TimeInForce GetTimeInForce(string timeInForce)
        {
            // Anything other than "fok" or "ioc", including null, falls through to GTC.
            if (timeInForce == "fok")
            {
                return TimeInForce.FOK;
            }
            else if (timeInForce == "ioc")
            {
                return TimeInForce.IOC;
            }

            //covers gtc and post_only
            return TimeInForce.GTC;
        }
    }
}
