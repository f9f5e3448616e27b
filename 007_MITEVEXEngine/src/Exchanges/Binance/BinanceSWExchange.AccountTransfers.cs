/*
 * Builds the list of account-to-account transfers the current Binance key can offer. Each entry
 * carries the from and to account, the instrument kinds, the coins that can move, a warning text
 * and whether the key's restrictions allow the transfer. Portfolio-margin keys go to
 * LoadPMAccountTransfers; otherwise the key's restrictions are fetched and the path splits on
 * whether the key belongs to the main account. With main-account keys, each listed sub-account has
 * its spot and futures balances fetched into _subAccounts and stale entries pruned, then entries
 * are emitted in both directions for each instrument-kind pair. With other keys, one "Sub Account"
 * entry is linked to the key's own _balances and two spot-to-spot entries are produced.
 */
using ConcurrentCollections;
using MITEVEX.Core;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using System.Collections.Concurrent;
namespace MITEVEX.Engine.Exchanges.Binance
{
    public partial class BinanceSWExchange : SWExchangeBase
    {
        #region support-account-transfers
        /// <summary>
        /// Returns a new set on each call. As a side effect it also creates, refreshes or prunes
        /// entries in _subAccounts and their Balances, so code that reads sub-account balances
        /// depends on this having run. Refused pairs still get entries, so a caller can show them
        /// with their warning instead of hiding them.
        /// </summary>
        public override async Task<ConcurrentHashSet<SupportedAccountTransfer>> GetSupportedAccountTransfers()
        {
            // Portfolio-margin accounts take an entirely separate path, skipping the
            // key-restriction lookup and all sub-account balance fetching below.
            if (this.BinancePrivateExchange.IsPortfolioMargin)
            {
                return await this.LoadPMAccountTransfers();
            }
            
            // Filled by whichever branch runs below and returned at the end; the portfolio-margin
            // return above never uses it.
            var transfers = new ConcurrentHashSet<SupportedAccountTransfer> { };

            // Fetched once and reused for every entry: main-key entries take
            // PermitsUniversalTransfer, while the sub-key spot entry takes
            // EnableSpotAndMarginTrading.
            Binance_Api_Key_Restrictions restrictions = await this.BinancePrivateExchange.GetApiKeyRestrictions();
            
            // Main-account keys go through the per-sub-account fetch below; other keys fall to the
            // else branch, which works only from the key's own _balances.
            if (this.BinancePrivateExchange.IsMainAccount)
            {
                List<Binance_SubAccount> subAccountList = await this.BinancePrivateExchange.GetSubAccountList();

                // Builds every ordered pair of the three kinds, including a kind paired with
                // itself; all other enum values are skipped in both loops. With each of the three
                // kinds appearing once in the enum, this gives 3 x 3 = 9 pairs.
                var allPossibleEIKCombinations = new List<Tuple<ExchangeInstrumentKind, ExchangeInstrumentKind>>();
                foreach (ExchangeInstrumentKind firstEIK in Enum.GetValues(typeof(ExchangeInstrumentKind)))
                {
                    if (firstEIK != ExchangeInstrumentKind.Spot &&
                        firstEIK != ExchangeInstrumentKind.CoinMarginedFuture &&
                        firstEIK != ExchangeInstrumentKind.USDTMarginedFuture)
                        continue;

                    foreach (ExchangeInstrumentKind secondEIK in Enum.GetValues(typeof(ExchangeInstrumentKind)))
                    {
                        if (secondEIK != ExchangeInstrumentKind.Spot &&
                            secondEIK != ExchangeInstrumentKind.CoinMarginedFuture &&
                            secondEIK != ExchangeInstrumentKind.USDTMarginedFuture)
                            continue;

                        allPossibleEIKCombinations.Add(Tuple.Create(firstEIK, secondEIK));
                    }
                }

                // These five pairs get entries with coin lists: spot to spot, and spot to or from
                // either futures kind.
                var permissableCombinations = new List<Tuple<ExchangeInstrumentKind, ExchangeInstrumentKind>>();
                permissableCombinations.Add(Tuple.Create(ExchangeInstrumentKind.Spot, ExchangeInstrumentKind.Spot));
                permissableCombinations.Add(Tuple.Create(ExchangeInstrumentKind.Spot, ExchangeInstrumentKind.CoinMarginedFuture));
                permissableCombinations.Add(Tuple.Create(ExchangeInstrumentKind.Spot, ExchangeInstrumentKind.USDTMarginedFuture));
                permissableCombinations.Add(Tuple.Create(ExchangeInstrumentKind.CoinMarginedFuture, ExchangeInstrumentKind.Spot));
                permissableCombinations.Add(Tuple.Create(ExchangeInstrumentKind.USDTMarginedFuture, ExchangeInstrumentKind.Spot));

                // Tuple compares by value, so Contains matches equal pairs. Of the 9 pairs, the 4
                // left over are futures to futures, both same-kind and cross-kind, and these are
                // emitted later as refused entries with an empty coin list.
                var notPermissable_DELIVERY = allPossibleEIKCombinations.Where(x => !permissableCombinations.Contains(x)).ToList();

                //for all subaccounts 
                foreach (var binanceSubAccount in subAccountList)
                {
                    // Sub-accounts are keyed by email, so repeat calls update the same
                    // SWSubAccount and its Balances rather than building a new one.
                    if (!this._subAccounts.TryGetValue(binanceSubAccount.Email, out SWSubAccount swSubAccount))
                    {
                        swSubAccount = new SWSubAccount();
                        swSubAccount.AccountName = binanceSubAccount.Email;
                        this._subAccounts.TryAdd(binanceSubAccount.Email, swSubAccount);
                    }


                    // The spot call sits outside the try below, so a failure here propagates out
                    // of the whole method, whereas futures failures are swallowed.
                    List<Binance_Spot_Balance> subAccountSpotBalances = await this.BinancePrivateExchange.GetSubAccountSpotAssets(binanceSubAccount.Email);
                    Binance_SubAccount_Futures_Assets subAccountCOINMFuturesBalances = null;
                    Binance_SubAccount_Futures_Assets subAccountUSDMFuturesBalances = null;
                    // The second argument selects which futures account is queried: the first
                    // call's FutureAccountResp feeds the COIN-margined list and the second call's
                    // DeliveryAccountResp feeds the USDT-margined list. If the first call throws,
                    // both stay null; if only the second throws, the first result is kept. A null
                    // kind contributes no balances, and its earlier balances get pruned below.
                    try
                    {
                        var subAccountCOINMFuturesBalancesRaw = await this.BinancePrivateExchange.GetSubAccountFuturesAssets(binanceSubAccount.Email, 1);
                        subAccountCOINMFuturesBalances = subAccountCOINMFuturesBalancesRaw?.FutureAccountResp;
                        
                        var subAccountUSDMFuturesBalancesRaw = await this.BinancePrivateExchange.GetSubAccountFuturesAssets(binanceSubAccount.Email, 2);
                        subAccountUSDMFuturesBalances = subAccountUSDMFuturesBalancesRaw?.DeliveryAccountResp;
                    }
                    catch (Exception) {}

                    // Only non-zero free spot amounts are kept. An asset with free 0 but some
                    // locked amount is dropped here and therefore removed from the sub-account by
                    // the prune step.
                    var spotAvailableAssets = subAccountSpotBalances
                        .Where(b => b.Free != 0)
                        .ToList();

                    // Futures assets are kept only when MaxWithdrawAmount is present and positive,
                    // so anything not withdrawable right now is excluded and later pruned.
                    var coinFuturesAvailableAssets = subAccountCOINMFuturesBalances?.Assets?
                        .Where(x => x.MaxWithdrawAmount.HasValue && x.MaxWithdrawAmount.Value > 0)
                        .ToList();

                    var usdFuturesAvailableAssets = subAccountUSDMFuturesBalances?.Assets?
                        .Where(x => x.MaxWithdrawAmount.HasValue && x.MaxWithdrawAmount.Value > 0)
                        .ToList();

                    if (spotAvailableAssets != null) //2 - empty balances return an empty list
                    {
                        foreach (var binanceSpotBalance in spotAvailableAssets)
                        {
                            if (string.IsNullOrEmpty(binanceSpotBalance.Asset))
                                continue;
                            
                            // Balance keys combine kind and asset, so the same coin held in spot
                            // and in a futures account becomes two separate entries.
                            var spotBalanceKey = this.GetBalanceKey(ExchangeInstrumentKind.Spot, binanceSpotBalance.Asset, "");
                            
                            // Existing balance objects are reused and updated in place, so
                            // references held elsewhere see the new values.
                            if (!swSubAccount.Balances.TryGetValue(spotBalanceKey, out SWBalance balance))
                            {
                                balance = this.GetNewSWBalance(spotBalanceKey);
                                swSubAccount.Balances.TryAdd(spotBalanceKey, balance);
                            }

                            balance.Tag = binanceSpotBalance;
                            balance.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;

                            this.SetBaseCurrencyOnSWBalance(balance, binanceSpotBalance.Asset);
                            await this.SetSWBalanceDisplayBaseCurrency(balance, false);

                            // Wallet balance counts free plus locked, but available and NAV count
                            // only free; missing parts count as 0. For example, free 1.5 and
                            // locked 0.5 give wallet 2.0, available 1.5 and NAV 1.5.
                            balance.BaseCurrency_WalletBalance = (binanceSpotBalance.Free ?? 0m) + (binanceSpotBalance.Locked ?? 0m);
                            // Spot has no margin or realised PnL, so these are reset to null
                            // rather than left holding an earlier value.
                            balance.BaseCurrency_InitialMargin = null;
                            balance.BaseCurrency_VariationMargin = null;
                            balance.BaseCurrency_RPnl = null;
                            balance.BaseCurrency_Available = binanceSpotBalance.Free;
                            balance.BaseCurrency_NAV = binanceSpotBalance.Free ?? 0m;
                        }
                    }

                    if (coinFuturesAvailableAssets != null)
                    {
                        foreach (var binanceCoinMFuturesBalance in coinFuturesAvailableAssets)
                        {
                            if (string.IsNullOrEmpty(binanceCoinMFuturesBalance.Asset))
                                continue;
                            
                            var futuresBalanceKey = this.GetBalanceKey(ExchangeInstrumentKind.CoinMarginedFuture, binanceCoinMFuturesBalance.Asset, "");
                            
                            if (!swSubAccount.Balances.TryGetValue(futuresBalanceKey, out SWBalance balance))
                            {
                                balance = this.GetNewSWBalance(futuresBalanceKey);
                                swSubAccount.Balances.TryAdd(futuresBalanceKey, balance);
                            }
                            
                            balance.Tag = binanceCoinMFuturesBalance;
                            balance.ExchangeInstrumentKind = ExchangeInstrumentKind.CoinMarginedFuture;
                           
                            this.SetBaseCurrencyOnSWBalance(balance, binanceCoinMFuturesBalance.Asset);
                            await this.SetSWBalanceDisplayBaseCurrency(balance, false);

                            // Missing wallet or initial-margin values become 0. Available is the
                            // max withdraw amount, which the filter above guarantees is positive.
                            balance.BaseCurrency_WalletBalance = binanceCoinMFuturesBalance.WalletBalance ?? 0;
                            balance.BaseCurrency_InitialMargin = binanceCoinMFuturesBalance.InitialMargin ?? 0;
                            balance.BaseCurrency_VariationMargin = null;
                            balance.BaseCurrency_RPnl = null;
                            balance.BaseCurrency_Available = binanceCoinMFuturesBalance.MaxWithdrawAmount;
                            // NAV is wallet plus unrealised profit; for example, wallet 10 and
                            // unrealised -2 give 8. If unrealised profit is null, the lifted sum
                            // is null and NAV becomes 0, not the wallet balance.
                            balance.BaseCurrency_NAV = (balance.BaseCurrency_WalletBalance + binanceCoinMFuturesBalance.UnrealizedProfit) ?? 0m;
                        }
                    }

                    if (usdFuturesAvailableAssets != null)
                    {
                        foreach (var binanceUSDMFuturesBalance in usdFuturesAvailableAssets)
                        {
                            if (string.IsNullOrEmpty(binanceUSDMFuturesBalance.Asset))
                                continue;
                            
                            var futuresBalanceKey = this.GetBalanceKey(ExchangeInstrumentKind.USDTMarginedFuture, binanceUSDMFuturesBalance.Asset, "");
                            
                            if (!swSubAccount.Balances.TryGetValue(futuresBalanceKey, out SWBalance balance))
                            {
                                balance = this.GetNewSWBalance(futuresBalanceKey);
                                swSubAccount.Balances.TryAdd(futuresBalanceKey, balance);
                            }

                            balance.Tag = binanceUSDMFuturesBalance;
                            balance.ExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture;
                            
                            this.SetBaseCurrencyOnSWBalance(balance, binanceUSDMFuturesBalance.Asset);
                            await this.SetSWBalanceDisplayBaseCurrency(balance, false);

                            // Same mapping as the COIN-margined loop: missing wallet or margin
                            // becomes 0, and Available is the max withdraw amount.
                            balance.BaseCurrency_WalletBalance = binanceUSDMFuturesBalance.WalletBalance ?? 0;
                            balance.BaseCurrency_InitialMargin = binanceUSDMFuturesBalance.InitialMargin ?? 0;
                            balance.BaseCurrency_VariationMargin = null;
                            balance.BaseCurrency_RPnl = null;
                            balance.BaseCurrency_Available = binanceUSDMFuturesBalance.MaxWithdrawAmount;
                            // As above, a null unrealised profit makes NAV 0 instead of the wallet
                            // balance.
                            balance.BaseCurrency_NAV = (balance.BaseCurrency_WalletBalance + binanceUSDMFuturesBalance.UnrealizedProfit) ?? 0m;
                        }
                    }

                    // Collects the key of every balance written in this pass. It uses the same key
                    // rule as the loops above, so the prune step matches them exactly.
                    var subAccountBalanceCodes = new List<string>();

                    if (spotAvailableAssets != null)
                    {
                        subAccountBalanceCodes.AddRange(spotAvailableAssets.Where(b => !string.IsNullOrEmpty(b.Asset)).Select(b => this.GetBalanceKey(ExchangeInstrumentKind.Spot, b.Asset, "")));
                    }

                    if (coinFuturesAvailableAssets != null)
                    {
                        subAccountBalanceCodes.AddRange(coinFuturesAvailableAssets.Where(b => !string.IsNullOrEmpty(b.Asset)).Select(b => this.GetBalanceKey(ExchangeInstrumentKind.CoinMarginedFuture, b.Asset, "")));
                    }

                    if (usdFuturesAvailableAssets != null)
                    {
                        subAccountBalanceCodes.AddRange(usdFuturesAvailableAssets.Where(b => !string.IsNullOrEmpty(b.Asset)).Select(b => this.GetBalanceKey(ExchangeInstrumentKind.USDTMarginedFuture, b.Asset, "")));
                    }

                    // Distinct only removes repeated keys; since each key embeds the kind, the
                    // same asset in two kinds stays as two entries.
                    subAccountBalanceCodes = subAccountBalanceCodes.Distinct().ToList();

                    // Any balance whose key is not among the balance keys gathered above is removed
                    // from the sub-account.
                    foreach (var balanceKey in swSubAccount.Balances.Keys)
                    {
                        if (!subAccountBalanceCodes.Contains(balanceKey))
                        {
                            swSubAccount.Balances.TryRemove(balanceKey, out SWBalance balanceToRemove);
                        }
                    }


                    // Each permitted pair adds two entries per sub-account, one in each direction,
                    // both with an empty warning.
                    foreach (var combination in permissableCombinations)
                    {
                        var (firstEIK, secondEIK) = combination;

                        // Main-to-sub coins come from the main account's own _balances: coins with
                        // a positive wallet balance in the source kind that also appear in any
                        // main balance of the target kind.
                        List<string> fromBalanceSymbols = this._balances.Values
                            .Where(b => b.ExchangeInstrumentKind == firstEIK && b.BaseCurrency_WalletBalance > 0m)
                            .Select(b => b.BaseCurrency).ToList();

                        List<string> toBalanceSymbols = this._balances.Values
                            .Where(b => b.ExchangeInstrumentKind == secondEIK)
                            .Select(b => b.BaseCurrency).ToList();

                        // Intersect also removes duplicates. For example, main spot holding BTC
                        // and ETH, with only BTC also in a USDT-margined balance, yields just BTC
                        // for spot to USDT-margined.
                        List<string> usableCommonCurrencies = fromBalanceSymbols.Intersect(toBalanceSymbols).ToList();

                        // sub account is from-balances of the two compared eiks, and will display only assets available for immediate transfer in these named balances
                        List<string> subBalanceSymbols = swSubAccount.Balances.Values.ToList()
                            .Where(b => b.ExchangeInstrumentKind == firstEIK && b.BaseCurrency_Available > 0m)
                            .Select(b => b.BaseCurrency).ToList();

                        // Shows the coins the main account can send in this pair, gated by the
                        // universal-transfer permission of the key.
                        transfers.Add(new SupportedAccountTransfer()
                        {
                            FromAccountName = "Main Account",
                            ToAccountName = binanceSubAccount.Email,
                            FromExchangeInstrumentKind = firstEIK,
                            ToExchangeInstrumentKind = secondEIK,
                            UserWarningMessage = "",
                            TransferableCoins = usableCommonCurrencies,
                            HasApiKeyPermissions = restrictions.PermitsUniversalTransfer
                        });

                        // Sub-to-main coins are the sub-account's own source-kind balances with
                        // positive Available; the target kind is not checked against any balance.
                        transfers.Add(new SupportedAccountTransfer()
                        {
                            FromAccountName = binanceSubAccount.Email,
                            ToAccountName = "Main Account",
                            FromExchangeInstrumentKind = firstEIK,
                            ToExchangeInstrumentKind = secondEIK,
                            UserWarningMessage = "",
                            TransferableCoins = subBalanceSymbols,
                            HasApiKeyPermissions = restrictions.PermitsUniversalTransfer
                        });
                    }

                    // Refused pairs are still listed in both directions with an empty coin list.
                    // So each sub-account gets 5 x 2 + 4 x 2 = 18 entries when the enum holds each
                    // kind once.
                    foreach (var combination in notPermissable_DELIVERY)
                    {
                        transfers.Add(new SupportedAccountTransfer()
                        {
                            FromAccountName = "Main Account",
                            ToAccountName = binanceSubAccount.Email,
                            FromExchangeInstrumentKind = combination.Item1,
                            ToExchangeInstrumentKind = combination.Item2,
                            UserWarningMessage = $"Bianance does not allow transfers from {combination.Item1} to {combination.Item2}",
                            TransferableCoins = new List<string>(),
                            HasApiKeyPermissions = restrictions.PermitsUniversalTransfer
                        });

                        transfers.Add(new SupportedAccountTransfer()
                        {
                            FromAccountName = binanceSubAccount.Email,
                            ToAccountName = "Main Account",
                            FromExchangeInstrumentKind = combination.Item1,
                            ToExchangeInstrumentKind = combination.Item2,
                            UserWarningMessage = $"Bianance does not allow transfers from {combination.Item1} to {combination.Item2}",
                            TransferableCoins = new List<string>(),
                            HasApiKeyPermissions = restrictions.PermitsUniversalTransfer
                        });
                    }
                }
            }
            else
            {
                // A fixed name serves as both the _subAccounts key and the account name in the two
                // entries below.
                string subAccountEmail = "Sub Account";

                //hack - assume sub account knows only about it's reality, that is spot assets
                //because it knows nothing about main assets. The restrictions tell us the rest

                List<string> subAccountBalanceCodes = this._balances.Values.Where(x =>
                    x.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot &&
                    x.BaseCurrency_Available.HasValue &&
                    x.BaseCurrency_Available.Value > 0m).Select(b => b.BaseCurrency).ToList();

                // Assigning the collection copies only the reference, so the sub-account's
                // Balances is the same collection as _balances, and changes through either name
                // show in both.
                var balanceCollection = this._balances; //take shared copy
                SWSubAccount swSubAccount = new SWSubAccount();
                swSubAccount.AccountName = subAccountEmail;
                swSubAccount.Balances = balanceCollection;//link shared copy to new collection.. 
                    
                // Registered under the fixed name, so later lookups in _subAccounts by that name
                // reach this entry.
                this._subAccounts.TryAdd(subAccountEmail, swSubAccount);

                //the sub account can send to the main account, bot not receive from it
                transfers.Add(new SupportedAccountTransfer()
                {
                    FromAccountName = subAccountEmail,
                    ToAccountName = "Main Account",
                    FromExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                    ToExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                    UserWarningMessage = "Binance only allows spot transfers from sub to main account using sub account keys",
                    TransferableCoins = subAccountBalanceCodes,
                    HasApiKeyPermissions = restrictions.EnableSpotAndMarginTrading
                });

                // The reverse direction is listed with an empty coin list and HasApiKeyPermissions
                // set to true, so only its warning tells the user it cannot be done with these
                // keys.
                transfers.Add(new SupportedAccountTransfer()
                {
                    FromAccountName = "Main Account",
                    ToAccountName = subAccountEmail,
                    FromExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                    ToExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                    UserWarningMessage = "Binance does not allow transfers from main to sub account using sub account keys. Please load main account keys to perform this transfer.",
                    TransferableCoins = new List<string>(),
                    HasApiKeyPermissions = true
                });
            }

            // On the main-key path with no sub-accounts the set comes back empty; on the sub-key
            // path it holds the two spot entries.
            return transfers;
        }
        #endregion
    }
}
