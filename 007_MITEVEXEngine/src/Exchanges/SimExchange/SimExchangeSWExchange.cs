/*
 * Simulates an exchange account by turning orders and fills from an in-process matching engine
 * into the shared order, fill, position and balance records and notifications of the SW exchange
 * base. Outgoing orders go through PlaceOrder_Internal, which assigns a client id, checks margin
 * or wallet balance, maps the request to a SimExchangeOrder and submits it. Order and fill updates
 * come back through OnOrder and OnFill, which are attached the first time a consumer subscribes to
 * order or fill deltas. OnFill keeps net positions with an average entry price and initial margin,
 * and subscribes to prices while a position is open. OnSWPrices then revalues unrealised PnL into
 * balance NAV. The base-class _orders, _fills, _positions and _balances dictionaries are the state
 * these paths share.
 */
using Microsoft.IdentityModel.Tokens;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.SimExchange.Matching;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.SimExchange;

/// <summary>
/// The primary constructor only forwards its dependencies to SWExchangeBase, so every collection
/// and helper used below comes from the base class.
/// </summary>
public class SimExchangeSWExchange(
    PrivateExchangeBase privateExchangeBase,
    ExchangeServicePackage exchangeServicePackage,
    SubWay subWay,
    ClassificationHelper classificationHelper,
    SWFunnel sWFunnel) : SWExchangeBase(
    privateExchangeBase,
    exchangeServicePackage,
    subWay,
    classificationHelper,
    sWFunnel)
{

    /// <summary>
    /// Casts the base PrivateExchange on every access, so the class relies on being built with a
    /// SimExchangePrivateExchange. Any other type throws InvalidCastException at the first call
    /// that uses this property.
    /// </summary>
    private SimExchangePrivateExchange _simExchangePrivateExchange
        => (SimExchangePrivateExchange)PrivateExchange;

    /// <summary>
    /// Counter behind position Ids, shared by OnFill and CheckAvailableBalance. It is incremented
    /// before use, so the first position created gets Id "1".
    /// </summary>
    private int _positionId;
  
    /// <summary>
    /// Order matters here: common initialisation runs first, then the USDT balance is seeded, and
    /// only then is the reconciliation timer armed.
    /// </summary>
    protected override async Task Init_Internal()
    {
        await Init_Internal_Common();
        await LoadBalances();
        // The timer is created without a due time, so it stays idle until the Change call below
        // arms it.
        _bpoReconTimer = new System.Threading.Timer(this.BPOReconTimer_Tick);
        // A due time of 5000 ms with an infinite period makes this a one-shot; the tick re-arms
        // itself in its finally block.
        _bpoReconTimer?.Change(5000, Timeout.Infinite);
    }
    
    /// <summary>
    /// Runs on a timer thread as async void, so every exception must be caught here; one that
    /// escaped would not reach any caller.
    /// </summary>
    private async void BPOReconTimer_Tick(object state)
    {
        try
        {
            // Stops silently once the exchange info is disposed. The finally block still re-arms
            // the timer.
            if (_swExchangeInfo.IsDisposed)
            {
                return;
            }

            // While the online monitor's last check failed, this run is skipped without pruning or
            // notifying, and the timer is still re-armed.
            if (!_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck)
            {
                return;
            }

            // ReSharper disable once MethodSupportsCancellation
            await RemoveCompletedUnfilledOrdersIfNecessary();

            // ReSharper disable once MethodSupportsCancellation
            await NotifyBalancesChanged();

        }
        catch (Exception e)
        {
            // Logging is wrapped in its own try because a failure inside the logger would
            // otherwise escape the async void method.
            try
            {
                await Logger.Error(
                    e,
                    nameof(BPOReconTimer_Tick));
                return;
            }
            catch (Exception)
            {
                return;
            }
        }
        finally
        {
            // Re-arming only after the body finishes keeps ticks from overlapping: after the first
            // 5 s each run starts 10 s after the previous one ended, whether it succeeded,
            // returned early or failed.
            _bpoReconTimer?.Change(
                10000,
                Timeout.Infinite);
        }
    }

    /// <summary>
    /// Seeds the simulated account with one swap balance in USDT. It is called once from
    /// Init_Internal and creates the balance record if it is missing.
    /// </summary>
    private async Task LoadBalances()
    {
        string coin = "USDT";
        // If USDT has no SW currency mapping, only a warning is logged. No balance is created, so
        // later margin checks find no balance and fail.
        if (!Bob.TryGetSWCurrencyFromExchangeCurrency(
                coin,
                out SWCurrencyDTO swCurrency))
        {
            await Logger.Warn(
                "Couldn't look up SWCurrency from coin "
                + coin
                + " on "
                + PrivateExchange.ExchangeName.ToString()
                + ". This balance will not be shown.");
            return;
        }

        // The empty third argument and the Swap kind match the balance keys used everywhere else
        // in this class, so later lookups by settlement currency can find this entry.
        string balanceKey = GetBalanceKey(
            ExchangeInstrumentKind.Swap,
            coin,
            "");
        if (!_balances.TryGetValue(
                balanceKey,
                out SWBalance? balance))
        {
            balance = GetNewSWBalance(balanceKey);
            SetBaseCurrencyOnSWBalance(
                balance,
                swCurrency.CurrencySW);
            await SetSWBalanceDisplayBaseCurrency(
                balance,
                false);
            balance.ExchangeInstrumentKind =
                ExchangeInstrumentKind.Swap;
            // TryAdd returns false if another path added the key first. In that case the local
            // object is still filled in below, but it is not the one held in the dictionary.
            _balances.TryAdd(
                balanceKey,
                balance);
        }
        
        // Wallet, NAV and available all start at 10,000,000. Available is later recalculated as
        // wallet minus the summed initial margin of positions.
        balance.BaseCurrency_WalletBalance = 10000000;
        balance.BaseCurrency_NAV = balance.BaseCurrency_WalletBalance;
        balance.BaseCurrency_Available = balance.BaseCurrency_WalletBalance;
        
        await NotifyBalancesChanged();
    }

    /// <summary>
    /// Builds the default per-instrument account settings. Spot instruments get the bare
    /// AccountInstrument. Every other kind gets isolated margin, leverage 1 and one-way position
    /// mode.
    /// </summary>
    protected internal override AccountInstrument SetupDefaultAccountInstrumentsValues(ISWInstrument swi)
    {
        // Leverage 1 means the initial margin computed in OnFill and CheckAvailableBalance equals
        // the absolute position value: 3 units at 110 need 330.
        int leverage = 1;
        AccountInstrument accountInstrument = new(this.PrivateExchange.Requestor.Key.UniqueId);
        if (swi.InstrumentKind == InstrumentKind.Spot)
            return accountInstrument;
        else
        {
            accountInstrument.MarginMode = MarginMode.Isolated;
            accountInstrument.IsolatedMarginLeverage = leverage;
            accountInstrument.PositionMode = PositionMode.Oneway;
        }

        return accountInstrument;
    }

    /// <summary>
    /// Always passes false for includeSnapshot to the base, whatever the caller asked for. On the
    /// first subscription it marks balances as loaded and publishes the change.
    /// </summary>
    public override async Task SubscribeToBalanceDeltas(
        SWSubscribeType subscribeType,
        Func<SWBalanceNotification, Task> callBack,
        bool includeSnapshot = false)
    {
        await base.SubscribeToBalanceDeltas(
            subscribeType,
            callBack,
            false);
        if (!_swExchangeInfo.BalancesLoaded)
        {
            _swExchangeInfo.BalancesLoaded = true;
            await NotifySWExchangeInfoChanged();
        }
    }

    /// <summary>
    /// Same pattern as the balance subscription: no snapshot is requested from the base, and
    /// PositionsLoaded is set and announced once.
    /// </summary>
    public override async Task SubscribeToPositionsDeltas(
        SWSubscribeType subscribeType,
        Func<SWPositionNotification, Task> callBack,
        bool includeSnapshot = false)
    {
        await base.SubscribeToPositionsDeltas(
            subscribeType,
            callBack,
            false);
        if (!_swExchangeInfo.PositionsLoaded)
        {
            _swExchangeInfo.PositionsLoaded = true;
            await NotifySWExchangeInfoChanged();
        }
    }

    /// <summary>
    /// The first subscription also attaches OnOrder to the private exchange's order stream. The
    /// OrdersLoaded flag keeps later subscriptions from attaching it again.
    /// </summary>
    public override async Task SubscribeToOrderDeltas(
        SWSubscribeType subscribeType,
        Func<SWOrderNotification, Task> callBack,
        bool includeSnapshot = false)
    {
        await base.SubscribeToOrderDeltas(
            subscribeType,
            callBack,
            false);
        if (!_swExchangeInfo.OrdersLoaded)
        {
            // This subscribes before the flag is set. Two first subscriptions running at the same
            // time could therefore both attach the handler.
            await _simExchangePrivateExchange.SubscribeToOrders(SWSubscribeType.Subscribe, OnOrder);
            _swExchangeInfo.OrdersLoaded = true;
            await NotifySWExchangeInfoChanged();   
        }
    }

    /// <summary>
    /// Mirrors SubscribeToOrderDeltas for fills: OnFill is attached to the private exchange once,
    /// guarded by FillsLoaded, and the change is then announced.
    /// </summary>
    public override async Task SubscribeToFillDeltas(
        SWSubscribeType subscribeType,
        Func<SWFillNotification, Task> callBack,
        bool includeSnapshot = false)
    {
        await base.SubscribeToFillDeltas(
            subscribeType,
            callBack,
            false);
        if (!_swExchangeInfo.FillsLoaded)
        {
            await _simExchangePrivateExchange.SubscribeToFills(SWSubscribeType.Subscribe, OnFill);
            _swExchangeInfo.FillsLoaded = true;
            await NotifySWExchangeInfoChanged();
        }
    } 
    
    /// <summary>
    /// Passed as the update callback to EnsureThisOrderIsAddedToSWOrders. It feeds each fetched
    /// order through OnOrder one by one, in list order.
    /// </summary>
    private async Task UpdateOrders(List<SimExchangeOrder> orders, bool enforceRecon)
    {
        foreach (SimExchangeOrder order in orders)
        {
            await this.OnOrder(order);
        }
    }
    
    /// <summary>
    /// Upserts the SWOrder for an engine order, keyed by the order id as a string. Static
    /// instrument data is copied only on first sight, while price, quantities, fees, type, state
    /// and time in force are refreshed on every update.
    /// </summary>
    private async Task OnOrder(SimExchangeOrder order)
    {
        // A missing order is created here. An order whose symbol cannot be resolved to a swap
        // instrument is dropped after a one-time warning, and nothing is notified.
        if (!_orders.TryGetValue(order.OrderId.ToString(), out SWOrder? swo))
        {            UniqueExchangeSymbol uniqueSymbol =
                new UniqueExchangeSymbol(order.Symbol,
                    ExchangeInstrumentKind.Swap);
            if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(
                    uniqueSymbol,
                    out SWInstrument? swInstrument))
            {
                await Logger.LogWarningMessageOnce(
                    "Unable to retrieve SWInstrument from UniqueExchangeSymbol "
                    + uniqueSymbol
                    + " on Bybit. This order will not be shown.",
                    order);
                return;
            }
            
            // New orders take their currencies, kind and quantity unit from the resolved
            // SWInstrument, and their creation time from the engine's millisecond Timestamp.
            swo = GetNewSWOrder(order.OrderId.ToString());
            swo.ClientOrderId = order.ClientOrderId;
            swo.SymbolExchange = order.Symbol;
            swo.SymbolSW = swInstrument.SymbolSW;
            swo.PositionSide = PositionSide.Net;
            swo.InstrumentHashCode = swInstrument.HashCode;
            swo.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
            swo.BaseCurrency = swInstrument.BaseCurrency;
            swo.SettlementCurrency = swInstrument.SettlementCurrency;
            swo.QuoteCurrency = swInstrument.QuoteCurrency;
            swo.InstrumentKind = swInstrument.InstrumentKind;
            swo.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
            swo.TriggerReferencePrice = TriggerReferencePrice.LastPrice;
            swo.QuantityExchangeUnit =
                swInstrument.GetDefaultQuantityCurrency();
            swo.ExchangeOrPOCOCreationTimeUTC =
                TimeUtils.DateTimeFromMilliseconds(
                    order.Timestamp);
            swo.ExpiryDateTime = swInstrument.ExpiryDateTime;
            // Creation source and source Guid are attached only if the client order id has a
            // matching entry, such as the one AssignClientIdToOrder records.
            AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swo);
            _orders.TryAdd(swo.Id, swo);
        }  
        
        // Tag is replaced on every update, so it always holds the latest engine order object.
        swo.Tag = order;
        
        // The algo and bot flags are decoded from the client order id only while
        // ExecutionAlgoOrder has no value. Once they are decoded they are not recomputed.
        if (!swo.ExecutionAlgoOrder.HasValue)
        {
            (swo.ExecutionAlgoOrder,
                    swo.BotOrder) =
                ExtractAlgoAndBotOrderFromClientOrderId(
                    swo.ClientOrderId);
        }
        
        
        swo.Price = order.Price;
        // OrderStateString is filled from the engine's order type, not its status. The mapped
        // OrderState below comes from OrderStatus.
        swo.OrderStateString = order.OrderType.ToString();
        swo.TimeInForceString = order.TimeInForce.ToString();
        // The first argument of the three quantity updates is true for sell orders and false for
        // buys.
        bool isQuote = !order.IsBuy;
        swo.UpdateQuantity(
            isQuote,
            order.Quantity); 
        swo.UpdateFilledQuantity(
                isQuote,
                order.FilledQuantity); 
        // The engine's cost and average price are passed to the SWOrder along with the currency
        // converter, and the call is awaited before the fee and state fields are set.
        await swo.UpdateFilledQuantityQuoteAndAveragePrice(
            Bob,
            isQuote,
            order.Cost,
            order.AveragePrice, 
            this.CurrencyConverter);
        // Fees are always recorded in the instrument's quote currency.
        swo.ExchangeFeeCurrency = swo.QuoteCurrency;
        swo.ExchangeFee = order.Fee;
        // The engine enums are turned into strings and mapped through the lookup helpers below.
        // Unrecognised values become Unknown with a one-time warning instead of throwing.
        swo.OrderType = await GetOrderType(order.OrderType.ToString());
        swo.OrderState = await GetOrderState(order.OrderStatus.ToString());
        swo.TimeInForce =
            await GetTimeInForce(order.TimeInForce.ToString());
        // PostOnly is derived from the raw string, case-insensitively. GetTimeInForce has no
        // PostOnly case, so such an order gets TimeInForce Unknown and a one-time warning
        // while PostOnly is true.
        swo.PostOnly = swo.TimeInForceString.ToLower() == "postonly";
        // One orders-changed notification is raised per engine update, including updates for
        // orders that were already known.
        await NotifyOrdersChanged();
    }

    /// <summary>
    /// Handles one engine fill in four stages: make sure an order and a fill record exist, update
    /// balances for spot, then for other kinds update the net position, its initial margin and the
    /// price subscription, and release realised PnL into the wallet when the position closes.
    /// </summary>
    private async Task OnFill(SimExchangeFill fill)
    {
        // Holds at most the one fill created in this call. It stays empty when the trade id was
        // already recorded.
        List<SWFill> fillsToNotify = new();

        UniqueExchangeSymbol uniqueSymbol = new UniqueExchangeSymbol(
            fill.Symbol,
            ExchangeInstrumentKind.Swap);
        // An unresolved symbol drops the fill entirely after a one-time warning. No order, fill,
        // position or balance is touched.
        if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(
                uniqueSymbol,
                out SWInstrument? swInstrument))
        {
            await Logger.LogWarningMessageOnce(
                "Unable to retrieve SWInstrument from UniqueExchangeSymbol "
                + uniqueSymbol
                + " on SimExchange. This fill will not be shown.",
                fill);
            return;
        }

        // A fill can arrive before its order has been seen, so a minimal order is created from the
        // fill. OnOrder later fills in the price and quantities because it finds this entry by the
        // same id.
        if (!_orders.TryGetValue(fill.OrderId.ToString(),
                out SWOrder? order))
        {
            order = GetNewSWOrder(fill.OrderId.ToString());
            order.ClientOrderId = fill.ClientOrderId;
            order.SymbolExchange = fill.Symbol;
            order.SymbolSW = swInstrument.SymbolSW;
            order.PositionSide = PositionSide.Net;
            order.InstrumentHashCode = swInstrument.HashCode;
            order.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
            order.BaseCurrency = swInstrument.BaseCurrency;
            order.QuoteCurrency = swInstrument.QuoteCurrency;
            order.InstrumentKind = swInstrument.InstrumentKind;
            order.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
            order.TriggerReferencePrice = TriggerReferencePrice.LastPrice;
            order.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
            order.ExchangeOrPOCOCreationTimeUTC = fill.ExecutionTimeUTC;//not "creation" per-se but a reasonable estimate
            AssignSourceGuidAndCreationSourceIfClientOrderIdExists(order);
            _orders.TryAdd(
                order.Id,
                order);
        }
        
        // Fills are keyed by TradeId. Only the first sighting of a trade id creates the record and
        // is notified, so a repeated fill is not published twice.
        if (!_fills.TryGetValue(
                fill.TradeId,
                out SWFill? sWfill))
        {
            sWfill = GetNewSWFill(fill.TradeId);
            sWfill.SourceGuid = order.SourceGuid;
            sWfill.ExchangeName = PrivateExchange.ExchangeName;
            sWfill.ExchangeInstrumentKind = ExchangeInstrumentKind.Swap;
            sWfill.OrderId = fill.OrderId.ToString();
            sWfill.ClientOrderId = fill.ClientOrderId;
            sWfill.SymbolExchange = fill.Symbol;
            sWfill.SymbolSW = swInstrument.SymbolSW;
            sWfill.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
            sWfill.ExecutionTimeUTC = fill.ExecutionTimeUTC;
            sWfill.IsMaker = fill.IsMaker;
            sWfill.Tag = fill;
            sWfill.Price = fill.Price;
            // Quantity is stored signed: the engine value is made positive, then negated for
            // "SELL". A sell of 2 at 100 becomes -2 with quote value -200, and a buy of 2 at 100
            // gives +2 and +200.
            sWfill.FilledQuantity = Math.Abs(fill.FilledQuantity);
            if (fill.BuySell == "SELL")
                sWfill.FilledQuantity *= -1;
            sWfill.FilledQuantityQuote = sWfill.FilledQuantity * sWfill.Price;
            // Only a successful TryAdd queues the fill. If another caller inserted the same trade
            // id in between, nothing is notified from here.
            if (_fills.TryAdd(fill.TradeId, sWfill))
                fillsToNotify.Add(sWfill);
        }
        
        if (fillsToNotify.Count > 0)
        {
            // Fill notification comes before the balance update. UpdateBalancesOnFill changes
            // balances only for spot instruments.
            await NotifyFills(fillsToNotify);

            await this.UpdateBalancesOnFill(
                sWfill,
                swInstrument);
        }

        // Spot fills stop here, so positions are kept only for non-spot instruments.
        if (swInstrument.InstrumentKind ==
            InstrumentKind.Spot)
        {
            return;
        }

        // Every position this class builds is net and of kind Swap. OnSWPrices and
        // CheckAvailableBalance use the same side and kind in their position keys.
        PositionSide positionSide =
            PositionSide.Net;
        ExchangeInstrumentKind exchangeInstrumentKind =
            ExchangeInstrumentKind.Swap;

        // A missing account instrument only logs a warning. The position key then uses
        // MarginMode.None, and margin stays 0 because the lookup below fails too.
        if (!TryGetAccountInstrumentInternal(
                swInstrument.SymbolSW,
                out AccountInstrument? accountInstrument))
        {
            await Logger.LogWarningMessageOnce(
                    "Unable to retrieve AccountInstrument for " +
                    swInstrument.SymbolSW +
                    " on " +
                    PrivateExchange.ExchangeName.ToString() +
                    ". This fill will not update positions.");
        }

        // With no account instrument the key uses MarginMode.None. OnSWPrices looks only at the
        // Cross and Isolated keys, so such a position is never revalued.
        string key = GetPositionKey(
            swInstrument.SymbolSW,
            exchangeInstrumentKind,
            positionSide,
            accountInstrument?.MarginMode ?? MarginMode.None);
        if (!_positions.TryGetValue(key,
                out SWPosition? swPosition))
        {
            // A new position takes the next counter Id and is always marked Isolated, whatever
            // margin mode its key was built with.
            swPosition = GetNewSWPosition(key);
            _positionId++;
            swPosition.Id = _positionId.ToString();
            swPosition.InstrumentHashCode = swInstrument.HashCode;
            swPosition.InstrumentKind =
                swInstrument.InstrumentKind;
            swPosition.ExchangeInstrumentKind =
                swInstrument.ExchangeInstrumentKind;
            swPosition.SymbolExchange =
                swInstrument.SymbolExchange;
            swPosition.SymbolSW = swInstrument.SymbolSW;
            swPosition.PositionSide = PositionSide.Net;
            swPosition.QuantityExchangeUnit =
                swInstrument.GetDefaultQuantityCurrency();
            swPosition.BaseCurrency = swInstrument.BaseCurrency;
            swPosition.SWDisplayBaseCurrency =
                swInstrument.SWDisplayBaseCurrency;
            swPosition.QuoteCurrency = swInstrument.QuoteCurrency;
            swPosition.SettlementCurrency =
                swInstrument.SettlementCurrency;
            swPosition.ExposureCurrency =
                swInstrument.GetExposureCurrency();
            swPosition.MarginMode = MarginMode.Isolated;
            _positions.TryAdd(key, swPosition);
        }

        // The new entry price is a signed weighted average over the old position and the fill.
        // Example: holding 2 at 100 (value 200) and buying 1 at 130 (value 130) gives 3 units and
        // 330, so the entry becomes 110. A net quantity of 0 sets the entry price to 0.
        decimal entryValue =
            swPosition.QuantityExchange *
            swPosition.EntryPriceQuoteCurrency;
        decimal fillValue = sWfill.FilledQuantity * sWfill.Price;

        decimal newQty =
            swPosition.QuantityExchange + sWfill.FilledQuantity;
        decimal combinedValue =
            entryValue + fillValue;

        decimal newEntryPrice = newQty != 0
            ? combinedValue / newQty
            : 0m;

        decimal newEntryQty = newQty;
        decimal newEntryValue =
            newEntryPrice * newEntryQty;

        // Initial margin is the absolute new position value divided by the isolated leverage: 3 at
        // 110 with leverage 1 gives 330. Without an account instrument it stays 0.
        decimal imr = 0m;
        if (TryGetAccountInstrumentInternal(
                swInstrument.SymbolSW,
                out accountInstrument))
        {
            // A null or zero leverage throws out of OnFill after the fill has already been
            // recorded and notified, so the position is left as it was.
            if (!accountInstrument.IsolatedMarginLeverage.HasValue)
            {
                throw new NotImplementedException(
                    "Unable to calculate margin when leverage is set to null. Order not placed.");
            }

            if (accountInstrument.IsolatedMarginLeverage.HasValue &&
                accountInstrument.IsolatedMarginLeverage == 0)
            {
                throw new NotImplementedException(
                    "Unable to calculate margin when leverage is set to 0. Order not placed.");
            }

            imr = Math.Abs(newEntryValue /
                   accountInstrument.IsolatedMarginLeverage.Value);
        }

        // Prices are subscribed when a position opens from zero. This check and the count below
        // use the quantity from before this fill.
        if (swPosition.QuantityExchange == 0 && newQty != 0)
        {
            await Bob.SubscribeToSWPrices(
                SWSubscribeType.Subscribe,
                swInstrument.SymbolSW,
                this.OnSWPrices);
        }
        else if (swPosition.QuantityExchange != 0)
        {
            if (newQty == 0)
            {
                // Counts open positions on the same symbol before this one is set to zero. A count
                // of 1 means this is the last open one, so the price feed is no longer needed and
                // is unsubscribed.
                int oldPositions = _positions.Values.Count(p =>
                    p.SymbolSW == swInstrument.SymbolSW
                    && p.QuantityExchange != 0);
                if (oldPositions == 1)
                {
                    await Bob.SubscribeToSWPrices(SWSubscribeType.UnSubscribe,
                        swInstrument.SymbolSW,
                        this.OnSWPrices);
                }
            }
        }

        // Computed before the quantity is overwritten, because after the next line a closing
        // position can no longer be told apart from a flat one.
        bool closing =
            swPosition.QuantityExchange != 0 &&
            newQty == 0;
        // Entry base quantity follows the net quantity, and quote exposure is the negated entry
        // value: 3 units at 110 give base exposure 3 and quote exposure -330.
        swPosition.QuantityExchange = newQty;
        swPosition.EntryQuantityBaseCurrency =
            swPosition.QuantityExchange;
        swPosition.EntryPriceQuoteCurrency = newEntryPrice;
        swPosition.EntryQuantityQuoteCurrency =
            newEntryValue;
        swPosition.ExposureQuoteCurrency = -1 *
                                           swPosition
                                               .EntryQuantityQuoteCurrency;
        swPosition.ExposureBaseCurrency =
            swPosition.EntryQuantityBaseCurrency;

        await NotifyPositionsChanged();

        // The margin is stored on the position only if the settlement-currency balance exists.
        // Available is then recomputed as wallet minus the initial margin of every position
        // settled in that currency: 10,000,000 - 330 = 9,999,670.
        if (accountInstrument != null
            && _balances.TryGetValue(
                GetBalanceKey(ExchangeInstrumentKind.Swap, accountInstrument.SettlementCurrency, ""),
                out SWBalance? balance))
        {
            swPosition.MarginInitialSettlementCurrency = imr;
            balance.BaseCurrency_Available =
                balance.BaseCurrency_WalletBalance - _positions.Values.Where(p => p.SettlementCurrency == balance.BaseCurrency).Sum(p=>p.MarginInitialSettlementCurrency);
            
            await NotifyBalancesChanged();
        }
        
        // The closing step runs after the positions and balances notifications, so consumers first
        // see the zero quantity and then the realised wallet change.
        if (closing)
        {
            await UpdateBalanceOnPositionClosed(swPosition);
        }
    }

    /// <summary>
    /// Moves the unrealised PnL held on the quote-currency balance into the wallet when a position
    /// goes flat, creating the balance record if needed. It does nothing unless the position
    /// quantity is 0.
    /// </summary>
    private async Task UpdateBalanceOnPositionClosed(SWPosition position)
    {
        if (position.QuantityExchange == 0)
        {
            if (!Bob.TryGetSWCurrencyFromExchangeCurrency(
                    position.QuoteCurrency,
                    out SWCurrencyDTO swCurrency))
            {
                await Logger.Warn(
                    "Couldn't look up SWCurrency from coin "
                    + position.QuoteCurrency
                    + " on "
                    + PrivateExchange.ExchangeName.ToString()
                    + ". This balance will not be shown.");
                return;
            }

            string key = GetBalanceKey(
                ExchangeInstrumentKind.Swap,
                swCurrency.CurrencySW,
                "");
            if (!_balances.TryGetValue(
                    key,
                    out SWBalance? swBalance))
            {
                swBalance = GetNewSWBalance(key);
                SetBaseCurrencyOnSWBalance(
                    swBalance,
                    swCurrency.CurrencySW);
                await SetSWBalanceDisplayBaseCurrency(
                    swBalance,
                    false);
                swBalance.ExchangeInstrumentKind =
                    ExchangeInstrumentKind.Swap;
                _balances.TryAdd(
                    key,
                    swBalance);
            }

            // When the position carries a quote-currency UPnL value it replaces the balance's
            // UPnl. Otherwise the amount already on the balance is realised.
            if (position.UnrealisedPnLQuoteCurrency.HasValue)
            {
                swBalance.BaseCurrency_UPnl =
                    position.UnrealisedPnLQuoteCurrency.Value;
            }

            // Example: wallet 10,000,000 and UPnl 50 leave a wallet of 10,000,050 and UPnl 0. NAV
            // and Available are not recalculated here.
            swBalance.BaseCurrency_WalletBalance =
                swBalance.BaseCurrency_WalletBalance +
                swBalance.BaseCurrency_UPnl;
            swBalance.BaseCurrency_UPnl = 0;
                
            await NotifyBalancesChanged();
        }
    }

    /// <summary>
    /// Applies a spot fill to two wallet balances, the quote currency first and the base currency
    /// second. Non-spot fills change nothing here because their margin is handled in OnFill.
    /// </summary>
    private async Task UpdateBalancesOnFill(SWFill order, SWInstrument sWInstrument)
    {
        if (sWInstrument.InstrumentKind == InstrumentKind.Spot)
        {
            if (!Bob.TryGetSWCurrencyFromExchangeCurrency(
                    sWInstrument.QuoteCurrency,
                    out SWCurrencyDTO swCurrency))
            {
                await Logger.Warn(
                    "Couldn't look up SWCurrency from coin "
                    + sWInstrument.QuoteCurrency
                    + " on "
                    + PrivateExchange.ExchangeName.ToString()
                    + ". This balance will not be shown.");
                return;
            }

            string keyQuote = GetBalanceKey(
                ExchangeInstrumentKind.Swap,
                swCurrency.CurrencySW,
                "");
            if (!_balances.TryGetValue(
                    keyQuote,
                    out SWBalance? swBalance))
            {
                swBalance = GetNewSWBalance(keyQuote);
                SetBaseCurrencyOnSWBalance(
                    swBalance,
                    swCurrency.CurrencySW);
                await SetSWBalanceDisplayBaseCurrency(
                    swBalance,
                    false);
                swBalance.ExchangeInstrumentKind =
                    ExchangeInstrumentKind.Swap;
                _balances.TryAdd(
                    keyQuote,
                    swBalance);
            }

            // The signed quote value is subtracted: a buy of 2 at 100 lowers the quote wallet by
            // 200, and a sell raises it by 200. NAV and Available are set equal to the wallet.
            swBalance.BaseCurrency_WalletBalance =
                swBalance.BaseCurrency_WalletBalance -
                order.FilledQuantityQuote;
            swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance;
            swBalance.BaseCurrency_Available = swBalance.BaseCurrency_WalletBalance;

            // If the base currency cannot be resolved, the method returns with the quote balance
            // already changed and without sending a balance notification.
            if (!Bob.TryGetSWCurrencyFromExchangeCurrency(
                    sWInstrument.BaseCurrency,
                    out swCurrency))
            {
                await Logger.Warn(
                    "Couldn't look up SWCurrency from coin "
                    + sWInstrument.BaseCurrency
                    + " on "
                    + PrivateExchange.ExchangeName.ToString()
                    + ". This balance will not be shown.");
                return;
            }

            string keyBase = GetBalanceKey(
                ExchangeInstrumentKind.Swap,
                swCurrency.CurrencySW,
                "");
            if (!_balances.TryGetValue(
                    keyBase,
                    out swBalance))
            {
                swBalance = GetNewSWBalance(keyBase);
                SetBaseCurrencyOnSWBalance(
                    swBalance,
                    swCurrency.CurrencySW);
                await SetSWBalanceDisplayBaseCurrency(
                    swBalance,
                    false);
                swBalance.ExchangeInstrumentKind =
                    ExchangeInstrumentKind.Swap;
                _balances.TryAdd(
                    keyBase,
                    swBalance);
            }

            // The signed fill quantity is added to the base wallet, so the buy above adds 2 and a
            // sell of 2 removes 2.
            swBalance.BaseCurrency_WalletBalance =
                swBalance.BaseCurrency_WalletBalance +
                order.FilledQuantity;

            swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance;
            swBalance.BaseCurrency_Available = swBalance.BaseCurrency_WalletBalance;

            await NotifyBalancesChanged();
        }
    }

    /// <summary>
    /// Price callback subscribed in OnFill. It revalues the open Cross and Isolated net positions
    /// of the priced symbol and raises one positions notification when any of them changed.
    /// </summary>
    protected async Task OnSWPrices(SWPriceDTO swPrice)
    {
        // Prices for symbols that do not resolve to an instrument are ignored.
        if (!Bob.TryGetSWInstrumentInternal(
                swPrice.SymbolSW,
                out SWInstrument? swInstrument))
            return;

        bool changed = false;

        List<SWPosition> positionsToUpdate = new();
        PositionSide side = PositionSide.Net;
        ExchangeInstrumentKind exchangeInstrumentKind =
            ExchangeInstrumentKind.Swap;

        string key = GetPositionKey(
            swInstrument.SymbolSW,
            exchangeInstrumentKind,
            side,
            MarginMode.Cross);
        // A position is revalued only if it exists under one of the two margin-mode keys and is
        // not flat.
        if (_positions.TryGetValue(key, out SWPosition? position)
            && position.QuantityExchange != 0)
        {
            positionsToUpdate.Add(position);
        }

        key = GetPositionKey(
            swInstrument.SymbolSW,
            exchangeInstrumentKind,
            side,
            MarginMode.Isolated);
        if (_positions.TryGetValue(key, out position)
            && position.QuantityExchange != 0)
        {
            positionsToUpdate.Add(position);
        }

        foreach (SWPosition swp in positionsToUpdate)
        {
            // Updates with no last price, or with the same last price as before, are skipped, so
            // balances are recalculated only when the price actually moves.
            if (swPrice.LastPrice.HasValue)
            {
                if (swp.LastPriceQuoteCurrency !=
                    swPrice.LastPrice.Value)
                {
                    changed = true;
                    swp.LastPriceQuoteCurrency =
                        swPrice.LastPrice.Value;
                    // UPnL is the signed quantity times the move from entry: 3 long at 110 with
                    // last 120 gives 30, and 3 short gives -30.
                    swp.UnrealisedPnLSettlementCurrency
                        = swp.QuantityExchange *
                          (swp.LastPriceQuoteCurrency -
                           swp.EntryPriceQuoteCurrency);
                    await this.UpdateBalancesOnPositionUPnL(swp);
                }
            }
        }

        if (changed)
        {
            await NotifyPositionsChanged();
        }
    }
    
    /// <summary>
    /// Refreshes the quote-currency balance after a revaluation, creating it if missing, and sets
    /// NAV to wallet plus UPnl. Wallet and Available are not changed.
    /// </summary>
    private async Task UpdateBalancesOnPositionUPnL(SWPosition position)
    {
        if (!Bob.TryGetSWCurrencyFromExchangeCurrency(
                position.QuoteCurrency,
                out SWCurrencyDTO swCurrency))
        {
            await Logger.Warn(
                "Couldn't look up SWCurrency from coin "
                + position.QuoteCurrency
                + " on "
                + PrivateExchange.ExchangeName.ToString()
                + ". This balance will not be shown.");
            return;
        }

        string key = GetBalanceKey(
            ExchangeInstrumentKind.Swap,
            swCurrency.CurrencySW,
            "");
        if (!_balances.TryGetValue(
                key,
                out SWBalance? swBalance))
        {
            swBalance = GetNewSWBalance(key);
            SetBaseCurrencyOnSWBalance(
                swBalance,
                swCurrency.CurrencySW);
            await SetSWBalanceDisplayBaseCurrency(
                swBalance,
                false);
            swBalance.ExchangeInstrumentKind =
                ExchangeInstrumentKind.Swap;
            _balances.TryAdd(
                key,
                swBalance);
        }

        // The balance takes the position's UPnL only when the quote-currency value is present.
        // Otherwise the previous UPnl remains in the NAV sum.
        if (position.UnrealisedPnLQuoteCurrency.HasValue)
        {
            swBalance.BaseCurrency_UPnl =
                position.UnrealisedPnLQuoteCurrency.Value;
        }

        swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance +
                                     swBalance.BaseCurrency_UPnl;

        await NotifyBalancesChanged();
    }
    
    /// <summary>
    /// Client ids have the form base id, "|", then the current UTC time in milliseconds.
    /// ExtractAlgoAndBotOrderFromClientOrderId reads its flags from the part before the "|".
    /// </summary>
    protected override async Task AssignClientIdToOrder(SWPlaceOrder order, ExchangeInstrumentKind exchangeInstrumentKind, SWPlaceOrderFeedback sWPlaceOrderFeedback)
    {
        //This could be made better to guarantee uniqueness rather than just lowering the probability of non-unique ClientOrderIds
        order.ClientOrderId = await GetBaseClientOrderId(true, 32, false, order.OrderCreationSource) 
                              + "|"+ TimeUtils.MillisecondsFromDateTimeUTC(SWDateTime.UTCNow).ToString();
        // The same id is copied into the feedback so callers can match later updates to this
        // request.
        sWPlaceOrderFeedback.ClientOrderId = order.ClientOrderId;
        // The creation source and Guid are recorded under the client id, so they can be attached
        // to the order or its fills when those come back from the engine.
        if (!order.ClientOrderId.IsNullOrEmpty())
        {
            _orderCreationSource.TryAdd(
                order.ClientOrderId,
                (order.OrderCreationSource, order.SourceGuid));
        }
        else
        {
            await Logger.LogWarningMessageOnce(
                $"Failed to create client order ID for a {exchangeInstrumentKind} order on exchange {PrivateExchange.ExchangeName}.", null);
        }
    }
        
    /// <summary>
    /// Decodes two flags from the client id segment before the first "|": the third-from-last
    /// character gives the bot flag and the second-from-last gives the algo flag, each true only
    /// when it is '1'. A segment ending in "101" gives bot true and algo false.
    /// </summary>
    protected override (bool?, bool?) ExtractAlgoAndBotOrderFromClientOrderId(string clientOrderId)
    {
        // A null id, or one shorter than 2 characters, yields (null, null), so the caller's
        // HasValue check will try again on a later update.
        if (clientOrderId == null || (clientOrderId.Length < 2))
        {
            return (null, null);
        }

        string[] clientOrderIdSegments = clientOrderId.Split('|');
        if (clientOrderIdSegments.Length < 1)
        {
            return (null, null);
        }

        string firstSegment = clientOrderIdSegments[0];
        // The segment must have at least three characters for both indexes to be valid. Shorter
        // segments return (null, null).
        if (firstSegment.Length < 3)
        {
            return (null, null);
        }

        bool botOrder = firstSegment[firstSegment.Length - 3] == '1';
        bool executionAlgoOrder = firstSegment[firstSegment.Length - 2] == '1';

        return (executionAlgoOrder, botOrder);
    }

    /// <summary>
    /// Cancels one locally known order through the engine and reports the outcome through
    /// ProvideTradingFeedback before returning it. An order id missing from _orders fails at once
    /// without contacting the engine.
    /// </summary>
    public override async Task<SWTradeFeedback> CancelOrder(SWCancelOrder cancelOrder)
    {
        SWCancelOrderFeedback tfc = BuildSWCancelOrderFeedback(
            cancelOrder
        );

        if (!_orders.TryGetValue(cancelOrder.OrderId,
                out SWOrder? swo))
        {
            tfc.TradeState = TradeState.Failed;            
            tfc.ErrorMessage = "Order not available in Sandwich on Exchange " + this.Key.ExchangeName.ToString() + ".";
            await ProvideTradingFeedback(tfc);
            return tfc;
        }

        tfc.SetSWOrder(swo.GetDTO());

        SimExchangeOrderMatchingResultStatus cancelStatus;

        // Only ExchangeException is converted into failed feedback. Any other exception propagates
        // to the caller without feedback being provided.
        try
        {
            tfc.TradeState = TradeState.Sending;
            cancelStatus = await _simExchangePrivateExchange.CancelOrder(swo.SymbolExchange, cancelOrder.OrderId);
        }       
        catch (ExchangeException e)
        {
            tfc.PopulateFailedTradeFeedbackFromExchangeException(
                e);
            await ProvideTradingFeedback(
                tfc);
            return tfc;
        }

        // Only CancelAccepted counts as success. Every other engine status is returned as a
        // failure, with the status name as both the feedback and the error message.
        if (cancelStatus == SimExchangeOrderMatchingResultStatus.CancelAccepted)
        {
            tfc.TradeState = TradeState.Successful;
        }
        else
        {
            // When the engine no longer knows the order, the local copy is dropped and observers
            // are notified, but the request is still reported as failed.
            if (cancelStatus == SimExchangeOrderMatchingResultStatus.OrderDoesNotExist)
            {
                _orders.TryRemove(cancelOrder.OrderId, out _);
                await NotifyOrdersChanged();
            }
            tfc.TradeState = TradeState.Failed;
            tfc.ExchangeFeedback = cancelStatus.ToString();
            tfc.ErrorMessage = cancelStatus.ToString();
        }
        
        tfc.ExchangeOrderId = cancelOrder.OrderId;

        await ProvideTradingFeedback(tfc);
        return tfc;
    }
    
    /// <summary>
    /// Starts every cancel at once and waits for all of them. Results come back in the same order
    /// as the input list, because the tasks are read in the order they were added.
    /// </summary>
    public override async Task<List<SWTradeFeedback>> CancelOrders(List<SWCancelOrder> cancelOrders)
    {
        List<Task<SWTradeFeedback>> cancelOrderTasks = new();
        cancelOrders.ForEach(
            cancelOrder =>
            {
                cancelOrderTasks.Add(this.CancelOrder(cancelOrder));
            });

        await Task.WhenAll(cancelOrderTasks)
            .WithAggregatedExceptions();

        return cancelOrderTasks.Select(t => t.Result)
            .ToList();
    }
    
    /// <summary>
    /// Placement runs in order: resolve the instrument, assign a client id if none was given, check
    /// balance, submit, then make sure the new order appears in _orders. Each exit path provides
    /// trading feedback exactly once.
    /// </summary>
    protected override async Task<SWPlaceOrderFeedback> PlaceOrder_Internal(SWPlaceOrder order)
    {
        SWPlaceOrderFeedback tf = BuildSWPlaceOrderFeedback(
            order
        );

        if (!Bob.TryGetSWInstrumentInternal(
                order.SymbolSW,
                out SWInstrument? swInstrument))
        {
            tf.TradeState = TradeState.Failed;
            tf.ErrorMessage = Bob.ExchangeName.ToString() + " could not look up SWInstrument from SymbolSW: " + order.SymbolSW;
            await ProvideTradingFeedback(tf);
            return tf;
        }

        // A caller-supplied client id is kept as is. Only an empty or null id is generated.
        if (string.IsNullOrEmpty(order.ClientOrderId))
            await AssignClientIdToOrder(
                order, 
                swInstrument.ExchangeInstrumentKind, 
                tf);


        // On failure CheckAvailableBalance has already set the state and provided the feedback, so
        // this path only returns.
        if (!await CheckAvailableBalance(tf, swInstrument, order))
        {
            return tf;
        }
        
        SimExchangeOrderMatchingResult placeOrderResponse;

        try
        {
            tf.TradeState = TradeState.Sending;
            SimExchangeOrder simExchangeOrder = CreateOrder(order, swInstrument);
            placeOrderResponse = await _simExchangePrivateExchange.PlaceOrder(simExchangeOrder);
        }       
        catch (ExchangeException e)
        {
            tf.TradeState = TradeState.Failed;        
            tf.ExchangeFeedback = e.ExchangeError.ToString();
            // The failed feedback is filled from the exception only when the engine error carries
            // a message. Otherwise ExchangeFeedback holds just the error's string form.
            if (e.ExchangeError.ExchangeErrorMessage != null)
            {
                tf.PopulateFailedTradeFeedbackFromExchangeException(
                    e);
            }

            await ProvideTradingFeedback(
                tf);
            return tf;
        }

        // Any engine status other than OK fails the placement, with the status name as the
        // message.
        if (placeOrderResponse.OrderMatchingStatus != SimExchangeOrderMatchingResultStatus.OK)
        {
            tf.TradeState = TradeState.Failed;
            tf.ExchangeFeedback = placeOrderResponse.OrderMatchingStatus.ToString();
            tf.ErrorMessage = placeOrderResponse.OrderMatchingStatus.ToString();
            await ProvideTradingFeedback(tf);
            return tf;
        }
        else
            tf.TradeState = TradeState.Successful;

        tf.ClientOrderId = placeOrderResponse.ClientOrderId;
        tf.ExchangeOrderId = placeOrderResponse.OrderId.ToString();

        // An empty exchange order id only logs a warning. The order is then not fetched, and
        // OrderAddedToSWExchange keeps its default.
        if (!string.IsNullOrEmpty(tf.ExchangeOrderId))
        {
            SWEnsureOrderAddedInfo info = new()
            {
                ExchangeOrderId = tf.ExchangeOrderId,
                SymbolExchange = swInstrument.SymbolExchange,
                ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind
            };

            // Uses the engine's GetOrder and UpdateOrders, which routes through OnOrder, so the
            // order can be in _orders before the caller sees the feedback.
            tf.OrderAddedToSWExchange = await this.EnsureThisOrderIsAddedToSWOrders(
                info,
                _simExchangePrivateExchange.GetOrder,
                UpdateOrders);
        }
        else
        {
            await Logger.Warn(
                $"{this.PrivateExchange.ExchangeName} did not return an order Id for symbol: {swInstrument.SymbolExchange}.");
        }

        await ProvideTradingFeedback(tf);
        return tf;
    }

    /// <summary>
    /// Pre-trade check that returns false after providing failed feedback. Orders with no side
    /// always pass. For non-spot orders it estimates the new position's initial margin and reserves
    /// it against the settlement balance. For spot it compares the spending currency's wallet with
    /// the order quantity.
    /// </summary>
    private async Task<bool> CheckAvailableBalance(
        SWPlaceOrderFeedback tf,
        SWInstrument swInstrument,
        SWPlaceOrder order)
    {
        if (order.BuySell == BuySell.None)
            return true;

        if (swInstrument.InstrumentKind != InstrumentKind.Spot)
        {
            PositionSide side   = PositionSide.Net;
            ExchangeInstrumentKind category = ExchangeInstrumentKind.Swap;

            string posKey = GetPositionKey(
                swInstrument.SymbolSW,
                category,
                side,
                order.MarginMode);
            // When no position exists under the order's margin mode, a new position object is
            // built here only to supply the current quantity and entry price for the margin
            // estimate.
            if (!_positions.TryGetValue(posKey,
                    out SWPosition? swp))
            {
                swp = this.GetNewSWPosition(posKey);
                _positionId++;
                swp.Id = _positionId.ToString();
                swp.InstrumentHashCode = swInstrument.HashCode;
                swp.InstrumentKind = swInstrument.InstrumentKind;
                swp.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                swp.SymbolExchange = swInstrument.SymbolExchange;
                swp.SymbolSW = swInstrument.SymbolSW;
                swp.PositionSide = PositionSide.Net;
                swp.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
                swp.BaseCurrency = swInstrument.BaseCurrency;
                swp.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                swp.QuoteCurrency = swInstrument.QuoteCurrency;
                swp.SettlementCurrency = swInstrument.SettlementCurrency;
                swp.ExposureCurrency = swInstrument.GetExposureCurrency();
                swp.MarginMode = MarginMode.Isolated;
            }

            decimal entryPrice = 0;

            // A limit order is priced at its limit price. Other orders use the converter's last
            // price, looked up by the base currency followed by the quote currency.
            if (order is SWPlaceLimitOrder limitOrder)
            {
                entryPrice = limitOrder.Price;
            }
            else
            {
                string ccKey = swInstrument.BaseCurrency + swInstrument.QuoteCurrency;
                CurrencyConverterPriceDTO? currencyConverterPrice =
                    await this.Bob.GetCurrencyConverterPrice(ccKey);

                // A missing converter price lets the order through unchecked after a one-time
                // warning.
                if (currencyConverterPrice == null)
                {
                    await Logger.LogWarningMessageOnce(
                        "Failed to retrieve currency converter price for " + ccKey + " on SimExchange.", null);
                    return true;
                }

                entryPrice = currencyConverterPrice.LastPrice;
            }
            
            // Same weighted-average method as OnFill but with the order quantity. An empty
            // position plus a limit buy of 3 at 110 gives entry 110, value 330 and, at leverage 1,
            // a margin of 330.
            decimal oldMarginInSettlementCurrency = swp.QuantityExchange * swp.EntryPriceQuoteCurrency;
            decimal orderMarginInSettlementCurrency = order.Quantity * entryPrice;
            decimal newPositionMarginQuantity = swp.QuantityExchange +
                                                order.Quantity;
            decimal newPostionMarginInSettlementCurrency =
                oldMarginInSettlementCurrency + orderMarginInSettlementCurrency;

            decimal newEntryPrice =
                newPositionMarginQuantity != 0
                    ? newPostionMarginInSettlementCurrency /
                      newPositionMarginQuantity
                    : 0m;

            decimal newEntryQty = newPositionMarginQuantity;
            decimal newEntryValue = newEntryPrice * newEntryQty;

            decimal imr = 0m;
            if (TryGetAccountInstrumentInternal(
                    swInstrument.SymbolSW,
                    out AccountInstrument? accountInstrument))
            {
                // A null or zero leverage throws NotImplementedException, which aborts
                // PlaceOrder_Internal before any feedback is provided.
                if (!accountInstrument.IsolatedMarginLeverage.HasValue)
                {
                    throw new NotImplementedException(
                        "Unable to calculate margin when leverage is set to null. Order not placed.");
                }

                if (accountInstrument.IsolatedMarginLeverage.HasValue &&
                    accountInstrument.IsolatedMarginLeverage == 0)
                {
                    throw new NotImplementedException(
                        "Unable to calculate margin when leverage is set to 0. Order not placed.");
                }

                imr = Math.Abs(newEntryValue /
                               accountInstrument.IsolatedMarginLeverage.Value);
            }
            
            // A balance exactly equal to the required margin also fails: with 330 available and
            // 330 needed the order is rejected.
            if (!_balances.TryGetValue(
                    GetBalanceKey(ExchangeInstrumentKind.Swap, accountInstrument.SettlementCurrency, ""),
                    out SWBalance? balance)
                || balance.BaseCurrency_Available <= imr)
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage =
                    "Insufficient available margin";
                await ProvideTradingFeedback(tf);
                return false;
            }

            // The margin is reserved now, before the engine has accepted the order. Available
            // becomes wallet minus the summed initial margin of positions settled in this
            // currency.
            swp.MarginInitialSettlementCurrency = imr;
            balance.BaseCurrency_Available =
                balance.BaseCurrency_WalletBalance - _positions.Values.Where(p => p.SettlementCurrency == balance.BaseCurrency).Sum(p => p.MarginInitialSettlementCurrency);

            await NotifyBalancesChanged();
        }
        else
        {
            // A spot buy is checked against the quote currency and a sell against the base
            // currency. The order quantity is compared directly with that wallet, and a wallet
            // equal to the quantity is rejected.
            string coin = order.BuySell == BuySell.Buy
                ? swInstrument.QuoteCurrency
                : swInstrument.BaseCurrency;
            if (!_balances.TryGetValue(
                    GetBalanceKey(ExchangeInstrumentKind.Swap, coin, ""),
                    out SWBalance? balance)
                || balance.BaseCurrency_WalletBalance <=
                order.Quantity)
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage =
                    "Insufficient available margin";
                await ProvideTradingFeedback(tf);
                return false;
            }
        }

        return true;
    }
    
    /// <summary>
    /// Maps an SW order to the engine request. The side is carried only by IsBuy, and the quantity
    /// is always absolute. UserId is fixed at 1.
    /// </summary>
    private SimExchangeOrder CreateOrder(SWPlaceOrder swOrder, SWInstrument swInstrument)
    {
        SimExchangeOrder placeOrderRequest = new SimExchangeOrder();
        placeOrderRequest.Symbol = swInstrument.SymbolExchange;
        placeOrderRequest.IsBuy = swOrder.BuySell == BuySell.Buy;
        placeOrderRequest.ClientOrderId = swOrder.ClientOrderId;
        placeOrderRequest.UserId = 1;

        if (swOrder is SWPlaceLimitOrder)
        {
            SWPlaceLimitOrder limitOrder = swOrder as SWPlaceLimitOrder;
            placeOrderRequest.OrderType = SimExchangeOrderType.Limit;
            // FOK and IOC map directly. GTC becomes PostOnly when the PostOnly flag is set,
            // otherwise GoodTillCancel. Any other time in force leaves the request's default
            // value.
            if (limitOrder.TimeInForce == TimeInForce.FOK)
            {
                placeOrderRequest.TimeInForce = SimExchangeTimeInForce.FillOrKill;
            }
            else if (limitOrder.TimeInForce == TimeInForce.IOC)
            {
                placeOrderRequest.TimeInForce = SimExchangeTimeInForce.ImmediateOrCancel;
            }
            else if (limitOrder.TimeInForce == TimeInForce.GTC)
            {
                if (limitOrder.PostOnly)
                {
                    placeOrderRequest.TimeInForce = SimExchangeTimeInForce.PostOnly;
                }
                else
                {
                    placeOrderRequest.TimeInForce = SimExchangeTimeInForce.GoodTillCancel;
                }
            }

            placeOrderRequest.Price = limitOrder.Price;
            placeOrderRequest.Quantity = Math.Abs(swOrder.Quantity);
        }
        else
        {
            // Market orders get no price and no time in force. Anything that is not an
            // SWPlaceLimitOrder is sent as market.
            placeOrderRequest.OrderType = SimExchangeOrderType.Market;
            placeOrderRequest.Quantity = Math.Abs(swOrder.Quantity);
        }

        return placeOrderRequest;
    }
    
    /// <summary>
    /// Matching is case-insensitive. Unknown strings map to Unknown with a one-time warning.
    /// </summary>
    protected async Task<OrderType> GetOrderType(string orderType)
    {
        string temp = orderType.ToLower();

        switch (temp)
        {
            case "market":
                return OrderType.Market;
            case "limit":
                return OrderType.Limit;
            default:
                await Logger.LogWarningMessageOnce("Could not determine OrderType for an order on " + Key.ExchangeName.ToString() + " from the string " + orderType, null);
                return OrderType.Unknown;
        }
    }

    /// <summary>
    /// Case-insensitive mapping of the engine's status names. Unrecognised names become Unknown
    /// after a one-time warning.
    /// </summary>
    protected async Task<OrderState> GetOrderState(string orderState)
    {
        string temp = orderState.ToLower();
        switch (temp)
        {
            case "open":
                return OrderState.Open;
            case "rejected":
                return OrderState.Rejected;
            case "partfilled":
                return OrderState.PartFilled;
            case "filled":
                return OrderState.Filled;
            // A cancelled order maps to Cancelled. An untriggered order counts as Untriggered and a
            // triggered one as Open.
            case "cancelled":
                return OrderState.Cancelled;
            case "untriggered":
                return OrderState.Untriggered;
            case "triggered":
                return OrderState.Open;
            default:
                await Logger.LogWarningMessageOnce("Could not determine OrderState for an order on " + Key.ExchangeName.ToString() + " from the string " + orderState, null);
                return OrderState.Unknown;
        }
    }

    /// <summary>
    /// Unlike the other two lookups this match is case-sensitive and expects the exact engine enum
    /// names that OnOrder produces with ToString. "PostOnly" is not matched here.
    /// </summary>
    protected async Task<TimeInForce> GetTimeInForce(string timeInForce)
    {
        string temp = timeInForce;

        switch (temp)
        {
            case "GoodTillCancel":
                return TimeInForce.GTC;
            case "ImmediateOrCancel":
                return TimeInForce.IOC;
            case "FillOrKill":
                return TimeInForce.FOK;
            default:
                await Logger.LogWarningMessageOnce("Could not determine TimeInForce for an order on " + Key.ExchangeName.ToString() + " from the string " + timeInForce, null);
                return TimeInForce.Unknown;
        }
    }
    
    /// <summary>
    /// Only Swap is supported, matching the kind used in every balance, order and position key in
    /// this class.
    /// </summary>
    public override List<ExchangeInstrumentKind> SupportedExchangeInstrumentKinds()
    {
        return new ()
        {
            ExchangeInstrumentKind.Swap
        };
    }
}
