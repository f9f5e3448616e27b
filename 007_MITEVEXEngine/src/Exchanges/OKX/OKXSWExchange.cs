/*
 * Connects one exchange account to the engine's common SW exchange model. It merges balances,
 * positions, orders and fills from websocket pushes and REST polls into the inherited stores, and
 * turns engine requests (orders, cancels, amendments, leverage, position margin, position mode,
 * transfers) into exchange requests. Init_Internal starts a one-shot timer whose tick polls every
 * data kind concurrently, then re-arms itself 20 seconds after finishing. Pushes and polls share
 * the same Update methods, but only polls pass enforceRecon, which lets the base drop or zero
 * items no longer reported. Per-item update-time checks stop older data from overwriting newer
 * data. Each websocket channel is opened once, under a semaphore.
 */
using ConcurrentCollections;
using Microsoft.IdentityModel.Tokens;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.GeneralFeedback;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.WebService.Models;
using MITEVEX.Core.Utilities;

namespace MITEVEX.Engine.Exchanges.OKX;

/// <summary>
/// Exchange-specific subclass of SWExchangeBase. The stores it fills (_balances, _positions,
/// _orders, _fills, _subAccounts, _swExchangeInfo) are inherited from the base. So are
/// GetBalanceKey, the Reconcile methods and the Provide feedback methods. This class supplies the
/// exchange data and the request mapping around them.
/// </summary>
public class OKXSWExchange : SWExchangeBase
{
    /// <summary>
    /// Typed view of the inherited PrivateExchange. The cast runs on each access, so the
    /// PrivateExchangeBase handed to the constructor has to be an OKXPrivateExchange. With any
    /// other type, the first member that uses this property throws InvalidCastException.
    /// </summary>
    private OKXPrivateExchange _okxPrivateExchange => (OKXPrivateExchange)PrivateExchange;

    /// <summary>
    /// Cache of the last maximum-available-balance response per symbolSW, each wrapped with the
    /// time it was fetched. GetAvailableBalanceForTrading reuses an entry for up to 5 seconds
    /// before asking the exchange again, so repeated queries for one symbol do not each cost a REST
    /// call.
    /// </summary>
    private SWConcDictionary<string, OKX_AvailableBalance_Ext> _availableBalances = new SWConcDictionary<string, OKX_AvailableBalance_Ext>();
    /// <summary>
    /// One-slot semaphore held across GetAvailableBalanceForTrading's cache check and refresh.
    /// Without it, two concurrent callers for the same stale symbol would both miss the cache and
    /// both send a request. With it, the second caller waits and then finds the fresh entry.
    /// </summary>
    private SemaphoreSlim _availableBalanceSemaphore = new SemaphoreSlim(1, 1);

    /// <summary>
    /// Passes every dependency straight to the base. The exchange-specific wiring (timer, event
    /// handlers, subscriptions) is done in Init_Internal, not here.
    /// </summary>
    public OKXSWExchange(PrivateExchangeBase privateExchangeBase, ExchangeServicePackage exchangeServicePackage, SubWay subWay, ClassificationHelper classificationHelper, SWFunnel sWFunnel) :
        base(privateExchangeBase, exchangeServicePackage, subWay, classificationHelper, sWFunnel)
    { }

    /// <summary>
    /// Startup sequence called by the base. Common initialisation runs first, then the recon timer
    /// is created and fired at once, then the event handlers are attached. The main/sub account
    /// check is awaited next, and last the reduce-only check is registered for instrument deltas.
    /// </summary>
    protected override async Task Init_Internal()
    {
        await Init_Internal_Common();

        // Created with no schedule. The next line gives it a due time of 0 and a period of -1
        // (Timeout.Infinite): one immediate callback and no automatic repeats. BPOReconTimer_Tick
        // re-arms the timer itself in its finally block, so recon cycles do not overlap even when
        // one takes longer than the delay.
        _bpoReconTimer = new Timer(BPOReconTimer_Tick);

        _bpoReconTimer.Change(0, -1);

        // SWBPODone reports which data type the private exchange has finished loading. The handler
        // only sets the matching Loaded flag in _swExchangeInfo.
        _okxPrivateExchange.SWBPODone += OKXPrivateExchange_SWBPODone;
        // Raised by the private exchange. The handler reruns UpdateAccountInstruments over Bob's
        // full instrument list.
        _okxPrivateExchange.AccountInstrumentsUpdated += _okxPrivateExchange_AccountInstrumentsUpdated;

        // Awaited so that _swExchangeInfo.IsMainAccount is decided before Init_Internal returns.
        // GetSupportedAccountTransfers and AccountTransfer both branch on that flag.
        await CheckIfMainAccount();

        // From here on, every instrument delta from Bob runs the Portfolio Margin reduce-only
        // check. Dispose unsubscribes the same delegate.
        Bob.SubscribeToSWInstrumentDeltas(SWSubscribeType.Subscribe, CheckAccountModeAndUpdateReduceOnlyPermissionsIfNecessary);
    }

    /// <summary>
    /// Event handlers have to be async void, so an exception escaping here would be rethrown where
    /// no caller can catch it. Everything is therefore caught, and a failure while logging is
    /// swallowed by the inner catch.
    /// </summary>
    private async void _okxPrivateExchange_AccountInstrumentsUpdated(object? sender, EventArgs e)
    {
        try
        {
            // Bob.GetSWInstruments() supplies every known instrument, so each account instrument
            // is recomputed, not only the ones the event concerned.
            var notification = new SWInstrumentsNotification { AddedOrUpdated = Bob.GetSWInstruments() };
            await UpdateAccountInstruments(notification);
        }
        catch (Exception ex)
        {
            try
            {
                await Logger.Error(ex, nameof(_okxPrivateExchange_AccountInstrumentsUpdated));
            }
            catch { }
        }
    }

    /// <summary>
    /// Only the Unified kind is reported as a tradable instrument kind. Funding, Staking and Earn
    /// appear in this class only as balance kinds filled by the recon methods.
    /// </summary>
    public override List<ExchangeInstrumentKind> SupportedExchangeInstrumentKinds()
    {
        return new List<ExchangeInstrumentKind>
        {
            ExchangeInstrumentKind.Unified
        };
    }

    /// <summary>
    /// Sets the loaded flag for balances or positions when the private exchange reports that its
    /// load of that type is done; any other SWDataType is ignored. The Subscribe methods test these
    /// same flags, so a flag set here stops them from opening that channel.
    /// </summary>
    private void OKXPrivateExchange_SWBPODone(object? sender, SWDataType e)
    {
        if (e == SWDataType.Balances)
        {
            _swExchangeInfo.BalancesLoaded = true;
        }
        else if (e == SWDataType.Positions)
        {
            _swExchangeInfo.PositionsLoaded = true;
        }
    }

    /// <summary>
    /// One recon cycle. While the online monitor reports the connection down it returns early, but
    /// the finally block still re-arms the timer, so polling resumes once the monitor sees the
    /// connection again. Any exception, including one from a single failed fetch, is logged and
    /// leaves _lastSuccessfulReconTimerCompletionTimeSWUTC unchanged.
    /// </summary>
    private async void BPOReconTimer_Tick(object? state)
    {
        try
        {
            if (!_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck)
                return;

            // The seven REST fetches run concurrently, each writing entries of its own kind
            // (funding, unified, staking and earn balances, positions, orders, fills). If any of
            // them fails, the awaited task throws and control jumps to the catch, skipping the
            // clean-up and the timestamp below.
            await Task.WhenAll(GetFundingBalancesAndUpdate(),
                GetBalancesAndUpdate(),
                GetPositionsAndUpdate(),
                GetOrdersAndUpdate(),
                GetFillsSinceLastReconAndUpdate(),
                GetETHStakingBalancesAndUpdate(),
                GetSimpleEarnBalancesAndUpdate()
            ).WithAggregatedExceptions();

            // Runs only after every fetch above has succeeded, so the completed-order clean-up
            // sees an order set this cycle has just reconciled.
            await RemoveCompletedUnfilledOrdersIfNecessary();

            // Advanced only on full success. GetFillsSinceLastReconAndUpdate starts its fill query
            // from this value minus one interval, so after a failed cycle the next successful one
            // still asks from the last good point and no fills fall into a gap.
            _lastSuccessfulReconTimerCompletionTimeSWUTC = SWDateTime.UTCNow;
        }
        catch (Exception ex)
        {
            try
            {
                await Logger.Error(ex, nameof(BPOReconTimer_Tick));
            }
            catch (Exception ex2)
            {
            }
        }
        finally
        {
            // One-shot re-arm 20000 ms after this cycle ends, with -1 again disabling the period.
            // The null-conditional matters because Dispose sets _bpoReconTimer to null, and a tick
            // that finishes after that then re-arms nothing.
            _bpoReconTimer?.Change(20000, -1);
        }
    }

    /// <summary>
    /// Instrument-delta callback that acts only in Portfolio Margin account mode. It removes
    /// reduce-only support (market and every time-in-force) from all account instruments, not just
    /// those named in the notification. dirty is raised only when an instrument still had something
    /// to clear, so later deltas that find the flags already cleared do not broadcast again.
    /// </summary>
    private Task CheckAccountModeAndUpdateReduceOnlyPermissionsIfNecessary(SWInstrumentsNotification notification)
    {
        bool dirty = false;
        if (_okxPrivateExchange.AccountMode == OKXAccountMode.PortfolioMargin)
        {
            // In Portfolio Margin, it seems you cannot reduce only when through Market orders.
            foreach (var ai in GetAccountInstrumentsInternal())
            {
                if (ai.ReduceOnlyMarketSupported || ai.ReduceOnlyTIFSupported.Count > 0)
                {
                    ai.ReduceOnlyMarketSupported = false;
                    ai.ReduceOnlyTIFSupported.Clear();
                    dirty = true;
                }
            }
        }
        if (dirty)
        {
            InvokeAccountInstrumentsUpdatedAndCleanDirtyPOCOs();
        }
        return Task.CompletedTask;
    }


    /// <summary>
    /// Polls funding-account balances over REST and merges them into _balances under the Funding
    /// kind, creating an entry per currency on first sight. Values are written only when
    /// ShouldUpdateSWBalanceBasedOnSWUpdateTime accepts the request time, and one rejected currency
    /// turns off reconciliation for the whole response. Listeners are notified at the end whether
    /// or not anything changed.
    /// </summary>
    protected async Task GetFundingBalancesAndUpdate()
    {
        var fundingBalances = await _okxPrivateExchange.GetFundingBalances();

        // Starts true because this method runs from the recon timer and
        // GetSupportedInternalTransfers. It stays true only if every returned currency passes the
        // freshness check.
        bool enforceRecon = true;
        foreach (var balance in fundingBalances)
        {
            // The third key part is passed empty, as in every GetBalanceKey call in this class.
            // Only the kind differs, so one currency can hold one entry per kind, for example a
            // Funding USDT and a Unified USDT.
            var balanceKey = GetBalanceKey(ExchangeInstrumentKind.Funding, balance.Currency, "");
            if (!_balances.TryGetValue(balanceKey, out var swBalance))
            {
                // A new entry is fully set up (base currency, display currency, kind) before
                // TryAdd. When it first appears in _balances it already carries its Funding kind.
                swBalance = GetNewSWBalance(balanceKey);
                SetBaseCurrencyOnSWBalance(swBalance, balance.Currency);
                await SetSWBalanceDisplayBaseCurrency(swBalance);
                swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Funding;
                _balances.TryAdd(balanceKey, swBalance);
            }

            // Compares the time the REST request was made (RestRequestTimeUTC) with the entry's
            // last update. The staking, earn and unified paths use the exchange's own timestamp
            // instead.
            if (!await ShouldUpdateSWBalanceBasedOnSWUpdateTime(balance.RestRequestTimeUTC, swBalance))
            {
                enforceRecon = false; //We don't want to enforce reconciliation if balance isn't updated because the websocket is the master record for balances
                continue;
            }
            // Tag holds the raw exchange record. A missing Balance or AvailableBalance leaves the
            // previous value in place instead of zeroing it.
            swBalance.Tag = balance;
            if (balance.Balance.HasValue)
            {
                swBalance.BaseCurrency_WalletBalance = balance.Balance.Value;
            }

            if (balance.AvailableBalance.HasValue)
            {
                swBalance.BaseCurrency_Available = balance.AvailableBalance.Value;
            }

            // No unrealised PnL is read for funding, so NAV is set equal to the wallet balance;
            // e.g. a wallet balance of 250 gives a NAV of 250.
            swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance;
        }

        // Runs only when every currency in this response was accepted. The set of currencies just
        // received goes to the base together with the Funding kind, to compare against existing
        // Funding entries; an empty response passes an empty set.
        if (enforceRecon)
            await ReconcileBalancesAndRemoveIfNecessary(fundingBalances.Select(b => b.Currency).ToHashSet(), ExchangeInstrumentKind.Funding);

        await NotifyBalancesChanged();
    }

    /// <summary>
    /// Same merge as GetFundingBalancesAndUpdate, for ETH staking balances stored under the Staking
    /// kind. Freshness is judged by each record's exchange Timestamp, not by the request time.
    /// </summary>
    protected async Task GetETHStakingBalancesAndUpdate()
    {
        var stakingBalances = await _okxPrivateExchange.GetETHStakingBalances();

        // Same rule as for funding: one stale currency disables reconciliation for the whole
        // staking response.
        bool enforceRecon = true;
        foreach (var balance in stakingBalances)
        {
            var balanceKey = GetBalanceKey(ExchangeInstrumentKind.Staking, balance.Currency, "");
            if (!_balances.TryGetValue(balanceKey, out var swBalance))
            {
                swBalance = GetNewSWBalance(balanceKey);
                SetBaseCurrencyOnSWBalance(swBalance, balance.Currency);
                await SetSWBalanceDisplayBaseCurrency(swBalance);
                swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Staking;
                _balances.TryAdd(balanceKey, swBalance);
            }

            if (!await ShouldUpdateSWBalanceBasedOnExchangeUpdateTime(balance.Timestamp, swBalance))
            {
                enforceRecon = false; //We don't want to enforce reconciliation if balance isn't updated because the websocket is the master record for balances
                continue;
            }
            // The staking record has a single amount (Amt), so it fills both wallet balance and
            // available. For example, Amt 3.2 gives wallet 3.2, available 3.2 and NAV 3.2. With no
            // Amt, all three keep their previous values.
            swBalance.Tag = balance;
            if (balance.Amt.HasValue)
            {
                swBalance.BaseCurrency_WalletBalance = balance.Amt.Value;
            }

            if (balance.Amt.HasValue)
            {
                swBalance.BaseCurrency_Available = balance.Amt.Value;
            }

            swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance;
        }

        if (enforceRecon)
            await ReconcileBalancesAndRemoveIfNecessary(stakingBalances.Select(b => b.Currency).ToHashSet(), ExchangeInstrumentKind.Staking);

        await NotifyBalancesChanged();
    }

    /// <summary>
    /// Flexible earn balances, merged under the Earn kind by the same steps as the staking method.
    /// The local name stakingBalances holds earn records here.
    /// </summary>
    protected async Task GetSimpleEarnBalancesAndUpdate()
    {
        var stakingBalances = await _okxPrivateExchange.GetFlexibleEarnBalances();

        bool enforceRecon = true;
        foreach (var balance in stakingBalances)
        {
            var balanceKey = GetBalanceKey(ExchangeInstrumentKind.Earn, balance.Currency, "");
            if (!_balances.TryGetValue(balanceKey, out var swBalance))
            {
                swBalance = GetNewSWBalance(balanceKey);
                SetBaseCurrencyOnSWBalance(swBalance, balance.Currency);
                await SetSWBalanceDisplayBaseCurrency(swBalance);
                swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Earn;
                _balances.TryAdd(balanceKey, swBalance);
            }

            if (!await ShouldUpdateSWBalanceBasedOnExchangeUpdateTime(balance.Timestamp, swBalance))
            {
                enforceRecon = false; //We don't want to enforce reconciliation if balance isn't updated because the websocket is the master record for balances
                continue;
            }
            // As with staking, Amt feeds wallet balance, available and, through the wallet
            // balance, NAV.
            swBalance.Tag = balance;
            if (balance.Amt.HasValue)
            {
                swBalance.BaseCurrency_WalletBalance = balance.Amt.Value;
            }

            if (balance.Amt.HasValue)
            {
                swBalance.BaseCurrency_Available = balance.Amt.Value;
            }

            swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance;
        }

        if (enforceRecon)
            await ReconcileBalancesAndRemoveIfNecessary(stakingBalances.Select(b => b.Currency).ToHashSet(), ExchangeInstrumentKind.Earn);

        await NotifyBalancesChanged();
    }

    /// <summary>
    /// Enables transfers between this account's Funding and Unified kinds through InternalTransfer.
    /// </summary>
    public override bool SupportsInternalTransfers() => true;

    /// <summary>
    /// Builds the two transfer routes inside this account: Funding to Unified and Unified to
    /// Funding. Funding balances are fetched again first so the Funding coin list is current; the
    /// Unified list uses whatever the websocket and recon last wrote. A coin is listed only when
    /// its BaseCurrency_Available is above zero. If anything throws, the error is logged and the
    /// set built so far is returned.
    /// </summary>
    public override async Task<ConcurrentHashSet<SupportedInternalTransfer>> GetSupportedInternalTransfers()
    {
        var supportedInternalTransfers = new ConcurrentHashSet<SupportedInternalTransfer>();
        try
        {
            await GetFundingBalancesAndUpdate();

            //Funding > Unified
            var fundingBalances = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.Funding && b.BaseCurrency_Available > 0).Select(x => x.BaseCurrency).ToList();
            // HasApiKeyPermissions is set to true for both routes.
            supportedInternalTransfers.Add(new SupportedInternalTransfer()
            {
                FromExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.Unified,
                TransferableCoins = fundingBalances,
                HasApiKeyPermissions = true
            });

            //Unified > Funding
            var unifiedBalances = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.Unified && b.BaseCurrency_Available > 0).Select(x => x.BaseCurrency).ToList();
            supportedInternalTransfers.Add(new SupportedInternalTransfer()
            {
                FromExchangeInstrumentKind = ExchangeInstrumentKind.Unified,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                TransferableCoins = unifiedBalances,
                HasApiKeyPermissions = true
            });

            return supportedInternalTransfers;
        }
        catch (Exception ex)
        {
            await Logger.Error(ex, "GetSupportedInternalTransfers");
            return supportedInternalTransfers;
        }
    }

    /// <summary>
    /// Moves a currency between this account's Funding and Unified kinds. The engine currency is
    /// first mapped to the exchange's currency code. The account codes are chosen from the kinds:
    /// "6" when the kind is Funding and "18" for any other kind, with Type "0". Only
    /// ExchangeException is turned into failure feedback; any other exception leaves the method
    /// without feedback.
    /// </summary>
    public override async Task<SWTransferFeedback> InternalTransfer(SWInternalTransfer transfer)
    {
        var tf = new SWTransferFeedback();

        tf.ExchangeName = PrivateExchange.ExchangeName;
        tf.ExchangeSite = PrivateExchange.ExchangeSite;

        // An unknown engine currency stops here. The reason is published as feedback and the
        // method returns before any request is sent.
        if (!Bob.TryGetSWCurrency(transfer.CurrencySW, out SWCurrencyDTO currencySW))
        {
            tf.Success = false;
            tf.ErrorMessage = "Could not retrieve SWCurrency from CurrencySW " + transfer.CurrencySW + " on Exchange " + PrivateExchange.ExchangeName;
            await ProvideInternalTransferFeedback(tf, transfer);
            return tf;
        }
        tf.CurrencySW = currencySW.CurrencySW;

        OKX_Transfer transferRequest = new OKX_Transfer()
        {
            Currency = currencySW.CurrencyExchange,
            Amount = transfer.Amount.ToString(),
            FromAccount = transfer.FromExchangeInstrumentKind == ExchangeInstrumentKind.Funding ? "6" : "18",
            ToAccount = transfer.ToExchangeInstrumentKind == ExchangeInstrumentKind.Funding ? "6" : "18",
            Type = "0",
        };

        try
        {
            var transferResponse = await _okxPrivateExchange.AssetTransfer(transferRequest);
            // A non-empty response list counts as success. An empty list raises no error and
            // leaves Success as initialised, and the feedback below reports that.
            if (transferResponse.Count > 0)
            {
                tf.Success = true;
            }
        }
        catch (ExchangeException exex)
        {
            tf.Success = false;
            tf.ExchangeFeedback = exex.ExchangeError.ToString();
            tf.ErrorMessage = exex.ExchangeError.ExchangeErrorMessage;
            await ProvideInternalTransferFeedback(tf, transfer);
            return tf;
        }

        // Recomputes the routes once the request returns without an exchange error. This also
        // fetches funding balances again, so _balances reflects the transfer before the feedback
        // goes out. The returned set itself is not used.
        await GetSupportedInternalTransfers();

        await ProvideInternalTransferFeedback(tf, transfer);
        return tf;
    }

    /// <summary>
    /// Decides main versus sub account by calling the sub-account list endpoint and searching its
    /// message, lower-cased, for "only the api key of the main account has permission". Finding the
    /// phrase means a sub account: a message starting "Only the API key of the main account has
    /// permission" gives IsMainAccount false. Any exception also yields false, and a failure while
    /// notifying that fallback is swallowed.
    /// </summary>
    public async Task CheckIfMainAccount()
    {
        try
        {
            var response = await _okxPrivateExchange.GetSubAccountList();
            _swExchangeInfo.IsMainAccount = !response.Message.ToLower().Contains("only the api key of the main account has permission");
            await NotifySWExchangeInfoChanged();
        }
        catch
        {
            try
            {
                _swExchangeInfo.IsMainAccount = false;
                await NotifySWExchangeInfoChanged();
            }
            catch (Exception ex)
            { }
        }
    }

    public override Task<bool> SupportsAccountTransfers()
    {
        return Task.FromResult(true);
    }

    /// <summary>
    /// Main-account keys get main-to-sub and sub-to-main routes for each sub account. Sub-account
    /// keys get routes from their own account, plus main-to-sub routes with empty coin lists and a
    /// warning.
    /// </summary>
    public override async Task<ConcurrentHashSet<SupportedAccountTransfer>> GetSupportedAccountTransfers()
    {
        if (!_swExchangeInfo.IsMainAccount) //We're only loading supported transfers from main-sub and sub-main accounts
        {
            return await LoadOKXSubAccountTransfers();
        }

        return await LoadOKXMainAccountTransfers();
    }

    /// <summary>
    /// Refreshes _subAccounts from the main account. Each listed sub account is created if new,
    /// then its Unified balances and its Funding balances are fetched one after the other: two
    /// requests per sub account. These balances live in each SWSubAccount's own dictionary, not in
    /// _balances, and no notification is raised here.
    /// </summary>
    private async Task GetSubAccountsAndUpdateBalances()
    {
        // Data is the list of sub accounts. Each one is processed and awaited in turn, so an
        // exception on one stops the rest and reaches the caller.
        var subAccounts = (await _okxPrivateExchange.GetSubAccountList()).Data;
        foreach (var account in subAccounts)
        {
            // Sub accounts are keyed by their exchange name. An existing SWSubAccount is reused,
            // so its balance dictionary persists across refreshes.
            if (!_subAccounts.TryGetValue(account.SubAcct, out var swSubAccount))
            {
                swSubAccount = new SWSubAccount();
                swSubAccount.AccountName = account.SubAcct;
                _subAccounts.TryAdd(account.SubAcct, swSubAccount);
            }

            // Only the Details of the first returned record are used as the sub account's Unified
            // balances.
            var subAccountBalances = await _okxPrivateExchange.GetSubAccountBalances(account.SubAcct);
            var unifiedBalances = subAccountBalances.FirstOrDefault()?.Details;
            // The null-conditional together with ?? false treats a missing first record, null
            // Details and an empty list alike as no Unified balances, which takes the else branch.
            if (unifiedBalances?.Any() ?? false)
            {
                foreach (var balance in unifiedBalances)
                {
                    // Same key layout as the main account's balances, but stored in the sub
                    // account's own dictionary.
                    var balanceKey = GetBalanceKey(ExchangeInstrumentKind.Unified, balance.Currency, "");
                    if (!swSubAccount.Balances.TryGetValue(balanceKey, out var swBalance))
                    {
                        swBalance = GetNewSWBalance(balanceKey);
                        swBalance.Tag = balance;
                        swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Unified;
                        SetBaseCurrencyOnSWBalance(swBalance, balance.Currency);
                        await SetSWBalanceDisplayBaseCurrency(swBalance);
                        swSubAccount.Balances.TryAdd(balanceKey, swBalance);
                    }

                    swBalance.Tag = balance;
                    if (!balance.CashBalance.HasValue)
                        return;

                    // Cash balance is the wallet balance, and NAV adds UPnL: cash 2.0 with UPnL
                    // -0.5 gives NAV 1.5. When UPnL is absent, the entry's previous UPnL is used
                    // in the sum.
                    swBalance.BaseCurrency_WalletBalance = balance.CashBalance.Value;

                    if (balance.UnrealizedProfitAndLoss.HasValue)
                    {
                        swBalance.BaseCurrency_UPnl = balance.UnrealizedProfitAndLoss.Value;
                    }
                    swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance + swBalance.BaseCurrency_UPnl;

                    // Available prefers AvailableEquity and falls back to AvailableBalance. With
                    // neither, the previous value stays.
                    if (balance.AvailableEquity.HasValue)
                    {
                        swBalance.BaseCurrency_Available = balance.AvailableEquity.Value;
                    }
                    else if (balance.AvailableBalance.HasValue)
                    {
                        swBalance.BaseCurrency_Available = balance.AvailableBalance.Value;
                    }

                    // Isolated margin equity is stored as the initial margin figure, as in
                    // UpdateBalances.
                    if (balance.IsolatedMarginEquity.HasValue)
                    {
                        swBalance.BaseCurrency_InitialMargin = balance.IsolatedMarginEquity.Value;
                    }
                }
                //Remove deleted balances
                var coins = unifiedBalances.Select(b => b.Currency).ToList();
                foreach (var swBalance in swSubAccount.Balances.Values)
                {
                    if (!coins.Contains(swBalance.BaseCurrency))
                    {
                        swSubAccount.Balances.TryRemove(swBalance.BaseCurrency + "|" + ExchangeInstrumentKind.Unified, out _);
                    }
                }
            }
            else
            {
                // With no Unified balances, the sub account's whole dictionary is cleared, Funding
                // entries included. The Funding loop below then re-creates whatever Funding
                // balances the exchange still reports.
                swSubAccount.Balances.Clear();
            }

            // The sub account's Funding balances, merged with the same field rules as the main
            // account's funding method but without any freshness check.
            var fundingBalances = await _okxPrivateExchange.GetSubAccountFundingBalances(account.SubAcct);
            foreach (var balance in fundingBalances)
            {
                var balanceKey = GetBalanceKey(ExchangeInstrumentKind.Funding, balance.Currency, "");
                if (!swSubAccount.Balances.TryGetValue(balanceKey, out var swBalance))
                {
                    swBalance = GetNewSWBalance(balanceKey);
                    SetBaseCurrencyOnSWBalance(swBalance, balance.Currency);
                    await SetSWBalanceDisplayBaseCurrency(swBalance);
                    swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Funding;
                    swSubAccount.Balances.TryAdd(balanceKey, swBalance);
                }
                swBalance.Tag = balance;
                if (balance.Balance.HasValue)
                {
                    swBalance.BaseCurrency_WalletBalance = balance.Balance.Value;
                }

                if (balance.AvailableBalance.HasValue)
                {
                    swBalance.BaseCurrency_Available = balance.AvailableBalance.Value;
                }

                swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance;
            }

            //Remove deleted balances
            var fCoins = fundingBalances.Select(b => b.Currency).ToList();
            foreach (var swBalance in swSubAccount.Balances.Values)
            {
                if (!fCoins.Contains(swBalance.BaseCurrency))
                {
                    swSubAccount.Balances.TryRemove(swBalance.BaseCurrency + "|" + ExchangeInstrumentKind.Funding, out _);
                }
            }
        }
    }

    /// <summary>
    /// Main-account view: refreshes sub accounts and the main funding balances, then emits eight
    /// routes per sub account. A route's coin list holds the source account's currencies with
    /// positive available under the route's From kind. Main-to-sub lists are read from _balances
    /// and sub-to-main lists from the sub account's own Balances.
    /// </summary>
    private async Task<ConcurrentHashSet<SupportedAccountTransfer>> LoadOKXMainAccountTransfers()
    {
        //We need to load the sub accounts for an OKX Main account.
        await GetSubAccountsAndUpdateBalances();

        //Load all Okx funding balances.
        await GetFundingBalancesAndUpdate();

        var supportedInternalTransfers = new ConcurrentHashSet<SupportedAccountTransfer>();

        // Iterates a ToList snapshot of the sub accounts taken after the refresh above.
        foreach (var sa in _subAccounts.Values.ToList())
        {
            // Filters the main account's Unified entries. This list feeds every route whose source
            // is the main account's Unified kind.
            var mainFundingAvailable = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.Unified && b.BaseCurrency_Available > 0)
                                                .Select(x => x.BaseCurrency).ToList();

            // Filters the main account's Funding entries. This list feeds every route whose source
            // is the main account's Funding kind.
            var mainUnifiedAvailable = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.Funding && b.BaseCurrency_Available > 0)
                                                .Select(x => x.BaseCurrency).ToList();

            // Values is copied with ToList before filtering, so each coin list comes from one
            // snapshot of the sub account's balances.
            var subAccountFundingAvailable = sa.Balances.Values.ToList().Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.Unified && b.BaseCurrency_Available > 0)
                                  .Select(x => x.BaseCurrency).ToList();

            var subAccountUnifiedAvailable = sa.Balances.Values.ToList().Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.Funding && b.BaseCurrency_Available > 0)
                                  .Select(x => x.BaseCurrency).ToList();

            // Routes are added in pairs, main-to-sub then sub-to-main, for the kind pairs Unified
            // to Unified, Funding to Funding, Funding to Unified and Unified to Funding.
            supportedInternalTransfers.Add(new SupportedAccountTransfer()
            {
                FromAccountName = "Main Account",
                ToAccountName = sa.AccountName,
                FromExchangeInstrumentKind = ExchangeInstrumentKind.Unified,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.Unified,
                TransferableCoins = mainFundingAvailable,
                HasApiKeyPermissions = true
            });

            supportedInternalTransfers.Add(new SupportedAccountTransfer()
            {
                FromAccountName = sa.AccountName,
                ToAccountName = "Main Account",
                FromExchangeInstrumentKind = ExchangeInstrumentKind.Unified,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.Unified,
                TransferableCoins = subAccountFundingAvailable,
                HasApiKeyPermissions = true
            });

            // Funding to Funding. The main side's coins come from its Funding entries, held in the
            // list named mainUnifiedAvailable.
            supportedInternalTransfers.Add(new SupportedAccountTransfer()
            {
                FromAccountName = "Main Account",
                ToAccountName = sa.AccountName,
                FromExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                TransferableCoins = mainUnifiedAvailable,
                HasApiKeyPermissions = true
            });

            supportedInternalTransfers.Add(new SupportedAccountTransfer()
            {
                FromAccountName = sa.AccountName,
                ToAccountName = "Main Account",
                FromExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                TransferableCoins = subAccountUnifiedAvailable,
                HasApiKeyPermissions = true
            });

            // The cross-kind routes reuse the list of their source kind. Funding-source routes
            // take the Funding coin lists, as the Funding to Funding pair above does.
            supportedInternalTransfers.Add(new SupportedAccountTransfer()
            {
                FromAccountName = "Main Account",
                ToAccountName = sa.AccountName,
                FromExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.Unified,
                TransferableCoins = mainUnifiedAvailable,
                HasApiKeyPermissions = true
            });

            supportedInternalTransfers.Add(new SupportedAccountTransfer()
            {
                FromAccountName = sa.AccountName,
                ToAccountName = "Main Account",
                FromExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.Unified,
                TransferableCoins = subAccountUnifiedAvailable,
                HasApiKeyPermissions = true
            });

            supportedInternalTransfers.Add(new SupportedAccountTransfer()
            {
                FromAccountName = "Main Account",
                ToAccountName = sa.AccountName,
                FromExchangeInstrumentKind = ExchangeInstrumentKind.Unified,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                TransferableCoins = mainFundingAvailable,
                HasApiKeyPermissions = true
            });

            supportedInternalTransfers.Add(new SupportedAccountTransfer()
            {
                FromAccountName = sa.AccountName,
                ToAccountName = "Main Account",
                FromExchangeInstrumentKind = ExchangeInstrumentKind.Unified,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                TransferableCoins = subAccountFundingAvailable,
                HasApiKeyPermissions = true
            });
        }

        return supportedInternalTransfers;
    }

    /// <summary>
    /// Sub-account view, used when the keys belong to the sub account itself. A single pseudo sub
    /// account named "Sub Account" is registered, and its Balances is the same dictionary object as
    /// _balances, so it shows this account's live balances. Four routes go from it to "Main
    /// Account" with coins from _balances; the four reverse routes carry empty coin lists and a
    /// warning.
    /// </summary>
    private async Task<ConcurrentHashSet<SupportedAccountTransfer>> LoadOKXSubAccountTransfers()
    {
        await GetFundingBalancesAndUpdate();

        // Label for the key's own account in these routes. AccountTransfer sends type "3" for
        // sub-account keys and does not read the name on that path.
        var subAccountName = "Sub Account";
        var subAccount = new SWSubAccount();
        subAccount.AccountName = subAccountName;

        //Funding Account is Shared between accounts
        subAccount.Balances = this._balances;
        // TryAdd keeps the first registration. Later calls find the key already present, and every
        // registration points at the same _balances object anyway.
        _subAccounts.TryAdd(subAccountName, subAccount);

        // ToHashSet drops repeated currency names before the list is built. The same applies to
        // the Funding list below.
        var mainFundingAvailable = _balances.Where(x => x.Value.ExchangeInstrumentKind == ExchangeInstrumentKind.Unified && x.Value.BaseCurrency_Available > 0)
                                .Select(x => x.Value.BaseCurrency).ToHashSet().ToList();

        var mainUnifiedAvailable = _balances.Where(x => x.Value.ExchangeInstrumentKind == ExchangeInstrumentKind.Funding && x.Value.BaseCurrency_Available > 0)
                                .Select(x => x.Value.BaseCurrency).ToHashSet().ToList();

        // Pairs of routes: sub to main with coins, then main to sub with an empty list and a user
        // warning. The kind pairs are Unified to Unified, Funding to Funding, Funding to Unified
        // and Unified to Funding.
        return new ConcurrentHashSet<SupportedAccountTransfer>
        {
            new SupportedAccountTransfer()
            {
                FromAccountName = subAccountName,
                ToAccountName = "Main Account",
                FromExchangeInstrumentKind = ExchangeInstrumentKind.Unified,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.Unified,
                TransferableCoins = mainFundingAvailable,
                UserWarningMessage = null,
                HasApiKeyPermissions = true
            },
            new SupportedAccountTransfer()
            {
                FromAccountName = "Main Account",
                ToAccountName = subAccountName,
                FromExchangeInstrumentKind = ExchangeInstrumentKind.Unified,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.Unified,
                TransferableCoins = new List<string>(),
                UserWarningMessage = "OKX only allows transfers from sub to main account using sub account keys. Please load main account keys if you would like to transfer from main to sub account.",
                HasApiKeyPermissions = true
            },
            new SupportedAccountTransfer()
            {
                FromAccountName = subAccountName,
                ToAccountName = "Main Account",
                FromExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                TransferableCoins = mainUnifiedAvailable,
                UserWarningMessage = null,
                HasApiKeyPermissions = true
            },
            new SupportedAccountTransfer()
            {
                FromAccountName = "Main Account",
                ToAccountName = subAccountName,
                FromExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                TransferableCoins = new List<string>(),
                UserWarningMessage = "OKX only allows transfers from sub to main account using sub account keys. Please load main account keys if you would like to transfer from main to sub account.",
                HasApiKeyPermissions = true
            },
            new SupportedAccountTransfer()
            {
                FromAccountName = subAccountName,
                ToAccountName = "Main Account",
                FromExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.Unified,
                TransferableCoins = mainUnifiedAvailable,
                UserWarningMessage = null,
                HasApiKeyPermissions = true
            },
            new SupportedAccountTransfer()
            {
                FromAccountName = "Main Account",
                ToAccountName = subAccountName,
                FromExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.Unified,
                TransferableCoins = new List<string>(),
                UserWarningMessage = "OKX only allows transfers from sub to main account using sub account keys. Please load main account keys if you would like to transfer from main to sub account.",
                HasApiKeyPermissions = true
            },
            new SupportedAccountTransfer()
            {
                FromAccountName = subAccountName,
                ToAccountName = "Main Account",
                FromExchangeInstrumentKind = ExchangeInstrumentKind.Unified,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                TransferableCoins = mainFundingAvailable,
                UserWarningMessage = null,
                HasApiKeyPermissions = true
            },
            new SupportedAccountTransfer()
            {
                FromAccountName = "Main Account",
                ToAccountName = subAccountName,
                FromExchangeInstrumentKind = ExchangeInstrumentKind.Unified,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                TransferableCoins = new List<string>(),
                UserWarningMessage = "OKX only allows transfers from sub to main account using sub account keys. Please load main account keys if you would like to transfer from main to sub account.",
                HasApiKeyPermissions = true
            },
        };
    }

    /// <summary>
    /// Moves a currency between the main account and a sub account. With main-account keys, the
    /// transfer type is "1" when FromAccountName is exactly "Main Account" and "2" otherwise, and
    /// SubAccount names whichever side is not the main account. With sub-account keys, the type is
    /// "3" and no sub account name is sent. The comparison relies on the "Main Account" label
    /// produced by the route builders above.
    /// </summary>
    public override async Task<SWTransferFeedback> AccountTransfer(SWAccountTransfer transfer)
    {
        var tf = new SWTransferFeedback();

        tf.ExchangeName = PrivateExchange.ExchangeName;
        tf.ExchangeSite = PrivateExchange.ExchangeSite;

        // Unknown currency: failure feedback is published and no request is sent.
        if (!Bob.TryGetSWCurrency(transfer.CurrencySW, out SWCurrencyDTO currencySW))
        {
            tf.Success = false;
            tf.ErrorMessage = "Could not retrieve SWCurrency from CurrencySW " + transfer.CurrencySW + " on Exchange " + PrivateExchange.ExchangeName;
            await ProvideAccountTransferFeedback(tf, transfer);
            return tf;
        }
        tf.CurrencySW = currencySW.CurrencySW;

        // Account codes by kind as in InternalTransfer: "6" when the kind is Funding, "18"
        // otherwise. Type and SubAccount are filled in below.
        OKX_Transfer transferRequest = new OKX_Transfer()
        {
            Currency = currencySW.CurrencyExchange,
            Amount = transfer.Amount.ToString(),
            FromAccount = transfer.FromExchangeInstrumentKind == ExchangeInstrumentKind.Funding ? "6" : "18",
            ToAccount = transfer.ToExchangeInstrumentKind == ExchangeInstrumentKind.Funding ? "6" : "18"
        };

        if (_swExchangeInfo.IsMainAccount)
        {
            // For example, from "Main Account" to "desk2" gives Type "1" and SubAccount "desk2";
            // from "desk2" to "Main Account" gives Type "2" and SubAccount "desk2".
            transferRequest.Type = transfer.FromAccountName == "Main Account" ? "1" : "2";
            transferRequest.SubAccount = transfer.FromAccountName == "Main Account" ? transfer.ToAccountName : transfer.FromAccountName;
        }
        else
        {
            transferRequest.Type = "3";
        }

        try
        {
            var transferResponse = await _okxPrivateExchange.AssetTransfer(transferRequest);
            if (transferResponse.Count > 0)
            {
                tf.Success = true;
            }
        }
        catch (ExchangeException exex)
        {
            tf.Success = false;
            tf.ExchangeFeedback = exex.ExchangeError.ToString();
            tf.ErrorMessage = exex.ExchangeError.ExchangeErrorMessage;
            await ProvideAccountTransferFeedback(tf, transfer);
            return tf;
        }

        // Recomputes routes and the balances they read once the request returns without an
        // exchange error. The returned set is not used.
        await GetSupportedAccountTransfers();

        await ProvideAccountTransferFeedback(tf, transfer);
        return tf;
    }

    /// <summary>
    /// Default settings for a new account instrument. Anything other than Spot, Margin or Option is
    /// treated as a derivative: hedge mode can be adjusted, position mode follows the account-wide
    /// HedgeMode flag, and margin starts as Cross. Margin mode and both leverages are adjustable at
    /// sub-account level. Spot, Margin and Option get PositionMode.None and keep the
    /// AccountInstrument defaults otherwise.
    /// </summary>
    protected internal override AccountInstrument SetupDefaultAccountInstrumentsValues(ISWInstrument swi)
    {
        AccountInstrument accountInstrument = new AccountInstrument(PrivateExchange.Requestor.Key.UniqueId);
        if (swi.InstrumentKind != InstrumentKind.Spot && swi.InstrumentKind != InstrumentKind.Margin && swi.InstrumentKind != InstrumentKind.Option)
        {
            accountInstrument.CanAdjustHedgeMode = true;
            // Taken from the account-wide flag, so a new derivative instrument matches whatever
            // position mode the account is currently in.
            accountInstrument.PositionMode = _okxPrivateExchange.HedgeMode ? PositionMode.Hedge : PositionMode.Oneway;
            accountInstrument.MarginMode = MarginMode.Cross;
            accountInstrument.MarginModeAdjustmentLevel = AdjustmentLevel.SubAccount;
            accountInstrument.CrossMarginLeverageAdjustmentLevel = AdjustmentLevel.SubAccount;
            accountInstrument.IsolatedMarginLeverageAdjustmentLevel = AdjustmentLevel.SubAccount;
        }
        else
        {
            accountInstrument.PositionMode = PositionMode.None;
        }
        return accountInstrument;
    }

    /// <summary>
    /// Syncs an account instrument with values the private exchange keeps per exchange symbol, and
    /// returns whether anything changed so the caller can decide whether to broadcast. Each field
    /// is written only when it differs, so an unchanged instrument returns false.
    /// </summary>
    protected internal override Task<bool> PerformAdditionalChangesToAccountInstrument(AccountInstrument ai)
    {
        bool dirty = false;

        // Same derivative test as SetupDefaultAccountInstrumentsValues: Spot, Margin and Option
        // skip the mode, leverage and risk-limit sync.
        if (ai.InstrumentKind != InstrumentKind.Spot && ai.InstrumentKind != InstrumentKind.Margin && ai.InstrumentKind != InstrumentKind.Option)
        {
            if (ai.HedgeMode != _okxPrivateExchange.HedgeMode)
            {
                ai.PositionMode = _okxPrivateExchange.HedgeMode ? PositionMode.Hedge : PositionMode.Oneway;
                dirty = true;
            }

            // Leverage dictionaries are keyed by exchange symbol. A symbol not present keeps the
            // instrument's current leverage.
            if (_okxPrivateExchange.CrossMarginLeverage.TryGetValue(ai.SymbolExchange, out var crossLeverage))
            {
                if (ai.CrossMarginLeverage != crossLeverage)
                {
                    ai.CrossMarginLeverage = crossLeverage;
                    dirty = true;
                }
            }

            if (_okxPrivateExchange.IsolatedMarginLeverage.TryGetValue(ai.SymbolExchange, out var isolatedLeverage))
            {
                if (ai.IsolatedMarginLeverage != isolatedLeverage)
                {
                    ai.IsolatedMarginLeverage = isolatedLeverage;
                    dirty = true;
                }
            }

            // MaxPositionQuantity follows the risk limit of the instrument's current margin mode.
            // After AdjustAccountInstrumentMarginMode changes that mode, the next pass picks the
            // other dictionary.
            if (ai.MarginMode == MarginMode.Cross)
            {
                if (_okxPrivateExchange.CrossRiskLimits.TryGetValue(ai.SymbolExchange, out var crossRiskLimit))
                {
                    if (ai.MaxPositionQuantity != crossRiskLimit)
                    {
                        ai.MaxPositionQuantity = crossRiskLimit;
                        dirty = true;
                    }
                }
            }
            else
            {
                if (_okxPrivateExchange.IsolatedRiskLimits.TryGetValue(ai.SymbolExchange, out var isolatedRiskLimit))
                {
                    if (ai.MaxPositionQuantity != isolatedRiskLimit)
                    {
                        ai.MaxPositionQuantity = isolatedRiskLimit;
                        dirty = true;
                    }
                }
            }
        }
        // Applies to any kind whose symbol ends in "USD_UM-SWAP". A missing configuration or an
        // empty setting leaves SettlementCurrency as it is.
        if (ai.SymbolExchange.EndsWith("USD_UM-SWAP"))
        {
            //Linear USDT settled swaps on OKX can be settled on either USDT or USDC depending on the account settings.
            string settlementCurrency = _okxPrivateExchange.AccountConfiguration?.SettlementCurrencyForUsdMarginedContracts ?? "";
            if (!string.IsNullOrEmpty(settlementCurrency) && ai.SettlementCurrency != settlementCurrency)
            {
                ai.SettlementCurrency = settlementCurrency;
                dirty = true;
            }
        }
        return Task.FromResult(dirty);
    }

    /// <summary>
    /// Changes the margin mode only in the engine's account instrument; no exchange request is
    /// made. The stored mode later decides which risk limit
    /// PerformAdditionalChangesToAccountInstrument applies and which margin mode
    /// GetAvailableBalanceForTrading queries. Asking for the current mode is reported as a failure,
    /// and that instrument is still pushed through UpdateAccountInstruments.
    /// </summary>
    public override async Task<SWMarginAndLeverageFeedback> AdjustAccountInstrumentMarginMode(string symbolSW, MarginMode newMarginMode)
    {
        SWMarginAndLeverageFeedback marginFeedback = new SWMarginAndLeverageFeedback();
        marginFeedback.ExchangeName = PrivateExchange.ExchangeName;
        marginFeedback.ExchangeSite = PrivateExchange.ExchangeSite;

        // Unknown symbol: failure feedback and no change.
        if (!TryGetAccountInstrumentInternal(symbolSW, out AccountInstrument ai))
        {
            marginFeedback.Success = false;
            marginFeedback.ErrorMessage = $"Failed to look up account instrument for symbolSW {symbolSW} on {PrivateExchange.ExchangeName}.";
            await ProvideMarginAndLeverageFeedback(marginFeedback);
            return marginFeedback;
        }

        if (ai.MarginMode == newMarginMode)
        {
            marginFeedback.Success = false;
            marginFeedback.ErrorMessage = $"Margin mode is already set to {newMarginMode} for this instrument.";
            await ProvideMarginAndLeverageFeedback(marginFeedback);

            var notification = new SWInstrumentsNotification { AddedOrUpdated = new List<SWInstrumentDTO> { ai.GetDTO() } };
            await UpdateAccountInstruments(notification);
            return marginFeedback;
        }

        // Set, then broadcast: InvokeAccountInstrumentsUpdatedAndCleanDirtyPOCOs publishes the
        // changed instrument before the success feedback is sent.
        ai.MarginMode = newMarginMode;
        InvokeAccountInstrumentsUpdatedAndCleanDirtyPOCOs();

        marginFeedback.Success = true;
        marginFeedback.MarginMode = newMarginMode;
        await ProvideMarginAndLeverageFeedback(marginFeedback);
        return marginFeedback;
    }

    /// <summary>
    /// Sets leverage for the instrument of one held position, in that position's margin mode. A
    /// null result fails the call with a message to check available margin, and an
    /// ExchangeException becomes failure feedback; other exceptions propagate. On the normal path,
    /// feedback is published and then all of Bob's instruments go through UpdateAccountInstruments.
    /// </summary>
    public override async Task<SWMarginAndLeverageFeedback> AdjustPositionLeverage(string positionId, decimal leverage)
    {
        SWMarginAndLeverageFeedback leverageFeedback = new SWMarginAndLeverageFeedback();
        leverageFeedback.ExchangeName = PrivateExchange.ExchangeName;
        leverageFeedback.ExchangeSite = PrivateExchange.ExchangeSite;
        leverageFeedback.Leverage = leverage;

        // Positions are looked up by the key built in UpdatePositions from instrument, side and
        // margin mode.
        if (!_positions.TryGetValue(positionId, out SWPosition swPosition))
        {
            leverageFeedback.Success = false;
            leverageFeedback.ErrorMessage = $"Failed to look up position {positionId} on {PrivateExchange.ExchangeName}.";
            await ProvideMarginAndLeverageFeedback(leverageFeedback);
            return leverageFeedback;
        }

        // The request's margin mode follows the position: Isolated sends "isolated", and any other
        // mode, None included, sends "cross".
        OKX_Leverage okxMarginMode = new OKX_Leverage()
        {
            InstrumentId = swPosition.SymbolExchange,
            Leverage = leverage,
            MarginMode = swPosition.MarginMode == MarginMode.Isolated ? "isolated" : "cross"
        };

        try
        {
            if (_okxPrivateExchange.HedgeMode && swPosition.MarginMode == MarginMode.Isolated)
            {
                /***Cross Margin isolation doesn't require different positionsides because it only allows global leverage ***/
                //Hedge Mode Exchange allows different long and short leverages so we have to set both after
                okxMarginMode.PositionSide = "long";
                // The same request object is reused. PositionSide is changed between the two
                // awaited calls, so the short request is built only after the long one has
                // returned.
                var longResult = await _okxPrivateExchange.SetLeverage(okxMarginMode);
                okxMarginMode.PositionSide = "short";
                var shortResult = await _okxPrivateExchange.SetLeverage(okxMarginMode);
                if (longResult != null && shortResult != null)
                {
                    // Success in this branch means both responses echo the requested margin mode,
                    // e.g. both "isolated". The returned leverage is not compared here, unlike the
                    // single-call branch.
                    leverageFeedback.Success = longResult.MarginMode == okxMarginMode.MarginMode && shortResult.MarginMode == okxMarginMode.MarginMode;
                }
                else
                {
                    leverageFeedback.Success = false;
                    leverageFeedback.ErrorMessage = $"{okxMarginMode.MarginMode}-margin leverage change unsuccessful on OKX. Please check available margin.";
                    await ProvideMarginAndLeverageFeedback(leverageFeedback);
                    return leverageFeedback;
                }
            }
            else
            {
                var result = await _okxPrivateExchange.SetLeverage(okxMarginMode);
                if (result != null)
                {
                    // Success requires the exchange to echo the same leverage: asking for 10 and
                    // receiving 10 succeeds, while receiving 5 reports failure without an error
                    // message.
                    leverageFeedback.Success = result.Leverage == leverage;
                }
                else
                {
                    leverageFeedback.Success = false;
                    leverageFeedback.ErrorMessage = $"{okxMarginMode.MarginMode}-margin leverage change unsuccessful on OKX. Please check available margin.";
                    await ProvideMarginAndLeverageFeedback(leverageFeedback);
                    return leverageFeedback;
                }
            }
        }
        catch (ExchangeException exex)
        {
            leverageFeedback.Success = false;
            leverageFeedback.ExchangeFeedback = exex.ExchangeError.ToString();
            leverageFeedback.ErrorMessage = exex.ExchangeError.ExchangeErrorMessage;
            await ProvideMarginAndLeverageFeedback(leverageFeedback);
            return leverageFeedback;
        }

        await ProvideMarginAndLeverageFeedback(leverageFeedback);

        var notification = new SWInstrumentsNotification { AddedOrUpdated = Bob.GetSWInstruments() };
        await UpdateAccountInstruments(notification);

        return leverageFeedback;
    }


    /// <summary>
    /// Same leverage flow as AdjustPositionLeverage, but the instrument comes from the account
    /// instrument DTO for symbolSW. Afterwards only that instrument is pushed through
    /// UpdateAccountInstruments. The request uses the engine's stored margin mode (see
    /// AdjustAccountInstrumentMarginMode): "isolated" only when it is Isolated, "cross" otherwise.
    /// </summary>
    public override async Task<SWMarginAndLeverageFeedback> AdjustAccountInstrumentLeverage(string symbolSW, decimal leverage)
    {
        SWMarginAndLeverageFeedback leverageFeedback = new SWMarginAndLeverageFeedback();
        leverageFeedback.ExchangeName = PrivateExchange.ExchangeName;
        leverageFeedback.ExchangeSite = PrivateExchange.ExchangeSite;
        leverageFeedback.Leverage = leverage;

        if (!TryGetAccountInstrument(symbolSW, out AccountInstrumentDTO ai))
        {
            leverageFeedback.Success = false;
            leverageFeedback.ErrorMessage = $"Failed to look up account instrument for symbolSW {symbolSW} on {PrivateExchange.ExchangeName}.";
            await ProvideMarginAndLeverageFeedback(leverageFeedback);
            return leverageFeedback;
        }

        OKX_Leverage okxMarginMode = new OKX_Leverage()
        {
            InstrumentId = ai.SymbolExchange,
            Leverage = leverage,
            MarginMode = ai.MarginMode == MarginMode.Isolated ? "isolated" : "cross"
        };

        try
        {
            if (_okxPrivateExchange.HedgeMode && ai.MarginMode == MarginMode.Isolated)
            {
                /***Cross Margin isolation doesn't require different positionsides because it only allows global leverage ***/
                //Hedge Mode Exchange allows different long and short leverages so we have to set both after
                okxMarginMode.PositionSide = "long";
                var longResult = await _okxPrivateExchange.SetLeverage(okxMarginMode);
                okxMarginMode.PositionSide = "short";
                var shortResult = await _okxPrivateExchange.SetLeverage(okxMarginMode);
                if (longResult != null && shortResult != null)
                {
                    leverageFeedback.Success = longResult.MarginMode == okxMarginMode.MarginMode && shortResult.MarginMode == okxMarginMode.MarginMode;
                }
                else
                {
                    leverageFeedback.Success = false;
                    leverageFeedback.ErrorMessage = $"{okxMarginMode.MarginMode}-margin leverage change unsuccessful on OKX. Please check available margin.";
                    await ProvideMarginAndLeverageFeedback(leverageFeedback);
                    return leverageFeedback;
                }
            }
            else
            {
                var result = await _okxPrivateExchange.SetLeverage(okxMarginMode);
                if (result != null)
                {
                    leverageFeedback.Success = result.Leverage == leverage;
                }
                else
                {
                    leverageFeedback.Success = false;
                    leverageFeedback.ErrorMessage = $"{okxMarginMode.MarginMode}-margin leverage change unsuccessful on OKX. Please check available margin.";
                    await ProvideMarginAndLeverageFeedback(leverageFeedback);
                    return leverageFeedback;
                }
            }
        }
        catch (ExchangeException exex)
        {
            leverageFeedback.Success = false;
            leverageFeedback.ExchangeFeedback = exex.ExchangeError.ToString();
            leverageFeedback.ErrorMessage = exex.ExchangeError.ExchangeErrorMessage;
            await ProvideMarginAndLeverageFeedback(leverageFeedback);
            return leverageFeedback;
        }

        await ProvideMarginAndLeverageFeedback(leverageFeedback);

        var notification = new SWInstrumentsNotification { AddedOrUpdated = new List<SWInstrumentDTO> { ai.GetDTO() } };
        await UpdateAccountInstruments(notification);

        return leverageFeedback;
    }

    /// <summary>
    /// Adds margin to or removes margin from one position. The sign of amount chooses the direction
    /// and its absolute value is sent: -25 becomes type "reduce" with amount "25", and 40 becomes
    /// "add" with "40". Zero has sign 0 and is therefore sent as "reduce" with "0". After the
    /// request, feedback is published and all instruments are refreshed.
    /// </summary>
    public override async Task<SWMarginAndLeverageFeedback> TransferPositionMargin(string positionId, decimal amount)
    {
        SWMarginAndLeverageFeedback marginFeedback = new SWMarginAndLeverageFeedback();
        marginFeedback.ExchangeName = PrivateExchange.ExchangeName;
        marginFeedback.ExchangeSite = PrivateExchange.ExchangeSite;
        marginFeedback.IsolatedMarginToAddOrReduce = amount;

        if (!_positions.TryGetValue(positionId, out SWPosition swPosition))
        {
            marginFeedback.Success = false;
            marginFeedback.ErrorMessage = $"Failed to look up position {positionId} on {PrivateExchange.ExchangeName}.";
            await ProvideMarginAndLeverageFeedback(marginFeedback);
            return marginFeedback;
        }

        // The position snapshot is put into the feedback before the request, so it shows the state
        // the adjustment started from.
        marginFeedback.Position = swPosition.GetDTO();

        OKX_Margin okxMarginMode = new OKX_Margin();

        // Long and Short map to their own side names. Net and None both become "net".
        if (swPosition.PositionSide == PositionSide.Long)
        {
            okxMarginMode.PositionSide = "long";
        }
        else if (swPosition.PositionSide == PositionSide.Short)
        {
            okxMarginMode.PositionSide = "short";
        }
        else
        {
            okxMarginMode.PositionSide = "net";
        }

        okxMarginMode.Type = Math.Sign(amount) == 1 ? "add" : "reduce";
        okxMarginMode.Amount = Math.Abs(amount).ToString();
        // The margin is moved in the position's settlement currency.
        okxMarginMode.Currency = swPosition.SettlementCurrency;
        okxMarginMode.InstrumentId = swPosition.SymbolExchange;

        try
        {
            await _okxPrivateExchange.AdjustMarginBalance(okxMarginMode);
            marginFeedback.Success = true;
        }
        catch (ExchangeException exex)
        {
            marginFeedback.Success = false;
            marginFeedback.ExchangeFeedback = exex.ExchangeError.ToString();
            marginFeedback.ErrorMessage = exex.ExchangeError.ExchangeErrorMessage;
            await ProvideMarginAndLeverageFeedback(marginFeedback);
            return marginFeedback;
        }

        await ProvideMarginAndLeverageFeedback(marginFeedback);

        var notification = new SWInstrumentsNotification { AddedOrUpdated = Bob.GetSWInstruments() };
        await UpdateAccountInstruments(notification);

        return marginFeedback;
    }

    /// <summary>
    /// Switches the account between hedge ("long_short_mode") and one-way ("net_mode") position
    /// modes; the request carries only the mode. Success needs a response with a non-empty PosMode.
    /// A response without PosMode yields the error text about open positions and orders.
    /// </summary>
    public override async Task<SWPositionModeFeedback> ChangePositionMode(string symbolSW, PositionMode newPositionMode, bool exchangeInstrumentKindWide = true)
    {
        SWPositionModeFeedback positionModeFeedback = new SWPositionModeFeedback
        {
            ExchangeName = PrivateExchange.ExchangeName,
            ExchangeSite = PrivateExchange.ExchangeSite
        };

        try
        {
            OXK_Position_Mode_Change posModeChange = new OXK_Position_Mode_Change
            {
                PosMode = newPositionMode == PositionMode.Hedge ? "long_short_mode" : "net_mode"
            };

            OXK_Position_Mode_Change positionModeResponse = await _okxPrivateExchange.SetPositionMode(posModeChange);
            if (positionModeResponse != null && !positionModeResponse.PosMode.IsNullOrEmpty())
            {
                positionModeFeedback.PositionMode = newPositionMode;
                positionModeFeedback.Success = true;
                // The local flag changes only after the exchange confirms. Instruments are
                // refreshed right after, so PerformAdditionalChangesToAccountInstrument and
                // CreateOrder see the confirmed mode.
                _okxPrivateExchange.HedgeMode = newPositionMode == PositionMode.Hedge;
                var notification = new SWInstrumentsNotification { AddedOrUpdated = Bob.GetSWInstruments() };
                await UpdateAccountInstruments(notification);
            }
            else
            {
                positionModeFeedback.ErrorMessage = "Failed to set position mode. Make sure you have no positions or open orders";
            }
        }
        catch (ExchangeException exex)
        {
            positionModeFeedback.Success = false;
            positionModeFeedback.ExchangeFeedback = exex.ExchangeError.ToString();
            positionModeFeedback.ErrorMessage = exex.ExchangeError.ExchangeErrorMessage;
        }

        await ProvidePositionModeFeedback(positionModeFeedback);
        return positionModeFeedback;
    }

    /// <summary>
    /// Registers the callback through the base, always without a snapshot, then opens the account
    /// websocket channel once. The semaphore serialises concurrent subscribers, so only the first
    /// one to find BalancesLoaded false subscribes the channel. Later callers skip it, and so does
    /// a caller after SWBPODone has already set BalancesLoaded. Pushed data is handled by
    /// OnAccountInformation.
    /// </summary>
    public override async Task SubscribeToBalanceDeltas(SWSubscribeType subscribeType, Func<SWBalanceNotification, Task> callBack, bool includeSnapshot = false)
    {
        await base.SubscribeToBalanceDeltas(subscribeType, callBack, false);

        try
        {
            // Waited on inside the try, with the release in finally, so one subscriber at a time
            // checks and sets the loaded flag.
            await _balancesSubscriptionSemaphore.WaitAsync();
            if (!_swExchangeInfo.BalancesLoaded)
            {
                //OKX Public has to be loaded first.
                await WaitForSWInstruments(10);
                await _okxPrivateExchange.SubscribeToAccountChannel(SWSubscribeType.Subscribe, OnAccountInformation);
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
    /// Same one-time pattern for the positions channel, guarded by PositionsLoaded and its own
    /// semaphore. Pushes go to OnPositions.
    /// </summary>
    public override async Task SubscribeToPositionsDeltas(SWSubscribeType subscribeType, Func<SWPositionNotification, Task> callBack, bool includeSnapshot = false)
    {
        await base.SubscribeToPositionsDeltas(subscribeType, callBack, false);

        try
        {
            await _positionsSubscriptionSemaphore.WaitAsync();
            if (!_swExchangeInfo.PositionsLoaded)
            {
                //OKX Public has to be loaded first.
                await WaitForSWInstruments(10);
                await _okxPrivateExchange.SubscribeToPositionsChannel(SWSubscribeType.Subscribe, OnPositions);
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
    /// Same one-time pattern for the orders channel. FillsLoaded is set together with OrdersLoaded
    /// because UpdateOrders builds fills from the LastTradeId fields of the order pushes arriving
    /// on this channel.
    /// </summary>
    public override async Task SubscribeToOrderDeltas(SWSubscribeType subscribeType, Func<SWOrderNotification, Task> callBack, bool includeSnapshot = false)
    {
        await base.SubscribeToOrderDeltas(subscribeType, callBack, false);

        try
        {
            await _ordersSubscriptionSemaphore.WaitAsync();
            if (!_swExchangeInfo.OrdersLoaded)
            {
                //OKX Public has to be loaded first.
                await WaitForSWInstruments(10);
                await _okxPrivateExchange.SubscribeToOrdersChannel(SWSubscribeType.Subscribe, OnOrders);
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
    /// Each account push is applied with reconciliation off, so currencies missing from a push are
    /// not removed. Only GetBalancesAndUpdate reconciles balances.
    /// </summary>
    private async Task OnAccountInformation(List<OKX_Account_Information> accountInformation)
    {
        foreach (var account in accountInformation)
        {
            await UpdateBalances(account.CurrencyBalances, false);
        }
    }

    /// <summary>
    /// Merges Unified balances from a push or a REST poll into _balances. NAV is taken from Equity
    /// and the wallet balance is derived as NAV minus UPnL: Equity 1.2 with UPnL 0.2 gives wallet
    /// 1.0, and a missing UPnL reuses the entry's previous value. enforceRecon arrives true only
    /// from GetBalancesAndUpdate and is turned off by the first stale currency.
    /// </summary>
    public async Task UpdateBalances(List<OKX_Currency_Balance> balances, bool enforceRecon)
    {
        HashSet<string> coinsInMessage = new HashSet<string>();
        foreach (var okexBalance in balances)
        {
            // Each currency is recorded before the freshness check, so a stale but present
            // currency still counts as present.
            coinsInMessage.Add(okexBalance.Currency);
            var balanceKey = GetBalanceKey(ExchangeInstrumentKind.Unified, okexBalance.Currency, "");
            if (!_balances.TryGetValue(balanceKey, out var swBalance))
            {
                swBalance = GetNewSWBalance(balanceKey);
                swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Unified;
                SetBaseCurrencyOnSWBalance(swBalance, okexBalance.Currency);
                await SetSWBalanceDisplayBaseCurrency(swBalance);
                if (!okexBalance.CashBalance.HasValue)
                {
                    return;
                }

                _balances.TryAdd(balanceKey, swBalance);
            }

            if (!await ShouldUpdateSWBalanceBasedOnExchangeUpdateTime(okexBalance.UnixTimestamp, swBalance))
            {
                enforceRecon = false; //We don't want to enforce reconciliation if balance isn't updated because the websocket is the master record for balances
                continue;
            }

            swBalance.Tag = okexBalance;
            if (!okexBalance.Equity.HasValue) //According to docs, Equity here will always be the correct value and reflects the value of your asset in USD. Use this to calculate BaseCurrency_NAV
            {
                return; //If there isn't a value it gets stuck in a loop because it is never saved. ReconcileBalancesAndRemoveIfNecessary will not remove balances unless they were updated with a time stamp
            }

            swBalance.BaseCurrency_NAV = okexBalance.Equity.Value;//unified balances include UPnL
            if (okexBalance.UnrealizedProfitAndLoss.HasValue)
            {
                swBalance.BaseCurrency_UPnl = okexBalance.UnrealizedProfitAndLoss.Value;
            }

            swBalance.BaseCurrency_WalletBalance = swBalance.BaseCurrency_NAV - swBalance.BaseCurrency_UPnl;

            // Available prefers AvailableEquity over AvailableBalance; with neither, the previous
            // value stays.
            if (okexBalance.AvailableEquity.HasValue)
            {
                swBalance.BaseCurrency_Available = okexBalance.AvailableEquity.Value;
            }
            else if (okexBalance.AvailableBalance.HasValue)
            {
                swBalance.BaseCurrency_Available = okexBalance.AvailableBalance.Value;
            }

            // Isolated margin equity becomes the initial margin figure.
            if (okexBalance.IsolatedMarginEquity.HasValue)
            {
                swBalance.BaseCurrency_InitialMargin = okexBalance.IsolatedMarginEquity.Value;
            }
        }

        if (enforceRecon)
            await ReconcileBalancesAndRemoveIfNecessary(coinsInMessage, ExchangeInstrumentKind.Unified);

        await NotifyBalancesChanged();
    }


    /// <summary>
    /// Position pushes are applied without reconciliation. Only GetPositionsAndUpdate passes true.
    /// </summary>
    private async Task OnPositions(List<OKX_Position> positions)
    {
        await UpdatePositions(positions, false);
    }


    /// <summary>
    /// Merges positions into _positions. Each record is resolved to an account instrument by its
    /// exchange symbol under the Unified kind and skipped when none exists. The key combines
    /// instrument, side and margin mode ("cross" in any case, otherwise isolated). A new position
    /// is added only at the end of its iteration, so one that fails population is not stored.
    /// </summary>
    private async Task UpdatePositions(List<OKX_Position> positions, bool enforceRecon)
    {
        HashSet<string> positionKeysInMessage = new HashSet<string>();

        foreach (OKX_Position p in positions)
        {
            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(p.InstrumentId, ExchangeInstrumentKind.Unified);
            if (!GetAccountInstrumentFromUniqueExchangeSymbolInternal(ues, out AccountInstrument swInstrument))
            {
                await Logger.LogWarningMessageOnce($"Unable to retrieve AccountInstrument from UniqueExchangeSymbol {ues} for an order on {PrivateExchange.ExchangeName}. This order will not be shown.");
                continue;
            }

            var instrumentKind = swInstrument.InstrumentKind;

            // A record typed MARGIN (any case) on a Spot instrument is populated as a Margin
            // position. Otherwise a Spot instrument would fall into the default branch and be
            // skipped.
            if (instrumentKind == InstrumentKind.Spot && p.InstrumentType.ToUpper() == "MARGIN")
            {
                instrumentKind = InstrumentKind.Margin;
            }

            var positionSide = GetPositionSide(p.PositionSide);

            var positionKey = GetPositionKey(swInstrument, positionSide, p.MarginMode.ToLower() == "cross" ? MarginMode.Cross : MarginMode.Isolated);
            // A position not yet in the store gets a fresh object here, but it is stored only by
            // the TryAdd at the end of this iteration.
            if (!_positions.TryGetValue(positionKey, out var np))
            {
                np = GetNewSWPosition(positionKey);
            }

            // The key is recorded as present before the freshness check, so a stale record is not
            // treated as missing by reconciliation. Id and InstrumentHashCode are refreshed even
            // for stale records.
            positionKeysInMessage.Add(positionKey);
            np.Id = positionKey;
            np.InstrumentHashCode = swInstrument.HashCode;
            if (!await ShouldUpdateSWPositionBasedOnExchangeUpdateTime(p.LastPosUpdateTime, np))
            {
                enforceRecon = false; //We don't want to enforce reconciliation if position isn't updated because the websocket is the master record for positions
                continue;
            }

            // Captured before population so a zero crossing can be detected once the new quantity
            // is written.
            var quantityBefore = np.QuantityExchange;
            switch (instrumentKind)
            {
                // InstrumentKind is set before PopulateSWGeneralPosition because that method
                // branches on np.InstrumentKind for the margin settlement currency and the option
                // price conversion. The other cases below follow the same order.
                case InstrumentKind.Margin:
                    {
                        np.InstrumentKind = instrumentKind;

                        if (!await PopulateSWGeneralPosition(np, p, swInstrument))
                            continue;

                        if (!await PopulateSWMarginPosition(np, p, swInstrument))
                            continue;
                        break;
                    }
                case InstrumentKind.Future:
                    {
                        np.InstrumentKind = instrumentKind;
                        if (!await PopulateSWGeneralPosition(np, p, swInstrument))
                            continue;
                        if (!await PopulateSWFuturesPosition(np, p, swInstrument))
                            continue;
                        break;
                    }
                case InstrumentKind.Perp:
                    {
                        np.InstrumentKind = instrumentKind;
                        if (!await PopulateSWGeneralPosition(np, p, swInstrument))
                            continue;
                        if (!await PopulateSWSwapPosition(np, p, swInstrument))
                            continue;
                        break;
                    }
                case InstrumentKind.Option:
                    {
                        np.InstrumentKind = instrumentKind;
                        if (!await PopulateSWGeneralPosition(np, p, swInstrument))
                            continue;
                        if (!await PopulateSWOptionsPosition(np, p, swInstrument))
                            continue;
                        break;
                    }
                // Spot (without the MARGIN type) and any other kind end here and are skipped after
                // a one-time warning.
                default:
                    await Logger.LogWarningMessageOnce("Unknown InstrumentKind " + instrumentKind + " for instrument " + p.InstrumentId + " on " + Key.ExchangeName + ". This position will not be shown.", p);
                    continue;
            }

            // Quantity going from 0 to 3 subscribes to trade metadata (used for open interest), 3
            // to 0 unsubscribes, and 3 to 5 changes nothing.
            if (quantityBefore == 0 && np.QuantityExchange != 0) //Update trading info
            {
                await Bob.SubscribeToSWTradeMetadata(SWSubscribeType.Subscribe, np.SymbolSW, OnSWTradeMetadata);
            }
            else if (quantityBefore != 0 && np.QuantityExchange == 0)
            {
                await Bob.SubscribeToSWTradeMetadata(SWSubscribeType.UnSubscribe, np.SymbolSW, OnSWTradeMetadata);
            }

            // TryAdd inserts a new position. For one already stored it does nothing, because that
            // object was updated in place.
            _positions.TryAdd(positionKey, np);
        }

        // The keys seen in this REST response go to the base's reconciliation, together with
        // OnSWTradeMetadata, the callback used for the subscriptions above.
        if (enforceRecon)
            await ReconcilePositionsAndSetToZeroIfNecessary(positionKeysInMessage, ExchangeInstrumentKind.Unified,
                                                            null, OnSWTradeMetadata);

        await NotifyPositionsChanged();
    }

    /// <summary>
    /// Trade-metadata callback that copies the instrument's open interest onto each position of
    /// that symbol and kind. It notifies only when at least one value actually changed. Metadata
    /// for a symbol without an account instrument, or without open interest, is ignored.
    /// </summary>
    private async Task OnSWTradeMetadata(SWTradeMetadatumDTO sWTradeMetadatum)
    {
        if (!TryGetAccountInstrumentInternal(sWTradeMetadatum.SymbolSW, out var ai))
        {
            return;
        }

        bool dirty = false;
        // GetPositionsForSymbolAndKind yields every stored position of that instrument, for
        // example both the long and the short position in hedge mode.
        foreach (var position in GetPositionsForSymbolAndKind(ai))
        {
            if (sWTradeMetadatum.OpenInterestInDefaultCurrency.HasValue)
            {
                if (position.InstrumentOpenInterest != sWTradeMetadatum.OpenInterestInDefaultCurrency.Value)
                {
                    dirty = true;
                    position.InstrumentOpenInterest = sWTradeMetadatum.OpenInterestInDefaultCurrency.Value;
                }
            }
        }

        if (dirty)
        {
            await NotifyPositionsChanged();
        }
    }

    /// <summary>
    /// Fills the fields common to every position kind from the exchange record and the instrument.
    /// It returns false, after a one-time warning, when the margin mode string is unknown or the
    /// quantity is missing, and the caller then skips the record.
    /// </summary>
    private async Task<bool> PopulateSWGeneralPosition(SWPosition np, OKX_Position p, SWInstrument swInstrument)
    {
        // The amount converted below. The conversion result is therefore the value of one base
        // unit in quote currency.
        int feeConversionQuantity = 1;
        np.Tag = p;
        np.ExchangeInstrumentKind = ExchangeInstrumentKind.Unified;
        np.SymbolExchange = p.InstrumentId;
        np.SymbolSW = swInstrument.SymbolSW;
        np.BaseCurrency = swInstrument.BaseCurrency;
        np.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
        np.QuoteCurrency = swInstrument.QuoteCurrency;
        np.SettlementCurrency = swInstrument.SettlementCurrency;
        // Margin positions settle in the currency used for margin, read from the record, instead
        // of the instrument's settlement currency.
        if (np.InstrumentKind == InstrumentKind.Margin)
        {
            np.SettlementCurrency = p.CurrencyUsedForMargin;
        }
        np.PositionSide = GetPositionSide(p.PositionSide);
        if (swInstrument.ExpiryDateTime != null)
        {
            np.ExpiryDateTime = swInstrument.ExpiryDateTime;
        }

        // Trimmed and lower-cased: "cross" and "isolated" map directly, and an empty string means
        // no margin mode. Any other value rejects the position.
        switch (p.MarginMode.ToLower().Trim())
        {
            case "cross":
                np.MarginMode = MarginMode.Cross;
                break;
            case "isolated":
                np.MarginMode = MarginMode.Isolated;
                break;
            case "":
                np.MarginMode = MarginMode.None;
                break;
            default:
                await Logger.LogWarningMessageOnce("Unable to determine MarginMode the " + p.InstrumentType + " position in " + p.InstrumentId + " on Exchange " + Key.ExchangeName + ". This position will not be shown.", p);
                return false;
        }

        // Leverage, mark, last and liquidation prices are copied as reported. Options rescale the
        // prices further down.
        np.Leverage = p.Leverage;

        np.MarkPriceQuoteCurrency = p.MarkPrice;
        np.LastPriceQuoteCurrency = p.LastPrice;
        np.LiquidationPriceQuoteCurrency = p.LiquidationPrice;

        // Quantity is required here, and the kind-specific helpers check it again before using it.
        if (!p.PositionQuantity.HasValue)
        {
            await Logger.LogWarningMessageOnce("Unable to obtain the quantity for a position in " + p.InstrumentId + " on Exchange " + Key.ExchangeName + ". This position will not be shown.", p);
            return false;
        }

        // Entry price is kept only for a non-zero quantity. A flat position, or one with no
        // average open price, gets 0, and the later base/quote conversions then skip their
        // division by entry price.
        if (p.PositionQuantity.Value != decimal.Zero)
        {

            if (!p.AvgerageOpenPrice.HasValue)
            {
                await Logger.LogWarningMessageOnce("Unable to determine Entry Price for position in " + p.InstrumentId + " on Exchange " + Key.ExchangeName + ".", p);
                np.EntryPriceQuoteCurrency = 0;
            }
            else
            {
                np.EntryPriceQuoteCurrency = p.AvgerageOpenPrice.Value;
            }
        }
        else
        {
            np.EntryPriceQuoteCurrency = 0;
        }

        // Option prices are scaled by the base-to-quote rate: an entry price of 0.05 with one base
        // unit worth 30000 quote becomes 1500. If the rate is unavailable, the entry price is
        // zeroed and the other prices stay unscaled.
        if (np.InstrumentKind == InstrumentKind.Option)
        {
            var converted = await CurrencyConverter.ConvertCurrency(np.BaseCurrency, np.QuoteCurrency, feeConversionQuantity,
                                                                    Key.ExchangeName, Key.Site);
            if (!converted.ReturnedValue.HasValue)
            {
                await Logger.LogWarningMessageOnce("Unable to determine Entry Price for position in " + p.InstrumentId + " on Exchange " + Key.ExchangeName + ".", p);
                np.EntryPriceQuoteCurrency = 0;
            }
            else
            {
                np.EntryPriceQuoteCurrency *= converted.ReturnedValue.Value;

                //value of derivatives is normally quoted in the quote currency (i.e. the second one in the pair)
                np.MarkPriceQuoteCurrency *= converted.ReturnedValue.Value;
                np.LastPriceQuoteCurrency *= converted.ReturnedValue.Value;
                np.LiquidationPriceQuoteCurrency *= converted.ReturnedValue.Value;
            }
        }

        // Only unrealised PnL is reported. The realised and total PnL fields are cleared on every
        // update.
        np.UnrealisedPnLSettlementCurrency = p.UnrealisedPnL;
        np.RealisedPnLSettlementCurrency = null;
        np.TotalPnLSettlementCurrency = null;
        np.TotalPnLQuoteCurrency = null;
        np.TotalPnLBaseCurrency = null;
        // Total margin is initial plus maintenance. Both are nullable, so a missing maintenance
        // value, or a missing initial margin and Margin, makes the total null.
        np.MarginInitialSettlementCurrency = p.InitialMarginRequirement;
        if (!np.MarginInitialSettlementCurrency.HasValue)
        {
            //isolated positions only
            np.MarginInitialSettlementCurrency = p.Margin;
        }
        np.MarginMaintenanceSettlementCurrency = p.MaintenanceMarginRequirement;
        np.MarginTotalSettlementCurrency = np.MarginInitialSettlementCurrency + np.MarginMaintenanceSettlementCurrency;

        // Leverage editing follows the account instrument's adjustment level for the position's
        // margin mode. With MarginMode.None, or no account instrument, CanEditLeverage keeps its
        // previous value.
        if (TryGetAccountInstrumentInternal(np.SymbolSW, out var ai))
        {
            if (np.MarginMode == MarginMode.Cross)
            {
                np.CanEditLeverage = ai.CrossMarginLeverageAdjustmentLevel != AdjustmentLevel.None;
            }
            else if (np.MarginMode == MarginMode.Isolated)
            {
                np.CanEditLeverage = ai.IsolatedMarginLeverageAdjustmentLevel != AdjustmentLevel.None;
            }
        }

        return true;
    }

    /// <summary>
    /// Margin positions always use multiplier 1, and the record's PositionCurrency picks the unit:
    /// equal to the base currency means base-denominated, anything else is treated as
    /// quote-denominated.
    /// </summary>
    private async Task<bool> PopulateSWMarginPosition(SWPosition np, OKX_Position p, SWInstrument swInstrument)
    {
        /* "ccy": The margin position are stored in Spot (non-unified)
            "base_ccy": PositionCurrency = BaseCurrency
                        the face value of position is denominated in base currency
            "quote_ccy": PositionCurrency = SettlementCurrency = QuoteCurrency
                        the face value of position is denominated in quote currency
        */
        if (p.PositionCurrency == np.BaseCurrency)
        {
            np.Multiplier = 1;
            if (!await GetPositionQuantitiesGivenBaseFaceValue(p, np, np.Multiplier))
                return false;
            np.QuantityExchangeUnit = np.BaseCurrency;
        }
        else
        {
            np.Multiplier = 1;
            if (!await GetPositionQuantitiesGivenQuoteFaceValue(p, np, np.Multiplier))
                return false;
            np.QuantityExchangeUnit = np.QuoteCurrency;
        }

        // A margin position without a delta gets 1.
        if (!p.DeltaPAinCoin.HasValue)
        {
            np.Delta = 1;
        }
        else
        {
            np.Delta = p.DeltaPAinCoin.Value;
        }

        return true;
    }

    /// <summary>
    /// https://www.okx.com/en-gb/trade-market/position/contract-value
    /// </summary>
    /// <param name="p"></param>
    /// <param name="np"></param>
    /// <param name="swInstrument"></param>
    /// <returns></returns>
    private async Task<bool> PopulateSWFuturesPosition(SWPosition np, OKX_Position p, SWInstrument swInstrument)
    {
        // Futures need the instrument's contract multiplier; without it the position is skipped.
        // Quantities come from the settlement-currency-specific helper, then margin mode is set
        // again with a two-way mapping ("cross", else Isolated) and leverage is copied. A missing
        // delta defaults to 1.
        if (!swInstrument.Multiplier.HasValue)
            return false;
        np.Multiplier = swInstrument.Multiplier.Value;

        if (!await GetPositionQuantitiesForFuturesAndSwaps(p, np, np.Multiplier))
            return false;

        np.MarginMode = p.MarginMode.ToLower() == "cross" ? MarginMode.Cross : MarginMode.Isolated;
        np.Leverage = p.Leverage;

        if (!p.DeltaPAinCoin.HasValue)
        {
            np.Delta = 1;
        }
        else
        {
            np.Delta = p.DeltaPAinCoin.Value;
        }
        return true;
    }


    /// <summary>
    /// Perpetual swaps go through exactly the same steps as futures.
    /// </summary>
    private async Task<bool> PopulateSWSwapPosition(SWPosition np, OKX_Position p, SWInstrument swInstrument)
    {
        if (!swInstrument.Multiplier.HasValue)
            return false;
        np.Multiplier = swInstrument.Multiplier.Value;

        if (!await GetPositionQuantitiesForFuturesAndSwaps(p, np, np.Multiplier))
            return false;

        np.MarginMode = p.MarginMode.ToLower() == "cross" ? MarginMode.Cross : MarginMode.Isolated;
        np.Leverage = p.Leverage;

        if (!p.DeltaPAinCoin.HasValue)
        {
            np.Delta = 1;
        }
        else
        {
            np.Delta = p.DeltaPAinCoin.Value;
        }
        return true;
    }



    /// <summary>
    /// https://www.okx.com/en-gb/support/hc/en-gb/articles/360054671792-Options-Contract-Specs-Settlement
    /// </summary>
    /// <param name="p"></param>
    /// <param name="np"></param>
    /// <param name="swInstrument"></param>
    /// <returns></returns>
    private async Task<bool> PopulateSWOptionsPosition(SWPosition np, OKX_Position p, SWInstrument swInstrument)
    {
        // Options size is contracts times multiplier, in base currency. DeltaPAinCoin is divided
        // by that base quantity to give Delta, and ExposureBaseCurrency multiplies it back: 0.6
        // over 2 base units gives Delta 0.3 and exposure 0.6. A flat option gets delta 0, and a
        // held option without a delta is skipped. Gamma, theta and vega are copied unscaled.
        if (!swInstrument.Multiplier.HasValue)
            return false;
        np.Multiplier = swInstrument.Multiplier.Value;
        if (!await GetPositionQuantitiesGivenBaseFaceValue(p, np, swInstrument.Multiplier.Value))
            return false;
        np.QuantityExchangeUnit = np.BaseCurrency;

        if (np.QuantityExchange != decimal.Zero)
        {
            if (!p.DeltaPAinCoin.HasValue)
            {
                await Logger.LogWarningMessageOnce("Unable to obtain Delta for position " + p.InstrumentId + " on Exchange " + Key.ExchangeName + ". This position will not be shown.", p);
                return false;
            }
            else
            {
                np.Delta = p.DeltaPAinCoin.Value / np.EntryQuantityBaseCurrency;
            }
        }
        else
        {
            np.Delta = 0;
        }

        // The exposure currency comes from the instrument. The base exposure is delta times base
        // quantity.
        np.ExposureCurrency = swInstrument.GetExposureCurrency();
        np.ExposureBaseCurrency = np.Delta * np.EntryQuantityBaseCurrency;
        np.StrikePrice = swInstrument.StrikePrice;
        np.OptionKind = swInstrument.OptionKind;
        np.EntryPriceImpliedVolatility = null;
        np.Gamma = p.GammaPAinCoin;
        np.Theta = p.ThetaPAinCoin;
        np.Vega = p.VegaPAinCoin;

        return true;
    }

    /// <summary>
    /// Order pushes, applied without reconciliation.
    /// </summary>
    private async Task OnOrders(List<OKX_Order> orders)
    {
        await UpdateOrders(orders, false);
    }


    /// <summary>
    /// Merges orders into _orders and derives fills from each order's last-trade fields. Static
    /// fields are set only when an order is first seen; price, state, quantities and fees are
    /// refreshed on each accepted update. New fills are notified before the order change. With
    /// enforceRecon, the base can look up missing orders through QueryOrder and feed the results
    /// back through this method.
    /// </summary>
    private async Task UpdateOrders(List<OKX_Order> orders, bool enforceRecon)
    {
        List<SWFill> swFills = new List<SWFill>();
        HashSet<string> exchangeOrderIds = new HashSet<string>();
        foreach (OKX_Order oo in orders)
        {
            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(oo.InstrumentId, ExchangeInstrumentKind.Unified);
            if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
            {
                await Logger.LogWarningMessageOnce($"Unable to retrieve SWInstrument from UniqueExchangeSymbol {ues} for an order on {PrivateExchange.ExchangeName}. This order will not be shown.");
                continue;
            }

            // An order is keyed by AlgoId when present, else by OrdId. An algo order with AlgoId
            // "a1" and OrdId "o9" is stored as "a1", which is the id the algo cancel paths send as
            // AlgoId.
            string exchangeOrderId = string.IsNullOrEmpty(oo.AlgoId) ? oo.OrdId : oo.AlgoId;
            exchangeOrderIds.Add(exchangeOrderId);
            if (!_orders.TryGetValue(exchangeOrderId, out var no))
            {
                // New order: the instrument, side and creation-time fields are filled here once
                // and are not rewritten by later updates in this method.
                no = GetNewSWOrder(exchangeOrderId);
                no.ClientOrderId = oo.ClOrdId;
                no.SymbolExchange = swInstrument.SymbolExchange;
                no.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                no.InstrumentHashCode = swInstrument.HashCode;
                no.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                no.SymbolSW = swInstrument.SymbolSW;
                no.InstrumentKind = swInstrument.InstrumentKind;
                no.PositionSide = GetPositionSide(oo.PosSide);

                // Spot orders are forced to Net whatever position side the exchange reports.
                if (swInstrument.InstrumentKind == InstrumentKind.Spot)
                {
                    no.PositionSide = PositionSide.Net;
                }

                no.BaseCurrency = swInstrument.BaseCurrency;
                no.QuoteCurrency = swInstrument.QuoteCurrency;
                no.SettlementCurrency = swInstrument.SettlementCurrency;
                no.ExpiryDateTime = swInstrument.ExpiryDateTime;
                no.StrikePrice = swInstrument.StrikePrice;
                no.OptionKind = swInstrument.OptionKind;
                no.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
                // Both creation times come from CTime, in epoch milliseconds.
                no.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromMilliseconds(oo.CTime);
                no.TimeReceivedAsReportedByExchange = TimeUtils.DateTimeFromMilliseconds(oo.CTime);
                AssignSourceGuidAndCreationSourceIfClientOrderIdExists(no);

                _orders.TryAdd(no.Id, no);
            }

            if (!await ShouldUpdateSWOrderBasedOnExchangeUpdateTime(oo.UTime, no))
            {
                enforceRecon = false; //We don't want to enforce reconciliation if order isn't updated because the websocket is the master record for orders
                continue;
            }

            // A missing size skips the rest of the update, although a newly seen order has already
            // been stored above with only its static fields.
            if (!oo.Size.HasValue)
            {
                await Logger.LogWarningMessageOnce("Unable to determine Quantity for an order in " + oo.InstrumentId + " on Exchange " + Key.ExchangeName + ". This order will not be shown.", oo);
                continue;
            }

            // The algo and bot flags are parsed from the client order id only once, while still
            // unset.
            if (!no.ExecutionAlgoOrder.HasValue)
            {
                (no.ExecutionAlgoOrder, no.BotOrder) = ExtractAlgoAndBotOrderFromClientOrderId(no.ClientOrderId);
            }
            no.Tag = oo;

            no.OrderStateString = oo.State; //We still need these properties for quantity updates. DTO List filters them out if the client wants the DTO.
            no.TimeInForceString = oo.OrdType;
            // The order type decides where price and trigger come from. Stop types read the
            // stop-loss fields, take-profit types the take-profit fields, and trailing stops the
            // move trigger price and callback ratio. Everything else reads the plain price with no
            // trigger.
            no.OrderType = await GetOrderType(oo);
            if (no.OrderType == OrderType.StopLimit || no.OrderType == OrderType.StopLossMarket)
            {
                no.TriggerReferencePrice = await GetTriggerReferenceType(oo.SlTriggerPxType);
                no.Price = oo.SlOrdPx;
                no.TriggerPrice = oo.SlTriggerPx;
            }
            else if (no.OrderType == OrderType.TakeProfitLimit || no.OrderType == OrderType.TakeProfitMarket)
            {
                no.TriggerReferencePrice = await GetTriggerReferenceType(oo.TpTriggerPxType);
                no.Price = oo.TpOrdPx;
                no.TriggerPrice = oo.TpTriggerPx;
            }
            else if (no.OrderType == OrderType.TrailingStop)
            {
                no.TriggerReferencePrice = TriggerReferencePrice.LastPrice;
                no.Price = oo.MoveTriggerPx;
                no.TriggerOffsetPercentage = oo.CallbackRatio;
            }
            else if (no.OrderType == OrderType.StopLossMarket)
            {
                no.TriggerReferencePrice = await GetTriggerReferenceType(oo.TriggerPxType);
                no.Price = oo.OrdPx;
                no.TriggerPrice = oo.TriggerPx;
            }
            else
            {
                no.TriggerReferencePrice = TriggerReferencePrice.None;
                no.Price = oo.Price;
            }
            no.OrderState = await GetOrderState(oo.State);

            no.TimeInForce = await GetTimeInForce(oo.OrdType);
            // A post-only order comes back as type "post_only", which GetOrderType maps to Limit
            // and GetTimeInForce to GTC; this flag keeps the post-only distinction.
            no.PostOnly = oo.OrdType == "post_only";
            no.ReduceOnly = oo.ReduceOnly ?? false;
            bool isBuying = oo.Side.ToLower() == "sell";
            no.UpdateQuantity(isBuying, oo.Size.Value);
            no.UpdateFilledQuantity(isBuying, oo.AccumulatedFillSize);
            await no.UpdateFilledQuantityQuoteAndAveragePrice(Bob, isBuying, null, oo.AvgFilledPrice, CurrencyConverter);

            if (string.IsNullOrEmpty(no.ExchangeFeeCurrency) && !string.IsNullOrEmpty(oo.FeeCcy))
            {
                no.ExchangeFeeCurrency = oo.FeeCcy;
            }

            // The fee sign is flipped: a reported fee of -0.12 is stored as 0.12.
            if (oo.Fee.HasValue)
            {
                no.ExchangeFee = -1 * oo.Fee.Value;
            }

            // Each new LastTradeId becomes one fill. The TryGetValue check plus TryAdd keep a
            // trade id from producing two fills when the same update arrives twice.
            if (!string.IsNullOrEmpty(oo.LastTradeId))
            {
                if (!_fills.TryGetValue(oo.LastTradeId, out var nf))
                {
                    // The fill inherits the order's source GUID, id, client id and symbols, and
                    // takes its quantity unit from the instrument's default quantity currency.
                    nf = GetNewSWFill(oo.LastTradeId);
                    nf.SourceGuid = no.SourceGuid;
                    nf.ExchangeName = PrivateExchange.ExchangeName;
                    nf.ExchangeInstrumentKind = ExchangeInstrumentKind.Unified;
                    nf.OrderId = no.Id;
                    nf.ClientOrderId = no.ClientOrderId;
                    nf.SymbolExchange = no.SymbolExchange;
                    nf.SymbolSW = no.SymbolSW;
                    nf.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
                    // Execution time falls back to the current time when the push has no last fill
                    // time.
                    nf.ExecutionTimeUTC = oo.LastFillTime != null ? TimeUtils.DateTimeFromMilliseconds(oo.LastFillTime.Value) : SWDateTime.UTCNow;

                    nf.Tag = oo;
                    // ExecType "M" (any case) marks a maker fill; anything else, or null, counts
                    // as taker.
                    nf.IsMaker = oo.ExecType?.ToUpper() == "M";

                    if (oo.LastFillPrice != null)
                    {
                        nf.Price = oo.LastFillPrice.Value;
                    }

                    if (oo.LastFillSize != null)
                    {
                        nf.FilledQuantity = Math.Abs(oo.LastFillSize.Value);
                    }

                    // Sell fills carry a negative quantity: a sell of 4 is stored as -4.
                    if (oo.Side.ToLower() == "sell")
                    {
                        nf.FilledQuantity *= -1;
                    }

                    if (_fills.TryAdd(oo.LastTradeId, nf))
                    {
                        swFills.Add(nf);
                    }
                }
            }
        }


        if (swFills.Count > 0)
        {
            await NotifyFills(swFills);
        }

        // Reconciliation receives the order ids seen here, the Unified kind, QueryOrder for single
        // lookups, and this method as the callback for what those lookups return.
        if (enforceRecon)
            await ReconcileOrdersAndUpdateIfNecessary(exchangeOrderIds, new List<ExchangeInstrumentKind> { ExchangeInstrumentKind.Unified }, _okxPrivateExchange.QueryOrder,
                                                      UpdateOrders);

        await NotifyOrdersChanged();
    }


    /// <summary>
    /// Turns REST fill history into SWFills, handling only trade ids not yet in _fills. When a
    /// fill's order is unknown, a minimal order is created from the fill and its instrument (no
    /// quantity, price or state), so each stored fill points at an order.
    /// </summary>
    public async Task OnHistoricalFills(List<OKX_Historical_Fill> fills)
    {
        List<SWFill> swFills = new List<SWFill>();
        foreach (var okfill in fills)
        {
            if (!_fills.TryGetValue(okfill.TradeId, out var nf))
            {
                if (!_orders.TryGetValue(okfill.OrderId, out var no))
                {
                    no = GetNewSWOrder(okfill.OrderId);
                    no.ClientOrderId = okfill.ClientOrderId;
                    UniqueExchangeSymbol ues = new UniqueExchangeSymbol(okfill.InstrumentId, ExchangeInstrumentKind.Unified);
                    // A fill whose instrument cannot be resolved is skipped, and the minimal order
                    // just created for it is dropped because it has not been stored yet.
                    if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
                    {
                        await Logger.LogWarningMessageOnce($"Unable to retrieve SWInstrument from UniqueExchangeSymbol {ues} for an order on {PrivateExchange.ExchangeName}. This order will not be shown.");
                        continue;
                    }
                    no.InstrumentHashCode = swInstrument.HashCode;
                    no.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                    no.SymbolExchange = swInstrument.SymbolExchange;
                    no.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                    no.SymbolSW = swInstrument.SymbolSW;
                    no.InstrumentKind = swInstrument.InstrumentKind;

                    no.PositionSide = GetPositionSide(okfill.PositionSide);

                    if (swInstrument.InstrumentKind == InstrumentKind.Spot)
                    {
                        no.PositionSide = PositionSide.Net;
                    }

                    no.BaseCurrency = swInstrument.BaseCurrency;
                    no.QuoteCurrency = swInstrument.QuoteCurrency;
                    no.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();

                    no.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromMilliseconds(okfill.TimeStamp);
                    AssignSourceGuidAndCreationSourceIfClientOrderIdExists(no);

                    _orders.TryAdd(no.Id, no);
                }

                nf = GetNewSWFill(okfill.TradeId);
                nf.SourceGuid = no.SourceGuid;
                nf.ExchangeName = PrivateExchange.ExchangeName;
                nf.ExchangeInstrumentKind = ExchangeInstrumentKind.Unified;
                nf.OrderId = no.Id;
                nf.ClientOrderId = no.ClientOrderId;
                nf.SymbolExchange = no.SymbolExchange;
                nf.SymbolSW = no.SymbolSW;
                nf.QuantityExchangeUnit = no.QuantityExchangeUnit;
                nf.ExecutionTimeUTC = TimeUtils.DateTimeFromMilliseconds(okfill.TimeStamp);

                nf.Tag = okfill;
                nf.IsMaker = okfill.ExecType?.ToUpper() == "M";

                if (okfill.FillPrice != null)
                {
                    nf.Price = okfill.FillPrice.Value;
                }

                if (okfill.FillSize != null)
                {
                    nf.FilledQuantity = Math.Abs(okfill.FillSize.Value);
                }

                // Sell fills are stored with negative quantity, as in UpdateOrders.
                if (okfill.Side.ToLower() == "sell")
                {
                    nf.FilledQuantity *= -1;
                }

                if (_fills.TryAdd(okfill.TradeId, nf))
                {
                    swFills.Add(nf);
                    if (string.IsNullOrEmpty(no.ExchangeFeeCurrency) && !string.IsNullOrEmpty(okfill.FeeCurrency))
                    {
                        no.ExchangeFeeCurrency = okfill.FeeCurrency;
                    }

                    // Each new fill overwrites the order's fee instead of adding to it, so the
                    // order shows the last processed fill's fee, sign flipped.
                    if (okfill.Fee != null)
                    {
                        no.ExchangeFee = -1 * okfill.Fee.Value;
                    }
                }
            }
        }

        if (swFills.Count > 0)
        {
            await NotifyFills(swFills);
        }
    }

    #region Recon
    /// <summary>
    /// REST snapshot of Unified balances, applied with reconciliation on.
    /// </summary>
    private async Task GetBalancesAndUpdate()
    {
        var balances = await _okxPrivateExchange.GetBalances();
        await UpdateBalances(balances, true);
    }

    /// <summary>
    /// REST snapshot of positions, applied with reconciliation on.
    /// </summary>
    private async Task GetPositionsAndUpdate()
    {
        var positions = await _okxPrivateExchange.GetPositions();
        await UpdatePositions(positions, true);
    }

    /// <summary>
    /// All open orders over REST, applied with reconciliation on.
    /// </summary>
    private async Task GetOrdersAndUpdate()
    {
        var orders = await _okxPrivateExchange.GetAllOpenOrders();
        await UpdateOrders(orders, true);
    }

    /// <summary>
    /// Fetches fills since the last successful recon cycle, with one interval of overlap. With a
    /// last success at 10:00:20 and an interval of 20 seconds, the query starts at 10:00:00.
    /// Duplicates from the overlap are dropped by OnHistoricalFills' trade-id check.
    /// </summary>
    private async Task GetFillsSinceLastReconAndUpdate()
    {
        // On the first cycle the timestamp is still default, so no historical fills are fetched
        // until one cycle has fully succeeded.
        if (_lastSuccessfulReconTimerCompletionTimeSWUTC == default(DateTime))
            return;

        List<Task<List<OKX_Historical_Fill>>> tasks = new List<Task<List<OKX_Historical_Fill>>>();
        // SPOT, SWAP and FUTURES histories are requested concurrently and merged afterwards.
        new List<string> { "SPOT", "SWAP", "FUTURES" }.ForEach(t =>
        {
            tasks.Add(_okxPrivateExchange.GetAllOKXTransactions(_lastSuccessfulReconTimerCompletionTimeSWUTC.AddSeconds(-(_reconTimerIntervalSeconds)), t));
        });

        await Task.WhenAll(tasks).WithAggregatedExceptions();

        // t.Result does not block here, because every task has completed by this point.
        var okFills = tasks.SelectMany(t => t.Result).ToList();

        await OnHistoricalFills(okFills);
    }
    #endregion

    #region Cancel & Place
    /// <summary>
    /// Translates an engine order into an exchange place-order request. It returns null after
    /// publishing failure feedback when the order side or the spot quantity currency cannot be
    /// mapped. Limit orders map their time in force, and market orders become "market". Trade mode
    /// depends on the spot account mode or on the order's margin mode.
    /// </summary>
    private async Task<OKX_PlaceOrder?> CreateOrder(SWPlaceOrder order, SWInstrument swInstrument, SWPlaceOrderFeedback tf)
    {
        OKX_PlaceOrder o = new OKX_PlaceOrder();
        o.InstrumentId = swInstrument.SymbolExchange;
        o.SyncHelper = order.SyncHelper;

        if (!string.IsNullOrEmpty(order.ClientOrderId))
        {
            o.ClientOrderId = order.ClientOrderId;
        }

        // 'TimeInForce' is a rather misleading name that encompasses an order's execution properties such as whether to consider it a market, post_only, limit, FOK, IOC, etc.
        // https://www.okx.com/docs-v5/en/#rest-api-trade-place-batch-orders
        if (order is SWPlaceLimitOrder plo)
        {
            o.Price = plo.Price.ToString();

            // Only GTC, FOK and IOC are mapped. Any other TimeInForce leaves OrdType unset.
            switch (plo.TimeInForce)
            {
                case TimeInForce.GTC:
                    if (!plo.PostOnly) //OKX has multiple ways to create a post-only / maker-ensure limit order. 'post_only' is only one.
                        o.OrdType = "limit";
                    else
                        o.OrdType = "post_only";
                    break;
                case TimeInForce.FOK:
                    o.OrdType = "fok";
                    break;
                case TimeInForce.IOC:
                    o.OrdType = "ioc";
                    break;
            }
        }
        else if (order is SWPlaceMarketOrder)
        {
            o.OrdType = "market";
        }

        // Reduce-only is passed through for every kind, spot included.
        o.ReduceOnly = order.ReduceOnly;

        bool sideAssigned = false;
        // Hedge-mode handling covers only futures and perpetuals. Options and spot fall through to
        // the sign-based side below.
        if (_okxPrivateExchange.HedgeMode) //Supports Hedge Mode
        {
            if (swInstrument.InstrumentKind == InstrumentKind.Future || swInstrument.InstrumentKind == InstrumentKind.Perp)
            {
                // Hedge-mode table: OpenLong is buy/long, OpenShort sell/short, CloseLong
                // sell/long and CloseShort buy/short. Closing sends the opposite side on the same
                // position side.
                switch (order.OrderSide)
                {
                    case OrderSide.OpenLong:
                        o.Side = "buy";
                        o.PosSide = "long";
                        break;
                    case OrderSide.OpenShort:
                        o.Side = "sell";
                        o.PosSide = "short";
                        break;
                    case OrderSide.CloseLong:
                        o.Side = "sell";
                        o.PosSide = "long";
                        break;
                    case OrderSide.CloseShort:
                        o.Side = "buy";
                        o.PosSide = "short";
                        break;
                    default:
                        tf.TradeState = TradeState.Failed;
                        tf.ErrorMessage = "Unknown orderside for an instrument in Hedge Mode.";
                        await ProvideTradingFeedback(tf);
                        return null;

                }
                sideAssigned = true;
            }
        }

        if (!sideAssigned)
        {
            // One-way and spot orders use the sign of Quantity: -3 gives side "sell" and size "3",
            // and a zero quantity is sent as "buy".
            o.Side = order.Quantity >= 0 ? "buy" : "sell";
        }
        o.Size = Math.Abs(order.Quantity).ToString();
        // Spot size units follow the instrument's default quantity currency. Any other currency
        // type fails the order.
        if (swInstrument.InstrumentKind == InstrumentKind.Spot)
        {
            if (swInstrument.DefaultQuantityCurrencyType == CurrencyType.BaseCurrency)
            {
                o.TgtCcy = "base_ccy";
            }
            else if (swInstrument.DefaultQuantityCurrencyType == CurrencyType.QuoteCurrency)
            {
                o.TgtCcy = "quote_ccy";
            }
            else
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = "Spot currency needs to be specified in base or quote currency. Please send logs for this error to be fixed.";
                await ProvideTradingFeedback(tf);
                return null;
            }
        }

        if (swInstrument.InstrumentKind == InstrumentKind.Spot)
        {
            if (_okxPrivateExchange.AccountMode == OKXAccountMode.MultiCurrencyMargin ||
                _okxPrivateExchange.AccountMode == OKXAccountMode.PortfolioMargin)
            {
                o.TdMode = "cross"; //Spot mode in Multi-Currency Margin and Portfolio Margin (we'd need to check trading permissions)
            }
            else
            {
                o.TdMode = "cash"; //Spot Mode account only
            }
        }
        else //https://www.okx.com/docs-v5/en/#rest-api-trade-place-order
        {
            // Derivative trade mode follows the order's own margin mode: Isolated sends
            // "isolated", anything else "cross".
            if (order.MarginMode == MarginMode.Isolated)
            {
                o.TdMode = "isolated";
            }
            else
            {
                o.TdMode = "cross";
            }
        }

        // For spot, the trading quote currency is picked from the exchange's list in preference
        // order: the instrument's own quote currency, then USDT, USDC and USDG. If none of them is
        // listed, TradeQuoteCcy is null; an empty or missing list leaves it unset.
        if (swInstrument.InstrumentKind == InstrumentKind.Spot && _okxPrivateExchange.OKXInstrumentDic.TryGetValue(o.InstrumentId, out var okInst))
        {
            var quoteCcys = okInst.TradeQuoteCcyList;
            //tgtCcy and tradeQuoteCcy parameters seem to need to be set for some of the spot trading pairs like BTC/USD
            if (!quoteCcys.IsNullOrEmpty())
            {
                string[] preferredQuoteCcys = { swInstrument.QuoteCurrency, "USDT", "USDC", "USDG" };
                o.TradeQuoteCcy = preferredQuoteCcys.FirstOrDefault(quoteCcys.Contains);
            }
        }

        return o;
    }

    /// <summary>
    /// Places a single order. A status code other than "0" counts as a rejection. On acceptance it
    /// waits, through EnsureThisOrderIsAddedToSWOrders with QueryOrder and UpdateOrders, for the
    /// order to appear in _orders, then records the placement with the cashier. Without an exchange
    /// order id, only a warning is logged.
    /// </summary>
    protected async override Task<SWPlaceOrderFeedback> PlaceOrder_Internal(SWPlaceOrder order)
    {
        SWPlaceOrderFeedback tf = BuildSWPlaceOrderFeedback(order);

        if (!Bob.TryGetSWInstrumentInternal(order.SymbolSW, out SWInstrument swInstrument))
        {
            tf.TradeState = TradeState.Failed;
            tf.ErrorMessage = $"Could not retrieve SWInstrument from symbolSW {order.SymbolSW} on Exchange {PrivateExchange.ExchangeName}";
            await ProvideTradingFeedback(tf);
            return tf;
        }

        // A client id supplied by the caller is kept; otherwise one is generated and registered.
        if (string.IsNullOrEmpty(order.ClientOrderId))
        {
            await AssignClientIdToOrder(order, swInstrument.ExchangeInstrumentKind, tf);
        }

        // Null means CreateOrder has already published failure feedback.
        OKX_PlaceOrder? o = await CreateOrder(order, swInstrument, tf);
        if (o == null) { return tf; }

        tf.TradeState = TradeState.Sending;
        OKX_Order_Amendment_Feedback? okxFeedback;
        try
        {
            okxFeedback = await _okxPrivateExchange.PlaceOrder(o);
        }
        catch (ExchangeException exex)
        {
            tf.PopulateFailedTradeFeedbackFromExchangeException(exex);
            await ProvideTradingFeedback(tf);
            return tf;
        }

        // A null exchange response returns the feedback in Sending state without publishing it.
        if (okxFeedback == null)
        {
            return tf;
        }
        else
        {
            if (okxFeedback.StatusCode != "0")
            {
                tf.TradeState = TradeState.Failed;
                tf.ExchangeFeedback = okxFeedback.StatusMessage;
                tf.ErrorMessage = okxFeedback.StatusMessage;
                await ProvideTradingFeedback(tf);
                return tf;
            }
            else
            {
                tf.TradeState = TradeState.Sending;
                tf.ClientOrderId = okxFeedback.ClientOrderId;
                tf.ExchangeOrderId = okxFeedback.OrderId;
                tf.ExchangeFeedback = okxFeedback;

                if (!string.IsNullOrEmpty(tf.ExchangeOrderId))
                {
                    tf.OrderAddedToSWExchange = await EnsureThisOrderIsAddedToSWOrders(new SWEnsureOrderAddedInfo
                    {
                        ExchangeOrderId = tf.ExchangeOrderId,
                        SymbolExchange = swInstrument.SymbolExchange,
                        ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind
                    }, _okxPrivateExchange.QueryOrder,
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
        }
    }

    /// <summary>
    /// Places many orders in batches. Each order always gets a fresh client id, unlike the single
    /// path, because responses are matched back to their feedback by client id. Orders that fail
    /// lookup or mapping get feedback at once.
    /// </summary>
    protected async override Task<List<SWPlaceOrderFeedback>> PlaceBatchOrder_Internal(List<SWPlaceOrder> orders)
    {
        var okxOrders = new List<OKX_PlaceOrder>();
        var swTradeFeedback = new Dictionary<string, SWPlaceOrderFeedback>();

        foreach (var order in orders)
        {
            SWPlaceOrderFeedback tf = BuildSWPlaceOrderFeedback(order);

            if (!Bob.TryGetSWInstrumentInternal(order.SymbolSW, out SWInstrument swInstrument))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = $"Could not retrieve SWInstrument from symbolSW {order.SymbolSW} on Exchange {PrivateExchange.ExchangeName}";
                await ProvideTradingFeedback(tf);
                continue;
            }

            await AssignClientIdToOrder(order, swInstrument.ExchangeInstrumentKind, tf);

            // TryAdd keeps the first feedback if two orders ever carry the same client id.
            swTradeFeedback.TryAdd(order.ClientOrderId, tf);

            OKX_PlaceOrder? o = await CreateOrder(order, swInstrument, tf);
            if (o == null) { continue; }
            okxOrders.Add(o);

            // Sending marks the feedback as awaiting a result. After the batch, any feedback still
            // in this state is failed.
            tf.TradeState = TradeState.Sending;
        }

        // Chunks of 20: 45 orders become three requests of 20, 20 and 5.
        var batchOrders = okxOrders.Chunk(20).ToList();
        var batchOrderTasks = new List<Task<List<OKX_Order_Amendment_Feedback>>>();
        string errorMessage = "";
        try
        {
            // Every chunk request is started before any is awaited, so the batches go out
            // concurrently.
            batchOrders.ForEach(orderBatch =>
            {
                batchOrderTasks.Add(_okxPrivateExchange.PlaceBatchOrder(orderBatch.ToList()));
            });

            await Task.WhenAll(batchOrderTasks).WithAggregatedExceptions();
        }
        catch (Exception ex)
        {
            // The error text is the inner exception's message, or the caught exception's own
            // message when there is no inner one. It is used for orders that get no per-order
            // result.
            var rootException = ex.InnerException;
            errorMessage = rootException?.Message ?? ex.Message;
        }

        await LoopThroughBatchOrderPlacementTasksAndProvideFeedback(swTradeFeedback, batchOrderTasks, errorMessage);

        return swTradeFeedback.Values.ToList();
    }

    /// <summary>
    /// Matches each per-order result from completed batches to its feedback by client id. Status
    /// "0" means accepted: the order is then waited for in _orders and logged with the cashier. Any
    /// other status fails that order alone. Afterwards, every feedback still in Sending state is
    /// failed with errorMessage, which is empty when no batch threw.
    /// </summary>
    private async Task LoopThroughBatchOrderPlacementTasksAndProvideFeedback(Dictionary<string, SWPlaceOrderFeedback> swTradeFeedback, List<Task<List<OKX_Order_Amendment_Feedback>>> batchOrderTasks, string errorMessage)
    {
        // Only tasks that completed successfully contribute results. Orders in a chunk whose task
        // failed stay in Sending and are failed by the sweep below.
        var exchangeResultPerOrder = batchOrderTasks.Where(x => x.IsCompletedSuccessfully)
            .Select(x => x.Result)
            .SelectMany(x => x)
            .ToList();

        //We can't check for error because some orders will be successful and the exchanges return a erroneous result for the entire batch
        foreach (var o in exchangeResultPerOrder)
        {
            if (swTradeFeedback.TryGetValue(o.ClientOrderId, out var swFeedback))
            {
                if (o.StatusCode != "0")
                {
                    swFeedback.TradeState = TradeState.Failed;
                    swFeedback.ExchangeFeedback = o.StatusMessage;
                    swFeedback.ErrorMessage = o.StatusMessage;
                    await ProvideTradingFeedback(swFeedback);
                    continue;
                }

                swFeedback.TradeState = TradeState.Sending;
                swFeedback.ClientOrderId = o.ClientOrderId;
                swFeedback.ExchangeOrderId = o.OrderId.ToString();
                swFeedback.ExchangeFeedback = o;

                // The account instrument supplies the exchange symbol and kind needed to look the
                // order up. Without it, the order is reported as not added.
                if (TryGetAccountInstrumentInternal(swFeedback.SymbolSW, out var ai))
                {
                    swFeedback.OrderAddedToSWExchange = await EnsureThisOrderIsAddedToSWOrders(new SWEnsureOrderAddedInfo
                    {
                        ExchangeOrderId = swFeedback.ExchangeOrderId,
                        SymbolExchange = ai.SymbolExchange,
                        ExchangeInstrumentKind = ai.ExchangeInstrumentKind
                    }, _okxPrivateExchange.QueryOrder,
                    UpdateOrders);
                }
                else
                {
                    swFeedback.OrderAddedToSWExchange = false;
                }

                await ProvideTradingFeedback(swFeedback);
                await LogOrderWithCashier(swFeedback, swFeedback.SymbolSW);
            }
            else
            {
                await Logger.Debug($"{PrivateExchange.ExchangeName} returned a ClientOrderId: {o.ClientOrderId} that sandwich did not send during batch order placement.");
            }
        }

        //Provide feedback for orders that did not receive any response
        var stillInProgressFeedback = swTradeFeedback.Values.Where(v => v.TradeState == TradeState.Sending).ToList();
        foreach (var sp in stillInProgressFeedback)
        {
            sp.TradeState = TradeState.Failed;
            sp.ErrorMessage = errorMessage;
            await ProvideTradingFeedback(sp);
        }
    }

    /// <summary>
    /// Records a placement with the cashier. A failed instrument lookup is logged, and the call
    /// still goes ahead with a null instrument.
    /// </summary>
    private async Task LogOrderWithCashier(SWPlaceOrderFeedback orderPlacementFeedback, string symbolSW)
    {
        SWInstrument? swInstrument = null;
        if (!Bob.TryGetSWInstrumentInternal(symbolSW, out swInstrument))
        {
            await Logger.Warn($"Unable to lookup SWInstrument from {symbolSW}. Order not logged");
        }

        await _exchangeServicePackage.Cashier.NewOrderPlacementFeedback(orderPlacementFeedback, swInstrument);
    }

    /// <summary>
    /// Cancels one order known to _orders, choosing the endpoint by order type. Market and Limit
    /// use the plain cancel and then wait, through EnsureThisOrderIsCancelled, until the order
    /// shows as cancelled. Trailing stops use the advanced algo cancel and every other type the
    /// algo cancel, sending the order id as AlgoId; these are not waited on. An ExchangeException
    /// becomes failure feedback.
    /// </summary>
    public override async Task<SWTradeFeedback> CancelOrder(SWCancelOrder cancelOrder)
    {
        SWCancelOrderFeedback tf = BuildSWCancelOrderFeedback(cancelOrder);

        // Only orders in _orders can be cancelled, because the order type and symbol come from the
        // stored order.
        if (!_orders.TryGetValue(cancelOrder.OrderId, out var swOrder))
        {
            tf.TradeState = TradeState.Failed;
            tf.ErrorMessage = $"Order not available in Sandwich on Exchange {Key.ExchangeName}.";
            await ProvideTradingFeedback(tf);
            return tf;
        }

        // The order snapshot is attached before the request.
        tf.SetSWOrder(swOrder.GetDTO());

        try
        {
            tf.TradeState = TradeState.Sending;
            if (swOrder.OrderType == OrderType.Market || swOrder.OrderType == OrderType.Limit)
            {
                await _okxPrivateExchange.CancelOrder(new OKX_Cancel_Order() { OrderId = cancelOrder.OrderId, InstrumentId = swOrder.SymbolExchange });
                tf.OrderStateIsCancelledInSWExchange = await EnsureThisOrderIsCancelled(new SWEnsureOrderAddedInfo
                {
                    ExchangeOrderId = tf.ExchangeOrderId,
                    SymbolExchange = swOrder.SymbolExchange,
                    ExchangeInstrumentKind = swOrder.ExchangeInstrumentKind
                },
                    _okxPrivateExchange.QueryOrder,
                    UpdateOrders);
            }
            else if (swOrder.OrderType == OrderType.TrailingStop)
            {
                await _okxPrivateExchange.CancelAdvancedAlgoOrders(new List<OKX_Cancel_Order> { new OKX_Cancel_Order() { AlgoId = cancelOrder.OrderId, InstrumentId = swOrder.SymbolExchange } });
            }
            else
            {
                await _okxPrivateExchange.CancelAlgoOrders(new List<OKX_Cancel_Order> { new OKX_Cancel_Order() { AlgoId = cancelOrder.OrderId, InstrumentId = swOrder.SymbolExchange } });
            }
        }
        catch (ExchangeException exex)
        {
            tf.PopulateFailedTradeFeedbackFromExchangeException(exex);
            await ProvideTradingFeedback(tf);
            return tf;
        }

        tf.TradeState = TradeState.Sending;
        tf.ExchangeOrderId = cancelOrder.OrderId;
        await ProvideTradingFeedback(tf);
        return tf;
    }

    /// <summary>
    /// Cancels several orders; a single order is handed to CancelOrder. Unknown orders fail at once
    /// but stay in the map in Failed state, so the later Sending sweep leaves them alone. Known
    /// orders are grouped by type and sent concurrently, then results and leftover Sending entries
    /// are resolved as in batch placement.
    /// </summary>
    public async override Task<List<SWTradeFeedback>> CancelOrders(List<SWCancelOrder> cancelOrders)
    {
        if (cancelOrders.Count == 1)
        {
            var tfc = await CancelOrder(cancelOrders.First());
            return new List<SWTradeFeedback> { tfc };
        }

        var swTradeFeedback = new Dictionary<string, SWCancelOrderFeedback>();

        foreach (var cancelOrder in cancelOrders)
        {
            SWCancelOrderFeedback tf = BuildSWCancelOrderFeedback(cancelOrder);
            if (!_orders.TryGetValue(cancelOrder.OrderId, out var swOrder))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = $"Order not available in Sandwich on Exchange {Key.ExchangeName}.";
                await ProvideTradingFeedback(tf);
            }
            else
            {
                tf.SetSWOrder(swOrder.GetDTO());
            }

            swTradeFeedback.TryAdd(cancelOrder.OrderId, tf);
        }

        // Only feedback with a known SWOrder is grouped. Each group's key decides the endpoint and
        // the chunk size below.
        var batchedCancellationsPerOrderType = swTradeFeedback.Values.Where(o => o.SWOrder != null).Select(o => o.SWOrder)
                                                                              .GroupBy(x => x.OrderType)
                                                                              .ToDictionary(g => g.Key, g => g.ToList());

        foreach (var feedback in swTradeFeedback.Values.Where(f => f.SWOrder != null))
        {
            feedback.TradeState = TradeState.Sending;
        }

        var cancelOrderTasks = new List<Task<List<OKX_Order_Amendment_Feedback>>>();
        string errorMessage = "";
        try
        {
            foreach (var orderType in batchedCancellationsPerOrderType)
            {
                if (orderType.Key == OrderType.Market || orderType.Key == OrderType.Limit)
                {
                    // Market and Limit orders are cancelled by order id in chunks of 20. The algo
                    // types below use chunks of 10 and send the id as AlgoId.
                    orderType.Value.Chunk(20).ToList().ForEach(batch =>
                    {
                        cancelOrderTasks.Add(_okxPrivateExchange.CancelOrders(batch.Select(order => new OKX_Cancel_Order() { OrderId = order.Id, InstrumentId = order.SymbolExchange }).ToList()));
                    });
                }
                else if (orderType.Key == OrderType.TrailingStop)
                {
                    orderType.Value.Chunk(10).ToList().ForEach(batch =>
                    {
                        cancelOrderTasks.Add(_okxPrivateExchange.CancelAdvancedAlgoOrders(batch.Select(order => new OKX_Cancel_Order() { AlgoId = order.Id, InstrumentId = order.SymbolExchange }).ToList()));
                    });
                }
                else
                {
                    orderType.Value.Chunk(10).ToList().ForEach(batch =>
                    {
                        cancelOrderTasks.Add(_okxPrivateExchange.CancelAlgoOrders(batch.Select(order => new OKX_Cancel_Order() { AlgoId = order.Id, InstrumentId = order.SymbolExchange }).ToList()));
                    });
                }
            }

            await Task.WhenAll(cancelOrderTasks).WithAggregatedExceptions();
        }
        catch (Exception ex)
        {
            var rootException = ex.InnerException;
            errorMessage = rootException?.Message ?? ex.Message;
        }

        await LoopThroughBatchOrderCancelTasksAndProvideFeedback(swTradeFeedback, cancelOrderTasks, errorMessage);

        return swTradeFeedback.Values.Cast<SWTradeFeedback>().ToList();
    }


    /// <summary>
    /// Matches cancel results by OrderId, or by AlgoId when OrderId is null. Any non-empty
    /// StatusMessage counts as a failure. A matched success waits for the order to show as
    /// cancelled before its feedback goes out, and leftover Sending entries then fail with
    /// errorMessage.
    /// </summary>
    private async Task LoopThroughBatchOrderCancelTasksAndProvideFeedback(Dictionary<string, SWCancelOrderFeedback> swTradeFeedback, List<Task<List<OKX_Order_Amendment_Feedback>>> cancelOrderTasks, string errorMessage)
    {
        var exchangeResultPerOrder = cancelOrderTasks.Where(x => x.IsCompletedSuccessfully)
            .Select(t => t.Result)
            .SelectMany(x => x).ToList();

        //We can't check for error because some orders will be successful and the exchanges return a erroneous result for the entire batch
        foreach (var o in exchangeResultPerOrder)
        {
            if (swTradeFeedback.TryGetValue(o.OrderId ?? o.AlgoId, out var tf))
            {
                if (!string.IsNullOrEmpty(o.StatusMessage))
                {
                    tf.TradeState = TradeState.Failed;
                    tf.ExchangeFeedback = o.StatusMessage;
                    tf.ErrorMessage = o.StatusMessage;
                    await ProvideTradingFeedback(tf);
                    continue;
                }

                tf.TradeState = TradeState.Sending;
                tf.OrderStateIsCancelledInSWExchange = await EnsureThisOrderIsCancelled(new SWEnsureOrderAddedInfo
                {
                    ExchangeOrderId = tf.ExchangeOrderId,
                    SymbolExchange = tf.SWOrder.SymbolExchange,
                    ExchangeInstrumentKind = tf.SWOrder.ExchangeInstrumentKind
                },
                    _okxPrivateExchange.QueryOrder,
                    UpdateOrders);

                await ProvideTradingFeedback(tf);
            }
        }

        //Provide feedback for orders that did not receive any response
        var stillInProgressFeedback = swTradeFeedback.Values.Where(v => v.TradeState == TradeState.Sending).ToList();
        foreach (var sp in stillInProgressFeedback)
        {
            sp.TradeState = TradeState.Failed;
            sp.ErrorMessage = errorMessage;
            await ProvideTradingFeedback(sp);
        }
    }

    /// <summary>
    /// Amends the price and/or size of a known order. Because NewSz is a total (see below), a
    /// requested quantity is added to the filled quantity: quantity 3 with 2 already filled sends
    /// NewSz "5", and with no known filled quantity NewSz is just "3". Signs are dropped with
    /// Math.Abs. A null exchange response is treated like acceptance.
    /// </summary>
    public override async Task<SWTradeFeedback> AmendOrder(SWAmendOrder amendOrder)
    {
        OKX_Amend_Order o = new OKX_Amend_Order();

        SWNativeAmendOrderFeedback tf = BuildSWNativeAmendOrderFeedback(amendOrder);

        // The order has to be in _orders, because its symbol and filled quantity are needed for
        // the request.
        if (!_orders.TryGetValue(amendOrder.OrderId, out var originalOrder))
        {
            tf.TradeState = TradeState.Failed;
            tf.ErrorMessage = $"Order not available in Sandwich on Exchange {Key.ExchangeName}.";
            await ProvideTradingFeedback(tf);
            return tf;
        }

        // This snapshot supplies the FilledQuantity and QuantityExchange used for NewSz below.
        tf.SetOriginalOrder(originalOrder.GetDTO());

        o.InstrumentId = originalOrder.SymbolExchange;
        o.OrderId = amendOrder.OrderId;

        //NewSz is total order size in lots, not just the amount to add to the order
        if (amendOrder.Quantity != null)
        {
            if (amendOrder.Price == null)
            {
                if (tf.OriginalOrder.FilledQuantity != null)
                {
                    o.NewSz = (Math.Abs(amendOrder.Quantity.Value) + Math.Abs(tf.OriginalOrder.FilledQuantity.Value)).ToString();
                }
                else
                {
                    o.NewSz = Math.Abs(amendOrder.Quantity.Value).ToString();
                }
            }
        }

        if (amendOrder.Price != null)
        {
            if (amendOrder.Quantity == null)
            {
                // Only the price changes here. NewSz is sent only when a filled quantity is known,
                // and is then the original total quantity, which already includes the filled amount.
                o.NewPx = amendOrder.Price.Value.ToString();
                if (tf.OriginalOrder.FilledQuantity != null)
                {
                    o.NewSz = Math.Abs(tf.OriginalOrder.QuantityExchange).ToString();
                }
            }
        }

        // Price and quantity together: the size rule is the same as for a quantity-only amendment.
        if (amendOrder.Price != null)
        {
            if (amendOrder.Quantity != null)
            {
                o.NewPx = amendOrder.Price.Value.ToString();
                if (tf.OriginalOrder.FilledQuantity != null)
                {
                    o.NewSz = (Math.Abs(amendOrder.Quantity.Value) + Math.Abs(tf.OriginalOrder.FilledQuantity.Value)).ToString();
                }
                else
                {
                    o.NewSz = Math.Abs(amendOrder.Quantity.Value).ToString();
                }
            }
        }

        tf.TradeState = TradeState.Sending;
        OKX_Order_Amendment_Feedback? okxFeedback;
        try
        {
            okxFeedback = await _okxPrivateExchange.AmendOrder(o);
        }
        catch (ExchangeException exex)
        {
            tf.PopulateFailedTradeFeedbackFromExchangeException(exex);
            await ProvideTradingFeedback(tf);
            return tf;
        }

        if (okxFeedback != null)
        {
            if (okxFeedback.StatusCode != "0")
            {
                tf.TradeState = TradeState.Failed;
                tf.ExchangeFeedback = okxFeedback.StatusMessage;
                tf.ErrorMessage = okxFeedback.StatusMessage;
                await ProvideTradingFeedback(tf);
                return tf;
            }
        }

        tf.TradeState = TradeState.Sending;
        await ProvideTradingFeedback(tf);
        return tf;
    }
    #endregion

    /// <summary>
    /// Available balance and buying power for one symbol. A missing account level, levels 1 and 2,
    /// and spot instruments use the base calculation, and an unknown symbol returns an empty DTO
    /// after logging. Otherwise it uses the exchange's maximum available (buy side) for the
    /// instrument's margin mode, cached per symbol, read in the settlement currency and converted
    /// to the user's base currency.
    /// </summary>
    public override async Task<AvailableBalanceDTO> GetAvailableBalanceForTrading(string symbolSW)
    {
        // AccountLevel is null when there is no account configuration, and that case also uses the
        // base calculation.
        string accountLevel = _okxPrivateExchange.AccountConfiguration?.AccountLevel;

        if (string.IsNullOrEmpty(accountLevel))
            return await base.GetAvailableBalanceForTrading(symbolSW);

        //level 1 = spot mode, level 2 = futures mode, level 3 = multi-currency mode, level 4 = portfolio mode   
        if (accountLevel == "1" || accountLevel == "2")
            return await base.GetAvailableBalanceForTrading(symbolSW);

        if (!TryGetAccountInstrumentInternal(symbolSW, out var accountInstrument))
        {
            await Logger.Error($"Could not look up AccountInstrument {symbolSW} on Exchange {Key.ExchangeName} to calculate available balance.", "GetAvailableBalanceForTrading");
            return new AvailableBalanceDTO();
        }

        if (accountInstrument.InstrumentKind == InstrumentKind.Spot)
            return await base.GetAvailableBalanceForTrading(symbolSW);


        try
        {
            await _availableBalanceSemaphore.WaitAsync();
            OKX_AvailableBalance_Ext availableBalance = null;
            // Refreshes when there is no cache entry or it is over 5 seconds old. An entry fetched
            // 3 seconds ago is reused; one fetched 6 seconds ago is replaced.
            if (!_availableBalances.TryGetValue(symbolSW, out availableBalance) ||
           (SWDateTime.UTCNow - availableBalance.LastUpdated).TotalSeconds > 5)
            {
                string marginMode = "cross";
                if (accountInstrument.MarginMode == MarginMode.Isolated)
                {
                    marginMode = "isolated";
                }
                var maxAvailableBalance = (await _okxPrivateExchange.GetMaxAvailableBalances(new List<string> { accountInstrument.SymbolExchange }, marginMode)).FirstOrDefault();
                // An empty response returns an empty DTO; the finally block still releases the
                // semaphore.
                if (maxAvailableBalance == null)
                    return new AvailableBalanceDTO();

                // The wrapper stamps the fetch time. The existing entry is replaced, or a new one
                // is added.
                availableBalance = new OKX_AvailableBalance_Ext(maxAvailableBalance);
                if (_availableBalances.ContainsKey(symbolSW))
                {
                    _availableBalances[symbolSW] = availableBalance;
                }
                else
                {
                    _availableBalances.TryAdd(symbolSW, availableBalance);
                }
            }

            var ab = new AvailableBalanceDTO();
            ab.SymbolSW = symbolSW;
            ab.SymbolExchange = accountInstrument.SymbolExchange;
            // Only the buy-side amount is used, and a null value counts as 0.
            ab.AvailableBalance1 = availableBalance.AvailBuy ?? 0;
            ab.AvailableBalance1Currency = accountInstrument.SettlementCurrency;
            var conversionResult = await _exchangeServicePackage.TheCurrencyConverter.ConvertCurrency(ab.AvailableBalance1Currency, _exchangeServicePackage.EngineSettingsService.GetUserBaseCurrency(), ab.AvailableBalance1, Key.ExchangeName, Key.Site);
            // If conversion fails, the DTO carries only the settlement-currency figure, with no
            // user-currency amounts or buying power.
            if (conversionResult.ReturnedValue != null)
            {
                ab.AvailableBalance1InUserCurrency = conversionResult.ReturnedValue.Value;
                ab.UserCurrency = _exchangeServicePackage.EngineSettingsService.GetUserBaseCurrency();

                // One-way mode: buying and selling power both start as available times leverage,
                // with leverage 0 when none is stored. A net long raises only selling power, and a
                // net short only buying power, by adding twice the position's total margin before
                // multiplying. Available 100, leverage 5 and a long with total margin 10 give
                // buying 500 and selling (100 + 20) × 5 = 600; a null margin adds nothing.
                if (!accountInstrument.HedgeMode)
                {
                    decimal leverage = accountInstrument.MarginMode == MarginMode.Isolated ? accountInstrument.IsolatedMarginLeverage ?? 0 : accountInstrument.CrossMarginLeverage ?? 0;
                    var availableBalanceTimesLeverage = ab.AvailableBalance1InUserCurrency * leverage;
                    ab.SpotAndNetModeBuyingPowerInUserCurrency = availableBalanceTimesLeverage;
                    ab.SpotAndNetModeSellingPowerInUserCurrency = availableBalanceTimesLeverage;
                    // Looks up the Net position for this instrument and margin mode. With none
                    // stored, both powers stay at available times leverage.
                    var posKey = GetPositionKey(accountInstrument.SymbolSW, accountInstrument.ExchangeInstrumentKind, PositionSide.Net, accountInstrument.MarginMode);
                    if (_positions.TryGetValue(posKey, out var position))
                    {
                        if (position.QuantityExchange > 0)
                        {
                            ab.SpotAndNetModeBuyingPowerInUserCurrency = availableBalanceTimesLeverage;
                            ab.SpotAndNetModeSellingPowerInUserCurrency = (ab.AvailableBalance1InUserCurrency + (2 * position.MarginTotalUserCurrency ?? 0)) * leverage;
                        }
                        else if (position.QuantityExchange < 0)
                        {
                            ab.SpotAndNetModeBuyingPowerInUserCurrency = (ab.AvailableBalance1InUserCurrency + (2 * position.MarginTotalUserCurrency ?? 0)) * leverage;
                            ab.SpotAndNetModeSellingPowerInUserCurrency = availableBalanceTimesLeverage;
                        }
                    }
                }
                else
                {
                    // Hedge-mode instruments get no buying or selling power; only a one-time debug
                    // message is logged.
                    await Logger.LogDebugMessageOnce("TODO: HedgeModeBuyingPowerInUserCurrency for Hedge mode instruments. Remember to do this for all SWExchanges.");
                }
            }

            return ab;

        }
        finally
        {
            _availableBalanceSemaphore.Release();
        }
    }

    /// <summary>
    /// Generates the client order id and copies it onto the feedback. The order's creation source
    /// and source GUID are remembered under that id. An empty id only logs a one-time warning and
    /// stores nothing.
    /// </summary>
    protected override async Task AssignClientIdToOrder(SWPlaceOrder order, ExchangeInstrumentKind exchangeInstrumentKind, SWPlaceOrderFeedback sWPlaceOrderFeedback)
    {
        order.ClientOrderId = await GetBaseClientOrderId(false, 32, false, order.OrderCreationSource);
        sWPlaceOrderFeedback.ClientOrderId = order.ClientOrderId;

        if (order.ClientOrderId.IsNullOrEmpty())
        {
            await Logger.LogWarningMessageOnce($"Failed to create client order ID for a {exchangeInstrumentKind} order on exchange {PrivateExchange.ExchangeName}.");

        }
        else
        {
            _orderCreationSource.TryAdd(order.ClientOrderId, (order.OrderCreationSource, order.SourceGuid));
        }
    }

    /// <summary>
    /// Case-insensitive, trimmed mapping of the exchange's position side. Any unrecognised value,
    /// an empty one included, gives PositionSide.None.
    /// </summary>
    public PositionSide GetPositionSide(string positionSide)
    {
        switch (positionSide.ToLower().Trim())
        {
            case "short":
                return PositionSide.Short;
            case "long":
                return PositionSide.Long;
            case "net":
                return PositionSide.Net;
            default:
                return PositionSide.None;
        }
    }

    /// <summary>
    /// Chooses the quantity formula by settlement currency. Quote settlement is the case of a
    /// BTC-USDT contract settled in USDT, base settlement a BTC-USD contract settled in BTC;
    /// anything else is handled as quanto.
    /// </summary>
    private async Task<bool> GetPositionQuantitiesForFuturesAndSwaps(OKX_Position p, SWPosition np, decimal multiplier)
    {
        if (np.SettlementCurrency == np.QuoteCurrency)
        {
            return await GetPositionQuantitiesWithQuoteSettlementCurrencyForFuturesAndSwaps(p, np, multiplier);
        }
        else if (np.SettlementCurrency == np.BaseCurrency)
        {
            return await GetPositionQuantitiesWithBaseSettlementCurrencyForFuturesAndSwaps(p, np, multiplier);
        }
        else
        {
            return await GetPositionQuantitiesQuantoFuturesAndQuantoSwaps(p, np, multiplier);
        }
    }

    /// <summary>
    /// Contracts are kept as the exchange quantity (unit "cont", negated for shorts). Base quantity
    /// is contracts times multiplier, and quote quantity is base times entry price: -10 contracts
    /// with multiplier 0.01 and entry 50000 give -0.1 base and -5000 quote. Exposure is in base
    /// currency.
    /// </summary>
    private async Task<bool> GetPositionQuantitiesWithQuoteSettlementCurrencyForFuturesAndSwaps(OKX_Position p, SWPosition np, decimal multiplier)
    {
        //For certain products like BTC-USDT Futures, OKX has the settlement currency set as the Quote currency instead of the base currency.

        if (!p.PositionQuantity.HasValue)
        {
            await Logger.LogWarningMessageOnce("Unable to obtain the quantity for a position in " + p.InstrumentId + " on Exchange " + Key.ExchangeName + ". This position will not be shown.", p);
            return false;
        }

        np.QuantityExchange = p.PositionQuantity.Value;
        np.QuantityExchangeUnit = "cont";
        if (np.PositionSide == PositionSide.Short)
        {
            np.QuantityExchange *= -1;
        }
        np.EntryQuantityBaseCurrency = np.QuantityExchange * multiplier;
        np.EntryQuantityQuoteCurrency = np.EntryQuantityBaseCurrency * np.EntryPriceQuoteCurrency;

        np.ExposureCurrency = np.BaseCurrency;
        np.ExposureBaseCurrency = np.EntryQuantityBaseCurrency; //Since we can't convert quote currency to USD

        return true;
    }

    /// <summary>
    /// Here contracts times multiplier give the quote amount, and base is that divided by entry
    /// price: 10 contracts with multiplier 100 at entry 50000 give 1000 quote and 0.02 base. A zero
    /// entry price leaves the base quantity at its previous value. Exposure is the negated quote
    /// amount.
    /// </summary>
    private async Task<bool> GetPositionQuantitiesWithBaseSettlementCurrencyForFuturesAndSwaps(OKX_Position p, SWPosition np, decimal multiplier)
    {
        if (!p.PositionQuantity.HasValue)
        {
            await Logger.LogWarningMessageOnce("Unable to obtain the quantity for a position in " + p.InstrumentId + " on Exchange " + Key.ExchangeName + ". This position will not be shown.", p);
            return false;
        }

        np.QuantityExchange = p.PositionQuantity.Value;
        np.QuantityExchangeUnit = "cont";
        if (np.PositionSide == PositionSide.Short)
        {
            np.QuantityExchange *= -1;
        }
        np.EntryQuantityQuoteCurrency = np.QuantityExchange * multiplier;
        if (np.EntryPriceQuoteCurrency != 0)
        {
            np.EntryQuantityBaseCurrency = np.EntryQuantityQuoteCurrency / np.EntryPriceQuoteCurrency;
        }

        np.ExposureCurrency = np.QuoteCurrency;
        np.ExposureQuoteCurrency = -1 * np.EntryQuantityQuoteCurrency; //Since we can't convert quote currency to USD, cash is reduced by quote // entry price

        return true;
    }

    /// <summary>
    /// Same arithmetic as the quote-settled case: base is contracts times multiplier, quote is base
    /// times entry price, and exposure is in base.
    /// </summary>
    private async Task<bool> GetPositionQuantitiesQuantoFuturesAndQuantoSwaps(OKX_Position p, SWPosition np, decimal multiplier)
    {
        if (!p.PositionQuantity.HasValue)
        {
            await Logger.LogWarningMessageOnce("Unable to obtain the quantity for a position in " + p.InstrumentId + " on Exchange " + Key.ExchangeName + ". This position will not be shown.", p);
            return false;
        }

        np.QuantityExchange = p.PositionQuantity.Value;
        np.QuantityExchangeUnit = "cont";
        if (np.PositionSide == PositionSide.Short)
        {
            np.QuantityExchange *= -1;
        }
        np.EntryQuantityBaseCurrency = np.QuantityExchange * multiplier;
        np.EntryQuantityQuoteCurrency = np.EntryQuantityBaseCurrency * np.EntryPriceQuoteCurrency;

        np.ExposureCurrency = np.BaseCurrency;
        np.ExposureBaseCurrency = np.EntryQuantityBaseCurrency; //Since we can't convert settlement currency to USD

        return true;
    }

    /// <summary>
    /// Quote-denominated margin positions: quantity times multiplier is the quote amount, used
    /// directly as the exchange quantity and negated for shorts. Base is derived by dividing by a
    /// non-zero entry price, and exposure is the negated quote amount.
    /// </summary>
    private async Task<bool> GetPositionQuantitiesGivenQuoteFaceValue(OKX_Position p, SWPosition np, decimal multiplier)
    {
        if (!p.PositionQuantity.HasValue)
        {
            await Logger.LogWarningMessageOnce("Unable to obtain the quantity for a position in " + p.InstrumentId + " on Exchange " + Key.ExchangeName + ". This position will not be shown.", p);
            return false;
        }

        np.QuantityExchange = p.PositionQuantity.Value * multiplier;
        if (np.PositionSide == PositionSide.Short)
        {
            np.QuantityExchange *= -1;
        }
        np.EntryQuantityQuoteCurrency = np.QuantityExchange;
        if (np.EntryPriceQuoteCurrency != 0)
        {
            np.EntryQuantityBaseCurrency = np.EntryQuantityQuoteCurrency / np.EntryPriceQuoteCurrency;
        }

        np.ExposureCurrency = np.QuoteCurrency;
        np.ExposureQuoteCurrency = -1 * np.EntryQuantityQuoteCurrency; //Since we can't convert quote currency to USD, cash is reduced by quote // entry price

        return true;
    }

    /// <summary>
    /// Base-denominated positions (margin in base, and options): quantity times multiplier is both
    /// the exchange quantity and the base amount. Quote is base times entry price, and exposure is
    /// the base amount; 2 option contracts with multiplier 0.1 give 0.2 base.
    /// </summary>
    private async Task<bool> GetPositionQuantitiesGivenBaseFaceValue(OKX_Position p, SWPosition np, decimal multiplier)
    {
        if (!p.PositionQuantity.HasValue)
        {
            await Logger.LogWarningMessageOnce("Unable to obtain the quantity for a position in " + p.InstrumentId + " on Exchange " + Key.ExchangeName + ". This position will not be shown.", p);
            return false;
        }

        np.QuantityExchange = p.PositionQuantity.Value * multiplier;
        if (np.PositionSide == PositionSide.Short)
        {
            np.QuantityExchange *= -1;
        }
        np.EntryQuantityBaseCurrency = np.QuantityExchange;
        np.EntryQuantityQuoteCurrency = np.EntryQuantityBaseCurrency * np.EntryPriceQuoteCurrency;

        np.ExposureCurrency = np.BaseCurrency;
        np.ExposureBaseCurrency = np.EntryQuantityBaseCurrency;

        return true;
    }

    /// <summary>
    /// Maps the exchange order type string, matched case-sensitively. The limit-like variants
    /// (post_only, fok, ioc) all become Limit, and "Optimal_limit_ioc" becomes Market.
    /// "conditional" is split further by which take-profit and stop-loss prices are present.
    /// Unknown strings log once and give Unknown.
    /// </summary>
    private async Task<OrderType> GetOrderType(OKX_Order orderType)
    {
        switch (orderType.OrdType)
        {
            case "market":
                return OrderType.Market;
            case "limit":
                return OrderType.Limit;
            case "conditional":
                return await GetConditionalOrderType(orderType);
            case "move_order_stop":
                return OrderType.TrailingStop;
            case "trigger":
                return OrderType.StopLossMarket;
            case "oco":
                return OrderType.OneCancelsOther;
            case "post_only":
                return OrderType.Limit;
            case "fok":
                return OrderType.Limit;
            case "ioc":
                return OrderType.Limit;
            case "Optimal_limit_ioc":
                return OrderType.Market;
            default:
                await Logger.LogWarningMessageOnce("Could not determine OrderType for an order on " + Key.ExchangeName + " from the string " + orderType, null);
                return OrderType.Unknown;
        }
    }

    /// <summary>
    /// Take-profit fields are checked before stop-loss fields, so an order carrying both triggers
    /// is classed as take-profit. A trigger with an order price is a limit variant and a trigger
    /// alone a market variant: TpTriggerPx set with TpOrdPx null gives TakeProfitMarket. No trigger
    /// at all gives Unknown.
    /// </summary>
    private async Task<OrderType> GetConditionalOrderType(OKX_Order orderType)
    {
        if (orderType.TpOrdPx.HasValue)
        {
            if (orderType.TpTriggerPx.HasValue)
            {
                return OrderType.TakeProfitLimit;
            }
        }
        if (!orderType.TpOrdPx.HasValue)
        {
            if (orderType.TpTriggerPx.HasValue)
            {
                return OrderType.TakeProfitMarket;
            }
        }
        if (orderType.SlOrdPx.HasValue)
        {
            if (orderType.SlTriggerPx.HasValue)
            {
                return OrderType.StopLimit;
            }
        }
        if (!orderType.SlOrdPx.HasValue)
        {
            if (orderType.SlTriggerPx.HasValue)
            {
                return OrderType.StopLossMarket;
            }
        }

        await Logger.LogWarningMessageOnce("Could not determine ConditionalOrderType for an order on " + Key.ExchangeName + " from the string " + orderType, null);
        return OrderType.Unknown;
    }

    /// <summary>
    /// Maps the trigger price reference ("last", "mark", "index"). Anything else logs once and
    /// gives None.
    /// </summary>
    private async Task<TriggerReferencePrice> GetTriggerReferenceType(string orderType)
    {
        switch (orderType)
        {
            case "last":
                return TriggerReferencePrice.LastPrice;
            case "mark":
                return TriggerReferencePrice.MarkPrice;
            case "index":
                return TriggerReferencePrice.IndexPrice;
            default:
                await Logger.LogWarningMessageOnce("Could not determine OrderType for an order on " + Key.ExchangeName + " from the string " + orderType, null);
                return TriggerReferencePrice.None;
        }
    }

    /// <summary>
    /// Both "live" and "effective" count as Open. Unrecognised states log once and give Unknown.
    /// </summary>
    private async Task<OrderState> GetOrderState(string orderState)
    {
        switch (orderState)
        {
            case "live":
                return OrderState.Open;
            case "effective":
                return OrderState.Open;
            case "partially_filled":
                return OrderState.PartFilled;
            case "canceled":
                return OrderState.Cancelled;
            case "filled":
                return OrderState.Filled;
            default:
                await Logger.LogWarningMessageOnce("Could not determine OrderState for an order on " + Key.ExchangeName + " from the string " + orderState, null);
                return OrderState.Unknown;
        }
    }

    /// <summary>
    /// Time in force implied by the order type string. Plain market orders have none (Unknown),
    /// resting and conditional types are GTC, and "fok", "ioc" and "Optimal_limit_ioc" map to FOK
    /// or IOC.
    /// </summary>
    private async Task<TimeInForce> GetTimeInForce(string orderType)
    {
        switch (orderType)
        {
            case "market":
                return TimeInForce.Unknown;
            case "limit":
                return TimeInForce.GTC;
            case "conditional":
                return TimeInForce.GTC;
            case "trigger":
                return TimeInForce.GTC;
            case "move_order_stop":
                return TimeInForce.GTC;
            case "post_only":
                return TimeInForce.GTC;
            case "oco":
                return TimeInForce.GTC;
            case "fok":
                return TimeInForce.FOK;
            case "ioc":
                return TimeInForce.IOC;
            case "Optimal_limit_ioc":
                return TimeInForce.IOC;
            default:
                await Logger.LogWarningMessageOnce("Could not determine TimeInForce for an order on " + Key.ExchangeName + " from the string " + orderType, null);
                return TimeInForce.Unknown;
        }
    }

    /// <summary>
    /// Marks the exchange disposed and stops the recon timer, clearing the field so a tick
    /// finishing afterwards finds nothing to re-arm. It then detaches the SWBPODone handler and the
    /// instrument-delta callback, and lets the base release its own state.
    /// </summary>
    public override void Dispose()
    {
        _swExchangeInfo.IsDisposed = true;
        _bpoReconTimer?.Dispose();
        _bpoReconTimer = null;
        if (_okxPrivateExchange != null)
        {
            _okxPrivateExchange.SWBPODone -= OKXPrivateExchange_SWBPODone;
        }

        if (Bob != null)
        {
            Bob.SubscribeToSWInstrumentDeltas(SWSubscribeType.UnSubscribe, CheckAccountModeAndUpdateReduceOnlyPermissionsIfNecessary);
        }

        base.Dispose();
    }

    /// <summary>
    /// Max-available record plus the time it was copied, read by the 5-second freshness check. The
    /// constructor copies InstId and the buy and sell amounts from the exchange record and stamps
    /// the current engine time.
    /// </summary>
    private class OKX_AvailableBalance_Ext : OKX_AvailableBalance
    {
        public OKX_AvailableBalance_Ext(OKX_AvailableBalance availableBalance)
        {
            LastUpdated = SWDateTime.UTCNow;
            InstId = availableBalance.InstId;
            AvailBuy = availableBalance.AvailBuy;
            AvailSell = availableBalance.AvailSell;
        }
        public DateTime LastUpdated { get; private set; }
    }
}
