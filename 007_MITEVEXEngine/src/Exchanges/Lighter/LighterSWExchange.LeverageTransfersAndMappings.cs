/*
 * Part of the Lighter exchange adapter. It changes an account instrument's leverage, describes and
 * performs USDC transfers between the spot and derivatives sides of the same account, and
 * refreshes sub-account balances. It also lists transfer pairs between those sub-accounts and
 * translates Lighter's integer and string codes to and from engine enums. Most operations report
 * through feedback objects as well as returning them. GetSupportedAccountTransfers refreshes the
 * shared _subAccounts dictionary through UpdateSubAccounts before it builds account pairs from
 * that dictionary's keys. Order lookup checks open orders first and then searches inactive orders
 * within a time window taken from _orders.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.GeneralFeedback;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.WebService.Models;
using MarginMode = MITEVEX.Models.EngineModels.MarginMode;
using OrderState = MITEVEX.Models.EngineModels.OrderState;
using OrderType = MITEVEX.Models.EngineModels.OrderType;
using TimeInForce = MITEVEX.Models.EngineModels.TimeInForce;

namespace MITEVEX.Engine.Exchanges.Lighter;

public partial class LighterSWExchange : SWExchangeBase
{
    /// <summary>
    /// Resolves the MITEVEX symbol to an instrument, then to an account instrument, then to a
    /// Lighter market index, then to a margin-mode code. Any failed step sets ErrorMessage, raises
    /// feedback and returns early. The cached leverage values change only after the exchange call
    /// completes without throwing.
    /// </summary>
    public override async Task<SWMarginAndLeverageFeedback> AdjustAccountInstrumentLeverage(string symbolSW, decimal newLeverage)
    {
        SWMarginAndLeverageFeedback leverageFeedback = new();

        leverageFeedback.ExchangeName = PrivateExchange.ExchangeName;
        leverageFeedback.ExchangeSite = PrivateExchange.ExchangeSite;
        leverageFeedback.Leverage = newLeverage;

        // Zero is rejected here because the margin fraction below divides by newLeverage. Negative
        // values are not checked on this path.
        if (newLeverage == 0)
        {
            leverageFeedback.ErrorMessage = $"Invalid new leverage value {newLeverage}";
            await ProvideMarginAndLeverageFeedback(leverageFeedback);
            return leverageFeedback;
        }

        //lookup the unique symbol info
        if (!Bob.TryGetSWInstrumentInternal(symbolSW, out SWInstrument instrument))
        {
            leverageFeedback.ErrorMessage = $"Could not retrieve SWInstrument from symbolSW  {symbolSW} on Exchange {PrivateExchange.ExchangeName}";
            await ProvideMarginAndLeverageFeedback(leverageFeedback);
            return leverageFeedback;
        }

        // The account instrument is always looked up as a perpetual, whatever kind the MITEVEX
        // instrument has.
        UniqueExchangeSymbol uniqueExchangeSymbol = new(instrument.SymbolExchange, ExchangeInstrumentKind.PerpetualSwap);
        if (!GetAccountInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out AccountInstrument accountInstrument))
        {
            leverageFeedback.ErrorMessage = $"Failed to look up account instrument for symbolSW {instrument.SymbolExchange} on {PrivateExchange.ExchangeName}.";
            await ProvideMarginAndLeverageFeedback(leverageFeedback);
            return leverageFeedback;
        }

        // If both cached leverages already equal the request, no exchange call is made.
        // ErrorMessage is set and Success is not set here. Account instruments are pushed through
        // UpdateAccountInstruments, and ProvideMarginAndLeverageFeedback is not called on this
        // path.
        if (accountInstrument.CrossMarginLeverage == newLeverage && accountInstrument.IsolatedMarginLeverage == newLeverage)
        {
            leverageFeedback.ErrorMessage = $"Leverage is already set to {newLeverage} for this instrument.";
            SWInstrumentsNotification accountInstrumentsNotification = new();
            accountInstrumentsNotification.AddedOrUpdated = [accountInstrument.GetDTO()];
            await UpdateAccountInstruments(accountInstrumentsNotification);
            return leverageFeedback;
        }

        if (!_lighterBob.TryGetMarketIndexFromSymbolExchange(accountInstrument.SymbolExchange, out int? marketIndex))
        {
            leverageFeedback.ErrorMessage = $"Could not find market index for {accountInstrument.SymbolExchange} on {Bob.ExchangeName}. Please send logs for this error to be fixed.";
            await ProvideMarginAndLeverageFeedback(leverageFeedback);
            return leverageFeedback;
        }

        int marginMode = GetLighterMarginMode(accountInstrument.MarginMode);
        // -1 is the sentinel GetLighterMarginMode returns for any mode other than Cross or
        // Isolated.
        if (marginMode == -1)
        {
            leverageFeedback.ErrorMessage = $"Could determine correct encoding for MarginMode: {accountInstrument.MarginMode} on {Bob.ExchangeName}. Please send logs for this error to be fixed.";
            await ProvideMarginAndLeverageFeedback(leverageFeedback);
            return leverageFeedback;
        }

        LighterUpdateMarginAndLeverage request = new LighterUpdateMarginAndLeverage();
        request.MarketIndex = marketIndex.Value;
        // Converts leverage to an initial margin fraction: the margin percentage 100/leverage,
        // scaled by 100 and rounded to an integer. Leverage 20 gives 100/20 = 5, then 500.
        // Leverage 3 gives 33.33…×100 = 3333.33, rounded to 3333.
        request.InitialMarginFraction = (int)Math.Round(100m / newLeverage * 100m, 0);
        request.MarginMode = marginMode;
        try
        {
            LighterTxResponse lighterTxResponse = await _lighterPrivateExchange.AdjustAccountInstrumentMarginModeAndLeverage(request);
            leverageFeedback.ExchangeFeedback = lighterTxResponse;
            // Both cross and isolated leverage are overwritten with the same value whatever the
            // margin mode. InvokeAccountInstrumentsUpdatedAndCleanDirtyPOCOs then publishes the
            // changed instrument.
            accountInstrument.CrossMarginLeverage = newLeverage;
            accountInstrument.IsolatedMarginLeverage = newLeverage;
            leverageFeedback.Success = true;
            InvokeAccountInstrumentsUpdatedAndCleanDirtyPOCOs();
        }
        catch (Exception ex)
        {
            // On failure the cached leverages are left untouched and Success is not set. The
            // exception message becomes the feedback text.
            leverageFeedback.ErrorMessage = ex.Message;
        }

        await ProvideMarginAndLeverageFeedback(leverageFeedback);
        return leverageFeedback;
    }

    public override bool SupportsInternalTransfers()
    {
        return true;
    }

    /// <summary>
    /// Returns a fixed description rather than querying the exchange. USDC can move in both
    /// directions between Spot and UnifiedDerivatives, with the same simple-mode warning on each
    /// entry. The catch path returns whatever was added before the failure.
    /// </summary>
    public override async Task<ConcurrentHashSet<SupportedInternalTransfer>> GetSupportedInternalTransfers()
    {
        ConcurrentHashSet<SupportedInternalTransfer> supportedInternalTransfers = new ConcurrentHashSet<SupportedInternalTransfer>();
        try
        {
            //warnings
            List<string> allWalletCoins = ["USDC"];
            string userWarningMessage = "Please note that Lighter only supports internal transfers when account is in \"Simple Mode\".";

            //Spot To Perpetual
            supportedInternalTransfers.Add(new SupportedInternalTransfer()
            {
                FromExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.UnifiedDerivatives,
                TransferableCoins = allWalletCoins,
                UserWarningMessage = userWarningMessage,
                HasApiKeyPermissions = true
            });

            //Perpetual To Spot
            supportedInternalTransfers.Add(new SupportedInternalTransfer()
            {
                FromExchangeInstrumentKind = ExchangeInstrumentKind.UnifiedDerivatives,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                TransferableCoins = allWalletCoins,
                UserWarningMessage = userWarningMessage,
                HasApiKeyPermissions = true
            });

            return supportedInternalTransfers;
        }
        catch (Exception ex)
        {
            //make error resilient
            await Logger.Error(ex, "GetSupportedInternalTransfers");
            return supportedInternalTransfers;
        }
    }

    /// <summary>
    /// Validates the currency, asset index and allowed decimal places before building a Lighter
    /// transfer request. Each failure sets Success false, raises internal-transfer feedback and
    /// returns. The amount is sent as a whole number of step units.
    /// </summary>
    public override async Task<SWTransferFeedback> InternalTransfer(SWInternalTransfer transfer)
    {
        SWTransferFeedback tf = new SWTransferFeedback();
        tf.ExchangeName = PrivateExchange.ExchangeName;
        tf.ExchangeSite = PrivateExchange.ExchangeSite;
        if (!Bob.TryGetSWCurrency(transfer.CurrencySW, out SWCurrencyDTO currency))
        {
            tf.Success = false;
            tf.ErrorMessage = $"Could not retrieve SWCurrency from CurrencySW {transfer.CurrencySW} on Exchange {Key.ExchangeName}";
            await ProvideInternalTransferFeedback(tf, transfer);
            return tf;
        }

        tf.CurrencySW = currency.CurrencySW;
        // The asset index and decimals come from the Lighter-side currency name
        // (CurrencyExchange), not the MITEVEX name.
        if (!_lighterBob.TryGetAssetindexFromAssetName(currency.CurrencyExchange, out short? assetIndex))
        {
            tf.Success = false;
            tf.ErrorMessage = $"Could not retrieve asset index for CurrencySW {transfer.CurrencySW} on Exchange {Key.ExchangeName}";
            await ProvideInternalTransferFeedback(tf, transfer);
            return tf;
        }

        if (!_lighterBob.TryGetDecimalsFromAssetName(currency.CurrencyExchange, out int? decimals))
        {
            tf.Success = false;
            tf.ErrorMessage = $"Could not retrieve supported decimal places for CurrencySW {transfer.CurrencySW} on Exchange {Key.ExchangeName}";
            await ProvideInternalTransferFeedback(tf, transfer);
            return tf;
        }

        int currentDecimals = NumberUtils.GetDecimals(transfer.Amount);
        // Amounts with more decimal places than the asset allows are rejected, not rounded. This
        // keeps the division by the step size below an exact whole number.
        if (currentDecimals > decimals.Value)
        {
            tf.Success = false;
            tf.ErrorMessage = $"Requested transfer decimal places greater than supported decimal places for CurrencySW {transfer.CurrencySW} on Exchange {Key.ExchangeName}";
            await ProvideInternalTransferFeedback(tf, transfer);
            return tf;
        }

        decimal stepSize = _lighterBob.DecimalsToStepSize(decimals.Value);
        // Guards the division by stepSize used to build the request amount.
        if (stepSize == 0)
        {
            tf.Success = false;
            tf.ErrorMessage = $"Asset step size is zero for CurrencySW {transfer.CurrencySW} on Exchange {Key.ExchangeName}";
            await ProvideInternalTransferFeedback(tf, transfer);
            return tf;
        }

        LighterTransfer request = new();
        // The destination is this adapter's own account index, so the transfer only moves funds
        // between asset types inside one account.
        request.ToAccountIndex = _lighterPrivateExchange.AccountIndex;
        request.AssetIndex = assetIndex.Value;
        // GetLighterAssetType throws for kinds other than Spot and UnifiedDerivatives. That
        // happens before the try block, so such an exception reaches the caller and no feedback is
        // raised.
        request.FromAssetType = GetLighterAssetType(transfer.FromExchangeInstrumentKind);
        request.ToAssetType = GetLighterAssetType(transfer.ToExchangeInstrumentKind);
        // The sign is dropped; direction comes only from the From and To asset types. With a step
        // size of 0.000001, an amount of 12.5 becomes 12500000 units. The long cast truncates, but
        // the decimals check above leaves nothing to truncate.
        request.Amount = (long)(Math.Abs(transfer.Amount) / stepSize);
        try
        {
            await _lighterPrivateExchange.Transfer(request);
            tf.Success = true;
        }
        catch (Exception ex)
        {
            tf.Success = false;
            // The error text prefers the exchange's own error message for an ExchangeException,
            // then the inner exception's message, then the outer one.
            tf.ErrorMessage = ex.InnerException?.Message ?? ex.Message;
            if (ex is ExchangeException exchangeException)
            {
                tf.ErrorMessage = exchangeException.ExchangeError.ExchangeErrorMessage;
            }

            await ProvideInternalTransferFeedback(tf, transfer);
            return tf;
        }

        await GetSupportedInternalTransfers();

        await ProvideInternalTransferFeedback(tf, transfer);
        return tf;
    }

    public override Task<bool> SupportsAccountTransfers()
    {
        //An api trading key has no permissions to transfer between main and subaccounts.
        return Task.FromResult(false);
    }

    /// <summary>
    /// Refreshes the sub-account list and balances from the exchange first, so the pairs and
    /// transferable coins reflect current data.
    /// </summary>
    public override async Task<ConcurrentHashSet<SupportedAccountTransfer>> GetSupportedAccountTransfers()
    {
        //Lighter has the concept of main and multiple sub accounts. We are managing them as a wallets, so we will refer to them as wallets from here.
        LighterAccountsInfo? lighterAccountsInfo = await _lighterPrivateExchange.GetLighterAccountsByL1Address();
        UpdateSubAccounts(lighterAccountsInfo);

        //create a list of all combinations of two different wallets: (wallet1,wallet2),(wallet2,wallet1)
        HashSet<(string, string)> accountCombinations = GetSubAccountCombinations();
        ConcurrentHashSet<SupportedAccountTransfer> supportedAccountTransfers = new ConcurrentHashSet<SupportedAccountTransfer>();
        foreach ((string FromAccount, string ToAccount) accountCombination in accountCombinations)
        {
            AddWalletCombinationToSupportedAccountTransfers(supportedAccountTransfers, accountCombination);
        }

        return supportedAccountTransfers;
    }

    /// <summary>
    /// A Lighter account with AccountType 0 is keyed as "Main Account"; every other account is
    /// keyed by its account index as text. Existing entries are reused, so the main/unified flags
    /// and IDs are set only when an entry is first created. Balances are refreshed on every call.
    /// </summary>
    private void UpdateSubAccounts(LighterAccountsInfo lighterAccountsInfo)
    {
        foreach (LighterAccount? lighterAccountInfo in lighterAccountsInfo.Accounts)
        {
            //check if the account has already been added
            string accountName = lighterAccountInfo.AccountType == 0 ? "Main Account" : lighterAccountInfo.AccountIndex.ToString();
            if (!_subAccounts.TryGetValue(accountName, out SWSubAccount? swSubAccount))
            {
                //this is a new sub account
                swSubAccount = new SWSubAccount();
                swSubAccount.IsMainAccount = lighterAccountInfo.AccountType == 0;
                swSubAccount.AccountName = swSubAccount.IsMainAccount ? "Main Account" : lighterAccountInfo.AccountIndex.ToString();
                swSubAccount.AccountId = lighterAccountInfo.AccountIndex.ToString();
                LighterAccountTradingMode accountTradingMode = GetAccountTradingMode(lighterAccountInfo.AccountTradingMode);
                // GetAccountTradingMode returns None for an unknown code, which leaves IsUnified
                // false.
                swSubAccount.IsUnified = accountTradingMode == LighterAccountTradingMode.Unified;
                _subAccounts.TryAdd(swSubAccount.AccountName, swSubAccount);
            }

            SetBalancesForSubAccount(swSubAccount, lighterAccountInfo.Assets);
        }
    }
    /// <summary>
    /// Assets with a null Balance are skipped, leaving any earlier balances for that symbol
    /// unchanged. Each symbol has up to three balance entries (perpetual, spot, unified), keyed by
    /// kind and symbol with an empty house. The asset's MarginMode decides which entries carry
    /// values; the others are zeroed if they exist.
    /// </summary>
    private void SetBalancesForSubAccount(SWSubAccount swSubAccount, List<LighterAccountAsset> assets)
    {
        foreach (LighterAccountAsset asset in assets)
        {
            if (asset.Balance != null)
            {
                string perpKey = GetBalanceKey(exchangeInstrumentKind: ExchangeInstrumentKind.PerpetualSwap, baseCurrency: asset.Symbol, house: "");
                string spotKey = GetBalanceKey(exchangeInstrumentKind: ExchangeInstrumentKind.Spot, baseCurrency: asset.Symbol, house: "");
                string unifiedKey = GetBalanceKey(exchangeInstrumentKind: ExchangeInstrumentKind.UnifiedDerivatives, baseCurrency: asset.Symbol, house: "");
                swSubAccount.Balances.TryGetValue(perpKey, out SWBalance? perpBalance);
                swSubAccount.Balances.TryGetValue(spotKey, out SWBalance? spotBalance);
                swSubAccount.Balances.TryGetValue(unifiedKey, out SWBalance? unifiedBalance);
                // Margin-enabled asset: everything is reported on the perpetual balance. With
                // Balance 100, MarginBalance 20 and LockedBalance 5, NAV and Available are
                // 100+20−5 = 115, wallet balance is 100 and initial margin is 20. Missing margin
                // or locked values count as zero.
                if (asset.MarginMode == "enabled")
                {
                    //this asset trades in a trading account
                    if (perpBalance == null)
                    {
                        perpBalance = GetNewSWBalance(perpKey);
                        perpBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.PerpetualSwap;
                        SetBaseCurrencyOnSWBalance(perpBalance, asset.Symbol);
                        swSubAccount.Balances.TryAdd(perpKey, perpBalance);
                    }

                    perpBalance.Tag = asset;
                    perpBalance.BaseCurrency_NAV = asset.Balance.Value + (asset.MarginBalance ?? 0) - (asset.LockedBalance ?? 0);
                    perpBalance.BaseCurrency_WalletBalance = asset.Balance.Value;
                    perpBalance.BaseCurrency_Available = asset.Balance.Value + (asset.MarginBalance ?? 0) - (asset.LockedBalance ?? 0);
                    perpBalance.BaseCurrency_InitialMargin = asset.MarginBalance ?? 0;
                    // The same symbol must not keep stale values on the other kinds after
                    // switching to margin mode, so existing spot and unified entries are cleared.
                    spotBalance?.SetToZero();
                    unifiedBalance?.SetToZero();
                }
                else
                {
                    //this asset is in the spot account, not a trading account.
                    if (spotBalance == null)
                    {
                        spotBalance = GetNewSWBalance(spotKey);
                        spotBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
                        SetBaseCurrencyOnSWBalance(spotBalance, asset.Symbol);
                        swSubAccount.Balances.TryAdd(spotKey, spotBalance);
                    }

                    spotBalance.Tag = asset;
                    spotBalance.BaseCurrency_NAV = asset.Balance.Value;
                    spotBalance.BaseCurrency_WalletBalance = asset.Balance.Value;
                    spotBalance.BaseCurrency_Available = asset.Balance.Value;
                    if (unifiedBalance == null)
                    {
                        unifiedBalance = GetNewSWBalance(unifiedKey);
                        unifiedBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.UnifiedDerivatives;
                        SetBaseCurrencyOnSWBalance(unifiedBalance, asset.Symbol);
                        swSubAccount.Balances.TryAdd(unifiedKey, unifiedBalance);
                    }

                    unifiedBalance.Tag = asset;
                    unifiedBalance.BaseCurrency_NAV = (asset.MarginBalance ?? 0) - (asset.LockedBalance ?? 0);
                    unifiedBalance.BaseCurrency_Available = (asset.MarginBalance ?? 0) - (asset.LockedBalance ?? 0);
                    unifiedBalance.BaseCurrency_InitialMargin = asset.MarginBalance ?? 0;
                    // Only the perpetual entry is cleared here, because spot and unified were both
                    // just written.
                    perpBalance?.SetToZero();
                }
            }
        }
    }

    /// <summary>
    /// Builds every ordered pair of different accounts by comparing key positions. Three accounts
    /// give 3×2 = 6 pairs, with (a,b) and (b,a) both present. One account gives an empty set.
    /// </summary>
    private HashSet<(string, string)> GetSubAccountCombinations()
    {
        return _subAccounts.Keys.SelectMany((x, i) => _subAccounts.Keys
            .Where((y, j) => i != j)
            .Select(y => (x, y)))
            .ToHashSet();
    }

    /// <summary>
    /// A pair whose source account is not in _subAccounts adds nothing. Otherwise it adds nine
    /// entries, one for each combination of the three kinds, including same-kind pairs.
    /// </summary>
    private void AddWalletCombinationToSupportedAccountTransfers(ConcurrentHashSet<SupportedAccountTransfer> supportedAccountTransfers, (string FromWallet, string ToWallet) accountCombination)
    {
        if (!_subAccounts.TryGetValue(accountCombination.FromWallet, out SWSubAccount? fromSubAccount))
        {
            return;
        }

        List<ExchangeInstrumentKind> supportedKinds = [ExchangeInstrumentKind.PerpetualSwap, ExchangeInstrumentKind.Spot, ExchangeInstrumentKind.UnifiedDerivatives];
        foreach (ExchangeInstrumentKind fromKind in supportedKinds)
        {
            foreach (ExchangeInstrumentKind toKind in supportedKinds)
            {
                supportedAccountTransfers.Add(new SupportedAccountTransfer()
                {
                    FromAccountName = accountCombination.FromWallet,
                    ToAccountName = accountCombination.ToWallet,
                    FromExchangeInstrumentKind = fromKind,
                    ToExchangeInstrumentKind = toKind,
                    TransferableCoins = fromSubAccount.Balances.Values.Where(b => b.BaseCurrency_Available > 0 && b.ExchangeInstrumentKind == ExchangeInstrumentKind.PerpetualSwap).Select(b => b.BaseCurrency).ToList(),
                    HasApiKeyPermissions = true,
                    UserWarningMessage = string.Empty
                });
            }
        }
    }

    public override Task<decimal?> GetAvailableSubAccountBalanceForTransfer(string subAccountName, ExchangeInstrumentKind? kind, string currency)
    {
        return base.GetAvailableSubAccountBalanceForTransfer(subAccountName, kind, currency);
    }

    /// <summary>
    /// Decodes Lighter's margin-mode integer: 0 is Cross, 1 is Isolated. Any other value logs a
    /// warning and yields MarginMode.None.
    /// </summary>
    private MarginMode GetMarginMode(int marginMode)
    {
        return marginMode switch
        {
            0 => MarginMode.Cross,
            1 => MarginMode.Isolated,
            _ => LogAndReturnMarginMode()
        };

        MarginMode LogAndReturnMarginMode()
        {
            Logger.LogWarningMessageOnce($"Could not determine MarginMode on {PrivateExchange.ExchangeName} from the marginMode {marginMode}", null);
            return MarginMode.None;
        }
    }

    /// <summary>
    /// Inverse of GetMarginMode for outgoing requests. Modes other than Cross and Isolated log a
    /// warning and return -1, which AdjustAccountInstrumentLeverage checks before sending anything.
    /// </summary>
    private int GetLighterMarginMode(MarginMode marginMode)
    {
        return marginMode switch
        {
            MarginMode.Cross => 0,
            MarginMode.Isolated => 1,
            _ => LogAndReturnInvalidMarginMode()
        };

        int LogAndReturnInvalidMarginMode()
        {
            Logger.LogWarningMessageOnce($"Could not determine MarginMode on {PrivateExchange.ExchangeName} from the marginMode {marginMode}", null);
            return -1;
        }
    }

    /// <summary>
    /// Maps Lighter order type strings to engine order types. A parent TWAP and a liquidation
    /// become Unknown. A TWAP slice is classified by its time in force: IOC becomes Market and GTC
    /// becomes Limit. Because GetTimeInForce maps "post-only" to GTC, a post-only slice becomes
    /// Limit. Unlisted types log a warning and become Unknown.
    /// </summary>
    private OrderType GetOrderType(LighterUserOrder lighterUserOrder)
    {
        return lighterUserOrder.Type switch
        {
            "limit" => OrderType.Limit,
            "market" => OrderType.Market,
            "stop-loss" => OrderType.StopLossMarket,
            "stop-loss-limit" => OrderType.StopLimit,
            "take-profit" => OrderType.TakeProfitMarket,
            "take-profit-limit" => OrderType.TakeProfitLimit,
            "twap" => OrderType.Unknown,
            "twap-sub" => GetTimeInForce(lighterUserOrder.TimeInForce) switch
            {
                TimeInForce.IOC => OrderType.Market,
                TimeInForce.GTC => OrderType.Limit,
                _ => OrderType.Unknown
            },
            "liquidation" => OrderType.Unknown,
            _ => LogAndReturnOrderType()
        };

        OrderType LogAndReturnOrderType()
        {
            Logger.LogWarningMessageOnce($"Unexpected order Type {lighterUserOrder.Type} on Exchange {PrivateExchange.ExchangeName}. Please log a request for a developer to fix this.", null);
            return OrderType.Unknown;
        }
    }

    /// <summary>
    /// Cancellations caused by an order constraint (post-only, reduce-only, position or margin
    /// limits, slippage, liquidity, self-trade) map to Rejected. Expiry, OCO, child, liquidation
    /// and invalid-balance cancellations map to Cancelled. Unlisted statuses log a warning and
    /// become Unknown.
    /// </summary>
    private OrderState GetOrderState(string status)
    {
        return status switch
        {
            "in-progress" => OrderState.Open, //this is a TWAP order
            "pending" => OrderState.Received,
            "open" => OrderState.Open,
            "filled" => OrderState.Filled,
            "canceled" => OrderState.Cancelled,
            "canceled-post-only" => OrderState.Rejected,
            "canceled-reduce-only" => OrderState.Rejected,
            "canceled-position-not-allowed" => OrderState.Rejected,
            "canceled-margin-not-allowed" => OrderState.Rejected,
            "canceled-too-much-slippage" => OrderState.Rejected,
            "canceled-not-enough-liquidity" => OrderState.Rejected,
            "canceled-self-trade" => OrderState.Rejected,
            "canceled-expired" => OrderState.Cancelled,
            "canceled-oco" => OrderState.Cancelled,
            "canceled-child" => OrderState.Cancelled,
            "canceled-liquidation" => OrderState.Cancelled,
            "canceled-invalid-balance" => OrderState.Cancelled,
            _ => LogAndReturnOrderState()
        };

        OrderState LogAndReturnOrderState()
        {
            Logger.LogWarningMessageOnce($"Unexpected order Status {status} on Exchange {PrivateExchange.ExchangeName}. Please log a request for a developer to fix this.", null);
            return OrderState.Unknown;
        }
    }

    /// <summary>
    /// "post-only" is treated as GTC. The literal string "Unknown" maps without a warning; any
    /// other unlisted value logs one and also becomes Unknown.
    /// </summary>
    private TimeInForce GetTimeInForce(string timeInForce)
    {
        return timeInForce switch
        {
            "good-till-time" => TimeInForce.GTD,
            "immediate-or-cancel" => TimeInForce.IOC,
            "post-only" => TimeInForce.GTC,
            "Unknown" => TimeInForce.Unknown,
            _ => LogAndReturnTimeInForce()
        };

        TimeInForce LogAndReturnTimeInForce()
        {
            Logger.LogWarningMessageOnce($"Unexpected Time in Force {timeInForce} on Exchange {PrivateExchange.ExchangeName}. Please log a request for a developer to fix this.", null);
            return TimeInForce.Unknown;
        }
    }

    /// <summary>
    /// Lighter's account trading mode: 0 is Simple, 1 is Unified. Other values log a warning and
    /// yield None.
    /// </summary>
    private LighterAccountTradingMode GetAccountTradingMode(int accountTradingMode)
    {
        return accountTradingMode switch
        {
            0 => LighterAccountTradingMode.Simple,
            1 => LighterAccountTradingMode.Unified,
            _ => LogAndReturnAccountTradingMode()
        };

        LighterAccountTradingMode LogAndReturnAccountTradingMode()
        {
            Logger.LogWarningMessageOnce($"Could not determine LighterAccountTradingMode on {PrivateExchange.ExchangeName} from the accountTradingMode {accountTradingMode}.", null);
            return LighterAccountTradingMode.None;
        }
    }

    /// <summary>
    /// Lighter asset type codes used in transfer requests: Spot is 1 and UnifiedDerivatives is 0.
    /// Any other kind, including PerpetualSwap, throws.
    /// </summary>
    private byte GetLighterAssetType(ExchangeInstrumentKind exchangeInstrumentKind)
    {
        return exchangeInstrumentKind switch
        {
            ExchangeInstrumentKind.Spot => 1,
            ExchangeInstrumentKind.UnifiedDerivatives => 0,
            _ => throw new Exception($"Could not determine Lighter assset type. Unexpected ExchangeInstrumentKind {exchangeInstrumentKind}.")
        };
    }

    /// <summary>
    /// Checks the open-order list first, matching on OrderId and skipping null entries. Otherwise
    /// it falls back to the inactive-order search, which throws when nothing is found. On these
    /// paths a successful return is therefore never null.
    /// </summary>
    internal async Task<LighterUserOrder?> TryFindOrder(string orderId)
    {
        IList<LighterUserOrder?> openOrders = await _lighterPrivateExchange.GetOpenOrders();
        LighterUserOrder? order = openOrders.FirstOrDefault(x => x?.OrderId == orderId);
        if (order != null)
        {
            return order;
        }

        return await TryFindInactiveOrder(orderId);
    }

    /// <summary>
    /// Picks the start of the search window. For a tracked order with a last update time, the
    /// window starts five minutes before that time; an update at T searches from T−5 minutes.
    /// Otherwise it starts ten minutes before now.
    /// </summary>
    internal async Task<LighterUserOrder> TryFindInactiveOrder(string orderId)
    {
        DateTime lastUpdateTimeUTC;
        if (_orders.TryGetValue(orderId, out SWOrder? order) && order.LastUpdateTimeUTC != default)
        {
            lastUpdateTimeUTC = order.LastUpdateTimeUTC.AddMinutes(-5); //give it a 5 minute window
        }
        else
        {
            //order was not found in internal MITEVEX orders. Try a bigger time frame then.
            lastUpdateTimeUTC = SWDateTime.UTCNow.AddMinutes(-10);
        }

        LighterUserOrder? foundOrder = await _lighterPrivateExchange.TryFindInactiveOrder(lastUpdateTimeUTC, orderId);

        if (foundOrder != null)
        {
            return foundOrder;
        }

        throw new Exception($"Failed to lookup order with order Id {orderId} on Exchange {Key.ExchangeName}.");
    }

    /// <summary>
    /// The cashier's rate is in tenths of a basis point, and Lighter takes hundredths. For example,
    /// 25 (2.5 bps) becomes 250.
    /// </summary>
    internal int GetIntegratorFeeInHundredthsOfBps()
    {
        return _exchangeServicePackage.Cashier.BpsToChargeInTenthsOfBps * 10; //10 hundredths of bps per tenth of bps.
    }


    /// <summary>
    /// Starts 50 concurrent market-list requests and waits for all of them to finish.
    /// </summary>
    public async Task BurstExplorerTopic()
    {
        LighterMarketDataProvider lighterMarketDataProvider = (LighterMarketDataProvider)_lighterPrivateExchange.MarketDataProviderBase;

        List<Task> tasks = [];
        for (int i = 0; i < 50; i++)
        {
            tasks.Add(lighterMarketDataProvider.GetLighterMarkets());
        }

        await Task.WhenAll(tasks).WithAggregatedExceptions();
    }

    /// <summary>
    /// Starts 50 concurrent account-info requests and waits for all of them to finish.
    /// </summary>
    public async Task BurstMainNetStandardTopic()
    {
        List<Task> tasks = [];
        for (int i = 0; i < 50; i++)
        {
            tasks.Add(_lighterPrivateExchange.GetLighterAccountsInfo());
        }

        await Task.WhenAll(tasks).WithAggregatedExceptions();
    }

    public async Task RevokeIntegrator()
    {
        await _lighterPrivateExchange.RevokeIntegrator();
    }

    /// <summary>
    /// Groups, for one order in a batch, the Lighter order info, the engine feedback and the
    /// instrument it belongs to. All three start as null.
    /// </summary>
    private struct BatchOrderSendOrderInfo
    {
        /// <summary>
        /// The language requires a struct with property initializers to declare a constructor, so
        /// this empty one lets the null initializers compile. A default-constructed value skips
        /// them but holds the same nulls.
        /// </summary>
        public BatchOrderSendOrderInfo()
        {
        }

        public LighterPlaceOrderInfo? LighterPlaceOrderInfo { get; set; } = null;
        public SWPlaceOrderFeedback? SWPlaceOrderFeedback { get; set; } = null;
        public SWInstrument? SWInstrument { get; set; } = null;
    }
}
