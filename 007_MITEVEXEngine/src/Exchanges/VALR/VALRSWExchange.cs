/*
 * Connects the engine to VALR spot trading. It turns messages from the VALR accounts websocket
 * into the shared balance, order and fill dictionaries and raises change notifications after each
 * update. It polls staking balances over REST on a self-rearming timer, and it places and cancels
 * orders through VALRPrivateExchange. Subscribing to balances or orders starts the accounts feed,
 * and OnAccountsMessage routes each message by its type string to a parser. Order placement builds
 * a VALR request, sends it, then queries the order status and reports the result to trading
 * feedback and the cashier.
 */
using Microsoft.IdentityModel.Tokens;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.VALR;

public class VALRSWExchange : SWExchangeBase
{
    /// <summary>
    /// Typed view of the base PrivateExchange; the explicit cast throws InvalidCastException if a
    /// different private exchange type was injected.
    /// </summary>
    private VALRPrivateExchange VALRPrivateExchange => (VALRPrivateExchange)PrivateExchange;
    /// <summary>
    /// A capacity of one makes this a mutex, so concurrent balance subscribers cannot both see
    /// BalancesLoaded as false and each start the feed and send a notification.
    /// </summary>
    protected SemaphoreSlim _accountsSemaphore = new SemaphoreSlim(1, 1);

    public VALRSWExchange(PrivateExchangeBase privateExchangeBase, ExchangeServicePackage exchangeServicePackage, SubWay subWay, ClassificationHelper classificationHelper, SWFunnel sWFunnel) :
        base(privateExchangeBase, exchangeServicePackage, subWay, classificationHelper, sWFunnel)
    {
       
    }

    /// <summary>
    /// Common initialisation runs before the staking timer is created, so the timer's first tick
    /// finds the shared state ready.
    /// </summary>
    protected override async Task Init_Internal()
    {
        await Init_Internal_Common();
        // Built with no due time, so the timer does not fire until Change arms it.
        _bpoReconTimer = new Timer(BPOReconTimer_Tick);
        SetupSlowChangingTimer();
        // Single shot after 5000 ms with no period; each tick re-arms itself when it finishes, so
        // ticks never overlap.
        _bpoReconTimer.Change(5000, Timeout.Infinite);
    }

    /// <summary>
    /// Only spot is offered as a tradable kind; staking balances come from the timer and not from
    /// an instrument kind.
    /// </summary>
    public override List<ExchangeInstrumentKind> SupportedExchangeInstrumentKinds()
    {
        return new List<ExchangeInstrumentKind>() { ExchangeInstrumentKind.Spot };
    }

    /// <summary>
    /// The base registers the callback on every call, but the VALR accounts socket is subscribed
    /// only on the first call that finds BalancesLoaded false.
    /// </summary>
    public override async Task SubscribeToBalanceDeltas(SWSubscribeType subscribeType, Func<SWBalanceNotification, Task> callBack, bool includeSnapshot = false)
    {
        await base.SubscribeToBalanceDeltas(subscribeType, callBack);

        try
        {
            await _accountsSemaphore.WaitAsync();
            // The flag is checked and set under the lock, so the subscription and the info-changed
            // notification happen once for this path.
            if (!_swExchangeInfo.BalancesLoaded)
            {
                await VALRPrivateExchange.SubscribeToAccountsWebSocketFeed(SWSubscribeType.Subscribe, OnAccountsMessage);
                _swExchangeInfo.BalancesLoaded = true;
                await NotifySWExchangeInfoChanged();
            }
        }
        finally { _accountsSemaphore.Release(); }
    }

    /// <summary>
    /// No exchange call and no callback registration happen here; on the first call positions are
    /// only marked loaded and the change is announced, because spot accounts on this adapter carry
    /// no positions.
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
    /// Same pattern as balances but with a separate semaphore and flag; both paths hand the same
    /// OnAccountsMessage handler to the accounts feed, because that one socket carries balances,
    /// order status and trades.
    /// </summary>
    public override async Task SubscribeToOrderDeltas(SWSubscribeType subscribeType, Func<SWOrderNotification, Task> callBack, bool includeSnapshot = false)
    {
        await base.SubscribeToOrderDeltas(subscribeType, callBack);
        try
        {
            await _ordersSubscriptionSemaphore.WaitAsync();
            if (!_swExchangeInfo.OrdersLoaded)
            {
                await VALRPrivateExchange.SubscribeToAccountsWebSocketFeed(SWSubscribeType.Subscribe, OnAccountsMessage);
                _swExchangeInfo.OrdersLoaded = true;
                // Fills are marked loaded together with orders because NEW_ACCOUNT_TRADE messages
                // arrive on the same feed just subscribed.
                _swExchangeInfo.FillsLoaded = true;
                await NotifySWExchangeInfoChanged();
            }
        }
        finally { _ordersSubscriptionSemaphore.Release(); }
    }

    /// <summary>
    /// Each message's Data is turned back into text with ToString and deserialised into the type
    /// that matches its Type string. Messages are awaited one at a time in batch order, so an order
    /// created by an earlier message is already in _orders when a later trade or status message in
    /// the same batch looks it up.
    /// </summary>
    private async Task OnAccountsMessage(List<VALR_Base_Socket_Message<object>> vbsms)
    {
        foreach (var vbsm in vbsms)
        {
            switch (vbsm.Type)
            {
                case "BALANCE_UPDATE":
                    var balanceUpdate = VALRPrivateExchange.VALRAccountsBosSocket.DeserializeObject<VALR_Balance_Update>(vbsm.Data.ToString(), nameof(OnAccountsMessage));
                    await ParseBalanceUpdate(balanceUpdate);
                    break;
                case "ORDER_STATUS_UPDATE":
                    var orderStatusUpdate = VALRPrivateExchange.VALRAccountsBosSocket.DeserializeObject<VALR_Order_Status_Update>(vbsm.Data.ToString(), nameof(OnAccountsMessage));
                    await ParseOrderStatusUpdate(orderStatusUpdate);
                    break;
                case "OPEN_ORDERS_UPDATE":
                    var openOrdersUpdate = VALRPrivateExchange.VALRAccountsBosSocket.DeserializeObject<List<VALR_Open_Orders_Update>>(vbsm.Data.ToString(), nameof(OnAccountsMessage));
                    await ParseOpenOrdersUpdate(openOrdersUpdate);
                    break;
                case "NEW_ACCOUNT_TRADE":
                    var tradeUpdate = VALRPrivateExchange.VALRAccountsBosSocket.DeserializeObject<VALR_Trade_Update>(vbsm.Data.ToString(), nameof(OnAccountsMessage));
                    await ParseTradeUpdate(tradeUpdate);
                    break;

                // Only logged; the order's stored state is left unchanged.
                case "FAILED_CANCEL_ORDER":
                    await Logger.Error("VALR Socket recevied failed cancel order message: " + SWSerializer.Serialize(vbsm), nameof(OnAccountsMessage));
                    break;
                case "ORDER_PROCESSED": //no interest, but listed here to show documenation
                    break;
                case "NEW_ACCOUNT_HISTORY_RECORD": //no interest, but listed here to show documenation
                    break;

                // Unknown types are logged at debug level and otherwise ignored.
                default:
                    await Logger.Debug("Unhandled VALR Socket message of type: " + vbsm.Type);
                    break;
            }
        }
    }

    /// <summary>
    /// Updates or creates a spot balance keyed by instrument kind and currency short name. A
    /// balance seen for the first time gets its base and display currency before any values are
    /// set.
    /// </summary>
    private async Task ParseBalanceUpdate(VALR_Balance_Update vbu)
    {
        string symbolSW = vbu.Currency?.ShortName;
        string key = GetBalanceKey(ExchangeInstrumentKind.Spot, symbolSW);

        if (!_balances.TryGetValue(key, out var nb))
        {
            nb = GetNewSWBalance(key);
            nb.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
            SetBaseCurrencyOnSWBalance(nb, vbu.Currency.ShortName);
            await SetSWBalanceDisplayBaseCurrency(nb);
        }

        DateTime dt;
        // The && short-circuits, so the age check runs only when UpdatedAt parses; an unparsable
        // time applies the update anyway, while a parsed time that the base judges stale drops it.
        if (DateTime.TryParse(vbu.UpdatedAt, out dt) && !await ShouldUpdateSWBalanceBasedOnExchangeUpdateTime(dt, nb)) return;

        nb.Tag = vbu;
        // A missing Total returns before the balance is stored, so a currency first seen without a
        // total stays absent from _balances.
        if (!vbu.Total.HasValue)
        {
            await Logger.LogWarningMessageOnce($"Unable to retreive BaseCurrency_Value from a balance on symbol {nb.BaseCurrency} on Exchange {Key.ExchangeName}. This balance will not be shown.", vbu);
            return;
        }
        nb.BaseCurrency_WalletBalance = vbu.Total.Value;
        // Available is optional; when it is absent, the value from the previous update is kept.
        if (vbu.Available.HasValue)
            nb.BaseCurrency_Available = vbu.Available.Value;
        // For spot, NAV is simply the wallet total.
        nb.BaseCurrency_NAV = nb.BaseCurrency_WalletBalance;
        // A new balance is added only here, after every check has passed, so a half-built entry
        // never reaches the shared dictionary.
        if (!_balances.ContainsKey(key)) _balances.TryAdd(key, nb);
        await NotifyBalancesChanged();
    }

    /// <summary>
    /// Applies an open-orders snapshot. For each order it resolves the instrument, reuses or
    /// creates the order object, drops stale updates, copies the fields and derives the filled
    /// quantity from the reported percentage.
    /// </summary>
    public async Task ParseOpenOrdersUpdate(List<VALR_Open_Orders_Update> voous)
    {
        // VALR reports the filled amount as a percentage from 0 to 100; dividing by this value
        // gives a fraction of the order quantity.
        int valrMagicNumber = 100;
        foreach (var vo in voous)
        {
            var uniqueExchangeSymbol = new UniqueExchangeSymbol(vo.CurrencyPair, ExchangeInstrumentKind.Spot);
            if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out var swInstrument))
            {
                await Logger.LogWarningMessageOnce($"Unable to retrieve SWInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} for on VALR. This order will not be shown.", vo);
                continue;
            };

            // A newly created order stays out of _orders until it is added at the end of the loop
            // body, so orders skipped by a later check leave no entry behind.
            if (!_orders.TryGetValue(vo.OrderId, out var order))
            {
                order = GetNewSWOrder(vo.OrderId);
            }

            if (!await ShouldUpdateSWOrderBasedOnExchangeUpdateTime(vo.UpdatedAt, order)) continue;

            order.Tag = vo;
            order.ClientOrderId = vo.CustomerOrderId;
            order.SymbolExchange = vo.CurrencyPair;
            order.SymbolSW = swInstrument.SymbolSW;
            order.PositionSide = PositionSide.Net;
            order.InstrumentHashCode = swInstrument.HashCode;
            order.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
            order.InstrumentKind = InstrumentKind.Spot;
            order.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
            order.BaseCurrency = swInstrument.BaseCurrency;
            order.QuoteCurrency = swInstrument.QuoteCurrency;
            if (!vo.OriginalQuantity.HasValue)
            {
                await Logger.LogWarningMessageOnce($"Unable to retreive QuantityExchange for symbol {order.SymbolExchange} on Exchange {Key.ExchangeName}. This order will not be shown.", vo);
                continue;
            }
            // Algo and bot origin are decoded from the client order id only once, on the first
            // update that reaches this point.
            if (!order.ExecutionAlgoOrder.HasValue)
                (order.ExecutionAlgoOrder, order.BotOrder) = ExtractAlgoAndBotOrderFromClientOrderId(order.ClientOrderId);
            order.QuantityExchangeUnit = order.BaseCurrency;
            order.Price = vo.Price;
            order.TriggerPrice = vo.StopPrice;
            order.OrderStateString = vo.Status;
            order.TimeInForceString = vo.TimeInForce;
            order.OrderType = await GetOrderType(vo.Type);
            order.OrderState = await GetOrderState(vo.Status);
            order.TimeInForce = await GetTimeInForce(vo.TimeInForce);
            // For example, "post-only limit" gives true and "limit" gives false.
            order.PostOnly = vo.Type.ToLower().Contains("post");
            // Market and limit orders get no trigger reference; any other type, including Unknown,
            // uses LastPrice.
            order.TriggerReferencePrice = order.OrderType == OrderType.Market || order.OrderType == OrderType.Limit ? TriggerReferencePrice.None : TriggerReferencePrice.LastPrice;
            // True for sells; it is the side flag passed to both quantity updates below.
            bool isIncomingBuySell = vo.Side.ToLower() == "sell";
            order.UpdateQuantity(isIncomingBuySell, vo.OriginalQuantity);
            // Example: FilledPercentage 25 on a quantity of 2 gives 25 / 100 = 0.25, and 0.25 * 2
            // = 0.5 filled. A null percentage stays null through the lifted decimal arithmetic.
            decimal? filledPercentPerDiffusion = vo.FilledPercentage / valrMagicNumber;
            // Read after UpdateQuantity, so this is the quantity just taken from OriginalQuantity.
            decimal originalQuantity = order.QuantityExchange;
            decimal? filledQuantity = (filledPercentPerDiffusion * originalQuantity);
            order.UpdateFilledQuantity(isIncomingBuySell, filledQuantity);
            //set average price (last so as to make filledvalue calc possible)
            await order.UpdateFilledQuantityQuoteAndAveragePrice(Bob, isIncomingBuySell, null, null, CurrencyConverter);
            AssignSourceGuidAndCreationSourceIfClientOrderIdExists(order);
            if (!_orders.ContainsKey(order.Id)) _orders.TryAdd(order.Id, order);
        }
        // One notification per batch, sent whenever the list is non-empty, even if every order in
        // it was skipped.
        if (voous.Count > 0) await NotifyOrdersChanged();
    }

    /// <summary>
    /// Status updates change only orders already in _orders; an update for an unknown order id
    /// returns without effect. The side comes from the stored order's BuySell, not from the
    /// message, and ExecutedPrice feeds the average-price calculation.
    /// </summary>
    public async Task ParseOrderStatusUpdate(VALR_Order_Status_Update vosu)
    {
        if (!_orders.TryGetValue(vosu.OrderId, out var order)) return;

        // The price is overwritten only when the message carries one.
        if (vosu.OriginalPrice != null) order.Price = vosu.OriginalPrice;
        order.OrderStateString = vosu.OrderStatusType;
        order.OrderState = await GetOrderState(vosu.OrderStatusType);
        bool isIncomingBuySell = order.BuySell == BuySell.Sell;
        order.UpdateQuantity(isIncomingBuySell, vosu.OriginalQuantity);
        order.UpdateFilledQuantity(isIncomingBuySell, vosu.ExecutedQuantity);
        await order.UpdateFilledQuantityQuoteAndAveragePrice(Bob, isIncomingBuySell, null, vosu.ExecutedPrice, CurrencyConverter);
        order.ExchangeOrPOCOCreationTimeUTC = vosu.OrderCreatedAt;

        await NotifyOrdersChanged();
    }

    /// <summary>
    /// Records a trade as a fill. It first makes sure a parent order exists, because fills can
    /// arrive before any order update.
    /// </summary>
    public async Task ParseTradeUpdate(VALR_Trade_Update vtu)
    {
        var uniqueExchangeSymbol = new UniqueExchangeSymbol(vtu.CurrencyPair, ExchangeInstrumentKind.Spot);
        if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out var swInstrument))
        {
            await Logger.LogWarningMessageOnce($"Unable to retrieve SWInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} for on VALR. This fill will not be shown.", vtu);
            return;
        };
        if (!_orders.TryGetValue(vtu.OrderId, out var order)) //create in event of bot fills arriving before order updates
        {
            order = GetNewSWOrder(vtu.OrderId);
            order.SymbolExchange = swInstrument.SymbolExchange;
            order.SymbolSW = swInstrument.SymbolSW;
            order.InstrumentHashCode = swInstrument.HashCode;
            order.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
            order.PositionSide = PositionSide.Net;
            order.InstrumentKind = InstrumentKind.Spot;
            order.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
            order.BaseCurrency = swInstrument.BaseCurrency;
            order.QuoteCurrency = swInstrument.QuoteCurrency;
            AssignSourceGuidAndCreationSourceIfClientOrderIdExists(order);

            // The placeholder has no price, quantity or state; later open-orders or status updates
            // for the same id fill these in on this same object.
            _orders.TryAdd(vtu.OrderId, order);
        }

        // Fills are de-duplicated by trade id, so a repeated NEW_ACCOUNT_TRADE for the same trade
        // adds nothing and sends no second notification.
        if (!_fills.TryGetValue(vtu.Id, out var fill))
        {
            fill = GetNewSWFill(vtu.Id);
            // SourceGuid and ClientOrderId are copied from the order as it is now; values set on
            // the order later are not carried over to this fill.
            fill.SourceGuid = order.SourceGuid;
            fill.ExchangeName = PrivateExchange.ExchangeName;
            fill.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot; ;
            fill.OrderId = vtu.OrderId;
            fill.ClientOrderId = order.ClientOrderId;
            fill.SymbolExchange = vtu.CurrencyPair;
            fill.SymbolSW = swInstrument.SymbolSW;
            fill.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
            // When the trade has no time, the time of processing is used instead.
            fill.ExecutionTimeUTC = vtu.TradedAt == null ? SWDateTime.UTCNow : vtu.TradedAt.Value;
            fill.Tag = vtu;
            if (vtu.Price != null) fill.Price = vtu.Price.Value;
            if (vtu.Quantity != null) fill.FilledQuantity = vtu.Quantity.Value;
            // Sells are stored as negative quantities, for example a sell of 0.3 becomes -0.3.
            if (vtu.Side.ToLower() == "sell") fill.FilledQuantity *= -1;
            // If another thread added the same id between the lookup and this call, TryAdd returns
            // false and no notification is sent, so each fill is announced at most once.
            if (_fills.TryAdd(vtu.Id, fill))
                await NotifyFills(new List<Models.Private.SWFill>() { fill });
        }
    }

    /// <summary>
    /// A timer callback must be async void, so every exception is caught here; one that escaped an
    /// async void method would be raised on the thread pool.
    /// </summary>
    private async void BPOReconTimer_Tick(object state)
    {
        try
        {
            await UpdateStakingBalances();
        }
        catch (Exception ex)
        {
            await Logger.Error(ex, nameof(BPOReconTimer_Tick));
        }
        finally
        {
            // Re-arming in finally keeps the poll going after failures, with each tick starting a
            // fixed delay after the previous one ends.
            _bpoReconTimer.Change(TimeUtils.MS_IN_MINUTE, Timeout.Infinite); // Ensure this is always applied after it finishes, and regardless of an exception or not 
        }
    }

    /// <summary>
    /// Fetches staking balances over REST and stores them under the Staking kind, so they never
    /// collide with the spot balance of the same currency.
    /// </summary>
    private async Task UpdateStakingBalances()
    {
        var stakingBalancesRS = await VALRPrivateExchange.GetStakingBalances();
        foreach (var vsb in stakingBalancesRS)
        {
            string key = GetBalanceKey(ExchangeInstrumentKind.Staking, vsb.Currency);

            // Unlike spot balances, new staking entries are added at once and no update-time check
            // is applied.
            if (!_balances.TryGetValue(key, out var nb))
            {
                nb = GetNewSWBalance(key);
                nb.ExchangeInstrumentKind = ExchangeInstrumentKind.Staking;
                nb.BaseCurrency = vsb.Currency;
                await SetSWBalanceDisplayBaseCurrency(nb);
                _balances.TryAdd(key, nb);
            }
            nb.Tag = vsb;

            // A null amount leaves the previous NAV and wallet values untouched.
            if (vsb.Amount != null)
                nb.BaseCurrency_NAV = nb.BaseCurrency_WalletBalance = vsb.Amount.Value;

            // Sent once per currency inside the loop, not once per poll.
            await NotifyBalancesChanged();
        }
    }
    /// <summary>
    /// An order id missing from _orders fails at once without calling the exchange.
    /// </summary>
    public override async Task<SWTradeFeedback> CancelOrder(SWCancelOrder cancelOrder)
    {
        var tf = BuildSWCancelOrderFeedback(cancelOrder);
        if (!_orders.TryGetValue(cancelOrder.OrderId, out var o))
        {
            tf.TradeState = TradeState.Failed;
            tf.ErrorMessage = $"Order not available in Sandwich on Exchange {Key.ExchangeName}.";
            await ProvideTradingFeedback(tf);
            return tf;
        }
        tf.SetSWOrder(o.GetDTO());

        // Only ExchangeException is turned into failed feedback; any other exception propagates to
        // the caller.
        try
        {
            tf.TradeState = TradeState.Sending;

            await VALRPrivateExchange.CancelOrder(cancelOrder.OrderId, o.SymbolExchange);
        }
        catch (ExchangeException ex)
        {
            tf.PopulateFailedTradeFeedbackFromExchangeException(ex);
            await ProvideTradingFeedback(tf);
            return tf;
        }

        // Success is still reported as Sending; the Cancelled state is set later by
        // ParseOrderStatusUpdate if the socket reports it.
        tf.TradeState = TradeState.Sending;
        tf.ExchangeOrderId = cancelOrder.OrderId;
        await ProvideTradingFeedback(tf);
        return tf;
    }

    /// <summary>
    /// All cancels start at once and run concurrently. Results come back in input order because the
    /// task list is built in that order, and reading Result after WhenAll does not block.
    /// </summary>
    public override async Task<List<SWTradeFeedback>> CancelOrders(List<SWCancelOrder> cancelOrders)
    {
        var cancelOrderTasks = new List<Task<SWTradeFeedback>>();
        cancelOrders.ForEach(cancelOrder => cancelOrderTasks.Add(CancelOrder(cancelOrder)));
        await Task.WhenAll(cancelOrderTasks).WithAggregatedExceptions();
        return cancelOrderTasks.Select(t => t.Result).ToList();
    }

    /// <summary>
    /// Maps an engine order to a VALR request. The side is sent separately, so quantities go out as
    /// absolute values: a sell of -1.5 becomes "1.5" with Side "SELL". Market orders carry the
    /// amount as BaseAmount.
    /// </summary>
    async Task<VALR_PlaceOrderBase> CreateOrder(SWPlaceOrder order, SWPlaceOrderFeedback tf, Models.Public.SWInstrument swInstrument)
    {
        VALR_PlaceOrderBase valr_order = null;
        if (order is SWPlaceLimitOrder limitOrder)
        {
            valr_order = new VALR_PlaceLimitOrder
            {
                Price = limitOrder.Price.ToString(),
                TimeInForce = GetValrTimeInForce(limitOrder.TimeInForce),
                PostOnly = limitOrder.PostOnly,
                Quantity = Math.Abs(order.Quantity).ToString()
            };
        }
        else if (order is SWPlaceMarketOrder marketOrder)
        {
            valr_order = new VALR_PlaceMarketOrder
            {
                BaseAmount = Math.Abs(order.Quantity).ToString()
            };
        }
        valr_order.Side = order.BuySell.ToString().ToUpper(); // (BUY or SELL)
        valr_order.Pair = swInstrument.SymbolExchange;

        // A client id is generated only when the caller gave none.
        if (order.ClientOrderId.IsNullOrEmpty())
        {
            await AssignClientIdToOrder(order, swInstrument.ExchangeInstrumentKind, tf);
        }
        valr_order.CustomerOrderId = order.ClientOrderId;

        return valr_order;
    }
    /// <summary>
    /// Looks up the instrument, builds and places the order, then queries its status straight away.
    /// The trade state reported to subscribers and the cashier comes from that status, not from the
    /// placement acknowledgement.
    /// </summary>
    protected override async Task<SWPlaceOrderFeedback> PlaceOrder_Internal(SWPlaceOrder order)
    {
        var tf = BuildSWPlaceOrderFeedback(order);

        if (!Bob.TryGetSWInstrumentInternal(order.SymbolSW, out var swInstrument))
        {
            tf.TradeState = TradeState.Failed;
            tf.ErrorMessage = Bob.ExchangeName + " could not look up SWInstrument from SymbolSW: " + order.SymbolSW;
            await ProvideTradingFeedback(tf);
            return tf;
        }
        VALR_Order_Placement_Feedback valrFeedback = null;
        VALR_Order_Status_Rest orderStatus = null;
        VALR_PlaceOrderBase valr_order;
        try
        {
            valr_order = await CreateOrder(order, tf, swInstrument);
            tf.TradeState = TradeState.Sending;
            valrFeedback = await VALRPrivateExchange.PlaceOrder(valr_order);
            // The status query supplies the exchange order id, customer order id and any failure
            // reason used below.
            orderStatus = await VALRPrivateExchange.GetOrderStatus(swInstrument.SymbolExchange.ToUpper(), valrFeedback);
        }
        catch (ExchangeException ex)
        {
            // On an "Invalid Order" error once the order was placed, the code waits 120 ms and
            // queries the status once more. If that second query fails, the feedback is marked as
            // failed.
            if (valrFeedback != null && ex.ExchangeError.ExchangeErrorMessage.Contains("Invalid Order"))
            {
                await Task.Delay(120);

                try { orderStatus = await VALRPrivateExchange.GetOrderStatus(swInstrument.SymbolExchange.ToUpper(), valrFeedback); }
                catch (ExchangeException ex2)
                {
                    tf.TradeState = TradeState.Failed;
                    tf.ExchangeFeedback = ex2.ExchangeError.ToString();
                    tf.ErrorMessage = ex2.ExchangeError.ExchangeErrorMessage;
                }
            }
            else tf.PopulateFailedTradeFeedbackFromExchangeException(ex);
                       
            // A status exists here only after a successful retry; in that case execution falls
            // through to the normal reporting below.
            if (orderStatus == null)
            {
                await ProvideTradingFeedback(tf);
                return tf;
            }
        }
        // For example, "Placed" maps to Sending, and "Failed" maps to Failed, with FailedReason as
        // the error message.
        tf.TradeState = await GetTradeState(orderStatus.OrderStatusType);
        tf.ClientOrderId = orderStatus.CustomerOrderId;
        tf.ExchangeOrderId = orderStatus.OrderId;
        tf.ErrorMessage = orderStatus.FailedReason;
        tf.ExchangeFeedback = orderStatus;
        await ProvideTradingFeedback(tf);
        // The cashier is told only when a status was obtained; every early return above skips it.
        await _exchangeServicePackage.Cashier.NewOrderPlacementFeedback(tf, swInstrument);
        return tf;
    }

    /// <summary>
    /// Records the creation source and SourceGuid under the new client id in _orderCreationSource;
    /// TryAdd keeps the first entry if the id is already present. An empty id only logs a warning,
    /// and the order and its feedback keep that empty id.
    /// </summary>
    protected override async Task AssignClientIdToOrder(SWPlaceOrder order, ExchangeInstrumentKind exchangeInstrumentKind, SWPlaceOrderFeedback sWPlaceOrderFeedback)
    {
        order.ClientOrderId = await GetBaseClientOrderId(false, 40, false, order.OrderCreationSource);
        sWPlaceOrderFeedback.ClientOrderId = order.ClientOrderId;
        if (!order.ClientOrderId.IsNullOrEmpty())
        {
            _orderCreationSource.TryAdd(order.ClientOrderId, (order.OrderCreationSource, order.SourceGuid));
        }
        else
            await Logger.LogWarningMessageOnce($"Failed to create client order ID for a {exchangeInstrumentKind} order on exchange {PrivateExchange.ExchangeName}.");
    }

    /// <summary>
    /// Matching ignores case because the input is lowered first. "post-only limit" and "simple"
    /// count as limit orders, and the two conditional types map as written below.
    /// </summary>
    private async Task<OrderType> GetOrderType(string orderType)
    {
        switch (orderType.ToLower())
        {
            case "market":
                return OrderType.Market;
            case "limit":
            case "post-only limit":
            case "simple":
                return OrderType.Limit;
            case "stop-loss-limit":
                return OrderType.StopLossMarket;
            case "take-profit-limit":
                return OrderType.TakeProfitMarket;
        }
        await Logger.LogWarningMessageOnce("Could not determine OrderType for an order on " + Key.ExchangeName + " from the string " + orderType);
        return OrderType.Unknown;
    }
    /// <summary>
    /// Matching ignores case, and "partially filled" must include the space. An unrecognised status
    /// is logged once and becomes Unknown, which the order parsers still store.
    /// </summary>
    private async Task<OrderState> GetOrderState(string orderState)
    {
        switch (orderState.ToLower())
        {
            case "placed": //order has been placed, but not yet filled or cancelled or incompletely filled (still active).
            case "active":
                return OrderState.Open;
            case "cancelled":
                return OrderState.Cancelled;
            case "partially filled":
                return OrderState.PartFilled;
            case "filled":
                return OrderState.Filled;
        }
        await Logger.LogWarningMessageOnce("Could not determine OrderState for an order on " + Key.ExchangeName + " from the string " + orderState);
        return OrderState.Unknown;
    }
    /// <summary>
    /// Matching is case-sensitive and only "GTC" is recognised; any other value, for example "IOC",
    /// is logged and becomes Unknown.
    /// </summary>
    private async Task<TimeInForce> GetTimeInForce(string timeInForce)
    {
        switch (timeInForce)
        {
            case "GTC":
                return TimeInForce.GTC;
        }
        await Logger.LogWarningMessageOnce("Could not determine TimeInForce for an order on " + Key.ExchangeName + " from the string " + timeInForce);
        return TimeInForce.Unknown;
    }
    /// <summary>
    /// The reverse mapping, used only for outgoing limit orders; any value other than the three
    /// listed becomes an empty string.
    /// </summary>
    private string GetValrTimeInForce(TimeInForce timeInForce)
    {
        switch (timeInForce)
        {
            case TimeInForce.GTC:
                return "GTC";
            case TimeInForce.FOK:
                return "FOK";
            case TimeInForce.IOC:
                return "IOC";
            default:
                return "";
        }
    }

    /// <summary>
    /// Comparisons are exact and case-sensitive. Every accepted status other than "Failed" maps to
    /// Sending, and an unrecognised one is logged at info level and returns Unknown, which
    /// PlaceOrder_Internal still reports and passes to the cashier.
    /// </summary>
    private async Task<TradeState> GetTradeState(string orderStatusType)
    {
        if (orderStatusType == "Placed")
            return TradeState.Sending;
        if (orderStatusType == "Filled")
            return TradeState.Sending;
        if (orderStatusType == "Partially Filled")
            return TradeState.Sending;
        if (orderStatusType == "Failed")
            return TradeState.Failed;
        await Logger.Info("VALR received a new orderplacementState: " + orderStatusType + ". Come and write code for this. Returning OrderPlacementState.Unknown.");
        return TradeState.Unknown;
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}
