/*
 * Connects an exchange's private-account feed to the engine's shared balance and order models and
 * places limit orders and cancellations on it. The balance and order subscribe methods start the
 * private-exchange subscription once, guarded by a semaphore and a loaded flag, and register
 * OnBalances or OnOrders as callbacks. Those callbacks take full lists from the exchange, update
 * _balances and _orders, raise change notifications, and ask the private exchange to force a
 * refresh on its next timer tick whenever something changed. Positions and fills are only marked
 * loaded, because only spot instruments are supported. Placing an order always refreshes balances
 * afterwards, whether or not the order was sent.
 */
using Microsoft.IdentityModel.Tokens;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.AltCoinTrader
{
    public class AltCoinTraderSWExchange : SWExchangeBase
    {
        /// <summary>
        /// Casts the base PrivateExchange each time it is read; the cast throws if this exchange
        /// was built with another private exchange type.
        /// </summary>
        AltCoinTraderPrivateExchange AltCoinTraderPrivateExchange
        {
            get { return (AltCoinTraderPrivateExchange)this.PrivateExchange; }
        }
        AltCoinTraderMarketDataProvider AltCoinTraderMarketDataProvider
        {
            get { return (AltCoinTraderMarketDataProvider)this.PrivateExchange.MarketDataProviderBase; }
        }

        public AltCoinTraderSWExchange(PrivateExchangeBase privateExchangeBase, MITEVEX.Engine.ServicePackages.ExchangeServicePackage exchangeServicePackage, SubWay subWay, ClassificationHelper classificationHelper, SWFunnel sWFunnel) : base(privateExchangeBase, exchangeServicePackage, subWay, classificationHelper, sWFunnel)
        {
        }

        /// <summary>
        /// Runs the shared base initialization first, then logs an info message saying a WebView2
        /// runtime must be installed for this exchange.
        /// </summary>
        protected async override Task Init_Internal()
        {
            await base.Init_Internal_Common();
            await Logger.Info("This Exchange requires that you have the Evergreen Webview Runtime Installed. Get it from: https://developer.microsoft.com/en-us/microsoft-edge/webview2/");
        }

        public override List<ExchangeInstrumentKind> SupportedExchangeInstrumentKinds()
        {
            return [ExchangeInstrumentKind.Spot];
        }
        /// <summary>
        /// Base registration runs with includeSnapshot forced to false. The semaphore lets only one
        /// caller start the private balance subscription; a concurrent caller waits, then sees
        /// BalancesLoaded already true and skips it.
        /// </summary>
        public override async Task SubscribeToBalanceDeltas(SWSubscribeType subscribeType, Func<SWBalanceNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToBalanceDeltas(subscribeType, callBack, false);
            try
            {
                await _balancesSubscriptionSemaphore.WaitAsync();
                if (!_swExchangeInfo.BalancesLoaded)
                {
                    await AltCoinTraderPrivateExchange.SubscribeToBalances(SWSubscribeType.Subscribe, OnBalances);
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
        /// No position subscription is made and the callback is not registered; spot balances carry
        /// no positions, so the flag is set and listeners are told positions are loaded.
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
        /// Same once-only pattern as balances, using its own semaphore and OrdersLoaded flag.
        /// </summary>
        public override async Task SubscribeToOrderDeltas(SWSubscribeType subscribeType, Func<SWOrderNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToOrderDeltas(subscribeType, callBack, false);
            try
            {
                await _ordersSubscriptionSemaphore.WaitAsync();
                if (!_swExchangeInfo.OrdersLoaded)
                {
                    await AltCoinTraderPrivateExchange.SubscribeToOrders(SWSubscribeType.Subscribe, OnOrders);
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
        /// Registers the callback with the base but starts no exchange subscription of its own; it
        /// only marks fills as loaded once.
        /// </summary>
        public override async Task SubscribeToFillDeltas(SWSubscribeType subscribeType, Func<SWFillNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToFillDeltas(subscribeType, callBack, false);
            if (!_swExchangeInfo.FillsLoaded)
            {
                _swExchangeInfo.FillsLoaded = true;
                await NotifySWExchangeInfoChanged();
            }
        }

        /// <summary>
        /// Receives the full balance list from the exchange. Unknown currencies get a new spot
        /// SWBalance keyed with an empty third key part. Listeners are notified on every call, but
        /// the forced refresh is requested only when a value actually changed.
        /// </summary>
        public async Task OnBalances(List<AltCoinTraderBalance> balances)
        {
            bool thereWereChanges = false;
            foreach (AltCoinTraderBalance actBalance in balances)
            {
                string balanceKey = GetBalanceKey(ExchangeInstrumentKind.Spot, actBalance.BaseCurrency, "");
                Engine.Models.Private.SWBalance swBalance;
                if (!_balances.TryGetValue(balanceKey, out swBalance))
                {
                    swBalance = GetNewSWBalance(balanceKey);
                    swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
                    SetBaseCurrencyOnSWBalance(swBalance, actBalance.BaseCurrency);
                    await SetSWBalanceDisplayBaseCurrency(swBalance, false);
                    _balances.TryAdd(balanceKey, swBalance);
                    thereWereChanges = true;
                }
                swBalance.Tag = actBalance;
                if (swBalance.BaseCurrency_Available != actBalance.BaseCurrency_Available)
                {
                    swBalance.BaseCurrency_Available = actBalance.BaseCurrency_Available;
                    thereWereChanges = true;
                }
                // Wallet balance is available plus amount on orders, for example 2 + 0.5 = 2.5.
                // With unrealised PnL fixed at zero for spot, NAV equals that wallet balance, 2.5.
                if (swBalance.BaseCurrency_WalletBalance != actBalance.BaseCurrency_Available + actBalance.BaseCurrency_On_Orders)
                {
                    swBalance.BaseCurrency_WalletBalance = actBalance.BaseCurrency_Available + actBalance.BaseCurrency_On_Orders;
                    swBalance.BaseCurrency_UPnl = 0.0M;
                    swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance + swBalance.BaseCurrency_UPnl;
                    thereWereChanges = true;
                }
            }
            await NotifyBalancesChanged();
            if (thereWereChanges)
            {
                AltCoinTraderPrivateExchange.ForceRefreshAtTheNextTimerIteration = true;
            }
        }
        /// <summary>
        /// Treats the list as the complete set of open orders: every listed order is marked Open,
        /// and every known order missing from the list is marked Closed.
        /// </summary>
        public async Task OnOrders(List<AltCoinTraderOpenOrder> orders)
        {
            bool thereWereChanges = false;
            List<string> newOrderKeys = new();
            foreach (AltCoinTraderOpenOrder actOrder in orders)
            {
                // The id is recorded before the instrument lookup, so an order whose symbol cannot
                // be resolved is skipped without closing any existing entry with that id.
                newOrderKeys.Add(actOrder.Id);
                Engine.Models.Private.SWOrder? swOrder;
                if (!_orders.TryGetValue(actOrder.Id, out swOrder))
                {
                    swOrder = GetNewSWOrder(actOrder.Id);
                    UniqueExchangeSymbol ues = new(actOrder.Symbol, ExchangeInstrumentKind.Spot);
                    // On a failed lookup the order is not added to _orders and the loop moves on,
                    // with the warning logged only once.
                    if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
                    {
                        await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.AltCoinTrader.ToString());
                        continue;
                    };
                    swOrder.InstrumentHashCode = swInstrument.HashCode;
                    swOrder.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                    swOrder.SymbolExchange = actOrder.Symbol;
                    swOrder.SymbolSW = actOrder.Symbol;
                    swOrder.PositionSide = PositionSide.None;
                    swOrder.InstrumentKind = InstrumentKind.Spot;
                    swOrder.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
                    swOrder.BaseCurrency = actOrder.BaseCurrency;
                    swOrder.QuoteCurrency = actOrder.QuoteCurrency;
                    // Passes whether the exchange quantity is negative as the first argument
                    // alongside the quantity itself; all new orders are recorded as GTC limit
                    // orders with no position side.
                    swOrder.UpdateQuantity(actOrder.Quantity < 0.0M, actOrder.Quantity);
                    swOrder.QuantityExchangeUnit = actOrder.BaseCurrency;
                    swOrder.Price = actOrder.Price;
                    swOrder.OrderType = OrderType.Limit;
                    swOrder.TimeInForce = TimeInForce.GTC;
                    // Links the new order to the source stored under its client order id by
                    // AssignClientIdToOrder when it was placed from here.
                    AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);
                    _orders.TryAdd(swOrder.Id, swOrder);
                    thereWereChanges = true;
                }
                swOrder.Tag = actOrder;
                swOrder.OrderState = OrderState.Open;
            }
            // Example: known ids {A, B, C} and a list holding {A, C} close only B. Closed orders
            // stay in _orders, and the state check keeps an already closed order from counting as
            // a change again.
            foreach (string swOrderId in _orders.Keys.ToHashSet().Except(newOrderKeys).ToList())
            {
                if(_orders.TryGetValue(swOrderId, out var swOrder) && swOrder.OrderState != OrderState.Closed)
                {
                    swOrder.OrderState = OrderState.Closed;
                    thereWereChanges = true;
                }
            }
            await NotifyOrdersChanged();
            if (thereWereChanges)
            {
                AltCoinTraderPrivateExchange.ForceRefreshAtTheNextTimerIteration = true;
            }
        }

        /// <summary>
        /// Creates the client order id and gives it to both the order and its feedback. When an id
        /// is produced, its creation source and source Guid are stored in _orderCreationSource so
        /// OnOrders can attach them once the order appears on the exchange.
        /// </summary>
        protected override async Task AssignClientIdToOrder(SWPlaceOrder order, ExchangeInstrumentKind exchangeInstrumentKind, SWPlaceOrderFeedback sWPlaceOrderFeedback)
        {
            sWPlaceOrderFeedback.ClientOrderId = order.ClientOrderId = await GetBaseClientOrderId(true, 32, false, order.OrderCreationSource);
            if (!order.ClientOrderId.IsNullOrEmpty())
            {
                _orderCreationSource.TryAdd(order.ClientOrderId, new(order.OrderCreationSource, order.SourceGuid));
            }
            else
            {
                await Logger.LogWarningMessageOnce($"Failed to create client order ID for a {exchangeInstrumentKind} order on exchange {PrivateExchange.ExchangeName}.");
            }
        }

        /// <summary>
        /// Fails at once with a message if the order id is not in _orders. A successful call
        /// reports Sending, not a final state; OnOrders marks the order Closed once a later
        /// open-order list no longer contains its id.
        /// </summary>
        public override async Task<SWTradeFeedback> CancelOrder(SWCancelOrder order)
        {
            var tf = base.BuildSWCancelOrderFeedback(order);
            if (!_orders.TryGetValue(order.OrderId, out var sworder))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = "Order not available in Sandwich on Exchange " + Key.ExchangeName.ToString() + ".";
                await base.ProvideTradingFeedback(tf);
                return tf;
            }
            tf.SetSWOrder(sworder.GetDTO());
            try
            {
                tf.TradeState = TradeState.Sending;
               await AltCoinTraderPrivateExchange.CancelOrder(order.OrderId, sworder.BaseCurrency);
            }
            catch (ExchangeException eex) { tf.PopulateFailedTradeFeedbackFromExchangeException(eex); await base.ProvideTradingFeedback(tf); return tf; }
            tf.TradeState = TradeState.Sending;
            tf.ExchangeOrderId = order.OrderId;
            await base.ProvideTradingFeedback(tf);
            return tf;
        }

        /// <summary>
        /// The client id is assigned for the first supported kind, which is always Spot. Only limit
        /// orders reach the exchange; any other order type gets Failed feedback without a request
        /// being sent.
        /// </summary>
        protected async override Task<SWPlaceOrderFeedback> PlaceOrder_Internal(SWPlaceOrder order)
        {
            try
            {
                var tf = base.BuildSWPlaceOrderFeedback(order);
                await AssignClientIdToOrder(order, SupportedExchangeInstrumentKinds().First(), tf);
                if (order is SWPlaceLimitOrder limitOrder)
                {
                    tf.TradeState = TradeState.Sending;
                    await AltCoinTraderPrivateExchange.PlaceOrder(limitOrder, tf);
                }
                else
                {
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = "AltcoinTrader only supports Limit orders.";
                }
                await base.ProvideTradingFeedback(tf);
                return tf;
            }
            finally
            {
                // Runs even when placing throws, so balances reflect funds the exchange may have
                // reserved for the order.
                await AltCoinTraderPrivateExchange.RefreshBalances();
            }
        }

        /// <summary>
        /// Delegates amending entirely to the base implementation.
        /// </summary>
        public override Task<SWTradeFeedback> AmendOrder(SWAmendOrder order)
        {
            return base.AmendOrder(order);
        }
    }
}
