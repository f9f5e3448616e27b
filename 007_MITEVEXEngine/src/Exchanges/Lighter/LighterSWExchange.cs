/*
 * Keeps one Lighter trading account in step with the engine through two paths: live streams and a
 * periodic check. Live streams deliver balances, positions, user stats, orders and trades to the
 * On* handlers. A one-shot timer, started at the end of Init_Internal and re-armed after every
 * tick, fetches account assets, positions, open orders and recent trades over requests. Both paths
 * write into the same inherited _positions, _orders and _fills collections and publish changes
 * through the base class notify methods. Cross-margin leverage depends on account collateral from
 * user stats, so the last collateral is cached in fields and reused when prices arrive.
 */
using Microsoft.IdentityModel.Tokens;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.BitMEX;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using System.Linq.Expressions;

namespace MITEVEX.Engine.Exchanges.Lighter
{
    public partial class LighterSWExchange : SWExchangeBase
    {
        #region Constants

        private const int _maxBatchTxsPerMessage = 15;
        /// <summary>
        /// Delay in milliseconds before each check tick, as a one-shot dueTime. It is also the
        /// overlap window when fetching trades, so 15000 means ticks roughly every 15 s with trade
        /// queries reaching 15 s behind the last good run.
        /// </summary>
        private const int _reconTickSize = 15000;
        private const int _waitForAccountTxAttemps = 20;
        private const int _waitForAccountTxWaitTimeMs = 100;

        #endregion Constants

        #region Properties

        /// <summary>
        /// Cast of the inherited PrivateExchange. An InvalidCastException is raised if the base
        /// holds any other exchange type.
        /// </summary>
        private LighterPrivateExchange _lighterPrivateExchange => ((LighterPrivateExchange)PrivateExchange);

        /// <summary>
        /// Same pattern for Bob. It gives access to the Lighter defaults for leverage, margin mode
        /// and maintenance margin fraction.
        /// </summary>
        private LighterBob _lighterBob => (LighterBob)Bob;
        
        // Lighter returns the balances and margins of a position with different messages, so it is useful to save the last account collateral and apply it to Cross margin positions
        private decimal? _lastAccountCollateral = null;

        /// <summary>
        /// Written alongside _lastAccountCollateral from the same cross stats message.
        /// </summary>
        private decimal? _lastAccountAvailableCollateral = null;

        /// <summary>
        /// Set at startup from the account info and overwritten by every user stats message, so the
        /// last message received wins.
        /// </summary>
        private LighterAccountTradingMode _accountTradingMode = LighterAccountTradingMode.None;

        #endregion Properties

        #region Constructors

        public LighterSWExchange(PrivateExchangeBase privateExchangeBase, ServicePackages.ExchangeServicePackage exchangeServicePackage, SubWay subWay, ClassificationHelper classificationHelper, SWFunnel sWFunnel) : base(privateExchangeBase, exchangeServicePackage, subWay, classificationHelper, sWFunnel)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Order matters here. Base initialisation runs first, then the account lookup, then the
        /// timer. If the account is missing the exception stops Init_Internal before the check
        /// timer exists.
        /// </summary>
        protected override async Task Init_Internal()
        {
            await Logger.LogWarningMessageOnce("Sandwich algos require GTC orders to function but Lighter only natively supports IOC and GTD orders. GTD orders with a 28 day expiry will be placed instead of GTC orders. Please note that in all cases Sandwich treats Lighter native GTD orders as GTC orders.");

            // The warning only fires when OrderCreationSource has more than 28 values. Its message
            // says that is more than the client order index can hold in full.
            if (Enum.GetValues(typeof(WebService.Models.OrderCreationSource)).Length > 28)
            {
                await Logger.LogWarningMessageOnce($"OrderCreationSource is too large to be fully stored in client order index on exchange {PrivateExchange.ExchangeName}. Please contact support about this issue.");
            }

            await base.Init_Internal();

            var lighterAccountsInfo = await _lighterPrivateExchange.GetLighterAccountsInfo();
            var lighterAccount = LighterPrivateExchange.GetLighterAccount(lighterAccountsInfo, _lighterPrivateExchange.AccountIndex) ?? throw new Exception($"LighterAccount not found");
            _accountTradingMode = GetAccountTradingMode(lighterAccount.AccountTradingMode);

            // Creating a Timer with only a callback leaves it disabled. The Change call arms it
            // once, with no period, so each tick runs only after the previous one has re-armed it.
            _bpoReconTimer = new Timer(_bpoReconTimer_Tick);
            _bpoReconTimer?.Change(_reconTickSize, Timeout.Infinite);
        }

        /// <summary>
        /// The method is async void, so nothing awaits it and any exception that escaped would be
        /// rethrown on the thread pool and end the process. For that reason every failure is caught
        /// here, including a failure of the logger itself.
        /// </summary>
        private async void _bpoReconTimer_Tick(object state)
        {
            try
            {
                // When the exchange was offline at the last check, the tick does nothing. The
                // finally block still re-arms the timer, so checking resumes later.
                if (!_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck)
                {
                    return;
                }

                var (lighterAccountsInfo, reqTime) = await _lighterPrivateExchange.GetLighterAccountsInfoWithReqTime();
                var resTime = SWDateTime.UTCNow;
                var lighterAccount = LighterPrivateExchange.GetLighterAccount(lighterAccountsInfo, _lighterPrivateExchange.AccountIndex) ?? throw new Exception($"LighterAccount not found");
                // The snapshot is stamped at the midpoint between request and response. For
                // example, a request at 10:00:00.000 with a response at 10:00:00.200 gives
                // 10:00:00.100 in milliseconds.
                var accountsInfoTimeStamp = TimeUtils.MillisecondsFromDateTimeUTC(reqTime + TimeSpan.FromTicks((resTime - reqTime).Ticks / 2));

                // These updates pass true, while the streaming handlers pass false for the same
                // parameter. This keeps check data distinguishable from live deltas.
                await UpdateBalancesBasedOnLiquidationNotificationOrAccountAssetsList(lighterAccount.Assets, accountsInfoTimeStamp, true);
                await UpdatePositions(lighterAccount.Positions, accountsInfoTimeStamp, true);

                var orders = await _lighterPrivateExchange.GetOpenOrders();
                await UpdateOrders(orders, true);

                // The first run looks back 30 s. Later runs start 15 s before the last successful
                // completion, so the windows overlap. For example, a last success at 12:00:30
                // makes timeFrom 12:00:15. Trades already in _fills are ignored by OnTrades, so
                // the overlap adds no duplicate fills.
                var timeFrom = (_lastSuccessfulReconTimerCompletionTimeSWUTC == default(DateTime) ? SWDateTime.UTCNow.AddMilliseconds(-30_000) : _lastSuccessfulReconTimerCompletionTimeSWUTC.AddMilliseconds(-_reconTickSize));
                var trades = await _lighterPrivateExchange.GetTrades(timeFrom);
                await OnTrades(trades);

                await RemoveCompletedUnfilledOrdersIfNecessary();

                // This is only reached when every step succeeded. A failed tick keeps the older
                // time, so the next window reaches back further.
                _lastSuccessfulReconTimerCompletionTimeSWUTC = SWDateTime.UTCNow;
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error(ex, $"_bpoReconTimer_Tick");
                }
                catch
                {
                }
            }
            finally
            {
                // Re-arming in finally means a throw or the offline return still schedules the
                // next tick.
                _bpoReconTimer?.Change(_reconTickSize, Timeout.Infinite);
            }
        }

        public override List<WebService.Models.ExchangeInstrumentKind> SupportedExchangeInstrumentKinds()
        {
            // Only futures are offered on this exchange.
            return [WebService.Models.ExchangeInstrumentKind.Future];
        }

        /// <summary>
        /// Builds a numeric client order id from the creation source and writes its string form to
        /// both the order and the feedback. It then records which source and source guid created
        /// that id. TryAdd leaves an existing entry untouched if the id is already present.
        /// </summary>
        protected override async Task AssignClientIdToOrder(SWPlaceOrder order, WebService.Models.ExchangeInstrumentKind exchangeInstrumentKind, SWPlaceOrderFeedback sWPlaceOrderFeedback)
        {
            long newClientOrderId = CreateClientOrderId(order.OrderCreationSource);
            order.ClientOrderId = newClientOrderId.ToString();
            sWPlaceOrderFeedback.ClientOrderId = order.ClientOrderId;

            if (!order.ClientOrderId.IsNullOrEmpty())
            {
                _orderCreationSource.TryAdd(order.ClientOrderId, (order.OrderCreationSource, order.SourceGuid));
            }
            else
            {
                await Logger.LogWarningMessageOnce($"Failed to create client order ID for a {exchangeInstrumentKind} order on exchange {PrivateExchange.ExchangeName}.");
            }
        }

        /// <summary>
        /// Only perpetual instruments get non-default settings. They get hedge position mode and
        /// margin mode adjustable per account instrument. One default leverage from _lighterBob
        /// fills both the cross and isolated leverage. Other instrument kinds return the object
        /// exactly as constructed.
        /// </summary>
        internal protected override Models.Private.AccountInstrument SetupDefaultAccountInstrumentsValues(ISWInstrument swi)
        {
            var defaultAccountInstrument = new Models.Private.AccountInstrument(PrivateExchange.Requestor.Key.UniqueId);
            if (swi.InstrumentKind == MITEVEX.Models.EngineModels.InstrumentKind.Perp)
            {
                defaultAccountInstrument.PositionMode = PositionMode.Hedge;

                defaultAccountInstrument.MarginModeAdjustmentLevel = AdjustmentLevel.AccountInstrument;

                if (_lighterBob.TryGetDefaultLeverage(swi.SymbolSW, out var defaultLeverage))
                {
                    defaultAccountInstrument.CrossMarginLeverage = defaultLeverage;
                    defaultAccountInstrument.CrossMarginLeverageAdjustmentLevel = AdjustmentLevel.AccountInstrument;

                    defaultAccountInstrument.IsolatedMarginLeverage = defaultLeverage;
                    defaultAccountInstrument.IsolatedMarginLeverageAdjustmentLevel = AdjustmentLevel.AccountInstrument;                    
                }

                if (_lighterBob.TryGetDefaultMarginMode(swi.SymbolSW, out var defaultMarginMode))
                {
                    defaultAccountInstrument.MarginMode = GetMarginMode(defaultMarginMode.Value);
                }
            }

            return defaultAccountInstrument;
        }

        /// <summary>
        /// The base subscription runs first. The Lighter asset stream is then opened at most once,
        /// because the BalancesLoaded check and its update both happen while the semaphore is held.
        /// Later callers see the flag set and only get the base registration.
        /// </summary>
        public override async Task SubscribeToBalanceDeltas(SWSubscribeType subscribeType, Func<SWBalanceNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToBalanceDeltas(subscribeType, callBack, includeSnapshot);
            try
            {
                await _balancesSubscriptionSemaphore.WaitAsync();
                if (!_swExchangeInfo.BalancesLoaded)
                {
                    await _lighterPrivateExchange.SubscribeToAccountAllAssets(SWSubscribeType.Subscribe, OnBalances);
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
        /// Positions need two streams. Position updates carry quantities and prices, while user
        /// stats carry the cross-margin collateral that OnUserStats applies to cross positions.
        /// </summary>
        public override async Task SubscribeToPositionsDeltas(SWSubscribeType subscribeType, Func<SWPositionNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToPositionsDeltas(subscribeType, callBack, includeSnapshot);

            // Need to place the below in the semaphore locked statement in case the _positionsSubscriptionSemaphore becomes released before PositionsLoaded is set to true

            try
            {
                await _positionsSubscriptionSemaphore.WaitAsync();
                if (!_swExchangeInfo.PositionsLoaded)
                {
                    await _lighterPrivateExchange.SubscribeToAccountAllPositions(SWSubscribeType.Subscribe, OnPositions);
                    await _lighterPrivateExchange.SubscribeToUserStats(SWSubscribeType.Subscribe, OnUserStats);

                    _swExchangeInfo.PositionsLoaded = true;
                    await NotifySWExchangeInfoChanged();
                }
            }
            finally
            {
                _positionsSubscriptionSemaphore.Release();
            }
        }

        /// <summary>
        /// Same once-only pattern as balances, guarded by OrdersLoaded and its own semaphore.
        /// </summary>
        public override async Task SubscribeToOrderDeltas(SWSubscribeType subscribeType, Func<SWOrderNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToOrderDeltas(subscribeType, callBack, includeSnapshot);
            try
            {
                await _ordersSubscriptionSemaphore.WaitAsync();
                if (!_swExchangeInfo.OrdersLoaded)
                {
                    await _lighterPrivateExchange.SubscribeToAccountAllOrders(SWSubscribeType.Subscribe, OnOrders);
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
        /// Same once-only pattern for trades. Streamed trades go through OnTrades, the same handler
        /// the check timer uses.
        /// </summary>
        public override async Task SubscribeToFillDeltas(SWSubscribeType subscribeType, Func<SWFillNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToFillDeltas(subscribeType, callBack, includeSnapshot);
            try
            {
                await _fillSubscriptionSemaphore.WaitAsync();
                if (!_swExchangeInfo.FillsLoaded)
                {
                    await _lighterPrivateExchange.SubscribeToAccountAllTrades(SWSubscribeType.Subscribe, OnTrades);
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
        /// Each asset message is applied in order with its own timestamp rather than a local clock.
        /// </summary>
        private async Task OnBalances(List<LighterAccountAssets> balancesUpdates)
        {
            foreach (var balancesUpdate in balancesUpdates)
            {
                await UpdateBalancesBasedOnLiquidationNotificationOrAccountAssetsList(balancesUpdate.Assets.Values.ToList(), balancesUpdate.TimeStamp, false);
            }
        }

        /// <summary>
        /// Caches the latest cross collateral and recomputes every cross position's margin and
        /// leverage from it. Positions are notified once at the end, and only if at least one cross
        /// position existed.
        /// </summary>
        private async Task OnUserStats(List<LighterUserStats> lighterUserStats)
        {
            bool changed = false;
            foreach (var userStat in lighterUserStats)
            {
                _accountTradingMode = GetAccountTradingMode(userStat.AccountTradingMode);

                // When collateral is null the rest of that stats entry is skipped. The previously
                // cached collateral stays in place, but the trading mode above has already been
                // updated.
                if (userStat.CrossStats.Collateral == null)
                {
                    await Logger.LogWarningMessageOnce($"LighterUserStats Collateral was null. Margin for cross margin positions will not be updated");
                    continue;
                }

                _lastAccountCollateral = userStat.CrossStats.Collateral;
                _lastAccountAvailableCollateral = userStat.CrossStats.AvailableBalance;

                // Cache _positions because calling await CurrencyConverter.ConvertCurrency creates a race condition where _positions can change while await ConvertCurrency is being called
                var crossModePositions = _positions.Values.ToList().Where(x => x.MarginMode == MarginMode.Cross).ToList();
                foreach (var crossModePosition in crossModePositions)
                {
                    changed = true;
                    crossModePosition.MarginTotalSettlementCurrency = userStat.CrossStats.Collateral;

                    // The quantity is signed, so a short gives a negative value. The absolute
                    // value below makes leverage positive either way.
                    var positionValueQuote = crossModePosition.QuantityExchange * crossModePosition.MarkPriceQuoteCurrency;
                    var positionValueSettlement = (await CurrencyConverter.ConvertCurrency(crossModePosition.QuoteCurrency, crossModePosition.SettlementCurrency, positionValueQuote, Key.ExchangeName, Key.Site, 0)).ReturnedValue;

                    if (userStat.CrossStats.Collateral != null && crossModePosition.UnrealisedPnLSettlementCurrency != null)
                    {
                        // Leverage is position value divided by collateral plus this position's
                        // unrealised PnL. For example, 2 × 30000 = 60000 with 10000 collateral and
                        // 2000 PnL gives 60000 / 12000 = 5. A zero sum skips the update. A null
                        // converted value makes the quotient null and clears Leverage.
                        var accountAbsoluteMargin = userStat.CrossStats.Collateral.Value + crossModePosition.UnrealisedPnLSettlementCurrency.Value;

                        if (accountAbsoluteMargin != 0)
                        {
                            var leverage = positionValueSettlement / accountAbsoluteMargin;
                            crossModePosition.Leverage = leverage >= 0 ? leverage : -leverage;
                        }
                    }
                }
            }

            if (changed)
            {
                await NotifyPositionsChanged();
            }
        }

        private async Task OnPositions(List<LighterPosition> positionUpdates)
        {
            // Position streams carry no usable time here, so the local receive time is used as the
            // timestamp.
            await UpdatePositions(positionUpdates, TimeUtils.MillisecondsFromDateTimeUTC(SWDateTime.UTCNow));
        }

        /// <summary>
        /// The update is skipped when the new value equals either the cross or the isolated
        /// leverage. Otherwise both are set to it and a single notification is queued.
        /// </summary>
        private async Task TryUpdateLeverage(UniqueExchangeSymbol ues, decimal? leverage)
        {
            if (GetAccountInstrumentFromUniqueExchangeSymbolInternal(ues, out var accountInstrument))
            {
                if (accountInstrument.CrossMarginLeverage != leverage &&
                    accountInstrument.IsolatedMarginLeverage != leverage)
                {
                    accountInstrument.CrossMarginLeverage = leverage;
                    accountInstrument.IsolatedMarginLeverage = leverage;

                    AccountInstrumentsNotification accountInstrumentsNotification = new AccountInstrumentsNotification();
                    accountInstrumentsNotification.AddedOrUpdated.Add(accountInstrument.GetDTO());
                    await _accountInstrumentsNotificationBuffer.Enqueue(accountInstrumentsNotification);
                }
            }
        }

        /// <summary>
        /// The notification is queued only when the margin mode actually changes. Unknown symbols
        /// are ignored.
        /// </summary>
        private async Task TryUpdateMarginMode(UniqueExchangeSymbol ues, MarginMode marginMode)
        {
            if (GetAccountInstrumentFromUniqueExchangeSymbolInternal(ues, out var accountInstrument))
            {
                if (accountInstrument.MarginMode != marginMode)
                {
                    accountInstrument.MarginMode = marginMode;

                    AccountInstrumentsNotification accountInstrumentsNotification = new AccountInstrumentsNotification();
                    accountInstrumentsNotification.AddedOrUpdated.Add(accountInstrument.GetDTO());
                    await _accountInstrumentsNotificationBuffer.Enqueue(accountInstrumentsNotification);
                }
            }
        }

        private async Task OnOrders(List<LighterUserOrder> orderUpdates)
        {
            await UpdateOrders(orderUpdates);
        }

        /// <summary>
        /// Reprices every position on the symbol. It recomputes maintenance margin, unrealised and
        /// total PnL and leverage, then notifies once if any position matched.
        /// </summary>
        private async Task OnSWPrice(SWPriceDTO swPrice)
        {
            if (!Bob.TryGetSWInstrumentInternal(swPrice.SymbolSW, out var swInstrument))
            {
                return;
            }

            bool changed = false;

            // Cache _positions because calling await CurrencyConverter.ConvertCurrency creates a race condition where _positions can change while await ConvertCurrency is being called
            var foundPositions = _positions.Values.ToList().Where(x => x.SymbolSW.Equals(swInstrument.SymbolSW)).ToList();
            foreach (var position in foundPositions)
            {
                changed = true;

                position.MarkPriceQuoteCurrency = swPrice.MarkPrice;
                position.LastPriceQuoteCurrency = swPrice.LastPrice;

                var positionValueQuote = position.QuantityExchange * position.MarkPriceQuoteCurrency;
                var positionValueSettlement = (await CurrencyConverter.ConvertCurrency(position.QuoteCurrency, position.SettlementCurrency, positionValueQuote, position.ExchangeName, position.ExchangeSite, 0)).ReturnedValue;

                if (positionValueSettlement != null && _lighterBob.TryGetMaintenanceMarginFraction(position.SymbolSW, out var maintenanceMarginFraction))
                {
                    // Maintenance margin is the absolute position value times the instrument
                    // fraction. For example, 60000 × 0.005 = 300.
                    position.MarginMaintenanceSettlementCurrency = Math.Abs(positionValueSettlement.Value) * maintenanceMarginFraction;
                }

                // Unrealised PnL is the current value minus the converted entry value. A null
                // result from either conversion leaves it null.
                position.UnrealisedPnLSettlementCurrency = positionValueSettlement - (await CurrencyConverter.ConvertCurrency(position.QuoteCurrency, position.SettlementCurrency, position.EntryQuantityQuoteCurrency, position.ExchangeName, position.ExchangeSite, 0)).ReturnedValue;

                position.TotalPnLSettlementCurrency = position.UnrealisedPnLSettlementCurrency + position.RealisedPnLSettlementCurrency;

                if (position.MarginMode == MarginMode.Isolated)
                {
                    // Isolated leverage uses the position's own margin plus total PnL, realised
                    // included. A null sum is not equal to zero, so it passes the check and
                    // produces a null leverage.
                    var positionAbsoluteMargin = position.MarginTotalSettlementCurrency + position.TotalPnLSettlementCurrency;

                    if (positionAbsoluteMargin != 0)
                    {
                        var leverage = positionValueSettlement / positionAbsoluteMargin;
                        position.Leverage = leverage >= 0 ? leverage : -leverage;
                    }
                }
                else
                {
                    // Cross positions without their own margin fall back to the cached account
                    // collateral. A null sum is treated as zero and skipped, so leverage keeps its
                    // old value.
                    var positionMargin = position.MarginTotalSettlementCurrency != null ? position.MarginTotalSettlementCurrency : _lastAccountCollateral;
                    var positionAbsoluteMargin = positionMargin + position.UnrealisedPnLSettlementCurrency;

                    if (positionAbsoluteMargin.GetValueOrDefault() != 0)
                    {
                        var leverage = positionValueSettlement / positionAbsoluteMargin.GetValueOrDefault();
                        position.Leverage = leverage >= 0 ? leverage : -leverage;
                    }
                }
            }

            if (changed)
            {
                await NotifyPositionsChanged();
            }
        }

        /// <summary>
        /// Copies the instrument's open interest onto its positions. Notification happens only when
        /// a value differs, and a null open interest is ignored entirely.
        /// </summary>
        private async Task OnSWTradeMetadata(SWTradeMetadatumDTO swTradeMetadatum)
        {
            if (swTradeMetadatum.OpenInterestInDefaultCurrency == null)
            {
                return;
            }

            if (!Bob.TryGetSWInstrumentInternal(swTradeMetadatum.SymbolSW, out var swInstrument))
            {
                return;
            }

            var changed = false;

            // Cache _positions because calling await CurrencyConverter.ConvertCurrency creates a race condition where _positions can change while await ConvertCurrency is being called
            var foundPositions = _positions.Values.ToList().Where(x => x.SymbolSW.Equals(swInstrument.SymbolSW)).ToList();
            foreach (var position in foundPositions)
            {
                if (position.InstrumentOpenInterest != swTradeMetadatum.OpenInterestInDefaultCurrency.Value)
                {
                    changed = true;
                    position.InstrumentOpenInterest = swTradeMetadatum.OpenInterestInDefaultCurrency.Value;
                }
            }

            if (changed)
            {
                await NotifyPositionsChanged();
            }
        }

        /// <summary>
        /// Turns exchange trades into fills for this account's orders. The same trade may arrive
        /// from both the stream and the check timer, and the _fills lookup keeps only the first.
        /// </summary>
        private async Task OnTrades(List<LighterUserTrade> trades)
        {
            List<SWFill> swFills = [];

            foreach (var trade in trades)
            {
                if (trade.Price == null)
                {
                    await Logger.Warn($"Missing Price for trade with id {trade.TradeId} on Exchange {Key.ExchangeName}. This trade will not be shown.");
                    continue;
                }
                if (trade.Size == null)
                {
                    await Logger.Warn($"Missing Size for trade with id {trade.TradeId} on Exchange {Key.ExchangeName}. This trade will not be shown.");
                    continue;
                }
                bool isAsk;
                // The ask order id is tried first and the bid id second. Whichever matches decides
                // the side. Trades matching neither known order are dropped with a warning.
                if (!_orders.TryGetValue(trade.AskIdStr, out var order))
                {
                    if (!_orders.TryGetValue(trade.BidIdStr, out order))
                    {
                        await Logger.Warn($"Could not find an associated order for trade with id {trade.TradeId} on Exchange {Key.ExchangeName}. This trade will not be shown.");
                        continue;
                    }
                    else
                    {
                        isAsk = false;
                    }
                }
                else
                {
                    isAsk = true;
                }

                if (!_fills.TryGetValue(trade.TradeIdStr, out var fill))
                {
                    fill = GetNewSWFill(trade.TradeIdStr);
                    {
                        fill.SourceGuid = order.SourceGuid;
                        fill.ExchangeName = PrivateExchange.ExchangeName;
                        fill.ExchangeInstrumentKind = WebService.Models.ExchangeInstrumentKind.Future;
                        fill.OrderId = order.Id;
                        fill.ClientOrderId = order.ClientOrderId;
                        fill.SymbolExchange = order.SymbolExchange;
                        fill.SymbolSW = order.SymbolSW;
                        fill.QuantityExchangeUnit = order.QuantityExchangeUnit;
                        fill.ExecutionTimeUTC = TimeUtils.DateTimeFromMilliseconds(trade.Timestamp);
                        fill.Tag = trade;
                    }

                    fill.Price = trade.Price.Value;
                    fill.FilledQuantity = Math.Abs(trade.Size.Value);

                    // The maker flag describes the trade, not the account. For example, when the
                    // maker was the ask and this account's order is the bid, IsMaker is false.
                    fill.IsMaker = trade.IsMakerAsk ? isAsk : !isAsk;

                    if (isAsk)
                    {
                        // Sells are stored as negative quantities. For example, a size of 3 on the
                        // ask side becomes -3.
                        fill.FilledQuantity *= -1;
                    }

                    // TryAdd guards against the same id being added concurrently. Only fills that
                    // were actually added are notified.
                    if (_fills.TryAdd(trade.TradeIdStr, fill))
                    {
                        swFills.Add(fill);
                    }
                }
            }

            if (swFills.Count > 0)
            {
                await NotifyFills(swFills);
            }

            // Order change notification runs after every batch, even when no new fill was
            // produced.
            await NotifyOrdersChanged();
        }

        #endregion Methods
    }
}
