/*
 * Keeps Bitget sub-account balances up to date, builds the list of transfers allowed between the
 * main account and each sub-account, runs transfers, and refreshes futures leverage and margin
 * settings on a timer. GetSubAccountsAndUpdateBalancesForMain clears the cached sub-account
 * balances and fetches the sub-account list plus spot and futures sub-balances into _subAccounts.
 * For each sub-account it calls CreateSupportedAccountTransfers twice, once for main-to-sub and
 * once for sub-to-main. AccountTransfer resolves the currency and both user ids, calls the
 * exchange, and on success refreshes the supported transfers and announces the balance change. The
 * timer callback runs PerformLeverageAndMarginUpdate and re-arms itself as a one-shot timer,
 * waiting longer after a failure.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.GeneralFeedback;
using MITEVEX.WebService.Models;
using System.Collections.Concurrent;

namespace MITEVEX.Engine.Exchanges.Bitget;

public partial class BitgetSWExchange : SWExchangeBase
{
    /// <summary>
    /// Returns every route found across all sub-accounts, built in both directions. Sub-account
    /// balances are refilled from scratch on each call. The cached _subAccounts entries themselves
    /// are never removed here.
    /// </summary>
    private async Task<ConcurrentHashSet<SupportedAccountTransfer>?> GetSubAccountsAndUpdateBalancesForMain()
    {
        // Balances are emptied before refilling, so an asset that no longer appears in the
        // exchange response does not linger. The sub-account objects are kept, including any that
        // are no longer listed.
        foreach (var balance in _subAccounts)
        {
            balance.Value.Balances.Clear();
        }

        // The three requests run one after another. Balance matching below links them only through
        // the sub-account uid.
        var response = await _bitgetPrivateExchange.GetSubaccounts();

        var spotResponse = await _bitgetPrivateExchange.GetSpotSubBalances();

        var futuresResponse = await _bitgetPrivateExchange.GetFuturesSubBalances();

        // The main-account lists hold only currencies with a positive available amount. For
        // example, a Funding USDT balance with 10 available is included, and one with 0 is left
        // out. These lists are computed once, outside the loop, because main-account balances are
        // not touched while sub-accounts are processed.
        List<string> mainAccountTransferableFromFunding = _balances.Values.Where(b => b.ExchangeInstrumentKind == WebService.Models.ExchangeInstrumentKind.Funding && b.BaseCurrency_Available > 0).Select(b => b.BaseCurrency).ToList();


        List<string> mainAccountTransferableFromSpot = _balances.Values.Where(b => b.ExchangeInstrumentKind == WebService.Models.ExchangeInstrumentKind.Spot && b.BaseCurrency_Available > 0).Select(b => b.BaseCurrency).ToList();

        List<string> mainAccountTransferableFromUSDTFutures = _balances.Values.Where(b => b.ExchangeInstrumentKind == WebService.Models.ExchangeInstrumentKind.USDTMarginedFuture && b.BaseCurrency_Available > 0).Select(b => b.BaseCurrency).ToList();


        List<string> mainAccountTransferableFromUSDCFutures = _balances.Values.Where(b => b.ExchangeInstrumentKind == WebService.Models.ExchangeInstrumentKind.USDCFuture && b.BaseCurrency_Available > 0).Select(b => b.BaseCurrency).ToList();


        List<string> mainAccountTransferableFromCoinFutures = _balances.Values.Where(b => b.ExchangeInstrumentKind == WebService.Models.ExchangeInstrumentKind.CoinMarginedFuture && b.BaseCurrency_Available > 0).Select(b => b.BaseCurrency).ToList();


        ConcurrentHashSet<SupportedAccountTransfer> supportedAccountTransfers = new ConcurrentHashSet<SupportedAccountTransfer>();

        // Each listed sub-account contributes two sets of routes, main-to-sub and sub-to-main.
        // Both are added to the shared result set.
        foreach (var account in response.SubAccountList)
        {

            //Get subAccount, or create it if it doesn't exist
            if (!_subAccounts.TryGetValue(account.SubAccountName, out var subAccount))
            {
                // A new sub-account is registered under its name, with the exchange uid as
                // AccountId. AccountTransfer later uses that uid to address the transfer.
                // IsMainAccount is set after TryAdd, but the dictionary holds this same object, so
                // the value is still visible.
                subAccount = new SWSubAccount();
                subAccount.AccountName = account.SubAccountName;
                subAccount.AccountId = account.SubAccountUid;
                _subAccounts.TryAdd(account.SubAccountName, subAccount);
                subAccount.IsMainAccount = false;
            }


            // Update spot balances
            if (spotResponse != null && spotResponse.Count() != 0)
            {
                // Spot balances are matched by uid, and only the first matching entry is used.
                var spotBalanceForSubAccount =
                    spotResponse.FirstOrDefault(x => x.UserId == account.SubAccountUid);

                if (spotBalanceForSubAccount != null)
                {
                    foreach (var balance in spotBalanceForSubAccount.AssetsList)
                    {
                        // The balance is written into the dictionary entry for this name. When
                        // this loop created the sub-account, that entry is the same object as
                        // subAccount.
                        await AddAndUpdateSpotBalance(balance, _subAccounts[account.SubAccountName].Balances);
                    }
                }
            }



            // Update futures balances
            var futuresBalancesForAccount = futuresResponse
                .Where(x => x.UserId == account.SubAccountUid).ToList();

            foreach (var futurAccount in futuresBalancesForAccount)
            {
                foreach (var balance in futurAccount.AssetsList)
                {
                    await AddAndUpdateFuturesBalance(balance, _subAccounts[account.SubAccountName].Balances);
                }
            }

            //Get supported transfers
            var mainToSubAccountTransfers = CreateSupportedAccountTransfers(
                "Main Account",
                subAccount.AccountName,
                mainAccountTransferableFromFunding,
                mainAccountTransferableFromSpot,
                mainAccountTransferableFromUSDTFutures,
                mainAccountTransferableFromUSDCFutures,
                mainAccountTransferableFromCoinFutures);

            foreach (var transfer in mainToSubAccountTransfers)
            {
                // Entries go into a hash set, so whether duplicate routes collapse depends on how
                // SupportedAccountTransfer compares for equality.
                supportedAccountTransfers.Add(transfer);
            }

            // These lists are built after this sub-account's balances were refreshed above, so
            // they reflect the current response. Only positive available amounts count, the same
            // rule used for the main account.
            List<string> subAccountTransferableFromFunding = _subAccounts[account.SubAccountName].Balances.Values.Where(b => b.ExchangeInstrumentKind == WebService.Models.ExchangeInstrumentKind.Funding && b.BaseCurrency_Available > 0).Select(b => b.BaseCurrency).ToList();

            List<string> subAccountTransferableFromSpot = _subAccounts[account.SubAccountName].Balances.Values.Where(b => b.ExchangeInstrumentKind == WebService.Models.ExchangeInstrumentKind.Spot && b.BaseCurrency_Available > 0).Select(b => b.BaseCurrency).ToList();

            List<string> subAccountTransferableFromUSDTFutures = _subAccounts[account.SubAccountName].Balances.Values.Where(b => b.ExchangeInstrumentKind == WebService.Models.ExchangeInstrumentKind.USDTMarginedFuture && b.BaseCurrency_Available > 0).Select(b => b.BaseCurrency).ToList();

            List<string> subAccountTransferableFromUSDCFutures = _subAccounts[account.SubAccountName].Balances.Values.Where(b => b.ExchangeInstrumentKind == WebService.Models.ExchangeInstrumentKind.USDCFuture && b.BaseCurrency_Available > 0).Select(b => b.BaseCurrency).ToList();

            List<string> subAccountTransferableFromCoinFutures = _subAccounts[account.SubAccountName].Balances.Values.Where(b => b.ExchangeInstrumentKind == WebService.Models.ExchangeInstrumentKind.CoinMarginedFuture && b.BaseCurrency_Available > 0).Select(b => b.BaseCurrency).ToList();

            // This is the reverse direction, with the sub-account as source and its own balances
            // as the transferable coins.
            var subToMainAccountTransfers = CreateSupportedAccountTransfers(
                subAccount.AccountName,
                "Main Account",
                subAccountTransferableFromFunding,
                subAccountTransferableFromSpot,
                subAccountTransferableFromUSDTFutures,
                subAccountTransferableFromUSDCFutures,
                subAccountTransferableFromCoinFutures);

            foreach (var transfer in subToMainAccountTransfers)
            {
                supportedAccountTransfers.Add(transfer);
            }
        }
        // An empty sub-account list gives an empty set.
        return supportedAccountTransfers;
    }

    /// <summary>
    /// Builds a fixed list of 17 routes for one source/target account pair, each marked
    /// HasApiKeyPermissions = true. Routes whose source is a balance kind take the caller's list of
    /// coins with positive availability, sometimes filtered. Routes out of USDT or USDC futures
    /// into spot and funding, and from spot into USDT futures, list "USDT" or "USDC" regardless of
    /// balance. There is no Funding-to-Funding route and no Spot-to-USDC-futures route.
    /// </summary>
    private List<SupportedAccountTransfer> CreateSupportedAccountTransfers(
        string fromAccountName,
        string toAccountName,
        List<string> funding,
        List<string> spot,
        List<string> usdtFutures,
        List<string> usdcFutures,
        List<string> coinFutures)
    {
        // Coins that may move into coin-margined futures are the base coins of derivative
        // instruments that accept their own base coin as margin. For example, an instrument with
        // BaseCoin BTC whose SupportMarginCoins contains BTC admits BTC. This list is rebuilt on
        // every call, and it can repeat a coin, which does not affect Contains.
        List<string> CoinMarginedAllowedList =
            _bitgetMarketDataProvider.DerivativeInstruments.Values.Where(x => x.SupportMarginCoins.Contains(x.BaseCoin))
                .Select(x => x.BaseCoin).ToList();

        // Same-kind routes come first, then moves between futures and spot, then moves into
        // funding, then moves out of funding. Coin-margined routes out of spot and funding are
        // filtered by CoinMarginedAllowedList. Moves into funding from spot and coin futures are
        // filtered by _transferableToFunding.
        return new List<SupportedAccountTransfer>
        {
            new SupportedAccountTransfer
            {
                // Account names are copied as given. The pair only identifies the route, and
                // AccountTransfer later resolves the names to user ids.
                FromAccountName = fromAccountName,
                ToAccountName = toAccountName,
                FromExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.Spot,
                ToExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.Spot,
                TransferableCoins = spot,
                HasApiKeyPermissions = true
            },

            new SupportedAccountTransfer
            {
                FromAccountName = fromAccountName,
                ToAccountName = toAccountName,
                FromExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.USDTMarginedFuture,
                ToExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.USDTMarginedFuture,
                TransferableCoins = usdtFutures,
                HasApiKeyPermissions = true
            },
            new SupportedAccountTransfer
            {
                FromAccountName = fromAccountName,
                ToAccountName = toAccountName,
                FromExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.USDCFuture,
                ToExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.USDCFuture,
                TransferableCoins = usdcFutures,
                HasApiKeyPermissions = true
            },
            new SupportedAccountTransfer
            {
                FromAccountName = fromAccountName,
                ToAccountName = toAccountName,
                FromExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.CoinMarginedFuture,
                ToExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.CoinMarginedFuture,
                TransferableCoins = coinFutures,
                HasApiKeyPermissions = true
            },
            new SupportedAccountTransfer
            {
                FromAccountName = fromAccountName,
                ToAccountName = toAccountName,
                FromExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.CoinMarginedFuture,
                ToExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.Spot,
                TransferableCoins = coinFutures,
                HasApiKeyPermissions = true
            },
            new SupportedAccountTransfer
            {
                FromAccountName = fromAccountName,
                ToAccountName = toAccountName,
                FromExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.Spot,
                ToExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.CoinMarginedFuture,
                TransferableCoins = spot.Where(x => CoinMarginedAllowedList.Contains(x)).ToList(),
                HasApiKeyPermissions = true
            },
            new SupportedAccountTransfer
            {
                FromAccountName = fromAccountName,
                ToAccountName = toAccountName,
                FromExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.USDTMarginedFuture,
                ToExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.Spot,
                TransferableCoins = new List<string>() { "USDT" },
                HasApiKeyPermissions = true
            },
            new SupportedAccountTransfer
            {
                FromAccountName = fromAccountName,
                ToAccountName = toAccountName,
                FromExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.Spot,
                ToExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.USDTMarginedFuture,
                TransferableCoins = new List<string>() { "USDT" },
                HasApiKeyPermissions = true
            },
            new SupportedAccountTransfer
            {
                FromAccountName = fromAccountName,
                ToAccountName = toAccountName,
                FromExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.USDCFuture,
                ToExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.Spot,
                TransferableCoins = new List<string>() { "USDC" },
                HasApiKeyPermissions = true
            },
            new SupportedAccountTransfer
            {
                FromAccountName = fromAccountName,
                ToAccountName = toAccountName,
                FromExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.Spot,
                ToExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.Funding,
                TransferableCoins = spot.Where(x => _transferableToFunding.Contains(x)).ToList(),
                HasApiKeyPermissions = true
            },

            new SupportedAccountTransfer
            {
                FromAccountName = fromAccountName,
                ToAccountName = toAccountName,
                FromExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.USDTMarginedFuture,
                ToExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.Funding,
                TransferableCoins = new List<string>() { "USDT" },
                HasApiKeyPermissions = true
            },
            new SupportedAccountTransfer
            {
                FromAccountName = fromAccountName,
                ToAccountName = toAccountName,
                FromExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.USDCFuture,
                ToExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.Funding,
                TransferableCoins = new List<string>() { "USDC" },
                HasApiKeyPermissions = true
            },
            new SupportedAccountTransfer
            {
                FromAccountName = fromAccountName,
                ToAccountName = toAccountName,
                FromExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.CoinMarginedFuture,
                ToExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.Funding,
                TransferableCoins = coinFutures.Where(x => _transferableToFunding.Contains(x)).ToList(),
                HasApiKeyPermissions = true
            },


            new SupportedAccountTransfer
            {
                FromAccountName = fromAccountName,
                ToAccountName = toAccountName,
                FromExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.Funding,
                ToExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.Spot,
                TransferableCoins = funding,
                HasApiKeyPermissions = true
            },
            new SupportedAccountTransfer
            {
                FromAccountName = fromAccountName,
                ToAccountName = toAccountName,
                FromExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.Funding,
                ToExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.USDTMarginedFuture,
                TransferableCoins = funding.Where(x => x == "USDT").ToList(),
                HasApiKeyPermissions = true
            },
            new SupportedAccountTransfer
            {
                FromAccountName = fromAccountName,
                ToAccountName = toAccountName,
                FromExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.Funding,
                ToExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.USDCFuture,
                TransferableCoins = funding.Where(x => x == "USDC").ToList(),
                HasApiKeyPermissions = true
            },
            new SupportedAccountTransfer
            {
                FromAccountName = fromAccountName,
                ToAccountName = toAccountName,
                FromExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.Funding,
                ToExchangeInstrumentKind = MITEVEX.WebService.Models.ExchangeInstrumentKind.CoinMarginedFuture,
                TransferableCoins = funding.Where(x => CoinMarginedAllowedList.Contains(x)).ToList(),
                HasApiKeyPermissions = true
            }
        };
    }


    /// <summary>
    /// Every path that returns calls ProvideAccountTransferFeedback exactly once before returning.
    /// That covers an unknown currency, an unknown source or target sub-account, an exchange error
    /// and success. Only ExchangeException is caught around the exchange call, and other exceptions
    /// propagate to the caller without feedback.
    /// </summary>
    public override async Task<SWTransferFeedback?> AccountTransfer(SWAccountTransfer transfer)
    {

        var transferFeedback = new SWTransferFeedback();
        transferFeedback.ExchangeName = this.PrivateExchange.ExchangeName;
        transferFeedback.ExchangeSite = this.PrivateExchange.ExchangeSite;


        // The transfer's currency is translated into the exchange's own coin code, which is used
        // as bitgetTransfer.Coin below.
        var swCurrency = Bob.TryGetSWCurrency(transfer.CurrencySW, out var foundCurrency);

        if (swCurrency == false)
        {
            transferFeedback.Success = false;
            transferFeedback.ErrorMessage = "Could not retrieve SWCurrency from CurrencySW " + transfer.CurrencySW +
                                            " on Exchange " + this.PrivateExchange.ExchangeName;
            await ProvideAccountTransferFeedback(transferFeedback, transfer);

            return transferFeedback;
        }

        transferFeedback.CurrencySW = foundCurrency.CurrencySW;


        var bitgetTransfer = new Bitget_Subaccount_Transfer();

        bitgetTransfer.Coin = foundCurrency.CurrencyExchange;
        // The invariant culture keeps '.' as the decimal separator whatever the host locale is, so
        // 1.5 is sent as "1.5" and not "1,5".
        bitgetTransfer.Amount = transfer.Amount.ToString(System.Globalization.CultureInfo.InvariantCulture);
        // Instrument kinds are mapped to the exchange's product-type names and lowercased for the
        // request.
        bitgetTransfer.FromType = GetProductTypeUnderscoreInsteadOfDash(transfer.FromExchangeInstrumentKind).ToLower();
        bitgetTransfer.ToType = GetProductTypeUnderscoreInsteadOfDash(transfer.ToExchangeInstrumentKind).ToLower();

        // Any name other than the exact literal "Main Account" is treated as a sub-account and
        // must already be cached in _subAccounts, normally by
        // GetSubAccountsAndUpdateBalancesForMain.
        if (transfer.FromAccountName != "Main Account")
        {
            if (_subAccounts.TryGetValue(transfer.FromAccountName, out var fromSubAccount))
            {
                bitgetTransfer.FromUserId = fromSubAccount.AccountId;
            }
            else
            {
                transferFeedback.Success = false;
                transferFeedback.ErrorMessage = "Sandwich could not find the from sub account from the account name";
                await ProvideAccountTransferFeedback(transferFeedback, transfer);
                return transferFeedback;
            }
        }
        else
        {
            // The main account is addressed by the user id from the API key.
            bitgetTransfer.FromUserId = Key.UserID.ToString();
        }

        // The target side resolves the same way as the source side.
        if (transfer.ToAccountName != "Main Account")
        {
            if (_subAccounts.TryGetValue(transfer.ToAccountName, out var toAccount))
            {
                bitgetTransfer.ToUserId = toAccount.AccountId;
            }
            else
            {
                transferFeedback.Success = false;
                transferFeedback.ErrorMessage = "Sandwich could not find the to sub account from the account name";
                await ProvideAccountTransferFeedback(transferFeedback, transfer);
                return transferFeedback;
            }
        }
        else
        {
            bitgetTransfer.ToUserId = Key.UserID.ToString();
        }

        try
        {
            // Success is set only when this call returns without throwing.
            await _bitgetPrivateExchange.AssetSubTransfer(bitgetTransfer);

            transferFeedback.Success = true;
        }
        catch (ExchangeException e)
        {
            transferFeedback.Success = false;

            transferFeedback.ExchangeFeedback = e.ExchangeError.ToString();
            transferFeedback.ErrorMessage = e.ExchangeError.ExchangeErrorMessage;

            await ProvideAccountTransferFeedback(transferFeedback, transfer);

            return transferFeedback;
        }

        // The supported transfers are refreshed before feedback is sent, and the balance-change
        // notification comes last. A failed transfer skips both the refresh and the notification.
        await GetSupportedAccountTransfers();

        await ProvideAccountTransferFeedback(transferFeedback, transfer);

        await NotifyBalancesChanged();

        return transferFeedback;
    }

    /// <summary>
    /// The timer is re-armed only in finally, with period -1, so each run is scheduled after the
    /// previous one ends and runs never overlap. The normal wait is 120000 ms, which is two
    /// minutes. After a failure it is 600000 ms, which is ten minutes. All exceptions are caught,
    /// because an exception leaving an async void method would not reach any caller.
    /// </summary>
    public async void LeverageAndMarginUpdateTimer_callBack(object? state)
    {
        int nextIn = 120000; //default interval

        try
        {
            await PerformLeverageAndMarginUpdate();
        }
        catch (Exception e)
        {
            // Logging has its own try so that a failure while logging cannot escape the async void
            // callback. The interval is multiplied before logging, so the longer delay applies
            // even if logging throws.
            try
            {
                nextIn *= 5;//Increase interval after an error
                await Logger.Error(e, "LeverageAndMarginUpdateTimer_callBack");
            }
            catch (Exception)
            {
                //do nothing
            }
        }
        finally
        {
            // If the timer field is null, nothing is rescheduled and the updates stop.
            _leverageAndMarginUpdateTimer?.Change(nextIn, -1);
        }
    }

    /// <summary>
    /// Skips the update once the futures permission flag is set, and otherwise updates leverage and
    /// margin for USDT, USDC and coin-margined futures instruments. Errors first go through
    /// CheckAndSetPermissionFlags and are then rethrown, so the timer callback logs them and backs
    /// off.
    /// </summary>
    private async Task PerformLeverageAndMarginUpdate()
    {
        try
        {
            // The early return completes normally, so the callback keeps the two-minute interval
            // while the flag stays set.
            if (_futuresPermissionFailed)
            {
                return;
            }

            var instruments = GetAccountInstrumentsInternal().Where(
                x => x.ExchangeInstrumentKind == WebService.Models.ExchangeInstrumentKind.USDTMarginedFuture ||
                     x.ExchangeInstrumentKind == WebService.Models.ExchangeInstrumentKind.USDCFuture ||
                     x.ExchangeInstrumentKind == WebService.Models.ExchangeInstrumentKind.CoinMarginedFuture).ToList();

            // The first-load flag is passed through so the first fetch can be handled differently
            // from later ones.
            await FetchMarginModeAndLeverageAndUpdate(instruments, _firstLeverageAndMarginLoad);


            // The flag is cleared only after a successful fetch. If the first load throws, the
            // next run is still treated as the first.
            _firstLeverageAndMarginLoad = false;
        }
        catch (Exception e)
        {
            await CheckAndSetPermissionFlags(e);
            throw;
        }
    }
}
