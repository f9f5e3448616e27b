/*
 * Connects a Coinbase spot account to the engine's exchange model. Coinbase balance breakdowns,
 * socket order messages and REST orders become the SWBalance, SWOrder and SWFill collections kept
 * by SWExchangeBase. Engine place, amend, cancel and transfer requests become Coinbase DTOs sent
 * through CoinbasePrivateExchange. Init_Internal loads portfolio instruments, runs the common
 * setup, then starts two self-rescheduling timers: one polls balances, the other reconciles open
 * orders. Both order paths check message time against the stored order before applying it. After
 * cancels and transfers an extra balance fetch is tried under a small request budget that the
 * balance timer resets.
 */
using ConcurrentCollections;
using Microsoft.IdentityModel.Tokens;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.Coinbase;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.Enums;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.GeneralFeedback;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using System.Text;

namespace MITEVEX.Engine.Exchanges.Coinbase
{
    /// <summary>
    /// Spot-only adapter: every order path builds its UniqueExchangeSymbol with
    /// ExchangeInstrumentKind.Spot, and every newly created SWOrder is marked PositionSide.Long.
    /// </summary>
    internal class CoinbaseSWExchange : SWExchangeBase
    {
        /// <summary>
        /// Casts the base PrivateExchange on every access, so the instance passed to the
        /// constructor must really be a CoinbasePrivateExchange, or each use throws
        /// InvalidCastException.
        /// </summary>
        private CoinbasePrivateExchange _coinbasePrivateExchange { get => (CoinbasePrivateExchange)PrivateExchange; }
        /// <summary>
        /// Product ID to product record, taken from the portfolio's SPOT product list.
        /// PerformAdditionalChangesToAccountInstrument treats a symbol missing from this map as not
        /// tradeable.
        /// </summary>
        private SWConcDictionary<string, CoinbaseInstrument> _portfolioInstruments = new SWConcDictionary<string, CoinbaseInstrument>();
        /// <summary>
        /// One-shot timer that its own callback re-arms. Dispose sets it to null, which turns the
        /// re-arm in the callback's finally into a no-op.
        /// </summary>
        private Timer? _balancesTimer;
        /// <summary>
        /// Number of ad hoc balance fetches allowed between resets. Example: after two fetches
        /// _balanceRequests is 2, so a third call sets _waitingForBalancesTimer instead of
        /// fetching.
        /// </summary>
        private int _balanceRequestLimit = 2;
        /// <summary>
        /// Counts ad hoc fetches. Only a balance tick that finds _waitingForBalancesTimer set
        /// resets it to zero, so one or two fetches carry over from tick to tick until the limit is
        /// reached.
        /// </summary>
        private int _balanceRequests = 0;
        /// <summary>
        /// Makes the compare-and-increment of _balanceRequests in
        /// GetAdhocBalancesWithinRequestLimit one step, so two concurrent callers cannot both pass
        /// the limit check.
        /// </summary>
        private SemaphoreSlim _getBalancesSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Set once the budget is used up. It makes GetAdhocBalancesWithinRequestLimit return at
        /// once until the next balance tick clears it.
        /// </summary>
        private bool _waitingForBalancesTimer = false;

        /// <summary>
        /// Despite the name, this is keyed by portfolio name. GetSubAccounts stores the whole
        /// portfolio record under its name, and AccountTransfer reads the target Uuid by
        /// ToAccountName. TryAdd keeps the first record stored under a given name.
        /// </summary>
        public SWConcDictionary<string, CoinbasePortfolio> PortfolioIdToNameLookup = new SWConcDictionary<string, CoinbasePortfolio>();

        public static Dictionary<string, CoinbaseSWExchange> ClientOrderIdSubAccount = new Dictionary<string, CoinbaseSWExchange>();
        public static Dictionary<string, CoinbaseSWExchange> ExchangeOrderIdSubAccount = new Dictionary<string, CoinbaseSWExchange>();

        /// <summary>
        /// This is a lookup used to assign balances to "spot" or "staking" instruments. 
        /// The Key is the account uuid provided by Coinbase and the value is the SWCurrency.CurrencyExchange. 
        /// If the value (SWCurrency.CurrencyExchange) matches the asset symbol as returned by Coinbase in the account balance, it is a spot balance. 
        /// Else, it's a staking balance.
        /// </summary>
        private SWConcDictionary<string, string> _spotAssetUUID = new SWConcDictionary<string, string>();

        /// <summary>
        /// Passes every dependency straight to SWExchangeBase. Coinbase-specific state is prepared
        /// later, in Init_Internal.
        /// </summary>
        public CoinbaseSWExchange(
            PrivateExchangeBase privateExchangeBase,
            ExchangeServicePackage exchangeServicePackage,
            SubWay subWay,
            ClassificationHelper classificationHelper,
            SWFunnel sWFunnel)
            : base(privateExchangeBase, exchangeServicePackage, subWay, classificationHelper, sWFunnel)
        { }

        /// <summary>
        /// Loads _portfolioInstruments before the common setup, because
        /// PerformAdditionalChangesToAccountInstrument marks any instrument missing from it as not
        /// tradeable. Timers start only after the common setup completes.
        /// </summary>
        protected override async Task Init_Internal()
        {
            await GetPortfolioInstruments();
            await Init_Internal_Common();
            SetupTimers();
            _swExchangeInfo.PositionsLoaded = true; //Doesn't apply to Coinbase so we will set it to true.
            // Publishes the PositionsLoaded flag set just above, so listeners stop waiting on
            // positions for this exchange.
            await NotifySWExchangeInfoChanged();
        }

        /// <summary>
        /// Both timers are created with no due time and then armed once for 5 seconds. Each
        /// callback re-arms its own timer in finally, so runs never overlap, and each interval
        /// counts from the end of the previous run rather than its start.
        /// </summary>
        private void SetupTimers()
        {
            _bpoReconTimer = new Timer(BPOReconTimer_Tick);
            _bpoReconTimer?.Change(5000, Timeout.Infinite);

            _balancesTimer = new Timer(BalancesTimer_Tick);
            _balancesTimer?.Change(5000, Timeout.Infinite);
        }

        /// <summary>
        /// Runs 5 seconds after startup and then 30 seconds after each run finishes. It re-reads
        /// open orders over REST, which also reconciles them, and then removes finished unfilled
        /// orders. Because it is async void, it must catch everything itself; the nested try stops
        /// a logging failure from escaping onto the timer thread.
        /// </summary>
        private async void BPOReconTimer_Tick(object state)
        {
            try
            {
                // Returning while offline still passes through finally, so polling resumes on the
                // next 30-second arm without any extra handling.
                if (!_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck)
                    return;

                await GetOpenRestOrders();
                await RemoveCompletedUnfilledOrdersIfNecessary();
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error(ex, "BPOReconTimer_Tick");
                }
                catch (Exception) { }
            }
            finally
            {
                // Re-armed only after the work completes. Timeout.Infinite as the period makes
                // each arm fire exactly once.
                _bpoReconTimer?.Change(30000, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Balance poll, repeating 5 seconds after each run completes. It clears an exhausted ad
        /// hoc budget, refreshes the account-UUID map, pulls the current portfolio breakdown, then
        /// asks the private exchange to refresh its portfolio list. The UUID map is refreshed
        /// before the breakdown so UpdateBalances can classify a newly opened account as spot in
        /// the same tick.
        /// </summary>
        protected async void BalancesTimer_Tick(object state)
        {
            try
            {
                // Stops work after disposal. Because _balancesTimer is null by then, the finally
                // block's re-arm does nothing and the poll ends.
                if (_swExchangeInfo.IsDisposed)
                    return;

                if (!_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck)
                    return;

                // The only place the budget resets, and only when it was exhausted. Example: two
                // ad hoc fetches, then a third call sets the flag; this tick sets _balanceRequests
                // to 0, so two more fetches are allowed before the next wait.
                if (_waitingForBalancesTimer)
                {
                    _waitingForBalancesTimer = false;
                    _balanceRequests = 0;
                }

                await SetSpotUUIDsDictionaryForSpotAndStakingDifferentiation();

                await GetAccountsAndBalancesAndUpdate();

                await _coinbasePrivateExchange.UpdatePortfolioList();
            }
            catch (Exception ex)
            {
                // Any failure in the steps above skips the remaining steps for this tick. The
                // message is logged as a warning, and the nested try keeps a logging failure
                // inside this async void method.
                try
                {
                    await Logger.LogWarningMessageOnce(ex.Message);
                }
                catch (Exception) { }
            }
            finally
            {
                // Re-arms even after an exception or an early return, so one failed tick never
                // stops the balance poll.
                _balancesTimer?.Change(5000, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Records each Coinbase account UUID with its currency symbol. TryAdd never overwrites, so
        /// the first currency seen for a UUID stays for the life of this instance, and UUIDs of
        /// closed accounts remain in the map.
        /// </summary>
        private async Task SetSpotUUIDsDictionaryForSpotAndStakingDifferentiation()
        {
            var coinbaseAccounts = await _coinbasePrivateExchange.GetCoinbaseAccountsAndBalances();

            foreach (var coinbaseAccount in coinbaseAccounts)
            {
                _spotAssetUUID.TryAdd(coinbaseAccount.Uuid, coinbaseAccount.Currency);
            }
        }

        /// <summary>
        /// Transfers are offered only when the API key allows them and at least one balance has
        /// been loaded.
        /// </summary>
        public override async Task<bool> SupportsAccountTransfers()
        {
            if (_coinbasePrivateExchange.CurrentKeyInfo.CanTransfer == false)
            {
                return false;  //No need to log here as Coinbase can disable transfers for new API keys due to not using IP related security    
            }
            else if (_balances.Count < 1)
            {
                // _balances.Count includes zeroed and staking entries, because UpdateBalances
                // zeroes stale balances rather than removing them. This branch is reached only
                // when no balance has ever been stored.
                await Logger.LogWarningMessageOnce(
                    "The loaded Coinbase portfolio has no balances. This account will be excluded as a source in wallet transfers.");
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Always passes includeSnapshot as false to the base, whatever the caller asked. The
        /// semaphore and the BalancesLoaded flag make sure only the first caller opens the Coinbase
        /// balance snapshot subscription; later callers only register their callback with the base.
        /// </summary>
        public override async Task SubscribeToBalanceDeltas(SWSubscribeType subscribeType, Func<SWBalanceNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToBalanceDeltas(subscribeType, callBack, false);

            try
            {
                await _balancesSubscriptionSemaphore.WaitAsync();

                if (!_swExchangeInfo.BalancesLoaded)
                {
                    await _coinbasePrivateExchange.SubscribeToBalanceSnapshots(SWSubscribeType.Subscribe, OnBalances);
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
        /// Fetches the breakdown of the portfolio the API key belongs to and feeds it, wrapped in a
        /// one-element list, through the same UpdateBalances path as socket snapshots.
        /// UpdateBalances zeroes every key missing from its input, so this call treats that one
        /// portfolio as the full set of balances.
        /// </summary>
        private async Task GetAccountsAndBalancesAndUpdate()
        {
            var breakdown = await _coinbasePrivateExchange.GetCoinbasePortfolioBreakdown(_coinbasePrivateExchange.CurrentKeyInfo.PortfolioId);
            await UpdateBalances(new List<CoinbasePortfolioBreakdown> { breakdown });
        }

        /// <summary>
        /// Extra balance fetch used after cancels and transfers, limited to _balanceRequestLimit
        /// fetches per timer reset. The flag check before the semaphore is a quick exit; the count
        /// check inside the semaphore makes the real decision.
        /// </summary>
        private async Task GetAdhocBalancesWithinRequestLimit()
        {
            if (_waitingForBalancesTimer)
                return;

            try
            {
                await _getBalancesSemaphore.WaitAsync();

                // Counted only after the fetch returns. If the fetch throws, the exception
                // propagates to the caller and the request is not counted.
                if (_balanceRequests < _balanceRequestLimit)
                {
                    await GetAccountsAndBalancesAndUpdate();

                    _balanceRequests++;
                }
                else
                {
                    // Sets the flag instead of fetching, so callers return immediately until
                    // BalancesTimer_Tick resets the budget.
                    _waitingForBalancesTimer = true;
                }
            }
            finally
            {
                _getBalancesSemaphore?.Release();
            }
        }

        /// <summary>
        /// Socket callback registered in SubscribeToBalanceDeltas. Snapshots go through the same
        /// UpdateBalances path as REST breakdowns, so the zeroing rule applies to them too.
        /// </summary>
        private async Task OnBalances(List<CoinbasePortfolioBreakdown> balances)
        {
            await UpdateBalances(balances);
        }

        /// <summary>
        /// Classifies each spot position as spot or staking, writes it into _balances and records
        /// its key. It then zeroes every stored balance whose key was not recorded and notifies
        /// once at the end. Example: if spot BTC and staking ETH are stored and this input lists
        /// only BTC, the staking ETH entry is set to zero rather than removed.
        /// </summary>
        private async Task UpdateBalances(List<CoinbasePortfolioBreakdown> portfolioBreakdownList)
        {
            var balancesToKeep = new HashSet<string>();
            foreach (CoinbasePortfolioBreakdown portfolioBreakdown in portfolioBreakdownList)
            {
                foreach (CoinbaseSpotPosition spotPosition in portfolioBreakdown.Breakdown.SpotPositions)
                {
                    // A position counts as spot only when its account UUID is already known and
                    // maps to the same asset symbol. Unknown UUIDs and mismatched symbols both
                    // fall through to the staking branch below.
                    if (_spotAssetUUID.TryGetValue(spotPosition.AccountUuid, out var asset))
                    {
                        if (asset == spotPosition.Asset)
                        {
                            //Update spot balances
                            await UpdateSpotBalance(portfolioBreakdown, spotPosition, balancesToKeep);
                            continue;
                        }
                    }

                    //Update staking balances
                    await UpdateStakingBalance(portfolioBreakdown, spotPosition, balancesToKeep);
                }
            }

            //Zero out balances no longer on Coinbase
            foreach (var key in _balances.Keys)
            {
                // Zeroed entries stay in _balances under their key, so they still appear in
                // _balances.Count and can be filled again by a later update.
                if (!balancesToKeep.Contains(key))
                {
                    if (_balances.TryGetValue(key, out var balance))
                    {
                        balance.SetToZero();
                    }
                }
            }

            // Sent once per input, after every position and every zeroing has been applied.
            await NotifyBalancesChanged();
        }

        /// <summary>
        /// Creates the spot SWBalance the first time a key is seen, then applies the new figures
        /// only if the breakdown's REST request time passes
        /// ShouldUpdateSWBalanceBasedOnSWUpdateTime. The key goes into keysToKeep before that
        /// check, so a balance skipped as stale is still protected from zeroing.
        /// </summary>
        private async Task UpdateSpotBalance(CoinbasePortfolioBreakdown portfolioBreakdown, CoinbaseSpotPosition spotPosition, HashSet<string> keysToKeep)
        {
            string key = GetBalanceKey(ExchangeInstrumentKind.Spot, spotPosition.Asset);

            keysToKeep.Add(key);

            if (!_balances.TryGetValue(key, out SWBalance? swBalance))
            {
                //The SWEngine loads balances on startup and this should not be an issue,
                //however, it will be hit in a scenario where a new balance comes across in the socket
                //that was not retrieved on load.
                swBalance = GetNewSWBalance(key);
                // The base currency is set from the Coinbase asset symbol before the display
                // currency, since SetSWBalanceDisplayBaseCurrency receives the balance after this
                // call.
                SetBaseCurrencyOnSWBalance(swBalance, spotPosition.Asset);

                await SetSWBalanceDisplayBaseCurrency(swBalance, false);

                //Update Account Snapshot 
                swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;

                swBalance.LastUpdateTimeUTC = SWDateTime.UTCNow;
                _balances.TryAdd(key, swBalance);
            }

            // A stale breakdown leaves Tag and all amounts from the previous update untouched.
            if (!await ShouldUpdateSWBalanceBasedOnSWUpdateTime(portfolioBreakdown.RestRequestTimeUTC, swBalance, false)) return;

            swBalance.Tag = spotPosition;

            //At the time of writing, Coinbase doesn't supply funding, total, or staked amounts.
            //Only the crypto balances. So we must make the assumption that the balance is
            //the balance the user has available to trade.
            swBalance.BaseCurrency_WalletBalance = spotPosition.TotalBalanceCrypto.HasValue ? spotPosition.TotalBalanceCrypto.Value : swBalance.BaseCurrency_WalletBalance;
            // NAV mirrors the wallet balance because the breakdown gives no separate valuation to
            // use.
            swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance;
            // A missing AvailableToTradeCrypto keeps the previous available amount. The staking
            // path falls back to zero instead.
            swBalance.BaseCurrency_Available = spotPosition.AvailableToTradeCrypto ?? swBalance.BaseCurrency_Available;
        }

        /// <summary>
        /// Same flow as UpdateSpotBalance, but under a Staking key. A spot balance and a staking
        /// balance of the same asset are therefore stored side by side, because GetBalanceKey
        /// receives a different instrument kind for each.
        /// </summary>
        private async Task UpdateStakingBalance(CoinbasePortfolioBreakdown portfolioBreakdown, CoinbaseSpotPosition spotPosition, HashSet<string> keysToKeep)
        {
            string key = GetBalanceKey(ExchangeInstrumentKind.Staking, spotPosition.Asset);

            keysToKeep.Add(key);

            if (!_balances.TryGetValue(key, out SWBalance? swBalance))
            {
                //The SWEngine loads balances on startup and this should not be an issue,
                //however, it will be hit in a scenario where a new balance comes across in the socket
                //that was not retrieved on load.
                swBalance = GetNewSWBalance(key);
                SetBaseCurrencyOnSWBalance(swBalance, spotPosition.Asset);

                await SetSWBalanceDisplayBaseCurrency(swBalance, false);

                //Update Account Snapshot 
                swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Staking;

                swBalance.LastUpdateTimeUTC = SWDateTime.UTCNow;
                _balances.TryAdd(key, swBalance);
            }

            if (!await ShouldUpdateSWBalanceBasedOnSWUpdateTime(portfolioBreakdown.RestRequestTimeUTC, swBalance, false)) return;

            swBalance.Tag = spotPosition;

            //At the time of writing, Coinbase doesn't supply funding, total, or staked amounts.
            //Only the crypto balances. So we must make the assumption that the balance is
            //the balance the user has available to trade.
            if (spotPosition.TotalBalanceCrypto.HasValue) swBalance.BaseCurrency_WalletBalance = spotPosition.TotalBalanceCrypto.Value;
            swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance;
            // A missing available amount becomes 0, so staked holdings show nothing tradeable
            // unless Coinbase reports an available figure.
            swBalance.BaseCurrency_Available = spotPosition.AvailableToTradeCrypto ?? 0;
        }

        /// <summary>
        /// The first caller subscribes to the order socket and then loads open orders over REST.
        /// Subscribing first means changes made during the REST call still arrive by socket, and
        /// the time checks in both update paths decide which copy wins. Fills are marked loaded
        /// together with orders because PopulateFillsFromOrder creates them from order updates.
        /// </summary>
        public override async Task SubscribeToOrderDeltas(SWSubscribeType subscribeType, Func<SWOrderNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToOrderDeltas(subscribeType, callBack, false);

            try
            {
                await _ordersSubscriptionSemaphore.WaitAsync();

                if (!_swExchangeInfo.OrdersLoaded)
                {
                    //Kick off the subscription
                    await _coinbasePrivateExchange.SubscribeToOrders(SWSubscribeType.Subscribe, OnOrders);

                    //Grab Open orders via Rest
                    await GetOpenRestOrders();

                    _swExchangeInfo.OrdersLoaded = true;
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
        /// Requests only orders with status OPEN and merges them with reconciliation turned on. The
        /// set of returned IDs goes to ReconcileOrdersAndUpdateIfNecessary together with QueryOrder
        /// and UpdateOrdersFromRest for follow-up on orders missing from that set.
        /// </summary>
        public async Task GetOpenRestOrders()
        {
            //Grab Open orders via Rest
            List<CoinbaseRestOrder> restOrders = await _coinbasePrivateExchange
                .GetCoinbaseOrders(new List<string>() { "OPEN" });

            await UpdateOrdersFromRest(restOrders, true);
        }

        /// <summary>
        /// Socket messages never trigger reconciliation; only REST callers pass enforceRecon as
        /// true.
        /// </summary>
        private async Task OnOrders(List<CoinbaseSocketOrder> orders) => await UpdateOrders(orders, false);

        /// <summary>
        /// Merges socket order messages into _orders. For each message it resolves the spot
        /// instrument, creates the SWOrder on first sight, and drops the message if it is older
        /// than the stored order or reports a smaller cumulative quantity. Otherwise it updates
        /// state, time in force, type, quantities, fills and price. Fills from every message are
        /// collected and published in a single NotifyFills call before NotifyOrdersChanged.
        /// </summary>
        private async Task UpdateOrders(List<CoinbaseSocketOrder> orders, bool enforceRecon)
        {
            if (orders == null || orders.Count <= 0) return;

            List<SWFill> swFills = new List<SWFill>();

            foreach (CoinbaseSocketOrder cbOrder in orders)
            {
                // Messages without an exchange order ID cannot be keyed in _orders and are skipped
                // after a one-time warning.
                if (string.IsNullOrEmpty(cbOrder.OrderId))
                {
                    await Logger.LogWarningMessageOnce($"Sandwich encountered a null order ID for a spot order on Coinbase.", cbOrder);
                    continue;
                }

                UniqueExchangeSymbol uniqueInstrumentSymbol = new UniqueExchangeSymbol(cbOrder.ProductId, ExchangeInstrumentKind.Spot);


                // The instrument lookup runs before the _orders check, so a message for an unknown
                // product is skipped even when that order is already stored.
                bool foundInstrument = Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(
                    uniqueInstrumentSymbol, out SWInstrument swInstrument
                );

                if (!foundInstrument)
                {
                    await Logger.LogWarningMessageOnce($"Unable to retrieve SWInstrument from UniqueExchangeSymbol {uniqueInstrumentSymbol} on Coinbase. This order will not be shown.", cbOrder);
                    continue;
                }

                if (!_orders.TryGetValue(cbOrder.OrderId, out SWOrder? swOrder))
                {
                    swOrder = GetNewSWOrder(cbOrder.OrderId);

                    // ClientOrderId is copied before
                    // AssignSourceGuidAndCreationSourceIfClientOrderIdExists runs, because that
                    // call depends on the client order ID being present.
                    if (!string.IsNullOrEmpty(cbOrder.ClientOrderId))
                        swOrder.ClientOrderId = cbOrder.ClientOrderId;

                    swOrder.PositionSide = PositionSide.Long;
                    swOrder.TriggerReferencePrice = TriggerReferencePrice.None;
                    swOrder.SymbolExchange = cbOrder.ProductId;
                    swOrder.SymbolSW = swInstrument.SymbolSW;
                    swOrder.InstrumentHashCode = swInstrument.HashCode;
                    swOrder.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                    swOrder.BaseCurrency = swInstrument.BaseCurrency;
                    swOrder.QuoteCurrency = swInstrument.QuoteCurrency;
                    swOrder.InstrumentKind = swInstrument.InstrumentKind;
                    swOrder.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                    swOrder.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();

                    AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);

                    _orders.TryAdd(swOrder.Id, swOrder);
                }

                // Drops a message whose socket time is older than the stored order's last update,
                // so a late message cannot roll back state that REST or a newer message already
                // set.
                if (!await ShouldUpdateSWOrderBasedOnSWUpdateTime(cbOrder.SocketMessageTimeUTC, swOrder, false))
                    continue; //The order is more updated than the message we are working with

                // Tag holds the last raw socket message applied to this order.
                swOrder.Tag = cbOrder;
                swOrder.ExchangeOrPOCOCreationTimeUTC = cbOrder.CreationTime;
                swOrder.OrderStateString = cbOrder.Status;
                swOrder.OrderState = await GetSWOrderState(cbOrder.Status);

                GetOrderTimeInForceFromSocketMessage(swOrder, cbOrder);

                if (cbOrder.CumulativeQuantity.HasValue)
                {
                    // Cumulative fill can only grow, so a value below the stored FilledQuantity
                    // marks an out-of-order message. Example: stored 0.8, message 0.5, so the rest
                    // of the update, including fills, is skipped. Fields set above this point keep
                    // the message's values.
                    bool skipOrder =
                        swOrder.FilledQuantity.HasValue
                        &&
                        Math.Abs(cbOrder.CumulativeQuantity.Value) < Math.Abs(swOrder.FilledQuantity.Value);

                    if (skipOrder) continue;
                }
                else
                {
                    // Without a cumulative quantity, fillAmount stays 0 and the quantities are not
                    // touched, but type and price are still updated below.
                    await Logger.LogWarningMessageOnce($"Unable to determine Filled Quantity for an order. Instrument: {cbOrder.ProductId} - Side: {cbOrder.OrderSide} - Exchange OrderId: {cbOrder.OrderId}");
                }

                swOrder.OrderType = await GetOrderType(cbOrder);

                // A missing leaves quantity or average price ends this order's update here. Tag,
                // state, time in force and type set above stay applied.
                if (!cbOrder.LeavesQuantity.HasValue)
                {
                    await Logger.LogWarningMessageOnce($"Unable to determine Remaining Quantity for an order. Instrument: {cbOrder.ProductId} - Side: {cbOrder.OrderSide} - Exchange OrderId: {cbOrder.OrderId}");
                    continue;
                }

                if (!cbOrder.AverageFilledPrice.HasValue)
                {
                    await Logger.LogWarningMessageOnce($"Unable to determine Average Price for an order. Instrument: {cbOrder.ProductId} - Side: {cbOrder.OrderSide} - Exchange OrderId: {cbOrder.OrderId}");
                    continue;
                }

                // Missing fees only produce a warning; the order keeps its previous ExchangeFee in
                // PopulateFillsFromOrder.
                if (!cbOrder.TotalFees.HasValue)
                {
                    await Logger.LogWarningMessageOnce($"Unable to determine Total Fees for an order. Instrument: {cbOrder.ProductId} - Side: {cbOrder.OrderSide} - Exchange OrderId: {cbOrder.OrderId}");
                }

                // The side comparison ignores case through ToUpper, and any value other than SELL
                // is treated as a buy.
                bool isSell = cbOrder.OrderSide.ToUpper() == "SELL";

                // The fill size is the growth in cumulative quantity since the stored value.
                // Example: stored 0.4, cumulative 1.0, leaves 2.0 gives fillAmount 0.6, order
                // quantity 3.0, filled 1.0 and filled quote 1.0 times the average price.
                decimal fillAmount = default;
                if (cbOrder.CumulativeQuantity.HasValue)
                {
                    // An order that has never been filled counts as 0, so its first fill equals
                    // the whole cumulative quantity.
                    decimal previousFilledAmount = swOrder.FilledQuantity.HasValue ? swOrder.FilledQuantity.Value : 0;

                    if (cbOrder.CumulativeQuantity.Value - previousFilledAmount >= 0)
                        fillAmount = cbOrder.CumulativeQuantity.Value - previousFilledAmount;

                    // Total quantity is rebuilt as filled plus remaining, so it follows any size
                    // change the exchange reports.
                    swOrder.UpdateQuantity(isSell, cbOrder.CumulativeQuantity.Value + cbOrder.LeavesQuantity.Value);
                    swOrder.UpdateFilledQuantity(isSell, cbOrder.CumulativeQuantity.Value);
                    await swOrder.UpdateFilledQuantityQuoteAndAveragePrice(Bob, isSell, cbOrder.CumulativeQuantity.Value * cbOrder.AverageFilledPrice.Value, (decimal?)cbOrder.AverageFilledPrice.Value, CurrencyConverter);
                }

                // Called even when fillAmount is 0, so fee currency and fee are refreshed on every
                // applied message.
                PopulateFillsFromOrder(swFills, cbOrder, swOrder, fillAmount);

                // Algo and bot flags are derived from the client order ID only while
                // ExecutionAlgoOrder is unset, so the first derived value stays.
                if (!swOrder.ExecutionAlgoOrder.HasValue)
                {
                    (swOrder.ExecutionAlgoOrder, swOrder.BotOrder) = ExtractAlgoAndBotOrderFromClientOrderId(swOrder.ClientOrderId);
                }

                // Runs last because it picks the price fields by the OrderType set just above.
                await PopulateOrderPrice(swOrder, cbOrder);
            }

            if (swFills.Count > 0)
                await NotifyFills(swFills);

            // Only the REST path passes true here. The reconciliation callback is
            // UpdateOrdersFromRest, so orders fetched during reconciliation return through the
            // REST merge.
            if (enforceRecon)
            {
                await this.ReconcileOrdersAndUpdateIfNecessary(
                orders.Select(p => p.OrderId).ToHashSet(),
                new List<ExchangeInstrumentKind> { ExchangeInstrumentKind.Spot },
                    _coinbasePrivateExchange.QueryOrder,
                    UpdateOrdersFromRest);
            }

            await NotifyOrdersChanged();
        }

        /// <summary>
        /// Turns a positive fill delta into one SWFill and keeps the order's fee currency and fee
        /// current. A zero delta adds no fill but still updates the fee fields below.
        /// </summary>
        private void PopulateFillsFromOrder(List<SWFill> swFills, CoinbaseSocketOrder cbOrder, SWOrder swOrder, decimal fillAmount)
        {
            //If the fillAmount == 0, it means that the order has not been filled yet. Don't generate a fill
            if (fillAmount == 0) return;

            // The key is the order ID followed by the cumulative quantity as text. Example: order
            // abc at cumulative 1.5 gives abc1.5, so a repeated message with the same cumulative
            // hits the existing entry and creates nothing.
            string fillGuid = cbOrder.OrderId + cbOrder.CumulativeQuantity.ToString();

            if (!_fills.TryGetValue(fillGuid, out SWFill? swFill))
            {
                swFill = GetNewSWFill(fillGuid);
                swFill.SourceGuid = swOrder.SourceGuid;
                swFill.ExchangeName = PrivateExchange.ExchangeName;
                swFill.OrderId = swOrder.Id;
                swFill.ClientOrderId = swOrder.ClientOrderId;
                swFill.SymbolExchange = swOrder.SymbolExchange;
                swFill.SymbolSW = swOrder.SymbolSW;
                swFill.QuantityExchangeUnit = swOrder.QuantityExchangeUnit;
                // The execution time is the local time of processing, not a timestamp from
                // Coinbase.
                swFill.ExecutionTimeUTC = SWDateTime.UTCNow;
                swFill.Tag = cbOrder;
                swFill.FilledQuantity = fillAmount;

                // The price is the order's running average fill price, not the price of this
                // increment alone.
                if (swOrder.AveragePrice.HasValue)
                    swFill.Price = swOrder.AveragePrice.Value;

                // Sell fills are stored as negative quantities, decided by the order's OrderSide.
                if (swOrder.OrderSide == OrderSide.Sell)
                    swFill.FilledQuantity *= -1;

                // Only a fill this call actually inserted is published, so a concurrent insert
                // under the same key is never reported twice.
                bool added = _fills.TryAdd(fillGuid, swFill);

                if (added)
                    swFills.Add(swFill);
            }

            // The fee currency defaults to the quote currency once and is not changed again by
            // this path. ExchangeFee is the order's running total fee, not the fee of this fill.
            if (string.IsNullOrEmpty(swOrder.ExchangeFeeCurrency))
                swOrder.ExchangeFeeCurrency = swOrder.QuoteCurrency;

            if (cbOrder.TotalFees.HasValue)
                swOrder.ExchangeFee = cbOrder.TotalFees.Value;
        }

        /// <summary>
        /// REST counterpart of UpdateOrders, also used as the callback for reconciliation,
        /// EnsureThisOrderIsAddedToSWOrders and EnsureThisOrderIsCancelled. It resolves the
        /// instrument only for orders not yet stored and takes type, price, time in force and size
        /// from the order configuration. It creates no fills and passes filled size and value
        /// through even when they are missing.
        /// </summary>
        public async Task UpdateOrdersFromRest(List<CoinbaseRestOrder> orders, bool enforceRecon)
        {
            // An empty list is not returned early, so reconciliation still runs when requested.
            // This matters when nothing is open anymore.
            if (orders == null)
                return;

            foreach (CoinbaseRestOrder cbOrder in orders)
            {
                if (string.IsNullOrEmpty(cbOrder.OrderId))
                {
                    await Logger.LogWarningMessageOnce($"Sandwich encountered a null order ID for a spot order on Coinbase.", cbOrder);
                    continue;
                }

                if (!_orders.TryGetValue(cbOrder.OrderId, out SWOrder? swOrder))
                {
                    UniqueExchangeSymbol uniqueInstrumentSymbol = new UniqueExchangeSymbol(cbOrder.ProductId, ExchangeInstrumentKind.Spot);

                    bool foundInstrument = Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(
                        uniqueInstrumentSymbol, out SWInstrument swInstrument
                    );

                    if (!foundInstrument)
                    {
                        await Logger.LogWarningMessageOnce($"Unable to retrieve SWInstrument from UniqueExchangeSymbol {uniqueInstrumentSymbol} on Coinbase. This order will not be shown.", cbOrder);
                        continue;
                    }

                    swOrder = GetNewSWOrder(cbOrder.OrderId);

                    if (!string.IsNullOrEmpty(cbOrder.ClientOrderId))
                        swOrder.ClientOrderId = cbOrder.ClientOrderId;

                    swOrder.PositionSide = PositionSide.Long;
                    swOrder.TriggerReferencePrice = TriggerReferencePrice.None;
                    swOrder.SymbolExchange = cbOrder.ProductId;
                    swOrder.SymbolSW = swInstrument.SymbolSW;
                    swOrder.InstrumentHashCode = swInstrument.HashCode;
                    swOrder.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                    swOrder.BaseCurrency = swInstrument.BaseCurrency;
                    swOrder.QuoteCurrency = swInstrument.QuoteCurrency;
                    swOrder.InstrumentKind = swInstrument.InstrumentKind;
                    swOrder.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                    swOrder.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
                    // Tag is set only when the order is first created here; later REST updates
                    // leave the existing Tag.
                    swOrder.Tag = cbOrder;

                    AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);

                    _orders.TryAdd(swOrder.Id, swOrder);
                }

                // Drops the REST data if the stored order was updated after this request was made.
                if (!await ShouldUpdateSWOrderBasedOnSWUpdateTime(cbOrder.RestRequestTimeUTC, swOrder, false))
                    continue; //The order is more updated than the message we are working with

                swOrder.ExchangeOrPOCOCreationTimeUTC = cbOrder.CreatedTime;

                if (!cbOrder.FilledSize.HasValue)
                {
                    await Logger.LogWarningMessageOnce($"Unable to determine Filled Quantity for an order. Instrument: {cbOrder.ProductId} - Side: {cbOrder.Side} - Exchange OrderId: {cbOrder.OrderId}");
                }

                if (!cbOrder.FilledValue.HasValue)
                {
                    await Logger.LogWarningMessageOnce($"Unable to determine Filled Value for an order. Instrument: {cbOrder.ProductId} - Side: {cbOrder.Side} - Exchange OrderId: {cbOrder.OrderId}");
                }

                if (!cbOrder.AverageFilledPrice.HasValue)
                {
                    await Logger.LogWarningMessageOnce($"Unable to determine Average Price for an order. Instrument: {cbOrder.ProductId} - Side: {cbOrder.Side} - Exchange OrderId: {cbOrder.OrderId}");
                }

                if (!swOrder.ExecutionAlgoOrder.HasValue)
                {
                    (swOrder.ExecutionAlgoOrder, swOrder.BotOrder) = ExtractAlgoAndBotOrderFromClientOrderId(swOrder.ClientOrderId);
                }

                // The side comparison ignores case; any value other than SELL is treated as a buy.
                bool isSell = cbOrder.Side.ToUpper() == "SELL";

                swOrder.OrderStateString = cbOrder.Status;
                swOrder.TimeInForceString = cbOrder.TimeInForce;

                // The configuration sets type, price and quantity first. GetRestAdvancedOrderState
                // then maps the status, and the filled values are applied last.
                await UpdateOrderByConfigurationType(swOrder, cbOrder.OrderConfiguration, cbOrder.AverageFilledPrice, isSell);
                swOrder.OrderState = await GetRestAdvancedOrderState(cbOrder);
                swOrder.UpdateFilledQuantity(isSell, cbOrder.FilledSize);
                await swOrder.UpdateFilledQuantityQuoteAndAveragePrice(Bob, isSell, cbOrder.FilledValue, cbOrder.AverageFilledPrice, CurrencyConverter);

                if (string.IsNullOrEmpty(swOrder.ExchangeFeeCurrency))
                    swOrder.ExchangeFeeCurrency = swOrder.QuoteCurrency;

                if (cbOrder.TotalFees.HasValue)
                    swOrder.ExchangeFee = cbOrder.TotalFees.Value;
            }

            // The ID set passed on holds only orders returned by this REST response.
            if (enforceRecon)
            {
                await this.ReconcileOrdersAndUpdateIfNecessary(
                    orders.Select(p => p.OrderId).ToHashSet(),
                        new List<ExchangeInstrumentKind> { ExchangeInstrumentKind.Spot },
                    _coinbasePrivateExchange.QueryOrder,
                    UpdateOrdersFromRest);
            }

            await NotifyOrdersChanged();
        }

        /// <summary>
        /// Builds the Coinbase order request. Sizes use the absolute quantity because the side is
        /// sent separately. An unsupported time in force or margin mode fails tf, sends feedback,
        /// and returns an empty CoinbasePlaceOrder rather than null, so callers must check
        /// tf.TradeState.
        /// </summary>
        public async Task<CoinbasePlaceOrder> CreateOrder(SWPlaceOrder swOrder, SWInstrument swInstrument, SWPlaceOrderFeedback tf)
        {
            CoinbasePlaceOrder postDTO = new CoinbasePlaceOrder();

            postDTO.ProductId = swInstrument.SymbolExchange;
            bool isBuy = swOrder.BuySell == BuySell.Buy;
            postDTO.Side = isBuy ? "BUY" : "SELL";
            postDTO.ClientOrderId = swOrder.ClientOrderId;

            if (swOrder is SWPlaceLimitOrder)
            {
                SWPlaceLimitOrder limitOrder = (SWPlaceLimitOrder)swOrder;

                // Only GTC, FOK and IOC limits are mapped; every other time in force fails the
                // request.
                switch (limitOrder.TimeInForce)
                {
                    // Only the GTC limit configuration carries PostOnly. FOK and IOC limits drop
                    // the flag.
                    case TimeInForce.GTC:
                        CoinbaseLimitLimitGtcPlace limitGtcOrder = new CoinbaseLimitLimitGtcPlace();
                        postDTO.OrderConfiguration.LimitLimitGtc = limitGtcOrder;
                        limitGtcOrder.BaseSize = Math.Abs(swOrder.Quantity).ToString();
                        limitGtcOrder.LimitPrice = limitOrder.Price.ToString();
                        limitGtcOrder.PostOnly = limitOrder.PostOnly;

                        break;
                    case TimeInForce.FOK:
                        CoinbaseLimitLimitFokPlace limitFokOrder = new CoinbaseLimitLimitFokPlace();
                        postDTO.OrderConfiguration.LimitLimitFok = limitFokOrder;
                        limitFokOrder.BaseSize = Math.Abs(swOrder.Quantity).ToString();
                        limitFokOrder.LimitPrice = limitOrder.Price.ToString();
                        break;

                    // IOC limit orders are sent as SorLimitIoc.
                    case TimeInForce.IOC:
                        CoinbaseSorLimitIocPlace sorOrder = new CoinbaseSorLimitIocPlace();
                        postDTO.OrderConfiguration.SorLimitIoc = sorOrder;
                        sorOrder.BaseSize = Math.Abs(swOrder.Quantity).ToString();
                        sorOrder.LimitPrice = limitOrder.Price.ToString();
                        break;

                    default:
                        tf.TradeState = TradeState.Failed;
                        tf.ErrorMessage = $"Cannot place a limit order of using Time in Force type: {limitOrder.TimeInForce}";
                        await ProvideTradingFeedback(tf);
                        return new CoinbasePlaceOrder();
                }
            }
            else
            {
                // Any order that is not a SWPlaceLimitOrder is sent as a market IOC order sized in
                // base units.
                CoinbaseMarketMarketIocPlace marketOrder = new CoinbaseMarketMarketIocPlace();
                postDTO.OrderConfiguration.MarketMarketIoc = marketOrder;
                marketOrder.BaseSize = Math.Abs(swOrder.Quantity).ToString();
            }

            // None leaves MarginType unset. Any value other than Isolated, Cross or None fails the
            // order here, even after the configuration was built.
            switch (swOrder.MarginMode)
            {
                case MarginMode.Isolated:
                    postDTO.MarginType = "ISOLATED";
                    break;

                case MarginMode.Cross:
                    postDTO.MarginType = "CROSS";
                    break;

                case MarginMode.None:
                    break;

                default:
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = "Unable to determine Margin type.";
                    await ProvideTradingFeedback(tf);
                    return new CoinbasePlaceOrder();
            }

            return postDTO;
        }

        /// <summary>
        /// Looks up the instrument, generates a client ID if none was given, and builds the
        /// request. It then sends the order and maps the reply into feedback. On success it makes
        /// sure the order appears in _orders and reports the placement to the Cashier.
        /// </summary>
        protected override async Task<SWPlaceOrderFeedback> PlaceOrder_Internal(SWPlaceOrder order)
        {
            SWPlaceOrderFeedback tf = BuildSWPlaceOrderFeedback(order);

            bool found = Bob.TryGetSWInstrumentInternal(order.SymbolSW, out SWInstrument? swInstrument);

            if (!found)
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = "Could not retrieve SWInstrument from symbolSW " + order.SymbolSW + " on Exchange " + PrivateExchange.ExchangeName.ToString();
                await ProvideTradingFeedback(tf);
                return tf;
            }

            // Client IDs are generated only when the caller supplied none, so a caller-supplied ID
            // is sent unchanged.
            if (string.IsNullOrEmpty(order.ClientOrderId))
            {
                await AssignClientIdToOrder(order, swInstrument.ExchangeInstrumentKind, tf);
            }

            CoinbasePlaceOrder coinbaseOrder = await CreateOrder(order, swInstrument, tf);

            // CreateOrder signals failure through tf.TradeState. The null check covers only a null
            // return.
            if (coinbaseOrder == null || tf.TradeState == TradeState.Failed)
                return tf;

            // Sending is set only after the request is fully built, so an earlier failure reports
            // from the building step instead.
            tf.TradeState = TradeState.Sending;

            CoinbasePlaceOrderFeedback coinbaseFeedback = new CoinbasePlaceOrderFeedback();

            try
            {
                coinbaseFeedback = await _coinbasePrivateExchange.PlaceOrder(coinbaseOrder);
            }
            catch (ExchangeException ex)
            {
                // Rewrites this one exchange message to point the user at product tradeability.
                // Other messages pass through unchanged.
                if (ex.ExchangeError.ExchangeErrorMessage == "account is not available")
                    ex.ExchangeError.ExchangeErrorMessage = $"Exchange Error: {ex.ExchangeError.ExchangeErrorMessage} - Please check whether {coinbaseOrder.ProductId} is tradeable on your account.";

                tf.PopulateFailedTradeFeedbackFromExchangeException(ex);
                await ProvideTradingFeedback(tf);
                return tf;
            }

            // A null reply returns without calling ProvideTradingFeedback and with TradeState
            // still Sending.
            if (coinbaseFeedback == null)
            {
                return tf;
            }

            if (!coinbaseFeedback.Success)
            {
                tf.TradeState = TradeState.Failed;
                // The same formatted error text is used for both the exchange feedback and the
                // error message.
                tf.ExchangeFeedback = GetExchangeOrderPlacementError(coinbaseFeedback);
                tf.ErrorMessage = GetExchangeOrderPlacementError(coinbaseFeedback);
                await ProvideTradingFeedback(tf);
                return tf;
            }

            tf.TradeState = TradeState.Successful;
            // Both IDs are taken from Coinbase's success response, which replaces the client ID
            // assigned locally.
            tf.ClientOrderId = coinbaseFeedback.SuccessResponse.ClientOrderId;
            tf.ExchangeOrderId = coinbaseFeedback.SuccessResponse.OrderId;
            tf.ExchangeFeedback = coinbaseFeedback;

            if (!string.IsNullOrEmpty(tf.ExchangeOrderId))
            {
                var info = new SWEnsureOrderAddedInfo
                {
                    ExchangeOrderId = tf.ExchangeOrderId,
                    SymbolExchange = swInstrument.SymbolExchange,
                    ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind
                };


                // Passes QueryOrder and UpdateOrdersFromRest so EnsureThisOrderIsAddedToSWOrders
                // can fetch the new order and merge it through the REST path if the socket has not
                // yet delivered it.
                tf.OrderAddedToSWExchange = await this.EnsureThisOrderIsAddedToSWOrders(
                        info,
                        _coinbasePrivateExchange.QueryOrder,
                        UpdateOrdersFromRest);

                // The Cashier is told only when an exchange order ID exists. Without one, only the
                // warning below is logged.
                await _exchangeServicePackage.Cashier.NewOrderPlacementFeedback(tf, swInstrument);
            }
            else
            {
                await Logger.Warn($"{PrivateExchange.ExchangeName} did not return an order Id for symbol: {swInstrument.SymbolExchange}. This will impact billing.");
            }

            await ProvideTradingFeedback(tf);

            return tf;
        }

        /// <summary>
        /// Only limit orders with GTC or Unknown time in force can be amended. Price and size are
        /// always both sent, falling back to the stored order's values. Example: amending just the
        /// price of an order whose stored QuantityExchange is -2 sends size 2 with the new price.
        /// </summary>
        public override async Task<SWTradeFeedback> AmendOrder(SWAmendOrder amendOrder)
        {
            CoinbaseAmendOrder postDTO = new CoinbaseAmendOrder();
            SWNativeAmendOrderFeedback tf = BuildSWNativeAmendOrderFeedback(amendOrder);

            bool foundOrder = _orders.TryGetValue(amendOrder.OrderId, out SWOrder? orderToModify);

            if (!foundOrder)
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = $"Order not available on Sandwich on Exchange {Key.ExchangeName}.";
                await ProvideTradingFeedback(tf);
                return tf;
            }

            // Records the order as it was before the amendment, so the feedback can show both the
            // old and the requested values.
            tf.SetOriginalOrder(orderToModify.GetDTO());

            bool foundInstrument = Bob.TryGetSWInstrumentInternal(orderToModify.SymbolSW, out SWInstrument? instrument);

            if (!foundInstrument)
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = $"{Bob.ExchangeName} could not look up SWInstrument from SymbolSW: {orderToModify.SymbolSW}";
                await ProvideTradingFeedback(tf);
                return tf;
            }

            if (orderToModify.OrderType == OrderType.Limit)
            {
                // Unknown time in force is allowed, so an order whose time in force could not be
                // parsed from the socket can still be amended.
                if (orderToModify.TimeInForce == TimeInForce.GTC || orderToModify.TimeInForce == TimeInForce.Unknown)
                {
                    try
                    {
                        postDTO.OrderId = amendOrder.OrderId;

                        if (amendOrder.Price.HasValue)
                        {
                            postDTO.Price = amendOrder.Price.Value.ToString();
                        }
                        else if (orderToModify.Price.HasValue)
                        {
                            postDTO.Price = orderToModify.Price.Value.ToString();
                        }
                        else
                        {
                            // With no price on the request or the stored order, nothing is sent to
                            // the exchange.
                            tf.TradeState = TradeState.Failed;
                            tf.ErrorMessage = "Unable to determine price for amending the order.";
                            await ProvideTradingFeedback(tf);
                            return tf;
                        }

                        if (amendOrder.Quantity.HasValue)
                        {
                            postDTO.Size = Math.Abs(amendOrder.Quantity.Value).ToString();
                        }
                        else
                        {
                            postDTO.Size = Math.Abs(orderToModify.QuantityExchange).ToString();
                        }

                        tf.TradeState = TradeState.Sending;
                        CoinbaseAmendOrderFeedback coinbaseAmendOrderFeedback = await _coinbasePrivateExchange.AmendOrder(postDTO);

                        // Each error line joins the edit and preview failure reasons without a
                        // separator.
                        if (!coinbaseAmendOrderFeedback.Success)
                        {
                            StringBuilder errorString = new StringBuilder();
                            tf.TradeState = TradeState.Failed;

                            foreach (CoinbaseAmendOrderError error in coinbaseAmendOrderFeedback.Errors)
                            {
                                errorString.AppendLine(error.EditFailureReason + error.PreviewFailureReason);
                            }

                            tf.ErrorMessage = "An exchange side error was encountered when updating the order: " + errorString.ToString();
                            await ProvideTradingFeedback(tf);
                            return tf;
                        }
                    }
                    catch (ExchangeException ex)
                    {
                        // Only ExchangeException is turned into failed feedback; any other
                        // exception reaches the caller without feedback being sent.
                        tf.PopulateFailedTradeFeedbackFromExchangeException(ex);
                        await ProvideTradingFeedback(tf);
                        return tf;
                    }

                    // Success means Coinbase accepted the edit; the stored SWOrder is not changed
                    // here.
                    tf.TradeState = TradeState.Successful;
                    await ProvideTradingFeedback(tf);
                    return tf;
                }
                else
                {
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = $"Amending Coinbase orders with Time in Force {orderToModify.TimeInForce} is not currently supported. This order will not be amended.";
                    await ProvideTradingFeedback(tf);
                }
            }
            else
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = $"Amending Coinbase {orderToModify.OrderType} orders is not currently supported. This order will not be amended.";
                await ProvideTradingFeedback(tf);
            }

            return tf;
        }

        /// <summary>
        /// One order goes to CancelOrder. Larger lists are sent as concurrent batches of up to 100,
        /// and each feedback is then checked with EnsureThisOrderIsCancelled. An empty list
        /// produces no batches and an empty result. The call ends with an ad hoc balance fetch.
        /// </summary>
        public override async Task<List<SWTradeFeedback>> CancelOrders(List<SWCancelOrder> cancelOrders)
        {
            List<Task> cancelOrderTasks;
            if (cancelOrders.Count == 1)
            {
                SWTradeFeedback tradeFeedback = await CancelOrder(cancelOrders.First());
                return new List<SWTradeFeedback> { tradeFeedback };
            }

            // Upper bound on orders per batch cancel request, used both for chunking and for the
            // lone-order check.
            int coinbaseMaxOrdersPerBatchCancel = 100;

            //If the number % coinbaseMaxOrdersPerBatchCancel is 1 then the last batch won't be a batch at all and will error out.
            //We need to handle that scenario
            SWCancelOrder? loneOrder = null;

            // Example: 201 orders gives 201 % 100 == 1. The last order is removed from the
            // caller's list and the remaining 200 go as two full batches, with the removed order
            // cancelled on its own afterwards.
            if (cancelOrders.Count % coinbaseMaxOrdersPerBatchCancel == 1)
            {
                loneOrder = cancelOrders[cancelOrders.Count - 1];
                cancelOrders.RemoveAt(cancelOrders.Count - 1);
            }

            List<SWCancelOrderFeedback> cancelOrderFeedbackList = new List<SWCancelOrderFeedback>();

            // Feedback is built for every order. Orders missing from _orders fail at once, but
            // they still stay in the list sent to the exchange below.
            foreach (SWCancelOrder cancelOrder in cancelOrders)
            {
                SWCancelOrderFeedback tf = BuildSWCancelOrderFeedback(cancelOrder);

                var foundOrder = _orders.TryGetValue(cancelOrder.OrderId, out var order);
                if (!foundOrder)
                {
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = $"Order not available in Sandwich on Exchange {Key.ExchangeName.ToString()}.";
                    await ProvideTradingFeedback(tf);
                }
                else
                {
                    tf.SetSWOrder(order.GetDTO());
                }

                cancelOrderFeedbackList.Add(tf);
            }

            // Every collected feedback, including those already failed above, is set to Sending
            // before the batches go out.
            foreach (SWCancelOrderFeedback cancelOrder in cancelOrderFeedbackList)
            {
                cancelOrder.TradeState = TradeState.Sending;
            }

            try
            {
                var cancelOrderBatches = cancelOrders.Chunk(coinbaseMaxOrdersPerBatchCancel).ToList();

                cancelOrderTasks = new List<Task>();

                cancelOrderBatches.ForEach(chunk =>
                {
                    cancelOrderTasks.Add(_coinbasePrivateExchange.CancelCoinbaseOrders(chunk.Select(order => order).ToList()));
                });

                // Waits for all batches. Any failure sends control to the catch blocks, which fail
                // every feedback in the list, including orders whose batch succeeded.
                await Task.WhenAll(cancelOrderTasks).WithAggregatedExceptions();

                //Order should be cancelled within our system because of a combination of this function (via order Id) and
                //the use of the `EnsureThisOrderIsCancelled()` function
                foreach (SWCancelOrderFeedback cancelOrderFeedback in cancelOrderFeedbackList)
                {
                    SWCancelOrderFeedback tf = cancelOrderFeedback;

                    tf.TradeState = TradeState.Successful;

                    var info = new SWEnsureOrderAddedInfo
                    {
                        ExchangeOrderId = tf.ExchangeOrderId,
                        SymbolExchange = tf.SWOrder.SymbolExchange,
                        ExchangeInstrumentKind = tf.SWOrder.ExchangeInstrumentKind,
                    };

                    // Each feedback is marked Successful first, and then
                    // EnsureThisOrderIsCancelled reports whether the order reached Cancelled in
                    // _orders.
                    tf.OrderStateIsCancelledInSWExchange = await this.EnsureThisOrderIsCancelled(
                        info,
                        _coinbasePrivateExchange.QueryOrder,
                        UpdateOrdersFromRest);

                    await ProvideTradingFeedback(tf);
                }
            }

            catch (ExchangeException ex)
            {
                foreach (SWCancelOrderFeedback cancelOrderFeedback in cancelOrderFeedbackList)
                {
                    cancelOrderFeedback.PopulateFailedTradeFeedbackFromExchangeException(ex);
                    await ProvideTradingFeedback(cancelOrderFeedback);
                }
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message, which for wrapped task failures carries
                // the underlying cause.
                string errorMessage = ex.InnerException?.Message ?? ex.Message;

                foreach (SWCancelOrderFeedback cancelOrderFeedback in cancelOrderFeedbackList)
                {
                    cancelOrderFeedback.TradeState = TradeState.Failed;
                    cancelOrderFeedback.ErrorMessage = errorMessage;
                    await ProvideTradingFeedback(cancelOrderFeedback);
                }
            }

            List<SWTradeFeedback> cancelOrderListResponse = cancelOrderFeedbackList.ToList<SWTradeFeedback>();

            // The lone order is cancelled after the batches, and its feedback is appended at the
            // end of the result list.
            if (loneOrder != null)
            {
                SWTradeFeedback loneOrderResponse = await CancelOrder(loneOrder);
                cancelOrderListResponse.Add(loneOrderResponse);
            }

            //Get updated balances after cancel ()
            await GetAdhocBalancesWithinRequestLimit();

            return cancelOrderListResponse;
        }

        /// <summary>
        /// Cancels one tracked order through the same batch endpoint. Any result with Success false
        /// fails the feedback and lists every failed ID with its reason. On success it calls
        /// EnsureThisOrderIsCancelled, which may query the order and merge it through
        /// UpdateOrdersFromRest. Unlike CancelOrders, it does not start an ad hoc balance fetch.
        /// </summary>
        public override async Task<SWTradeFeedback> CancelOrder(SWCancelOrder cancelOrder)
        {
            SWCancelOrderFeedback tf = BuildSWCancelOrderFeedback(cancelOrder);

            SWOrder? swOrder;
            bool foundOrder = _orders.TryGetValue(cancelOrder.OrderId, out swOrder);
            if (!foundOrder)
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = $"Order not available in Sandwich on Exchange {Key.ExchangeName.ToString()}.";
                await ProvideTradingFeedback(tf);
                return tf;
            }

            tf.SetSWOrder(swOrder.GetDTO());

            try
            {
                tf.TradeState = TradeState.Sending;

                var cancelOrders = new List<SWCancelOrder> { cancelOrder };
                CoinbaseCancelOrderResults cancelOrderResult = await _coinbasePrivateExchange.CancelCoinbaseOrders(
                                            cancelOrders);
                // Each result is checked, so a rejection reported inside a successful response is
                // still caught.
                var badCancels = cancelOrderResult.Results.Where(fc => !fc.Success).ToList();
                if (badCancels.Count > 0)
                {

                    tf.TradeState = TradeState.Failed;
                    var failedOrders = new StringBuilder();
                    // The header is appended without a line break, so the first failure follows it
                    // on the same line.
                    failedOrders.Append("Failed to cancel the following order ID's:");
                    foreach (var badCancel in badCancels)
                    {
                        failedOrders.AppendLine($"{badCancel.OrderId} - Error: {badCancel.FailureReason}");
                    }
                    tf.ErrorMessage = failedOrders.ToString();
                    await ProvideTradingFeedback(tf);
                    return tf;
                }

            }
            catch (ExchangeException ex)
            {
                tf.PopulateFailedTradeFeedbackFromExchangeException(ex);
                await ProvideTradingFeedback(tf);
                return tf;
            }

            tf.TradeState = TradeState.Successful;

            var info = new SWEnsureOrderAddedInfo
            {
                ExchangeOrderId = tf.ExchangeOrderId,
                SymbolExchange = swOrder.SymbolExchange,
                ExchangeInstrumentKind = swOrder.ExchangeInstrumentKind,
            };

            tf.OrderStateIsCancelledInSWExchange = await this.EnsureThisOrderIsCancelled(
                info,
                _coinbasePrivateExchange.QueryOrder,
                UpdateOrdersFromRest);

            await ProvideTradingFeedback(tf);
            return tf;
        }

        /// <summary>
        /// Refreshes sub-accounts, skipping the portfolio this API key belongs to, and then builds
        /// the list of possible transfers from freshly fetched balances.
        /// </summary>
        public override async Task<ConcurrentHashSet<SupportedAccountTransfer>> GetSupportedAccountTransfers()
        {
            var source = _coinbasePrivateExchange.CurrentKeyInfo.PortfolioId;

            await GetSubAccounts(source);
            return await LoadCoinbaseAccountTransfers();
        }

        /// <summary>
        /// Builds two entries per sub-account, one in each direction between it and the key's own
        /// portfolio, labelled Main Account. Example: three sub-accounts give six entries, all
        /// offering the same coin list.
        /// </summary>
        private async Task<ConcurrentHashSet<SupportedAccountTransfer>> LoadCoinbaseAccountTransfers()
        {
            await GetAccountsAndBalancesAndUpdate();
            // Only spot balances with a positive available amount are transferable; staking
            // balances and zeroed entries are left out. One list instance is shared by every
            // entry.
            List<string> balancesCurrencies = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot &&
                                                                         b.BaseCurrency_Available != null &&
                                                                         b.BaseCurrency_Available > 0)
                                                                  .Select(b => b.BaseCurrency)
                                                                  .ToList();

            ConcurrentHashSet<SupportedAccountTransfer> supportedTransfers = new ConcurrentHashSet<SupportedAccountTransfer>();
            foreach (var subAccount in _subAccounts.Values.ToList())
            {
                supportedTransfers.Add(new SupportedAccountTransfer()
                {
                    FromAccountName = "Main Account",
                    ToAccountName = subAccount.AccountName,
                    FromExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                    ToExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                    UserWarningMessage = "Note: \"Main Account\" refers to the account selected in the \"Account:\" section above.",
                    TransferableCoins = balancesCurrencies,
                    HasApiKeyPermissions = true
                });

                supportedTransfers.Add(new SupportedAccountTransfer()
                {
                    FromAccountName = subAccount.AccountName,
                    ToAccountName = "Main Account",
                    FromExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                    ToExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                    UserWarningMessage = "Note: Transfers are only supported from the account specified in the \"Account:\" section above. " +
                                         "As \"Main Account\" refers to the account selected in the \"Account:\" section, ensure that \"Main Account\" is selected in the \"From:\" section.",
                    TransferableCoins = balancesCurrencies,
                    HasApiKeyPermissions = true
                });
            }

            return supportedTransfers;
        }

        /// <summary>
        /// Adds portfolios to _subAccounts and PortfolioIdToNameLookup but never removes any, so a
        /// portfolio deleted on Coinbase stays listed here.
        /// </summary>
        private async Task GetSubAccounts(string source)
        {
            await _coinbasePrivateExchange.GetAccountPortfolioInformation();

            // Only DEFAULT and CONSUMER portfolios count as sub-accounts.
            var subAccounts = _coinbasePrivateExchange.Portfolios.Portfolios.Where(x => x.Type == "DEFAULT" || x.Type == "CONSUMER").ToList();

            foreach (var account in subAccounts)
            {
                // The key's own portfolio is the source of every transfer, so it is not listed as
                // a target.
                if (account.Uuid == source)
                    continue;

                if (!_subAccounts.TryGetValue(account.Name, out var subAccount))
                {
                    subAccount = new SWSubAccount { AccountName = account.Name };
                    _subAccounts.TryAdd(account.Name, subAccount);
                }
                // Keyed by name, to match the ToAccountName that AccountTransfer later looks up.
                PortfolioIdToNameLookup.TryAdd(account.Name, account);
            }
        }

        /// <summary>
        /// Resolves the currency and the target portfolio by name, then sends a portfolio transfer
        /// from the key's own portfolio. Feedback goes out on every exit. After the transfer call
        /// it refreshes supported transfers and tries an ad hoc balance fetch.
        /// </summary>
        public override async Task<SWTransferFeedback> AccountTransfer(SWAccountTransfer transfer)
        {
            SWTransferFeedback transferFeedback = new SWTransferFeedback();
            transferFeedback.ExchangeName = PrivateExchange.ExchangeName;
            transferFeedback.ExchangeSite = PrivateExchange.ExchangeSite;

            bool found = Bob.TryGetSWCurrency(transfer.CurrencySW, out SWCurrencyDTO? swCurrency);
            if (!found)
            {
                transferFeedback.Success = false;
                transferFeedback.ErrorMessage = $"Could not retrieve SWCurrency from CurrencySW {transfer.CurrencySW} on Exchange {PrivateExchange.ExchangeName.ToString()}";
                await ProvideAccountTransferFeedback(transferFeedback, transfer);
                return transferFeedback;
            }
            transferFeedback.CurrencySW = swCurrency.CurrencySW;

            CoinbaseTransfer postDTO = new CoinbaseTransfer();
            // The amount is sent as text using the exchange currency code, not the engine's
            // CurrencySW.
            postDTO.Funds = new CoinbaseValueCurrencyPost() { Currency = swCurrency.CurrencyExchange, Value = transfer.Amount.ToString() };
            // The source is always the key's own portfolio, matching the note in
            // LoadCoinbaseAccountTransfers. transfer.FromAccountName is not read.
            postDTO.SourcePortfolioUuid = _coinbasePrivateExchange.CurrentKeyInfo.PortfolioId;

            if (!PortfolioIdToNameLookup.TryGetValue(transfer.ToAccountName, out var targetAccountInfo))
            {
                transferFeedback.Success = false;
                transferFeedback.ErrorMessage = $"Could not retrieve target portfolio ID for{transfer.ToAccountName} on Exchange {PrivateExchange.ExchangeName.ToString()}";
                await ProvideAccountTransferFeedback(transferFeedback, transfer);
                return transferFeedback;
            }

            postDTO.TargetPortfolioUuid = targetAccountInfo.Uuid;

            try
            {
                CoinbaseTransferResult transferResult = await _coinbasePrivateExchange.PortfolioTransfer(postDTO);
                // Success is set only when both portfolio IDs come back non-empty. Otherwise
                // Success keeps its initial value and no error message is added.
                if (transferResult.SourcePortfolioId != string.Empty && transferResult.TargetPortfolioId != string.Empty)
                {
                    transferFeedback.Success = true;
                }
            }
            catch (ExchangeException ex)
            {
                transferFeedback.Success = false;
                transferFeedback.ExchangeFeedback = ex.ExchangeError.ToString();
                transferFeedback.ErrorMessage = ex.ExchangeError.ExchangeErrorMessage;
                await ProvideAccountTransferFeedback(transferFeedback, transfer);
                return transferFeedback;
            }

            //Note - this will kick off a refresh of SupportedTransfers, but it will likely get updated before our users see it.
            await GetSupportedAccountTransfers();
            await ProvideAccountTransferFeedback(transferFeedback, transfer);

            //Get updated balances after transfer ()
            await GetAdhocBalancesWithinRequestLimit();
            return transferFeedback;
        }

        /// <summary>
        /// Fetches the portfolio's SPOT products, indexes them by product ID, and hands the new map
        /// to _portfolioInstruments through UpdateToOnly.
        /// </summary>
        private async Task GetPortfolioInstruments()
        {
            //The user's key will have IP restrictions if it's an institutional key.
            //We make this request here prior to reaching the SubscribeToBalanceDeltas call because we need the data
            //in the PerformAdditionalChangesToAccountInstrument function
            CoinbaseInstruments response = await _coinbasePrivateExchange.
                GetPortfolioInstruments("SPOT", true);

            SWConcDictionary<string, CoinbaseInstrument> instrumentDictionary = new SWConcDictionary<string, CoinbaseInstrument>();
            // The indexer overwrites, so if a product ID repeats, the last record for it wins.
            response.Products.ForEach(i => instrumentDictionary[i.ProductId] = i);
            _portfolioInstruments.UpdateToOnly(instrumentDictionary);
        }

        /// <summary>
        /// Decides account-level tradeability: tradeable only when the API key can trade, the
        /// product is in the portfolio's list, and it is not view-only.
        /// </summary>
        protected internal override Task<bool> PerformAdditionalChangesToAccountInstrument(AccountInstrument ai)
        {
            bool changed = false;

            // Instruments the engine already marks untradeable are left alone and reported as
            // unchanged.
            if (ai.SWInstrumentTradeable)
            {
                if (!_coinbasePrivateExchange.CurrentKeyInfo.CanTrade || !_portfolioInstruments.TryGetValue(ai.SymbolExchange, out var instrument))
                {
                    ai.AccountInstrumentTradeable = false;
                }
                else
                {
                    ai.AccountInstrumentTradeable = !instrument.ViewOnly;
                }

                // Reports a change whenever this branch runs, even when AccountInstrumentTradeable
                // ends up with the value it already had.
                changed = true;
            }

            return Task.FromResult(changed);
        }


        /// <summary>
        /// Maps the socket order type to OrderType. When the type string is null or empty, the type
        /// is inferred from the prices instead.
        /// </summary>
        private async Task<OrderType> GetOrderType(CoinbaseSocketOrder cbOrder)
        {
            // For an empty type, a stop price means StopLimit, otherwise a limit price means
            // Limit.
            if (cbOrder.OrderType == null || cbOrder.OrderType == string.Empty)
            {
                if (cbOrder.StopPrice.HasValue)
                {
                    return OrderType.StopLimit;
                }
                else if (cbOrder.LimitPrice.HasValue)
                {
                    return OrderType.Limit;
                }
            }

            // Matching ignores case. Unknown strings log a warning and yield Unknown.
            switch (cbOrder.OrderType.ToUpper())
            {
                case "LIMIT": return OrderType.Limit;
                case "MARKET": return OrderType.Market;
                case "STOP LIMIT": return OrderType.StopLimit;
                default:
                    await Logger.LogWarningMessageOnce(
                        $"Could not determine OrderType for an order on " +
                        $"{Key.ExchangeName.ToString()} from " +
                        $"the string {cbOrder}");
                    break;
            }

            return OrderType.Unknown;
        }

        /// <summary>
        /// Applies only the first non-null configuration, in the order checked below. An exception
        /// while reading it is caught and logged, and fields already set stay in place.
        /// </summary>
        private async Task UpdateOrderByConfigurationType(SWOrder swOrder, CoinbaseOrderConfiguration cbOrder, decimal? averageFilledSize, bool isSell)
        {
            try
            {

                if (cbOrder.LimitLimitGtc != null)
                {
                    swOrder.TimeInForce = TimeInForce.GTC;
                    swOrder.OrderType = OrderType.Limit;
                    swOrder.PostOnly = cbOrder.LimitLimitGtc.PostOnly;
                    swOrder.Price = cbOrder.LimitLimitGtc.LimitPrice;
                    swOrder.UpdateQuantity(isSell, cbOrder.LimitLimitGtc.BaseSize);
                }
                else if (cbOrder.LimitLimitGtd != null)
                {
                    swOrder.TimeInForce = TimeInForce.GTD;
                    swOrder.OrderType = OrderType.Limit;
                    swOrder.PostOnly = cbOrder.LimitLimitGtd.PostOnly;
                    swOrder.Price = cbOrder.LimitLimitGtd.LimitPrice;
                    swOrder.UpdateQuantity(isSell, cbOrder.LimitLimitGtd.BaseSize);
                }
                else if (cbOrder.SorLimitIoc != null)
                {
                    swOrder.TimeInForce = TimeInForce.IOC;
                    swOrder.OrderType = OrderType.Limit;
                    swOrder.Price = cbOrder.SorLimitIoc.LimitPrice;
                    swOrder.UpdateQuantity(isSell, cbOrder.SorLimitIoc.BaseSize);
                }
                else if (cbOrder.StopLimitStopLimitGtc != null)
                {
                    swOrder.TimeInForce = TimeInForce.GTC;
                    swOrder.OrderType = OrderType.StopLimit;
                    swOrder.Price = cbOrder.StopLimitStopLimitGtc.LimitPrice;
                    swOrder.TriggerPrice = cbOrder.StopLimitStopLimitGtc.StopPrice;
                    swOrder.UpdateQuantity(isSell, cbOrder.StopLimitStopLimitGtc.BaseSize);
                }
                else if (cbOrder.StopLimitStopLimitGtd != null)
                {
                    swOrder.TimeInForce = TimeInForce.GTD;
                    swOrder.OrderType = OrderType.StopLimit;
                    swOrder.Price = cbOrder.StopLimitStopLimitGtd.LimitPrice;
                    swOrder.TriggerPrice = cbOrder.StopLimitStopLimitGtd.StopPrice;
                    swOrder.UpdateQuantity(isSell, cbOrder.StopLimitStopLimitGtd.BaseSize);
                }
                else if (cbOrder.MarketMarketIoc != null)
                {
                    // Market orders take the average fill price as their price. Sells use BaseSize
                    // and buys use QuoteSize, so a market buy's quantity is in quote currency.
                    swOrder.TimeInForce = TimeInForce.IOC;
                    swOrder.OrderType = OrderType.Market;
                    swOrder.Price = averageFilledSize;
                    if (isSell)
                        swOrder.UpdateQuantity(isSell, cbOrder.MarketMarketIoc.BaseSize);
                    else
                        swOrder.UpdateQuantity(isSell, cbOrder.MarketMarketIoc.QuoteSize);
                }
            }
            catch
            {
                await Logger.LogWarningMessageOnce($"Unable to get information from order placement feedback for product {swOrder.SymbolExchange} on Coinbase. Order information will attempt to populate via Rest and Websocket shortly.");
            }

        }

        /// <summary>
        /// Reuses GetSWOrderState and only looks at TriggerStatus when the status maps to Open.
        /// </summary>
        private async Task<OrderState> GetRestAdvancedOrderState(CoinbaseRestOrder order)
        {
            var standardOrderState = await GetSWOrderState(order.Status);

            if (standardOrderState != OrderState.Open)
            {
                return standardOrderState;
            }

            // This switch runs only when the status maps to Open, so every arm, STOP_PENDING
            // included, returns Open.
            return order.TriggerStatus switch
            {
                "STOP_PENDING" => OrderState.Open,
                "STOP_TRIGGERED" => standardOrderState,
                "INVALID_ORDER_TYPE" => standardOrderState,
                "UNKNOWN_TRIGGER_STATUS" => standardOrderState,
                _ => standardOrderState,
            };
        }

        /// <summary>
        /// Maps Coinbase status strings to OrderState. Both PENDING and QUEUED become Received.
        /// Unknown strings log a warning and yield Unknown.
        /// </summary>
        private async Task<OrderState> GetSWOrderState(string orderState)
        {
            switch (orderState)
            {
                case "PENDING":
                case "QUEUED": return OrderState.Received;
                case "OPEN": return OrderState.Open;
                case "FILLED": return OrderState.Filled;
                case "CANCELLED": return OrderState.Cancelled;
                // Expired orders are treated as Cancelled, since both end with no further fills.
                case "EXPIRED": return OrderState.Cancelled;
                // A cancel still queued at Coinbase keeps the order Open until a CANCELLED status
                // arrives.
                case "CANCEL_QUEUED": return OrderState.Open;
                case "FAILED": return OrderState.Rejected;
                default:
                    await Logger.LogWarningMessageOnce(
                        $"Could not determine OrderState for an order on " +
                        $"{Key.ExchangeName.ToString()} from " +
                        $"the string {orderState}");
                    break;
            }

            return OrderState.Unknown;
        }

        /// <summary>
        /// Sets price fields from the socket message by the OrderType already stored. A missing
        /// price only logs a warning and keeps the previous value.
        /// </summary>
        private async Task PopulateOrderPrice(SWOrder swOrder, CoinbaseSocketOrder cbOrder)
        {
            if (swOrder.OrderType == OrderType.Limit)
            {
                if (!cbOrder.LimitPrice.HasValue)
                {
                    await Logger.LogWarningMessageOnce($"Unable to determine Limit Price for an order. Instrument: {cbOrder.ProductId} - Side: {cbOrder.OrderSide} - Exchange OrderId: {cbOrder.OrderId}");
                }
                else
                {
                    swOrder.Price = (decimal?)cbOrder.LimitPrice.Value;
                }
            }
            else if (swOrder.OrderType == OrderType.Market)
            {
                // The socket path stores 0 for market orders, while the REST path stores the
                // average fill price.
                swOrder.Price = (decimal?)0;
            }
            else if (swOrder.OrderType == OrderType.StopLimit)
            {
                if (!cbOrder.LimitPrice.HasValue)
                {
                    await Logger.LogWarningMessageOnce($"Unable to determine Limit Price for an order. Instrument: {cbOrder.ProductId} - Side: {cbOrder.OrderSide} - Exchange OrderId: {cbOrder.OrderId}");
                }
                else
                {
                    swOrder.Price = (decimal?)cbOrder.LimitPrice.Value;
                }

                if (!cbOrder.StopPrice.HasValue)
                {
                    await Logger.LogWarningMessageOnce($"Unable to determine Stop Price for an order. Instrument: {cbOrder.ProductId} - Side: {cbOrder.OrderSide} - Exchange OrderId: {cbOrder.OrderId}");
                }
                else
                {
                    swOrder.TriggerPrice = (decimal?)cbOrder.StopPrice.Value;
                }
            }
        }

        /// <summary>
        /// Builds one readable message from every error field that is present. The generic
        /// ErrorResponse fields come first, then the failure code, then the specific new-order and
        /// preview codes.
        /// </summary>
        private string GetExchangeOrderPlacementError(CoinbasePlaceOrderFeedback coinbaseOrderFeedback)
        {
            StringBuilder errorString = new StringBuilder();

            errorString.Append("An exchange side error occurred when placing an order. ");

            if (coinbaseOrderFeedback.ErrorResponse != null)
            {

                if (coinbaseOrderFeedback.ErrorResponse.Error != null)
                {
                    errorString.AppendLine($"Error: {coinbaseOrderFeedback.ErrorResponse.Error}");
                }

                if (coinbaseOrderFeedback.ErrorResponse.ErrorDetails != null)
                {
                    errorString.AppendLine($"Details: {coinbaseOrderFeedback.ErrorResponse.ErrorDetails}");
                }

                if (coinbaseOrderFeedback.ErrorResponse.Message != null)
                {
                    errorString.AppendLine($"Message: {coinbaseOrderFeedback.ErrorResponse.Message}");
                }
            }

            if (coinbaseOrderFeedback.FailureReason != null)
            {
                // UNKNOWN_FAILURE_REASON is left out because it tells the user nothing beyond the
                // fact that the order failed.
                if (coinbaseOrderFeedback.FailureReason != "UNKNOWN_FAILURE_REASON")
                {
                    errorString.AppendLine($"Failure code: {coinbaseOrderFeedback.FailureReason}");
                }
            }

            if (coinbaseOrderFeedback.ErrorResponse != null)
            {
                if (coinbaseOrderFeedback.ErrorResponse.NewOrderFailureReason != null)
                {
                    errorString.AppendLine($"New order failure code: {coinbaseOrderFeedback.ErrorResponse.NewOrderFailureReason}");
                }

                if (coinbaseOrderFeedback.ErrorResponse.PreviewFailureReason != null)
                {
                    errorString.AppendLine($"Preview failure code: {coinbaseOrderFeedback.ErrorResponse.PreviewFailureReason}");
                }

                if (coinbaseOrderFeedback.ErrorResponse.ErrorDetails != null)
                {
                    errorString.AppendLine($"Error details: {coinbaseOrderFeedback.ErrorResponse.ErrorDetails}");
                }
            }

            return errorString.ToString();
        }

        /// <summary>
        /// Keeps the raw string in TimeInForceString and maps known values to TimeInForce. PostOnly
        /// is read only for GTC; anything unrecognized becomes Unknown.
        /// </summary>
        private void GetOrderTimeInForceFromSocketMessage(SWOrder swOrder, CoinbaseSocketOrder cbOrder)
        {
            swOrder.TimeInForceString = cbOrder.TimeInForce;
            switch (cbOrder.TimeInForce)
            {
                case "GOOD_UNTIL_CANCELLED":
                    swOrder.TimeInForce = TimeInForce.GTC;
                    if (cbOrder.PostOnly.HasValue)
                    {
                        swOrder.PostOnly = cbOrder.PostOnly.Value;
                    }
                    break;
                case "IMMEDIATE_OR_CANCEL":
                    swOrder.TimeInForce = TimeInForce.IOC;
                    break;
                case "FILL_OR_KILL":
                    swOrder.TimeInForce = TimeInForce.FOK;
                    break;
                case "GOOD_UNTIL_DATE_TIME":
                    swOrder.TimeInForce = TimeInForce.GTD;
                    break;
                case "UNKNOWN_TIME_IN_FORCE":
                default:
                    swOrder.TimeInForce = TimeInForce.Unknown;
                    break;
            }
        }

        /// <summary>
        /// Matches the Spot kind used for every instrument lookup and reconciliation call in this
        /// class.
        /// </summary>
        public override List<ExchangeInstrumentKind> SupportedExchangeInstrumentKinds()
        {
            return new List<ExchangeInstrumentKind>() { ExchangeInstrumentKind.Spot };
        }

        /// <summary>
        /// Gets a base ID from GetBaseClientOrderId and prefixes it with "sw|". It writes the
        /// result to both the order and its feedback, then records the order's creation source and
        /// source GUID under that client ID.
        /// </summary>
        protected override async Task AssignClientIdToOrder(SWPlaceOrder? order, ExchangeInstrumentKind exchangeInstrumentKind, SWPlaceOrderFeedback sWPlaceOrderFeedback)
        {
            string baseGuid = await GetBaseClientOrderId(false, 32, false, order.OrderCreationSource);

            baseGuid = "sw|" + baseGuid;

            order.ClientOrderId = baseGuid;
            sWPlaceOrderFeedback.ClientOrderId = baseGuid;

            if (!order.ClientOrderId.IsNullOrEmpty())
            {
                // TryAdd keeps any entry already stored under this client ID.
                _orderCreationSource.TryAdd(order.ClientOrderId, (order.OrderCreationSource, order.SourceGuid));
            }
            else
            {
                await Logger.LogWarningMessageOnce($"Failed to create client order ID for a {exchangeInstrumentKind} order on exchange {PrivateExchange.ExchangeName}.");
            }
        }

        /// <summary>
        /// Disposes the balance timer and sets the field to null before the base disposal, so a
        /// tick already running skips its re-arm through the null-conditional Change.
        /// </summary>
        public override void Dispose()
        {
            _balancesTimer?.Dispose();
            _balancesTimer = null;
            base.Dispose();
        }

    }
}
