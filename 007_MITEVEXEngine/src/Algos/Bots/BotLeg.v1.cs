/*
 * Tracks one trading leg of a bot on a single exchange instrument: it subscribes to the
 * instrument's public order book and to the account's private balance, position, order and fill
 * streams, and keeps the leg's own orders and fills. On each relevant order or fill delta it
 * rebuilds the leg's feedback figures from scratch (quantities, average prices, realized PnL,
 * fees, profit) and pushes them and the changed orders or fills to the parent bot. Orders are
 * placed and cancelled through the exchange, and the client ids it hands out are recorded. A
 * one-shot timer, re-armed after each tick, refreshes unrealized PnL and profit when the feedback
 * has sat unchanged for more than five seconds. A single semaphore serialises these feedback
 * updates across the delta handlers, the balance handler and the timer.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Algos.Bots.Models.Legs;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Models;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Algo.Bots;
using MITEVEX.Models.DTO.Algo.Bots.Legs;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Bots;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Algos.Bots;

/// <summary>
/// Base class for a bot's legs; subclasses supply completion logic, the finished-buying/selling and
/// remaining-quantity updates, and optionally unrealized PnL and position handling.
/// </summary>
public abstract class BotLeg
{
    protected IClock _clock;
    protected readonly BotServicePackage _botServicePackage;
    protected System.Threading.Timer _dataCaptureAndFeedbackTimer;
    protected SWExchangeBase _swExchange;
    protected BotLegInfo _botLegInfo;
    protected BotLegFeedback _botLegFeedback;

    public abstract bool IsCompleted();
    protected abstract Task UpdateBotLegFeedBackIsFinishedBuyingAndQtyRemaining();
    protected abstract Task UpdateBotLegFeedBackIsFinishedSellingAndQtyRemaining();
    protected Bot _parentBot { get; private set; }
    protected OrderBookSnapshot _orderBookSnapshot { get; set; }

    internal AccountInstrument AccountInstrument { get; private set; }

    internal BotLegParameterDTO Params { get; private set; }
    private TimeSpan _oneSecond = new TimeSpan(0, 0, 1);
    protected int _dataCaptureAndFeedbackTimerInterval = 5000;
    protected int _privateUnsubscriptionMSDelay = 5000;
    /// <summary>
    /// Held for every write-and-notify of _botLegFeedback so order deltas, fill deltas, balance
    /// deltas and timer ticks never interleave their updates.
    /// </summary>
    protected SemaphoreSlim _botLegFeedbackSemaphore = new SemaphoreSlim(1,1);
    /// <summary>
    /// Maps client order id to exchange order id for each order that an order delta reported as
    /// deleted.
    /// </summary>
    protected ConcurrentDictionary<string, string> _removedCompletedUnfilledOrderIds = new ConcurrentDictionary<string, string>();
    /// <summary>
    /// This keeps orders removed from _orders so their fees still count in the leg's fee total.
    /// </summary>
    private ConcurrentDictionary<string, SWOrderDTO> _removedOrders = new ConcurrentDictionary<string, SWOrderDTO>();
    /// <summary>
    /// Client order id to exchange order id for every order placed through PlaceOrder whose
    /// feedback carried a client id.
    /// </summary>
    protected SWConcDictionary<string, string> _uniqueOrderIds { get; } = new SWConcDictionary<string, string>();
    /// <summary>
    /// Keyed by client order id; holds only orders whose SourceGuid equals this leg's guid.
    /// </summary>
    protected SWConcDictionary<string, SWOrderDTO> _orders { get; set; } = new SWConcDictionary<string, SWOrderDTO>();
    /// <summary>
    /// Keyed by fill id; rebuilt into the feedback totals on every fill or order change.
    /// </summary>
    protected SWConcDictionary<string, SWFillDTO> _fills { get; set; } = new SWConcDictionary<string, SWFillDTO>();

    #region construction and starting

    /// <summary>
    /// Params must be assigned before the exchange lookup, because that lookup builds its key from
    /// Params and throws if the exchange or instrument cannot be found, so construction fails
    /// rather than producing a leg without an instrument.
    /// </summary>
    protected BotLeg(IClock clock, BotServicePackage botsServicePackage, Bot parentBot, BotLegParameterDTO parameter)
    {
        _clock = clock;
        _botServicePackage = botsServicePackage;
        _parentBot = parentBot;
        Params = parameter;
        _botLegFeedback = new BotLegFeedback(_clock);
        _botLegFeedback.BotLegGuid = Params.BotLegGuid;

        RaiseExceptionIfSWExchangeOrAccountInstrumentIsNull(out var swexchangeVar, out var ai);
        _swExchange = swexchangeVar;
        AccountInstrument = ai;

        // The single-callback Timer constructor starts with infinite due time, so no tick runs
        // until StartDataCaptureAndFeedbackTimer arms it.
        _dataCaptureAndFeedbackTimer = new System.Threading.Timer(DataCaptureAndFeedbackTimer_Tick);
    }

    /// <summary>
    /// If this method completes and is successful then we know we have subscribed to a public and private websocket for this instrument
    /// </summary>
    public async Task StartMonitoringOnly()
    {
        // The four start-up tasks run concurrently and are awaited together; the feedback timer is
        // armed only after all of them have completed.
        await Task.WhenAll(new List<Task> { StartPublicSubscriptions(), StartPrivateSubscriptions(), InitializeBotLegFeedbackAndNotify(), InitializeBotLegInfoAndNotify() }).WithAggregatedExceptions();
        StartDataCaptureAndFeedbackTimer();
    }

    public Task StartRunning()
    {
        return Task.CompletedTask;
    }

    #endregion

    #region ending

    /// <summary>
    /// Public subscriptions are stopped first; stopping the private ones includes a fixed delay, so
    /// this call takes at least _privateUnsubscriptionMSDelay milliseconds when an exchange is set.
    /// </summary>
    public async Task Stop(BotStopReason stopReason)
    {
        await StopPublicSubscriptions();
        await StopPrivateSubscriptions();
    }

    #endregion

    /// <summary>
    /// Falls back to Guid.Empty when Params is null, while BotLegName below requires Params to be
    /// set.
    /// </summary>
    internal Guid BotLegGuid => Params?.BotLegGuid ?? Guid.Empty;
    internal string BotLegName => Params.LegName ?? "";

    public List<string> GetClientOrderIds()
    {
        return new List<string>(_uniqueOrderIds.Select(x => x.Key));
    }

    public List<string> GetExchangeOrderIds()
    {
        return new List<string>(_uniqueOrderIds.Select(x => x.Value));
    }

    public List<SWOrderDTO> GetOrders()
    {
        return _orders.ValuesList;
    }

    public List<SWOrderDTO> GetActiveOrders()
    {
        // Active orders are taken from the current values of _orders; deleted orders live only in
        // _removedOrders and are never returned here.
        return _orders.ValuesList.Where(o => o.IsActive).ToList() ?? new List<SWOrderDTO>();
    }

    public List<SWFillDTO> GetFills()
    {
        return _fills.ValuesList;
    }

    /// <summary>
    /// Null or empty ids return false; otherwise true only for client ids recorded by PlaceOrder.
    /// </summary>
    public bool ManagesClientOrderId(string clientOrderId)
    {
        if (string.IsNullOrEmpty(clientOrderId))
        {
            return false;
        }
        return _uniqueOrderIds.ContainsKey(clientOrderId);
    }

    #region websocket starting and stopping

    internal virtual async Task StartPublicSubscriptions()
    {
        RaiseExceptionIfSWExchangeOrAccountInstrumentIsNull(out var swexchangeVar, out var ai);
        // The subscription object carries the snapshot callback and the instrument; the same shape
        // is rebuilt when unsubscribing.
        SWOrderBookSubscription bookSubscription = new SWOrderBookSubscription(OnOrderbookSnapshot, AccountInstrument, OrderbookQuantityCurrencyType.BaseCurrency);
        await _swExchange.Bob.SubscribeToSWFullOrderBook(SWSubscribeType.Subscribe, Params.SymbolSW, bookSubscription);
    }

    internal virtual Task StopPublicSubscriptions()
    {
        RaiseExceptionIfSWExchangeOrAccountInstrumentIsNull(out var swexchange, out var ai);
        return StopPublicSubscriptionsButDontCheckForExceptions();
    }

    /// <summary>
    /// Skips the null/lookup check so it can be used on teardown paths; it only unsubscribes when
    /// an exchange is set.
    /// </summary>
    internal virtual async Task StopPublicSubscriptionsButDontCheckForExceptions()
    {
        SWOrderBookSubscription bookSubscription = new SWOrderBookSubscription(OnOrderbookSnapshot, AccountInstrument, OrderbookQuantityCurrencyType.BaseCurrency);
        if (_swExchange != null)
        {
            await _swExchange.Bob.SubscribeToSWFullOrderBook(SWSubscribeType.UnSubscribe, Params.SymbolSW, bookSubscription);
        }
    }

    /// <summary>
    /// Subscribes balances, positions, orders and fills in that order; unsubscribing later runs in
    /// the reverse order.
    /// </summary>
    internal async Task StartPrivateSubscriptions()
    {
        RaiseExceptionIfSWExchangeOrAccountInstrumentIsNull();

        _swExchange.GetBalances();

        await _swExchange.SubscribeToBalanceDeltas(SWSubscribeType.Subscribe, OnBalanceDeltas);
        await _swExchange.SubscribeToPositionsDeltas(SWSubscribeType.Subscribe, OnPositionsDeltas);
        await _swExchange.SubscribeToOrderDeltas(SWSubscribeType.Subscribe, OnOrderDeltas);
        await _swExchange.SubscribeToFillDeltas(SWSubscribeType.Subscribe, OnFillDeltas);
    }

    internal virtual Task StopPrivateSubscriptions()
    {
        RaiseExceptionIfSWExchangeOrAccountInstrumentIsNull();

        return StopPrivateSubscriptionsButDontCheckForExceptions();
    }

    internal virtual async Task StopPrivateSubscriptionsButDontCheckForExceptions()
    {
        // need a delay before unsubscribing, to give the exchange a chance to inform us of our last balances(fees) and positions(realized pnl etc.)
        if (_swExchange != null)
        {
            await Task.Delay(_privateUnsubscriptionMSDelay);
            // Fills are unsubscribed first and balances last, the reverse of the subscribe order.
            await _swExchange.SubscribeToFillDeltas(SWSubscribeType.UnSubscribe, OnFillDeltas);
            await _swExchange.SubscribeToOrderDeltas(SWSubscribeType.UnSubscribe, OnOrderDeltas);
            await _swExchange.SubscribeToPositionsDeltas(SWSubscribeType.UnSubscribe, OnPositionsDeltas);
            await _swExchange.SubscribeToBalanceDeltas(SWSubscribeType.UnSubscribe, OnBalanceDeltas);
        }
    }

    #endregion

    #region delta handling

    /// <summary>
    /// Keeps the latest snapshot for subclasses and forwards it to the parent bot tagged with this
    /// leg's guid.
    /// </summary>
    protected virtual async Task OnOrderbookSnapshot(OrderBookSnapshot snapshot)
    {
        _orderBookSnapshot = snapshot;
        await _parentBot.OnOrderbookSnapshot(_botLegInfo.BotLegGuid, _orderBookSnapshot);
    }

    /// <summary>
    /// The notification content is ignored; the available balance is re-read from the exchange and
    /// feedback is sent only when it changed. Exceptions go to the parent bot, and any failure
    /// while reporting them is swallowed so the subscription callback never throws.
    /// </summary>
    private async Task OnBalanceDeltas(SWBalanceNotification list)
    {
        try
        {

            await UpdateAvailableBalancesOnBotLegFeedbackAndNotifyIfChanged();
        }
        catch (Exception ex)
        {
            try
            {
                if (_parentBot != null)
                {
                    await _parentBot.HandleExceptionInMainCodePath(ex);
                }
            }
            catch (Exception ex1)
            {

            }
        }
    }

    protected virtual Task OnPositionsDeltas(SWPositionNotification notification)
    {
        return Task.CompletedTask;
    }

    protected virtual async Task OnOrderDeltas(SWOrderNotification notification)
    {
        try
        {
            List<SWOrderDTO> updatedOrders = new List<SWOrderDTO>();

            foreach (var ord in notification.AddedOrUpdated)
            {
                // Only orders carrying this leg's guid and a client id are kept, since the private
                // order stream covers the whole account.
                if (ord.SourceGuid == Params.BotLegGuid
                    && !string.IsNullOrEmpty(ord.ClientOrderId)
                    )
                {                   
                    _orders[ord.ClientOrderId] = ord;
                    // An order that reappears is taken back out of _removedOrders so its fees are
                    // not counted in both dictionaries by UpdateBotLegFeedbackFromOrders.
                    _removedOrders.TryRemove(ord.ClientOrderId, out _);
                    // A shallow copy is sent to the parent, so later replacement of the entry in
                    // _orders does not change the list being notified.
                    updatedOrders.Add(ord with { } );

                }
            }

            foreach (var ord in notification.Deleted)
            {
                if (ord.SourceGuid == Params.BotLegGuid
                    )
                {
                    // Only an order this leg still holds is moved; its last known state goes to
                    // _removedOrders so its fees keep counting in the leg total.
                    if (_orders.TryRemove(ord.ClientOrderId, out var removedOrd))
                    {
                        _removedCompletedUnfilledOrderIds.TryAdd(ord.ClientOrderId, ord.Id);
                        _removedOrders[ord.ClientOrderId] = removedOrd;
                    }                                 
                }
            }

            // True when any active order has filled less than its exchange quantity in absolute
            // terms; for example a sell of -5 filled -2 gives 2 < 5, so true. A null
            // FilledQuantity counts as 0.
            _botLegInfo.HasUnfilledOrders = _orders.Values.Where(o=>o.IsActive).Any(o => Math.Abs(o.FilledQuantity ?? 0) < Math.Abs(o.QuantityExchange));
            await NotifyBotLegInfoUpdated();
            // Deletions alone update the leg info but do not trigger a feedback recalculation or
            // an orders notification.
            if (updatedOrders.Count == 0)
            {
                return;
            }

            // we wont simply get the data from the orders, because if there is an order for 50 which gets filled for 10, then gets updated for 30, we will lose the 10 when adding the 30
            await _botLegFeedbackSemaphore.WaitAsync();
            // Fills are recalculated before orders because the fee basis points divide by the fill
            // totals, and profit is computed last from both.
            try
            {
                DateTime calculationStart = SWDateTime.UTCNow;
                await UpdateBotLegFeedbackFromFills();
                UpdateBotLegFeedbackFromOrders();
                UpdateProfitOnBotLegFeedback();
                TimeSpan timespan = SWDateTime.UTCNow - calculationStart;
                // Only a warning is logged when the full recalculation exceeds one second; the
                // result is still published.
                if (timespan > _oneSecond)
                {
                    await _parentBot.AddWarningLogEntryAndNotify("Updating BotLegFeedback is taking long. Come and calculate these numbers from deltas and not from all fills & orders. Will likely be a running total calculation.", true);
                }
                await NotifyBotLegFeedbackUpdated();
            }
            finally
            {
                _botLegFeedbackSemaphore.Release();
            }


            // Only the orders added or updated in this notification are sent, wrapped for this
            // single leg.
            BotOrdersDTO bod = new BotOrdersDTO()
            {
                BotGuid = _parentBot.GetBotGuid(),
                DateTimeUTC = SWDateTime.UTCNow

            };

            var blo = new BotLegOrdersDTO(Params.BotLegGuid, Params.LegName, updatedOrders);

            bod.BotLegOrders.Add(blo);

            await _parentBot.NotifyOrdersChanged(bod);
        }
        catch (Exception ex)
        {
            try
            {
                if (_parentBot != null)
                {
                    await _parentBot.HandleExceptionInMainCodePath(ex);
                }
            }
            catch (Exception ex1)
            {

            }

        }
    }

    /// <summary>
    /// Mirrors OnOrderDeltas for fills: it filters by this leg's guid and a client id, stores each
    /// fill by id, logs it as new or updated, then recalculates and publishes feedback and the
    /// changed fills.
    /// </summary>
    protected virtual async Task OnFillDeltas(SWFillNotification fn)
    {
        try
        {
            List<SWFillDTO> updatedFills = new List<SWFillDTO>();

            bool botFillsChanged = false;
            foreach (var fill in fn.AddedOrUpdated)
            {
                if (fill.SourceGuid == Params.BotLegGuid
                    && !String.IsNullOrEmpty(fill.ClientOrderId)
                    )
                {
                    if (!botFillsChanged)
                    {
                        botFillsChanged = true;
                    }

                    // TryAdd succeeds only for a fill id not seen before; a repeat id overwrites
                    // the stored fill so totals use its latest quantity.
                    if (_fills.TryAdd(fill.Id, fill))
                    {
                        // added
                        await _parentBot.AddLogEntryForNewFill(Params.LegName, fill);
                    }
                    else
                    {
                        // updated
                        _fills[fill.Id] = fill;
                        await _parentBot.AddLogEntryForUpdatedFill(Params.LegName, fill);
                    }
                    updatedFills.Add(fill with { });
                }
            }

            // Nothing is recalculated or sent when no fill in the notification belongs to this
            // leg.
            if (!botFillsChanged)
            {
                return;
            }

            // we wont simply get the data from the fills, because if there is a fill for 50 then it gets updated to be 30 again, we will lose 20 when adding the fill
            await _botLegFeedbackSemaphore.WaitAsync();
            try
            {
                DateTime calculationStart = SWDateTime.UTCNow;
                await UpdateBotLegFeedbackFromFills();
                UpdateBotLegFeedbackFromOrders();
                UpdateProfitOnBotLegFeedback();
                TimeSpan timespan = SWDateTime.UTCNow - calculationStart;
                if (timespan > _oneSecond)
                {
                    await _parentBot.AddWarningLogEntryAndNotify("Updating BotLegFeedback is taking long. Come and calculate these numbers from deltas and not from all fills & orders. Will likely be a running total calculation.", true);
                }
                await NotifyBotLegFeedbackUpdated();
            }
            finally
            {
                _botLegFeedbackSemaphore.Release();
            }


            BotFillsDTO bfd = new BotFillsDTO()
            {
                BotGuid = _parentBot.GetBotGuid(),
                DateTimeUTC = SWDateTime.UTCNow
            };

            var blfd = new BotLegFillsDTO(Params.BotLegGuid, Params.LegName, updatedFills);
            bfd.BotLegFills.Add(blfd);

            await _parentBot.NotifyFillsChanged(bfd);
        }
        catch (Exception ex)
        {
            try
            {
                if (_parentBot != null)
                {
                    await _parentBot.HandleExceptionInMainCodePath(ex);
                }
            }
            catch (Exception ex1)
            {

            }
        }
    }

    #endregion

    #region trading

    /// <summary>
    /// Stamps the order with this leg's guid and creation sources before sending it, so the
    /// resulting order and fill deltas pass this leg's SourceGuid filters.
    /// </summary>
    public async Task<SWPlaceOrderFeedback> PlaceOrder(SWPlaceOrder placeOrder)
    {
        AddOrderCreationSourceAndSourceGuid(placeOrder);
        var tradeFeedback = await _swExchange.PlaceOrder(placeOrder);
        if (!String.IsNullOrEmpty(tradeFeedback.ClientOrderId))
        {
            // An empty client id in the feedback means nothing is recorded, so
            // ManagesClientOrderId will not recognise that order.
            _uniqueOrderIds.TryAdd(tradeFeedback.ClientOrderId, tradeFeedback.ExchangeOrderId);
        }
        await _parentBot.OnTradeFeedback(_botLegInfo.BotLegGuid, tradeFeedback);
        return tradeFeedback;
    }

    internal async Task CancelAllOpenOrdersInternal()
    {
        await CancelOrders(GetActiveOrders());
    }

    /// <summary>
    /// Builds one cancel per order with its API key, exchange id and creation source, sends them in
    /// a single Funnel call and logs each returned feedback to the parent bot; an empty list makes
    /// no call.
    /// </summary>
    protected virtual async Task CancelOrders(List<SWOrderDTO> ordersToCancel)
    {
        List<SWCancelOrder> cos = new List<SWCancelOrder>();
        foreach (var order in ordersToCancel)
        {
            var cancel = new SWCancelOrder() { ApiKeyUniqueId = order.ApiKeyUniqueId, OrderId = order.Id };
            cancel.AddOrderCreationSource(order.OrderCreationSource);
            cos.Add(cancel);
        }
        List<SWTradeFeedback> tfs = new List<SWTradeFeedback>();
        if (cos.Count > 0)
        {
            tfs = await _botServicePackage.Funnel.CancelOrders(cos);
        }
        if (tfs.Count > 0)
        {
            foreach (var tf in tfs)
            {
                await _parentBot.AddLogEntryAndNotify(_botLegInfo.BotLegGuid, tf);
            }
        }
    }

    #endregion

    #region feedback
    /// <summary>
    /// Rebuilds fill-based feedback from every stored fill. Positive quantities are buys and
    /// negative ones sells, so sell totals stay negative. Example: buys +2 at 100 and +1 at 103
    /// give buys 3, quote 303, average 101.
    /// </summary>
    protected async Task UpdateBotLegFeedbackFromFills()
    {
        decimal buys = 0;
        decimal qBuys = 0;
        decimal quoteBuys = 0;
        decimal sells = 0;
        decimal qSells = 0;
        decimal quoteSells = 0;

        // make use of the fills value on the swfill.IsMaker:
        decimal? makerFillsAbs = 0;
        // Sum of absolute fill quantities, built by adding buys and subtracting the negative
        // sells.
        decimal totalFillsAbs = 0;

        // The maker percentage is only written when every fill reports IsMaker; one unknown value
        // leaves the previous figure in place.
        bool allFillsHaveMakerValue = true;

        foreach (SWFillDTO fill in _fills.Values)
        {
            if (fill.IsMaker == null)
            {
                allFillsHaveMakerValue = false;
            }

            // A zero-quantity fill goes to the buy side, where it adds nothing to the sums.
            if (fill.FilledQuantity >= 0)
            {
                buys += fill.FilledQuantity;
                quoteBuys += fill.FilledQuantity * fill.Price;
                qBuys += fill.FilledQuantityUserCurrency ?? 0;

                if (fill.IsMaker != null && fill.IsMaker.Value)
                {
                    makerFillsAbs = makerFillsAbs + fill.FilledQuantity;
                }

                totalFillsAbs += fill.FilledQuantity;

            }
            else
            {
                sells += fill.FilledQuantity;
                quoteSells += fill.FilledQuantity * fill.Price;
                qSells += fill.FilledQuantityUserCurrency ?? 0;

                if (fill.IsMaker != null && fill.IsMaker.Value)
                {
                    // Subtracting a negative sell quantity adds its absolute size, so maker volume
                    // is counted as a positive amount on both sides.
                    makerFillsAbs = makerFillsAbs - fill.FilledQuantity;
                }

                totalFillsAbs -= fill.FilledQuantity;
            }

        }


        _botLegFeedback.FilledQuantityBuysDefaultCurrency = buys;
        _botLegFeedback.FilledQuantitySellsDefaultCurrency = sells;
        _botLegFeedback.FilledQuantityBuysUserCurrency = qBuys;
        _botLegFeedback.FilledQuantitySellsUserCurrency = qSells;

        // No buys means an average of 0 instead of a division by zero; the sell side below does
        // the same.
        if (buys == 0)
        {
            _botLegFeedback.AverageBuyPriceQuote = 0;
        }
        else
        {
            _botLegFeedback.AverageBuyPriceQuote = quoteBuys / buys;
        }

        if (sells == 0)
        {
            _botLegFeedback.AverageSellPriceQuote = 0;
        }
        else
        {
            _botLegFeedback.AverageSellPriceQuote = quoteSells / sells;
        }

        // Subclass hooks run after the filled quantities are set, since they work from those
        // totals.
        await UpdateBotLegFeedBackIsFinishedBuyingAndQtyRemaining();
        await UpdateBotLegFeedBackIsFinishedSellingAndQtyRemaining();

        // Sells are negative, so the net is a plain sum: buys 3 plus sells -2 gives 1, which takes
        // the average buy price as the entry price; a negative net takes the average sell price.
        _botLegFeedback.NetPositionSizeDefaultCurrency = _botLegFeedback.FilledQuantityBuysDefaultCurrency + _botLegFeedback.FilledQuantitySellsDefaultCurrency;
        if (_botLegFeedback.NetPositionSizeDefaultCurrency >= 0)
        {
            _botLegFeedback.NetPositionAverageEntryPrice = _botLegFeedback.AverageBuyPriceQuote;
        }
        else
        {
            _botLegFeedback.NetPositionAverageEntryPrice = _botLegFeedback.AverageSellPriceQuote;
        }

        // Realized PnL is the spread of average sell over average buy times the matched quantity.
        // Example: averages 105 and 101, buys 3, sells -2, min(3, 2) = 2, so 4 * 2 = 8 in the
        // quote currency.
        _botLegFeedback.RPnLQuoteGrossOfFees = (_botLegFeedback.AverageSellPriceQuote - _botLegFeedback.AverageBuyPriceQuote) * Math.Min(_botLegFeedback.FilledQuantityBuysDefaultCurrency, Math.Abs(_botLegFeedback.FilledQuantitySellsDefaultCurrency));

        // quote to user currency
        CurrencyConversion cc = await _botServicePackage.TheCurrencyConverter.ConvertCurrency(AccountInstrument.QuoteCurrency, _botLegInfo.UserCurrencyAtCreation, _botLegFeedback.RPnLQuoteGrossOfFees, AccountInstrument.ExchangeName, AccountInstrument.ExchangeSite, 0);
        // The converter turns the quote-currency PnL into the user currency recorded when the leg
        // was created.
        _botLegFeedback.RPnLUserCurrencyGrossOfFees = cc.ReturnedValue;

        // maker percentage calculation
        if (makerFillsAbs != null && totalFillsAbs != 0 && allFillsHaveMakerValue)
        {
            // Example: 3 maker-bought units and 2 taker-sold units give makerFillsAbs 3 over
            // totalFillsAbs 5, so 0.6.
            _botLegFeedback.MakerPercentage = makerFillsAbs.Value / totalFillsAbs;
        }

        // Unrealized PnL is left to subclasses; the base hook does nothing.
        await UpdateBotLegFeedbackUPnL();
    }

    /// <summary>
    /// Fees are summed as absolute values across current and removed orders, so deleted orders
    /// still count. Example: 5 in fees over 10000 filled user-currency volume gives 5 / 10000 *
    /// 10000 = 5 basis points; with nothing filled the basis points keep their previous value.
    /// </summary>
    protected void UpdateBotLegFeedbackFromOrders()
    {
        _botLegFeedback.ExchangeFeesPaidInUserCurrency = _orders.Values.Sum(x => Math.Abs(x.FeesUserCurrency ?? 0)) + _removedOrders.Values.Sum(x => Math.Abs(x.FeesUserCurrency ?? 0));
        var totalFilled = Math.Abs(_botLegFeedback.FilledQuantityBuysUserCurrency) + Math.Abs(_botLegFeedback.FilledQuantitySellsUserCurrency);
        if (totalFilled != 0)
        {
            _botLegFeedback.ExchangeFeesPaidInBasisPoints = _botLegFeedback.ExchangeFeesPaidInUserCurrency / totalFilled * 10000;
        }
    }

    /// <summary>
    /// Profit is unrealized plus realized PnL minus the absolute fees, with any missing figure
    /// counted as 0.
    /// </summary>
    protected void UpdateProfitOnBotLegFeedback()
    {
        _botLegFeedback.ProfitUserCurrency = (_botLegFeedback.UPnLUserCurrencyGrossOfFees ?? 0) + (_botLegFeedback.RPnLUserCurrencyGrossOfFees ?? 0) - Math.Abs(_botLegFeedback.ExchangeFeesPaidInUserCurrency ?? 0);
    }

    protected virtual Task UpdateBotLegFeedbackUPnL()
    {
        return Task.CompletedTask;
    }

    private async Task InitializeBotLegInfoAndNotify()
    {
        await NotifyBotLegInfoUpdated();
    }

    /// <summary>
    /// Runs the same recalculation order as the delta handlers so the first feedback published
    /// already reflects any stored fills and orders; only the balance step takes the semaphore.
    /// </summary>
    private async Task InitializeBotLegFeedbackAndNotify()
    {
        await UpdateBotLegFeedbackFromFills();
        UpdateBotLegFeedbackFromOrders();
        UpdateProfitOnBotLegFeedback();
        await UpdateAvailableBalancesOnBotLegFeedbackAndNotifyIfChanged();
    }

    /// <summary>
    /// The balance is compared before taking the semaphore and assigned inside it, and feedback is
    /// pushed only when the value differs.
    /// </summary>
    private async Task UpdateAvailableBalancesOnBotLegFeedbackAndNotifyIfChanged()
    {
        AvailableBalanceDTO ab = await _swExchange.GetAvailableBalanceForTrading(AccountInstrument.SymbolSW);
        if (ab != _botLegFeedback.AvailableBalance)
        {
            await _botLegFeedbackSemaphore.WaitAsync();
            try
            {
                _botLegFeedback.AvailableBalance = ab;
                await NotifyBotLegFeedbackUpdated();
            }
            finally
            {
                _botLegFeedbackSemaphore.Release();
            }
        }
    }
    #endregion

    /// <summary>
    /// SourceGuid is what the delta handlers filter on; the bot's creation source and name are
    /// added so the order can be traced to this bot.
    /// </summary>
    private void AddOrderCreationSourceAndSourceGuid(SWPlaceOrder order)
    {
        order.SourceGuid = Params.BotLegGuid;
        order.AddOrderCreationSource(_parentBot.GetBotInfo().CreationSource);
        order.AddOrderCreationSource(_parentBot.GetBotInfo().BotName);
    }

    #region data processing

    /// <summary>
    /// Arms a single tick after the interval with no period; each tick re-arms itself, so ticks
    /// never overlap.
    /// </summary>
    internal void StartDataCaptureAndFeedbackTimer()
    {
        _dataCaptureAndFeedbackTimer?.Change(_dataCaptureAndFeedbackTimerInterval, Timeout.Infinite);
    }

    internal void StopDataCaptureAndFeedbackTimer()
    {
        _dataCaptureAndFeedbackTimer?.Change(Timeout.Infinite, Timeout.Infinite);
    }

    private async void DataCaptureAndFeedbackTimer_Tick(object state)
    {
        try
        {
            // Runs only when nothing is pending publication and the last update is more than five
            // seconds old, so legs with frequent deltas skip the extra refresh.
            if (!_botLegFeedback.IsDirty && ((SWDateTime.UTCNow - _botLegFeedback.UpdatedDateTimeUTC) > TimeSpan.FromSeconds(5)))
            {
                await _botLegFeedbackSemaphore.WaitAsync();
                try
                {
                    await UpdateBotLegFeedbackUPnL();
                    UpdateProfitOnBotLegFeedback();
                    await NotifyBotLegFeedbackUpdated();
                }
                finally
                {
                    _botLegFeedbackSemaphore.Release();
                }
            }

        }
        catch (Exception ex)
        {
            try
            {
                await _parentBot.AddWarningLogEntryAndNotify("Caught an exception in DataCaptureAndFeedback timer of botleg " + this.BotLegName + ". ex.ToString(): " + ex.ToString(), false);
            }
            catch (Exception ex1)
            {
            }
        }
        finally
        {
            // Re-armed in finally so a failing tick still schedules the next one.
            _dataCaptureAndFeedbackTimer?.Change(_dataCaptureAndFeedbackTimerInterval, Timeout.Infinite);
        }
    }

    #endregion

    #region helpers

    /// <summary>
    /// Builds an API key from Params to find the exchange, then looks up the instrument by its
    /// symbol; if either lookup fails it throws.
    /// </summary>
    private void RaiseExceptionIfSWExchangeOrAccountInstrumentIsNull(out SWExchangeBase swExchange, out AccountInstrument accountInstrument)
    {
        ApiKeyDTO ak = new ApiKeyDTO();
        ak.ExchangeName = Params.ExchangeName;
        ak.Site = Params.ExchangeSite;
        ak.UniqueId = Params.ApiKeyUniqueId;

        if (!_botServicePackage.SubWay.TryGetSWExchangeInternal(ak, out swExchange) || !swExchange.TryGetAccountInstrumentInternal(Params.SymbolSW, out accountInstrument))
        {
            throw new Exception("Unable to get Instrument from Exchange for BotLeg with symbol " + Params.SymbolSW);
        }
    }

    internal void RaiseExceptionIfSWExchangeOrAccountInstrumentIsNull()
    {
        RaiseExceptionIfSWExchangeOrAccountInstrumentIsNull(out var swexchange, out var ai);

    }

    #endregion

    /// <summary>
    /// Looks up the net position for the instrument's margin mode and, if one exists, sends a
    /// reduce-only market order for the opposite quantity.
    /// </summary>
    internal async Task ClosePositionAtMarket()
    {
        string posKey = _swExchange.GetPositionKey(AccountInstrument, PositionSide.Net, AccountInstrument.MarginMode);
        if (!_swExchange.TryGetPosition(posKey, out var pos))
        {
            // pos no longer active
            return;
        }

        var po = new SWPlaceMarketOrder();
        po.SourceGuid = _parentBot.GetBotGuid();
        po.SymbolSW = AccountInstrument.SymbolSW;
        // Negating the exchange quantity closes the position: a long of 0.5 becomes an order for
        // -0.5.
        po.Quantity = -1 * pos.QuantityExchange;
        po.OrderSide = ExchangeUtils.GetOrderSide(po.BuySell, false);
        po.MarginMode = AccountInstrument.MarginMode;
        po.ReduceOnly = true;
        po.AddOrderCreationSource(_parentBot.GetBotName());
        // PlaceOrder overwrites SourceGuid with this leg's guid, so the closing order's deltas are
        // tracked by this leg.
        await PlaceOrder(po);
    }

    /// <summary>
    /// The DTO is taken and the dirty flag cleared before awaiting the parent, so a repeated call
    /// without new changes sends nothing.
    /// </summary>
    protected async Task NotifyBotLegInfoUpdated()
    {
        if (!_botLegInfo.IsDirty)
        {
            return;
        }

        var dto = _botLegInfo.GetDTO();
        _botLegInfo.IsDirty = false;

        await _parentBot.BotLegInfoUpdated(dto);
    }

    protected async Task NotifyBotLegFeedbackUpdated()
    {
        if (!_botLegFeedback.IsDirty)
        {
            return;
        }
        // The update timestamp is set before the DTO is taken, so the DTO carries it and the
        // timer's five-second check measures from this publish.
        _botLegFeedback.UpdateFeedbackDateTimeUTC();
        var dto = _botLegFeedback.GetDTO();
        _botLegFeedback.IsDirty = false;
        await _parentBot.BotLegFeedbackUpdated(dto);
    }
}
