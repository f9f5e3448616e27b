/*
 * Maps one Deribit account onto the shared SW exchange model. It turns Deribit account summaries,
 * positions, orders and trades into the base class's _balances, _positions, _orders and _fills
 * dictionaries, then raises the base notifications. Data arrives on two paths: websocket handlers
 * call the Update methods with reconciliation off, and a one-shot recon timer polls the same data
 * over REST with reconciliation on. An incoming item older than the stored item's last update is
 * skipped, and on the REST path that also turns reconciliation off for the rest of the batch. Live
 * price updates change positions in place and raise a dirty flag, which a one-second timer turns
 * into position notifications. Trading methods turn SW place, amend and cancel requests into
 * Deribit requests, and the account-setup methods pair main and sub-account instances to offer and
 * run transfers.
 */
using ConcurrentCollections;
using Microsoft.IdentityModel.Tokens;
using NuGet.Versioning;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.WebService.Models;
using System.Threading;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.GeneralFeedback;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.DTO.Private;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.Deribit
{
    /// <summary>
    /// Every position key built here uses net side, cross margin and the Future exchange instrument
    /// kind, whatever the instrument's own kind. OnSWPrice and OnSWTradeMetadata rebuild the same
    /// key, which is how they find the position a price belongs to.
    /// </summary>
    public class DeribitSWExchange : SWExchangeBase
    {
        /// <summary>
        /// One-shot timer for the position push. Each tick re-arms it for one second after the tick
        /// finishes, so two ticks never run at once. Dispose disposes it and sets it to null.
        /// </summary>
        private Timer _fastChangingDataPushingTimer;
        /// <summary>
        /// Set by OnSWPrice when a live price changes a position. FastChangingDataPushingTimer_Tick
        /// clears it after notifying, so any number of price updates within a second lead to at
        /// most one NotifyPositionsChanged call per tick.
        /// </summary>
        private Boolean _positionsDirtyFlag;
        /// <summary>
        /// _mainAccountName and _subAccountName are assigned only by
        /// LoadDeribitSubAccountTransfers. On a main-account instance both stay null, so
        /// AccountTransfer cannot resolve "Main Account" as a destination there.
        /// </summary>
        private string _mainAccountName;
        private string _subAccountName;

        /// <summary>
        /// Casts the base PrivateExchange, so it throws InvalidCastException if this instance was
        /// built with another kind of private exchange. The market data provider below goes through
        /// the same cast.
        /// </summary>
        public DeribitPrivateExchange DeribitPrivateExchange { get { return (DeribitPrivateExchange)PrivateExchange; } }
        public DeribitMarketDataProvider DeribitMarketDataProvider { get { return DeribitPrivateExchange.DeribitMarketDataProvider; } }

        public DeribitSWExchange(PrivateExchangeBase privateExchangeBase, MITEVEX.Engine.ServicePackages.ExchangeServicePackage exchangeServicePackage, SubWay subWay, ClassificationHelper classificationHelper, SWFunnel sWFunnel) :
            base(privateExchangeBase, exchangeServicePackage, subWay, classificationHelper, sWFunnel)
        {

        }

        /// <summary>
        /// Order of steps: the common base setup runs first, then the BPO-done handler is attached,
        /// then both timers are created and the main-account check runs last. If CheckIfMainAccount
        /// throws, the timers are already scheduled and keep running.
        /// </summary>
        protected override async Task Init_Internal()
        {
            await Init_Internal_Common();

            // We need to see when BPOs have completed in order to know when data has been loaded on load.
            DeribitPrivateExchange.SWBPODone += DeribitPrivateExchange_SWBPODone;

            // finally setup recon timer and data pushing timers
            SetupSlowChangingTimer();
            // The fast push timer fires at once and the recon timer first fires 5000 ms later.
            // Both have period -1, so neither repeats by itself; each re-arms itself in its
            // finally block.
            SetupBPOAndFastDataTimers();

            // Now determine if sub account
            await CheckIfMainAccount();
        }

        /// <summary>
        /// Only Future is reported. Positions, fills and balance keys built in this class also
        /// carry Deribit perps and options under ExchangeInstrumentKind.Future.
        /// </summary>
        public override List<ExchangeInstrumentKind> SupportedExchangeInstrumentKinds()
        {
            return new List<ExchangeInstrumentKind>() { ExchangeInstrumentKind.Future };
        }

        // Add Deribit Specific Field Defaults
        protected internal override MITEVEX.Engine.Models.Private.AccountInstrument SetupDefaultAccountInstrumentsValues(ISWInstrument swi)
        {
            // Futures and perps get cross margin with a cross leverage of 50. Options get cross
            // margin with no leverage set here. Any other kind comes back with only the requestor
            // key id given to the constructor.
            var accountInstrument = new MITEVEX.Engine.Models.Private.AccountInstrument(PrivateExchange.Requestor.Key.UniqueId);

            if (swi.InstrumentKind == InstrumentKind.Future ||
                swi.InstrumentKind == InstrumentKind.Perp)
            {
                accountInstrument.MarginMode = MarginMode.Cross;
                accountInstrument.CrossMarginLeverage = 50.0m;
            }
            else if (swi.InstrumentKind == InstrumentKind.Option)
            {
                accountInstrument.MarginMode = MarginMode.Cross;
            }

            return accountInstrument;
        }

        protected void SetupBPOAndFastDataTimers()
        {
            // Start this timer here so that it knows to resume it post App recover.
            _fastChangingDataPushingTimer = new Timer(FastChangingDataPushingTimer_Tick);
            // Due time 0 with period -1 (Timeout.Infinite) runs the first tick immediately and
            // never again unless the tick calls Change.
            _fastChangingDataPushingTimer?.Change(0, -1);

            // The recon timer's first run is 5000 ms after setup; BPOReconTimer_Tick schedules
            // every later run.
            _bpoReconTimer = new Timer(BPOReconTimer_Tick);
            _bpoReconTimer?.Change(5000, -1);
        }

        /// <summary>
        /// Runs one recon pass: it fetches balances, positions, open orders and recent fills
        /// concurrently with reconciliation on. It then re-notifies positions and orders, prunes
        /// completed unfilled orders and stamps the completion time. As an async void timer
        /// callback it catches every exception, since an unhandled one would escape on the thread
        /// pool.
        /// </summary>
        private async void BPOReconTimer_Tick(object state)
        {
            try
            {
                // When the online monitor reports offline the pass does nothing, but the finally
                // block still re-arms the timer. Polling therefore resumes on a later tick once
                // the monitor reports online again.
                if (!_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck)
                {
                    return;
                }

                // fetch all changed
                List<Task> tasks = new List<Task> {
                    GetBalancesAndUpdate(),
                    GetPositionsAndUpdate(),
                    GetOrdersAndUpdate(),
                    GetFillsSinceLastReconAndUpdate()
                };

                // A failure in any of the four fetches is logged here and does not stop the pass.
                // WhenAll has already waited for all four tasks, and the notifications and pruning
                // below still run.
                try
                {
                    await Task.WhenAll(tasks).WithAggregatedExceptions();
                }
                catch (Exception ex)
                {
                    try
                    {
                        await Logger.Error(ex, nameof(BPOReconTimer_Tick));
                    }
                    catch (Exception) { }
                }

                // Run the presentation businees logic for positions, in case any trades happened while we weren't having this BPO.
                await NotifyPositionsChanged();

                // Run the presentation businees logic for orders, in case any trades happened while we weren't having this BPO.
                await NotifyOrdersChanged();

                // Now, consider removing completed unfilled orders that have been recon. This won't happen quickly.
                await RemoveCompletedUnfilledOrdersIfNecessary();

                // Reached even when the fetches above failed, because that failure was caught.
                // GetFillsSinceLastReconAndUpdate returns early until this stamp has been set
                // once, then starts its query window from it.
                _lastSuccessfulReconTimerCompletionTimeSWUTC = SWDateTime.UTCNow;
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error(ex, nameof(BPOReconTimer_Tick));
                    return;
                }
                catch (Exception) { }
            }
            finally
            {
                // Re-arms the one-shot timer on every path, including the offline return and the
                // exception path. The next pass starts _reconTimerIntervalSeconds after this one
                // ends; an interval of 30 gives 30000 ms.
                _bpoReconTimer?.Change(_reconTimerIntervalSeconds * 1000, -1);
            }
        }

        /// <summary>
        /// OnSWPrice only changes position fields in place. This tick turns those changes into a
        /// single NotifyPositionsChanged call when the dirty flag is set.
        /// </summary>
        private async void FastChangingDataPushingTimer_Tick(object state)
        {
            try
            {
                if (!_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck)
                {
                    return;
                }

                // The flag is cleared only after the notify succeeds. If NotifyPositionsChanged
                // throws, the flag stays set and the next tick, one second later, tries again.
                if (_positionsDirtyFlag)
                {
                    await NotifyPositionsChanged();
                    _positionsDirtyFlag = false;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error(ex, nameof(FastChangingDataPushingTimer_Tick));
                    return;
                }
                catch (Exception) { }
            }
            finally
            {
                // Re-arms one second after this tick finishes, including after the offline return
                // and the failure path.
                _fastChangingDataPushingTimer?.Change(1000, -1);
            }
        }

        #region Account Data Out

        /// <summary>
        /// The base registration always gets includeSnapshot false, whatever the caller passed.
        /// Under the semaphore, the Deribit account-summary stream is subscribed only while
        /// BalancesLoaded is false, so later callers only register with the base. The flag is then
        /// set and published through NotifySWExchangeInfoChanged.
        /// </summary>
        public override async Task SubscribeToBalanceDeltas(SWSubscribeType subscribeType, Func<SWBalanceNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToBalanceDeltas(subscribeType, callBack, false);

            try
            {
                await _balancesSubscriptionSemaphore.WaitAsync();

                // DeribitPrivateExchange_SWBPODone also sets BalancesLoaded when balance BPOs
                // complete. Once the flag is set, this block is skipped.
                if (!_swExchangeInfo.BalancesLoaded)
                {
                    await DeribitPrivateExchange.SubscribeToAccountSummary(SWSubscribeType.Subscribe, OnBalances);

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
        /// Same pattern as balances: a single Deribit user-changes subscription guarded by
        /// PositionsLoaded. OnUserChanges handles both the positions and the orders in those
        /// messages.
        /// </summary>
        public override async Task SubscribeToPositionsDeltas(SWSubscribeType subscribeType, Func<SWPositionNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToPositionsDeltas(subscribeType, callBack, false);

            try
            {
                await _positionsSubscriptionSemaphore.WaitAsync();

                if (!_swExchangeInfo.PositionsLoaded)
                {
                    await DeribitPrivateExchange.SubscribeToUserChanges(SWSubscribeType.Subscribe, OnUserChanges);

                    _swExchangeInfo.PositionsLoaded = true;

                    await NotifySWExchangeInfoChanged();
                }
            }
            finally
            {
                _positionsSubscriptionSemaphore.Release();
            }
        }

        // Need to subscribe to positions to get orders distributed from the websocket.
        public override async Task SubscribeToOrderDeltas(SWSubscribeType subscribeType, Func<SWOrderNotification, Task> callBack, bool includeSnapshot = false)
        {
            // Uses its own OrdersLoaded flag, so OnUserChanges is registered for user changes
            // again here even when a positions request already registered it.
            await base.SubscribeToOrderDeltas(subscribeType, callBack, false);

            try
            {
                await _ordersSubscriptionSemaphore.WaitAsync();

                if (!_swExchangeInfo.OrdersLoaded)
                {
                    await DeribitPrivateExchange.SubscribeToUserChanges(SWSubscribeType.Subscribe, OnUserChanges);

                    _swExchangeInfo.OrdersLoaded = true;

                    await NotifySWExchangeInfoChanged();
                }
            }
            finally
            {
                _ordersSubscriptionSemaphore.Release();
            }
        }

        // Need to subscribe to positions to get fills distributed from the websocket.
        public override async Task SubscribeToFillDeltas(SWSubscribeType subscribeType, Func<SWFillNotification, Task> callBack, bool includeSnapshot = false)
        {
            // Fills come from a separate user-trades stream, handled by OnUserTrades and guarded
            // by FillsLoaded.
            await base.SubscribeToFillDeltas(subscribeType, callBack, false);

            try
            {
                await _fillSubscriptionSemaphore.WaitAsync();

                if (!_swExchangeInfo.FillsLoaded)
                {
                    await DeribitPrivateExchange.SubscribeToUserTrades(SWSubscribeType.Subscribe, OnUserTrades);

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
        /// Websocket path for account summaries. Reconciliation is off here, so a currency missing
        /// from one push keeps its stored balance.
        /// </summary>
        private async Task OnBalances(List<Deribit_AccountSummary> accountSummaries)
        {
            await UpdateBalances(accountSummaries, false);
        }

        /// <summary>
        /// Creates or updates one SW balance per currency under a Future balance key. When
        /// enforceRecon is still true at the end, the set of currencies seen is passed to
        /// ReconcileBalancesAndRemoveIfNecessary. Notification runs in every case, including for an
        /// empty list.
        /// </summary>
        public async Task UpdateBalances(List<Deribit_AccountSummary> accountSummaries, bool enforceRecon)
        {
            // Ensure we retain a full set of coins at the end. Remove any that do not comply.
            HashSet<string> coinsInMessage = new HashSet<string>();

            foreach (var dba in accountSummaries)
            {
                var key = GetBalanceKey(ExchangeInstrumentKind.Future, dba.Currency, "");
                // A new balance gets its base currency and display currency once, when first seen;
                // later messages only refresh the amounts below.
                if (!_balances.TryGetValue(key, out var swBalance))
                {
                    swBalance = GetNewSWBalance(key);
                    swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Future;
                    SetBaseCurrencyOnSWBalance(swBalance, dba.Currency);
                    await SetSWBalanceDisplayBaseCurrency(swBalance, false);

                    _balances.TryAdd(key, swBalance);
                }

                coinsInMessage.Add(dba.Currency);

                // A message older than this balance's last update leaves the balance unchanged and
                // turns reconciliation off for the whole call. Its currency was already added to
                // coinsInMessage above, so it still counts as present.
                if (!await ShouldUpdateSWBalanceBasedOnSWUpdateTime(dba.RestRequestTimeUTC, swBalance, false))
                {
                    enforceRecon = false;
                    continue;
                }

                swBalance.Tag = dba;
                swBalance.BaseCurrency_NAV = dba.Equity;
                swBalance.BaseCurrency_UPnl = dba.Total_Pl;
                // Wallet balance is derived rather than read: equity minus total P&L, so equity
                // 1.5 with Total_Pl 0.2 gives 1.3. Maintenance margin is stored in the
                // VariationMargin field.
                swBalance.BaseCurrency_WalletBalance = swBalance.BaseCurrency_NAV - swBalance.BaseCurrency_UPnl;
                swBalance.BaseCurrency_InitialMargin = dba.Initial_Margin;
                swBalance.BaseCurrency_VariationMargin = dba.Maintenance_Margin;
                swBalance.BaseCurrency_Available = dba.Available_Funds;
            }

            // enforceRecon can only be true here on the REST path (GetBalancesAndUpdate), and only
            // if no entry was stale.
            if (enforceRecon)
            {
                await ReconcileBalancesAndRemoveIfNecessary(coinsInMessage, ExchangeInstrumentKind.Future);
            }

            // Presentation Layer Business Logic
            await NotifyBalancesChanged();
        }

        /// <summary>
        /// Each user-changes message is applied in turn. Its positions are passed to
        /// UpdatePositions every time, with reconciliation off; its orders are applied only when
        /// the list is non-null and non-empty.
        /// </summary>
        private async Task OnUserChanges(List<Deribit_Subscription_User_Changes> userChanges)
        {
            foreach(var userChange in userChanges)
            {
                await UpdatePositions(userChange.Positions, false);

                if (userChange.Orders != null && userChange.Orders.Count > 0)
                {
                    await UpdateOrders(userChange.Orders, false);
                }
            }
        }

        // This is the general Method in charge of managing the swPosition dictionary.
        // It ensures that each update checks for exisitng, and fields are set.
        // Very careful consideration of state is required in this Method.
        // IMPORTANT: If enforce recon is false then this method adds any new interesting positions that are active
        // but doesnt consider them to be a reason to inspect the legitmacy of existing structures in SW.
        private async Task UpdatePositions(List<Deribit_Position> positions, bool enforceRecon)
        {
            // cp is the amount handed to ConvertCurrency for option positions below; the value
            // returned is then multiplied by the position size.
            int cp = 1;

            // Ensure we retain a full set of coins at the end. Remove any that do not comply.
            var positionKeysInMessage = new HashSet<string>();

            var exchangeInstrumentKind = ExchangeInstrumentKind.Future;
            var positionSide = PositionSide.Net;
            foreach (var dp in positions)
            {
                // Positions are always looked up under the Future exchange kind. A Deribit
                // instrument name the catalogue does not resolve is logged once and skipped, so
                // its key never reaches positionKeysInMessage.
                var uniqueExchangeSymbol = new UniqueExchangeSymbol(dp.Instrument_Name, exchangeInstrumentKind);

                if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out var swInstrument))
                {
                    await Logger.LogWarningMessageOnce("Unable to retrieve SWInstrument from UniqueExchangeSymbol " + uniqueExchangeSymbol + " for a position on " + PrivateExchange.ExchangeName.ToString() + ". This position will not be shown.");
                    continue;
                }

                var positionKey = GetPositionKey
                    (swInstrument.SymbolSW,
                    exchangeInstrumentKind,
                    positionSide,
                    MarginMode.Cross);

                // A new position copies its fixed fields from the instrument once, with strike and
                // option kind copied only for options. The key also becomes the position's Id.
                if (!_positions.TryGetValue(positionKey, out var position))
                {
                    position = GetNewSWPosition(positionKey);

                    if (swInstrument.InstrumentKind == InstrumentKind.Option)
                    {
                        position.StrikePrice = swInstrument.StrikePrice;
                        position.OptionKind = swInstrument.OptionKind;
                    }

                    position.InstrumentHashCode = swInstrument.HashCode;
                    position.Id = positionKey;
                    position.ExchangeInstrumentKind = exchangeInstrumentKind;
                    position.SymbolExchange = swInstrument.SymbolExchange;
                    position.SymbolSW = swInstrument.SymbolSW;
                    position.InstrumentKind = swInstrument.InstrumentKind;
                    position.BaseCurrency = swInstrument.BaseCurrency;
                    position.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                    position.QuoteCurrency = swInstrument.QuoteCurrency;
                    position.SettlementCurrency = swInstrument.SettlementCurrency;
                    position.PositionSide = positionSide;
                    position.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
                    position.ExpiryDateTime = swInstrument.ExpiryDateTime;
                    position.MarginMode = MarginMode.Cross;
                    position.ExposureCurrency = swInstrument.GetExposureCurrency();

                    _positions.TryAdd(positionKey, position);
                }

                // The key is recorded before the staleness check, so a position skipped as stale
                // still counts as present for reconciliation.
                positionKeysInMessage.Add(positionKey);

                // A message older than the position's last SW update leaves that position unchanged
                // and disables the reconciliation.
                if (!await ShouldUpdateSWPositionBasedOnSWUpdateTime(dp.RestRequestTimeUTC, position, false))
                {
                    enforceRecon = false;
                    continue;
                }

                position.Tag = dp;
                // Captured before the branches below overwrite QuantityExchange; comparing it with
                // the new value decides whether the price feeds are subscribed or dropped.
                var quantityBefore = position.QuantityExchange;

                if (swInstrument.IsInverse() &&
                    (swInstrument.InstrumentKind == InstrumentKind.Future ||
                    swInstrument.InstrumentKind == InstrumentKind.Perp))
                {
                    // Set Delta to 1, as it's not provided by Deribit
                    position.Delta = 1m;

                    // Inverse futures and perps: the exchange size is treated as the quote amount,
                    // and quote exposure is its negation, so size 1000 gives ExposureQuoteCurrency
                    // -1000. When Size_Currency is absent, the previous base amount is kept.
                    position.QuantityExchange = dp.Size;
                    position.EntryQuantityQuoteCurrency = position.QuantityExchange; // because it's inverse
                    if (dp.Size_Currency.HasValue)
                    {
                        position.EntryQuantityBaseCurrency = dp.Size_Currency.Value;
                    }
                    position.ExposureQuoteCurrency = -1.0m * position.EntryQuantityQuoteCurrency;
                    position.MarginInitialSettlementCurrency = dp.Initial_Margin;
                    position.MarginMaintenanceSettlementCurrency = dp.Maintenance_Margin;
                    // Total margin is initial plus maintenance: 0.02 and 0.01 give 0.03. All three
                    // branches compute it the same way.
                    position.MarginTotalSettlementCurrency = position.MarginInitialSettlementCurrency + position.MarginMaintenanceSettlementCurrency;
                }
                else if (swInstrument.IsLinear() &&
                    (swInstrument.InstrumentKind == InstrumentKind.Future ||
                    swInstrument.InstrumentKind == InstrumentKind.Perp))
                {
                    // Set Delta to 1, as it's not provided by Deribit
                    position.Delta = 1m;

                    // Linear futures and perps: the quantity comes from Size_Currency, and if that
                    // is missing the previous quantity is kept rather than set to zero. Size is
                    // stored as the quote amount.
                    position.QuantityExchange = dp.Size_Currency ?? position.QuantityExchange;
                    position.EntryQuantityBaseCurrency = position.QuantityExchange; // because it's linear
                    position.EntryQuantityQuoteCurrency = dp.Size;
                    position.ExposureBaseCurrency = position.EntryQuantityBaseCurrency; // because it's linear - more unsure about this
                    position.MarginInitialSettlementCurrency = dp.Initial_Margin;
                    position.MarginMaintenanceSettlementCurrency = dp.Maintenance_Margin;
                    position.MarginTotalSettlementCurrency = position.MarginInitialSettlementCurrency + position.MarginMaintenanceSettlementCurrency;
                }
                else if (swInstrument.InstrumentKind == InstrumentKind.Option)
                {
                    position.QuantityExchange = dp.Size;
                    position.EntryQuantityBaseCurrency = position.QuantityExchange;

                    // USD(C)/USD(Q) requires no conversion, some random amount between 1 and 10000 is fine as we are effectively dividing out the same number 
                    // it wont have a material effect (still does, but order of magnitude is guaranteed to be correct, so this is fine).
                    var cvtd = await CurrencyConverter.ConvertCurrency(position.BaseCurrency, position.QuoteCurrency, cp, Key.ExchangeName, Key.Site);

                    // Without a conversion result the option is skipped for this message. The
                    // values below, the feed subscriptions and the price fields are all left as
                    // they were.
                    if (cvtd.ReturnedValue == null)
                    {
                        await Logger.LogWarningMessageOnce("Unable to calculate EntryQuantityQuoteCurrency for position " + dp.Instrument_Name + " on Exchange " + Key.ExchangeName.ToString() + ". This position will not be shown.", dp);
                        continue;
                    }
                    else
                    {
                        // Quote size is the position size times the converted value: size 2 with a
                        // converted value of 30000 gives 60000. The null case was already handled
                        // above.
                        position.EntryQuantityQuoteCurrency = (dp.Size * (cvtd.ReturnedValue ?? 0m));
                    }

                    position.OptionKind = swInstrument.OptionKind;
                    position.Delta = dp.Delta;
                    position.Gamma = dp.Gamma;
                    position.Theta = dp.Theta;
                    position.Vega = dp.Vega;

                    // Option exposure in base currency is delta times size: delta 0.5 on size 2
                    // gives 1.
                    position.ExposureBaseCurrency = position.Delta * position.EntryQuantityBaseCurrency;
                    position.MarginInitialSettlementCurrency = dp.Initial_Margin;
                    position.MarginMaintenanceSettlementCurrency = dp.Maintenance_Margin;
                    position.MarginTotalSettlementCurrency = position.MarginInitialSettlementCurrency + position.MarginMaintenanceSettlementCurrency;
                }
                else
                {
                    // Instruments that match none of the branches above are logged once and
                    // skipped, with no further fields updated.
                    await Logger.LogWarningMessageOnce("Unknown InstrumentKindSW for symbol " + dp.Instrument_Name + " on Exchange " + Key.ExchangeName.ToString() + ". This position will not be shown.", dp);
                    continue;
                }

                // The price and trade-metadata feeds follow the quantity. A move from zero to
                // non-zero subscribes, a move from non-zero to zero unsubscribes, and any other
                // change leaves the subscriptions as they are.
                if (quantityBefore == 0 && position.QuantityExchange != 0)
                {
                    await Bob.SubscribeToSWPrices(SWSubscribeType.Subscribe, position.SymbolSW, OnSWPrice);
                    await Bob.SubscribeToSWTradeMetadata(SWSubscribeType.Subscribe, position.SymbolSW, OnSWTradeMetadata);
                }
                else if (quantityBefore != 0 && position.QuantityExchange == 0)
                {
                    await Bob.SubscribeToSWPrices(SWSubscribeType.UnSubscribe, position.SymbolSW, OnSWPrice);
                    await Bob.SubscribeToSWTradeMetadata(SWSubscribeType.UnSubscribe, position.SymbolSW, OnSWTradeMetadata);
                }

                // Set Expiry only on Futures contract positions, but allow update on each recon if it's not set.
                if (position.InstrumentKind != InstrumentKind.Perp)
                {
                    // Re-copied on every applied update for every kind except perps.
                    position.ExpiryDateTime = swInstrument.ExpiryDateTime;
                }

                // Other fields not covered above.
                position.EntryPriceQuoteCurrency = dp.Average_Price;
                position.MarkPriceQuoteCurrency = dp.Mark_Price;
                // A missing liquidation estimate is stored as null, not 0.
                position.LiquidationPriceQuoteCurrency = dp.Estimated_Liquidation_Price == null ? null : dp.Estimated_Liquidation_Price;
                position.UnrealisedPnLSettlementCurrency = dp.Floating_Profit_Loss;
                position.RealisedPnLSettlementCurrency = dp.Realized_Profit_Loss;
                position.TotalPnLSettlementCurrency = dp.Total_Profit_Loss;
                position.Leverage = dp.Leverage;
                position.MarginMode = MarginMode.Cross;
            }

            // Runs only on the REST recon path and only when no position was stale. It receives
            // the keys seen plus OnSWPrice and OnSWTradeMetadata, the same handlers used for the
            // subscriptions above.
            if (enforceRecon)
            {
                await ReconcilePositionsAndSetToZeroIfNecessary(positionKeysInMessage, exchangeInstrumentKind, OnSWPrice, OnSWTradeMetadata);
            }

            // Presentation Layer Business Logic
            await NotifyPositionsChanged();
        }

        /// <summary>
        /// Creates or updates SW orders keyed by Deribit Order_Id. Input comes from user-change
        /// pushes, from REST open-order polls, and from the base ensure and reconcile helpers,
        /// which receive this method as their callback.
        /// </summary>
        private async Task UpdateOrders(List<Deribit_Order> orders, bool enforceRecon)
        {
            foreach (var order in orders)
            {
                // If the order doesnt exist yet
                if (!_orders.TryGetValue(order.Order_Id, out var swOrder))
                {
                    // Ids containing "OTO" are skipped only when the order is not yet stored; an
                    // order already in _orders is updated normally.
                    if (order.Order_Id.Contains("OTO"))
                    {
                        await Logger.LogWarningMessageOnce("Ignoring OTO order " + order.Order_Id + " on exchange Deribit.");
                        continue;
                    }

                    // We can't create the order without some elements from SWInstrument
                    if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal
                        (new UniqueExchangeSymbol(order.Instrument_Name, ExchangeInstrumentKind.Future),
                        out var swInstrument))
                    {
                        await Logger.LogWarningMessageOnce("Unable to retrieve SWInstrument from UniqueExchangeSymbol " + new UniqueExchangeSymbol(order.Instrument_Name, ExchangeInstrumentKind.Future) + " for an order on " + PrivateExchange.ExchangeName.ToString() + ". This order will not be shown.");
                        continue;
                    }

                    // A new order takes its instrument details once. ClientOrderId is set from
                    // Label here and set again below whenever the label is non-empty.
                    swOrder = GetNewSWOrder(order.Order_Id);

                    swOrder.SymbolExchange = order.Instrument_Name; //NB: Deribit use SymbolExchange (SymbolSW - in this case, formerly Product ID) to identify Orders. 
                    swOrder.PositionSide = PositionSide.Net;
                    swOrder.ClientOrderId = order.Label;
                    swOrder.InstrumentKind = swInstrument.InstrumentKind;
                    swOrder.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                    swOrder.SymbolSW = swInstrument.SymbolSW;
                    swOrder.InstrumentHashCode = swInstrument.HashCode;
                    swOrder.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                    swOrder.BaseCurrency = swInstrument.BaseCurrency;
                    swOrder.QuoteCurrency = swInstrument.QuoteCurrency;
                    swOrder.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
                    swOrder.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromMilliseconds(order.Creation_Timestamp);
                    swOrder.SettlementCurrency = swInstrument.SettlementCurrency;
                    swOrder.ExpiryDateTime = swInstrument.ExpiryDateTime;
                    swOrder.OptionKind = swInstrument.OptionKind;
                    swOrder.StrikePrice = swInstrument.StrikePrice;

                    AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);

                    _orders.TryAdd(swOrder.Id, swOrder);
                }

                // A non-empty label replaces the client order id on every update, and is copied to
                // earlier fills for this order that still have an empty client order id.
                if (!string.IsNullOrEmpty(order.Label))
                {
                    swOrder.ClientOrderId = order.Label;
                    CheckClientOrderIdsAreUpdatedOnFills(swOrder.Id, swOrder.ClientOrderId);
                }

                // Don't update if the message from the exchange is older than the order's last SW update
                if (!await ShouldUpdateSWOrderBasedOnExchangeUpdateTime(order.Last_Update_Timestamp, swOrder, false))
                {
                    // A stale order is left unchanged and turns reconciliation off for the whole
                    // batch.
                    enforceRecon = false;
                    continue;
                }

                swOrder.Tag = order;
                // Algo and bot links are extracted from the client order id while
                // ExecutionAlgoOrder is still null. A null result means the extraction is tried
                // again on the next update.
                if (swOrder.ExecutionAlgoOrder == null)
                {
                    var algoAndBotOrder = ExtractAlgoAndBotOrderFromClientOrderId(swOrder.ClientOrderId);
                    swOrder.ExecutionAlgoOrder = algoAndBotOrder.Item1;
                    swOrder.BotOrder = algoAndBotOrder.Item2;
                }

                swOrder.OrderStateString = order.Order_State;
                swOrder.TimeInForceString = order.Time_In_Force;

                swOrder.OrderType = await GetOrderType(order.Order_Type);
                swOrder.OrderState = await GetOrderState(order.Order_State);
                swOrder.TimeInForce = await GetTimeInForce(order.Time_In_Force);
                swOrder.PostOnly = order.Post_Only;
                swOrder.ReduceOnly = order.Reduce_Only;
                // Plain limit and market orders get no trigger reference. Every other type,
                // including Unknown, maps Deribit's Trigger string, which logs a warning when the
                // value is not recognised.
                swOrder.TriggerReferencePrice = swOrder.OrderType == OrderType.Limit || swOrder.OrderType == OrderType.Market ? TriggerReferencePrice.None : await GetTriggerType(order.Trigger);

                // For take-profit market, stop-loss market and trailing stop orders, the trigger
                // price is stored as Price and TriggerPrice is left unchanged; other types set
                // both. A string that fails to parse, including a missing one, becomes 0.
                if (swOrder.OrderType == OrderType.TakeProfitMarket || swOrder.OrderType == OrderType.StopLossMarket || swOrder.OrderType == OrderType.TrailingStop)
                {
                    swOrder.Price = Decimal.TryParse(order.Trigger_Price, out var tpsp) ? tpsp : 0;
                }
                else
                {
                    swOrder.Price = Decimal.TryParse(order.Price, out var parsedPrice) ? parsedPrice : 0;
                    swOrder.TriggerPrice = Decimal.TryParse(order.Trigger_Price, out var parsedTriggerPrice) ? parsedTriggerPrice : 0;
                }

                if(swOrder.OrderType == OrderType.TrailingStop)
                {
                    swOrder.TriggerOffsetPrice = order.Trigger_Offset;
                }

                // The direction check ignores case; any value other than "sell" is treated as a
                // buy.
                var isSell = order.Direction.ToLower() == "sell";

                // Ensure we don't overwrite the quantity if it's newly 0. This can occur after partial/complete closure, where we never know the original quantity.
                swOrder.UpdateQuantity(isSell, order.Amount);
                swOrder.UpdateFilledQuantity(isSell, order.Filled_Amount);

                await swOrder.UpdateFilledQuantityQuoteAndAveragePrice(Bob, isSell, null, order.Average_Price, CurrencyConverter);
            }

            // Only the ids in this batch are passed as seen, so on the REST path every open order
            // Deribit returned counts as present. The base also receives QueryOrder and this
            // method as callbacks.
            if (enforceRecon)
            {
                // Ensure Recon order events are applied to orders
                await ReconcileOrdersAndUpdateIfNecessary(orders.Select(p => p.Order_Id).ToHashSet(), new List<ExchangeInstrumentKind>() { ExchangeInstrumentKind.Future }, DeribitPrivateExchange.QueryOrder, UpdateOrders);
            }

            // Presentation Layer Business Logic
            await NotifyOrdersChanged();
        }

        /// <summary>
        /// Scans every stored fill, so the cost grows with the number of fills. It only fills in
        /// empty client order ids on this order's fills and never overwrites one that is set.
        /// </summary>
        private void CheckClientOrderIdsAreUpdatedOnFills(string orderId, string clientOrderId)
        {
            // Since fills arrive potentially before orders, we need to ensure clientOrderIds are updated after orders arrive.
            foreach (var f in _fills.Values.Where(f => f.OrderId == orderId).ToList())
            {
                if (string.IsNullOrEmpty(f.ClientOrderId))
                {
                    f.ClientOrderId = clientOrderId;
                }
            }
        }

        /// <summary>
        /// Handles pushed user trades. It makes sure an SW order exists, adds each unseen trade id
        /// as a fill and adds the trade's fee to the order, then notifies the new fills as one
        /// batch and the orders once.
        /// </summary>
        private async Task OnUserTrades(List<Deribit_User_Trade> userTrades)
        {
            List<SWFill> swFills = new List<SWFill>();

            foreach (var trade in userTrades)
            {
                // A trade can arrive before its order. The order created here gets only identity
                // and instrument fields; UpdateOrders sets type, state and quantities when the
                // order itself arrives.
                if (!_orders.TryGetValue(trade.OrderId, out var swOrder))
                {
                    if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal
                        (new UniqueExchangeSymbol(trade.InstrumentName, ExchangeInstrumentKind.Future),
                        out var swInstrument))
                    {
                        await Logger.LogWarningMessageOnce("Unable to retrieve SWInstrument from UniqueExchangeSymbol " + new UniqueExchangeSymbol(trade.InstrumentName, ExchangeInstrumentKind.Future) + " for an order on " + PrivateExchange.ExchangeName.ToString() + ". This order will not be shown.");
                        continue;
                    }

                    swOrder = GetNewSWOrder(trade.OrderId);
                    swOrder.ClientOrderId = trade.Label;
                    swOrder.SymbolExchange = trade.InstrumentName; //NB: Deribit use SymbolExchange (SymbolSW - in this case, formerly Product ID) to identify Orders. 
                    swOrder.PositionSide = PositionSide.Net;
                    swOrder.InstrumentHashCode = swInstrument.HashCode;
                    swOrder.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                    swOrder.InstrumentKind = swInstrument.InstrumentKind;
                    swOrder.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                    swOrder.SymbolSW = swInstrument.SymbolSW;
                    swOrder.BaseCurrency = swInstrument.BaseCurrency;
                    swOrder.QuoteCurrency = swInstrument.QuoteCurrency;
                    swOrder.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
                    swOrder.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromMilliseconds(trade.Timestamp);

                    AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);

                    _orders.TryAdd(swOrder.Id, swOrder);
                }

                // Fills are keyed by trade id, so a trade already seen on the websocket or in the
                // historical poll is ignored.
                if (!_fills.TryGetValue(trade.TradeId, out var swFill))
                {
                    swFill = GetNewSWFill(trade.TradeId);

                    swFill.SourceGuid = swOrder.SourceGuid;
                    swFill.ExchangeName = PrivateExchange.ExchangeName;
                    swFill.ExchangeInstrumentKind = ExchangeInstrumentKind.Future;
                    swFill.OrderId = trade.OrderId;
                    swFill.ClientOrderId = swOrder.ClientOrderId;
                    swFill.SymbolExchange = trade.InstrumentName;
                    swFill.SymbolSW = swOrder.SymbolSW;
                    swFill.QuantityExchangeUnit = swOrder.QuantityExchangeUnit;
                    swFill.ExecutionTimeUTC = TimeUtils.DateTimeFromMilliseconds(trade.Timestamp);
                    swFill.Tag = trade;
                    swFill.Price = trade.Price;

                    // The filled quantity is signed by direction: amount 3 becomes -3 on a sell
                    // and +3 on a buy. Liquidity "M", in any case, marks a maker fill.
                    swFill.FilledQuantity = Math.Abs(trade.Amount);
                    swFill.IsMaker = trade.Liquidity?.ToUpper() == "M";

                    if (trade.Direction.ToLower() == "sell")
                    {
                        swFill.FilledQuantity *= -1;
                    }

                    // Only a successful TryAdd publishes the fill and adds its fee, so a duplicate
                    // trade id cannot count a fee twice. The first non-empty fee currency seen
                    // stays on the order.
                    if (_fills.TryAdd(trade.TradeId, swFill))
                    {
                        swFills.Add(swFill);

                        if (string.IsNullOrEmpty(swOrder.ExchangeFeeCurrency) && !string.IsNullOrEmpty(trade.FeeCurrency))
                        {
                            swOrder.ExchangeFeeCurrency = trade.FeeCurrency;
                        }

                        swOrder.AddExchangeFee(trade.Fee);
                    }
                }
            }

            // Fills are notified only when new ones were added; orders are notified on every call.
            if (swFills.Count > 0)
            {
                await NotifyFills(swFills);
            }

            await NotifyOrdersChanged();
        }

        /// <summary>
        /// Historical counterpart of OnUserTrades, fed by GetFillsSinceLastReconAndUpdate with
        /// entries from several currencies. Only entries of type "trade" with a non-empty order id
        /// become fills.
        /// </summary>
        private async Task OnHistoricalTransactions(List<Deribit_HistoricalTrades> userTrades)
        {
            List<SWFill> swFills = new List<SWFill>();

            foreach (var trade in userTrades)
            {
                if (trade.Type != null && trade.Type.ToLower() == "trade" && trade.OrderId != null && trade.OrderId != "")
                {
                    if (!_orders.TryGetValue(trade.OrderId, out var swOrder))
                    {
                        if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal
                            (new UniqueExchangeSymbol(trade.InstrumentName, ExchangeInstrumentKind.Future),
                            out var swInstrument))
                        {
                            await Logger.LogWarningMessageOnce("Unable to retrieve SWInstrument from UniqueExchangeSymbol " + new UniqueExchangeSymbol(trade.InstrumentName, ExchangeInstrumentKind.Future) + " for an order on " + PrivateExchange.ExchangeName.ToString() + ". This order will not be shown.");
                            continue;
                        }

                        swOrder = GetNewSWOrder(trade.OrderId);
                        swOrder.SymbolExchange = trade.InstrumentName; //NB: Deribit use SymbolExchange (SymbolSW - in this case, formerly Product ID) to identify Orders. 
                        swOrder.PositionSide = PositionSide.Net;
                        swOrder.InstrumentHashCode = swInstrument.HashCode;
                        swOrder.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                        swOrder.InstrumentKind = swInstrument.InstrumentKind;
                        swOrder.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                        swOrder.SymbolSW = swInstrument.SymbolSW;
                        swOrder.BaseCurrency = swInstrument.BaseCurrency;
                        swOrder.QuoteCurrency = swInstrument.QuoteCurrency;
                        swOrder.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
                        swOrder.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromMilliseconds(trade.TimestampMilliseconds);
                        // An order created here gets its quantity unit as fee currency. The
                        // trade's Currency below is therefore used only for stored orders that had
                        // no fee currency yet.
                        swOrder.ExchangeFeeCurrency = swOrder.QuantityExchangeUnit;

                        AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);

                        _orders.TryAdd(swOrder.Id, swOrder);
                    }

                    if (!_fills.TryGetValue(trade.TradeId, out var swFill))
                    {
                        swFill = GetNewSWFill(trade.TradeId);

                        swFill.SourceGuid = swOrder.SourceGuid;
                        swFill.ExchangeName = PrivateExchange.ExchangeName;
                        swFill.ExchangeInstrumentKind = ExchangeInstrumentKind.Future;
                        swFill.OrderId = trade.OrderId;
                        swFill.ClientOrderId = swOrder.ClientOrderId;
                        swFill.SymbolExchange = trade.InstrumentName;
                        swFill.SymbolSW = swOrder.SymbolSW;
                        swFill.QuantityExchangeUnit = swOrder.QuantityExchangeUnit;
                        swFill.ExecutionTimeUTC = TimeUtils.DateTimeFromMilliseconds(trade.TimestampMilliseconds);
                        swFill.Tag = trade;

                        // Maker status comes from UserRole "maker". Price and Amount are optional;
                        // a missing amount leaves FilledQuantity as GetNewSWFill created it.
                        swFill.IsMaker = trade.UserRole?.ToLower() == "maker";

                        if (trade.Price != null)
                        {
                            swFill.Price = trade.Price.Value;
                        }

                        if (trade.Amount != null)
                        {
                            swFill.FilledQuantity = Math.Abs(trade.Amount.Value);
                        }

                        // The side is matched with Contains, so any side text containing "sell"
                        // makes the quantity negative.
                        if (trade.Side.ToLower().Contains("sell"))
                        {
                            swFill.FilledQuantity *= -1;
                        }



                        // Commission is added only for a newly added fill, and a null commission
                        // adds nothing.
                        if (_fills.TryAdd(trade.TradeId, swFill))
                        {
                            swFills.Add(swFill);

                            if (string.IsNullOrEmpty(swOrder.ExchangeFeeCurrency) && !string.IsNullOrEmpty(trade.Currency))
                            {
                                swOrder.ExchangeFeeCurrency = trade.Currency;
                            }

                            if (trade.Commission != null)
                            {
                                swOrder.AddExchangeFee(trade.Commission.Value);
                            }
                        }
                    }
                }
            }

            if (swFills.Count > 0)
            {
                await NotifyFills(swFills);
            }

            await NotifyOrdersChanged();
        }

        /// <summary>
        /// Live price handler for held positions. It stores mark and last price, raises the dirty
        /// flag for the one-second push, and recomputes unrealised and total P&amp;L from the new
        /// mark. Instruments unknown to the catalogue, or without a stored position, are ignored.
        /// </summary>
        private async Task OnSWPrice(SWPriceDTO swPrice)
        {
            if (!Bob.TryGetSWInstrumentInternal(swPrice.SymbolSW, out var instrument))
            {
                return;
            }

            var exchangeInstrumentKind = ExchangeInstrumentKind.Future;
            var positionSide = PositionSide.Net;
            var positionKey = GetPositionKey(instrument.SymbolSW, exchangeInstrumentKind, positionSide, MarginMode.Cross);

            if (!_positions.TryGetValue(positionKey, out var position))
            {
                return;
            }

            // Updating MarkPrice even for Inverse products (they follow this pricing model, despite using contvals).
            position.MarkPriceQuoteCurrency = swPrice.MarkPrice;
            position.LastPriceQuoteCurrency = swPrice.LastPrice;
            // The flag is raised before the null check below, so a price update without a mark
            // still gets pushed.
            _positionsDirtyFlag = true;

            if (position.MarkPriceQuoteCurrency == null)
            {
                return;
            }

            if (instrument.IsInverse() &&
                (instrument.InstrumentKind == InstrumentKind.Future ||
                instrument.InstrumentKind == InstrumentKind.Perp))
            {

                // Inverse futures and perps: quote P&L is quantity divided by entry price times
                // the price move, so 1000 / 20000 × (22000 − 20000) = 100. A zero entry price
                // skips this step, and the previous quote P&L is converted instead.
                if (position.EntryPriceQuoteCurrency != 0)
                {
                    position.UnrealisedPnLQuoteCurrency = position.QuantityExchange / position.EntryPriceQuoteCurrency * (position.MarkPriceQuoteCurrency - position.EntryPriceQuoteCurrency);
                }

                // ReturnedValue can be null, as the option branch of UpdatePositions checks; it is
                // stored here as it comes.
                position.UnrealisedPnLSettlementCurrency = (await CurrencyConverter.ConvertCurrency(position.QuoteCurrency, position.SettlementCurrency, position.UnrealisedPnLQuoteCurrency, ExchangeName.Deribit, Key.Site)).ReturnedValue;
            }
            else if (instrument.InstrumentKind == InstrumentKind.Option)
            {
                // Options: base P&L is quantity times the price move, so 2 × (0.06 − 0.05) = 0.02;
                // it is then converted from base to settlement currency.
                position.UnrealisedPnLBaseCurrency = position.QuantityExchange * (position.MarkPriceQuoteCurrency - position.EntryPriceQuoteCurrency);
                position.UnrealisedPnLSettlementCurrency = (await CurrencyConverter.ConvertCurrency(position.BaseCurrency, position.SettlementCurrency, position.UnrealisedPnLBaseCurrency, ExchangeName.Deribit, Key.Site)).ReturnedValue;
            }
            else if (instrument.InstrumentKind == InstrumentKind.Perp && instrument.IsLinear())
            {
                // This branch handles linear perps only. Linear futures fall to the warning below
                // and keep the P&L that UpdatePositions last set.
                position.UnrealisedPnLQuoteCurrency = position.QuantityExchange * (position.MarkPriceQuoteCurrency - position.EntryPriceQuoteCurrency);
                position.UnrealisedPnLSettlementCurrency = (await CurrencyConverter.ConvertCurrency(position.QuoteCurrency, position.SettlementCurrency, position.UnrealisedPnLQuoteCurrency, ExchangeName.Deribit, Key.Site)).ReturnedValue;
            }
            else
            {
                await Logger.LogWarningMessageOnce("Unknown Instrument type for symbol SW" + swPrice.SymbolSW + " on Exchange " + Key.ExchangeName.ToString() + ". UPnL for this position will not update in realtime.");
                return;
            }

            position.TotalPnLSettlementCurrency = position.UnrealisedPnLSettlementCurrency + position.RealisedPnLSettlementCurrency;
        }

        /// <summary>
        /// Open interest is the only metadata field applied. A change notifies positions straight
        /// away, without the dirty flag, and an unchanged value notifies nothing.
        /// </summary>
        private async Task OnSWTradeMetadata(SWTradeMetadatumDTO sWTradeMetadatum)
        {
            if (!Bob.TryGetSWInstrumentInternal(sWTradeMetadatum.SymbolSW, out var instrument))
            {
                return;
            }

            var exchangeInstrumentKind = ExchangeInstrumentKind.Future;
            var positionSide = PositionSide.Net;
            var positionKey = GetPositionKey(instrument.SymbolSW, exchangeInstrumentKind, positionSide, MarginMode.Cross);

            if (!_positions.TryGetValue(positionKey, out var position))
            {
                return;
            }

            bool positionUpdated = false;

            if (sWTradeMetadatum.OpenInterestInDefaultCurrency != null)
            {
                if (position.InstrumentOpenInterest != sWTradeMetadatum.OpenInterestInDefaultCurrency)
                {
                    positionUpdated = true;
                    position.InstrumentOpenInterest = sWTradeMetadatum.OpenInterestInDefaultCurrency.Value;
                }
            }

            if (positionUpdated)
            {
                await NotifyPositionsChanged();
            }
        }

        #endregion

        #region Trading

        /// <summary>
        /// A non-empty generated id is mapped to the order's creation source and source guid in
        /// _orderCreationSource. An empty one is only logged once, and PlaceOrder_Internal then
        /// sends that empty label.
        /// </summary>
        protected override async Task AssignClientIdToOrder(SWPlaceOrder order, ExchangeInstrumentKind exchangeInstrumentKind, SWPlaceOrderFeedback sWPlaceOrderFeedback)
        {
            order.ClientOrderId = await GetBaseClientOrderId(false, 64, false, order.OrderCreationSource);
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
        /// Each recon fetch pulls the full current set over REST and applies it with enforceRecon
        /// true, which lets the Update methods reconcile against what Deribit returned.
        /// </summary>
        private async Task GetBalancesAndUpdate()
        {
            List<Deribit_AccountSummary> accounts = await DeribitPrivateExchange.GetAccountBalances();

            await UpdateBalances(accounts, true);
        }

        private async Task GetPositionsAndUpdate()
        {
            List<Deribit_Position> positions = await DeribitPrivateExchange.GetPositions();

            await UpdatePositions(positions, true);
        }

        private async Task GetOrdersAndUpdate()
        {
            List<Deribit_Order> orders = await DeribitPrivateExchange.GetOpenOrders();

            await UpdateOrders(orders, true);
        }

        // In conjunction with a timer to ensure we aren't trying to catch up with too long a time frame, we need this to be stored as a class variable persisting beyond the recon method.
        private async Task GetFillsSinceLastReconAndUpdate()
        {
            // as fills come through the websocket, we don't need any of the ones which happened while we started up.
            if (_lastSuccessfulReconTimerCompletionTimeSWUTC == default)
            {
                return;
            }

            // The window starts one recon interval before the last completed pass; with an
            // interval of 30 it begins 30 s before that stamp. The overlap adds no duplicates,
            // because fills are keyed by trade id.
            List<Task<List<Deribit_HistoricalTrades>>> tasks = new List<Task<List<Deribit_HistoricalTrades>>>();

            // Only these five currencies are queried for historical trades.
            var currenciesToCheck = new List<Deribit_Currencies>()
            {
                new Deribit_Currencies() { Currency = "BTC" },
                new Deribit_Currencies() { Currency = "ETH" },
                new Deribit_Currencies() { Currency = "USDT" },
                new Deribit_Currencies() { Currency = "USDC" },
                new Deribit_Currencies() { Currency = "EURR" },
            };

            foreach (var c in currenciesToCheck)
            {
                tasks.Add(DeribitPrivateExchange.GetDeribitHistoricalTrades(c, _lastSuccessfulReconTimerCompletionTimeSWUTC.AddSeconds(-_reconTimerIntervalSeconds)));
                // Requests are started 500 ms apart, so starting all five takes about 2.5 s before
                // WhenAll waits on them.
                await Task.Delay(500);
            }

            await Task.WhenAll(tasks).WithAggregatedExceptions();

            // Results from all currencies are merged into one list and applied as a single batch,
            // which notifies orders once.
            var transactions = tasks.SelectMany(t => t.Result).ToList();
            await OnHistoricalTransactions(transactions);
        }

        /// <summary>
        /// Cancels one order held in _orders; an unknown id fails at once without calling Deribit.
        /// After Deribit accepts the cancel, EnsureThisOrderIsCancelled receives QueryOrder and
        /// UpdateOrders, and its result is recorded on the feedback.
        /// </summary>
        public override async Task<SWTradeFeedback> CancelOrder(SWCancelOrder cancelOrder)
        {
            var tf = BuildSWCancelOrderFeedback(cancelOrder);

            if (!_orders.TryGetValue(cancelOrder.OrderId, out var swOrder))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = "Order not available in Sandwich on Exchange " + Key.ExchangeName.ToString() + ".";
                await ProvideTradingFeedback(tf);
                return tf;
            }

            tf.SetSWOrder(swOrder.GetDTO());

            // do it
            try
            {
                tf.TradeState = TradeState.Sending;

                await DeribitPrivateExchange.CancelOrder(cancelOrder.OrderId);
            }
            catch (ExchangeException ex)
            {
                // Only ExchangeException becomes failed feedback; any other exception propagates
                // to the caller.
                tf.PopulateFailedTradeFeedbackFromExchangeException(ex);

                await ProvideTradingFeedback(tf);

                return tf;
            }

            tf.TradeState = TradeState.Successful;

            tf.ExchangeOrderId = cancelOrder.OrderId;

            var orderTargetInfo = new SWEnsureOrderAddedInfo()
            {
                ExchangeOrderId = tf.ExchangeOrderId,
                SymbolExchange = swOrder.SymbolExchange,
                ExchangeInstrumentKind = swOrder.ExchangeInstrumentKind
            };

            tf.OrderStateIsCancelledInSWExchange = await EnsureThisOrderIsCancelled(orderTargetInfo, DeribitPrivateExchange.QueryOrder, UpdateOrders);

            await ProvideTradingFeedback(tf);

            return tf;
        }

        /// <summary>
        /// Cancels run concurrently. Results are read from the task list, so they come back in
        /// input order: three requests give three feedbacks in that same order.
        /// </summary>
        public override async Task<List<SWTradeFeedback>> CancelOrders(List<SWCancelOrder> cancelOrders)
        {
            List<Task<SWTradeFeedback>> cancelOrderTasks = new List<Task<SWTradeFeedback>>();

            cancelOrders.ForEach((cancelOrder) =>
            {
                cancelOrderTasks.Add(CancelOrder(cancelOrder));
            });

            await Task.WhenAll(cancelOrderTasks).WithAggregatedExceptions();

            return cancelOrderTasks.Select((t) => t.Result).ToList();
        }

        /// <summary>
        /// Cancels everything with a single Deribit call, then builds one feedback per cancelled
        /// order id found in the reports. Feedback is keyed by order id, so a repeated id keeps its
        /// first entry. Any exception is logged and the feedback built so far is returned.
        /// </summary>
        public override async Task<List<SWTradeFeedback>> CancelAllOrders()
        {
            Dictionary<string, SWCancelOrderFeedback> swTradeFeedback = new Dictionary<string, SWCancelOrderFeedback>();

            try
            {
                List<Deribit_Execution_Report> cancel_confirmation_array = await DeribitPrivateExchange.CancelAllOrders();
                foreach (var cancellation in cancel_confirmation_array)
                {
                    foreach (var canceled in cancellation.Result)
                    {

                        var cancelOrder = new SWCancelOrder();
                        cancelOrder.ApiKeyUniqueId = PrivateExchange.Requestor.Key.UniqueId;
                        cancelOrder.OrderId = canceled.OrderId;

                        var tf = BuildSWCancelOrderFeedback(cancelOrder);

                        if (!_orders.TryGetValue(cancelOrder.OrderId, out var swOrder))
                        {
                            tf.TradeState = TradeState.Failed;
                            tf.ErrorMessage = "Order not available in Sandwich on Exchange " + Key.ExchangeName.ToString() + ".";
                            await ProvideTradingFeedback(tf);
                        }
                        else
                        {
                            tf.SetSWOrder(swOrder.GetDTO());
                            cancelOrder.AddOrderCreationSource(swOrder.OrderCreationSource);
                        }

                        swTradeFeedback.TryAdd(cancelOrder.OrderId, tf);

                        tf.TradeState = TradeState.Successful;

                        // When no SW order DTO was set, the symbol comes from the cancel report
                        // and the exchange kind falls back to Future.
                        var orderTargetInfo = new SWEnsureOrderAddedInfo()
                        {
                            ExchangeOrderId = tf.ExchangeOrderId,
                            SymbolExchange = tf.SWOrder?.SymbolExchange ?? canceled.InstrumentName,
                            ExchangeInstrumentKind = tf.SWOrder?.ExchangeInstrumentKind ?? ExchangeInstrumentKind.Future
                        };

                        tf.OrderStateIsCancelledInSWExchange = await EnsureThisOrderIsCancelled(orderTargetInfo, DeribitPrivateExchange.QueryOrder, UpdateOrders);

                        await ProvideTradingFeedback(tf);
                    }
                }

                return swTradeFeedback.Values.ToList<SWTradeFeedback>();
            }
            catch (Exception ex)
            {
                await Logger.Error($"Exception cancelling all orders on {PrivateExchange.ExchangeName}: {ex.Message}", nameof(CancelAllOrders));
            }

            return swTradeFeedback.Values.ToList<SWTradeFeedback>();
        }

        /// <summary>
        /// Turns an SW place request into a Deribit order: instrument name from the catalogue, type
        /// and time in force from the order class, side from the quantity sign. A success is
        /// confirmed into _orders through EnsureThisOrderIsAddedToSWOrders and reported to the
        /// cashier. Failures come back as failed feedback, with extra text added for price-band
        /// errors.
        /// </summary>
        protected override async Task<SWPlaceOrderFeedback> PlaceOrder_Internal(SWPlaceOrder order)
        {
            var dbPlaceOrder = new Deribit_PlaceOrder();

            SWPlaceOrderFeedback tf = BuildSWPlaceOrderFeedback(order);

            if (!Bob.TryGetSWInstrumentInternal(order.SymbolSW, out var swInstrument))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = Bob.ExchangeName.ToString() + " could not look up SWInstrument from SymbolSW: " + order.SymbolSW;
                await ProvideTradingFeedback(tf);
                return tf;
            }

            dbPlaceOrder.InstrumentName = swInstrument.SymbolExchange;

            if (order is SWPlaceLimitOrder limitOrder)
            {
                dbPlaceOrder.Price = limitOrder.Price;
                dbPlaceOrder.Type = "limit";

                // Only FOK, IOC and GTC are mapped; any other value leaves TimeInForce unset on
                // the request. Post-only is sent only for GTC, and then with RejectPostOnly set.
                switch (limitOrder.TimeInForce)
                {
                    case TimeInForce.FOK:
                        dbPlaceOrder.TimeInForce = "fill_or_kill";
                        break;
                    case TimeInForce.IOC:
                        dbPlaceOrder.TimeInForce = "immediate_or_cancel";
                        break;
                    case TimeInForce.GTC:
                        dbPlaceOrder.TimeInForce = "good_til_cancelled";

                        dbPlaceOrder.PostOnly = limitOrder.PostOnly;

                        if (limitOrder.PostOnly)
                        {
                            dbPlaceOrder.RejectPostOnly = true;
                        }

                        break;
                }
            }
            else if (order is SWPlaceMarketOrder)
            {
                dbPlaceOrder.Type = "market";
            }

            dbPlaceOrder.ReduceOnly = order.ReduceOnly;

            // Side comes from the sign and size from the absolute value: -5 sells 5, 5 buys 5, and
            // 0 is sent as a buy of 0.
            if (order.Quantity >= 0)
            {
                dbPlaceOrder.Buy = true;
            }
            else
            {
                dbPlaceOrder.Buy = false;
            }

            dbPlaceOrder.Amount = Math.Abs(order.Quantity);

            // A label is generated and put on the request only when the caller supplied no client
            // order id.
            if (string.IsNullOrEmpty(order.ClientOrderId))
            {
                await AssignClientIdToOrder(order, swInstrument.ExchangeInstrumentKind, tf);
                dbPlaceOrder.Label = order.ClientOrderId;
            }

            tf.ClientOrderId = order.ClientOrderId;

            Deribit_Order_Placement_Feedback deribitFeedback = null;

            try
            {
                tf.TradeState = TradeState.Sending;
                deribitFeedback = await DeribitPrivateExchange.PlaceOrder(dbPlaceOrder);
            }
            catch (ExchangeException ex)
            {
                tf.PopulateFailedTradeFeedbackFromExchangeException(ex);

                if (tf.ErrorMessage != null)
                {
                    // Deribit errors containing "too_low" or "too_high" get an explanation
                    // appended for the user.
                    if (tf.ErrorMessage.Contains("too_low") || tf.ErrorMessage.Contains("too_high"))
                    {
                        tf.ErrorMessage += " - this is due to Deribit trading engine bandwidths and is likely to be an illiquid instrument. Please trade with caution and consider your market impact, particularly when using algos.";
                    }
                }

                await ProvideTradingFeedback(tf);

                return tf;
            }

            tf.ExchangeFeedback = deribitFeedback;
            tf.TradeState = TradeState.Successful;
            // The feedback's client and exchange order ids are taken from Deribit's reply.
            tf.ClientOrderId = deribitFeedback.Order.Label;
            tf.ExchangeOrderId = deribitFeedback.Order.Order_Id;

            // Apps check for trade completed type actions to update SWOrder Data.
            if (!string.IsNullOrEmpty(tf.ExchangeOrderId))
            {
                // Without an exchange order id, the order is not looked up and the cashier is not
                // called; only a warning is logged.
                var orderTargetInfo = new SWEnsureOrderAddedInfo()
                {
                    ExchangeOrderId = tf.ExchangeOrderId,
                    SymbolExchange = swInstrument.SymbolExchange,
                    ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind
                };

                tf.OrderAddedToSWExchange = await EnsureThisOrderIsAddedToSWOrders(orderTargetInfo, DeribitPrivateExchange.QueryOrder, UpdateOrders);
                await _exchangeServicePackage.Cashier.NewOrderPlacementFeedback(tf, swInstrument); //to increase exchange activity for billing purposes
            } else {
                await Logger.Warn($"{PrivateExchange.ExchangeName} did not return an order Id for symbol: {swInstrument.SymbolExchange}. This will impact billing.");
            }

            await ProvideTradingFeedback(tf);

            return tf;
        }

        /// <summary>
        /// Edits an order held in _orders. A null quantity resends the current quantity as an
        /// absolute value, so an original -3 becomes 3. The price is passed on as given.
        /// </summary>
        public override async Task<SWTradeFeedback> AmendOrder(SWAmendOrder amendOrder)
        {
            Deribit_EditOrder derErder = new Deribit_EditOrder();

            SWNativeAmendOrderFeedback tf = BuildSWNativeAmendOrderFeedback(amendOrder);

            if (!_orders.TryGetValue(amendOrder.OrderId, out var swOrder))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = "Order not available in Sandwich on Exchange " + Key.ExchangeName.ToString() + ".";
                await ProvideTradingFeedback(tf);
                return tf;
            }

            tf.SetOriginalOrder(swOrder.GetDTO());

            derErder.OrderId = amendOrder.OrderId;

            if (amendOrder.Quantity == null)
            {
                derErder.Amount = Math.Abs(tf.OriginalOrder.QuantityExchange);
            }
            else
            {
                derErder.Amount = Math.Abs(amendOrder.Quantity.Value);
            }

            derErder.Price = amendOrder.Price;

            Deribit_Order deribitFeedback = null;

            try
            {
                tf.TradeState = TradeState.Sending;
                deribitFeedback = await DeribitPrivateExchange.EditOrder(derErder);
            }
            catch (ExchangeException ex)
            {
                // Failed feedback carries the raw exchange error. The message is populated and
                // extended only when Deribit returned an error message.
                tf.TradeState = TradeState.Failed;
                tf.ExchangeFeedback = ex.ExchangeError.ToString();
                if (!string.IsNullOrEmpty(ex.ExchangeError?.ExchangeErrorMessage))
                {
                    tf.PopulateFailedTradeFeedbackFromExchangeException(ex);
                    if (tf.ErrorMessage.Contains("too_low") || tf.ErrorMessage.Contains("too_high"))
                    {
                        tf.ErrorMessage += " - this is due to Deribit trading engine bandwidths and is likely to be an illiquid instrument. Please trade with caution and consider your market impact, particularly when using algos.";
                    }
                }

                await ProvideTradingFeedback(tf);
                return tf;
            }

            tf.ExchangeFeedback = deribitFeedback;
            tf.TradeState = TradeState.Successful;

            await ProvideTradingFeedback(tf);

            return tf;
        }

        #endregion

        #region Account Setup

        /// <summary>
        /// Marks this key's account as main when the Deribit summary type is "main";
        /// GetMainAccountIfLoaded on other instances filters on this flag.
        /// </summary>
        public async Task CheckIfMainAccount()
        {
            var accountSummary = await DeribitPrivateExchange.GetDeribitAccountSummary();
            _swExchangeInfo.IsMainAccount = accountSummary.Type == "main";
            await NotifySWExchangeInfoChanged();
        }

        public override Task<bool> SupportsAccountTransfers()
        {
            return Task.FromResult(true);
        }

        /* Method to return supported transfers for this account. 
         * Only included from and to pairs that can be supported with available balance > 0 */
        public override async Task<ConcurrentHashSet<SupportedAccountTransfer>> GetSupportedAccountTransfers()
        {
            // Transfer permissions and the account summary are fetched on every call. A non-main
            // summary takes the sub-account path, and a main one takes the main-account path.
            var hasTransferPermissions = await DeribitPrivateExchange.GetDeribitAccountTransferPermissions(base.Key.Id);
            var accountSummary = await DeribitPrivateExchange.GetDeribitAccountSummary();

            if (accountSummary.Type != "main")
            {
                return await LoadDeribitSubAccountTransfers(hasTransferPermissions, accountSummary);
            }

            return await LoadDeribitMainAccountTransfers(hasTransferPermissions);
        }

        // Load in all main account transfers.
        private async Task<ConcurrentHashSet<SupportedAccountTransfer>> LoadDeribitMainAccountTransfers(bool hasTransferPermissions)
        {
            // For a main key, each account Deribit lists is cached in _subAccounts by system name,
            // with balances refreshed from its portfolio. Each non-main account then adds a pair
            // of transfers to and from "Main Account". An empty list returns an empty set and
            // leaves _subAccounts untouched.
            var subAccounts = await DeribitPrivateExchange.GetSubAccounts();

            if (subAccounts.Count > 0)
            {
                ConcurrentHashSet<SupportedAccountTransfer> supportedAccountTransfers = new();

                foreach (var account in subAccounts)
                {
                    // An account already cached keeps its name, id and main flag; only its
                    // balances are refreshed. An account of type "main" is stored with
                    // IsMainAccount true, which GetMainAccountIfLoaded looks for.
                    if (!_subAccounts.TryGetValue(account.SystemName, out var swSubAccount))
                    {
                        swSubAccount = new SWSubAccount();
                        swSubAccount.AccountName = account.SystemName;
                        swSubAccount.AccountId = account.Id.ToString();
                        swSubAccount.IsMainAccount = account.Type == "main";

                        _subAccounts.TryAdd(account.SystemName, swSubAccount);
                    }

                    if (account.Portfolio != null)
                    {

                        foreach (var deribit_balance in account.Portfolio)
                        {
                            // Portfolio keys are upper-cased before the Future balance key is
                            // built, so "btc" and "BTC" share one balance.
                            var currencyShortName = deribit_balance.Key.ToUpper();
                            var key = GetBalanceKey(ExchangeInstrumentKind.Future, currencyShortName, "");

                            if (!swSubAccount.Balances.TryGetValue(key, out var swBalance))
                            {
                                swBalance = GetNewSWBalance(key);
                                swBalance.Tag = deribit_balance;
                                swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Future;
                                SetBaseCurrencyOnSWBalance(swBalance, currencyShortName);
                                await SetSWBalanceDisplayBaseCurrency(swBalance, false);

                                swSubAccount.Balances.TryAdd(key, swBalance);
                            }

                            // Unlike UpdateBalances, the wallet balance is read directly here, and
                            // Available is the withdrawable amount.
                            swBalance.BaseCurrency_WalletBalance = deribit_balance.Value.Balance;
                            swBalance.BaseCurrency_InitialMargin = deribit_balance.Value.InitialMargin;
                            swBalance.BaseCurrency_VariationMargin = deribit_balance.Value.MaintenanceMargin;
                            swBalance.BaseCurrency_NAV = deribit_balance.Value.Equity;
                            swBalance.BaseCurrency_Available = deribit_balance.Value.AvailableWithdrawalFunds;
                        }
                    }

                    if (account.Type != "main")
                    {
                        // Coins offered out of main are those with a positive available amount in
                        // this instance's own _balances. With BTC available 0.5 and ETH available
                        // 0, only BTC is offered.
                        var balancesAvailableForWithdraw = _balances.Values.Where(b => b.BaseCurrency_Available > 0).Select(b => b.BaseCurrency).ToList();

                        supportedAccountTransfers.Add(new SupportedAccountTransfer()
                        {
                            FromAccountName = "Main Account",
                            ToAccountName = account.SystemName,
                            FromExchangeInstrumentKind = ExchangeInstrumentKind.Future,
                            ToExchangeInstrumentKind = ExchangeInstrumentKind.Future,
                            TransferableCoins = balancesAvailableForWithdraw,
                            HasApiKeyPermissions = hasTransferPermissions
                        });

                        // Coins offered back to main come from the sub account's portfolio
                        // balances refreshed above.
                        var subAccountBalancesAvailableForWithdraw = swSubAccount.Balances.Values.ToList().Where(b => b.BaseCurrency_Available > 0).Select(b => b.BaseCurrency).ToList();

                        supportedAccountTransfers.Add(new SupportedAccountTransfer()
                        {
                            FromAccountName = account.SystemName,
                            ToAccountName = "Main Account",
                            FromExchangeInstrumentKind = ExchangeInstrumentKind.Future,
                            ToExchangeInstrumentKind = ExchangeInstrumentKind.Future,
                            UserWarningMessage = "Note: Deribit requires that you load and select sub account keys in order to transfer from sub account to main account.",
                            TransferableCoins = subAccountBalancesAvailableForWithdraw,
                            HasApiKeyPermissions = hasTransferPermissions
                        });
                    }
                }

                return supportedAccountTransfers;
            }

            return new();
        }

        // Add in transfers for sub accounts.

        private async Task<ConcurrentHashSet<SupportedAccountTransfer>> LoadDeribitSubAccountTransfers(bool hasTransferPermissions, Deribit_AccountSummary accountSummary)
        {
            // Add in this account
            var subAccount = new SWSubAccount();
            // For a sub-account key, this account is registered in _subAccounts with this
            // instance's _balances. Its system name becomes _subAccountName, which
            // GetMainAccountIfLoaded needs before it can match a main instance.
            subAccount.AccountName = accountSummary.System_Name;
            subAccount.AccountId = accountSummary.Id.ToString();
            subAccount.Balances = this._balances;

            _subAccountName = accountSummary.System_Name;
            _subAccounts.TryAdd(_subAccountName, subAccount);

            // Now find and add the main account if it's already been loaded.
            var mainAccount = await GetMainAccountIfLoaded();

            // _mainAccountName is set only when a loaded main instance already lists this sub
            // account. Otherwise the transfer to main carries a warning, and AccountTransfer
            // cannot target "Main Account".
            if (mainAccount != null)
            {
                _subAccounts.TryAdd(mainAccount.AccountName, mainAccount);
                _mainAccountName = mainAccount.AccountName;
            }

            // Then add the two transfer options.
            ConcurrentHashSet<SupportedAccountTransfer> supportedAccountTransfers = new();

            var balancesAvailableForWithdraw = _balances.Values.Where(b => b.BaseCurrency_Available > 0).Select(b => b.BaseCurrency).ToList();

            supportedAccountTransfers.Add(new SupportedAccountTransfer()
            {
                FromAccountName = _subAccountName,
                ToAccountName = "Main Account",
                FromExchangeInstrumentKind = ExchangeInstrumentKind.Future,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.Future,
                UserWarningMessage = string.IsNullOrEmpty(_mainAccountName) ? "Note: Deribit requires that you have main account keys loaded in order to transfer from sub account to main account." : "",
                TransferableCoins = balancesAvailableForWithdraw,
                HasApiKeyPermissions = hasTransferPermissions
            });

            // The main-to-sub entry has no TransferableCoins set.
            supportedAccountTransfers.Add(new SupportedAccountTransfer()
            {
                FromAccountName = "Main Account",
                ToAccountName = _subAccountName,
                FromExchangeInstrumentKind = ExchangeInstrumentKind.Future,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.Future,
                UserWarningMessage = "Deribit requires that you load and select main account keys to transfer from main account to sub account.",
                HasApiKeyPermissions = hasTransferPermissions

            });

            return supportedAccountTransfers;
        }

        /// <summary>
        /// Sends funds to another account with a Deribit sub-account transfer. "Main Account" maps
        /// to _mainAccountName, and any other name must be a key in _subAccounts. Every exit,
        /// success or failure, reports through ProvideAccountTransferFeedback.
        /// </summary>
        public override async Task<SWTransferFeedback> AccountTransfer(SWAccountTransfer transfer)
        {
            var transferFeedback = new SWTransferFeedback();
            transferFeedback.ExchangeName = PrivateExchange.ExchangeName;
            transferFeedback.ExchangeSite = PrivateExchange.ExchangeSite;

            if (!Bob.TryGetSWCurrency(transfer.CurrencySW, out SWCurrencyDTO swCodeNameObject))
            {
                transferFeedback.Success = false;
                transferFeedback.ErrorMessage = "Could not retrieve SWCurrency from CurrencySW " + transfer.CurrencySW + " on Exchange " + PrivateExchange.ExchangeName.ToString();
                await ProvideAccountTransferFeedback(transferFeedback, transfer);
                return transferFeedback;
            }

            transferFeedback.CurrencySW = swCodeNameObject.CurrencySW;

            var request = new Deribit_Subaccount_Transfer();
            request.Currency = swCodeNameObject.CurrencyExchange;
            request.Amount = transfer.Amount;

            var destinationName = transfer.ToAccountName == "Main Account" ? _mainAccountName : transfer.ToAccountName;
            if (destinationName == null)
            {
                transferFeedback.Success = false;
                transferFeedback.ErrorMessage = "Could not retrieve subAccountName from ToAccountName " + transfer.ToAccountName + " on Exchange " + PrivateExchange.ExchangeName.ToString();
                await ProvideAccountTransferFeedback(transferFeedback, transfer);
                return transferFeedback;
            }

            if (!_subAccounts.TryGetValue(destinationName, out var destinationSubAccount))
            {
                transferFeedback.Success = false;
                transferFeedback.ErrorMessage = "Could not retrieve SWSubAccount from account name " + destinationName + " on Exchange " + PrivateExchange.ExchangeName.ToString();
                await ProvideAccountTransferFeedback(transferFeedback, transfer);
                return transferFeedback;
            }

            // AccountId is stored as text and converted back to an int here. Convert.ToInt32
            // throws on non-numeric text, and this line is outside the ExchangeException handler.
            request.Destination = Convert.ToInt32(destinationSubAccount.AccountId);

            try
            {
                var response = await DeribitPrivateExchange.SubAccountTransfer(request);

                // Success requires the response state "confirmed"; any other state is reported as
                // a failure with no error message.
                transferFeedback.Success = response.State == "confirmed";
            }
            catch (ExchangeException ex)
            {
                transferFeedback.Success = false;
                transferFeedback.ExchangeFeedback = ex.ExchangeError.ToString();
                transferFeedback.ErrorMessage = ex.ExchangeError.ExchangeErrorMessage;
                await ProvideAccountTransferFeedback(transferFeedback, transfer);
                return transferFeedback;
            }

            await ProvideAccountTransferFeedback(transferFeedback, transfer);
            return transferFeedback;
        }

        /// <summary>
        /// Looks for another loaded Deribit instance flagged as main whose sub accounts already
        /// include _subAccountName. It refreshes that instance by calling its
        /// GetSupportedAccountTransfers, then returns its entry flagged as main, or null when no
        /// instance matches. The match uses that instance's sub accounts as they were before the
        /// refresh.
        /// </summary>
        public async Task<SWSubAccount> GetMainAccountIfLoaded()
        {
            var deribitAccounts = _subWay.GetLoadedSWExchangesBase();

            deribitAccounts = deribitAccounts.Where(x => x is DeribitSWExchange && x.SWExchangeInfo.IsMainAccount && x.GetSubAccountsInternal().Select(a => a.AccountName).Contains(_subAccountName)).ToList();
            var mainDeribitAccount = deribitAccounts.FirstOrDefault();

            if (mainDeribitAccount == null)
            {
                return null;
            }

            await mainDeribitAccount.GetSupportedAccountTransfers();

            return mainDeribitAccount.GetSubAccountsInternal().Where(a => a.IsMainAccount).FirstOrDefault();
        }

        /// <summary>
        /// Maps Deribit order type strings; an unknown string is logged once and gives
        /// OrderType.Unknown.
        /// </summary>
        private async Task<OrderType> GetOrderType(string orderType)
        {
            switch (orderType)
            {
                case "limit":
                    return OrderType.Limit;
                case "market":
                    return OrderType.Market;
                case "stop_limit":
                    return OrderType.StopLimit;
                case "stop_market":
                    return OrderType.StopLossMarket;
                case "take_limit":
                    return OrderType.TakeProfitLimit;
                case "take_market":
                    return OrderType.TakeProfitMarket;
                case "trailing_stop":
                    return OrderType.TrailingStop;
                default:
                    await Logger.LogWarningMessageOnce("Could not determine OrderType for an order on " + Key.ExchangeName.ToString() + " from the string " + orderType);
                    break;
            }

            return OrderType.Unknown;
        }

        /// <summary>
        /// An unknown or null trigger string is logged once and gives TriggerReferencePrice.None.
        /// </summary>
        private async Task<TriggerReferencePrice> GetTriggerType(string triggerType)
        {
            switch (triggerType)
            {
                case "index_price":
                    return TriggerReferencePrice.IndexPrice;
                case "mark_price":
                    return TriggerReferencePrice.MarkPrice;
                case "last_price":
                    return TriggerReferencePrice.LastPrice;
                default:
                    await Logger.LogWarningMessageOnce("Could not determine OrderType for an order on " + Key.ExchangeName.ToString() + " from the string " + triggerType);
                    break;
            }

            return TriggerReferencePrice.None;
        }

        /// <summary>
        /// Untriggered conditional orders count as Received and triggered ones as Open; an unknown
        /// string gives OrderState.Unknown.
        /// </summary>
        private async Task<OrderState> GetOrderState(string orderState)
        {
            switch (orderState)
            {
                case "open":
                    return OrderState.Open;
                case "filled":
                    return OrderState.Filled;
                case "rejected":
                    return OrderState.Rejected;
                case "cancelled":
                    return OrderState.Cancelled;
                case "untriggered":
                    return OrderState.Received;
                case "triggered":
                    return OrderState.Open;
                default:
                    await Logger.LogWarningMessageOnce("Could not determine OrderState for an order on " + Key.ExchangeName.ToString() + " from the string " + orderState);
                    break;
            }

            return OrderState.Unknown;
        }

        /// <summary>
        /// good_til_day maps to GTD, a value PlaceOrder_Internal never sends; an unknown string
        /// gives TimeInForce.Unknown.
        /// </summary>
        private async Task<TimeInForce> GetTimeInForce(string timeInForce)
        {
            switch (timeInForce)
            {
                case "good_til_cancelled":
                    return TimeInForce.GTC;
                case "good_til_day":
                    return TimeInForce.GTD;
                case "fill_or_kill":
                    return TimeInForce.FOK;
                case "immediate_or_cancel":
                    return TimeInForce.IOC;
                default:
                    await Logger.LogWarningMessageOnce("Could not determine TimeInForce for an order on " + Key.ExchangeName.ToString() + " from the string " + timeInForce);
                    break;
            }

            return TimeInForce.Unknown;
        }

        /// <summary>
        /// Only a Balances completion is acted on, by marking balances loaded.
        /// SubscribeToBalanceDeltas checks the same flag, so if this runs first that method skips
        /// its account-summary subscription.
        /// </summary>
        private async void DeribitPrivateExchange_SWBPODone(object sender, SWDataType e)
        {
            try
            {
                if (e == SWDataType.Balances)
                {
                    _swExchangeInfo.BalancesLoaded = true;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error(ex, nameof(DeribitPrivateExchange_SWBPODone));
                }
                catch (Exception) { }
            }
        }

        #endregion

        #region Miscellaneous

        /// <summary>
        /// Marks the info disposed first, then stops the fast push timer, detaches the BPO handler
        /// and drops the price subscriptions made with OnSWPrice, before the base cleans up.
        /// </summary>
        public override void Dispose()
        {
            _swExchangeInfo.IsDisposed = true;
            _fastChangingDataPushingTimer?.Dispose();
            _fastChangingDataPushingTimer = null;

            if (DeribitPrivateExchange != null)
            {
                DeribitPrivateExchange.SWBPODone -= DeribitPrivateExchange_SWBPODone;
            }

            UnsubscribeFromAllSWPricesInTheBackground(OnSWPrice);

            base.Dispose();
        }

        #endregion
    }
}
