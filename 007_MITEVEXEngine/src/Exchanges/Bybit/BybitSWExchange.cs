/*
 * Bybit-specific part of an exchange class that keeps balances, orders, fills and positions in
 * sync with the exchange. It uses two sources: one-shot timers that poll the exchange over REST,
 * and websocket handlers whose payloads are routed by account type or category into the shared
 * update methods. Each Subscribe…Deltas call loads its data once under its own semaphore: a REST
 * snapshot where there is one, then the socket subscription. Position initialization arms both
 * timers, and after that each tick re-arms its own timer in `finally`. Account-instrument defaults
 * depend on the unified-account flags in `BybitAccountConfig` and on the private exchange's
 * isolated-margin flag.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;
using System.Collections.Concurrent;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;

namespace MITEVEX.Engine.Exchanges.Bybit
{
    public partial class BybitSWExchange : SWExchangeBase
    {
        /// <summary>
        /// Built in the constructor as a last-item buffer that hands work to
        /// ProcessPositionMarginAdjustments on a 1000 ms interval.
        /// </summary>
        private SWBuffer<EmptyBufferType> _bufferMarginAdjustments;
        /// <summary>
        /// Its unified-account flags decide the adjustment levels below; it also supplies the
        /// contract wallet kind and the category-to-kind mapping used by the socket handlers.
        /// </summary>
        private BybitAccountConfig _accountConfig;

        /// <summary>
        /// Casts the base PrivateExchange on every access, so it throws InvalidCastException if the
        /// instance is not a BybitPrivateExchange.
        /// </summary>
        private BybitPrivateExchange _bybitPrivateExchange
        {
            get
            {
                return (BybitPrivateExchange)PrivateExchange;
            }
        }

        /// <summary>
        /// One-shot timer. Every Change call passes period -1, so it fires once per arming.
        /// </summary>
        private System.Threading.Timer _positionsTimer { get; set; }

        protected List<string> PositionIndices { get; set; } = new List<string>() { "0", "1", "2" };

        public BybitSWExchange(PrivateExchangeBase privateExchangeBase,
            ServicePackages.ExchangeServicePackage exchangeServicePackage, 
            SubWay subWay, ClassificationHelper classificationHelper, SWFunnel sWFunnel)
            : base(privateExchangeBase,exchangeServicePackage, subWay, classificationHelper, sWFunnel)
        {
            // This works in the constructor body because the base constructor has already set
            // PrivateExchange, which the cast reads.
            _accountConfig = new BybitAccountConfig(_bybitPrivateExchange);

            // The buffer name holds the first six characters of Key.UniqueId, so a UniqueId
            // shorter than six characters makes Substring throw ArgumentOutOfRangeException here.
            _bufferMarginAdjustments =
                _exchangeServicePackage.BufferManager.CreateLastItemBuffer<EmptyBufferType>(
                    ProcessPositionMarginAdjustments, (int)TimeSpan.FromSeconds(1).TotalMilliseconds,
                    "Margin Adjustment|Bybit|" + Key.UniqueId.Substring(0, 6) + "...");
        }

        /// <summary>
        /// Runs in order: common init, permissions, then timer creation, then the main-account flag
        /// is copied into the info object.
        /// </summary>
        protected override async Task Init_Internal()
        {
            await base.Init_Internal_Common();

            await SetPermissions();

            // Creates the timers without starting them; they stay idle until
            // SubscribeToAllPositionsForInitialization arms them.
            SetupTimers();

            _swExchangeInfo.IsMainAccount = _bybitPrivateExchange.IsMainAccount;
        }

        public override List<ExchangeInstrumentKind> SupportedExchangeInstrumentKinds()
        {
            return new List<ExchangeInstrumentKind>()
            {
                ExchangeInstrumentKind.Spot,
                ExchangeInstrumentKind.LinearDerivative,
                ExchangeInstrumentKind.InverseDerivative,
            };
        }

        private void SetupTimers()
        {
            // The single-argument Timer constructor uses an infinite due time and period, so no
            // tick happens until Change is called.
            _bpoReconTimer = new System.Threading.Timer(BPOReconTimer_Tick);
            _positionsTimer = new System.Threading.Timer(PositionsTimer_Tick);
        }

        /// <summary>
        /// This is async void, so any exception that escaped would not reach a caller; the outer
        /// catch and the swallowed logging failure stop that from happening.
        /// </summary>
        private async void BPOReconTimer_Tick(object state)
        {
            try
            {
                // Returning here still runs the `finally` block, so while offline the timer keeps
                // re-arming every 15 seconds without querying.
                if (!_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck)
                {
                    return;
                }

                // Only data kinds that have at least one subscriber are queried. If no set has
                // subscribers, the tick still notifies and cleans up.
                var queryTasks = new List<Task>();

                if (!_balanceDeltaSubscribers.IsEmpty)
                {
                    queryTasks.Add(GetSpotWalletBalancesAndUpdate());
                    queryTasks.Add(GetFundingWalletBalancesAndUpdate());
                    queryTasks.Add(GetUnifiedWalletBalancesAndUpdate());
                    queryTasks.Add(GetContractWalletBalancesAndUpdate());
                }

                if (!_orderDeltaSubscribers.IsEmpty)
                {
                    queryTasks.Add(GetSpotOrdersAndUpdate());
                    queryTasks.Add(GetLinearOrdersAndUpdate());
                    queryTasks.Add(GetInverseOrdersAndUpdate());
                }

                if (!_fillDeltaSubscribers.IsEmpty)
                {
                    queryTasks.Add(GetSpotFillsSinceLastReconAndUpdate());
                    queryTasks.Add(GetLinearFillsSinceLastReconAndUpdate());
                    queryTasks.Add(GetInverseFillsSinceLastReconAndUpdate());
                }

                // Query failures are caught here, so change notifications and the cleanup of
                // completed orders still run with whatever updated successfully.
                try
                {
                    if (queryTasks.Count > 0)
                    {
                        await Task.WhenAll(queryTasks).WithAggregatedExceptions();
                    }
                }
                catch (Exception e)
                {
                    await Logger.Error(e );
                }

                await NotifyBalancesChanged();
                await NotifyOrdersChanged();

                await RemoveCompletedUnfilledOrdersIfNecessary();

                // Set only when the tick gets this far. An offline early return or an exception in
                // the notify steps leaves the previous timestamp.
                _lastSuccessfulReconTimerCompletionTimeSWUTC = Time.SWDateTime.UTCNow;
            }
            catch (Exception e)
            {
                // Logging failures are swallowed so the `finally` re-arm is always reached.
                try
                {
                    await Logger.Error(e);
                }
                catch (Exception)
                {
                    
                }
            }
            finally
            {
                // Due time 15000 ms with period -1 schedules the next tick 15 seconds after this
                // one ends, so ticks never overlap even if the queries are slow.
                _bpoReconTimer?.Change((int)TimeSpan.FromSeconds(15).TotalMilliseconds, -1);
            }
        }

        private async void PositionsTimer_Tick(object state)
        {
            try
            {
                // As in the recon tick, the `finally` still re-arms the timer on this return.
                if (!_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck)
                {
                    return;
                }

                // Position queries are added only with subscribers, but the account-info query
                // below runs on every online tick, so the list is never empty here.
                var queryTasks = new List<Task>();

                if (!_positionDeltasSubscribers.IsEmpty)
                {
                    queryTasks.Add(GetLinearDerivativePositionsAndUpdate());
                    queryTasks.Add(GetInverseDerivativePositionsAndUpdate());
                }

                //This is needed to determine IsUnified when initializing account config the first time..
                queryTasks.Add(_bybitPrivateExchange.QueryAccountInfoAndUpdate());

                try
                {
                    if (queryTasks.Count > 0)
                    {
                        await Task.WhenAll(queryTasks).WithAggregatedExceptions();
                    }
                }
                catch (Exception e)
                {
                    // Logged and swallowed so NotifyPositionsChanged still runs after a partial
                    // failure.
                    await Logger.Error(e);
                }

                await NotifyPositionsChanged();
            }
            catch (Exception e)
            {
                try
                {
                    await Logger.Error(e);
                }
                catch (Exception)
                {

                }
            }
            finally
            {
                // Re-armed 3 seconds after this tick completes.
                _positionsTimer?.Change((int)TimeSpan.FromSeconds(3).TotalMilliseconds, -1);
            }
        }

        /// <summary>
        /// Spot and any other kind get the instrument with only its constructor values. Inverse and
        /// linear derivatives get hedge-mode, margin-mode and leverage adjustment levels that
        /// depend on the unified-account flags.
        /// </summary>
        protected internal override Models.Private.AccountInstrument SetupDefaultAccountInstrumentsValues(ISWInstrument swi)
        {
            Models.Private.AccountInstrument ai = new Models.Private.AccountInstrument(PrivateExchange.Requestor.Key.UniqueId);

            if (swi.ExchangeInstrumentKind is ExchangeInstrumentKind.InverseDerivative)
            {
                // With IsUnifiedAccount2 set, hedge mode is not adjustable for inverse instruments
                // and margin mode moves to sub-account level.
                ai.CanAdjustHedgeMode = !_accountConfig.IsUnifiedAccount2;
                ai.MarginModeAdjustmentLevel = _accountConfig.IsUnifiedAccount2 ? AdjustmentLevel.SubAccount : AdjustmentLevel.AccountInstrument;
                ai.CrossMarginLeverageAdjustmentLevel = AdjustmentLevel.AccountInstrument;
                ai.IsolatedMarginLeverageAdjustmentLevel = AdjustmentLevel.AccountInstrument;
            }
            else if (swi.ExchangeInstrumentKind is ExchangeInstrumentKind.LinearDerivative)
            {
                ai.CanAdjustHedgeMode = true;
                // For example, a unified account in isolated mode gets margin mode at SubAccount
                // level and isolated leverage at AccountInstrument level; in cross mode both are
                // at SubAccount level.
                if (_accountConfig.IsUnifiedAccount1 || _accountConfig.IsUnifiedAccount2)
                {
                    ai.MarginModeAdjustmentLevel = AdjustmentLevel.SubAccount;                    ai.IsolatedMarginLeverageAdjustmentLevel = _bybitPrivateExchange.IsIsolatedMarginMode ? AdjustmentLevel.AccountInstrument : AdjustmentLevel.SubAccount;
                }
                else
                {
                    ai.MarginModeAdjustmentLevel = AdjustmentLevel.AccountInstrument;
                    ai.IsolatedMarginLeverageAdjustmentLevel = AdjustmentLevel.AccountInstrument;
                }
                // Cross-margin leverage stays per instrument for linear derivatives in every
                // account type.
                ai.CrossMarginLeverageAdjustmentLevel = AdjustmentLevel.AccountInstrument;
            }

            return ai;
        }

        /// <summary>
        /// Re-applies the isolated-leverage level for linear instruments on unified accounts so it
        /// follows the current IsIsolatedMarginMode. It reports true only when the value actually
        /// changed; for example, SubAccount with isolated mode now on becomes AccountInstrument and
        /// returns true.
        /// </summary>
        protected internal override Task<bool> PerformAdditionalChangesToAccountInstrument(Models.Private.AccountInstrument ai)
        {
            bool modified = false;

            if (_accountConfig.IsUnifiedAccount1 || _accountConfig.IsUnifiedAccount2)
            {
                if (ai.ExchangeInstrumentKind is ExchangeInstrumentKind.LinearDerivative)
                {
                    AdjustmentLevel marginModeAdjustmentLevel = _bybitPrivateExchange.IsIsolatedMarginMode ? AdjustmentLevel.AccountInstrument : AdjustmentLevel.SubAccount;
                    if (ai.IsolatedMarginLeverageAdjustmentLevel != marginModeAdjustmentLevel)
                    {
                        ai.IsolatedMarginLeverageAdjustmentLevel = marginModeAdjustmentLevel;
                        modified = true;
                    }
                }
            }
            return Task.FromResult(modified);
        }

        protected internal bool UpdateHedgeMode(IAccountInstrument accountInstrument, PositionSide positionSide)
        {
            bool modified = false;

            // Spot and Margin instruments have no position mode, so they are skipped and the
            // method returns false.
            if (!(accountInstrument.ExchangeInstrumentKind is ExchangeInstrumentKind.Spot or ExchangeInstrumentKind.Margin))
            {
                // A Long or Short side means hedge mode; Net or any other side means one-way.
                bool isHedgeMode = positionSide is PositionSide.Long or PositionSide.Short;
                // PositionMode is written only when the current HedgeMode differs from the derived
                // value, so the return value says whether anything changed.
                if (!accountInstrument.HedgeMode.Equals(isHedgeMode))
                {
                    modified = true;
                    accountInstrument.PositionMode = isHedgeMode ? PositionMode.Hedge : PositionMode.Oneway;
                }
            }

            return modified;
        }

        /// <summary>
        /// Fire-and-forget: the caller returns at once while Task.Run fetches the single position
        /// and feeds it through the same update path the socket handler uses.
        /// </summary>
        protected internal override void UpdateHedgeModeMarginAndLeverageForAccountInstrument(ISWInstrument accountInstrument)
        {
            Task.Run(async () => {

                try
                {
                    // Category strings "inverse" and "linear" select the endpoint. Spot has no
                    // position to query, and other kinds log a warning once.
                    switch (accountInstrument.ExchangeInstrumentKind)
                    {
                        case ExchangeInstrumentKind.InverseDerivative:
                            var inversePosition = await _bybitPrivateExchange.GetPositionInfoBySymbol("inverse", accountInstrument.SymbolExchange);
                            await UpdateInversePositions(new List<Bybit_Position>() { inversePosition }, false);
                            break;
                        case ExchangeInstrumentKind.Spot:
                            //No action
                            break;
                        case ExchangeInstrumentKind.LinearDerivative:
                            var linearPosition = await _bybitPrivateExchange.GetPositionInfoBySymbol("linear", accountInstrument.SymbolExchange);
                            await UpdateLinearPositions(new List<Bybit_Position>() { linearPosition }, false);
                            break;
                        default:
                            await Logger.LogWarningMessageOnce($"Encountered unexpected exchange instrument kind in BybitSWExchange {accountInstrument.ExchangeInstrumentKind}. Unable to update hedge mode.");
                            break;
                    }
                }
                catch (Exception e)
                {
                    // Errors are logged and swallowed because nothing awaits this task to observe
                    // them.
                    try
                    {
                        await Logger.Error(e);
                    }
                    catch (Exception)
                    {
                    }
                }
            });
        }

        public override async Task SubscribeToBalanceDeltas(SWSubscribeType subscribeType, Func<SWBalanceNotification, Task> callBack, bool includeSnapshot = false)
        {
            // The base registration is always called with includeSnapshot false, whatever the
            // caller passed.
            await base.SubscribeToBalanceDeltas(subscribeType, callBack, false);

            try
            {

                await _balancesSubscriptionSemaphore.WaitAsync();

                // BalancesLoaded is checked inside the semaphore, so concurrent first subscribers
                // load the balances only once.
                if (!_swExchangeInfo.BalancesLoaded)
                {
                    await SubscribeToAllBalancesForInitialization(SWSubscribeType.Subscribe);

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
        /// On Subscribe, four REST wallet snapshots and the socket subscription run in parallel; on
        /// any other type, only the socket subscription call is made with that type.
        /// </summary>
        private async Task SubscribeToAllBalancesForInitialization(SWSubscribeType subscribeType)
        {
            var queryTasks = new List<Task>();

            if (subscribeType == SWSubscribeType.Subscribe)
            {
                queryTasks.Add(GetSpotWalletBalancesAndUpdate());
                queryTasks.Add(GetFundingWalletBalancesAndUpdate());
                queryTasks.Add(GetUnifiedWalletBalancesAndUpdate());
                queryTasks.Add(GetContractWalletBalancesAndUpdate());
            }

            queryTasks.Add(_bybitPrivateExchange.SubscribeToBalances(subscribeType, OnBalances));

            await Task.WhenAll(queryTasks).WithAggregatedExceptions();
        }

        public override async Task SubscribeToPositionsDeltas(SWSubscribeType subscribeType, Func<SWPositionNotification, Task> callBack, bool includeSnapshot = false)
        {
            // As with balances, the snapshot flag from the caller is not passed on.
            await base.SubscribeToPositionsDeltas(subscribeType, callBack, false);

            try
            {

                await _positionsSubscriptionSemaphore.WaitAsync();

                // The one-time load runs under the positions semaphore, so later subscribers skip
                // it once PositionsLoaded is true.
                if (!_swExchangeInfo.PositionsLoaded)
                {
                    await SubscribeToAllPositionsForInitialization(SWSubscribeType.Subscribe);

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
        /// Linear then inverse positions are loaded one after the other before the timers start, so
        /// polling begins only after the initial hedge modes are known.
        /// </summary>
        private async Task SubscribeToAllPositionsForInitialization(SWSubscribeType subscribeType)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                await Logger.Info("Querying Bybit position hedge modes takes some time unfortunately. Sandwich is calling the exchange endpoints as fast as rate limits allow. The account will only be considered loaded once this is complete.");

                await GetLinearDerivativePositionsForInitialHedgeModesAndUpdate();
                await GetInverseDerivativePositionsForInitialHedgeModesAndUpdate();

                // The first recon tick comes 1 second after position initialization and the first
                // positions tick 3 seconds after; each then re-arms itself.
                _bpoReconTimer?.Change((int)TimeSpan.FromSeconds(1).TotalMilliseconds, -1);
                _positionsTimer?.Change((int)TimeSpan.FromSeconds(3).TotalMilliseconds, -1);
            }

            //GetPositionDeltas might use _positionHedgeModes so we run this after querying all Derivatives and Inverse positions
            await _bybitPrivateExchange.SubscribeToPositions(subscribeType, OnPositions);
        }

        public override async Task SubscribeToOrderDeltas(SWSubscribeType subscribeType, Func<SWOrderNotification, Task> callBack, bool includeSnapshot = false)
        {
            // Registers the callback with includeSnapshot forced to false before the one-time
            // load.
            await base.SubscribeToOrderDeltas(subscribeType, callBack, false);

            try
            {

                await _ordersSubscriptionSemaphore.WaitAsync();

                // OrdersLoaded is checked under the orders semaphore, so the REST snapshot and
                // socket subscription happen once.
                if (!_swExchangeInfo.OrdersLoaded)
                {
                    await SubscribeToAllOrdersForInitialization(SWSubscribeType.Subscribe);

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
        /// On Subscribe, the spot, linear and inverse order snapshots run in parallel with the
        /// socket subscription.
        /// </summary>
        private async Task SubscribeToAllOrdersForInitialization(SWSubscribeType subscribeType)
        {
            var queryTasks = new List<Task>();

            if (subscribeType == SWSubscribeType.Subscribe)
            {
                queryTasks.Add(GetSpotOrdersAndUpdate());
                queryTasks.Add(GetLinearOrdersAndUpdate());
                queryTasks.Add(GetInverseOrdersAndUpdate());
            }

            queryTasks.Add(_bybitPrivateExchange.SubscribeToOrders(subscribeType, OnOrders));

            await Task.WhenAll(queryTasks).WithAggregatedExceptions();
        }
         
        /// <summary>
        /// Unlike the other kinds, the one-time load for fills has no REST snapshot here; it only
        /// subscribes to the executions socket.
        /// </summary>
        public override async Task SubscribeToFillDeltas(SWSubscribeType subscribeType, Func<SWFillNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToFillDeltas(subscribeType, callBack, false);

            try
            {

                await _fillSubscriptionSemaphore.WaitAsync();

                if (!_swExchangeInfo.FillsLoaded)
                {
                    await _bybitPrivateExchange.SubscribeToExecutions(SWSubscribeType.Subscribe, OnExecutions);

                    _swExchangeInfo.FillsLoaded = true;
                    await NotifySWExchangeInfoChanged();
                }
            }
            finally
            {
                _fillSubscriptionSemaphore.Release();
            }
        }

        #region Sockets


        /// <summary>
        /// Routes each wallet by lower-cased AccountType. "contract" goes to the wallet kind chosen
        /// by the account config, and any other value, including null, logs a warning once and is
        /// skipped.
        /// </summary>
        private async Task OnBalances(List<Bybit_WalletBalance> walletBalances)
        {
            foreach (var walletBalance in walletBalances)
            {
                switch (walletBalance.AccountType?.ToLower())
                {
                    case "unified":
                        await UpdateBalances(ExchangeInstrumentKind.Unified, walletBalance, false);
                        break;
                    case "contract":
                        await UpdateBalances(_accountConfig.ContractWalletKind, walletBalance, false);
                        break;
                    case "spot":
                        await UpdateBalances(ExchangeInstrumentKind.Spot, walletBalance, false);
                        break;
                    default:
                        await Logger.LogWarningMessageOnce($"Unhandled AccountType: {walletBalance.AccountType} inside BybitSWExchange when parsing balances. Please log a feature request.");
                        break;
                }
            }
        }


        /// <summary>
        /// Splits the batch by lower-cased category. Positions that are neither linear nor inverse
        /// are dropped without a warning.
        /// </summary>
        private async Task OnPositions(List<Bybit_Position> positions)
        {
           
            var linearPositions = positions
                .Where(p => p.Category.ToLower().Equals("linear"))
                .ToList();
            if (linearPositions.Any())
            {

                await UpdateLinearPositions(linearPositions, false);
            }

            var inversePositions = positions
                .Where(p => p.Category.ToLower().Equals("inverse"))
                .ToList();
            if (inversePositions.Any())
            {
                await UpdateInversePositions(inversePositions, false);
            }
        }


        /// <summary>
        /// Splits orders into spot, linear and inverse batches, in that order. Other categories are
        /// ignored.
        /// </summary>
        private async Task OnOrders(List<Bybit_Order> orders)
        {
            var spotOrders = orders
                .Where(p => p.Category.ToLower().Equals("spot"))
                .ToList();

            if (spotOrders.Any())
            {

                await UpdateSpotOrders(spotOrders, false);
            }

            var linearOrders = orders
               .Where(p => p.Category.ToLower().Equals("linear"))
               .ToList();
            if (linearOrders.Any())
            {
                await UpdateLinearOrders(linearOrders, false);
            }

            var inverseOrders = orders
               .Where(p => p.Category.ToLower().Equals("inverse"))
               .ToList();
            if (inverseOrders.Any())
            {
                await UpdateInverseOrders(inverseOrders, false);
            }
        }


        /// <summary>
        /// For each execution: map its category to a kind, find the instrument, find or create the
        /// order, then create the fill once per ExecId. All new fills go out in one notification.
        /// </summary>
        private async Task OnExecutions(List<Bybit_Execution> executions)
        {
            var SWFills = new List<SWFill>();

            foreach (var execution in executions)
            {
                // Unmapped categories and unknown instruments skip the execution with a warning
                // logged once.
                if (!_accountConfig.BybitCategoryToEikMapping.TryGetValue(execution.Category.ToLower(), out var exi))
                {
                    await Logger.LogWarningMessageOnce($"Unable to derive ExchangeInstrumentKind from category {execution.Category} on Bybit. This fill will not be shown.", execution);
                    continue;
                }

                UniqueExchangeSymbol ues = new UniqueExchangeSymbol(execution.Symbol, exi);

                if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
                {
                    await Logger.LogWarningMessageOnce($"Unable to retrieve SWInstrument from UniqueExchangeSymbol {ues} on Bybit. This fill will not be shown.", execution);
                    continue;
                }

                if (!_orders.TryGetValue(execution.OrderId, out SWOrder order))
                {
                    //Bybit fill websocket is not guaranteed to emit before the order websocket - People running spot trading often unable to get ID. Need to make sure we can attach order and fill.
                    order = GetNewSWOrder(execution.OrderId);

                    if (!string.IsNullOrEmpty(execution.OrderLinkId))
                    {
                        order.ClientOrderId = execution.OrderLinkId;
                    }

                    if (swInstrument.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot)
                    {
                        order.PositionSide = PositionSide.Net;
                    }

                    // The placeholder order takes its symbols, currencies and expiry from the
                    // instrument. The fee currency defaults to the quote currency and the trigger
                    // reference to last price.
                    order.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                    order.InstrumentHashCode = swInstrument.HashCode;
                    order.SymbolExchange = execution.Symbol;
                    order.SymbolSW = swInstrument.SymbolSW;
                    order.BaseCurrency = swInstrument.BaseCurrency;
                    order.QuoteCurrency = swInstrument.QuoteCurrency;
                    order.ExchangeFeeCurrency = order.QuoteCurrency;
                    order.InstrumentKind = swInstrument.InstrumentKind;
                    order.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                    order.TriggerReferencePrice = TriggerReferencePrice.LastPrice;
                    order.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
                    order.TimeReceivedAsReportedByExchange = execution.ExecTime.DateTimeFromMilliseconds();
                    order.ExchangeOrPOCOCreationTimeUTC = Time.SWDateTime.UTCNow;
                    order.SettlementCurrency = swInstrument.SettlementCurrency;
                    order.ExpiryDateTime = swInstrument.ExpiryDateTime;

                    AssignSourceGuidAndCreationSourceIfClientOrderIdExists(order);

                    // The order is stored in _orders so later lookups can find it.
                    _orders.TryAdd(order.Id, order);
                }

                // Executions whose ExecId is already stored are skipped, so REST and socket copies
                // of the same execution give only one fill and one notification.
                if (!_fills.TryGetValue(execution.ExecId, out SWFill fill))
                {
                    //Guard if this is an REST fetch from order creation.
                    fill = GetNewSWFill(execution.ExecId);
                    // The fill inherits SourceGuid from the order, found or newly created above.
                    fill.SourceGuid = order.SourceGuid;
                    fill.ExchangeName = PrivateExchange.ExchangeName;
                    fill.ExchangeInstrumentKind = exi;
                    fill.OrderId = execution.OrderId;
                    fill.ClientOrderId = execution.OrderLinkId;
                    fill.SymbolExchange = execution.Symbol;
                    fill.SymbolSW = swInstrument.SymbolSW;
                    fill.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
                    fill.ExecutionTimeUTC = execution.ExecTime.DateTimeFromMilliseconds();
                    fill.IsMaker = execution.IsMaker;
                    fill.Tag = execution;

                    if (execution.ExecPrice.HasValue)
                    {
                        fill.Price = execution.ExecPrice.Value;
                    }

                    if (execution.ExecQty.HasValue)
                    {
                        // The quantity is signed by side: ExecQty 0.5 on a "sell" becomes -0.5,
                        // while a buy stays 0.5.
                        fill.FilledQuantity = Math.Abs((decimal)execution.ExecQty);
                    }

                    if (execution.Side.ToLower() == "sell")
                    {
                        fill.FilledQuantity *= -1;
                    }

                    // TryAdd decides which copy is kept if another path inserted the same ExecId
                    // meanwhile; only the inserted fill is notified.
                    if (_fills.TryAdd(execution.ExecId, fill))
                    {
                        SWFills.Add(fill);
                    }
                }
            }

            if (SWFills.Count > 0)
            {
                await NotifyFills(SWFills);
            }
        }



        #endregion

        protected override async Task AssignClientIdToOrder(SWPlaceOrder order, ExchangeInstrumentKind exchangeInstrumentKind, MITEVEX.Models.EngineModels.TradingFeedback.SWPlaceOrderFeedback sWPlaceOrderFeedback)
        {
            // The result is copied into the feedback so the caller sees the same client order ID
            // that goes on the order.
            order.ClientOrderId = await GetBaseClientOrderId(false, 36, false, order.OrderCreationSource);
            sWPlaceOrderFeedback.ClientOrderId = order.ClientOrderId;

            // A non-empty ID records the order's creation source and SourceGuid under that ID; an
            // empty one only logs a warning once.
            if (!Microsoft.IdentityModel.Tokens.CollectionUtilities.IsNullOrEmpty(order.ClientOrderId))
            {
                _orderCreationSource.TryAdd(order.ClientOrderId, new(order.OrderCreationSource, order.SourceGuid));
            }
            else
            {
                await Logger.LogWarningMessageOnce($"Failed to create client order ID for a {exchangeInstrumentKind} order on exchange {PrivateExchange.ExchangeName}.");
            }
        }
    }
}
