/*
 * Carries out Bybit internal transfers, main/subaccount transfers, margin-mode, leverage,
 * position-margin and position-mode changes, and the wallet refreshes that follow them. The
 * transfer and adjustment methods share one pattern. They build a feedback object stamped with the
 * exchange name and site, then validate lookups against Bob, _accountConfig, _subAccounts,
 * _positions or the account instruments. Next they fill a Bybit request object and send it through
 * _bybitPrivateExchange, turning an ExchangeException into failure feedback. Every return path of
 * those methods reports its feedback once through the matching Provide*Feedback call. Transfers
 * then refresh balances, and margin and leverage changes refresh the cached account instrument,
 * only when the exchange call returned without throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.GeneralFeedback;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Bybit;

public partial class BybitSWExchange : SWExchangeBase
{
    /// <summary>
    /// Builds the set of coin codes that may be sent into the given destination kind from the
    /// centrally held instrument list, which is read again on every call. The HashSet collapses
    /// repeats: if three linear instruments all settle in USDT, USDT appears once.
    /// </summary>
    private HashSet<string> GetTransferableCoinsForDestination(ExchangeInstrumentKind destinationKind)
    {
        var swInstruments = Bob.GetSWInstruments(); // get centralized instruments

        // Filter by destination instrument kind
        switch (destinationKind)
        {
            // A linear destination accepts the settlement currency of both linear and inverse
            // instruments, so coins that settle inverse contracts are also offered here.
            case ExchangeInstrumentKind.LinearDerivative:
                // When sending to Linear (USDT perp), only these coins are transferable:
                // - Settlement currencies of linear instruments
                // - Settlement currencies of inverse instruments
                return swInstruments
                    .Where(i => i.ExchangeInstrumentKind == ExchangeInstrumentKind.LinearDerivative ||
                                i.ExchangeInstrumentKind == ExchangeInstrumentKind.InverseDerivative)
                    .Select(s => s.SettlementCurrency)
                    .ToHashSet();

            // Only inverse settlement currencies qualify, so a coin that settles only linear
            // instruments is excluded from inverse destinations.
            case ExchangeInstrumentKind.InverseDerivative:
                // When sending to Inverse (coin margined perp), only these coins are transferable:
                // - Coins in inverse instruments (e.g., BTC for BTC/USD)
                // Note: USDT is NOT transferable to inverse accounts
                return swInstruments
                    .Where(i => i.ExchangeInstrumentKind == ExchangeInstrumentKind.InverseDerivative)
                    .Select(s => s.SettlementCurrency)
                    .ToHashSet();

            // Spot and every other kind fall here and yield spot base currencies only, so a coin
            // that appears only as a spot quote currency is not in the result.
            default:
                // For other destinations
                // Show base currencies from cash instruments
                return swInstruments
                    .Where(i => i.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot)
                    .Select(s => s.BaseCurrency)
                    .ToHashSet();
        }
    }

    /// <summary>
    /// Does this exchange support transferring currencies between its own accounts and (what it calls) ‘instruments’?
    /// </summary>
    public override bool SupportsInternalTransfers()
    {
        return true;
    }

    /// <summary>
    /// If the exchange supports internal transfers, get the internal transfers supported at this time.
    /// </summary>
    /// <returns></returns>
    public override async Task<ConcurrentHashSet<SupportedInternalTransfer>> GetSupportedInternalTransfers()
    {
        // Created before the try so the catch can return whatever pairs were collected before a
        // failure, giving the caller a partial or empty set instead of an exception.
        ConcurrentHashSet<SupportedInternalTransfer> supportedInternalTransfers = new();

        try
        {
            var permissibleTransfers = _accountConfig.GetPermissibleTransfers();

            foreach (var pairTransfer in permissibleTransfers)
            {
                // Each permissible pair from the account configuration is converted, and a null
                // result means the pair does not map to a supported transfer and is dropped.
                var internalTransfer = CreateInternalTransfer(pairTransfer);

                // Check if this is a valid supported transfer
                if (internalTransfer != null) supportedInternalTransfers.Add(internalTransfer);
            }

            return supportedInternalTransfers;
        }
        catch (Exception e)
        {
            // The error is logged and swallowed, so callers cannot tell a failure from an account
            // with no permissible transfers.
            await Logger.Error(e, nameof(GetSupportedInternalTransfers));

            return supportedInternalTransfers;
        }
    }

    /// <summary>
    /// Moves a coin between account types of the same Bybit account. The currency must resolve
    /// through Bob, and both instrument kinds must map to Bybit account types through
    /// _accountConfig. Success is only ever set true when the exchange echoes a non-empty
    /// TransferId.
    /// </summary>
    public override async Task<SWTransferFeedback> InternalTransfer(SWInternalTransfer transfer)
    {
        var transferFeedback = new SWTransferFeedback();
        transferFeedback.ExchangeName = PrivateExchange.ExchangeName;
        transferFeedback.ExchangeSite = PrivateExchange.ExchangeSite;

        if (!Bob.TryGetSWCurrency(transfer.CurrencySW, out var swCurrency))
        {
            transferFeedback.Success = false;

            transferFeedback.ErrorMessage = "Could not retrieve SWCurrency from CurrencySW " + transfer.CurrencySW +
                                            " on Exchange " + PrivateExchange.ExchangeName;
            await ProvideInternalTransferFeedback(transferFeedback, transfer);

            return transferFeedback;
        }

        // Recorded only after the lookup succeeds; the early-failure path above leaves CurrencySW
        // unset on the feedback.
        transferFeedback.CurrencySW = swCurrency.CurrencySW;

        var bybitInternalTransferRequest = new Bybit_Internal_Transfer();

        bybitInternalTransferRequest.Coin = swCurrency.CurrencyExchange;
        bybitInternalTransferRequest.Amount = transfer.Amount.ToString();
        // A fresh GUID per call means calling this method again issues a new transfer rather than
        // resubmitting the same request id.
        bybitInternalTransferRequest.TransferId = Guid.NewGuid().ToString();

        // Both sides must resolve in one call; if either kind has no mapping the whole transfer is
        // reported as unsupported and nothing is sent.
        if (_accountConfig.TryGetTransferAccountTypes(transfer.FromExchangeInstrumentKind, transfer.ToExchangeInstrumentKind, out var fromAccountType, out var toAccountType))
        {
            bybitInternalTransferRequest.FromAccountType = fromAccountType;
            bybitInternalTransferRequest.ToAccountType = toAccountType;
        }
        else
        {
            transferFeedback.Success = false;
            transferFeedback.ErrorMessage = $"This type of transfer is not yet supported for {PrivateExchange.ExchangeName} in Sandwich. Please log a feature request.";
            await ProvideInternalTransferFeedback(transferFeedback, transfer);
            return transferFeedback;
        }

        try
        {
            var response = await _bybitPrivateExchange.CreateInternalTransfer(bybitInternalTransferRequest);

            // A response without a TransferId does not throw, so it falls through to the shared
            // feedback and balance refresh below without Success being set true.
            if (!string.IsNullOrEmpty(response.TransferId)) transferFeedback.Success = true;
        }
        catch (ExchangeException e)
        {
            transferFeedback.Success = false;
            transferFeedback.ExchangeFeedback = e.ExchangeError.ToString();
            transferFeedback.ErrorMessage = e.ExchangeError.ExchangeErrorMessage;
            await ProvideInternalTransferFeedback(transferFeedback, transfer);

            return transferFeedback;
        }

        await ProvideInternalTransferFeedback(transferFeedback, transfer);

        // Runs after any exception-free response so the moved funds show in both wallets; refresh
        // failures are logged inside and never reach the caller.
        await GetBalancesAndUpdate();

        return transferFeedback;
    }

    /// <summary>
    /// Does this exchange support transferring currencies between accounts e.G from the main account to a subaccount?
    /// </summary>
    public override Task<bool> SupportsAccountTransfers()
    {
        // Only reads a configuration flag; no exchange call is made.
        return Task.FromResult(_accountConfig.IsAuthorisedForAccountTransfers);
    }

    /// <summary>
    /// If the exchange supports authorised account transfers, get the account transfers supported at this time.
    /// </summary>
    public override async Task<ConcurrentHashSet<SupportedAccountTransfer>> GetSupportedAccountTransfers()
    {
        // Transferable coins and subaccount balances are refreshed before the main-account check,
        // so these two calls happen even for a subaccount connection that then gets an empty set.
        ConcurrentHashSet<SupportedAccountTransfer> supportedAccountTransfers = new();

        // First, ensure transferable coins are fresh
        await UpdateTransferableCoinsIfNecessary();

        // Ensure subaccount wallet balances are up to date so coin list is available
        await QuerySubaccountBalancesAndUpdate();

        // Only a main-account connection enumerates transfers; a subaccount key returns the
        // still-empty set.
        if (!_bybitPrivateExchange.IsMainAccount) return supportedAccountTransfers;

        // Account-name pairs that ProcessAllTransferCombinations expands into the supported
        // transfers added to the shared set.
        HashSet<(string, string)> subaccountCombinations = GetSubAccountCombinations();

        await ProcessAllTransferCombinations(supportedAccountTransfers, subaccountCombinations);

        return supportedAccountTransfers;
    }

    /// <summary>
    /// Moves a coin between the main account and a subaccount with a Bybit universal transfer. The
    /// literal "Main Account" marks the main side, and the other name must be a key in
    /// _subAccounts. Member ids and account types are derived per side before the request is sent.
    /// </summary>
    public override async Task<SWTransferFeedback> AccountTransfer(SWAccountTransfer transfer)
    {
        var transferFeedback = new SWTransferFeedback();
        transferFeedback.ExchangeName = PrivateExchange.ExchangeName;
        transferFeedback.ExchangeSite = PrivateExchange.ExchangeSite;

        if (!Bob.TryGetSWCurrency(transfer.CurrencySW, out var swCurrency))
        {
            transferFeedback.Success = false;

            transferFeedback.ErrorMessage = "Could not retrieve SWCurrency from CurrencySW " + transfer.CurrencySW +
                                            " on Exchange " + PrivateExchange.ExchangeName;
            await ProvideAccountTransferFeedback(transferFeedback, transfer);

            return transferFeedback;
        }

        transferFeedback.CurrencySW = swCurrency.CurrencySW;

        // Both instrument kinds must be chosen because the Bybit account types are derived from
        // them; with either left as None the request is refused at the else branch.
        if (transfer.FromExchangeInstrumentKind != ExchangeInstrumentKind.None &&
            transfer.ToExchangeInstrumentKind != ExchangeInstrumentKind.None)
        {
            var bybitUniversalTransfer = new Bybit_Universal_Transfer();

            bybitUniversalTransfer.Coin = swCurrency.CurrencyExchange;
            bybitUniversalTransfer.Amount = transfer.Amount.ToString();
            bybitUniversalTransfer.TransferId = Guid.NewGuid().ToString();

            // Picks the subaccount side of the pair. From "Main Account" to "Sub1" gives "Sub1",
            // and from "Sub1" to "Main Account" also gives "Sub1". When neither side is "Main
            // Account", the source name is used.
            var targetAccountName = transfer.FromAccountName == "Main Account" ? transfer.ToAccountName : transfer.FromAccountName;

            if (!_subAccounts.TryGetValue(targetAccountName, out var swSubAccount))
            {
                transferFeedback.Success = false;
                transferFeedback.ErrorMessage = "Unable to retrieve subaccount in order to make transfer. Please log a feature request.";
                await ProvideAccountTransferFeedback(transferFeedback, transfer);

                return transferFeedback;
            }

            // A main-account connection uses its own UserId, while a subaccount connection
            // addresses the main account through its ParentId.
            var mainId = _bybitPrivateExchange.IsMainAccount ? _bybitPrivateExchange.UserId.ToString() : _bybitPrivateExchange.ParentId;
            bybitUniversalTransfer.FromMemberId = transfer.FromAccountName == "Main Account" ? mainId : swSubAccount.AccountId;
            // The destination is whichever end the source is not. When the source is the
            // subaccount the destination becomes mainId, which is also the case when two
            // subaccount names were given.
            bybitUniversalTransfer.ToMemberId = bybitUniversalTransfer.FromMemberId == swSubAccount.AccountId ? mainId : swSubAccount.AccountId;

            // Collects the outcome of both account-type lookups so a missing mapping on either
            // side produces the single unsupported-transfer message below.
            var success = true;

            // The main side uses the main-account type table, while a subaccount side's type also
            // depends on whether that subaccount is unified.
            if (bybitUniversalTransfer.FromMemberId == mainId)
            {
                if (_accountConfig.TryGetMainAccountType(transfer.FromExchangeInstrumentKind, out var fromMainAccountType))
                {
                    bybitUniversalTransfer.FromAccountType = fromMainAccountType;
                }
                else
                {
                    success = false;
                }
            }
            else if (_accountConfig.TryGetAccountType(transfer.FromExchangeInstrumentKind, swSubAccount.IsUnified, out var fromAccountType))
            {
                bybitUniversalTransfer.FromAccountType = fromAccountType;
            }
            else
            {
                success = false;
            }

            // Mirrors the source logic for the destination: the subaccount table keyed by
            // IsUnified, or otherwise the main-account table.
            if (bybitUniversalTransfer.ToMemberId == swSubAccount.AccountId)
            {
                if (_accountConfig.TryGetAccountType(transfer.ToExchangeInstrumentKind, swSubAccount.IsUnified, out var toAccountType))
                {
                    bybitUniversalTransfer.ToAccountType = toAccountType;
                }
                else
                {
                    success = false;
                }
            }
            else
            {
                if (_accountConfig.TryGetMainAccountType(transfer.ToExchangeInstrumentKind, out var toMainAccountType))
                {
                    bybitUniversalTransfer.ToAccountType = toMainAccountType;
                }
                else
                {
                    success = false;
                }
            }

            if (!success)
            {
                transferFeedback.Success = false;
                transferFeedback.ErrorMessage = $"This type of transfer is not yet supported for {PrivateExchange.ExchangeName} in Sandwich. Please log a feature request.";
                await ProvideAccountTransferFeedback(transferFeedback, transfer);
                return transferFeedback;
            }

            try
            {
                var response = await _bybitPrivateExchange.CreateUniversalTransfer(bybitUniversalTransfer);

                // As with internal transfers, a missing TransferId without an exception leaves
                // Success not set true but still reaches the feedback and refresh below.
                if (!string.IsNullOrEmpty(response.TransferId)) transferFeedback.Success = true;
            }
            catch (ExchangeException e)
            {
                transferFeedback.Success = false;
                transferFeedback.ExchangeFeedback = e.ExchangeError.ToString();
                transferFeedback.ErrorMessage = e.ExchangeError.ExchangeErrorMessage;
                await ProvideAccountTransferFeedback(transferFeedback, transfer);

                return transferFeedback;
            }
        }
        else
        {
            transferFeedback.Success = false;
            transferFeedback.ErrorMessage = $"Please select an exchange instrument kind to perform an account transfer on ByBit.";
            await ProvideAccountTransferFeedback(transferFeedback, transfer);

            return transferFeedback;
        }

        await ProvideAccountTransferFeedback(transferFeedback, transfer);

        // Balances are refreshed only after an exception-free exchange call; every validation
        // failure above returns before reaching here.
        await GetBalancesAndUpdate();

        return transferFeedback;
    }

    /// <summary>
    /// Switches one account instrument between cross and isolated margin. The instrument's margin
    /// mode must be adjustable and it must already hold an isolated-margin leverage, because
    /// Bybit's switch request carries leverage values. Only linear and inverse derivatives are
    /// sent.
    /// </summary>
    public override async Task<SWMarginAndLeverageFeedback> AdjustAccountInstrumentMarginMode
        (string symbolSW, MarginMode newMarginMode)
    {
        var marginFeedback = new SWMarginAndLeverageFeedback();
        marginFeedback.ExchangeName = PrivateExchange.ExchangeName;
        marginFeedback.ExchangeSite = PrivateExchange.ExchangeSite;
        marginFeedback.MarginMode = newMarginMode;

        if (!TryGetAccountInstrument(symbolSW, out var ai))
        {
            marginFeedback.Success = false;
            marginFeedback.ErrorMessage = $"Failed to look up account instrument for symbolSW {symbolSW} on {PrivateExchange.ExchangeName}.";
            await ProvideMarginAndLeverageFeedback(marginFeedback);
            return marginFeedback;
        }

        // Building the request before the checks sends nothing; the exchange is contacted only
        // inside the switch below.
        var bybitMarginModeChangeRequest = new Bybit_MarginOrLeverage_Change();

        bybitMarginModeChangeRequest.Symbol = ai.SymbolExchange;
        // Map bounded SDK enum explicitly: Isolated => tradeMode=1, Cross => tradeMode=0
        bybitMarginModeChangeRequest.TradeMode = newMarginMode == MarginMode.Isolated ? 1 : 0;

        // The adjustability check runs before the leverage check, so a non-adjustable instrument
        // always reports this message first.
        if (ai.MarginModeAdjustmentLevel == AdjustmentLevel.None)
        {
            marginFeedback.Success = false;
            marginFeedback.ErrorMessage = "Margin mode is not adjustable on this instrument.";
            await ProvideMarginAndLeverageFeedback(marginFeedback);
            return marginFeedback;
        }

        // Check we have a leverage for the instrument, which should exist because we should only present the option of changing margin mode when we know a default leverage
        if (!ai.IsolatedMarginLeverage.HasValue)
        {
            marginFeedback.Success = false;
            marginFeedback.ErrorMessage = "The selected account instrument does not have isolated-margin leverage set, which is required to change margin mode on ByBit.";
            await ProvideMarginAndLeverageFeedback(marginFeedback);
            return marginFeedback;
        }

        // Provide leverage
        bybitMarginModeChangeRequest.BuyLeverage = ai.IsolatedMarginLeverage.Value;
        // The stored isolated leverage fills both sides. An IsolatedMarginLeverage of 10 sends
        // BuyLeverage 10 and SellLeverage 10, and it is sent even when switching to Cross.
        bybitMarginModeChangeRequest.SellLeverage = ai.IsolatedMarginLeverage.Value;

        try
        {
            // The category string selects the Bybit product line; spot and other kinds are
            // rejected without a request.
            switch (ai.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.InverseDerivative:
                    bybitMarginModeChangeRequest.Category = "inverse";
                    // Success takes the boolean the exchange wrapper returns, so a false result
                    // without an exception is reported as a failure with no ErrorMessage.
                    marginFeedback.Success = await _bybitPrivateExchange.SwitchCrossIsolatedMargin(bybitMarginModeChangeRequest);
                    break;
                case ExchangeInstrumentKind.LinearDerivative:
                    bybitMarginModeChangeRequest.Category = "linear";
                    marginFeedback.Success = await _bybitPrivateExchange.SwitchCrossIsolatedMargin(bybitMarginModeChangeRequest);
                    break;
                default:
                    marginFeedback.Success = false;
                    marginFeedback.ErrorMessage = "Selected exchange instrument does not support changing margin mode on ByBit.";
                    await ProvideMarginAndLeverageFeedback(marginFeedback);
                    return marginFeedback;
            }
        }
        catch (ExchangeException e)
        {
            marginFeedback.Success = false;
            marginFeedback.ExchangeFeedback = e.ExchangeError.ToString();
            marginFeedback.ErrorMessage = e.ExchangeError.ExchangeErrorMessage;
            await ProvideMarginAndLeverageFeedback(marginFeedback);
            
            return marginFeedback;
        }
        
        // Feedback is reported first, and the cached instrument is refreshed afterwards whenever
        // no exception occurred, including when the call returned false.
        await ProvideMarginAndLeverageFeedback(marginFeedback);
        
        // Update cache
        UpdateHedgeModeMarginAndLeverageForAccountInstrument(ai);

        return marginFeedback;
    }
    
    /// <summary>
    /// Sets one leverage value for both buy and sell on a linear or inverse instrument. A leverage
    /// of 5 sends BuyLeverage 5 and SellLeverage 5; no range is checked here, so the exchange
    /// decides what is accepted.
    /// </summary>
    public override async Task<SWMarginAndLeverageFeedback> AdjustAccountInstrumentLeverage(string symbolSW,
        decimal leverage)
    {
        var leverageFeedback = new SWMarginAndLeverageFeedback();
        leverageFeedback.ExchangeName = PrivateExchange.ExchangeName;
        leverageFeedback.ExchangeSite = PrivateExchange.ExchangeSite;

        if (!TryGetAccountInstrument(symbolSW, out var ai))
        {
            leverageFeedback.Success = false;
            leverageFeedback.ErrorMessage = $"Failed to look up account instrument for symbolSW {symbolSW} on {PrivateExchange.ExchangeName}.";
            await ProvideMarginAndLeverageFeedback(leverageFeedback);
            return leverageFeedback;
        }
        
        var bybitLeverageChangeRequest = new Bybit_MarginOrLeverage_Change();

        bybitLeverageChangeRequest.Symbol = ai.SymbolExchange;
        // The value is put in the request before the kind check, but nothing is sent for
        // unsupported kinds.
        bybitLeverageChangeRequest.BuyLeverage = leverage;
        bybitLeverageChangeRequest.SellLeverage = leverage;

        try
        {
            switch (ai.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.InverseDerivative:
                    bybitLeverageChangeRequest.Category = "inverse";
                    leverageFeedback.Success = await _bybitPrivateExchange.SetLeverage(bybitLeverageChangeRequest);

                    // The requested leverage is echoed in the feedback whatever boolean the
                    // exchange returned.
                    leverageFeedback.Leverage = leverage;
                    break;
                case ExchangeInstrumentKind.LinearDerivative:
                    bybitLeverageChangeRequest.Category = "linear";
                    leverageFeedback.Success = await _bybitPrivateExchange.SetLeverage(bybitLeverageChangeRequest);

                    leverageFeedback.Leverage = leverage;
                    break;
                default:
                    leverageFeedback.Success = false;
                    leverageFeedback.ErrorMessage = "Selected exchange instrument does not support changing leverage on ByBit.";
                    await ProvideMarginAndLeverageFeedback(leverageFeedback);
                    return leverageFeedback;
            }
        }
        catch (ExchangeException e)
        {
            leverageFeedback.Success = false;
            leverageFeedback.ExchangeFeedback = e.ExchangeError.ToString();
            leverageFeedback.ErrorMessage = e.ExchangeError.ExchangeErrorMessage;
            await ProvideMarginAndLeverageFeedback(leverageFeedback);
            
            return leverageFeedback;
        }
        
        // Like the margin-mode change, the cache refresh follows reporting and runs whenever no
        // exception was thrown.
        await ProvideMarginAndLeverageFeedback(leverageFeedback);
        
        // Update cache - only if no exception
        UpdateHedgeModeMarginAndLeverageForAccountInstrument(ai);

        return leverageFeedback;
    }

    /// <summary>
    /// Adjusts isolated margin on an open position found by id in _positions. The amount is passed
    /// to the exchange unchanged as Margin and is echoed in the feedback from the start, so even a
    /// failed lookup reports the amount requested.
    /// </summary>
    public override async Task<SWMarginAndLeverageFeedback> TransferPositionMargin(string positionId, decimal amount)
    {
        var marginFeedback = new SWMarginAndLeverageFeedback();
        marginFeedback.ExchangeName = PrivateExchange.ExchangeName;
        marginFeedback.ExchangeSite = PrivateExchange.ExchangeSite;
        marginFeedback.IsolatedMarginToAddOrReduce = amount;

        if (!_positions.TryGetValue(positionId, out var position))
        {
            marginFeedback.Success = false;
            marginFeedback.ErrorMessage = $"Failed to look up position {positionId} on {PrivateExchange.ExchangeName}.";
            await ProvideMarginAndLeverageFeedback(marginFeedback);
            return marginFeedback;
        }

        // A DTO of the position is attached before the kind check, so rejection feedback still
        // identifies the position.
        marginFeedback.Position = position.GetDTO();
        
        var bybitMarginRequest = new Bybit_Margin_Transfer();
        switch (position.ExchangeInstrumentKind)
        {
            case ExchangeInstrumentKind.InverseDerivative:
                bybitMarginRequest.Category = "inverse";
                break;
            case ExchangeInstrumentKind.LinearDerivative:
                bybitMarginRequest.Category = "linear";
                break;
            default:
                marginFeedback.Success = false;
                marginFeedback.ErrorMessage = "Selected exchange instrument does not support margin transfer on ByBit.";
                await ProvideMarginAndLeverageFeedback(marginFeedback);
                return marginFeedback;
        }

        bybitMarginRequest.Margin = amount;
        bybitMarginRequest.Symbol = position.SymbolExchange;

        // Hedge-mode positions need Bybit's position index to select the long or short leg; net
        // positions leave PositionIdx at its default.
        if (position.PositionSide != PositionSide.Net)
        {
            bybitMarginRequest.PositionIdx = GetPositionIdx(position.PositionSide);
        }

        try
        {
            await _bybitPrivateExchange.AddMargin(bybitMarginRequest);
            // Success depends only on AddMargin returning without an exception; its result is not
            // inspected.
            marginFeedback.Success = true;
        }
        catch (ExchangeException e)
        {
            marginFeedback.Success = false;
            marginFeedback.ExchangeFeedback = e.ExchangeError.ToString();
            marginFeedback.ErrorMessage = e.ExchangeError.ExchangeErrorMessage;
            await ProvideMarginAndLeverageFeedback(marginFeedback);
            return marginFeedback;
        }
        
        // A marker is queued on the margin-adjustment buffer only after a successful call and
        // before feedback is reported, so failed transfers put nothing on that buffer.
        await _bufferMarginAdjustments.Enqueue(EmptyBufferType.Empty);
        await ProvideMarginAndLeverageFeedback(marginFeedback);

        return marginFeedback;
    }

    /// <summary>
    /// Future proofing
    /// </summary>
    /// <param name="symbolSW"></param>
    /// <param name="newPositionMode"></param>
    /// <returns></returns>
    public override async Task<SWPositionModeFeedback> ChangePositionMode(
        string symbolSW,
        PositionMode newPositionMode,
        bool exchangeInstrumentKindWide = true)
    {
        // Switches an instrument, or its whole category, between hedge and one-way mode. Bybit
        // mode "3" means hedge and "0" one-way. In category-wide mode, inverse sends two requests,
        // one for BTC and one for ETH, and linear sends one keyed by the instrument's quote
        // currency. Otherwise the request is keyed by the instrument's own symbol.
        var positionModeFeedback = new SWPositionModeFeedback
        {
            ExchangeName = PrivateExchange.ExchangeName,
            ExchangeSite = PrivateExchange.ExchangeSite
        };

        try
        {
            if (!TryGetAccountInstrumentInternal(symbolSW, out var accountInstrument))
            {
                positionModeFeedback.Success = false;
                positionModeFeedback.ErrorMessage =
                    $"Cannot lookup account instrument for symbol SW: {symbolSW} on {PrivateExchange.ExchangeName}";
                await ProvidePositionModeFeedback(positionModeFeedback);
                return positionModeFeedback;
            }

            // Instruments whose hedge mode cannot change are refused before any request is built.
            if (!accountInstrument.CanAdjustHedgeMode)
            {
                positionModeFeedback.Success = false;
                positionModeFeedback.ErrorMessage = "Hedge mode is not adjustable on this instrument.";
                await ProvidePositionModeFeedback(positionModeFeedback);
                return positionModeFeedback;
            }

            var changePosition = new Bybit_Position_Mode_Change
            {
                Mode = newPositionMode == PositionMode.Hedge ? "3" : "0"
            };

            // Stays true except on the category-wide inverse path, where it holds the BTC result.
            // Final success needs both results, so a true for BTC and false for ETH reports a
            // failure.
            var extraResult = true;

            // exchangeInstrumentKindWide: true => (account-wide) sets position mode across the entire category
            // Bybit only allows changing position mode per individual instrument for linear.
            if (exchangeInstrumentKindWide)
            {
                switch (accountInstrument.ExchangeInstrumentKind)
                {
                    case ExchangeInstrumentKind.InverseDerivative:
                        changePosition.Category = "inverse";
                        // The BTC request is sent here, and the Coin is then switched to ETH so
                        // the shared call below sends the second request.
                        changePosition.Coin = "BTC";
                        extraResult = await _bybitPrivateExchange.SetInstrumentPositionMode(changePosition);
                        changePosition.Coin = "ETH";
                        break;
                    case ExchangeInstrumentKind.LinearDerivative:
                        changePosition.Category = "linear";
                        // The linear category is keyed by the settlement coin, so every linear
                        // contract quoted in the same currency changes mode together.
                        changePosition.Coin = accountInstrument.QuoteCurrency;
                        break;
                    default:
                        positionModeFeedback.Success = false;
                        positionModeFeedback.ErrorMessage =
                            $"Exchange instrument kind {accountInstrument.ExchangeInstrumentKind} on Bybit only supports one way mode.";
                        // Unsupported kinds leave through the general catch, which marks failure,
                        // logs once, and still reaches the single feedback report at the end.
                        throw new Exception();
                }
            }
            else
            {
                switch (accountInstrument.ExchangeInstrumentKind)
                {
                    case ExchangeInstrumentKind.InverseDerivative:
                        changePosition.Category = "inverse";
                        changePosition.Symbol = accountInstrument.SymbolExchange;
                        break;
                    case ExchangeInstrumentKind.LinearDerivative:
                        changePosition.Category = "linear";
                        changePosition.Symbol = accountInstrument.SymbolExchange;
                        break;
                    default:
                        positionModeFeedback.Success = false;
                        positionModeFeedback.ErrorMessage =
                            $"Exchange instrument kind {accountInstrument.ExchangeInstrumentKind} on Bybit only supports one way mode.";
                        throw new Exception();
                }
            }

            // The exchange call runs first and extraResult is checked afterwards, so the second or
            // only request is always sent even if the BTC request returned false.
            if (await _bybitPrivateExchange.SetInstrumentPositionMode(changePosition) && extraResult)
            {
                positionModeFeedback.PositionMode = newPositionMode;
                positionModeFeedback.Success = true;
            }
            else
            {
                positionModeFeedback.ErrorMessage = "failed to set position mode";
            }
        }
        catch (ExchangeException e)
        {
            positionModeFeedback.Success = false;
            positionModeFeedback.ExchangeFeedback = e.ExchangeError.ToString();
            positionModeFeedback.ErrorMessage = e.ExchangeError.ExchangeErrorMessage;
        }
        catch (Exception e)
        {
            positionModeFeedback.Success = false;
            positionModeFeedback.ErrorMessage = e.Message;
            await Logger.LogErrorMessageOnce(e.Message, nameof(ChangePositionMode));
        }

        // Shared reporting point for every path that does not return early inside the try,
        // including both catches.
        await ProvidePositionModeFeedback(positionModeFeedback);
        return positionModeFeedback;
    }

    /// <summary>
    /// Refreshes the spot, funding, unified and contract wallets concurrently and waits for all
    /// four. Any failure is logged rather than thrown, so a transfer that already succeeded is
    /// never turned into an error by the refresh.
    /// </summary>
    protected async Task GetBalancesAndUpdate()
    {
        try
        {
            await Task.WhenAll(new List<Task> 
            {
                GetSpotWalletBalancesAndUpdate(),
                GetFundingWalletBalancesAndUpdate(),
                GetUnifiedWalletBalancesAndUpdate(),
                GetContractWalletBalancesAndUpdate()
            }).WithAggregatedExceptions();
        }
        catch (Exception e)
        {
            await Logger.Error(e, nameof(GetBalancesAndUpdate));
        }
    }

    protected async Task GetSpotWalletBalancesAndUpdate()
    {
        try
        {
            // Skipped for unified accounts and for keys already found to lack spot permission, so
            // an account marked unpermitted stops querying the spot wallet on later refreshes.
            if (!_accountConfig.IsClassicAccount || !_accountConfig.HasSpotTradingPermissions) return;

            var walletBalance = await _bybitPrivateExchange.GetWalletBalance("SPOT");

            await UpdateBalances(ExchangeInstrumentKind.Spot, walletBalance, true);
        }
        catch (ExchangeException hse)
        {
            // Only authentication error codes are treated as a permission problem; the warning is
            // logged once and the flag is cleared so the early return above takes over.
            if (_accountConfig.AuthenticationErrors.Contains(hse.ExchangeError.ExchangeErrorCode))
            {
                await Logger.LogWarningMessageOnce($"The API key you used to connect to {PrivateExchange.ExchangeName} is not permissioned for Spot trading. " +
                                                   $"Account balances will not be visible. {GetMessageToAppendToAuthenticationFailure()}");

                _accountConfig.HasSpotTradingPermissions = false;
            }
            else
            {
                // Other exchange errors propagate to GetBalancesAndUpdate, which logs them
                // alongside failures from the other wallet refreshes.
                throw;
            }   
        }
    }
}
