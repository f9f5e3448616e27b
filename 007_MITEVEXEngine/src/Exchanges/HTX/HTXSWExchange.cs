/*
 * Connects an HTX spot account to the engine's exchange layer. It keeps the base class's balance,
 * order and fill collections in step with HTX by combining websocket pushes with REST snapshots,
 * and it turns engine place and cancel requests into HTX spot calls. Init loads every account's
 * balances, which also records the account-id-to-kind map that later balance pushes depend on,
 * then starts a one-shot timer that re-arms itself to refetch balances and open orders. Pushes,
 * snapshots and post-placement checks all go through UpdateBalances or UpdateOrders. Batch
 * placement and cancellation split requests into chunks, run them in parallel and match the
 * replies back to feedback by client order id.
 */
using System.Diagnostics.Metrics;
using Microsoft.IdentityModel.Tokens;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.HTX;

public partial class HTXSWExchange : SWExchangeBase
{
    /// <summary>
    /// Typed view of the base class's private exchange. The cast runs on every access and throws
    /// InvalidCastException if the instance handed to the constructor is not an HTXPrivateExchange.
    /// </summary>
    private HTXPrivateExchange HTXPrivateExchange => (HTXPrivateExchange)PrivateExchange;

    /// <summary>
    /// Maps HTX account type strings to instrument kinds. Accounts whose type is not listed never
    /// get an entry in _accountIds, so UpdateBalances applies none of their balances.
    /// </summary>
    private Dictionary<string, ExchangeInstrumentKind> HTXAccountMappings = new Dictionary<string, ExchangeInstrumentKind>
        { { "spot", ExchangeInstrumentKind.Spot }, { "super-margin", ExchangeInstrumentKind.Margin } };

    /// <summary>
    /// Account id to instrument kind, filled by GetAccountBalanceAndUpdateIds. UpdateBalances looks
    /// up every update's AccountId here, so balance data for an id that has not been recorded yet
    /// is not applied.
    /// </summary>
    private Dictionary<long, ExchangeInstrumentKind> _accountIds = new Dictionary<long, ExchangeInstrumentKind>();

    public HTXSWExchange(PrivateExchangeBase privateExchangeBase,
        ExchangeServicePackage exchangeServicePackage,
        SubWay subWay, ClassificationHelper classificationHelper, SWFunnel sWFunnel) : base(privateExchangeBase, exchangeServicePackage, subWay, classificationHelper, sWFunnel)
    {
    }

    /// <summary>
    /// The order matters. The common init runs first, then the initial balance load, which also
    /// fills _accountIds for later pushes, and only after that completes is the reconciliation
    /// timer armed.
    /// </summary>
    protected override async Task Init_Internal()
    {
        await Init_Internal_Common();
        await GetBalancesAndUpdate();
        SetupReconTimer();
    }

    private void SetupReconTimer()
    {
        // Create a Timer object that calls BPOReconTimer_Tick.
        // The timer waits five seconds before the first recon attempt.
        _bpoReconTimer = new Timer(BPOReconTimer_Tick);
        // A period of Timeout.Infinite makes this a one-shot timer. BPOReconTimer_Tick re-arms it
        // in its finally block, so two ticks never run at the same time.
        _bpoReconTimer?.Change(5000, Timeout.Infinite);
    }

    /// <summary>
    /// Declared async void because it is a timer callback, so nothing outside can observe its
    /// exceptions. The outer catch logs everything, and a failure while logging is swallowed so the
    /// finally block still re-arms the timer.
    /// </summary>
    private async void BPOReconTimer_Tick(object state)
    {
        try
        {
            // When the exchange was offline at the last check, the tick does nothing except re-arm
            // itself in the finally block, so reconciliation resumes 15 seconds later.
            if (!_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck) return;
            // Explicitly run these in parallel
            List<Task> tasks = new()
            {
                GetBalancesAndUpdate(),
                GetOrdersAndUpdate()
            };
            try
            {
                // A failure in either fetch is logged here and not rethrown. The cleanup and the
                // position and order notifications below still run on whatever state the other
                // fetch produced.
                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }
            catch (Exception ex)
            {
                await Logger.Error(ex, nameof(BPOReconTimer_Tick));
            }

            // This runs after both fetches so that orders seen in the fresh snapshot are settled
            // before positions and orders are broadcast.
            await RemoveCompletedUnfilledOrdersIfNecessary();
            await NotifyPositionsChanged();
            await NotifyOrdersChanged();
        }
        catch (Exception ex)
        {
            try
            {
                await Logger.Error(ex, nameof(BPOReconTimer_Tick));
            }
            catch (Exception e2)
            {
            }
        }
        finally
        {
            // The delay is counted from the end of each tick, not at a fixed rate. A tick that
            // takes 3 seconds makes the next one start about 18 seconds after it began.
            _bpoReconTimer?.Change(15000, Timeout.Infinite);
        }
    }

    /// <summary>
    /// The base call registers the callback, and includeSnapshot is always passed on as false
    /// whatever the caller asked for. The semaphore and the BalancesLoaded flag make sure the HTX
    /// spot account stream is subscribed only once per instance, even when callers subscribe
    /// concurrently.
    /// </summary>
    public override async Task SubscribeToBalanceDeltas(SWSubscribeType subscribeType,
        Func<SWBalanceNotification, Task> callBack,
        bool includeSnapshot = false)
    {
        await base.SubscribeToBalanceDeltas(subscribeType, callBack, false);
        try
        {
            await _balancesSubscriptionSemaphore.WaitAsync();
            if (!_swExchangeInfo.BalancesLoaded)
            {
                // The flag is set only after this subscription returns, so a throwing subscribe
                // leaves BalancesLoaded false and the next caller tries again.
                await HTXPrivateExchange.SubscribeToSpotAccountUpdates(SWSubscribeType.Subscribe, OnSpotAccountUpdates);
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
    /// No HTX stream is subscribed for positions. The method only registers the callback and marks
    /// positions as loaded the first time, with no semaphore around the flag.
    /// </summary>
    public override async Task SubscribeToPositionsDeltas(SWSubscribeType subscribeType,
        Func<SWPositionNotification, Task> callBack,
        bool includeSnapshot = false)
    {
        await base.SubscribeToPositionsDeltas(subscribeType, callBack, false);
        if (!_swExchangeInfo.PositionsLoaded)
        {
            _swExchangeInfo.PositionsLoaded = true;
            await NotifySWExchangeInfoChanged();
        }
    }

    /// <summary>
    /// Same pattern as the balance subscription. The HTX spot order stream is subscribed once,
    /// under _ordersSubscriptionSemaphore, and its pushes are routed to OnSpotOrders.
    /// </summary>
    public override async Task SubscribeToOrderDeltas(SWSubscribeType subscribeType,
        Func<SWOrderNotification, Task> callBack,
        bool includeSnapshot = false)
    {
        await base.SubscribeToOrderDeltas(subscribeType, callBack, false);
        try
        {
            await _ordersSubscriptionSemaphore.WaitAsync();
            if (!_swExchangeInfo.OrdersLoaded)
            {
                await HTXPrivateExchange.SubscribeToSpotOrders(SWSubscribeType.Subscribe,
                    OnSpotOrders);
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
    /// Same pattern again for fills. The HTX spot trade stream is subscribed once, under
    /// _fillSubscriptionSemaphore, and its pushes are routed to OnSpotUserTrades.
    /// </summary>
    public override async Task SubscribeToFillDeltas(SWSubscribeType subscribeType, Func<SWFillNotification, Task> callBack,
        bool includeSnapshot = false)
    {
        await base.SubscribeToFillDeltas(subscribeType, callBack, false);
        try
        {
            await _fillSubscriptionSemaphore.WaitAsync();
            if (!_swExchangeInfo.FillsLoaded)
            {
                await HTXPrivateExchange.SubscribeToSpotTrades(SWSubscribeType.Subscribe,
                    OnSpotUserTrades);
                _swExchangeInfo.FillsLoaded = true;
                await NotifySWExchangeInfoChanged();
            }
        }
        finally
        {
            _fillSubscriptionSemaphore.Release();
        }
    }

    /// <summary>
    /// Pushes carry only the currencies that changed, so reconciliation is off here and no balance
    /// is removed because a push does not mention it.
    /// </summary>
    private async Task OnSpotAccountUpdates(List<HTX_Spot_Account_Update> spotAccountUpdates)
    {
        await UpdateBalances(spotAccountUpdates, false);
    }
    
    /// <summary>
    /// Applies balance entries and, when enforceRecon is true, reconciles each kind against the set
    /// of currencies seen in the call. For example, a snapshot with spot BTC and USDT creates any
    /// missing SWBalance under its kind-and-currency key. It then overwrites the wallet, NAV and
    /// available amounts and reconciles spot against {BTC, USDT}. A single stale entry turns
    /// reconciliation off for the whole call.
    /// </summary>
    public async Task UpdateBalances(List<HTX_Spot_Account_Update> spotAccountUpdates, bool enforceRecon)
    {
        Dictionary<ExchangeInstrumentKind, HashSet<string>> coinsInMessage = new();
        
        foreach (var spotAccountUpdate in spotAccountUpdates)
        {
            // Entries with no Balance are skipped before their currency is recorded. During
            // reconciliation such a currency therefore counts as absent from the message.
            if (spotAccountUpdate.Balance == null) continue;
            // This returns rather than continues. Any later entries, the reconciliation step and
            // NotifyBalancesChanged are all skipped for this call.
            if (!_accountIds.TryGetValue(spotAccountUpdate.AccountId, out ExchangeInstrumentKind exchangeInstrumentKind))
                return;

            if (!coinsInMessage.TryGetValue(exchangeInstrumentKind, out var tokens))
            {
                // The first currency seen for a kind starts that kind's set. Later currencies are
                // added to the existing set.
                coinsInMessage.TryAdd(exchangeInstrumentKind, new HashSet<string>{ spotAccountUpdate.Currency });
            }
            else
            {
                tokens.Add(spotAccountUpdate.Currency);
            }

            // The third key part is empty, so each kind-and-currency pair maps to exactly one
            // balance.
            string key = GetBalanceKey(exchangeInstrumentKind, spotAccountUpdate.Currency, "");
            if (!_balances.TryGetValue(key, out SWBalance balance))
            {
                // A new balance gets its currency, display currency and kind before it is stored.
                // Later calls only overwrite the amounts.
                balance = GetNewSWBalance(key);
                SetBaseCurrencyOnSWBalance(balance, spotAccountUpdate.Currency);
                await SetSWBalanceDisplayBaseCurrency(balance, false);
                balance.ExchangeInstrumentKind = exchangeInstrumentKind;
                _balances.TryAdd(key, balance);
            }

            // An update older than the balance's last exchange time is ignored. Reconciliation is
            // also disabled for every kind in this call, so an outdated snapshot cannot remove
            // balances.
            if (!await ShouldUpdateSWBalanceBasedOnExchangeUpdateTime(spotAccountUpdate.ChangeTime, balance, false))
            {
                enforceRecon = false;
                continue;
            }

            balance.Tag = spotAccountUpdate;
            if (spotAccountUpdate.Balance != null)
            {
                balance.BaseCurrency_WalletBalance = spotAccountUpdate.Balance.Value;
            }
            
            // For spot the NAV is taken to equal the wallet balance, with no separate valuation
            // applied.
            balance.BaseCurrency_NAV = balance.BaseCurrency_WalletBalance;

            // Available is written only when the update carries it. Otherwise the previous
            // available amount stays in place.
            if (spotAccountUpdate.Available.HasValue)
            {
                balance.BaseCurrency_Available = spotAccountUpdate.Available.Value;
            }
        }
        
        //recon
        foreach (var messageCoinSet in coinsInMessage)
        {
            // With enforceRecon off the loop visits each kind but does nothing. With it on, each
            // kind is reconciled only against the currencies recorded for that kind.
            if (!enforceRecon) continue;
             await ReconcileBalancesAndRemoveIfNecessary(messageCoinSet.Value, messageCoinSet.Key);
        }
        
        await NotifyBalancesChanged();
    }

    /// <summary>
    /// Order pushes carry only the orders that changed, so reconciliation is off for them.
    /// </summary>
    private async Task OnSpotOrders(List<HTX_Spot_Order> spotOrders)
    {
        await UpdateOrders(spotOrders, false);
    }

    /// <summary>
    /// Shared entry point for pushes, open-order snapshots and the fetch callbacks used by
    /// reconciliation and the ensure-added or ensure-cancelled checks. Each entry resolves its
    /// instrument, finds or creates the SWOrder and drops stale updates. It then merges side,
    /// prices, quantities, fees, type, time in force and state, taking each from whichever of HTX's
    /// alternative field names is present.
    /// </summary>
    private async Task UpdateOrders(List<HTX_Spot_Order> orders, bool enforceRecon)
    {
        foreach (var spotOrder in orders)
        {
            UniqueExchangeSymbol uniqueExchangeSymbol =
                new UniqueExchangeSymbol(spotOrder.Symbol, ExchangeInstrumentKind.Spot);
            // Orders on symbols with no known instrument are skipped with a one-time warning, and
            // the rest of the batch still runs.
            if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out var instrument))
            {
                await Logger.LogWarningMessageOnce("Unable to retrieve SWInstrument from UniqueExchangeSymbol " +
                                                   uniqueExchangeSymbol + " for an order on " +
                                                   PrivateExchange.ExchangeName +
                                                   ". Orders on this instrument will not be shown.",
                    spotOrder);
                continue;
            }

            // The key falls back from Id to OrderId to ClOrderId. The reconciliation id set built
            // after the loop uses the same fallback, so both sides agree on keys.
            string id = spotOrder.Id ?? spotOrder.OrderId ?? spotOrder.ClOrderId;
            if (!_orders.TryGetValue(id, out var order))
            {
                // Fields that never change for an order are set only when it is first created,
                // including the quantity unit, which is the base currency.
                order = GetNewSWOrder(id);
                order.ClientOrderId = spotOrder.ClientOrderId ?? spotOrder.ClOrderId;
                order.SymbolExchange = instrument.SymbolExchange;
                order.SymbolSW = instrument.SymbolSW;
                order.PositionSide = PositionSide.Net;
                order.InstrumentHashCode = instrument.HashCode;
                order.SWDisplayBaseCurrency = instrument.SWDisplayBaseCurrency;
                order.InstrumentKind = instrument.InstrumentKind;
                order.ExchangeInstrumentKind = instrument.ExchangeInstrumentKind;
                order.BaseCurrency = instrument.BaseCurrency;
                order.QuoteCurrency = instrument.QuoteCurrency;
                order.QuantityExchangeUnit = order.BaseCurrency;
                AssignSourceGuidAndCreationSourceIfClientOrderIdExists(order);
                _orders.TryAdd(order.Id, order);
            }

            // Written on every update, before the staleness check, so even a stale update
            // refreshes the creation time.
            order.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromMilliseconds(spotOrder.CreatedAt);

            // A stale update is skipped. Reconciliation is also disabled for the rest of this
            // call, as in UpdateBalances.
            if (!await ShouldUpdateSWOrderBasedOnExchangeUpdateTime(spotOrder.LastActTime, order, false))
            {
                enforceRecon = false;
                continue;
            }

            order.Tag = spotOrder;

            // The algo and bot flags are derived from the client order id only once, the first
            // time it is seen.
            if (!order.ExecutionAlgoOrder.HasValue)
            {
                (order.ExecutionAlgoOrder, order.BotOrder) = ExtractAlgoAndBotOrderFromClientOrderId(order.ClientOrderId);
            }
           
            // The side comes from OrderSide if present, else from the first dash-separated part of
            // Type, else from the order's current BuySell. For example, Type "sell-stop-limit"
            // gives "sell".
            string orderSide;
            if (!string.IsNullOrEmpty(spotOrder.OrderSide))
            {
                orderSide = spotOrder.OrderSide;
            }
            else
            {
                orderSide = !string.IsNullOrEmpty(spotOrder.Type)
                    ? spotOrder.Type.Split('-')[0].ToLower()
                    : order.BuySell.ToString().ToLower();
            }

            // OrderPrice takes precedence over Price. When neither is present the previous price
            // is kept.
            if (spotOrder.OrderPrice != null)
            {
                order.Price = (decimal)spotOrder.OrderPrice;
            }
            else if (spotOrder.Price != null)
            {
                order.Price = spotOrder.Price;
            }

            // The two stop price spellings are tried in order. When neither is present the
            // previous trigger price is kept.
            if (spotOrder.StopPrice != null)
            {
                order.TriggerPrice = spotOrder.StopPrice;
            }
            else if (spotOrder.Stop_Price != null)
            {
                order.TriggerPrice = spotOrder.Stop_Price;
            }

            if (spotOrder.TrailingRate != null)
            {
                order.TriggerOffsetPercentage = (decimal)spotOrder.TrailingRate;
            }

            // Any side other than "sell", in any letter case, is treated as a buy.
            bool isSell = orderSide.ToLower() == "sell";

            // The filled base quantity is updated before the quote amount and average price that
            // are derived with it.
            order.UpdateFilledQuantity(isSell, spotOrder.FilledAmount);
            await order.UpdateFilledQuantityQuoteAndAveragePrice(Bob, isSell, spotOrder.FilledCashAmount, null,
                CurrencyConverter);
            if (spotOrder.OrderSize != null)
            {
                order.UpdateQuantity(isSell, spotOrder.OrderSize);
            }


            // The fee currency is set once: the base currency for buys and the quote currency for
            // sells, read from order.BuySell as it stands after the quantity updates above.
            if (string.IsNullOrEmpty(order.ExchangeFeeCurrency))
            {
                if (order.BuySell == BuySell.Buy)
                {
                    order.ExchangeFeeCurrency = order.BaseCurrency;
                }
                else
                {
                    order.ExchangeFeeCurrency = order.QuoteCurrency;
                }
            }

            if (spotOrder.FilledFees != null)
            {
                order.ExchangeFee = (decimal)spotOrder.FilledFees;
            }


            // Type is preferred over OrderType. Both go through the same mapping tables, and
            // unmapped strings produce Unknown values along with a warning.
            if (!String.IsNullOrEmpty(spotOrder.Type))
            {
                order.OrderType = await GetOrderType(spotOrder.Type);
                order.TimeInForce = await GetTimeInForce(spotOrder.Type);
            }
            else if (!String.IsNullOrEmpty(spotOrder.OrderType))
            {
                order.OrderType = await GetOrderType(spotOrder.OrderType);
                order.TimeInForce = await GetTimeInForce(spotOrder.OrderType);
            }

            // Market buys are placed with a quote-currency amount (see CreateSpotOrder), so the
            // order's base-currency quantity is replaced with what has filled so far.
            if (order.BuySell == BuySell.Buy && order.OrderType is OrderType.Market && order.FilledQuantity != null)
            {
                order.UpdateQuantity(isSell, (decimal)order.FilledQuantity);
            }

            // State is preferred, then EventType, then OrderStatus. Event types use their own
            // mapping table.
            if (!String.IsNullOrEmpty(spotOrder.State))
            {
                order.OrderState = await GetOrderState(spotOrder.State);
            }
            else if (!String.IsNullOrEmpty(spotOrder.EventType))
            {
                order.OrderState = await GetOrderEventType(spotOrder.EventType);
            }
            else if (!String.IsNullOrEmpty(spotOrder.OrderStatus))
            {
                order.OrderState = await GetOrderState(spotOrder.OrderStatus);
            }

            // A trade event starts a detail query that is not awaited. Its results come back
            // through the exchange's callbacks rather than through this call.
            if (spotOrder.EventType?.ToLower() == "trade")
            {
                QueryOrderDetailInTheBackground(order.Id);
            }
        }
        
        // Runs only if no entry in the call was stale. It passes the ids from this batch, the spot
        // kind, the detail fetcher and this method itself, so fetched details re-enter here with
        // reconciliation off.
        if (enforceRecon)
            await this.ReconcileOrdersAndUpdateIfNecessary<HTX_Spot_Order>(orders.Select(p => p.Id ?? p.OrderId ?? p.ClOrderId).ToHashSet(),
                [ExchangeInstrumentKind.Spot],
                HTXPrivateExchange.GetSpotOrderDetail,
                UpdateOrders);

        // Subscribers are notified after every call, even when every entry was skipped.
        await NotifyOrdersChanged();
    }

    /// <summary>
    /// Turns trade pushes into SWFill records and notifies only the fills that are new in this
    /// call. When the trade's order is unknown, a minimal SWOrder is created from the trade so that
    /// the fill can carry the order's SourceGuid.
    /// </summary>
    private async Task OnSpotUserTrades(List<HTX_Spot_User_Trade> spotTrades)
    {
        List<SWFill> fillsInCall = new();

        foreach (var spotTrade in spotTrades)
        {
            UniqueExchangeSymbol uniqueExchangeSymbol =
                new UniqueExchangeSymbol(spotTrade.Symbol, ExchangeInstrumentKind.Spot);
            if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out var instrument))
            {
                await Logger.LogWarningMessageOnce("Unable to retrieve SWInstrument from UniqueExchangeSymbol " +
                                                   uniqueExchangeSymbol + " for a trade on " +
                                                   PrivateExchange.ExchangeName +
                                                   ". Fills on this instrument will not be shown.",
                    spotTrade);
                // This returns rather than continues. Later trades in the push are dropped, and
                // fills already added earlier in this call are stored but not notified.
                return;
            }

            // The order is keyed by the numeric OrderId as a string, matching the Id key used by
            // UpdateOrders only when HTX supplies the same value there.
            if (!_orders.TryGetValue(spotTrade.OrderId.ToString(), out var order))
            {
                order = GetNewSWOrder(spotTrade.OrderId.ToString());
                order.ClientOrderId = spotTrade.ClientOrderId;
                order.SymbolExchange = instrument.SymbolExchange;
                order.SymbolSW = instrument.SymbolSW;
                order.PositionSide = PositionSide.Net;
                order.InstrumentHashCode = instrument.HashCode;
                order.SWDisplayBaseCurrency = instrument.SWDisplayBaseCurrency;
                order.InstrumentKind = instrument.InstrumentKind;
                order.ExchangeInstrumentKind = instrument.ExchangeInstrumentKind;
                order.BaseCurrency = instrument.BaseCurrency;
                order.QuoteCurrency = instrument.QuoteCurrency;
                order.QuantityExchangeUnit = order.BaseCurrency;
                order.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromMilliseconds(spotTrade.OrderCreateTime);
                AssignSourceGuidAndCreationSourceIfClientOrderIdExists(order);
                _orders.TryAdd(order.Id, order);
            }

            string tradeId = spotTrade.TradeId.ToString();
            // A trade id already in _fills is ignored, so a repeated push does not produce a
            // second notification.
            if (!_fills.TryGetValue(tradeId, out var fill))
            {
                fill = GetNewSWFill(tradeId);
                fill.SourceGuid = order.SourceGuid;
                fill.ExchangeName = PrivateExchange.ExchangeName;
                fill.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
                fill.OrderId = spotTrade.OrderId.ToString();
                fill.ClientOrderId = spotTrade.ClientOrderId;
                fill.SymbolExchange = spotTrade.Symbol;
                fill.SymbolSW = instrument.SymbolSW;
                fill.QuantityExchangeUnit = instrument.GetDefaultQuantityCurrency();
                // The fill's execution time comes from the trade's OrderCreateTime field.
                fill.ExecutionTimeUTC = TimeUtils.DateTimeFromMilliseconds(spotTrade.OrderCreateTime);
                fill.Tag = spotTrade;
                // A trade flagged as aggressor is recorded as taker, and any other trade as maker.
                fill.IsMaker = !spotTrade.Aggressor;
                if (spotTrade.TradePrice != null) fill.Price = (decimal)spotTrade.TradePrice;
                // The volume is made positive and then negated for sells. For example, a sell of
                // 0.5 is stored as -0.5 and a buy of 0.5 as +0.5.
                if (spotTrade.TradeVolume != null) fill.FilledQuantity = Math.Abs((decimal)spotTrade.TradeVolume);

                if (spotTrade.OrderSide.ToLower() == "sell") fill.FilledQuantity *= -1;

                // The fill is queued for notification only if this call actually inserted it.
                if (_fills.TryAdd(tradeId, fill))
                {
                    fillsInCall.Add(fill);
                }
            }
        }

        if (fillsInCall.Count > 0)
        {
            await NotifyFills(fillsInCall);
        }
    }

    /// <summary>
    /// Fire and forget. The caller returns at once, a failure is logged, and an error raised while
    /// logging is swallowed so it cannot surface as an unobserved task fault.
    /// </summary>
    private void QueryOrderDetailInTheBackground(string orderId)
    {
           Task.Run(async () =>
           {
               try
               {
                   await HTXPrivateExchange.QuerySpotOrderDetailsAndNotifyCallbacks(orderId);
               }
               catch (Exception e)
               {
                   try
                   {
                       await Logger.Error(e, nameof(QueryOrderDetailInTheBackground));
                   }
                   catch (Exception e2)
                   {
                   }
               }
           });
    }

    /// <summary>
    /// Builds the HTX request for one order. Limit orders get a step-rounded price and quantity.
    /// Market sells send the absolute base quantity unrounded. Market buys send the quantity
    /// converted to the quote currency and rounded to the value step. Other order kinds return with
    /// no Type or Amount set.
    /// </summary>
    private async Task<HTX_Spot_Place_Order> CreateSpotOrder(SWPlaceOrder order, SWInstrument swInstrument)
    {
        HTX_Spot_Place_Order HTXPlaceOrder = new HTX_Spot_Place_Order();
        // The account id is requested from the private exchange for every order built.
        HTXPlaceOrder.AccountId = await HTXPrivateExchange.GetAccountID();
        HTXPlaceOrder.Symbol = swInstrument.SymbolExchange;

        if (!string.IsNullOrEmpty(order.ClientOrderId)) HTXPlaceOrder.ClientOrderId = order.ClientOrderId;
        if (order is SWPlaceLimitOrder limitOrder)
        {
            // if we are buying we want to buy less, decrease.
            HTXPlaceOrder.Price = limitOrder.BuySell == BuySell.Buy
                ? swInstrument.RoundPriceStepSizeDown(limitOrder.Price)
                : swInstrument.RoundPriceStepSizeUp(limitOrder.Price);

            HTXPlaceOrder.Type = limitOrder.BuySell == BuySell.Buy ? "buy-limit" : "sell-limit";
            HTXPlaceOrder.Amount = swInstrument.RoundToQuantityStepSize(Math.Abs(order.Quantity));
        }
        else if (order is SWPlaceMarketOrder marketOrder)
        {
            if (order.BuySell == BuySell.Sell)
            {
                HTXPlaceOrder.Amount = Math.Abs(order.Quantity);
                HTXPlaceOrder.Type = "sell-market";
            }
            else
            {
                // The base quantity is valued in the quote currency. For example, 2 units at a
                // price of 30 becomes a buy-market amount of 60.
                decimal? converted = (await _exchangeServicePackage.TheCurrencyConverter.ConvertCurrency(
                    swInstrument.BaseCurrency, swInstrument.QuoteCurrency, order.Quantity, ExchangeName.HTX,
                    PrivateExchange.Requestor.Key.Site)).ReturnedValue;
                if (converted == null)
                {
                    // This throws rather than returning, and the placement paths call this method
                    // outside their try blocks, so the exception reaches their callers.
                    throw new Exception("Unable to convert from base to quote currency for a HTX Spot trade in symbolExchange " + swInstrument.SymbolExchange);
                }
                
                HTXPlaceOrder.Amount =
                    swInstrument.RoundToValueStepSize(Math.Abs((decimal)converted));

                HTXPlaceOrder.Type = "buy-market";
            }
        }

        return HTXPlaceOrder;
    }

    /// <summary>
    /// Single order placement. Feedback is sent at every exit: a missing instrument, an exchange
    /// error, or success. On success the method waits until the order appears in _orders, fetching
    /// its detail through UpdateOrders if needed, and then logs the order with the cashier.
    /// </summary>
    protected override async Task<SWPlaceOrderFeedback> PlaceOrder_Internal(SWPlaceOrder order)
    {
        SWPlaceOrderFeedback tf = BuildSWPlaceOrderFeedback(order);

        if (!Bob.TryGetSWInstrumentInternal(order.SymbolSW, out var swInstrument))
        {
            tf.TradeState = TradeState.Failed;
            tf.ErrorMessage = "Could not retrieve SWInstrument from symbolSW " + order.SymbolSW + " on Exchange " +
                              PrivateExchange.ExchangeName;
            await ProvideTradingFeedback(tf);
            return tf;
        }

        if (string.IsNullOrEmpty(order.ClientOrderId))
        {
            // A client id is generated only when the caller supplied none, so a caller-chosen id
            // is sent unchanged.
            await AssignClientIdToOrder(order, swInstrument.ExchangeInstrumentKind, tf);
        }

        HTX_Spot_Place_Order HTXPlaceOrder = await CreateSpotOrder(order, swInstrument);
        long orderId;
        try
        {
            tf.TradeState = TradeState.Sending;
            // Only ExchangeException is converted into failed feedback. Any other exception
            // propagates out of this method.
            orderId = await HTXPrivateExchange.PlaceSpotOrder(HTXPlaceOrder);
        }
        catch (ExchangeException e)
        {
            tf.PopulateFailedTradeFeedbackFromExchangeException(e);
            await ProvideTradingFeedback(tf);
            return tf;
        }

        tf.TradeState = TradeState.Successful;

        tf.ClientOrderId = HTXPlaceOrder.ClientOrderId;
        tf.ExchangeOrderId = orderId.ToString();
        tf.ExchangeFeedback = "Order ID: " + orderId;

        if (!string.IsNullOrEmpty(tf.ExchangeOrderId))
        {
            SWEnsureOrderAddedInfo ensureOrderAddedInfo = new SWEnsureOrderAddedInfo
            {
                ExchangeOrderId = tf.ExchangeOrderId,
                SymbolExchange = swInstrument.SymbolExchange,
                ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind
            };
            
            // The result records whether the new order could be confirmed in _orders. Detail
            // fetched for the check is merged through UpdateOrders.
            tf.OrderAddedToSWExchange = await EnsureThisOrderIsAddedToSWOrders<HTX_Spot_Order>(ensureOrderAddedInfo,
                HTXPrivateExchange.GetSpotOrderDetail,
                UpdateOrders);
            
            await LogOrderWithCashier(tf, order.SymbolSW);
        }
        else
        {
            await Logger.Warn($"{PrivateExchange.ExchangeName} did not return an order Id for symbol: {swInstrument.SymbolExchange}. This will impact billing.");
        }
        
        await ProvideTradingFeedback(tf);
        return tf;
    }

    private async Task LogOrderWithCashier(SWPlaceOrderFeedback orderPlacementFeedback, string symbolSW)
    {
        // The instrument is looked up again by symbol. If the lookup fails, the order is not
        // logged with the cashier and only a warning is written.
        if (!Bob.TryGetSWInstrumentInternal(symbolSW, out var swInstrument))
        {
            await Logger.Warn("Unable to lookup SWInstrument from " + symbolSW + ". Order not logged");
            return;
        }
        
        await _exchangeServicePackage.Cashier.NewOrderPlacementFeedback(orderPlacementFeedback, swInstrument);
    }
    
    /// <summary>
    /// Batch placement. Orders with unknown instruments fail at once and are never sent. Every
    /// other order gets a freshly generated client id, even if it already had one, and its feedback
    /// is stored under that id. Requests are sent in parallel chunks, and the replies are matched
    /// back to feedback by client id.
    /// </summary>
    protected override async Task<List<SWPlaceOrderFeedback>> PlaceBatchOrder_Internal(
        List<SWPlaceOrder> orders)
    {
        List<HTX_Spot_Place_Order> HTXOrders = new();
        Dictionary<string, SWPlaceOrderFeedback> swTradeFeedback = new();

        foreach (var order in orders)
        {
            SWPlaceOrderFeedback tf = BuildSWPlaceOrderFeedback(order);
            if (!Bob.TryGetSWInstrumentInternal(order.SymbolSW, out var swInstrument))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = "Could not retrieve SWInstrument from symbolSW " + order.SymbolSW + " on Exchange " +
                                  PrivateExchange.ExchangeName;
                await ProvideTradingFeedback(tf);
                continue;
            }

            await AssignClientIdToOrder(order, swInstrument.ExchangeInstrumentKind, tf);
            // TryAdd keeps the first feedback if two orders end up with the same client id. The
            // second order is still sent, but its reply updates the first feedback.
            swTradeFeedback.TryAdd(order.ClientOrderId, tf);
            var HTXPlaceOrder = await CreateSpotOrder(order, swInstrument);
            HTXOrders.Add(HTXPlaceOrder);
            tf.TradeState = TradeState.Sending;
        }

        // Requests are split into chunks of at most 10. For example, 23 orders become batches of
        // 10, 10 and 3, sent in parallel.
        List<HTX_Spot_Place_Order[]> ordersBatched = HTXOrders.Chunk(10).ToList();

        List<Task<List<HTX_Spot_BatchOrder_Response>>> batchOrderTasks = new();
        string errorMessage = "";
        try
        {
            ordersBatched.ForEach(orderBatch =>
            {
                batchOrderTasks.Add(HTXPrivateExchange.PlaceSpotBatchOrder(orderBatch.ToList()));
            });

            await Task.WhenAll(batchOrderTasks).WithAggregatedExceptions();
        }
        catch (Exception e)
        {
            // Only one message is kept. It becomes the error text of every feedback still in
            // Sending after the successful replies are applied.
            errorMessage = e.InnerException?.Message ?? e.Message;
        }

        await LoopThroughSpotBatchOrderPlacementTasksAndProvideFeedback(swTradeFeedback, batchOrderTasks, errorMessage);

        return swTradeFeedback.Values.ToList();
    }

    /// <summary>
    /// Looks the order up in _orders by its exchange order id. Market and limit orders are
    /// cancelled by order id, and the method then waits until the order shows as cancelled. Any
    /// other order type is cancelled through the algo endpoint by client order id, with no such
    /// wait.
    /// </summary>
    public override async Task<SWTradeFeedback> CancelOrder(SWCancelOrder cancelOrder)
    {
        SWCancelOrderFeedback tf = BuildSWCancelOrderFeedback(cancelOrder);

        //feels a bit wasteful where we could look at orderId vs ClientOrderId
        if (!_orders.TryGetValue(cancelOrder.OrderId,
                out SWOrder? swOrder))
        {
            tf.TradeState = TradeState.Failed;
            tf.ErrorMessage = "Order not available in Sandwich on Exchange " + Key.ExchangeName + ".";
            await ProvideTradingFeedback(tf);
            return tf;
        }
        
        // The feedback carries a snapshot of the order taken before the cancel request is sent.
        tf.SetSWOrder(swOrder.GetDTO());

        try
        {
            tf.TradeState = TradeState.Sending;
            if (swOrder.OrderType == OrderType.Market || swOrder.OrderType == OrderType.Limit)
            {
                await HTXPrivateExchange.CancelSpotOrder(cancelOrder.OrderId);
                
                SWEnsureOrderAddedInfo ensureOrderAddedInfo = new SWEnsureOrderAddedInfo
                {
                    ExchangeOrderId = tf.ExchangeOrderId,
                    SymbolExchange = swOrder.SymbolExchange,
                    ExchangeInstrumentKind = swOrder.ExchangeInstrumentKind
                };
                
                tf.OrderStateIsCancelledInSWExchange = await EnsureThisOrderIsCancelled<HTX_Spot_Order>(ensureOrderAddedInfo,
                    HTXPrivateExchange.GetSpotOrderDetail,
                    UpdateOrders);
            }
            else
            {
                // Algo orders are cancelled by client order id, and ClientOrderId may be empty
                // here.
                await HTXPrivateExchange.CancelSpotAlgoOrder(swOrder.ClientOrderId);
            }
        }
        catch (ExchangeException e)
        {
            tf.PopulateFailedTradeFeedbackFromExchangeException(e);
            await ProvideTradingFeedback(tf);
            return tf;
        }

        tf.TradeState = TradeState.Successful;
        // Set only on success. Failure paths return before this line.
        tf.ExchangeOrderId = cancelOrder.OrderId;
        await ProvideTradingFeedback(tf);
        return tf;
    }

    /// <summary>
    /// Batch cancellation. A single request goes through CancelOrder. Otherwise known orders with a
    /// client id are grouped by type and cancelled in chunks of 50 through the normal or algo
    /// endpoint. The replies mark each feedback Successful or Failed, and anything still in Sending
    /// is failed with the shared error text.
    /// </summary>
    public override async Task<List<SWTradeFeedback>> CancelOrders(List<SWCancelOrder> cancelOrders)
    {
        if (cancelOrders.Count == 1)
        {
            SWTradeFeedback singleCancelResult = await CancelOrder(cancelOrders.First());
            return new List<SWTradeFeedback>() { singleCancelResult };
        }

        Dictionary<string, SWCancelOrderFeedback> swTradeFeedback = new();
        List<SWTradeFeedback> singleCancelResults = new();
        foreach (var cancelOrder in cancelOrders)
        {
            SWCancelOrderFeedback tf = BuildSWCancelOrderFeedback(cancelOrder);
            // Unknown order ids fail immediately and are never sent.
            if (!_orders.TryGetValue(cancelOrder.OrderId,
                    out SWOrder? swOrder))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = "Order not available in Sandwich on Exchange " + Key.ExchangeName + ".";
                await ProvideTradingFeedback(tf);
                continue;
            }

            // Feedback is keyed by client order id because batch responses report client order
            // ids. A repeated id keeps only the first feedback. An order without a client order id
            // takes the per-order path, which cancels by exchange order id.
            if (string.IsNullOrEmpty(swOrder.ClientOrderId))
            {
                singleCancelResults.Add(await CancelOrder(cancelOrder));
                continue;
            }
            swTradeFeedback.TryAdd(swOrder.ClientOrderId, tf);
            tf.SetSWOrder(swOrder.GetDTO());
        }

        foreach (SWCancelOrderFeedback feedback in swTradeFeedback.Values)
        {
            // Everything is set to Sending before the requests go out.
            // CheckForFailedBatchCancellations later uses this state to find feedback that
            // received no reply.
            feedback.TradeState = TradeState.Sending;
        }

        // Market and Limit orders go to the normal batch cancel, and every other type goes to the
        // algo batch cancel. For example, 120 limit orders are sent as chunks of 50, 50 and 20.
        Dictionary<OrderType, List<SWOrderDTO>> ordersByOrderType = swTradeFeedback.Values.Where(o => o.SWOrder != null)
            .Select(o => o.SWOrder)
            .GroupBy(x => x.OrderType)
            .ToDictionary(g => g.Key, g => g.ToList());

        List<Task<HTX_Batch_Order_Cancellation_Response>> cancelOrderTasks = new();
        List<Task<HTX_Batch_AlgoOrder_Cancellation_Response>> cancelAlgoOrderTasks = new();
        string errorMessage = "";
        
        try
        {
            foreach (var group in ordersByOrderType)
            {
                if (group.Key == OrderType.Market || group.Key == OrderType.Limit)
                {
                    group.Value.Chunk(50).ToList().ForEach(batch =>
                    {
                        cancelOrderTasks.Add(HTXPrivateExchange.CancelSpotOrders(batch.Select(x => x.ClientOrderId)
                            .ToList()));
                    });
                }
                else
                {
                    group.Value.Chunk(50).ToList().ForEach(batch =>
                    {
                        cancelAlgoOrderTasks.Add(
                            HTXPrivateExchange.CancelSpotAlgoOrders(batch.Select(x => x.ClientOrderId).ToList()));
                    });
                }
            }

            // One wait covers both kinds of task. If any fail, only one message is kept for the
            // final sweep.
            await Task.WhenAll(cancelOrderTasks.Cast<Task>().Concat(cancelAlgoOrderTasks)).WithAggregatedExceptions();
        }
        catch (Exception e)
        {
            errorMessage = e.InnerException?.Message ?? e.Message;
        }

        // The normal replies are applied first, then the algo replies, and the final sweep runs
        // last so that it sees every state the replies set.
        await LoopThroughBatchOrderCancelTasksAndProvideFeedback(swTradeFeedback, cancelOrderTasks);
        await LoopThroughBatchAlgoOrderCancelTasksAndProvideFeedback(swTradeFeedback, cancelAlgoOrderTasks);
        await CheckForFailedBatchCancellations(swTradeFeedback, errorMessage);

        // Batch feedback comes first, followed by the results of orders cancelled one at a time.
        return swTradeFeedback.Values.Concat<SWTradeFeedback>(singleCancelResults).ToList();
    }

    /// <summary>
    /// Only tasks that completed successfully contribute replies. Orders in failed chunks stay in
    /// Sending and the final loop marks them Failed with errorMessage. A reply with a non-empty
    /// ErrorMessage fails its order. Otherwise the feedback gets the exchange order id and the
    /// order is logged with the cashier.
    /// </summary>
    private async Task LoopThroughSpotBatchOrderPlacementTasksAndProvideFeedback(Dictionary<string, SWPlaceOrderFeedback> swTradeFeedback, List<Task<List<HTX_Spot_BatchOrder_Response>>> batchOrderTasks, string errorMessage)
    {
        var returnedOrders = batchOrderTasks
            .Where(x => x.IsCompletedSuccessfully)
            .Select(x => x.Result)
            .SelectMany(x => x)
            .ToList();

        foreach (var orderResponse in returnedOrders)
        {
            if (swTradeFeedback.TryGetValue(orderResponse.ClientOrderId, out var swFeedback))
            {
                if (!string.IsNullOrEmpty(orderResponse.ErrorMessage))
                {
                    swFeedback.TradeState = TradeState.Failed;
                    swFeedback.ExchangeFeedback = orderResponse.ErrorMessage;
                    swFeedback.ErrorMessage = orderResponse.ErrorMessage;
                    await ProvideTradingFeedback(swFeedback);
                }
                else
                {
                    swFeedback.TradeState = TradeState.Successful;
                    swFeedback.ClientOrderId = orderResponse.ClientOrderId;
                    swFeedback.ExchangeOrderId = orderResponse.OrderId.ToString();
                    swFeedback.ExchangeFeedback = orderResponse;
                    await ProvideTradingFeedback(swFeedback);
                    await LogOrderWithCashier(swFeedback, swFeedback.SymbolSW);
                }
            }
            else
            {
                // A reply for an unknown client id is only logged at debug level. No feedback
                // changes.
                await Logger.Debug($"{PrivateExchange.ExchangeName} returned a ClientOrderId: {orderResponse.ClientOrderId} that sandwich did not send during batch order placement.");
            }
        }

        // Feedback still in Sending got no reply. Its error text is errorMessage, which is empty
        // when no task threw.
        var remainingTradeStates = swTradeFeedback.Values
            .Where(v => v.TradeState == TradeState.Sending)
            .ToList();

        foreach (SWPlaceOrderFeedback remainingTradeState in remainingTradeStates)
        {
            remainingTradeState.TradeState = TradeState.Failed;
            remainingTradeState.ErrorMessage=errorMessage;
            await ProvideTradingFeedback(remainingTradeState);
        }
    }

    /// <summary>
    /// Reads the normal batch-cancel replies. Each client id in Success is marked Successful and
    /// then checked until the order shows as cancelled. Each id in Failed is marked Failed with the
    /// exchange's message. The returned set holds every client id the exchange mentioned.
    /// </summary>
    private async Task<HashSet<string>> LoopThroughBatchOrderCancelTasksAndProvideFeedback(
        Dictionary<string, SWCancelOrderFeedback> swTradeFeedback,
        List<Task<HTX_Batch_Order_Cancellation_Response>> cancelOrderTasks)
    {
        List<HTX_Batch_Order_Cancellation_Response> returnedOrders = cancelOrderTasks
            .Where(x => x.IsCompletedSuccessfully)
            .Select(t => t.Result)
            .ToList();

        HashSet<string> returnedClientOrderIds= new();
        foreach (HTX_Batch_Order_Cancellation_Response result in returnedOrders)
        {
            foreach (string success in result.Success)
            {
                returnedClientOrderIds.Add(success);
                if (swTradeFeedback.TryGetValue(success, out var tf))
                {
                    tf.TradeState = TradeState.Successful;
                    // The check uses the feedback's stored order snapshot for symbol and kind.
                    // Fetched detail is merged through UpdateOrders.
                    SWEnsureOrderAddedInfo ensureOrderAddedInfo = new SWEnsureOrderAddedInfo
                    {
                        ExchangeOrderId = tf.ExchangeOrderId,
                        SymbolExchange = tf.SWOrder.SymbolExchange,
                        ExchangeInstrumentKind = tf.SWOrder.ExchangeInstrumentKind
                    };
                
                    tf.OrderStateIsCancelledInSWExchange = await EnsureThisOrderIsCancelled<HTX_Spot_Order>(ensureOrderAddedInfo,
                        HTXPrivateExchange.GetSpotOrderDetail,
                        UpdateOrders);
                    await ProvideTradingFeedback(tf);
                }
            }

            foreach (HTX_Failed_Order fail in result.Failed)
            {
                returnedClientOrderIds.Add(fail.ClientOrderId);
                if (swTradeFeedback.TryGetValue(fail.ClientOrderId, out var tf))
                {
                    tf.TradeState = TradeState.Failed;
                    tf.ExchangeFeedback = fail.ErrorMessage;
                    tf.ErrorMessage = fail.ErrorMessage;
                    await ProvideTradingFeedback(tf);
                }
            }
        }
        return returnedClientOrderIds;
    }
    
    /// <summary>
    /// Same matching for algo cancellations, using Accepted and Rejected. Rejected ids carry no
    /// message, so their feedback is marked Failed with no error text, and accepted ones are not
    /// checked afterwards.
    /// </summary>
    private async Task<HashSet<string>> LoopThroughBatchAlgoOrderCancelTasksAndProvideFeedback(
        Dictionary<string, SWCancelOrderFeedback> swTradeFeedback,
        List<Task<HTX_Batch_AlgoOrder_Cancellation_Response>> cancelAlgoOrderTasks)
    {
        var returnedOrders = cancelAlgoOrderTasks
            .Where(x => x.IsCompletedSuccessfully)
            .Select(t => t.Result)
            .ToList();

        HashSet<string> returnedClientOrderIds= new ();
        foreach (HTX_Batch_AlgoOrder_Cancellation_Response result in returnedOrders )
        {
            foreach (var success in result.Accepted)
            {
                returnedClientOrderIds.Add(success);
                if (swTradeFeedback.TryGetValue(success, out var tf))
                {
                    tf.TradeState = TradeState.Successful;
                    await ProvideTradingFeedback(tf);
                }
            }

            foreach (var fail in result.Rejected)
            {
                returnedClientOrderIds.Add(fail);
                if (swTradeFeedback.TryGetValue(fail, out var tf))
                {
                    tf.TradeState = TradeState.Failed;
                    await ProvideTradingFeedback(tf);
                }
            }
        }
        return returnedClientOrderIds;
    }

    /// <summary>
    /// Final sweep. Any feedback still in Sending received no reply and is marked Failed with the
    /// shared error text, which is empty when no task threw.
    /// </summary>
    private async Task CheckForFailedBatchCancellations(Dictionary<string, SWCancelOrderFeedback> swTradeFeedback, string errorMessage)
    {
        var failedFeedbacks = swTradeFeedback.Values
            .Where(v => v.TradeState == TradeState.Sending)
            .ToList();

        foreach (SWCancelOrderFeedback failedFeedback in failedFeedbacks)
        {
            failedFeedback.TradeState = TradeState.Failed;
            failedFeedback.ErrorMessage = errorMessage;
            await ProvideTradingFeedback(failedFeedback);
        }
    }


    /// <summary>
    /// Fetches all accounts, then every account's balances in parallel. Any failure is rethrown,
    /// aggregated, to the caller.
    /// </summary>
    private async Task GetBalancesAndUpdate()
    {
        var accounts = await HTXPrivateExchange.GetAccounts();
        var tasks = new List<Task>();
        accounts.ForEach(a =>
        {
            tasks.Add(GetAccountBalanceAndUpdateIds(a));
        });

        await Task.WhenAll(tasks).WithAggregatedExceptions();
    }
    
    /// <summary>
    /// The id is recorded only for account types in HTXAccountMappings, and only the first time.
    /// Balances are still fetched for every account, but entries for unmapped accounts are not
    /// applied.
    /// </summary>
    private async Task GetAccountBalanceAndUpdateIds(HTX_Account account)
    {
        if (HTXAccountMappings.TryGetValue(account.Type, out var instrumentKind) &&
            !_accountIds.TryGetValue(account.Id, out _))
        {
            _accountIds.TryAdd(account.Id, instrumentKind);
        }
                
        var accountBalance = await HTXPrivateExchange.GetBalances(account.Id.ToString());
        // Snapshot data, so reconciliation is on: balances of this account's kind that are missing
        // from the snapshot can be removed.
        await UpdateBalances(accountBalance.Balances, true);
    }

    private async Task GetOrdersAndUpdate()
    {
        var orders = await HTXPrivateExchange.GetAllOpenOrders();
        // The open-order snapshot is applied with reconciliation on, so known orders absent from
        // it are checked through GetSpotOrderDetail.
        await UpdateOrders(orders, true);
    }

    protected override async Task AssignClientIdToOrder(SWPlaceOrder order, ExchangeInstrumentKind exchangeInstrumentKind, SWPlaceOrderFeedback sWPlaceOrderFeedback)
    {
        // Always overwrites any existing client id, asking for up to 32 characters, and copies the
        // result onto the feedback.
        order.ClientOrderId = await GetBaseClientOrderId(false, 32, orderCreationSource: order.OrderCreationSource);
        sWPlaceOrderFeedback.ClientOrderId = order.ClientOrderId;
        if (order.ClientOrderId.IsNullOrEmpty())
        {
            await Logger.LogWarningMessageOnce(
                $"Failed to create client order ID for a {exchangeInstrumentKind} order on exchange {PrivateExchange.ExchangeName}.", null);
        }
        else
        {
            // The creation source and source guid are recorded under the client id only when one
            // was generated.
            _orderCreationSource.TryAdd(order.ClientOrderId, (order.OrderCreationSource, order.SourceGuid));
        }
    }

    public override List<ExchangeInstrumentKind> SupportedExchangeInstrumentKinds()
    {
        return new List<ExchangeInstrumentKind> { ExchangeInstrumentKind.Spot };
    }

    /// <summary>
    /// Maps HTX type strings to order types. Limit-maker, IOC and FOK variants all map to Limit,
    /// while "limit" and the stop-limit variants map to StopLimit. Anything else logs one warning
    /// and returns Unknown.
    /// </summary>
    private async Task<OrderType> GetOrderType(string orderType)
    {
        switch (orderType)
        {
            case "buy-market":
                return OrderType.Market;
            case "sell-market":
                return OrderType.Market;
            case "buy-limit":
                return OrderType.Limit;
            case "sell-limit":
                return OrderType.Limit;
            case "buy-limit-maker":
                return OrderType.Limit;
            case "sell-limit-maker":
                return OrderType.Limit;
            case "buy-ioc":
                return OrderType.Limit;
            case "sell-ioc":
                return OrderType.Limit;
            case "buy-limit-fok":
                return OrderType.Limit;
            case "sell-limit-fok":
                return OrderType.Limit;
            case "limit":
                return OrderType.StopLimit;
            case "buy-stop-limit":
                return OrderType.StopLimit;
            case "sell-stop-limit":
                return OrderType.StopLimit;
            case "buy-stop-limit-fok":
                return OrderType.StopLimit;
            case "sell-stop-limit-fok":
                return OrderType.StopLimit;
            default:
                await Logger.LogWarningMessageOnce("Could not determine OrderType for an order on " +
                                                   Key.ExchangeName + " from the string " + orderType, null);
                return OrderType.Unknown;
        }
    }

    /// <summary>
    /// Maps the same type strings to a time in force. IOC variants give IOC, FOK variants,
    /// including stop-limit-fok, give FOK, and every other listed type gives GTC. An unlisted
    /// string logs one warning and returns Unknown.
    /// </summary>
    private async Task<TimeInForce> GetTimeInForce(string orderType)
    {
        switch (orderType)
        {
            case "buy-market":
                return TimeInForce.GTC;
            case "sell-market":
                return TimeInForce.GTC;
            case "limit":
                return TimeInForce.GTC;
            case "buy-limit":
                return TimeInForce.GTC;
            case "sell-limit":
                return TimeInForce.GTC;
            case "buy-limit-maker":
                return TimeInForce.GTC;
            case "sell-limit-maker":
                return TimeInForce.GTC;
            case "buy-ioc":
                return TimeInForce.IOC;
            case "sell-ioc":
                return TimeInForce.IOC;
            case "buy-limit-fok":
                return TimeInForce.FOK;
            case "sell-limit-fok":
                return TimeInForce.FOK;
            case "buy-stop-limit":
                return TimeInForce.GTC;
            case "sell-stop-limit":
                return TimeInForce.GTC;
            case "buy-stop-limit-fok":
                return TimeInForce.FOK;
            case "sell-stop-limit-fok":
                return TimeInForce.FOK;
            default:
                await Logger.LogWarningMessageOnce("Could not determine OrderType for an order on " +
                                                   Key.ExchangeName + " from the string " + orderType, null);
                return TimeInForce.Unknown;
        }
    }

    /// <summary>
    /// Maps HTX state strings. "submitted" and "partially-cancelled" give PartFilled, "cancelling"
    /// gives Open, and both spellings of cancelled give Cancelled. Any other string logs one
    /// warning and returns Unknown.
    /// </summary>
    private async Task<OrderState> GetOrderState(string orderState)
    {
        switch (orderState)
        {
            case "created":
                return OrderState.Received;
            case "submitted":
                return OrderState.PartFilled;
            case "partial-filled":
                return OrderState.PartFilled;
            case "filled":
                return OrderState.Filled;
            case "cancelled":
                return OrderState.Cancelled;
            case "canceled":
                return OrderState.Cancelled;
            case "partially-cancelled":
                return OrderState.PartFilled;
            case "cancelling":
                return OrderState.Open;
        }

        await Logger.LogWarningMessageOnce("Could not determine OrderState for an order on " + Key.ExchangeName +
                                           " from the string " + orderState, null);

        return OrderState.Unknown;
    }

    /// <summary>
    /// Maps order event types. "creation" and "trigger" give PartFilled, "trade" gives Filled, and
    /// "deletion" and "cancellation" give Cancelled. Any other event logs one warning and returns
    /// Unknown.
    /// </summary>
    private async Task<OrderState> GetOrderEventType(string orderEvent)
    {
        switch (orderEvent)
        {
            case "trigger":
                return OrderState.PartFilled;
            case "deletion":
                return OrderState.Cancelled;
            case "creation":
                return OrderState.PartFilled;
            case "trade":
                return OrderState.Filled;
            case "cancellation":
                return OrderState.Cancelled;
        }

        await Logger.LogWarningMessageOnce("Could not determine OrderState for an order on " + Key.ExchangeName +
                                           " from the string " + orderEvent, null);

        return OrderState.Unknown;
    }
}
